/*
 * Draws time labels with notches along a time axis and keeps them from overlapping. Init must run
 * before each pass: it clears the placed labels, stores the canvas and bounds, and reserves room
 * for a left edge label. The filtering DrawLabel checks each candidate against the cursor, the
 * right bound, the edge labels and the last earlier label. It then calls the drawing overload,
 * which draws the notch and the text. Font, brush and pen fall back to chart settings when unset,
 * and setting Font or Format re-measures LabelSize.
 */
using System.Linq;
using System.Collections.Generic;
using ChartEngines.Interfaces;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ChartEngines
{
	public class TimeLabelDrawer
	{
		private readonly TorlafenChart Chart;
		private IGraphics Canvas;
		private int LeftBound;
		private int RightBound;
		private int Top;
		private int Cursor;

		public int NotchTop { get; set; }
		/// <summary>
		/// Pixel gap between a notch and its text, and between neighbouring labels.
		/// </summary>
		public static readonly int NotchSpace = 2;
		public Size LabelSize;
		private int TenthX;
		private string LeftLabel;
		private string RightLabel;
		private DateTime LeftTime;
		private DateTime RightTime;

		private List<PointXAndTime> Values = new List<PointXAndTime>();

		public bool Major;

		private Font _font;
		/// <summary>A drawer the chart made before its time line font was set draws in that font.</summary>
		public Font Font
		{
			get { return _font ?? Chart.TimeLineFont.Font; }
			set { SetFont(value); }
		}

		private void SetFont(Font value)
		{
			_font = value;
			// Re-assigning Format re-measures LabelSize with the new font.
			this.Format = this.Format;
		}

		private Brush _brush, _invertedBrush;
		private Pen _pen;
		public Brush Brush { get { return _brush ?? Chart.TimeLineFont.Brush; } set { _brush = value; } }
		public Brush InvertedBrush { get { return _invertedBrush ?? Brush; } set { _invertedBrush = value; } }
		/// <summary>The notches: the chart's line pen (or gray) unless set.</summary>
		public Pen Pen { get { return _pen ?? Chart.PenLine ?? Pens.Gray; } set { _pen = value; } }

		private string _format;
		public string Format
		{
			get { return _format; }
			set { SetFormat(value); }
		}

		private void SetFormat(string value)
		{
			_format = value;
			// The size is measured from the current time in this format, so every label shares one
			// width.
			LabelSize = TextRenderer.MeasureText(DateTime.Now.ToString(value), Font);
		}

		public TimeLabelDrawer(TorlafenChart chart)
		{
			Chart = chart;
		}

		public void Init(IGraphics canvas, int leftBound, int rightBound, int top, int tenthX, DateTime leftTime, DateTime rightTime)
		{
			Values = new List<PointXAndTime>();
			Canvas = canvas;
			LeftBound = leftBound;
			RightBound = rightBound;
			Top = top;
			NotchTop = top;
			TenthX = tenthX;
			// The cursor starts one label plus gap past the left bound; for example, left 10 and
			// width 60 give 72.
			Cursor = LeftBound + LabelSize.Width + NotchSpace;
			LeftLabel = leftTime.ToString(Format);
			RightLabel = rightTime.ToString(Format);
			LeftTime = leftTime;
			RightTime = rightTime;
		}

		public void DrawLabel(int x, DateTime value, Func<DateTime, DateTime, bool> compare, bool checkRight = true)
		{
			// The last placed label earlier than value; Values holds labels in placement order.
			var pt = Values.LastOrDefault(m => m.Time < value);
			// A label is drawn only when it starts past the cursor and ends before the right
			// bound, and compare accepts it whenever both compare and an earlier label exist. It
			// must also differ from the edge labels, the right one only when checkRight is set,
			// and clear the earlier label. For example, with the cursor at 72, width 60 and right
			// bound 500, x 80 passes but x 440 fails because 440+60+2 is 502.
			if (x > Cursor && x + LabelSize.Width + NotchSpace < RightBound)
				if (compare == null || pt == null || compare(pt.Time, value))
					if (LeftLabel != value.ToString(Format) || LeftTime.Date != value.Date)
						if (!checkRight || RightLabel != value.ToString(Format) || RightTime.Date != value.Date)
							if (pt == null || pt.X + LabelSize.Width + NotchSpace < x)
							{
								DrawLabel(x, value, false, true);
								// Moving the cursor past this label rejects any later candidate at
								// a smaller x.
								Cursor = x + LabelSize.Width + NotchSpace;
								Values.Add(new PointXAndTime(value, x));
							}
		}

		public void DrawLabel(int x, DateTime value, bool inverted, bool notch)
		{
			// The notch runs down one label height from NotchTop, which Init sets to Top.
			if (notch)
				Canvas.DrawLine(Pen, x, NotchTop, x, NotchTop + LabelSize.Height);
			// The text comes from the chart's formatter using Major, and starts NotchSpace to the
			// right of the notch.
			var str = Chart.GetFormattedTime(value, Format, Major);
			Canvas.DrawString(str, Font, inverted ? InvertedBrush : Brush, x + NotchSpace, Top);
		}

		public bool ContainsPoint(int x, int y)
		{
			// Hit test over the label band: one label height below Top, between the two bounds
			// inclusive.
			return Top <= y && Top + LabelSize.Height >= y
				&& x >= LeftBound && x <= RightBound;
		}
	}
}
