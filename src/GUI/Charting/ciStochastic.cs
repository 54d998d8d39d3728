/*
 * Shows the stochastic oscillator as three series, K, D and Signal, all filled by one
 * IndStochasticOscillator under the key SO. They go in a new panel on axis 1 unless an axis is
 * passed. Only Period is editable, and every change sends it along with the two constant periods,
 * so D and Signal never change. BottomLine and TopLine are stored exactly as given.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Stochastic Oscillator (TA IndStochasticOscillator) in a panel of its own: %K over the period, its
    /// D and Signal over TA's default periods of SO (3 and 12); the bars it is shifted by, the stream of
    /// the master and the bottom and top levels (the strip's defaults: 14, 0, Bar, -100, 100).
    /// </summary>
    public class ciStochastic : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.Stochastic;
        private const double PeriodD = 3;
        private const double PeriodSignal = 12;

        public double period;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
        public double Period
        {
            get { return period; }
            set
            {
                period = value;
                // Before SO is added in the constructor this lookup fails, so the first assignment
                // only raises the change event.
                if (Functions.ContainsKey("SO"))
                    Functions["SO"].ChangeParameters(new object[] { period, PeriodD, PeriodSignal });
                RaiseChanged();
            }
        }

        [EditableProperty("BottomLine", "BottomLine", null, 1, 40, 23)]
        public AcValueWithColor BottomLine { get; set; }

        [EditableProperty("TopLine", "TopLine", null, 2, 40, 23)]
        public AcValueWithColor TopLine { get; set; }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciStochastic(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period, int shift, OhlcStreams stream,
            AcValueWithColor bottomLine, AcValueWithColor topLine)
            : base(baseSeries, chart, stream, false)
        {
            Period = period;
            Shift = shift;
            BottomLine = bottomLine;
            TopLine = topLine;
            // The indicator's name is Stochastic while its function key is SO, so lookups in
            // Functions must use SO.
            NameOfIndicator = "Stochastic";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            foreach (var name in new[] { "K", "D", "Signal" })
            {
                // Each series asks GetNextColor4Indicator for its own colour, and each passes true
                // as the final flag.
                int id = Chart.AddSeries(series, name, SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                    chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
                if (baseSeries != null)
                    baseSeries.AddSlave(id);
                AddChartSeries(name, id);
            }
            Functions.Add("SO", new IndStochasticOscillator(new object[] { Period, PeriodD, PeriodSignal }));
            AddPoints4Calculation(new string[] { "K", "D", "Signal" });
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // The caption shows only the period, for example Stochastic(14); BasedOn and the
            // constant periods are left out.
            return "Stochastic(" + Period + ")";
        }

        public override int GetHistoryCount()
        {
            // Only Period counts toward history, truncated to an integer, so 14 gives 14 bars.
            return (int)Period;
        }
    }
}
