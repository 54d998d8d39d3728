/*
 * ADX indicator that wraps TA.IndADX and produces three line series: ADX in blue, PosDI in green
 * and NegDI in red. They go on a new panel when no axis is given, or otherwise on that axis, and
 * each is registered as a slave of the base series. Setting Period pushes the new value into the
 * stored function once it exists and raises a change. GetHistoryCount asks for twice the period,
 * and PrepareParameters casts a raw array to the constructor's period, shift and stream arguments.
 */
using ChartEngines;
using TA;
using GUI.Charting.Controls;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;

namespace GUI.Charting
{
	/// <summary>
	/// Индикатор ADX.
	/// </summary>
	public class ciADX: ComplexIndicator
	{
		private static readonly TA.IndicatorsList _IndicatorType = TA.IndicatorsList.ADX;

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
				// On the first assignment in the constructor, "ADX" is not yet in Functions, so
				// only the field is stored. Later changes reach the calculation through
				// ChangeParameters.
				SetPeriod(value);
			}
		}
		protected void SetPeriod(double Value)
		{
			period = Value;
			if (Functions.ContainsKey("ADX"))
			{
				Functions["ADX"].ChangeParameters(new object[] { period });
			}

		    RaiseChanged();
		}

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
		}

		public ciADX(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double periodADX, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
		{
			// Period is assigned before the function is created, so the function below is built
			// with this value.
			Period = periodADX;
			Shift = shift;

			NameOfIndicator = "ADX";			

			IAcSeries series = chart.Series[ParentSeries.SystemId];

			// Without an axis, a new panel is added and axis index 1 is used; otherwise the axis's
			// own panel and index apply.
			int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
			int axisIndex = axis == null ? 1 : axis.AxisIndex;

			System.Drawing.Color CurrentColor = chart.GetNextColor4Indicator(TorlafenColorsCategory.Red);
			int id = Chart.AddSeries(series, "ADX", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, System.Drawing.Color.Blue, true);
			baseSeries.AddSlave(id);
			AddChartSeries("ADX", id);
            // (+) DI line
            id = Chart.AddSeries(series, "PosDI", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, System.Drawing.Color.Green, false);
			AddChartSeries("PosDI", id);
			baseSeries.AddSlave(id);

			// (-) DI line
			id = Chart.AddSeries(series, "NegDI", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, System.Drawing.Color.Red, false);
			AddChartSeries("NegDI", id);
			baseSeries.AddSlave(id);
			
			// All three series share this one calculation, which is given the names to fill
			// through AddPoints4Calculation.
			Functions.Add("ADX", new TA.IndADX(new object[] { Period }));
			
			AddPoints4Calculation(new string[] { "ADX", "PosDI", "NegDI" });
			IsOnParentAxis = false;			            
		}

		public override string GetCaption(bool brackets, bool include)
		{
			return "ADX(" + BasedOn + ", " + Period.ToString() + ")";
		}

        /// <summary>
        /// Twice the period, truncated; for example 14 gives 28 bars.
        /// </summary>
        public override int GetHistoryCount()
        {
            return (int)Period * 2;
        }
                                 
		public override int Recalculate(long Time, double Value)
		{
			return 0;
		}
		
		public override System.Drawing.Pen GetPen(object sender)
		{
			return GetLineColorPenBySeriesName("ADX");
		}

        public static object[] PrepareParameters(IChart chart, AdSeriesBase series, IndicatorsList type, AcValueAxis axis, object[] parameters)
        {
            // Expects parameters as double period, int shift and OhlcStreams, in that order. Any
            // other types make the casts throw.
            return new object[] { (double)parameters[0], (int)parameters[1], (OhlcStreams)parameters[2] };
        }
	}
}
