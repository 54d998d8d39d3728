/*
 * Keeps each instrument's recent last prices as its rows update, and paints them as a filled line
 * chart in the ChartCell column of the two-row grid. UpdateRow adds to the history, and the grid's
 * CustomDrawCell handler finds it by the row's IdFiName value when that cell is painted.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Двухстрочные котировки: the quotes table in two-row view with the mini chart band, the
    /// line of the last prices received for each instrument over the region below it.
    /// </summary>
    public class QuotesControlEx : QuotesControl
    {
        /// <summary>
        /// Prices kept per instrument for the mini chart.
        /// </summary>
        private const int ChartPoints = 100;

        /// <summary>
        /// Per instrument id, its last prices with the oldest first. Each list holds at most
        /// ChartPoints values.
        /// </summary>
        private readonly Dictionary<int, List<double>> _prices = new Dictionary<int, List<double>>();

        public QuotesControlEx(BaseForm parent, FormType type, IDataAggregator aggregator)
            : base(parent)
        {
            Type = type;
            ChartCell.Visible = true;
            gridView.ConvertForTwoRowsView();
            gridView.CustomDrawCell += OnCustomDrawCell;
        }

        [SaveInConfig] public Color ChartLineColor { get; set; } = Color.DeepSkyBlue;
        [SaveInConfig] public Color ChartRegionColor { get; set; } = Color.FromArgb(60, 30, 144, 255);

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new PriceChangeModule(), new IssuerInfoFontModule(), new TwoRowQuoteMiniChartBandPreferencesModule()) };
        }

        protected override void UpdateRow(int idFi, FinInfoEntity quote)
        {
            base.UpdateRow(idFi, quote);
            // A missing quote or a zero last price adds no point, so a zero never stretches the
            // chart's range.
            if (quote == null || quote.Last == 0)
                return;
            List<double> prices;
            if (!_prices.TryGetValue(idFi, out prices))
                _prices[idFi] = prices = new List<double>();
            prices.Add(quote.Last);
            // The 101st price drops the oldest one, so the list stays a sliding window of
            // ChartPoints values.
            if (prices.Count > ChartPoints)
                prices.RemoveAt(0);
        }

        private void OnCustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.Column != ChartCell)
                return;
            var row = gridView.GetDataRow(e.RowHandle);
            List<double> prices;
            // A row with no history, or with a single price, keeps the default drawing, because a
            // line needs two points.
            if (row == null || !_prices.TryGetValue((int)row[IdFiName], out prices) || prices.Count < 2)
                return;
            // A flat history has a range of 0, which is replaced by 1 to avoid dividing by zero.
            // All points then sit on the bottom line.
            double min = prices.Min(), range = prices.Max() - min == 0 ? 1 : prices.Max() - min;
            Rectangle b = e.Bounds;
            // Points spread evenly across the width, one pixel inside the bottom. For example,
            // prices 10, 12, 11 in a cell 101 wide and 22 high land at x offsets 0, 50 and 100,
            // and at y Bottom-1, Bottom-21 and Bottom-11.
            var points = prices.Select((p, i) => new PointF(b.Left + i * (b.Width - 1f) / (prices.Count - 1),
                b.Bottom - 1 - (float)((p - min) / range) * (b.Height - 2))).ToArray();
            using (var region = new SolidBrush(ChartRegionColor))
                e.Graphics.FillPolygon(region, points.Concat(new[] { new PointF(points.Last().X, b.Bottom), new PointF(points[0].X, b.Bottom) }).ToArray());
            using (var pen = new Pen(ChartLineColor))
                e.Graphics.DrawLines(pen, points);
            // Tells the grid not to draw this cell itself.
            e.Handled = true;
        }
    }
}
