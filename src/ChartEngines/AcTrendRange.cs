/*
 * Draws a trend segment between two chart points as an arrow, with a text label at the arrowhead
 * giving the price change in percent, the absolute price change and the number of bars between the
 * points. Draw gets screen and price endpoints from the base CalculateLine. It works out which
 * screen endpoint belongs to the last point, draws the arrowhead there, places the label next to
 * it, then draws the line and, when selected, the selection marks. The font is created on first
 * use from the axis font and the line color, and setting it recolors the pen and brush.
 * ToConfigString appends the three label flags and the font to the base configuration text.
 */
using System;

namespace ChartEngines
{
	using ChartEngines.Interfaces;
	using System.Drawing;

	public class AcTrendRange : AcTrendLine
	{
		/// <summary>
		/// Stays null until the Font property is first read or set; GetFont then creates it.
		/// </summary>
		AcFont font;

		#region Constructors

		/// <summary>
		/// The two false arguments turn off the base left and right ray extensions, and all three
		/// label parts start on.
		/// </summary>
		public AcTrendRange(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, System.Drawing.Color color, int penWidth, ExtLineStyles penStyle) 
			: base(chart, axis, start, last, false, false, color, penWidth, penStyle)
		{
			this.TypeOfTrend = ChartEngines.Interfaces.TrendType.Range;
			this.ShowPriceChangePerc = true;
			this.ShowPriceChange = true;
			this.ShowBars = true;
		}

		/// <summary>
		/// The label flags start on no matter what the source trend carried.
		/// </summary>
		public AcTrendRange(AcTrendLine trend)
			: base(trend)
		{
			this.TypeOfTrend = ChartEngines.Interfaces.TrendType.Range;
			this.ShowPriceChangePerc = true;
			this.ShowPriceChange = true;
			this.ShowBars = true;
		}
		#endregion

		#region Properties

		[EditableProperty("Шрифт", @"Font", null, 15, 210, 23, false, "")]
		public AcFont Font 
		{
			get
			{
				return GetFont();
			}
			set
			{
				SetFont(value);
			}
		}

		AcFont GetFont()
		{
			if(font == null)
			{
				// The font takes the line Color only at creation, so later changes to Color do not
				// reach it.
				font = new AcFont(Axis.Font, Color);
			}
			return font;
		}

		void SetFont(AcFont value)
		{
			// An existing font is updated in place through Assign and stays the same object;
			// otherwise the passed object itself is stored.
			if(font != null)
			{
				font.Assign(value);
			}
			else
			{
				font = value;
			}
			// With a chart attached, the pen and the solid brush take the font color, so the line
			// and its label draw in the same color.
			if(Chart != null)
			{
				Pen.Color = value.Color;
				if(Brush == null)
				{
					Brush = new System.Drawing.SolidBrush(Pen.Color);
				}
				else
				{
					((System.Drawing.SolidBrush)Brush).Color = Pen.Color;
				}
			}
		}

		[EditableProperty("Изм. Цены %", @"ShowPriceChangePerc", null, 16, 210, 23, false, "")]
		public bool ShowPriceChangePerc { get; set; }

		[EditableProperty("Изм. Цены", @"ShowPriceChange", null, 17, 210, 23, false, "")]
		public bool ShowPriceChange { get; set; }

		[EditableProperty("Кол-во баров", @"ShowBars", null, 18, 210, 23, false, "")]
		public bool ShowBars { get; set; }
		#endregion

