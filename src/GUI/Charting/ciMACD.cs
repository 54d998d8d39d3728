/*
 * Shows MACD as three series, Histogram, Line and SignalLine, computed by one IndMACD function
 * under the key MACD. Without an axis it opens a new chart panel and uses axis 1 there; with an
 * axis it draws on that axis and its panel. Each period setter pushes all three current periods,
 * so changing one leaves the other two as they were.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// MACD (TA IndMACD) in a panel of its own: the fast, slow and signal periods, the bars it is
    /// shifted by, the stream of the master it reads and the style of its histogram.
    /// </summary>
    public class ciMACD : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.MACD;

        public double periodFast, periodSlow, periodSignal;

        [EditableProperty("PeriodFast", "PeriodFast", null, 0, 40, 23)]
        public double PeriodFast
        {
            get { return periodFast; }
            set { periodFast = value; SetPeriods(); }
        }

        [EditableProperty("PeriodSlow", "PeriodSlow", null, 0, 40, 23)]
        public double PeriodSlow
        {
            get { return periodSlow; }
            set { periodSlow = value; SetPeriods(); }
        }

        [EditableProperty("PeriodSignal", "PeriodSignal", null, 0, 40, 23)]
        public double PeriodSignal
        {
            get { return periodSignal; }
            set { periodSignal = value; SetPeriods(); }
        }

        public SeriesStyle Visualisation { get; private set; }

        private void SetPeriods()
        {
            // The constructor's three period assignments run before MACD is added, so they only
            // raise the change event. The function gets its first periods through its own
            // constructor instead.
            if (Functions.ContainsKey("MACD"))
                Functions["MACD"].ChangeParameters(new object[] { periodFast, periodSlow, periodSignal });
            RaiseChanged();
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciMACD(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double fast, double slow, double signal, int shift, OhlcStreams stream, SeriesStyle style)
            : base(baseSeries, chart, stream, false)
        {
            PeriodFast = fast;
            PeriodSlow = slow;
            PeriodSignal = signal;
            // Visualisation only records the style given here, and the Histogram series below is
            // created with that same style.
            Visualisation = style;
            Shift = shift;
            NameOfIndicator = "MACD";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // AddChartPanel(-1, 0) is called only when no axis is passed, so every such MACD gets
            // a panel of its own.
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            // Histogram is gray and takes the caller's style, while Line and SignalLine are always
            // blue and red lines. Only this first series gets a true final flag.
            int id = Chart.AddSeries(series, "Histogram", style, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, System.Drawing.Color.Gray, true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("Histogram", id);
            id = Chart.AddSeries(series, "Line", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, System.Drawing.Color.Blue, false);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("Line", id);
            id = Chart.AddSeries(series, "SignalLine", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, System.Drawing.Color.Red, false);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("SignalLine", id);
            Functions.Add("MACD", new IndMACD(new object[] { PeriodFast, PeriodSlow, PeriodSignal }));
            // The names are listed as Line, SignalLine, Histogram, which is not the order in which
            // the series were created.
            AddPoints4Calculation(new string[] { "Line", "SignalLine", "Histogram" });
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            return "MACD(" + BasedOn + ", " + PeriodFast + ", " + PeriodSlow + ", " + PeriodSignal + ")";
        }

        public override int GetHistoryCount()
        {
            // History is the slow period plus the signal period, so 26 and 9 ask for 35 bars. The
            // fraction is dropped after the sum, so 26.5 and 9.5 give 36.
            return (int)(PeriodSlow + PeriodSignal);
        }
    }
}
