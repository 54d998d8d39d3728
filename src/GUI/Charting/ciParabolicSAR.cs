/*
 * Plots Parabolic SAR as one series, PSAR, computed by IndParabolicSAR under the key PSAR. It sits
 * on the master's panel and axis unless an axis is passed. Step and Maximum share one setter step
 * that forwards both values once the function exists and raises the change event each time.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Parabolic SAR (TA IndParabolicSAR) on the axis of its master: the acceleration step, its
    /// maximum, the bars it is shifted by and the stream of the master it reads (the strip's defaults: 0.02, 0.2, 0, Bar).
    /// </summary>
    public class ciParabolicSAR : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.SAR;

        public double step;
        public double maximum;

        [EditableProperty("Step", "Step", null, 0, 40, 23)]
        public double Step
        {
            get { return step; }
            set { step = value; SetParameters(); }
        }

        [EditableProperty("Maximum", "Maximum", null, 0, 40, 23)]
        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; SetParameters(); }
        }

        private void SetParameters()
        {
            // During construction PSAR is not yet in Functions, so the two assignments there only
            // raise the event. The function gets its first values from its own constructor.
            if (Functions.ContainsKey("PSAR"))
                Functions["PSAR"].ChangeParameters(new object[] { step, maximum });
            RaiseChanged();
        }

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciParabolicSAR(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, double step, double maximum, int shift, OhlcStreams stream)
            : base(baseSeries, chart, stream, false)
        {
            Step = step;
            Maximum = maximum;
            Shift = shift;
            NameOfIndicator = "PSAR";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            // With no axis passed, the dots join the master series' own panel and axis.
            int panelIndex = axis == null ? series.PanelIndex : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? series.Axis.AxisIndex : axis.AxisIndex;
            int id = Chart.AddSeries(series, "PSAR", SeriesStyle.Line, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("PSAR", id);
            Functions.Add("PSAR", new IndParabolicSAR(new object[] { Step, Maximum }));
            AddPoints4Calculation(new string[] { "PSAR" });
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // Unlike the other captions, this one leaves out BasedOn. The flags are ignored and
            // doubles follow the current culture, for example PSAR(0.02, 0.2).
            return "PSAR(" + Step + ", " + Maximum + ")";
        }

        public override int GetHistoryCount()
        {
            // History is a fixed two bars, whatever Step and Maximum are.
            return 2;
        }
    }
}
