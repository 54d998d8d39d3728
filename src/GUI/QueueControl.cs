/*
 * Shows one instrument's order book as a grid of price levels, under a thin bar that splits recent
 * trade volume into bought and sold. The instrument comes from the parent form's filter or from a
 * linked window through SetSecurity. SetSecurity moves the queue, archive and trades subscriptions
 * and reloads the table. Book updates from QueueManager and trades from MarketTradesManager go
 * through MarketDataGrid.Post before they touch the table or the trade queue. Cell styles and
 * histogram bars are worked out from the table rows on every paint. Per-instrument mood settings
 * live in a static dictionary shared by all windows, with a text form for saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DevExpress.XtraGrid.Views.BandedGrid;
using SELRABEX.Common.DataStructures;
using Core;
using TA;

namespace GUI
{
    /// <summary>
    /// Котировочная таблица (стакан): the order book of the window's instrument from QueueManager,
    /// one row per price level, highest price on top, with the buy and sell quantities; above it
    /// the market mood of the instrument's last trades.
    /// </summary>
    public class QueueControl : ADControl, IQueueControl, IGroupOutsideSelection
    {
        /// <summary>
        /// An indicator drawn over the queue's chart, with its pen.
        /// </summary>
        public class QueueIndicator
        {
            /// <summary>
            /// Null means no indicator: GetInfo then returns an empty string, and Serialize writes
            /// an empty fourth part.
            /// </summary>
            public IndicatorBase Indicator;
            public Color Color = Color.Yellow;
            public int lineWidth = 1;
            public int Transparency;

            public string GetInfo()
            {
                return Indicator == null ? "" : Indicator.Algorithm;
            }

            /// <summary>
            /// "argb|width|transparency|Algorithm;p1;...;" (never holds "||", which joins a list).
            /// </summary>
            public string Serialize()
            {
                // For example, a yellow pen of width 1 with no indicator gives "-256|1|0|",
                // because Color.Yellow.ToArgb() is -256.
                return string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}", Color.ToArgb(), lineWidth, Transparency,
                    Indicator == null ? "" : Indicator.SerializeToString());
            }

            public void Deserialize(string text)
            {
                // The split is capped at four parts so that any '|' inside the indicator's own
                // text stays in parts[3]. Fewer than four parts throws IndexOutOfRangeException,
                // and a non-number in the first three parts throws FormatException.
                var parts = text.Split(new[] { '|' }, 4);
                Color = Color.FromArgb(int.Parse(parts[0], CultureInfo.InvariantCulture));
                lineWidth = int.Parse(parts[1], CultureInfo.InvariantCulture);
                Transparency = int.Parse(parts[2], CultureInfo.InvariantCulture);
                // An empty fourth part restores a null indicator, which is exactly what Serialize
                // writes for one.
                Indicator = parts[3].Length == 0 ? null : IndicatorBase.DeserializeFromString(parts[3]);
            }
        }

        /// <summary>
        /// Market-mood settings saved per instrument (SaveDefaults), kept in the layout as
        /// QueueChartDefaults: "idFI:buyArgb,sellArgb,tradesCount,interval;...".
        /// </summary>
        private static readonly Dictionary<int, int[]> InstrumentDefaults = new Dictionary<int, int[]>();

        public ADGridControl gridControl;
        /// <summary>
        /// A missing side of a level is stored as DBNull. Styling, the histogram and centring all
        /// read this table directly, and UpdateData rebuilds it while holding a lock on it.
        /// </summary>
        protected readonly DataTable Table = new DataTable("Queue");
        protected readonly BandedGridColumn BuyQty, Price, SellQty;
        private readonly IDataAggregator _aggregator;
        /// <summary>
        /// 0 means no instrument. The two ids below record what is actually subscribed, so each
        /// Check method releases exactly that subscription.
        /// </summary>
        private int _securityId;
        private int _archiveSubscribed;
        private int _tradesSubscribed;
        /// <summary>
        /// The market mood: the last TradesCount trades of the instrument; the bar on top splits
        /// the volume of those within BuySellRatioInterval into bought and sold.
        /// </summary>
        private readonly Queue<AllTradeEntity> _trades = new Queue<AllTradeEntity>();
        /// <summary>
        /// Painted only in OnMoodPaint. The Invalidate call after each trade is what triggers a
        /// repaint.
        /// </summary>
        private readonly System.Windows.Forms.Panel _moodBar = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Top, Height = 6 };

        public QueueControl(BaseForm parent, IDataAggregator aggregator)
            : base(parent)
        {
            _aggregator = aggregator;
            Type = FormType.Queue;
            // Buy, price, sell is also the order in which the columns are passed to
            // MarketDataGrid.Create.
            BuyQty = MarketDataGrid.Column(Table, "BuyQty", "Покупка", typeof(int));
            Price = MarketDataGrid.Column(Table, "Price", "Цена", typeof(double));
            SellQty = MarketDataGrid.Column(Table, "SellQty", "Продажа", typeof(int));
            gridControl = MarketDataGrid.Create(this, Table, BuyQty, Price, SellQty);
            GridControl = gridControl;
            gridView.RowCellStyle += OnRowCellStyle;
            gridView.CustomDrawCell += OnCustomDrawCell;
            gridView.RowClick += OnLevelClick;
            ApplyColors();
            _moodBar.Paint += OnMoodPaint;
            Controls.Add(_moodBar);

            // These static events keep this control reachable until Dispose removes its handlers.
            QueueManager.Instance.OnQueueUpdated += OnQueueUpdated;
            MarketTradesManager.Instance.OnMarketTrades += OnMarketTrades;
            // Every filter change re-targets the book, and a null filter means no instrument (0).
            if (parent != null)
                parent.FilterChanged += previous => SetSecurity(ParentFilter == null ? 0 : ParentFilter.SecurityID);
        }

        #region Settings

        [SaveInConfig] public bool IsLot { get; set; } = true;
        [SaveInConfig] public int TradePS { get; set; }
        [SaveInConfig] public TradeButtonsMode TradeButtonsMode { get; set; }
        [SaveInConfig] public Font MainRowFont { get; set; } = new Font("Tahoma", 8.25F);
        [SaveInConfig] public Font BuySellFont { get; set; } = new Font("Tahoma", 8.25F);
        [SaveInConfig] public Font BestBuySellFont { get; set; } = new Font("Tahoma", 8.25F, FontStyle.Bold);
        [SaveInConfig] public Color BuyRegionColor { get; set; } = Color.FromArgb(0, 40, 0);
        [SaveInConfig] public Color SellRegionColor { get; set; } = Color.FromArgb(40, 0, 0);
        [SaveInConfig] public Color BestBuySellRegionColor { get; set; } = Color.FromArgb(60, 60, 0);
        [SaveInConfig] public bool ShowBuySellHistogram { get; set; } = true;
        [SaveInConfig] public bool HighlightRows { get; set; } = true;
        [SaveInConfig] public int RowCountForHighlight { get; set; } = 5;
        [SaveInConfig] public int BigVolumeForHighlight { get; set; } = 1000;
        [SaveInConfig] public Color BigVolumeColor { get; set; } = Color.Orange;
        [SaveInConfig] public Color BidAskSeparatorColor { get; set; } = Color.Gray;
        /// <summary>
        /// A field: the separator pen editor writes it as an out argument.
        /// </summary>
        [SaveInConfig] public int BidAskSeparatorWidth = 1;
        [SaveInConfig] public bool ShowBidAskSeparator { get; set; } = true;
        [SaveInConfig] public bool ShowVerticalLines { get; set; }
        [SaveInConfig] public Color VerticalLinesColor { get; set; } = Color.FromArgb(64, 64, 64);
        [SaveInConfig] public bool ShowHorizontalLines1 { get; set; }
        [SaveInConfig] public bool ShowHorizontalLines2 { get; set; }
        [SaveInConfig] public Color HorizontalLinesColor1 { get; set; } = Color.FromArgb(64, 64, 64);
        [SaveInConfig] public Color HorizontalLinesColor2 { get; set; } = Color.FromArgb(64, 64, 64);
        [SaveInConfig] public Color MoodBuy { get; set; } = Color.Green;
        [SaveInConfig] public Color MoodSell { get; set; } = Color.Red;
        [SaveInConfig] public int TradesCount { get; set; } = 100;
        /// <summary>
        /// Interval of the buy/sell ratio, in milliseconds.
        /// </summary>
        [SaveInConfig] public int BuySellRatioInterval { get; set; } = 30 * 1000;
        [SaveInConfig] public List<QueueIndicator> ListIndicators { get; set; } = new List<QueueIndicator>();

        public override void RefreshControl()
        {
            ApplyColors();
            base.RefreshControl();
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new QueueMarketMoodPreferences(this)) };
        }

        /// <summary>
        /// Only the row font and the vertical lines are pushed to the view here. The colours and
        /// the other fonts are read in each cell event, so they take effect at the next repaint.
        /// </summary>
        private void ApplyColors()
        {
            gridView.Appearance.Row.Font = MainRowFont;
            gridView.OptionsView.ShowVerticalLines = ShowVerticalLines ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
        }

        /// <summary>
        /// Asks on the sell side, bids on the buy side, each in its colours; the levels nearest the
        /// spread (HighlightRows: RowCountForHighlight of them on each side) or the big volumes
        /// (otherwise: at least BigVolumeForHighlight) stand out.
        /// </summary>
        private void OnRowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            var row = gridView.GetDataRow(e.RowHandle);
            if (row == null)
                return;
            // A row counts as a sell level whenever it has a sell quantity. Otherwise its quantity
            // is the buy quantity, or 0 when both sides are empty.
            bool sell = !row.IsNull(SellQty.FieldName);
            int qty = sell ? (int)row[SellQty.FieldName] : row.IsNull(BuyQty.FieldName) ? 0 : (int)row[BuyQty.FieldName];
            int index = Table.Rows.IndexOf(row);
            int bestAsk = -1, bestBid = -1;
            // Rows run from the highest price down, so the last sell row is the lowest ask and the
            // first buy-only row is the highest bid. Both stay -1 when that side is empty.
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                if (!Table.Rows[i].IsNull(SellQty.FieldName))
                    bestAsk = i;
                else if (bestBid < 0 && !Table.Rows[i].IsNull(BuyQty.FieldName))
                    bestBid = i;
            }
            // Distance from the spread is counted in rows. Example: with asks in rows 0-3, bids in
            // rows 4-7 and RowCountForHighlight 2, asks 2 and 3 (distances 1 and 0) stand out, and
            // so do bids 4 and 5. Big-volume colouring applies only when HighlightRows is off.
            bool best = HighlightRows && (sell ? bestAsk - index : index - bestBid) < RowCountForHighlight;
            e.Appearance.BackColor = best ? BestBuySellRegionColor
                : !HighlightRows && qty >= BigVolumeForHighlight ? BigVolumeColor
                : sell ? SellRegionColor : BuyRegionColor;
            // Price text uses the main font colour, and quantity text uses its side's colour.
            e.Appearance.ForeColor = e.Column == Price ? MainFontColor : sell ? SellColor : BuyColor;
            e.Appearance.Font = best ? BestBuySellFont : e.Column == Price ? MainRowFont : BuySellFont;
        }

        /// <summary>
        /// The histogram: a bar under each quantity, as long as its share of the largest one.
        /// </summary>
        private void OnCustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            // Only integer cells in the two quantity columns get a bar; blank DBNull cells are
            // skipped.
            if (!ShowBuySellHistogram || (e.Column != BuyQty && e.Column != SellQty) || !(e.CellValue is int))
                return;
            // The largest quantity on either side sets the scale. DefaultIfEmpty keeps Max from
            // throwing on an empty table.
            int max = Table.Rows.Cast<DataRow>().Select(r => Math.Max(r.IsNull(BuyQty.FieldName) ? 0 : (int)r[BuyQty.FieldName],
                r.IsNull(SellQty.FieldName) ? 0 : (int)r[SellQty.FieldName])).DefaultIfEmpty(0).Max();
            if (max <= 0)
                return;
            var bar = e.Bounds;
            // The product is computed as a long so that width times quantity cannot overflow an
            // int. Example: a 100-pixel cell showing 250 with a maximum of 1000 gets a 25-pixel
            // bar.
            bar.Width = (int)(bar.Width * (long)(int)e.CellValue / max);
            // Buy bars are anchored to the cell's right edge, and sell bars to its left edge.
            if (e.Column == BuyQty)
                bar.X = e.Bounds.Right - bar.Width;
            // Alpha 80 leaves the quantity text readable through the bar.
            using (var brush = new SolidBrush(Color.FromArgb(80, e.Column == BuyQty ? BuyColor : SellColor)))
                e.Graphics.FillRectangle(brush, bar);
        }

        /// <summary>
        /// A click on a level opens the order ticket on the instrument at the level's price.
        /// </summary>
        private void OnLevelClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
        {
            var row = gridView.GetDataRow(e.RowHandle);
            // A ticket opens only for a left click on a real row while an instrument is selected.
            if (row == null || e.Button != System.Windows.Forms.MouseButtons.Left || _securityId == 0)
                return;
            // Rect is a 1x1 screen rectangle at the click point, passed along with the level's
            // price.
            OrderTicket.CreateOrder(new OrderTicket.Params
            {
                IdFI = _securityId, Price = (double)row[Price.FieldName], Rect = gridControl.RectangleToScreen(new Rectangle(e.X, e.Y, 1, 1)),
                SendFrom = Core.Enums.MetricaEnums.OrderSendFrom.QueueControlClick
            });
        }

        /// <summary>
        /// Центрировать: scrolls the book so that the spread (best ask over best bid) is in the
        /// middle.
        /// </summary>
        public void CenterQueue()
        {
            // Finds the index of the last sell row, which is the best ask. With no asks there is
            // nothing to centre on.
            int bestAsk = Table.Rows.Cast<DataRow>().ToList().FindLastIndex(r => !r.IsNull(SellQty.FieldName));
            if (bestAsk < 0)
                return;
            // Counts the rows the view reports as visible, which is how many fit on screen right
            // now.
            int shown = Enumerable.Range(0, gridView.RowCount).Count(h => gridView.IsRowVisible(h) == DevExpress.XtraGrid.Views.Base.RowVisibleState.Visible);
            // Puts the boundary under the best ask in the middle of the view. Example: a best ask
            // at row 9 with 10 rows shown gives a top row of 5, so rows 5-9 show asks and rows
            // 10-14 show bids. The result is clamped at 0 for short books.
            gridView.TopRowIndex = Math.Max(0, bestAsk + 1 - shown / 2);
        }

        /// <summary>
        /// Keeps the window's market-mood settings as the defaults of its instrument: a queue
        /// opened later on it starts with them.
        /// </summary>
        public void SaveDefaults()
        {
            // Nothing is saved while no instrument is selected.
            if (_securityId == 0)
                return;
            // Locked because the dictionary is static and shared by every queue window. The array
            // order is buy colour, sell colour, trade count, interval; LoadDefaults and the text
            // form both rely on that order.
            lock (InstrumentDefaults)
                InstrumentDefaults[_securityId] = new[] { MoodBuy.ToArgb(), MoodSell.ToArgb(), TradesCount, BuySellRatioInterval };
        }

        private void LoadDefaults(int idFi)
        {
            int[] d;
            // Only the lookup is locked. Saved arrays are only ever replaced, never changed in
            // place, so reading one after the lock still gives a consistent set.
            lock (InstrumentDefaults)
                if (!InstrumentDefaults.TryGetValue(idFi, out d))
                    return;
            // Overwrites this window's own mood settings when the instrument has saved ones;
            // otherwise they stay as they were.
            MoodBuy = Color.FromArgb(d[0]);
            MoodSell = Color.FromArgb(d[1]);
            TradesCount = d[2];
            BuySellRatioInterval = d[3];
        }

        public static string GetInstrumetDefaults()
        {
            // Example: instrument 5 saved with green and red, 100 trades and 30 s gives
            // "5:-16744448,-65536,100,30000".
            lock (InstrumentDefaults)
                return string.Join(";", InstrumentDefaults.Select(p => p.Key.ToString(CultureInfo.InvariantCulture) + ":" +
                    string.Join(",", p.Value.Select(v => v.ToString(CultureInfo.InvariantCulture)))));
        }

        public static void SetInstrumetDefaults(string text)
        {
            lock (InstrumentDefaults)
            {
                // Replaces all saved defaults, so a null or empty text leaves none.
                InstrumentDefaults.Clear();
                foreach (var item in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = item.Split(':');
                    int idFi;
                    // An item without exactly one ':' or with a non-numeric id is skipped. An item
                    // without exactly four values is also skipped. A non-numeric value, however,
                    // throws FormatException, and the items parsed before it stay loaded.
                    if (parts.Length != 2 || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out idFi))
                        continue;
                    var values = parts[1].Split(',');
                    if (values.Length == 4)
                        InstrumentDefaults[idFi] = values.Select(v => int.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                }
            }
        }

        #endregion

        #region Subscriptions

        /// <summary>
        /// The indicators need the instrument's bars: held while there are indicators.
        /// </summary>
        public void CheckArchiveSubscribtion()
        {
            // Bars are wanted only while there is an instrument and at least one indicator;
            // otherwise the wanted id is 0.
            int wanted = ListIndicators.Count > 0 ? _securityId : 0;
            // Returns early when the wanted id is already the subscribed one, so repeated calls
            // never subscribe twice.
            if (wanted == _archiveSubscribed || _aggregator == null)
                return;
            // The old subscription is released before the new one is taken, and the recorded id is
            // updated last.
            if (_archiveSubscribed != 0)
                _aggregator.UnsubscribeFromAggregate(_archiveSubscribed, 1, DataPointsEnum.DpOhlcv);
            if (wanted != 0)
                _aggregator.SubscribeToAggregate(wanted, 1, DataPointsEnum.DpOhlcv);
            _archiveSubscribed = wanted;
        }

        /// <summary>
        /// The market mood counts the last TradesCount trades: the trades flow is held while it
        /// is wanted.
        /// </summary>
        public void CheckPtPointSubscribtion()
        {
            // A TradesCount of 0 or less turns the trades flow off.
            int wanted = TradesCount > 0 ? _securityId : 0;
            if (wanted == _tradesSubscribed)
                return;
            // The kept trades belong to the previous subscription, so they are dropped whenever
            // the subscription changes.
            _trades.Clear();
            if (_tradesSubscribed != 0)
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.MarketTrades, _tradesSubscribed);
            if (wanted != 0)
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.MarketTrades, wanted);
            _tradesSubscribed = wanted;
        }

        private void SetSecurity(int idFi)
        {
            if (idFi == _securityId)
                return;
            if (_securityId != 0)
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.Queue, _securityId);
            _securityId = idFi;
            if (idFi != 0)
            {
                // Defaults are loaded before the Check calls because they can change TradesCount,
                // and TradesCount decides whether the trades flow is wanted.
                LoadDefaults(idFi);
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Queue, idFi);
            }
            CheckArchiveSubscribtion();
            CheckPtPointSubscribtion();
            // Reloads the table from QueueManager's copy of the book, or empties it when the id is
            // 0.
            ActionRequestRefresh(idFi);
        }

        private void OnMarketTrades(AllTradeEntity trade)
        {
            // Trades are filtered by the trades subscription rather than _securityId, so they
            // reach the mood bar only while that subscription is held.
            if (trade.IdFI == _tradesSubscribed)
                MarketDataGrid.Post(this, () =>
                {
                    _trades.Enqueue(trade);
                    // Keeps only the newest TradesCount trades. After TradesCount is lowered, the
                    // excess is dropped when the next trade arrives.
                    while (_trades.Count > TradesCount)
                        _trades.Dequeue();
                    _moodBar.Invalidate();
                });
        }

        private void OnMoodPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Trades older than BuySellRatioInterval before now are left out. ClientTime is used
            // when set, and TradeTime otherwise.
            DateTime from = DateTime.Now.AddMilliseconds(-BuySellRatioInterval);
            var recent = _trades.Where(t => (t.ClientTime == default(DateTime) ? t.TradeTime : t.ClientTime) >= from).ToList();
            long bought = recent.Where(t => t.BuySell == OrderDirection.Buy).Sum(t => t.Qty);
            long sold = recent.Where(t => t.BuySell == OrderDirection.Sell).Sum(t => t.Qty);
            // With no volume in the interval, nothing is drawn and the panel keeps its background.
            if (bought + sold == 0)
                return;
            var r = _moodBar.ClientRectangle;
            // The buy colour gets the bought share of the width. Example: 300 bought and 100 sold
            // on a 200-pixel bar gives 150 pixels of MoodBuy and 50 of MoodSell.
            int width = (int)(r.Width * bought / (bought + sold));
            using (var buy = new SolidBrush(MoodBuy))
                e.Graphics.FillRectangle(buy, r.X, r.Y, width, r.Height);
            using (var sell = new SolidBrush(MoodSell))
                e.Graphics.FillRectangle(sell, r.X + width, r.Y, r.Width - width, r.Height);
        }

        private void OnQueueUpdated(LocalQueue queue)
        {
            // The book is applied only inside the action handed to MarketDataGrid.Post, and
            // UpdateDataByFilter then drops books for other instruments.
            MarketDataGrid.Post(this, () => UpdateDataByFilter(queue));
        }

        #endregion

        #region IQueueControl

        public bool VisibleEx { get; set; } = true;

        public Filter ParentFilter
        {
            // Uses the form's filter when the control sits on a form, and its own filter
            // otherwise.
            get { return BaseForm != null ? BaseForm.Filter : Filter; }
        }

        public void UpdateData(LocalQueue queue, int SecurityID)
        {
            // before the window is made, the book's updates fill it on the network thread (MarketDataGrid.Post)
            // beside the constructor's own fill: one at a time
            lock (Table)
            {
                // the rows are filled anew: the book stays scrolled where it was (as Центрировать left it),
                // or comes back to its centre with Автопрокрутка
                int top = gridView.TopRowIndex;
                // BeginLoadData suspends notifications, index upkeep and constraints while every
                // row is replaced.
                Table.BeginLoadData();
                Table.Rows.Clear();
                // A book for another instrument, or no book at all, leaves the table empty.
                if (queue != null && SecurityID == _securityId)
                {
                    // Levels go in from the highest price down, the order the styling and centring
                    // code expects. A zero quantity is stored as DBNull, so its cell is blank and
                    // the level counts as absent on that side.
                    foreach (var level in queue.QueueLines.Values.OrderByDescending(l => l.Price))
                        Table.Rows.Add(level.BuyQty == 0 ? (object)DBNull.Value : level.BuyQty, level.Price,
                            level.SellQty == 0 ? (object)DBNull.Value : level.SellQty);
                }
                Table.EndLoadData();
                // Restores the scroll position that the reload lost.
                gridView.TopRowIndex = top;
                if (ADAutoScroll)
                    CenterQueue();
            }
        }

        public void UpdateDataByFilter(LocalQueue queue)
        {
            if (queue != null && queue.IdFi == _securityId)
                UpdateData(queue, queue.IdFi);
        }

        public void ActionRequestRefresh(int idFI)
        {
            // Takes a copy of the current book for idFI; an id of 0 clears the grid.
            UpdateData(idFI == 0 ? null : QueueManager.Instance.GetCopy(idFI), idFI);
        }

        #endregion

        #region IGroupOutsideSelection

        /// <summary>
        /// A linked window's instrument becomes this queue's.
        /// </summary>
        public int GroupInstrument
        {
            get { return _securityId; }
            set
            {
                // On a form, the new filter raises FilterChanged, whose handler calls SetSecurity.
                // Without a form, the control sets its own filter and switches itself directly.
                if (BaseForm != null)
                    BaseForm.Filter = new Filter(value);
                else
                {
                    Filter = new Filter(value);
                    SetSecurity(value);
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
                // Detaches from the static managers first so that no more updates arrive.
                // SetSecurity(0) then releases the queue, archive and trades subscriptions the
                // control still holds.
                QueueManager.Instance.OnQueueUpdated -= OnQueueUpdated;
                MarketTradesManager.Instance.OnMarketTrades -= OnMarketTrades;
                ListIndicators.Clear();
                SetSecurity(0);
            }
            base.Dispose(disposing);
        }
    }
}