		public override void Draw(IGraphics canvas) 
		{
			IChartEngine mChart = this.Axis.Panel.Parent;
			long startVisible = mChart.GetVisibleStart();
			long endVisible = mChart.GetVisibleEnd();


			int index1 = -1;
			int index2 = -1;
			LineEquasion eq = null;
			// Cleared first so the equation stays null when the line cannot be computed.
			this.Equasion = null;

			Point[] visualPoints;
			AcPoint[] realPoints;
			double realStep;
			if (CalculateLine(out visualPoints, out realPoints, out eq, out index1, out index2, Extrapolation, out realStep) && visualPoints != null) 
			{
				using (Pen p = base.VirtualPen.ParseToPen(null)) 
				{
					if (realPoints != null) 
					{
						this.Equasion = eq;
						// A right point at or before the visible end is moved to the visible end,
						// and its price comes from the second computed real point rounded to the
						// axis decimals; with 2 decimals, 101.236 becomes 101.24.
						if(RightPoint.X <= endVisible)
						{
							RightPoint.X = endVisible;
							RightPoint.Y = Math.Round(realPoints[1].Y, Axis.DecimalsCount);
						}
					}
					Point p1 = Point.Empty;
					// Screen Y grows downward, so the Y signs are compared in reverse. Take start
					// (t=10, 100) and last (t=20, 110): both model signs are -1. If
					// visualPoints[0] is left of and below visualPoints[1], the screen signs
					// match, so [1] is the last point and gets the arrowhead; otherwise the
					// endpoints are swapped.
					if(Math.Sign(StartPoint.X - LastPoint.X) == Math.Sign(visualPoints[0].X - visualPoints[1].X) &&
						Math.Sign(StartPoint.Y - LastPoint.Y) == Math.Sign(visualPoints[1].Y - visualPoints[0].Y))
					{
						DrawArrowHead(canvas, p, visualPoints[0], visualPoints[1], 10, 10);
						p1 = visualPoints[1];
					}
					else
					{
						DrawArrowHead(canvas, p, visualPoints[1], visualPoints[0], 10, 10);
						p1 = visualPoints[0];
					}

					DrawInfoLabel(canvas, p1.X, p1.Y);

					canvas.DrawLine(p, visualPoints[0], visualPoints[1]);
				}

				if (this.IsSelected && visualPoints != null) 
				{
					DrawSelection(canvas, mChart, startVisible, endVisible, visualPoints);
				}
			}
			// Raised even when the line could not be computed.
			base.OnPrimitiveWasDrawn();
		}

		public void DrawInfoLabel(IGraphics canvas, int x = 0, int y = 0)
		{
			IChartEngine mChart = this.Axis.Panel.Parent;
			long startVisible = mChart.GetVisibleStart();
			long endVisible = mChart.GetVisibleEnd();

			// The percentage is relative to the start price; start 100 and last 105 give delta 5
			// and deltaP 5. A zero start price gives 0 percent instead of dividing by zero.
			double delta = LastPoint.Y - StartPoint.Y;
			double deltaP = StartPoint.Y != 0 ? (delta/StartPoint.Y)*100 : 0;
			int dx = 0;
			// dx receives the bar count between the two times.
			mChart.GetIndexOfTime(this.Axis, StartPoint.X, LastPoint.X, ref dx);

			string s = FormatInfo(delta, deltaP, dx);

			// display position
			SizeF size = canvas.MeasureString(s, Font.Font);
			Point pos = Point.Empty;

			// A rising line puts the label above the anchor (its height plus 5 px), a falling one
			// 5 px below it, and a flat one level with it.
			int deltaSigh = Math.Sign(LastPoint.Y - StartPoint.Y);
			if(deltaSigh == 1)
			{
				pos.Y = y - (int)size.Height - 5;
			}
			else if (deltaSigh == 0)
			{
				pos.Y = y;
			}
			else if (deltaSigh == -1)
			{
				pos.Y = y + 5;
			}

			// A later last point puts the label 5 px right of the anchor; an earlier one puts its
			// right edge 5 px left of it.
			switch (Math.Sign(LastPoint.X - StartPoint.X)) 
			{
				case 1: pos.X = x + 5; break;
				case 0: pos.X = x; break;
				case -1: pos.X = x - (int)size.Width - 5; break;
			}
			

			// draw text
			canvas.DrawString(s, Font.Font, Font.Brush, pos);
		}


