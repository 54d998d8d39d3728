/*
 * Draws Bollinger bands as three lines, Middle, Upper and Lower, in one colour on the master's
 * panel and axis unless an axis is given. Each line is added as a slave series of the master. The
 * TA function is registered under "BB" and given the three names for point calculation. Setting
 * the period or the deviation passes both values to that function and raises the change.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Bollinger bands (TA IndBollinger) on the axis of its master: the period, the number of
    /// standard deviations, the bars it is shifted by and the stream of the master it reads.
    /// </summary>
    public class ciBollinger : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.Bollinger;

        /// <summary>
        /// Writing these fields directly does not update the function. Only the properties do that.
        /// </summary>
        public double period, standardDeviation;

        [EditableProperty("Period", "Period", null, 0, 40, 23)]
        public double Period
        {
            get { return period; }
            set { period = value; SetParameters(); }
        }

        [EditableProperty("StandardDeviation", "StandardDeviation", null, 0, 40, 23)]
        public double StandardDeviation
        {
            get { return standardDeviation; }
            set { standardDeviation = value; SetParameters(); }
        }

        private void SetParameters()
        {
            // The constructor sets both values before it adds "BB", so during construction only
            // RaiseChanged runs.
            if (Functions.ContainsKey("BB"))
                Functions["BB"].ChangeParameters(new object[] { period, standardDeviation });
            RaiseChanged();
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciBollinger(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double period, double deviation, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Period = period;
            StandardDeviation = deviation;
            Shift = shift;
            NameOfIndicator = "BB";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // With no axis given, the bands use the master's own panel and axis.
            int panelIndex = axis == null ? series.PanelIndex : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? series.Axis.AxisIndex : axis.AxisIndex;
            // A single colour is taken once and used for all three lines.
            System.Drawing.Color color = chart.GetNextColor4Indicator(TorlafenColorsCategory.Red);
            foreach (var name in new[] { "Middle", "Upper", "Lower" })
            {
                // The last flag is set only for the Middle line.
                int id = Chart.AddSeries(series, name, SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this, color, name == "Middle");
                if (baseSeries != null)
                    baseSeries.AddSlave(id);
                AddChartSeries(name, id);
            }
            Functions.Add("BB", new IndBollinger(new object[] { Period, StandardDeviation }));
            // Lists the same three names that the series were added under.
            AddPoints4Calculation(new string[] { "Middle", "Upper", "Lower" });
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // Example: Period 20 and StandardDeviation 2 give "BB(" followed by BasedOn, then ",
            // 20, 2)".
            return "BB(" + BasedOn + ", " + Period + ", " + StandardDeviation + ")";
        }

        public override int GetHistoryCount()
        {
            // The history equals the period, truncated: a Period of 20.7 needs 20 bars.
            return (int)Period;
        }
    }
}
