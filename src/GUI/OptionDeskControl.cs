/*
 * Builds an option desk: a QuotesControl at the top and, below it, a grid of the calls and puts on
 * one underlying instrument with their live quotes. The underlying comes from the parent form's
 * filter, or from GroupInstrument when there is no form. SetUnderlying applies it: it drops the
 * previous FinInfo subscriptions, rebuilds the table and subscribes each option. Quote updates
 * arrive through OnQuotesUpdated and are posted to the grid, where UpdateRow writes only rows
 * listed in _rows, so quotes for other instruments are ignored. Dispose unsubscribes from quotes
 * and passes 0 to SetUnderlying to release every stream.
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
    /// Опционная доска: on top the quotes of the window's instruments (a QuotesControl following
    /// the same filter); below, the calls and puts written on the main one (the underlying):
    /// objects whose base object is its object, by expiration, with their quotes.
    /// </summary>
    public class OptionDeskControl : ADControl, IGroupOutsideSelection
    {
        public ADGridControl gridControl;
        public QuotesControl quotesControl;
        private readonly DataTable _table = new DataTable("OptionDesk");
        /// <summary>
        /// Maps an option's instrument id to its row; its keys are exactly the FinInfo streams this
        /// control holds.
        /// </summary>
        private readonly Dictionary<int, DataRow> _rows = new Dictionary<int, DataRow>();
        /// <summary>
        /// The current underlying instrument id, or 0 when there is none.
        /// </summary>
        private int _underlying;

        public OptionDeskControl(BaseForm parent)
            : base(parent)
        {
            Type = FormType.OptionDesk;
            // IdFI is the key column with no caption; the other columns are created with captions
            // by MarketDataGrid.Column.
            _table.Columns.Add("IdFI", typeof(int));
            gridControl = MarketDataGrid.Create(this, _table,
                MarketDataGrid.Column(_table, "Symbol", "Опцион", typeof(string)),
                MarketDataGrid.Column(_table, "Kind", "Тип", typeof(string)),
                MarketDataGrid.Column(_table, "MatDate", "Исполнение", typeof(DateTime)),
                MarketDataGrid.Column(_table, "Bid", "Спрос", typeof(double)),
                MarketDataGrid.Column(_table, "Ask", "Предл.", typeof(double)),
                MarketDataGrid.Column(_table, "Last", "Цена", typeof(double)),
                MarketDataGrid.Column(_table, "VolToday", "Объём", typeof(long)));
            GridControl = gridControl;
            // Called once the grid exists, so the starting colour reaches the view.
            ApplyFocusedCellColor();

            quotesControl = new QuotesControl(parent) { Dock = DockStyle.Top, Height = 60 };
            Controls.Add(quotesControl);

            QuotesManager.Instance.OnQuotesUpdated += OnQuotesUpdated;
            if (parent != null)
                parent.FilterChanged += previous => SetUnderlying(parent.Filter == null ? 0 : parent.Filter.SecurityID);
        }

        private Color _focusedCellColor = Color.FromArgb(70, 70, 110);

        [SaveInConfig]
        public Color FocusedCellColor
        {
            get { return _focusedCellColor; }
            set { _focusedCellColor = value; ApplyFocusedCellColor(); }
        }

        private void ApplyFocusedCellColor()
        {
            gridView.Appearance.FocusedCell.BackColor = _focusedCellColor;
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new GUI.Preferences.Modules.Individual.OptionDeskFocusedCellColorPreferencesModule(), new FontModule(true)) };
        }

        /// <summary>
        /// The options of the underlying's object: calls (PO) and puts (PI) whose base object it
        /// is, nearest expiration first.
        /// </summary>
        private void SetUnderlying(int idFi)
        {
            // The same id does nothing, so repeated filter events don't resubscribe.
            if (idFi == _underlying)
                return;
            // Every old stream is released before the index is cleared, because _rows is the only
            // record of them.
            foreach (int id in _rows.Keys)
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfo, id);
            _rows.Clear();
            _underlying = idFi;

            _table.BeginLoadData();
            _table.Rows.Clear();
            // 0 means no underlying, and the table stays empty.
            var underlying = idFi == 0 ? null : DataStorageShared.GetObject(idFi);
            if (underlying != null)
            {
                // A scan over all instruments. An option qualifies when its object's base object
                // is the underlying's object and its type is PO or PI. With March and June series,
                // all March options come first, each series ordered by symbol.
                var options = DataStorageShared.FinInstruments.Values
                    .Select(fi => new { fi.IdFi, Object = DataStorageShared.GetObjectsByIdObject(fi.IdObject) })
                    .Where(o => o.Object != null && o.Object.IdObjectBase == underlying.IdObject
                                && (o.Object.IdObjectType == ObjectType.PO || o.Object.IdObjectType == ObjectType.PI))
                    .OrderBy(o => o.Object.MatDateObject).ThenBy(o => o.Object.SymbolObject);
                foreach (var option in options)
                {
                    var row = _table.NewRow();
                    row["IdFI"] = option.IdFi;
                    row["Symbol"] = option.Object.SymbolObject;
                    row["Kind"] = option.Object.IdObjectType == ObjectType.PO ? "Call" : "Put";
                    row["MatDate"] = option.Object.MatDateObject;
                    _table.Rows.Add(row);
                    _rows[option.IdFi] = row;
                    // Each option is subscribed, and any cached quote is written at once so the
                    // row is not blank until the first update; a null copy is ignored by
                    // UpdateRow.
                    SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfo, option.IdFi);
                    UpdateRow(QuotesManager.Instance.GetSafeCopy(option.IdFi));
                }
            }
            _table.EndLoadData();
        }

        private void OnQuotesUpdated(FinInfoEntity quote)
        {
            // Posted to the grid; the cached copy is preferred, and the event's own quote is used
            // only when no copy is held.
            MarketDataGrid.Post(this, () => UpdateRow(QuotesManager.Instance.GetSafeCopy(quote.IdFI) ?? quote));
        }

        private void UpdateRow(FinInfoEntity quote)
        {
            DataRow row;
            // A null quote, or an instrument not on the desk, is ignored.
            if (quote == null || !_rows.TryGetValue(quote.IdFI, out row))
                return;
            row["Bid"] = quote.Bid;
            row["Ask"] = quote.Ask;
            row["Last"] = quote.Last;
            row["VolToday"] = quote.VolToday;
        }

        #region IGroupOutsideSelection

        public int GroupInstrument
        {
            get { return _underlying; }
            set
            {
                // With a form, the filter is changed and its FilterChanged handler then calls
                // SetUnderlying; without one, the id is applied directly.
                if (BaseForm != null)
                    BaseForm.Filter = new Filter(value);
                else
                    SetUnderlying(value);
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
                // 0 unsubscribes every option stream and empties the table.
                SetUnderlying(0);
            }
            base.Dispose(disposing);
        }
    }
}
