/*
 * Draws a plain trend line whose left and right ray extensions are editable properties that pass
 * through to the base getters and setters; otherwise it differs from the base only in its type
 * tag, caption and detailed type.
 */
namespace ChartEngines
{
	using ChartEngines.Interfaces;

	public class AcTrendSimple : AcTrendLine
	{
		[EditableProperty("Влево", @"Ray left", null, 15, 210, 23, false, "")]
		public override bool RayLeft
		{
			get
			{
				return GetRayLeft();
			}
			set
			{
				SetRayLeft(value);
			}
		}

		[EditableProperty("Вправо", @"Ray right", null, 16, 210, 23, false, "")]
		public override bool RayRight
		{
			get
			{
				return GetRayRight();
			}
			set
			{
				SetRayRight(value);
			}
		}

		public AcTrendSimple(IChartEngine chart, IAcValueAxis axis, AcPoint start, AcPoint last, bool left, bool right, System.Drawing.Color color, int penWidth, ExtLineStyles penStyle) 
			: base(chart, axis, start, last, left, right, color, penWidth, penStyle)
		{
			this.TypeOfTrend = ChartEngines.Interfaces.TrendType.Simple;
		}

		public AcTrendSimple(AcTrendLine trend)
			: base(trend)
		{            
			// The copy keeps the source's geometry through the base constructor and only retags it
			// as simple.
			this.TypeOfTrend = ChartEngines.Interfaces.TrendType.Simple;
		}

		public override string ToString()
		{
			return string.Format("Тренд {0}", Axis.Panel.Parent.FormatTime((StartPoint.X)));
		}

		public override DetailedPrimitiveType DetailedPrimitiveType
		{
			get { return Interfaces.DetailedPrimitiveType.TrendSimple;  }
		}
	}
}
