using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Двухстрочные котировки: one row per instrument of the window's filter, its quote from
    /// QuotesManager (last, change, bid/ask, day range, volume) and a mini chart of the last prices
    /// received.
    /// </summary>
    public class QuotesControlEx : ADControl, IGroupOutsideSelection
    {
        /// <summary>
        /// Prices kept per instrument for the mini chart.
        /// </summary>
        private const int ChartPoints = 100;

        public ADGridControl gridControl;
        protected readonly DataTable Table = new DataTable("Quotes");
        private readonly BandedGridColumn _chart, _change;
        private readonly Dictionary<int, DataRow> _rows = new Dictionary<int, DataRow>();
        private readonly Dictionary<int, List<double>> _prices = new Dictionary<int, List<double>>();

        public QuotesControlEx(BaseForm parent, FormType type, IDataAggregator aggregator)
            : base(parent)
        {
            Type = type;
            Table.Columns.Add("IdFI", typeof(int));
            var columns = new[]
            {
                MarketDataGrid.Column(Table, "Symbol", "Инструмент", typeof(string)),
                MarketDataGrid.Column(Table, "Last", "Цена", typeof(double)),
                _change = MarketDataGrid.Column(Table, "Change", "Изм.", typeof(double)),
                MarketDataGrid.Column(Table, "ChangePercent", "Изм. %", typeof(double)),
                MarketDataGrid.Column(Table, "Bid", "Спрос", typeof(double)),
                MarketDataGrid.Column(Table, "Ask", "Предл.", typeof(double)),
                MarketDataGrid.Column(Table, "Open", "Откр.", typeof(double)),
                MarketDataGrid.Column(Table, "High", "Макс.", typeof(double)),
                MarketDataGrid.Column(Table, "Low", "Мин.", typeof(double)),
                MarketDataGrid.Column(Table, "VolToday", "Объём", typeof(long)),
                _chart = MarketDataGrid.Column(Table, "ChartCell", "График", typeof(object))
            };
            gridControl = MarketDataGrid.Create(this, Table, columns);
            GridControl = gridControl;
            gridView.CustomDrawCell += OnCustomDrawCell;
            gridView.RowCellStyle += OnRowCellStyle;

            QuotesManager.Instance.OnQuotesUpdated += OnQuotesUpdated;
            if (parent != null)
                parent.FilterChanged += previous => Fill(ParentFilter);
        }

        [SaveInConfig] public Color ChartLineColor { get; set; } = Color.DeepSkyBlue;
        [SaveInConfig] public Color ChartRegionColor { get; set; } = Color.FromArgb(60, 30, 144, 255);

        private Filter ParentFilter
        {
            get { return BaseForm != null ? BaseForm.Filter : Filter; }
        }

        /// <summary>
        /// Instruments this window shows (the index window narrows it).
        /// </summary>
        protected virtual bool Accepts(int idFi)
        {
            return idFi != 0;
        }

        /// <summary>
        /// One row per accepted instrument of the filter, in its order; the quotes flow of each is
        /// held while its row is shown.
        /// </summary>
        private void Fill(Filter filter)
        {
            var ids = (filter == null ? new List<int>() : filter.PapersList).Where(Accepts).Distinct().ToList();
            foreach (int id in _rows.Keys.Except(ids).ToList())
            {
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfo, id);
                _rows.Remove(id);
                _prices.Remove(id);
            }
            foreach (int id in ids.Except(_rows.Keys).ToList())
            {
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfo, id);
                var row = Table.NewRow();
                row["IdFI"] = id;
                row["Symbol"] = DataStorageShared.GetSecurityCode(id, false, false);
                _rows[id] = row;
                _prices[id] = new List<double>();
                UpdateRow(id, QuotesManager.Instance.GetSafeCopy(id));
            }
            Table.BeginLoadData();
            Table.Rows.Clear();
            foreach (int id in ids)
                Table.Rows.Add(_rows[id]);
            Table.EndLoadData();
        }

        private void OnQuotesUpdated(FinInfoEntity quote)
        {
            MarketDataGrid.Post(this, () => UpdateRow(quote.IdFI, QuotesManager.Instance.GetSafeCopy(quote.IdFI) ?? quote));
        }

        private void UpdateRow(int idFi, FinInfoEntity quote)
        {
            DataRow row;
            if (quote == null || !_rows.TryGetValue(idFi, out row))
                return;
            string symbol = (string)row["Symbol"];
            ControlTableUpdater.ApplyUpdates(GetType(), row, quote);
            row["IdFI"] = idFi;
            row["Symbol"] = symbol;
            if (quote.Last != 0)
            {
                var prices = _prices[idFi];
                prices.Add(quote.Last);
                if (prices.Count > ChartPoints)
                    prices.RemoveAt(0);
            }
        }

        private void OnRowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            if (e.Column != _change && e.Column.FieldName != "ChangePercent")
                return;
            var value = gridView.GetRowCellValue(e.RowHandle, e.Column);
            if (value is double)
                e.Appearance.ForeColor = (double)value > 0 ? BuyColor : (double)value < 0 ? SellColor : e.Appearance.ForeColor;
        }

        /// <summary>
        /// The mini chart: the line of the last prices over the region below it.
        /// </summary>
        private void OnCustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            if (e.Column != _chart)
                return;
            var row = gridView.GetDataRow(e.RowHandle);
            List<double> prices;
            if (row == null || !_prices.TryGetValue((int)row["IdFI"], out prices) || prices.Count < 2)
                return;
            double min = prices.Min(), max = prices.Max(), range = max - min == 0 ? 1 : max - min;
            Rectangle b = e.Bounds;
            var points = prices.Select((p, i) => new PointF(b.Left + i * (b.Width - 1f) / (prices.Count - 1),
                b.Bottom - 1 - (float)((p - min) / range) * (b.Height - 2))).ToList();
            using (var region = new SolidBrush(ChartRegionColor))
                e.Graphics.FillPolygon(region, points.Concat(new[] { new PointF(points.Last().X, b.Bottom), new PointF(points[0].X, b.Bottom) }).ToArray());
            using (var pen = new Pen(ChartLineColor))
                e.Graphics.DrawLines(pen, points.ToArray());
            e.Handled = true;
        }

        #region IGroupOutsideSelection

        /// <summary>
        /// Focuses the row of a linked window's instrument.
        /// </summary>
        public int GroupInstrument
        {
            get { var row = gridView.GetFocusedDataRow(); return row == null ? 0 : (int)row["IdFI"]; }
            set
            {
                for (int i = 0; i < gridView.RowCount; i++)
                {
                    var row = gridView.GetDataRow(i);
                    if (row != null && (int)row["IdFI"] == value)
                    {
                        gridView.FocusedRowHandle = i;
                        return;
                    }
                }
            }
        }

        public int GroupObject { get; set; }
        public int GroupSubAccount { get; set; }
        public long GroupNumEDocument { get; set; }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                QuotesManager.Instance.OnQuotesUpdated -= OnQuotesUpdated;
                Fill(null);
            }
            base.Dispose(disposing);
        }
    }
}
