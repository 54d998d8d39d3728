/*
 * Keeps a quotes grid whose rows follow an ordered list of instrument ids, holds stream
 * subscriptions for exactly the ids in that list, and restyles cells from each row's values. Every
 * change to the list goes through SetInstruments, which updates the subscriptions and then
 * rebuilds all rows from the QuotesManager copies. Later quote events refill only the matching row
 * through FillRow. The same list is read and written as a Filter string, and the highlight
 * indicators are read and written as a '|' separated string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Media;
using DevExpress.XtraGrid.Views.BandedGrid;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;

namespace GUI
{
    /// <summary>
    /// Котировки: one row per instrument of the window's list (FilterEx, the rows' order), its
    /// quote from QuotesManager copied into the row's columns of the same names. The instrument
    /// band (gridBand0), the quote band (gridBand1) and the issuer band; the mini chart cell is
    /// shown by the two-row quotes only.
    /// </summary>
    public partial class QuotesControl
    {
        public ADGridControl gridControl;
        protected GridBand gridBand0, gridBand1, gridBandIssuerInfo;
        public BandedGridColumn IdFI, SymbolObject, MarketName, Last, PrevLast, Change, ChangePercent, Bid, Ask, BidQty, AskQty,
            Open, High, Low, VolToday, NumTrades, LastTime, ChartCell, IssuerInfo;
        private readonly DataTable _table = new DataTable("Quotes");
        private readonly TwoRowsControlHelper _twoRowsControlHelper;
        /// <summary>
        /// Keyed 0..n-1 in the order the Indicators setter reads them, so the getter's key order
        /// rebuilds the same string.
        /// </summary>
        private readonly ConcurrentDictionaryEx<int, Indicator> _indicators = new ConcurrentDictionaryEx<int, Indicator>();
        /// <summary>
        /// Accepted, distinct ids in row order; the rows of _table are always rebuilt from this
        /// list, so both keep the same order.
        /// </summary>
        private readonly List<int> _instruments = new List<int>();
        private int _groupInstrument;

        public QuotesControl(BaseForm parent)
            : base(parent)
        {
            Type = FormType.FinInfo;
            gridBand0 = new GridBand { Name = "gridBand0", Caption = "Инструмент" };
            gridBand1 = new GridBand { Name = "gridBand1", Caption = "Котировка" };
            gridBandIssuerInfo = new GridBand { Name = "gridBandIssuerInfo", Caption = "Эмитент", Visible = false };
            IdFI = Add(gridBand0, "IdFI", "Код", typeof(int), false);
            SymbolObject = Add(gridBand0, "SymbolObject", "Инструмент", typeof(string), true);
            MarketName = Add(gridBand0, "MarketName", "Рынок", typeof(string), false);
            Last = Add(gridBand1, "Last", "Цена", typeof(double), true);
            PrevLast = Add(gridBand1, "PrevLast", "Закрытие", typeof(double), false);
            Change = Add(gridBand1, "Change", "Изм.", typeof(double), true);
            ChangePercent = Add(gridBand1, "ChangePercent", "Изм. %", typeof(double), true);
            Bid = Add(gridBand1, "Bid", "Спрос", typeof(double), true);
            Ask = Add(gridBand1, "Ask", "Предл.", typeof(double), true);
            BidQty = Add(gridBand1, "BidQty", "Объём спроса", typeof(int), false);
            AskQty = Add(gridBand1, "AskQty", "Объём предл.", typeof(int), false);
            Open = Add(gridBand1, "Open", "Откр.", typeof(double), false);
            High = Add(gridBand1, "High", "Макс.", typeof(double), false);
            Low = Add(gridBand1, "Low", "Мин.", typeof(double), false);
            VolToday = Add(gridBand1, "VolToday", "Объём", typeof(long), true);
            NumTrades = Add(gridBand1, "NumTrades", "Сделок", typeof(long), false);
            LastTime = Add(gridBand1, "LastTime", "Время", typeof(DateTime), false);
            ChartCell = Add(gridBand1, "ChartCell", "График", typeof(object), false);
            ChartCell.OptionsColumn.ShowInCustomizationForm = false;
            IssuerInfo = Add(gridBandIssuerInfo, "IssuerInfo", "Эмитент", typeof(string), false);
            // These columns go into the table only, not into any band, so the grid never shows
            // them; the interface names below are their column names.
            foreach (var name in new[] { IdObjectCurrencyName, IdAllowOrderStatusName, IdTradePeriodStatusExName, IdObjectTypeName, TradePeriodStatusName })
                _table.Columns.Add(name, typeof(int));
            foreach (var name in new[] { AllowOrderStatusName, NameObjectTypeName, Currency, AvailableMarketsName })
                _table.Columns.Add(name, typeof(string));
            _table.Columns.Add(PriceChangeLocalName, typeof(double));

            gridControl = MarketDataGrid.Create(this, _table);
            GridControl = gridControl;
            // Bands are cleared and re-added in a fixed order, and each band's columns are added
            // to the view with it, so the view's columns match the bands.
            gridView.Bands.Clear();
            foreach (var band in new[] { gridBand0, gridBand1, gridBandIssuerInfo })
            {
                gridView.Bands.Add(band);
                foreach (BandedGridColumn column in band.Columns)
                    gridView.Columns.Add(column);
            }
            _twoRowsControlHelper = new TwoRowsControlHelper(this);
            gridView.RowCellStyle += OnRowCellStyle;
            // The row's IdFI cell is cast straight to int; FillRow writes it into every row, so it
            // is never DBNull here.
            gridView.DataRowSelectedEx += row => { if (BaseForm != null) BaseForm.InstrumentSelected((int)row[IdFiName], BaseForm); };

            QuotesManager.Instance.OnQuotesUpdated += OnQuotesUpdated;
            if (parent != null)
                parent.FilterChanged += previous => { if (parent.Filter != null) FilterEx = parent.Filter.Serialize(); };
        }

        private BandedGridColumn Add(GridBand band, string name, string caption, Type type, bool visible)
        {
            var column = MarketDataGrid.Column(_table, name, caption, type);
            column.Visible = visible;
            band.Columns.Add(column);
            return column;
        }

        #region Rows

        /// <summary>
        /// The instruments of the rows, in their order, as Filter writes them ("id;id;...").
        /// </summary>
        public string FilterEx
        {
            get { return new Filter(string.Join(";", _instruments)).Serialize(); }
            set { SetInstruments(new Filter(value).PapersList); }
        }

        /// <summary>
        /// Subscriptions are compared before _instruments is replaced, because the old list is
        /// needed for the diff. Example: old [5,7] and ids [7,9,9,0] unsubscribe 5, subscribe 9
        /// once (Except yields distinct ids) and leave 7 alone. The new list is [7,9], since
        /// Accepts drops 0 and Distinct keeps first occurrences.
        /// </summary>
        private void SetInstruments(IList<int> ids)
        {
            foreach (int id in _instruments.Except(ids).ToList())
            {
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfo, id);
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfoExt, id);
            }
            foreach (int id in ids.Where(Accepts).Except(_instruments).ToList())
            {
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfo, id);
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfoExt, id);
            }
            _instruments.Clear();
            _instruments.AddRange(ids.Where(Accepts).Distinct());

            // Every row is dropped and recreated, so row order follows _instruments.
            // BeginLoadData/EndLoadData suspend the table's notifications and constraints during
            // the bulk load.
            _table.BeginLoadData();
            _table.Rows.Clear();
            foreach (int id in _instruments)
            {
                var row = _table.NewRow();
                FillRow(row, id, QuotesManager.Instance.GetSafeCopy(id));
                _table.Rows.Add(row);
            }
            _table.EndLoadData();
        }

        /// <summary>
        /// Instruments this window shows (the index window narrows it).
        /// </summary>
        protected virtual bool Accepts(int idFi)
        {
            // Id 0 never gets a row; ReplaceInstrument also uses 0 to mean no instrument was
            // found.
            return idFi != 0;
        }

        /// <summary>
        /// The quote is applied first and the id, symbol, object type and market are written after
        /// it, so these static columns win over anything the updater writes. With a null quote,
        /// only the static columns are filled.
        /// </summary>
        private void FillRow(DataRow row, int id, FinInfoEntity quote)
        {
            if (quote != null)
                ControlTableUpdater.ApplyUpdates(GetType(), row, quote);
            row[IdFiName] = id;
            var obj = DataStorageShared.GetObject(id);
            if (obj != null)
            {
                row[SymbolObjectName] = obj.SymbolObject;
                row[IdObjectTypeName] = (int)obj.IdObjectType;
            }
            var fi = DataStorageShared.FinInstruments[id];
            var board = fi == null ? null : DataStorageShared.MarketBoards[fi.IdMarketBoard];
            if (board != null)
                row[MarketNameName] = board.NameMarketBoard;
        }

        private void OnQuotesUpdated(FinInfoEntity quote)
        {
            // Events for ids outside the list are ignored. The fresh QuotesManager copy is
            // preferred, and the event's own object is the fallback when no copy exists.
            if (_instruments.Contains(quote.IdFI))
                MarketDataGrid.Post(this, () => UpdateRow(quote.IdFI, QuotesManager.Instance.GetSafeCopy(quote.IdFI) ?? quote));
        }

        protected virtual void UpdateRow(int idFi, FinInfoEntity quote)
        {
            // A linear scan over every row; ids in _instruments are distinct, so it fills at most
            // one row.
            foreach (DataRow row in _table.Rows)
                if ((int)row[IdFiName] == idFi)
                    FillRow(row, idFi, quote);
        }

        public void UpdateQuote()
        {
            // Refills every row from the current copies; ids without a copy keep their quote
            // columns and refresh only their static columns.
            foreach (int id in _instruments)
                UpdateRow(id, QuotesManager.Instance.GetSafeCopy(id));
        }

        /// <summary>
        /// Adds the instruments picked in the instrument picker at the end.
        /// </summary>
        public void AddInstrument()
        {
            var filter = InstrumentsControl.SelectSingleSymbol(BaseForm, null);
            if (filter != null)
                SetInstruments(_instruments.Concat(filter.PapersList).ToList());
        }

        public void RemoveInstrument()
        {
            RemoveInstrument(gridView.FocusedRowHandle);
        }

        public void RemoveInstrument(int rowHandle)
        {
            var row = gridView.GetDataRow(rowHandle);
            // An invalid handle, such as no focused row, gives a null row and leaves the list
            // untouched.
            if (row != null)
                SetInstruments(_instruments.Where(id => id != (int)row[IdFiName]).ToList());
        }

        /// <summary>
        /// Puts the same object's instrument on another board in place of idFi; the new id (idFi
        /// when the object is not traded there).
        /// </summary>
        public int ReplaceInstrument(int idFi, MarketBoardType marketBoard)
        {
            var obj = DataStorageShared.GetObject(idFi);
            var ids = obj == null ? null : DataStorageShared.IdFiForObjects[obj.IdObject];
            // The first id of the same object whose instrument sits on marketBoard, or 0 when the
            // object has none there. Returning idFi for 0 or for the same id means no change was
            // made.
            int other = ids == null ? 0 : ids.FirstOrDefault(id => DataStorageShared.FinInstruments[id] != null && DataStorageShared.FinInstruments[id].IdMarketBoard == marketBoard);
            if (other == 0 || other == idFi)
                return idFi;
            // The replacement takes idFi's position. If the other id was already in the list,
            // Distinct keeps only its first occurrence: replacing 8 with 3 in [3,8] gives [3].
            SetInstruments(_instruments.Select(id => id == idFi ? other : id).ToList());
            return other;
        }

        #endregion

        /// <summary>
        /// The issuer column takes the issuer info's font, colour and background (Описание эмитента).
        /// Change columns take the buy colour when up and the sell colour when down; a row whose
        /// price just changed (the quote's PriceChangeLocal, kept by QuotesManager for 2 s) is
        /// highlighted in the rise or the fall colour, and one an active indicator fires on.
        /// </summary>
        private void OnRowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            var row = gridView.GetDataRow(e.RowHandle);
            if (row == null)
                return;
            if (e.Column == IssuerInfo)
            {
                e.Appearance.Font = IssuerInfoFont;
                e.Appearance.ForeColor = IssuerInfoFontColor;
                e.Appearance.BackColor = BackgroundColor;
            }
            // A zero or empty change keeps the column's default colour; only a nonzero sign picks
            // the buy or sell colour.
            if (UseColorsForChangeColumns && (e.Column == Change || e.Column == ChangePercent) && !row.IsNull(Change.FieldName))
            {
                double change = (double)row[Change.FieldName];
                if (change != 0)
                    e.Appearance.ForeColor = change > 0 ? BuyColor : SellColor;
            }
            double moved = row.IsNull(PriceChangeLocalName) ? 0 : (double)row[PriceChangeLocalName];
            // A row that is highlighted only by an indicator has moved == 0, so the buy colour is
            // used for it.
            if (HighlightRow && (moved != 0 || _indicators.Values.Any(i => i.IsActive && i.Matches(row))))
            {
                // The colour is blended with the cell's own background, or with RowColor when none
                // is set. The weight t goes to the background: with t=0.5, back (30,30,30) and
                // colour (0,200,0), the result is (15,115,15). A t of 1 leaves the background
                // unchanged and a t of 0 gives the full colour. t must stay within 0..1, otherwise
                // the channels leave 0..255 and Color.FromArgb throws.
                Color back = e.Appearance.BackColor.IsEmpty ? RowColor : e.Appearance.BackColor;
                Color color = moved < 0 ? SellColor : BuyColor;
                double t = HighlightTransparency;
                e.Appearance.BackColor = Color.FromArgb((int)(back.R * t + color.R * (1 - t)), (int)(back.G * t + color.G * (1 - t)), (int)(back.B * t + color.B * (1 - t)));
            }
        }

        #region IQuoteControl

        public bool VisibleEx { get { return Visible; } }

        public bool Active { get { return BaseForm != null && BaseForm.ContainsFocus; } }

        ConcurrentDictionaryEx<int, Indicator> IQuoteControl.Indicators { get { return _indicators; } }

        /// <summary>
        /// The highlight indicators as the layout keeps them: "indicator|indicator|...".
        /// </summary>
        public string Indicators
        {
            get { return string.Join("|", _indicators.OrderBy(p => p.Key).Select(p => p.Value.Serialize())); }
            set
            {
                _indicators.Clear();
                int key = 0;
                // A null or empty value clears all indicators. Empty pieces between separators are
                // skipped, and the keys are renumbered from 0 in string order.
                foreach (var item in (value ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    _indicators[key++] = Indicator.Deserialize(item);
            }
        }

        /// <summary>
        /// These names must match the table's column names exactly, because rows are indexed by
        /// them throughout.
        /// </summary>
        public string IdFiName { get { return "IdFI"; } }
        public string SymbolObjectName { get { return "SymbolObject"; } }
        private string MarketNameName { get { return "MarketName"; } }
        string IQuoteControl.MarketName { get { return MarketNameName; } }
        public string AvailableMarketsName { get { return "AvailableMarkets"; } }
        public string IdObjectCurrencyName { get { return "IdObjectCurrency"; } }
        public string IdAllowOrderStatusName { get { return "IdAllowOrderStatus"; } }
        public string AllowOrderStatusName { get { return "AllowOrderStatus"; } }
        public string TradePeriodStatusName { get { return "IdTradePeriodStatus"; } }
        public string IdTradePeriodStatusExName { get { return "IdTradePeriodStatusEx"; } }
        public string IdObjectTypeName { get { return "IdObjectType"; } }
        public string NameObjectTypeName { get { return "NameObjectType"; } }
        public string Currency { get { return "Currency"; } }
        private string PriceChangeLocalName { get { return "PriceChangeLocal"; } }

        public ADGridControl Grid { get { return gridControl; } }
        public ADGridView View { get { return gridView; } }
        public DataTable Table { get { return _table; } }

        [SaveInConfig] public int FlashTime { get; set; } = 500;
        [SaveInConfig] public int FlashTime1 { get; set; } = 1000;
        public SystemSound Sound { get; set; }

        #endregion

        #region Settings

        [SaveInConfig] public bool DrawChangeIcon { get; set; } = true;
        [SaveInConfig] public bool UseColorsForChangeColumns { get; set; } = true;
        [SaveInConfig] public bool HighlightRow { get; set; }
        [SaveInConfig] public double HighlightTransparency { get; set; } = 0.5;
        [SaveInConfig] public Color IssuerInfoFontColor { get; set; } = Color.Silver;
        [SaveInConfig] public Font IssuerInfoFont { get; set; } = new Font("Tahoma", 8.25F);
        [SaveInConfig] public Color LinkColor { get; set; } = Color.DeepSkyBlue;
        [SaveInConfig] public Color BackgroundColor { get; set; } = Color.FromArgb(30, 30, 30);

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                QuotesManager.Instance.OnQuotesUpdated -= OnQuotesUpdated;
                // The handler is detached first, so no event queues a row update after this point.
                // The empty list then unsubscribes every held stream and clears the rows.
                SetInstruments(new List<int>());
            }
            base.Dispose(disposing);
        }
    }
}
