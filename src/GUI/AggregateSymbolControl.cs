using System;
using System.Linq;
using System.Windows.Forms;
using Core;
using DevExpress.XtraEditors;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Ticker editor of the order ticket: the trader types or picks a ticker, the control finds the
    /// object (SymbolObject, -1 for none) and tells its market-board buddy, which then lists the
    /// boards of that object. Symbol sets an instrument (object and board) at once.
    /// </summary>
    public class AggregateSymbolControl : MRUEdit
    {
        public delegate void SymbolChangedEventHandler(object sender, MarketBoardControl.SybmolChangedEventArgs e);

        private int _symbolObject = -1;
        private int _symbol = -1;

        public event SymbolChangedEventHandler SymbolChanged;

        /// <summary>
        /// The board editor that follows this ticker.
        /// </summary>
        public MarketBoardControl BuddyMarketControl { get; set; }

        /// <summary>
        /// Lists the known tickers.
        /// </summary>
        public void Init()
        {
            Properties.Items.Clear();
            foreach (var ticker in DataStorageShared.ObjectsBySymbolObject.Keys.OrderBy(k => k))
                Properties.Items.Add(ticker);
        }

        /// <summary>
        /// The chosen object; setting another one shows its ticker, hands it to the buddy and
        /// raises SymbolChanged.
        /// </summary>
        public int SymbolObject
        {
            get { return _symbolObject; }
            set
            {
                _symbol = -1;
                int old = SetSymbolObject(value);
                if (BuddyMarketControl != null)
                    BuddyMarketControl.SymbolObject = _symbolObject;
                FireSymbolChanged(old);
            }
        }

        /// <summary>
        /// The chosen instrument (-1 for none): its object here and its board in the buddy.
        /// </summary>
        public int Symbol
        {
            get { return _symbol; }
            set
            {
                FinInstrumentEntity instrument = value == -1 ? null : DataStorageShared.FinInstruments[value];
                if (instrument == null)
                {
                    _symbol = -1;
                    FireSymbolChanged(SetSymbolObject(-1));
                    return;
                }
                int old = SetSymbolObject(instrument.IdObject);
                _symbol = value;
                if (BuddyMarketControl != null)
                    BuddyMarketControl.Symbol = value;
                FireSymbolChanged(old);
            }
        }

        public void CopySymbol(AggregateSymbolControl source)
        {
            if (source.Symbol != -1)
                Symbol = source.Symbol;
            else
                SymbolObject = source.SymbolObject;
        }

        /// <summary>
        /// Shows the object's ticker; returns the object chosen before.
        /// </summary>
        private int SetSymbolObject(int value)
        {
            ObjectEntity entity = value == -1 ? null : DataStorageShared.GetObjectsByIdObject(value);
            Text = entity == null ? null : entity.SymbolObject;
            int old = _symbolObject;
            _symbolObject = entity == null ? -1 : value;
            return old;
        }

        private void FireSymbolChanged(int old)
        {
            if (old != _symbolObject && SymbolChanged != null)
                SymbolChanged(this, new MarketBoardControl.SybmolChangedEventArgs(old, _symbolObject));
        }

        /// <summary>
        /// Takes the typed ticker; an unknown one shows the current ticker again.
        /// </summary>
        private void ApplyText()
        {
            ObjectEntity entity;
            string text = (Text ?? "").Trim();
            if (text.Length > 0 && (DataStorageShared.ObjectsBySymbolObject.TryGetValue(text, out entity) ||
                                    DataStorageShared.ObjectsBySymbolObject.TryGetValue(text.ToUpperInvariant(), out entity)))
            {
                if (entity.IdObject != _symbolObject)
                    SymbolObject = entity.IdObject;
            }
            else
                SetSymbolObject(_symbolObject);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                ApplyText();
            }
            else
                base.OnKeyDown(e);
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            BeginInvoke(new Action(ApplyText));
        }

        protected override void OnLeave(EventArgs e)
        {
            ApplyText();
            base.OnLeave(e);
        }
    }
}
