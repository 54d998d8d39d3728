/*
 * Draws a trend line as a ray that always extends right and never left, whatever left and right
 * flags the constructor receives, because GetRayLeft and GetRayRight are overridden with fixed
 * values. Draw computes the line with the base CalculateLine, keeps the equation only when real
 * points came back, then draws a plain segment and, when selected, the selection marks.
 */
namespace ChartEngines
{
	using ChartEngines.Interfaces;
	using System.Drawing;

	public class AcTrendRay : AcTrendLine
	{
		public AcTrendRay(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, bool left, bool right, System.Drawing.Color color, int penWidth, ExtLineStyles penStyle) 
			: base(chart, axis, start, last, left, right, color, penWidth, penStyle)
		{
			this.TypeOfTrend = ChartEngines.Interfaces.TrendType.Ray;
		}

		public AcTrendRay(AcTrendLine trend)
			: base(trend)
		{
			this.TypeOfTrend = ChartEngines.Interfaces.TrendType.Ray;
		}

		public override string ToString()
		{
			return string.Format("Луч {0}", Axis.Panel.Parent.FormatTime((StartPoint.X)));
		}

		public override DetailedPrimitiveType DetailedPrimitiveType
		{
			get { return Interfaces.DetailedPrimitiveType.TrendRay;  }
		}


		public override void Draw(IGraphics canvas) 
		{
			IChartEngine mChart = this.Axis.Panel.Parent;
			long startVisible = mChart.GetVisibleStart();
			long endVisible = mChart.GetVisibleEnd();


			int index1 = -1;
			int index2 = -1;
			LineEquasion eq = null;
			this.Equasion = null;
			Point[] visualPoints;
			AcPoint[] realPoints;
			double realStep;
			// Unlike the range trend, there is no arrowhead or label here, and the right point is
			// not moved.
			if (CalculateLine(out visualPoints, out realPoints, out eq, out index1, out index2, Extrapolation, out realStep)) 
			{
				if (visualPoints != null) 
				{
					if (realPoints != null) 
					{
						this.Equasion = eq;						
					}

					using (Pen p = base.VirtualPen.ParseToPen(null)) 
					{
						canvas.DrawLine(p, visualPoints[0], visualPoints[1]); 
					}
				}

				if (this.IsSelected && visualPoints != null) 
				{
					DrawSelection(canvas, mChart, startVisible, endVisible, visualPoints);
				}
			}
			// Raised even when the line could not be computed.
			base.OnPrimitiveWasDrawn();
		}

		protected override bool GetRayLeft()
		{
			return false;
		}

		protected override bool GetRayRight()
		{
			return true;
		}
	}
}
