/*
 * Adds a Commodity Channel Index line to a chart, on a new panel unless an axis is given. The line
 * is a slave series of the master, and the TA function is registered under "CCI", the name also
 * used for the series and the calculation list. Setting Period passes the new value to that
 * function and raises the change.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Commodity Channel Index (TA IndCCI) in a panel of its own; its levels go below zero, so the
    /// settings let the bottom line be negative.
    /// </summary>
    public class ciCommodityChannelIndex : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.ilCCI;

        public double period;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
        public double Period
        {
            get { return period; }
            set
            {
                period = value;
                if (Functions.ContainsKey("CCI"))
                    Functions["CCI"].ChangeParameters(new object[] { period });
                RaiseChanged();
            }
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciCommodityChannelIndex(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Period = period;
            Shift = shift;
            NameOfIndicator = "CCI";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // With no axis given, a new panel is opened and axis index 1 is used.
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            int id = Chart.AddSeries(series, "CCI", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("CCI", id);
            Functions.Add("CCI", new IndCCI(new object[] { Period }));
            AddPoints4Calculation(new string[] { "CCI" });
            // The line is drawn on its own panel or axis, not on the master's.
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // Example: a Period of 14 gives "CCI(" followed by BasedOn, then ", 14)".
            return "CCI(" + BasedOn + ", " + Period + ")";
        }

        public override int GetHistoryCount()
        {
            // Fractional periods are truncated, so a Period of 14.9 needs 14 bars.
            return (int)Period;
        }

        public override int Recalculate(long Time, double Value)
        {
            return 0;
        }
    }
}
