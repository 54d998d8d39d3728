/*
 * Draws a horizontal scale with a centred caption, the formatted minimum at the left edge and the
 * maximum at the right edge. When _currentValue is set, it also draws a pointer label for it.
 * Range, step, fonts, colours and format come from the ScaleIndicator base.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.MAT.OptimizationChart
{
	public partial class HorizontalScaleIndicator : ScaleIndicator
	{
        public HorizontalScaleIndicator()
		{
			InitializeComponent();
		}

		private void HorizontalScaleIndicator_Paint(object sender, PaintEventArgs e)
		{
			// Nothing is drawn until LegendFont is set.
			if (LegendFont == null)
				return;

			string maxLabel = string.Format(ValueFormat, _maxValue);

			var g = e.Graphics;
			int height = Height;
			int width = Width;

			// Подписи
			using (var textBrush = new SolidBrush(CaptionColor))
			{
				if (!string.IsNullOrEmpty(Caption))
				{
					var size = g.MeasureString(Caption, CaptionFont);
					g.DrawString(Caption, CaptionFont, textBrush,
						new RectangleF(new PointF((width - size.Width) / 2, (height - size.Height) / 2), size));
				}

				var legendSize = g.MeasureString(maxLabel, LegendFont);
				var y = (height - legendSize.Height) / 2;
				g.DrawString(maxLabel, LegendFont, textBrush, width - legendSize.Width, y);
				string minLabel = string.Format(ValueFormat, _minValue);
				g.DrawString(minLabel, LegendFont, textBrush, 0, y);
			}
			if (_currentValue != null)
				DrawValueLabel(g, _currentValue.Value, ValueLabel);
		}

		private void DrawValueLabel(Graphics g, double value, string text = null)
		{
			// The span includes one extra Step. For example, with min 0, max 90, step 10 and width
			// 500, full is 100 and coef is 5, so the value 40 maps to x 200.
			double full = _maxValue - _minValue + Step;
			if (Math.Abs(full) < Double.Epsilon)
				return;
			var coef = ClientRectangle.Width / full;

			// The text shows the value floored to a Step multiple, while the pointer tip uses the
			// unrounded value.
			double rValue = GetRoundedValue(value);

			string fullText = text ?? string.Format(ValueFormat, rValue);
			var size = g.MeasureString(fullText, LegendFont);
			float idealX = (float)((value - _minValue)* coef);

			// The label's centre is clamped so the box stays within the width, while the pointer
			// tip stays at idealX.
			float rightRight = ClientRectangle.Width - size.Width / 2;
			float rightLeft = size.Width / 2;

			float realX = idealX;
			if (realX > rightRight)
				realX = rightRight;
			else if (idealX < rightLeft)
				realX = rightLeft;


			float left = realX - size.Width/2;
			float right =  realX + size.Width/2;
			int yMin = 0;
			float yMax = ClientRectangle.Height - size.Height;
			int yDown = ClientRectangle.Height - 1;

			// многоугольник
			var points = new[]
			{
				new PointF(left, yMax),
				new PointF(idealX, yMin),
				new PointF(right, yMax),
				new PointF(right, yDown),
				new PointF(left, yDown),
				new PointF(left, yMax)
			};

			// The shape is a tip at the top edge above a box running from yMax to the bottom row.
			// The last point repeats the first.
			using (var brush = new SolidBrush(LabelBackgroundColor))
				g.FillPolygon(brush, points);

			using (var textBrush = new SolidBrush(LabelFontColor))
				g.DrawString(fullText, LegendFont, textBrush, left, yMax);
		}

		/// <summary>
		/// Floors the value to a multiple of Step. For example, 47 becomes 40 and -3 becomes -10
		/// with step 10. A zero Step returns the value unchanged.
		/// </summary>
		public double GetRoundedValue(double value)
		{
			double r = value;
			if (Math.Abs(Step) > double.Epsilon)
			{
				var count = Math.Floor(value/Step);
				var rValue = count*Step;
				r = rValue;
			}
            return r;
		}
    }
}
