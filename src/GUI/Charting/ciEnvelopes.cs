/*
 * Draws an envelope band as two line series, Upper and Lower, filled from one IndEnvelopes
 * function held under the key Env. The band uses the master series' panel and axis unless an axis
 * is passed in. Period and Deviation share one setter step that always raises the change event.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Envelopes (TA IndEnvelopes) on the axis of its master: the period, the deviation, the bars
    /// it is shifted by and the stream of the master it reads.
    /// </summary>
    public class ciEnvelopes : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.Envelopes;

        public double period, deviation;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
        public double Period
        {
            get { return period; }
            set { period = value; SetParameters(); }
        }

        [EditableProperty("Deviation", "Deviation", null, 0, 40, 23)]
        public double Deviation
        {
            get { return deviation; }
            set { deviation = value; SetParameters(); }
        }

        private void SetParameters()
        {
            // The constructor sets Period and Deviation before Env is added, so on those first
            // calls this lookup fails and only RaiseChanged runs. After that, both values go over
            // together because the function takes them in one array.
            if (Functions.ContainsKey("Env"))
                Functions["Env"].ChangeParameters(new object[] { period, deviation });
            RaiseChanged();
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciEnvelopes(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period, double deviation, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Period = period;
            Deviation = deviation;
            Shift = shift;
            NameOfIndicator = "Env";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // With no axis given, the band is drawn over the master series on the master's own
            // panel and axis.
            int panelIndex = axis == null ? series.PanelIndex : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? series.Axis.AxisIndex : axis.AxisIndex;
            // One colour is fetched for both lines so the two edges match, and the final AddSeries
            // flag is true for Upper only.
            System.Drawing.Color color = chart.GetNextColor4Indicator(TorlafenColorsCategory.Red);
            foreach (var name in new[] { "Upper", "Lower" })
            {
                int id = Chart.AddSeries(series, name, SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, color, name == "Upper");
                if (baseSeries != null)
                    baseSeries.AddSlave(id);
                AddChartSeries(name, id);
            }
            Functions.Add("Env", new IndEnvelopes(new object[] { Period, Deviation }));
            AddPoints4Calculation(new string[] { "Upper", "Lower" });
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // The brackets and include flags leave the text unchanged. Doubles print in the
            // current culture, so a deviation of 0.1 may read 0,1.
            return "Env(" + BasedOn + ", " + Period + ", " + Deviation + ")";
        }

        public override int GetHistoryCount()
        {
            // The cast truncates, so a period of 20.9 asks for 20 bars of history.
            return (int)Period;
        }
    }
}
