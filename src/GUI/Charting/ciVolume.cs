using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using GUI.Charting.Controls;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// The bars' volume (TA IndAsIs on the Volume stream) in a panel of its own: the bars it is shifted by, the
    /// stream of the master it reads, the colours of up and down bars (ARGB) and the style (the strip's defaults: 0, Bar, green, red, Histogram).
    /// </summary>
    public class ciVolume : ComplexIndicator
    {
        private static readonly IndicatorsList _IndicatorType = IndicatorsList.Volumes;

        public int UpColor;
        public int DownColor;

        public override IndicatorsList IndicatorType
        {
            get { return _IndicatorType; }
        }

        public ciVolume(AdSeriesBase baseSeries, IChart chart, AcValueAxis axis, int shift, OhlcStreams stream, int upColor, int downColor, SeriesStyle style)
            : base(baseSeries, chart, stream, false)
        {
            Shift = shift;
            UpColor = upColor;
            DownColor = downColor;
            NameOfIndicator = "Volume";
            IAcSeries series = chart.Series[ParentSeries.SystemId];
            int panelIndex = axis == null ? Chart.AddChartPanel(-1, 0) : axis.Panel.PanelIndex;
            int axisIndex = axis == null ? 1 : axis.AxisIndex;
            int id = Chart.AddSeries(series, "Volume", style, PointTypes.SimpleDots, panelIndex, axisIndex, 2, this,
                System.Drawing.Color.FromArgb(upColor), true);
            if (baseSeries != null)
                baseSeries.AddSlave(id);
            AddChartSeries("Volume", id);
            Functions.Add("Volume", new IndAsIs(new object[] { OhlcStreams.Volume }));
            AddPoints4Calculation(new string[] { "Volume" });
            IsOnParentAxis = false;
        }

        public override string GetCaption(bool brackets, bool include)
        {
            return "Volume";
        }

        public override int Recalculate(long Time, double Value)
        {
            return 0;
        }
    }
}
