/*
 * Represents a text label on a chart panel, anchored either to chart coordinates (a time and an
 * axis value) or directly to screen pixels. Draw converts the single anchor to screen space,
 * measures and clips the text to the panel, paints it and records the painted rectangle in Area,
 * which HasPointOnMe, CheckPoint and AtPosition then hit-test. ToConfigString and CreateFromString
 * round-trip through a '|'-separated field list, and pen and brush colours are kept in step with
 * the font colour.
 */
using System;
using System.Drawing;
using System.Globalization;
using ChartEngines.Interfaces;
using SELRABEX.Common.Helpers;

namespace ChartEngines
{
	public class AcText : AcLinePrimitive
	{
		/// <summary>
		/// Font and text colour of the label; once it exists, the Font setter copies new values
		/// into this same instance through Assign instead of swapping it.
		/// </summary>
		private AcFont font;
		/// <summary>
		/// Связан с координатами экрана.
		/// </summary>
		private bool linkedToScreen;

        [EditableProperty("Точка", "Point", null, 2, 210, 23, false, "")]
		public AcPoint UpperLeft
		{
			get { return StartPoint; }
			set { SetUpperPoint(value); }
		}

		/// <summary>
		/// Screen-linked labels ignore assignments here, so through UpperLeft they keep the anchor
		/// given in the constructor.
		/// </summary>
		private void SetUpperPoint(AcPoint value)
		{
			if (!linkedToScreen)
				StartPoint = value;
		}

        [EditableProperty("Шрифт", "Font", null, 3, 210, 23, false, "")]
		public AcFont Font
		{
			get { return font; }
            set { SetFont(value); }
		}

		private void SetFont(AcFont value)
		{
			if (font != null)
				font.Assign(value);
			else
                font = value;
			// Pen and brush follow the new font colour only when the label belongs to a chart; a
			// missing brush is created as a SolidBrush.
			if (Chart != null)
			{
				Pen.Color = value.Color;
				if (Brush == null)
					Brush = new SolidBrush(Pen.Color);
				else
					(Brush as SolidBrush).Color = Pen.Color;
			}
		}

		public Color FontColor
		{
			get { return font.Color; }
			set { SetFontColor(value); }
		}

		private void SetFontColor(Color value)
		{
			// Without an existing font, one is built from the chart's value font in the given
			// colour; the brush is then replaced by a new SolidBrush on every call.
			if (font != null)
				font.Color = value;
			else
				font = new AcFont(Chart.ValueFont, value);
			Brush = new SolidBrush(value);
			Pen.Color = value;
		}

        [EditableProperty("Текст", "Text", null, 1, 210, 50, false, "")]
		public string Text { get; set; }

		public Pen Pen
		{
			get { return GetPen(); }
			set { SetPen(value); }
		}

        public bool LinkToScreen { get { return linkedToScreen; } }

		private readonly RectangleConverter rectangleConverter =
			new RectangleConverter();

		public AcText(IChartEngine chart, IAcValueAxis axis, Font fnt, Color color, int penWidth, ExtLineStyles penStyle, long x, double y, String text, bool screen)
		    : base(chart, axis, color, penWidth, penStyle)
		{
			PrimitiveType = PrimitiveTypes.Text;
			font = new AcFont(fnt, color);
			Text = text;
			// UpperLeft is assigned while linkedToScreen still has its default false; setting the
			// flag first would make SetUpperPoint discard the anchor of a screen-linked label.
			UpperLeft = chart.CreatePoint(x, y, screen);
			linkedToScreen = screen;
		}

        public override DetailedPrimitiveType DetailedPrimitiveType { get { return DetailedPrimitiveType.Text; } }

        protected override void SetColor(Color value)
        {
            base.SetColor(value);
            if (Brush != null)
                ((SolidBrush)Brush).Color = value;
            if (Pen != null)
                Pen.Color = value;
        }

        public override string ToConfigString(bool addType)
		{
            // Field order after the base prefix must match the indexes CreateFromString reads:
            // text, font, anchor, panel index, axis index, screen flag.
            return base.ToConfigString(addType) +
			    Text + "|" +
                font.ToString() + "|" +
                UpperLeft.ToString() + "|" +
                Axis.Panel.PanelIndex.ToString() + "|" +
                Axis.AxisIndex.ToString() + "|" +
                linkedToScreen.ToString();
        }

		public override string ToString()
		{
			return string.Format("Текст ({0}; {1})",
				Axis.Panel.Parent.FormatTime(UpperLeft.X),
				Axis.FormatValue(UpperLeft.Y));
		}

        public override AcDrawingMode GetDrawingMode(int x, int y, PrimitiveAtMousePosition primitive) {
            return new AcDrawingMode(Chart, Axis, x, y, PointsCount, 
                MouseModes.MoveCyrcle | MouseModes.MoveTo | MouseModes.DeleteObject, 0);
        }