		/// <summary>
		/// With deltaP 5, delta 5 and dx 10, all flags on gives "5%(5)" and "10 bars" on a second
		/// line. With every flag off it returns an empty string. Numbers are rounded to two
		/// decimals and formatted in the current culture.
		/// </summary>
		string FormatInfo(double delta, double deltaP, int dx)
		{
			string s = "";
			if (ShowPriceChangePerc)
			{
				s += string.Format("{0}%", Math.Round(deltaP, 2));             
			}

			if (ShowPriceChange)
			{   
				if (ShowPriceChangePerc)
				{
					s += string.Format("({0})", (Math.Round(delta, 2)));
				}
				else
				{
					s += string.Format("{0}",(Math.Round(delta, 2)));
				}
			}

			if (ShowBars)
			{
				if (ShowPriceChange || ShowPriceChangePerc)
				{
					s += string.Format("\n{0} bars", dx);
				}
				else
				{
					s += string.Format("{0} bars", dx);
				}
			}
			return s;
		}

		public static void DrawArrowHead(IGraphics canvas, Pen pen, Point start, Point end, int length, int width)
		{
			Vector2D v1 = default(Vector2D);
			Vector2D v2 = default(Vector2D);

			// Nothing is drawn when start equals end, since ArrowHead then fails.
			var res = ArrowHead(10, 5, new Vector2D(start), new Vector2D(end), ref v1, ref v2);
			if (res)
			{
				canvas.DrawLine(pen, end, v1.AsPoint());
				canvas.DrawLine(pen, end, v2.AsPoint());
			}
		}

		/// <summary>
		/// Delivers two points for the arrowhead
		/// </summary>
		/// <param name='length'>length of arrowhead</param>
		/// <param name='half_width'>half width of arrowhead</param>
		/// <param name='A'>Point A</param>
		/// <param name='B'>Point B</param>
		/// <param name='v1'>first point of arrowhead</param>
		/// <param name='v2'>second point of arrowhead</param>
		/// <returns>Returns true at success and false if it couldn't be computed.</returns>
		public static bool ArrowHead(float length, float half_width, Vector2D A, Vector2D B, ref Vector2D v1, ref Vector2D v2)
		{
			bool success = false;
			// The head's tip is B; its base lies length times √3 back along AB, so length 10 sets
			// the base about 17.32 px back, and the two points sit half_width to either side of
			// the axis.
			float backoff = length * (float) Math.Sqrt(3.0);
			float offaxis = half_width;

			// check if we have a length > 0
			if((B-A).length() != 0)
			{
				// normalized vector AB
				Vector2D AB = (B-A)/(B-A).length();

				// rotate AB by 90° yields normal vector
				Vector2D normal = new Vector2D(-AB.y,AB.x);


				// Adding and subtracting the normal puts v1 and v2 on opposite sides of the line.
				v1 = B - backoff*AB + offaxis*normal;
				v2 = B - backoff*AB - offaxis*normal;

				success = true;
			}

			// On failure, v1 and v2 keep the values passed in.
			return success;

		}

		public override string ToString()
		{
			return string.Format("Диапазон {0}", Axis.Panel.Parent.FormatTime((StartPoint.X)));
		}

		public override string ToConfigString(bool addType)
		{
			// Flags are written as lowercase "true"/"false", and any '|' in the font text becomes
			// ';' because '|' separates the fields.
			return base.ToConfigString(addType) + "|" +
				ShowPriceChangePerc.ToString().ToLower() + "|" +
				ShowPriceChange.ToString().ToLower() + "|" +
				ShowBars.ToString().ToLower() + "|" +
				Font.ToString().Replace("|", ";");
		}

		public override DetailedPrimitiveType DetailedPrimitiveType
		{
			get { return Interfaces.DetailedPrimitiveType.TrendRange;  }
		}
	}
}
