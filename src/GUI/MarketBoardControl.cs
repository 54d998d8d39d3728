/*
 * Combo editor that lists the market boards on which an object's financial instruments trade,
 * keeps the chosen board in _market and reports changes through MarketBoardChanged. Setting Symbol
 * or SymbolObject rebuilds the list through SetSymbolObject, which also reruns after the related
 * tables reload once Init has subscribed. ApplySymbol matches typed text against the listed names
 * when the popup closes, on Return or when focus leaves, and Escape restores the current board's
 * name.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
    public class MarketBoardControl : MRUEdit
    {
        /// <summary>
        /// Two-way map between display name and board id, rebuilt with the list; a repeated name is
        /// stored with the id appended so each key stays distinct.
        /// </summary>
        private MutualDictionary<string, int> _marketNames;
        /// <summary>
        /// Set while ApplySymbol runs, so a nested call made from inside it, for instance by a
        /// handler of the change event, returns at once.
        /// </summary>
        private bool _applyingSymbol;

        /// <summary>
        /// Object whose boards are listed; -1 means none, and the list is then empty.
        /// </summary>
        private int _symbolObject = -1;
        private MarketBoardType _market = MarketBoardType.Undefined;
        private int _symbol = -1;

        public MarketBoardControl()
        {
            _marketNames = new MutualDictionary<string, int>();
        }

        /// <summary>
        /// Must be called for the list to follow table reloads; Dispose removes the same handler.
        /// </summary>
        public void Init()
        {
            ADCore.Instance.OnTableLoadedDelayed += Instance_OnTableLoadedDelayed;
        }

        protected override void OnPopupClosed(PopupCloseMode closeMode)
        {
            base.OnPopupClosed(closeMode);
            ApplySymbol();
        }

        private void Instance_OnTableLoadedDelayed(EntityType entityType)
        {
            if (entityType == EntityType.FinInstrument ||
                entityType == EntityType.MarketBoard ||
                entityType == EntityType.AllowedOrderParams || entityType == EntityType.ObjectType)
            {
                // Rebuilds for the same object with fire set to false, so the early return in
                // SetSymbolObject is bypassed and the restored selection raises no event.
                MainForm.ExecWithInvoke(() => SetSymbolObject(_symbolObject, false));
            }
        }

        protected override void OnEditorKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                if (PopupForm != null) PopupForm.Hide();
                ApplySymbol();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                // Discards typed text by showing the name of the board already selected.
                Text = _marketNames.GetValue2((int)_market);
                if (PopupForm != null) PopupForm.Hide();
            }
            else
                base.OnEditorKeyDown(e);
        }

        private void ApplySymbol()
        {
            if (_applyingSymbol)
                return;

            _applyingSymbol = true;
            // market keeps the board before the change; newMarket differs only if the text names a
            // listed board.
            MarketBoardType market = _market,
                            newMarket = _market;
            string marketName = Text;

            // An exact name match selects that board; otherwise the text reverts to the current
            // board's name, or is cleared when none is selected, and _market stays as it was.
            if (_marketNames.ContainsKey1(marketName))
                newMarket = (MarketBoardType)_marketNames.GetValue1(marketName);
            else if (_market != MarketBoardType.Undefined)
                Text = _marketNames.GetValue2((int)_market);
            else
                Text = null;

            _market = newMarket;

            // Example: board 5 selected and the user types the name listed for 7, so the event
            // fires with 5 and 7; retyping the current name fires nothing.
            if (market != _market)
                FireMarketBoardChanged(market, _market);

            _applyingSymbol = false;
        }

        protected override void OnLeave(EventArgs e)
        {
            ApplySymbol();
            base.OnLeave(e);
        }

        public class SybmolChangedEventArgs : EventArgs
        {
            public int Symbol { get; private set; }
            public int NewSymbol { get; private set; }

            internal SybmolChangedEventArgs(int symbol, int newSymbol)
            {
                Symbol = symbol;
                NewSymbol = newSymbol;
            }
        }

        public delegate void SymbolChangedEventHandler(object sender, SybmolChangedEventArgs e);
        private event SymbolChangedEventHandler _changed;
        public event SymbolChangedEventHandler MarketBoardChanged
        {
            add
            {
                // A new subscriber is called once, before it is added, with -1 and the current
                // board id, so it starts from the current state.
                value(this, new SybmolChangedEventArgs(-1, (int)_market));
                _changed += value;
            }
            remove { _changed -= value; }
        }

        private void FireMarketBoardChanged(MarketBoardType symbol, MarketBoardType newSymbol)
        {
            if (_changed != null)
                _changed(this, new SybmolChangedEventArgs((int)symbol, (int)newSymbol));
        }

        /// <summary>
        /// With the same object already set nothing is rebuilt; Symbol is reset because no
        /// instrument is chosen.
        /// </summary>
        public int SymbolObject
        {
            get { return _symbolObject; }
            set
            {
                SetSymbolObject(value);
                _symbol = -1;
            }
        }

        /// <summary>
        /// Get or set FinInstrument
        /// setting symbol will try to reselcet market board for finInuments object
        /// and fire _changed event
        /// </summary>
        public int Symbol
        {
            get { return _symbol; }
            set
            {
                if (value != -1)
                {
                    // If the instrument or its object is missing, control falls through to the
                    // undefined state below.
                    var fi = DataStorageShared.FinInstruments[value];
                    if (fi != null)
                    {
                        var obj = DataStorageShared.GetObjectsByIdObject(fi.IdObject);
                        if (obj != null)
                        {
                            _symbol = value;
                            // The list is rebuilt even within the same object, and the instrument's
                            // board selected; the event fires when the board changes.
                            SetSymbolObject(obj.IdObject, true, (int)fi.IdMarketBoard);
                            return;
                        }
                    }
                }
                //set to undefined or bad
                Text = null;
                // Only the text and ids are reset here; _market and the listed items are left as
                // they were.
                _symbol = -1;
                _symbolObject = -1;
            }
        }

        public MarketBoardType MarketBoard
        {
            get { return _market; }
            set
            {
                if (value == MarketBoardType.Undefined)
                {
                    Text = null;
                    _market = value;
                    return;
                }
                else if (!_marketNames.ContainsKey2((int)value))
                    return;

                var old = _market;
                _market = value;
                Text = _marketNames.GetValue2((int)value);

                // Fires even when value equals the board already selected.
                FireMarketBoardChanged(old, value);
            }
        }

        /// <summary>
        /// Rebuilds the list for an object. With fire=true, the same object and no preferredMarket
        /// it does nothing.
        /// With fire=false it always rebuilds and never fires. The selection prefers
        /// preferredMarket, then the previous board id, then the previous name, and otherwise the
        /// first allowed board found.
        /// </summary>
        private void SetSymbolObject(int value, bool fire = true, int preferredMarket = -1)
        {
            // Example: SymbolObject set to 12 twice, and the second call returns here; Symbol
            // passes the instrument's board and reloads pass fire=false, so those calls rebuild.
            if (_symbolObject == value && fire && preferredMarket == -1)
                return;
            else
                _symbolObject = value;

            // The previous board and its name are captured before the map is cleared, so the
            // selection can be restored afterwards.
            var oldMarket = _market;
            var oldName = _marketNames.GetValue2((int) oldMarket);
            _market = MarketBoardType.Undefined;
            Properties.Items.Clear();
            _marketNames.Clear();
            Text = null;
            if (_symbolObject != -1)
            {

                var obj = DataStorageShared.GetObjectsByIdObject(_symbolObject);
                if (obj != null)
                {
                    var type = DataStorageShared.ObjectTypes[obj.IdObjectType];
                    if (type != null)
                    {
                        // Board id of each instrument of the object; ids with no instrument entity
                        // are dropped. Example: instruments on boards 5, 7, 5 give [5, 7, 5], and
                        // the second 5 is skipped below.
                        var markets = DataStorageShared.IdFiForObjects[_symbolObject]
                            .Select(id => DataStorageShared.FinInstruments[id])
                            .OfType<FinInstrumentEntity>()
                            .Select(fi => fi.IdMarketBoard)
                            .ToList();

                        foreach (var market in markets)
                        {
                            //пропуск уже обработаных или неизвестных тс
                            if (_marketNames.ContainsKey2((int)market))
                                continue;
                            var marketBoard = DataStorageShared.MarketBoards[market];
                            if (marketBoard != null && marketBoard.IdBoardType != 0) // покажем только тс с не нулевым BoardType
                            {
                                var allowed = DataStorageShared.AllowedOrderParamsEx[type.IdObjectGroup];
                                if (allowed != null && allowed.ContainsKey(marketBoard.IdMarketBoard)) // покажем только разрешённые торговые системы
                                {
                                    // A name already taken is stored as name(id), so two boards
                                    // with the same name both stay in the map; the visible item
                                    // keeps the plain name.
                                    _marketNames.Add(
                                        _marketNames.ContainsKey1(marketBoard.NameMarketBoard)
                                            ? $"{marketBoard.NameMarketBoard}({market})"
                                            : marketBoard.NameMarketBoard,
                                        (int)market);
                                    if (_market == MarketBoardType.Undefined)
                                        _market = market;
                                    Properties.Items.Add(marketBoard.NameMarketBoard);
                                }
                            }
                        }
                        // Example: the old board 7 is still listed while 5 was added first; with
                        // no preferred board listed, 7 stays selected.
                        if (_marketNames.ContainsKey2(preferredMarket))
                            _market = (MarketBoardType)preferredMarket;
                        else if (_marketNames.ContainsKey2((int)oldMarket))
                            _market = oldMarket;
                        else if (!string.IsNullOrEmpty(oldName) && _marketNames.ContainsKey1(oldName))
                            _market = (MarketBoardType)_marketNames.GetValue1(oldName);

                        Text = _marketNames.GetValue2((int)_market);
                    }
                }
            }
            // Reloads stop here, so listeners are not told about a selection restored after tables
            // change.
            if (!fire)
                return;
            if (oldMarket != _market)
                FireMarketBoardChanged(oldMarket, _market);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Detaches from the shared core so it no longer calls into this disposed control,
                // and drops all subscribers.
                ADCore.Instance.OnTableLoadedDelayed -= Instance_OnTableLoadedDelayed;
                _changed = null;
                if (_marketNames != null)
                {
                    _marketNames.Clear();
                    _marketNames = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