		public static IAcPrimitive CreateFromString(IChartEngine chart,
            string parameters, IAcValueAxis axis = null)
		{
			AcText result = null;
			string[] values = parameters.Split(new[] { '|' });
			// Exactly ten fields are accepted, otherwise null is returned: text, four font fields
			// rejoined with '|' for the AcFont parser, anchor X and Y (Y in invariant culture),
			// panel, axis and screen flag.
			if (values.Length == 10)
			{
				int panel = int.Parse(values[7]);
				int axisNo = int.Parse(values[8]);
				AcFont fnt = new AcFont(values[1] + '|' + values[2] + 
                    '|' + values[3] + '|' + values[4]);
                AcPoint point = (AcPoint)chart.CreatePoint(long.Parse(values[5]),
                    double.Parse(values[6], CultureInfo.InvariantCulture), false);
                // A supplied axis takes precedence over the stored panel and axis indexes.
                IAcValueAxis axs = axis ?? chart.ChartPanels[panel].GetAxis(axisNo);
                result = axs.AddText(fnt.Font, fnt.Color,
                    point.X, point.Y, values[0], bool.Parse(values[9])) 
                    as AcText;
			}
			return result;
		}

		/// <summary>
		/// Перерисовывает текст
		/// </summary>
		/// <param name="canvas">холст для рисования</param>
		public override void Draw(IGraphics canvas)
		{
            SolidBrush solidBrush = Brush as SolidBrush;
            // Labels whose brush is not a SolidBrush are skipped, leaving Area unchanged.
            if (solidBrush == null)
                return;

            solidBrush.Color = Font.Color;
            Pen.Color = solidBrush.Color;
            Rectangle chartRect = Axis.Panel.Area;

            Point pt = new Point();
            // Screen-linked anchors are already pixels; chart anchors are converted, and a failed
            // conversion draws nothing.
            if (linkedToScreen)
            {
                pt.X = (int)UpperLeft.X;
                pt.Y = (int)UpperLeft.Y;
            }
            else if (!TorlafenChart.AcPoint2ScreenPoint(Chart, Axis, UpperLeft, ref pt))
                return;

            SizeF sz = canvas.MeasureString(Text, Font.Font, pt, Chart.FormatOfLabels);
		    // Width and height are cut at the panel's right and bottom edges; e.g. with Area.X 0,
		    // Width 500, pt.X 450 and a measured width of 80, 530 exceeds 500, so the width
		    // becomes 50.
		    RectangleF txtRect = new RectangleF(pt.X,
		        pt.Y,
                
                pt.X + sz.Width <= Axis.Panel.Area.X + Axis.Panel.Area.Width ?
                    sz.Width : 
                    Axis.Panel.Area.X + Axis.Panel.Area.Width - pt.X,
              
                pt.Y + sz.Height <= Axis.Panel.Area.Y + Axis.Panel.Area.Height ?
                    sz.Height : 
                    Axis.Panel.Area.Y + Axis.Panel.Area.Height - pt.Y
            );
		    if (chartRect.IntersectsWith(new Rectangle((int)txtRect.Left, (int)txtRect.Top, 
                (int)txtRect.Width, (int)txtRect.Height)))
		    {
                canvas.DrawString(Text, Font.Font, Brush, txtRect, Chart.FormatOfLabels);
                // Area becomes the hit-test rectangle for HasPointOnMe, shifted one pixel up and
                // left of the text.
                Area.X = (int)txtRect.X - 1;
                Area.Y = (int)txtRect.Y - 1;
                Area.Width = (int)txtRect.Width;
                Area.Height = (int)txtRect.Height;

                if (IsSelected) canvas.DrawRectangle(Pen, Area);
            }
		}

		public override AcPoint[] GetLimits()
		{
			// A label has one anchor, so both limit corners are the same point.
			return new[] { UpperLeft, UpperLeft };
		}

		public override bool HasPointOnMe(int x, int y)
		{
		    return Area.Contains(x, y);
		}

		public override PartsOfPrimitive CheckPoint(int x, int y)
		{
            if (!HasPointOnMe(x, y))
                return PartsOfPrimitive.NoPart;
		    return PartsOfPrimitive.WholeObject;
		}

        public override PrimitiveAtMousePosition AtPosition(int x, int y) {
            PartsOfPrimitive result = CheckPoint(x, y);
            if (result == PartsOfPrimitive.NoPart) {
                return PrimitiveAtMousePosition.Empty;
            } else
                return new PrimitiveAtMousePosition(this, result);
        }

        protected override int TotalPoints
        {
            get { return 1; }
        }

        public override void MouseDown()
        {
            MouseDown(MouseModes.MoveTo, null);
        }

        public override void UpdateDrawingMode(PartsOfPrimitive whatPart, AcDrawingMode mode) {
            // A part index at or past the stored points names no single point, so the mode carries
            // the screen-link flag in Additional instead of a point update.
            if ((int)whatPart >= mode.OriginalPoints.Length)
                mode.Additional = LinkToScreen;
            else
                base.UpdateDrawingMode(whatPart, mode);
        }
	}
}
