/*
 * Adds an Awesome Oscillator histogram to a chart. The constructor sets both periods and the
 * shift, then uses the given axis or opens a new panel. It adds one "AO" series as a slave of the
 * master, registers the TA function under the same key and lists that series for point
 * calculation. Changing either period afterwards passes both values to the function and raises the
 * change.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Awesome Oscillator (TA IndAwesomeOscillator) in a panel of its own: the average over Period1
    /// bars less the one over Period2, the bars it is shifted by and the stream of the master it reads (the strip's defaults: 5, 34, 0, Bar).
    /// </summary>
    public class ciAwesomeOscillator : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.ilAwesomeOscillator;

        /// <summary>
        /// Writing these fields directly does not pass the new values to the function. Only the
        /// properties do that.
        /// </summary>
        public double period1;
        public double period2;

        [EditableProperty("Period1", "Period1", null, 0, 40, 23)]
        public double Period1
        {
            get { return period1; }
            set { period1 = value; SetParameters(); }
        }

        [EditableProperty("Period2", "Period2", null, 0, 40, 23)]
        public double Period2
        {
            get { return period2; }
            set { period2 = value; SetParameters(); }
        }

        private void SetParameters()
        {
            // The constructor sets the periods before it adds "AO", so during construction the
            // guard skips this call and only RaiseChanged runs.
            if (Functions.ContainsKey("AO"))
                Functions["AO"].ChangeParameters(new object[] { period1, period2 });
            RaiseChanged();
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciAwesomeOscillator(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period1, double period2, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Period1 = period1;
            Period2 = period2;
            Shift = shift;
            NameOfIndicator = "AO";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // With no axis given, a new panel is opened and axis index 1 is used. Otherwise the
            // series goes on the given axis's panel and index.
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            // The name "AO" links the series, the function key and the list of points to
            // calculate.
            int id = Chart.AddSeries(series, "AO", SeriesStyle.Histogram, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            // With no base series, the new series is not registered as a slave.
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("AO", id);
            Functions.Add("AO", new IndAwesomeOscillator(new object[] { Period1, Period2 }));
            AddPoints4Calculation(new string[] { "AO" });
            // The oscillator is on its own panel or axis, not on the master's.
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            return "AO(" + Period1 + ", " + Period2 + ")";
        }

        public override int GetHistoryCount()
        {
            // The longer period sets how much history is needed. Example: periods 5 and 34 need 34
            // bars, and fractional periods are truncated.
            return (int)System.Math.Max(Period1, Period2);
        }

        public override int Recalculate(long Time, double Value)
        {
            // The per-point call reports 0.
            return 0;
        }
    }
}
