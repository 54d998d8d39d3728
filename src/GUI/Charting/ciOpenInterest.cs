using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// The bars' open interest (TA IndAsIs on the OpenInterest stream) in a panel of its own: the bars it is
    /// shifted by, the stream of the master it reads and the style (the strip's defaults: 0, Bar, Line).
    /// </summary>
    public class ciOpenInterest : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.ilOpenInterest;

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciOpenInterest(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, int shift, OhlcStreams stream, SeriesStyle style)
            : base(baseSeries, chart, stream, false)
        {
            Shift = shift;
            NameOfIndicator = "OpenInterest";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            int id = Chart.AddSeries(series, "OpenInterest", style, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("OpenInterest", id);
            Functions.Add("OpenInterest", new IndAsIs(new object[] { OhlcStreams.OpenInterest }));
            AddPoints4Calculation(new string[] { "OpenInterest" });
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            return "OI";
        }

        public override int Recalculate(long Time, double Value)
        {
            return 0;
        }
    }
}
