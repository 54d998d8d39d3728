using System;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using Core;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
    /// <summary>
    /// Symbol box of the order ticket: the object (security) typed by its code or picked from the
    /// recently used instruments. SymbolObject is the object's id (-1 for none), Symbol the
    /// instrument picked through it; the buddy market box then offers that object's boards.
    /// SymbolChanged reports object ids.
    /// </summary>
    public class AggregateSymbolControl : MRUEdit
    {
        public delegate void SymbolChangedEventHandler(object sender, MarketBoardControl.SybmolChangedEventArgs e);

        private int _symbolObject = -1;
        private int _symbol = -1;
        private bool _applying;

        public event SymbolChangedEventHandler SymbolChanged;

        /// <summary>
        /// Market box that follows this box's object and instrument.
        /// </summary>
        public MarketBoardControl BuddyMarketControl { get; set; }

        /// <summary>
        /// Fills the list from the recently used instruments (their object codes) and keeps it so.
        /// </summary>
        public void Init()
        {
            SubscriptionManager.Instance.MostRecentUsedSymbols.Changed += OnMostRecentUsedChanged;
        }

        private void OnMostRecentUsedChanged(object sender, MostRecentUsedSymbols.ChangedEventArgs e)
        {
            var obj = DataStorageShared.GetObject(e.Symbol);
            if (obj == null)
                return;
            MarketDataGrid.Post(this, () =>
            {
                Properties.Items.Remove(obj.SymbolObject);
                if (e.Added)
                    Properties.Items.Insert(0, obj.SymbolObject);
            });
        }

        public int SymbolObject
        {
            get { return _symbolObject; }
            set
            {
                _symbol = -1;
                SetSymbolObject(value);
                if (BuddyMarketControl != null)
                    BuddyMarketControl.SymbolObject = _symbolObject;
            }
        }

        /// <summary>
        /// The instrument: its object is selected and the buddy box selects its board; -1, or an
        /// unknown instrument, clears the box.
        /// </summary>
        public int Symbol
        {
            get { return _symbol; }
            set
            {
                var obj = value == -1 ? null : DataStorageShared.GetObject(value);
                _symbol = obj == null ? -1 : value;
                SetSymbolObject(obj == null ? -1 : obj.IdObject);
                if (BuddyMarketControl != null)
                    BuddyMarketControl.Symbol = _symbol;
            }
        }

        public void CopySymbol(AggregateSymbolControl source)
        {
            if (source._symbol != -1)
                Symbol = source._symbol;
            else
                SymbolObject = source._symbolObject;
        }

        private void SetSymbolObject(int idObject)
        {
            var obj = idObject == -1 ? null : DataStorageShared.GetObjectsByIdObject(idObject);
            int old = _symbolObject;
            _symbolObject = obj == null ? -1 : obj.IdObject;
            _applying = true;
            Text = obj == null ? null : obj.SymbolObject;
            _applying = false;
            if (old != _symbolObject && SymbolChanged != null)
                SymbolChanged(this, new MarketBoardControl.SybmolChangedEventArgs(old, _symbolObject));
        }

        /// <summary>
        /// The typed code selects its object; an unknown code brings the current one back.
        /// </summary>
        private void ApplyText()
        {
            if (_applying)
                return;
            string code = (Text ?? "").Trim().ToUpperInvariant();
            ObjectEntity obj = null;
            if (code.Length > 0)
                DataStorageShared.ObjectsBySymbolObject.TryGetValue(code, out obj);
            if (obj == null)
                SetSymbolObject(_symbolObject);
            else if (obj.IdObject != _symbolObject)
                SymbolObject = obj.IdObject;
        }

        protected override void OnEditorKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                ApplyText();
            }
            else
                base.OnEditorKeyDown(e);
        }

        protected override void OnPopupClosed(PopupCloseMode closeMode)
        {
            base.OnPopupClosed(closeMode);
            ApplyText();
        }

        protected override void OnLeave(EventArgs e)
        {
            ApplyText();
            base.OnLeave(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SubscriptionManager.Instance.MostRecentUsedSymbols.Changed -= OnMostRecentUsedChanged;
                SymbolChanged = null;
            }
            base.Dispose(disposing);
        }
    }
}
