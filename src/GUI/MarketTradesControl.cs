/*
 * Keeps a table of trades for the instruments this control is subscribed to, with the newest row
 * on top. Every trade from MarketTradesManager reaches OnMarketTrades, which posts AddTrade
 * through MarketDataGrid.Post. AddTrade drops trades whose ids are not in _subscribed, inserts the
 * row at the top and trims the bottom by count and, if chosen, by age. Subscribe compares the ids
 * of the current filter with _subscribed and calls SubscriptionManager once per change; it runs on
 * the parent's FilterChanged, from SetFilter when there is no form, and with null on Dispose.
 * OnRowCellStyle colours the cells from the direction text that AddTrade wrote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Лента сделок: the market trades (MarketTradesManager) of the window's instruments, newest
    /// on top. As time and sales it follows one instrument, with no symbol column.
    /// </summary>
    public class MarketTradesControl : ADControl, IGroupOutsideSelection
    {
        /// <summary>
        /// Rows kept; older trades drop off the bottom.
        /// </summary>
        private const int MaxRows = 1000;

        public ADGridControl gridControl;
        public BarButtonItem bbiMultipleChoice;
        private readonly DataTable _table = new DataTable("MarketTrades");
        /// <summary>
        /// The columns are kept so that OnRowCellStyle can tell the price and quantity cells apart
        /// and so that the symbol column can be hidden.
        /// </summary>
        private readonly BandedGridColumn _symbol, _time, _price, _qty, _direction;
        private readonly bool _timeAndSales;
        /// <summary>
        /// Holds the ids that Subscribe has subscribed with SubscriptionManager. Each id is
        /// subscribed once and unsubscribed once, and AddTrade shows trades of these ids only.
        /// </summary>
        private readonly HashSet<int> _subscribed = new HashSet<int>();

        public MarketTradesControl(BaseForm parent, bool timeAndSales)
            : base(parent)
        {
            _timeAndSales = timeAndSales;
            Type = timeAndSales ? FormType.TimeAndSales : FormType.MarketTrades;
            _symbol = MarketDataGrid.Column(_table, "Symbol", "Инструмент", typeof(string));
            _time = MarketDataGrid.Column(_table, "TradeTime", "Время", typeof(DateTime));
            _price = MarketDataGrid.Column(_table, "Price", "Цена", typeof(double));
            _qty = MarketDataGrid.Column(_table, "Qty", "Кол-во", typeof(long));
            _direction = MarketDataGrid.Column(_table, "BuySell", "Направление", typeof(string));
            // IdFI and Received get no grid column. Subscribe removes rows by IdFI, and the age
            // cleanup in AddTrade reads Received.
            _table.Columns.Add("IdFI", typeof(int));
            _table.Columns.Add("Received", typeof(DateTime));
            _time.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            _time.DisplayFormat.FormatString = "HH:mm:ss";
            _symbol.Visible = !timeAndSales;
            gridControl = MarketDataGrid.Create(this, _table, _symbol, _time, _price, _qty, _direction);
            GridControl = gridControl;
            gridView.RowCellStyle += OnRowCellStyle;

            bbiMultipleChoice = new BarButtonItem { Caption = "Выбрать инструменты...", Visibility = BarItemVisibility.Never };
            bbiMultipleChoice.ItemClick += (s, e) =>
            {
                // The instruments picked join the feed's; as time and sales they replace its one.
                var picked = InstrumentsControl.SelectSingleSymbol(null, ParentFilter);
                if (picked == null)
                    return;
                // The parent's filter is copied rather than changed, so it stays as it was until
                // SetFilter hands over the new one.
                var filter = ParentFilter == null || _timeAndSales ? new Filter() : ParentFilter.Copy();
                picked.PapersList.ForEach(filter.Subscribe);
                SetFilter(filter);
            };
            AddPopupMenuItem(bbiMultipleChoice);

            // The handler receives every trade the manager sends; filtering by instrument happens
            // in AddTrade.
            MarketTradesManager.Instance.OnMarketTrades += OnMarketTrades;
            if (parent != null)
                parent.FilterChanged += previous => Subscribe(ParentFilter);
        }

        [SaveInConfig] public Color BidColor { get; set; } = Color.Red;
        [SaveInConfig] public Color AskColor { get; set; } = Color.Lime;
        [SaveInConfig] public Color BidSizeColor { get; set; } = Color.Red;
        [SaveInConfig] public Color AskSizeColor { get; set; } = Color.Lime;
        [SaveInConfig] public Color TradeBuyFontColor { get; set; } = Color.Lime;
        [SaveInConfig] public Color TradeSellFontColor { get; set; } = Color.Red;
        [SaveInConfig] public bool ShowQuantityArrows { get; set; } = true;
        /// <summary>
        /// Trades received more than AutoCleanQueueInterval seconds ago are removed.
        /// </summary>
        [SaveInConfig] public bool AutoCleanQueue { get; set; }
        [SaveInConfig] public int AutoCleanQueueInterval { get; set; } = 60;

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new MarketTradesControlMainPreferencesModule(), new FontModule(true)) };
        }

        private Filter ParentFilter
        {
            // Uses the form's filter when the control sits on a form, and the control's own filter
            // otherwise.
            get { return BaseForm != null ? BaseForm.Filter : Filter; }
        }

        private void SetFilter(Filter filter)
        {
            // On a form, only the form's filter is set and Subscribe is not called here. On its
            // own, the control keeps the filter and subscribes at once.
            if (BaseForm != null)
                BaseForm.Filter = filter;
            else
            {
                Filter = filter;
                Subscribe(filter);
            }
        }

        /// <summary>
        /// Holds the trades flow of each instrument of the filter (only the main one as time and
        /// sales) and drops the rows of the others.
        /// </summary>
        private void Subscribe(Filter filter)
        {
            // Example: with {1, 2} subscribed and papers [2, 3], id 1 is unsubscribed, id 3 is
            // subscribed and the rows of 1 are removed. As time and sales, papers [5, 6] give {5}.
            // A null filter unsubscribes every id.
            var wanted = new HashSet<int>(filter == null ? Enumerable.Empty<int>()
                : _timeAndSales ? filter.PapersList.Take(1) : filter.PapersList);
            // Both differences are copied with ToList because Except reads _subscribed lazily and
            // the loop changes it.
            foreach (int id in _subscribed.Except(wanted).ToList())
            {
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.MarketTrades, id);
                _subscribed.Remove(id);
            }
            foreach (int id in wanted.Except(_subscribed).ToList())
            {
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.MarketTrades, id);
                _subscribed.Add(id);
            }
            foreach (var row in _table.Rows.Cast<DataRow>().Where(r => !wanted.Contains((int)r["IdFI"])).ToList())
                _table.Rows.Remove(row);
        }

        private void OnMarketTrades(AllTradeEntity trade)
        {
            MarketDataGrid.Post(this, () => AddTrade(trade));
        }

        private void AddTrade(AllTradeEntity trade)
        {
            // The check is repeated here because a trade posted before an unsubscription may run
            // after it.
            if (!_subscribed.Contains(trade.IdFI))
                return;
            var row = _table.NewRow();
            row["IdFI"] = trade.IdFI;
            row["Symbol"] = DataStorageShared.GetSecurityCode(trade.IdFI, false, false);
            row["TradeTime"] = trade.TradeTime;
            row["Price"] = trade.Price;
            row["Qty"] = trade.Qty;
            // Writes the letters B and S, or arrows when ShowQuantityArrows is on; any other
            // direction gives an empty string. Rows keep the text they were made with when the
            // setting changes, and OnRowCellStyle accepts both forms.
            row["BuySell"] = !ShowQuantityArrows ? (trade.BuySell == OrderDirection.Buy ? "B" : trade.BuySell == OrderDirection.Sell ? "S" : "")
                : trade.BuySell == OrderDirection.Buy ? "▲" : trade.BuySell == OrderDirection.Sell ? "▼" : "";
            row["Received"] = DateTime.Now;
            // Rows are inserted at the top, so the bottom row is always the oldest one received,
            // and both trims remove from the bottom. Example: the 1001st row makes the loop remove
            // the last one.
            _table.Rows.InsertAt(row, 0);
            while (_table.Rows.Count > MaxRows)
                _table.Rows.RemoveAt(_table.Rows.Count - 1);
            if (AutoCleanQueue)
            {
                // Example: an interval of 60 at 12:00:30 gives a limit of 11:59:30, and rows
                // received earlier are removed from the bottom until a newer one is met. The
                // cleanup runs only when a trade arrives.
                DateTime limit = DateTime.Now.AddSeconds(-AutoCleanQueueInterval);
                while (_table.Rows.Count > 0 && (DateTime)_table.Rows[_table.Rows.Count - 1]["Received"] < limit)
                    _table.Rows.RemoveAt(_table.Rows.Count - 1);
            }
            if (ADAutoScroll)
                AutoScroll(ADAutoScrollDirection.Descending);
        }

        /// <summary>
        /// A buy (at the ask) shows in the buy colours, a sell (at the bid) in the sell ones.
        /// </summary>
        private void OnRowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var row = gridView.GetDataRow(e.RowHandle);
            if (row == null)
                return;
            // Only ▲ and B count as a buy; S, ▼ and the empty string all take the sell colours.
            bool buy = (string)row["BuySell"] == "▲" || (string)row["BuySell"] == "B";
            if (e.Column == _price)
                e.Appearance.ForeColor = buy ? AskColor : BidColor;
            else if (e.Column == _qty)
                e.Appearance.ForeColor = buy ? AskSizeColor : BidSizeColor;
            else
                e.Appearance.ForeColor = buy ? TradeBuyFontColor : TradeSellFontColor;
        }

        /// <summary>
        /// Redraws the symbol cells after the caption came back.
        /// </summary>
        public void InvalidateSimbolButtons()
        {
            gridControl.Invalidate();
        }

        #region IGroupOutsideSelection

        public int GroupInstrument
        {
            // Returns 0 when there is no filter.
            get { var f = ParentFilter; return f == null ? 0 : f.SecurityID; }
            // Setting an instrument replaces the whole filter with one for that instrument.
            set { SetFilter(new Filter(value)); }
        }

        public int GroupObject { get; set; }
        public int GroupSubAccount { get; set; }
        public long GroupNumEDocument { get; set; }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching from the manager's event stops it calling into a disposed control.
                // Subscribe(null) then unsubscribes every id still held.
                MarketTradesManager.Instance.OnMarketTrades -= OnMarketTrades;
                Subscribe(null);
            }
            base.Dispose(disposing);
        }
    }
}
