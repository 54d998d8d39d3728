/*
 * Draws a simple moving average as one line series, SMA, computed by IndSMA under the key SMA. It
 * goes on the master's panel and axis unless an axis is passed. Setting Period forwards the value
 * once the function exists and raises the change event either way.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Simple moving average (TA IndSMA) on the axis of its master: the period, the bars it is
    /// shifted by and the stream of the master it reads.
    /// </summary>
    public class ciSMA : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.ilSMA;

        public double period;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
        public double Period
        {
            get { return period; }
            set
            {
                period = value;
                // This guards the constructor's first Period assignment, which is made before SMA
                // is added to Functions.
                if (Functions.ContainsKey("SMA"))
                    Functions["SMA"].ChangeParameters(new object[] { period });
                RaiseChanged();
            }
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciSMA(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Period = period;
            Shift = shift;
            NameOfIndicator = "SMA";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // With no axis, the average overlays the master series on the master's own axis.
            int panelIndex = axis == null ? series.PanelIndex : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? series.Axis.AxisIndex : axis.AxisIndex;
            int id = Chart.AddSeries(series, "SMA", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("SMA", id);
            Functions.Add("SMA", new IndSMA(new object[] { Period }));
            AddPoints4Calculation(new string[] { "SMA" });
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // Brackets and include are not used, and Period prints in the current culture.
            return "SMA(" + BasedOn + ", " + Period + ")";
        }

        public override int GetHistoryCount()
        {
            // History equals the period cut to an integer, so both 20 and 20.9 give 20 bars.
            return (int)Period;
        }
    }
}
