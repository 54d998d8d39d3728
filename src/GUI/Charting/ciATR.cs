/*
 * ATR indicator that wraps TA.IndAverageTrueRange and produces one line series. The series goes on
 * a new panel when no axis is given, or otherwise on that axis, and its colour is the next one
 * from the chart's red category. Setting Period pushes the value into the stored function once it
 * exists and raises a change. GetHistoryCount asks for one period of bars, and PrepareParameters
 * casts a raw array to the constructor's period, shift and stream arguments.
 */
using ChartEngines;
using TA;
using GUI.Charting.Controls;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;

namespace GUI.Charting
{
	/// <summary>
	/// Индикатор ATR.
	/// </summary>
	public class ciATR: ComplexIndicator
	{              
		private static readonly TA.IndicatorsList _IndicatorType = TA.IndicatorsList.ATR;

        public double period;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
		public double Period
		{
            get
			{
				return period;
			}
			set
			{
				SetPeriod(value);
			}
		}
        /// <summary>
        /// While "ATR" is not yet in Functions, as during construction, only the field is stored.
        /// </summary>
        protected void SetPeriod(double Value)
        {
            period = Value;
            if (Functions.ContainsKey("ATR"))
            {
                Functions["ATR"].ChangeParameters(new object[] { period });
            }

            RaiseChanged();
        }

		public override IndicatorsList IndicatorType
		{
			get { return _IndicatorType; }
		}

		public ciATR(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double periodATR, int shift, OhlcStreams stream) : base(baseSeries, chart, stream, false)
		{
			// Set before the function exists, so the function added below starts with this period.
			Period = periodATR;

			Shift = shift;

			NameOfIndicator = "ATR";			

			IAcSeries series = chart.Series[ParentSeries.SystemId];

            // Without an axis, a new panel is added and axis index 1 is used.
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;

			System.Drawing.Color CurrentColor = chart.GetNextColor4Indicator(TorlafenColorsCategory.Red);
			int id = Chart.AddSeries(series, "ATR", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, CurrentColor,true);
			// Unlike ADX, a missing base series is tolerated here, and the series is then simply
			// not registered as a slave.
			if (baseSeries != null)
				baseSeries.AddSlave(id);
			AddChartSeries("ATR", id);

			Functions.Add("ATR", new TA.IndAverageTrueRange(new object[] { Period }));
			
			AddPoints4Calculation(new string[] { "ATR" });
			IsOnParentAxis = false;
		}

	  	public override string GetCaption(bool brackets, bool include)
		{
			return "ATR(" + BasedOn + ", " + Period.ToString() + ")";
		}

        /// <summary>
        /// The period truncated to whole bars; for example 14.7 gives 14.
        /// </summary>
        public override int GetHistoryCount()
        {
            return (int)Period;
        }
                                               
		public override int Recalculate(long Time, double Value)
		{
			return 0;
		}
		
		public override System.Drawing.Pen GetPen(object sender)
		{
			return GetLineColorPenBySeriesName("ATR");
		}

        public static object[] PrepareParameters(IChart chart, AdSeriesBase series, IndicatorsList type, AcValueAxis axis, object[] parameters)
        {
            return new object[] { (double)parameters[0], (int)parameters[1], (OhlcStreams)parameters[2] };
        }
	}
}
