/*
 * Plots momentum as one line series, MOMENTUM, computed by IndMomentum stored under the key
 * MOMENTUM. It goes in a chart panel added for it on axis 1, or on the passed axis and its panel.
 * Period is pushed to the function only after the constructor has added it; before that, the
 * setter just raises the change event.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Momentum (TA IndMomentum) in a panel of its own: the period, the bars it is
    /// shifted by and the stream of the master it reads (the strip's defaults: 14, 0, Close or Typical).
    /// </summary>
    public class ciMomentum : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.ilMomentum;

        public double period;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
        public double Period
        {
            get { return period; }
            set
            {
                period = value;
                if (Functions.ContainsKey("MOMENTUM"))
                    Functions["MOMENTUM"].ChangeParameters(new object[] { period });
                RaiseChanged();
            }
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciMomentum(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Period = period;
            Shift = shift;
            // The indicator name, the series name and the function key are all MOMENTUM, and the
            // setter looks the function up by that key.
            NameOfIndicator = "MOMENTUM";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // Every instance built without an axis adds one more panel.
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            int id = Chart.AddSeries(series, "MOMENTUM", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("MOMENTUM", id);
            Functions.Add("MOMENTUM", new IndMomentum(new object[] { Period }));
            AddPoints4Calculation(new string[] { "MOMENTUM" });
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // Both flags are ignored, so a period of 14 on a master whose BasedOn is X reads
            // MOMENTUM(X, 14).
            return "MOMENTUM(" + BasedOn + ", " + Period + ")";
        }

        public override int GetHistoryCount()
        {
            // Fractional periods are cut toward zero, so 14.6 asks for 14 bars.
            return (int)Period;
        }

        public override int Recalculate(long Time, double Value)
        {
            return 0;
        }
    }
}
