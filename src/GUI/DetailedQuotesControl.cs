/*
 * Shows one instrument's quote: a top panel with its code, last price and a line chart of recent
 * last prices, and a two-column grid with one row per quote field. The instrument comes from the
 * parent form's filter or GroupInstrument and goes through SetSecurity, which swaps the stream
 * subscriptions and clears the shown data. Quote updates from QuotesManager reach UpdateQuote,
 * which fills the rows by reflection, extends the price history and repaints the panel. Resizing
 * switches between the full view and compact mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Подробная котировка: the quote of the window's instrument from QuotesManager. On top its
    /// symbol and last price with a chart of the last prices received; below, one row per field of
    /// the quote. When the window is too low for the rows (compact mode) only the top shows.
    /// </summary>
    public class DetailedQuotesControl : ADControl, IGroupOutsideSelection
    {
        /// <summary>
        /// Bound on the price history: once full, each new price drops the oldest.
        /// </summary>
        private const int ChartPoints = 100;
        private const int QuoteHeight = 48;

        /// <summary>
        /// Each entry is a FinInfoEntity property name, then its row caption; rows are added in
        /// this order, so row i always holds Fields[i], which UpdateQuote relies on.
        /// </summary>
        private static readonly string[][] Fields =
        {
            new[] { "Last", "Последняя" }, new[] { "Change", "Изменение" }, new[] { "ChangePercent", "Изменение, %" },
            new[] { "Bid", "Спрос" }, new[] { "BidQty", "Объём спроса" }, new[] { "Ask", "Предложение" },
            new[] { "AskQty", "Объём предложения" }, new[] { "Open", "Открытие" }, new[] { "High", "Максимум" },
            new[] { "Low", "Минимум" }, new[] { "PrevLast", "Закрытие пред." }, new[] { "WaPrice", "Средневзв. цена" },
            new[] { "NumTrades", "Сделок" }, new[] { "VolToday", "Объём" }, new[] { "ValToday", "Оборот" },
            new[] { "LastTime", "Время" }
        };

        /// <summary>
        /// The rows' view: column rows no lower than the header, columns dragged at once.
        /// </summary>
        private sealed class DetailedQuoteGridView : ADGridView
        {
            public DetailedQuoteGridView(DevExpress.XtraGrid.GridControl grid) : base(grid) { }
            protected override DevExpress.XtraGrid.Views.Grid.ViewInfo.GridViewInfo CreateViewInfo() { return new DetailedQuoteVievInfo(this); }
            protected override DevExpress.XtraGrid.Views.Grid.BaseGridHandler CreateHandler() { return new DetailedQuoteGridHandler(this); }
        }

        public ADGridControl gridControl;
        private readonly DataTable _table = new DataTable("DetailedQuote");
        private readonly Panel _quotePanel = new Panel { Dock = DockStyle.Top, Height = QuoteHeight };
        private readonly List<double> _prices = new List<double>();
        private int _securityId;
        private double _last;

        public DetailedQuotesControl(BaseForm parent, IDataAggregator aggregator)
            : base(parent)
        {
            Type = FormType.DetailedQuote;
            gridControl = MarketDataGrid.Create(this, _table, grid => new DetailedQuoteGridView(grid),
                MarketDataGrid.Column(_table, "Name", "Параметр", typeof(string)),
                MarketDataGrid.Column(_table, "Value", "Значение", typeof(object)));
            GridControl = gridControl;
            foreach (var field in Fields)
                _table.Rows.Add(field[1], DBNull.Value);
            _quotePanel.Paint += OnQuotePaint;
            Controls.Add(_quotePanel);
            Resize += (s, e) => InvalidateCompactModeView();

            QuotesManager.Instance.OnQuotesUpdated += OnQuotesUpdated;
            if (parent != null)
                parent.FilterChanged += previous => SetSecurity(parent.Filter == null ? 0 : parent.Filter.SecurityID);
        }

        [SaveInConfig] public Font QuoteFont { get; set; } = new Font("Tahoma", 14F, FontStyle.Bold);
        [SaveInConfig] public Color QuoteFontColor { get; set; } = Color.White;
        [SaveInConfig] public Color ChartLineColor { get; set; } = Color.DeepSkyBlue;
        [SaveInConfig] public Color ChartRegionColor { get; set; } = Color.FromArgb(60, 30, 144, 255);

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new DetailedQuoteFont()) };
        }

        private void SetSecurity(int idFi)
        {
            // The same id does nothing, so repeated filter events neither resubscribe nor wipe the
            // chart.
            if (idFi == _securityId)
                return;
            // The old instrument's two streams are released before the id changes, since
            // afterwards only the new id is known; 0 has no subscription.
            if (_securityId != 0)
            {
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfo, _securityId);
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfoExt, _securityId);
            }
            _securityId = idFi;
            // History and values are cleared so the chart never joins prices of two instruments.
            _prices.Clear();
            _last = 0;
            foreach (DataRow row in _table.Rows)
                row["Value"] = DBNull.Value;
            if (idFi != 0)
            {
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfo, idFi);
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfoExt, idFi);
                // Shows whatever QuotesManager already holds at once instead of waiting for the
                // next update; UpdateQuote ignores a null copy.
                UpdateQuote(QuotesManager.Instance.GetSafeCopy(idFi));
            }
            _quotePanel.Invalidate();
        }

        private void OnQuotesUpdated(FinInfoEntity quote)
        {
            // Only the shown instrument's quotes are posted. The id is checked again in
            // UpdateQuote because the instrument can change before the posted call runs, and if
            // GetSafeCopy returns null the event's own quote is used.
            if (quote.IdFI == _securityId)
                MarketDataGrid.Post(this, () => UpdateQuote(QuotesManager.Instance.GetSafeCopy(quote.IdFI) ?? quote));
        }

        private void UpdateQuote(FinInfoEntity quote)
        {
            if (quote == null || quote.IdFI != _securityId)
                return;
            for (int i = 0; i < Fields.Length; i++)
            {
                // A field missing from the quote type leaves its row as it was.
                var property = quote.GetType().GetProperty(Fields[i][0]);
                var value = property == null ? null : property.GetValue(quote, null);
                // prices and changes without the binary remainders of their sums
                if (property != null)
                    _table.Rows[i]["Value"] = value is double ? Math.Round((double)value, 6) : value ?? DBNull.Value;
            }
            // A zero last price is taken as none yet, so it neither replaces the shown price nor
            // enters the chart.
            if (quote.Last != 0)
            {
                _last = quote.Last;
                _prices.Add(quote.Last);
                if (_prices.Count > ChartPoints)
                    _prices.RemoveAt(0);
            }
            _quotePanel.Invalidate();
        }

        private void OnQuotePaint(object sender, PaintEventArgs e)
        {
            Rectangle b = _quotePanel.ClientRectangle;
            if (_prices.Count > 1)
            {
                // Prices are scaled between min and max, and a flat series uses range 1 so all its
                // points sit on the bottom line. For 10, 12, 11 on a panel 101 wide and 48 high, x
                // is 0, 50 and 100; the point at 12 rises 46 pixels above the bottom line and the
                // one at 11 rises 23.
                double min = _prices.Min(), range = _prices.Max() - min == 0 ? 1 : _prices.Max() - min;
                var points = _prices.Select((p, i) => new PointF(b.Left + i * (b.Width - 1f) / (_prices.Count - 1),
                    b.Bottom - 1 - (float)((p - min) / range) * (b.Height - 2))).ToArray();
                using (var region = new SolidBrush(ChartRegionColor))
                    e.Graphics.FillPolygon(region, points.Concat(new[] { new PointF(points.Last().X, b.Bottom), new PointF(points[0].X, b.Bottom) }).ToArray());
                using (var pen = new Pen(ChartLineColor))
                    e.Graphics.DrawLines(pen, points);
            }
            // The chart is drawn first so the text lies over it; with no instrument nothing more
            // is drawn.
            if (_securityId == 0)
                return;
            string text = DataStorageShared.GetSecurityCode(_securityId, false, false) + "  " + (_last == 0 ? "" : _last.ToString("#,##0.######"));
            using (var brush = new SolidBrush(QuoteFontColor))
                e.Graphics.DrawString(text, QuoteFont, brush, 4, 4);
        }

        /// <summary>
        /// Compact mode (only the quote on top) while the window is too low for the rows; the top
        /// is drawn anew.
        /// </summary>
        public void InvalidateCompactModeView()
        {
            // The grid shows only when the control is at least two quote heights (96 pixels) tall;
            // otherwise the top panel fills the whole control.
            gridControl.Visible = Height >= QuoteHeight * 2;
            _quotePanel.Dock = gridControl.Visible ? DockStyle.Top : DockStyle.Fill;
            _quotePanel.Invalidate();
        }

        #region IGroupOutsideSelection

        public int GroupInstrument
        {
            get { return _securityId; }
            set
            {
                // With a form, the instrument goes into the form's Filter; without one,
                // SetSecurity is called here.
                if (BaseForm != null)
                    BaseForm.Filter = new Filter(value);
                else
                    SetSecurity(value);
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
                // Switching to 0 releases the stream subscriptions of the shown instrument.
                SetSecurity(0);
            }
            base.Dispose(disposing);
        }
    }
}
