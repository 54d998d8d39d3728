/*
 * Draws another instrument as a series on the master's panel, named by that instrument's security
 * code and shown in the given style. It always reads the Close stream and adds no TA function. The
 * parameterless Recalculate asks the chart to compute the whole indicator again.
 */
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// Composite indicator: another instrument drawn over the master's panel, as is, relative to
    /// the start of the view or to its min/max (CompositeMethod).
    /// </summary>
    public class ciComposite : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.CompositeIndicator;

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        /// <summary>
        /// The instrument drawn by this series. Its security code becomes NameOfIndicator.
        /// </summary>
        public int IdFISlave { get; private set; }
        /// <summary>
        /// Shown in the caption. It can be changed after construction.
        /// </summary>
        public CompositeMethod Method { get; set; }

        public ciComposite(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, int shift, int idFISlave, CompositeMethod method, SeriesStyle style)
            : base(baseSeries, chart, OhlcStreams.Close, false)
        {
            Shift = shift;
            IdFISlave = idFISlave;
            Method = method;
            // The code is used as the series name and the caption, so two composites of the same
            // instrument share a name.
            NameOfIndicator = Core.DataStorageShared.GetSecurityCode(idFISlave, false, false);
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            int panelIndex = axis == null ? series.PanelIndex : axis.Panel.PanelIndex;
            // With no axis given, the series uses axis index 2 on the master's panel.
            int axisIndex = axis == null ? 2 : axis.AxisIndex;
            int id = Chart.AddSeries(series, NameOfIndicator, style, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries(NameOfIndicator, id);
        }

        public override string GetCaption(bool brackets, bool include)
        {
            // Example: a Method value M gives the security code followed by "(M)".
            return NameOfIndicator + "(" + Method + ")";
        }

        /// <summary>The whole composite is computed again (after the master's data changed).</summary>
        public void Recalculate()
        {
            // The flag and the text tag are passed on to the chart together with this indicator.
            Chart.RecalculateIndicator(this, true, "ciComposite.Recalculate");
        }

        public override int Recalculate(long Time, double Value)
        {
            // The per-point call reports 0.
            return 0;
        }
    }
}
