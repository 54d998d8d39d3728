/*
 * Draws a vertical line at one moment in time across the chart and registers itself in the chart's
 * primitive list when constructed. A hit test maps the mouse x to a bar time and succeeds only
 * when that time equals the line's time in seconds and the line is visible. The configuration text
 * is the seconds value and the pen text separated by '|'. CreateFromString splits it back and
 * rebuilds the line through the chart's AddVertical.
 */
using System;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;

namespace ChartEngines
{
	public class AcVerticalLine : AcLinePrimitive
	{
		#region Properties

		[EditableProperty("Время", @"Time", null, 0, 210, 23, false, "")]
		public DateTime Time { get; set; }

		[EditableProperty("Стиль", @"Style", null, 10, 210, 23, false, "")]
		public IAcPen VirtualPen
		{
			get
			{
				return GetVirtualPen();
			}
			set
			{
				SetVirtualPen(value);
			}
		}

		public Pen Pen 
		{
			get
			{
				return GetPen();
				  
			}
			set
			{
				SetPen(value);
			}
		}

		#endregion

		public AcVerticalLine(IChartEngine chart, DateTime time, System.Drawing.Color color, int penWidth, ExtLineStyles penStyle)
			: base(chart, null, color, penWidth, penStyle)
		{			
			this.PrimitiveType = Interfaces.PrimitiveTypes.Vertical;
			Time = time;

            chart.AllPrimitives.Add(this);
		}

		public override string ToString()
		{
			return string.Format("Вертикаль ({0})", Chart.FormatTime(Time));
		}

		public override string ToConfigString(bool addType)
		{            
			// The time is stored as seconds and read back with DataPoint.DateTimeFromSeconds.
			return base.ToConfigString(addType) + DataPoint.SecondsFromDateTime(Time).ToString() + "|" + 
                VirtualPen.ToString();
		}

		public override DetailedPrimitiveType DetailedPrimitiveType
		{
			get { return Interfaces.DetailedPrimitiveType.Vertical; }
		}

		public static AcPrimitive CreateFromString(IChartEngine chart, string parameters, AcValueAxis axis = null)
		{
			AcVerticalLine line = null;

			string[] args = parameters.Split(new char[] { '|' });
			// Any field count other than two returns null; a non-numeric time makes int.Parse
			// throw.
			if (args.Length == 2)
			{
				DateTime time = DataPoint.DateTimeFromSeconds(int.Parse(args[0]));
				var t2 = AcPen.CreateFromString(chart, args[1]);

				line = chart.AddVertical(time, t2.PenColor, t2.ParseToPen()) as AcVerticalLine;
			}
			return line;
		}

		public override AcPoint[] GetLimits()
		{
			// Both limits are the same point at Time with price 0, so the line has a time extent
			// but no price range.
			AcPoint[] limits = new AcPoint[2];
			limits[0] = Chart.CreatePoint(Time, 0, false);
			limits[1] = Chart.CreatePoint(Time, 0, false);

			return limits;
		}

		public override bool HasPointOnMe(int x, int y)
		{
			bool res = false;
			long primitiveTime = DataPoint.SecondsFromDateTime(Time);
			long visibleStart = Chart.GetVisibleStart();
			long visibleEnd = Chart.GetVisibleEnd();
			// Outside the visible range there is no hit, and the time lookup is skipped.
			if (primitiveTime >= visibleStart && 
				primitiveTime <= visibleEnd)
			{
				long time = -1;
				int index = -1;
                long tempTime = Chart.GetRealTimeExt(x, Chart.Accuracy, ref time, ref index);

				// Only x matters: a hit needs a positive lookup result and an exact time match.
				res = tempTime > 0 && primitiveTime == time;
			}

			return res;
		}

		public override void MouseDown()
		{
			base.MouseDown(MouseModes.Normal |
				MouseModes.Cross | MouseModes.HAir, null);
		}

		/// <summary>
		/// Any hit reports the Line part, since the line has no endpoints to grab.
		/// </summary>
		public override PartsOfPrimitive CheckPoint(int x, int y)
		{
			if (!HasPointOnMe(x, y))
			{
				return PartsOfPrimitive.Empty;
			}

			return PartsOfPrimitive.Line;
		}

		public override PrimitiveAtMousePosition AtPosition(int x, int y)
		{
			PartsOfPrimitive part = CheckPoint(x, y);
			if (part == PartsOfPrimitive.Empty)
			{
				return PrimitiveAtMousePosition.Empty;
			}

			return new PrimitiveAtMousePosition(this, part);
		}

		protected override int TotalPoints
		{
			get
			{
				return -1;
			}
		}
	}
}
