using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// The bars' bid volume less their ask volume (TA IndAsIs on the BidAskVolume stream) in a panel of its own: the
    /// bars it is shifted by, the stream of the master and the style (the strip's defaults: 0, Bar, Histogram).
    /// </summary>
    public class ciBidAskVolume : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.ilBidAskVolume;

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciBidAskVolume(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, int shift, OhlcStreams stream, SeriesStyle style)
            : base(baseSeries, chart, stream, false)
        {
            Shift = shift;
            NameOfIndicator = "Bid/Ask Volume";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            int id = Chart.AddSeries(series, "BidAskVolume", style, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                chart.GetNextColor4Indicator(TorlafenColorsCategory.Red), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("BidAskVolume", id);
            Functions.Add("BidAskVolume", new IndAsIs(new object[] { OhlcStreams.BidAskVolume }));
            AddPoints4Calculation(new string[] { "BidAskVolume" });
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            return "Bid/Ask Volume";
        }
    }
}
