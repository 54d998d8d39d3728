using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Core;
using Core.Extensions;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI
{
    /// <summary>
    /// The matrix of allowed order parameters narrowed step by step to the one row the order is
    /// sent with: the instrument's parameters (InstrumentChanged) are cut to the chosen board and
    /// to market or limit pricing, then to quantity or amount entry, to the price type, to the
    /// lifetime, to the order type and to the final quantity type. Also the enabling of the price
    /// fields, the colours of the direction buttons and the reactions to the instrument, board,
    /// quotes and reference tables.
    /// </summary>
    public partial class NewOrderInstrumentSelection
    {
        private static readonly Color BuyColor = Color.FromArgb(0, 120, 0);
        private static readonly Color SellColor = Color.FromArgb(160, 0, 0);
        private static readonly Color InactiveColor = Color.FromArgb(64, 64, 64);

        #region Instrument, board, quotes, tables

        /// <summary>
        /// The instrument of the chosen object on the chosen board; -1 when either is missing.
        /// </summary>
        private int GetIdFI()
        {
            if (symbolEdit.SymbolObject == -1 || (int)marketEdit.MarketBoard == -1)
                return -1;
            int idFi = DataStorageShared.GetIdFI(symbolEdit.SymbolObject, marketEdit.MarketBoard);
            return idFi > 0 ? idFi : -1;
        }

        private void symbolEdit_SymbolChanged(object sender, MarketBoardControl.SybmolChangedEventArgs e)
        {
            InstrumentChanged();
        }

        private void marketEdit_MarketBoardChanged(object sender, MarketBoardControl.SybmolChangedEventArgs e)
        {
            _idMarketBoard = marketEdit.MarketBoard;
            InstrumentChanged();
        }

        /// <summary>
        /// A quote of the ticket's instrument counts for the next refresh of the percentages
        /// (UpdatePercentageTask).
        /// </summary>
        private void Instance_OnQuotesUpdated(FinInfoEntity quote)
        {
            if (quote != null && (quote.IdFI == idFI || quote.IdFI == ObservedIdFi))
                Interlocked.Increment(ref _updateCounter);
        }

        /// <summary>
        /// New reference data (instruments, boards, allowed parameters) rebuilds the ticket's lists.
        /// </summary>
        private void DataStorage_OnTableLoaded(EntityType entityType)
        {
            // the instrument's FinInfoExt (subscribed in InstrumentChanged) brings its price step and lot
            if (entityType == EntityType.FinInfoExt && IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(() =>
                {
                    var step = DataStorageShared.GetPriceStep(IdFI);
                    if (step > 0 && step != _priceStep)
                    {
                        SetPriceStep(step);
                        UpdateLot();
                    }
                }));
            if (entityType != EntityType.AllowedOrderParams && entityType != EntityType.FinInstrument && entityType != EntityType.MarketBoard)
                return;
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(InstrumentChanged));
        }

        #endregion

        #region Allowed parameters

        private bool IsDocumentTypeValid(DocumentType documentType)
        {
            switch (_filter)
            {
                case NewOrderInstrumentFilter.Repo:
                    return documentType == DocumentType.REP;
                case NewOrderInstrumentFilter.StandardPlus:
                    return documentType == DocumentType.TRD || documentType == DocumentType.OCO;
                default:
                    return documentType == DocumentType.TRD;
            }
        }

        /// <summary>
        /// The order types the client may use (AllowOrderStatuses, by order type); all while the
        /// table is empty.
        /// </summary>
        private static bool IsOrderStatusAllowed(OrderType orderType)
        {
            return DataStorageShared.AllowOrderStatuses.Count == 0 || DataStorageShared.AllowOrderStatuses.ContainsKey((int)orderType);
        }

        private static bool IsQuantityTypeAllowed(QuantityType quantityType)
        {
            return quantityType != QuantityType.None;
        }

        /// <summary>
        /// True for quantities in pieces, false for amounts of money.
        /// </summary>
        private static bool IsQuantityType(QuantityType quantityType)
        {
            return quantityType != QuantityType.VAL && quantityType != QuantityType.VDISC;
        }

        /// <summary>
        /// Keeps the instrument's parameters of the chosen board whose pricing fits market or limit
        /// entry.
        /// </summary>
        private void FilterAllowedOrderParamsByMarket()
        {
            _allowedOrderParamsByMarket.Clear();
            foreach (var allowedOrderParam in _allowedOrderParamsFilteredByMarketBoard)
            {
                if (allowedOrderParam.Value.IdMarketBoard == _idMarketBoard &&
                    (allowedOrderParam.Value.IdPriceType == PriceType.Market) == isMarket)
                    _allowedOrderParamsByMarket[allowedOrderParam.Key] = allowedOrderParam.Value;
            }
            FilterAllowedOrderParamsByQuantityType();
        }

        /// <summary>
        /// Keeps the parameters of the chosen price type and offers their lifetimes.
        /// </summary>
        private void FilterAllowedOrderParamsByPriceType()
        {
            var source = _filter == NewOrderInstrumentFilter.StandardPlus ? _allowedOrderParamsByOrderTypePlus : _allowedOrderParamsByQuantityType;
            _allowedOrderParamsByPriceType.Clear();
            foreach (var allowedOrderParam in source)
            {
                if (isMarket || allowedOrderParam.Value.IdPriceType == _priceType)
                    _allowedOrderParamsByPriceType[allowedOrderParam.Key] = allowedOrderParam.Value;
            }

            var lifeTimes = _allowedOrderParamsByPriceType.Values.Select(p => p.IdLifeTime).Distinct().OrderBy(l => l).ToList();
            _filteringLifeTime = true;
            comboBoxLifeTime.Properties.Items.Clear();
            foreach (var item in lifeTimes)
                comboBoxLifeTime.Properties.Items.Add(new ComboBoxItem(item.GetDescriptionAttribute()?.Description ?? item.ToString(), (int)item, item));
            _filteringLifeTime = false;

            LifeTime chosen = lifeTimes.Contains(lifeTime) || lifeTimes.Count == 0 ? lifeTime : lifeTimes[0];
            _filteringLifeTime = true;
            comboBoxLifeTime.SelectedIndex = lifeTimes.IndexOf(chosen);
            _filteringLifeTime = false;
            if (chosen != lifeTime)
                IdLifeTime = chosen;
            else
                FilterAllowedOrderParamsByLifeTime();
        }

        /// <summary>
        /// Keeps the parameters of the chosen lifetime and picks the order type among theirs.
        /// </summary>
        private void FilterAllowedOrderParamsByLifeTime()
        {
            _allowedOrderParamsByLifeTime.Clear();
            _availableOrderTypes.Clear();
            foreach (var allowedOrderParam in _allowedOrderParamsByPriceType)
            {
                if (allowedOrderParam.Value.IdLifeTime != lifeTime)
                    continue;
                _allowedOrderParamsByLifeTime[allowedOrderParam.Key] = allowedOrderParam.Value;
                _availableOrderTypes.Add(allowedOrderParam.Value.IdOrderType);
            }
            ChooseDefaultOrderType();
            FilterButtons(_allowedOrderParamsByLifeTime, isMarket);
        }

        private void comboBoxLifeTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_filteringLifeTime)
                return;
            var item = comboBoxLifeTime.SelectedItem as ComboBoxItem;
            if (item != null)
                IdLifeTime = (LifeTime)item.Tag;
        }

        /// <summary>
        /// The order types of the parameters left (StandardPlus, RPS) in the type list; the chosen
        /// type stays when it is still offered.
        /// </summary>
        private void FillOrderTypesComboBox()
        {
            _allowedPlusOrderTypes.Clear();
            foreach (var allowedOrderParam in _allowedOrderParamsByQuantityType.Values)
            {
                HashSet<OrderType> types;
                if (!_allowedPlusOrderTypes.TryGetValue(allowedOrderParam.IdOrderType, out types))
                    _allowedPlusOrderTypes[allowedOrderParam.IdOrderType] = types = new HashSet<OrderType>();
                types.Add(allowedOrderParam.IdOrderType);
            }

            _filteringOrderTypes = true;
            comboBoxOrderTypeSelect.Properties.Items.Clear();
            OrderTypeItem selected = null;
            foreach (var plusType in _allowedPlusOrderTypes)
            {
                var item = new OrderTypeItem(plusType.Key, plusType.Value);
                comboBoxOrderTypeSelect.Properties.Items.Add(item);
                if (selected == null || plusType.Key == idOrderTypePlus)
                    selected = item;
            }
            comboBoxOrderTypeSelect.EditValue = selected;
            _filteringOrderTypes = false;

            var newType = selected == null ? OrderType.None : selected.IdOrderType;
            if (newType != idOrderTypePlus)
                IdOrderTypePlus = newType;
            else
                FilterByOrderTypePlus(selected == null ? null : selected.AllowedPlusTypes);
        }

        /// <summary>
        /// The price types of the parameters left in the price-type menu (after "Рыночная"); a
        /// price type no longer offered gives way to the first one.
        /// </summary>
        private void FillPriceTypes()
        {
            var source = _filter == NewOrderInstrumentFilter.StandardPlus ? _allowedOrderParamsByOrderTypePlus : _allowedOrderParamsByQuantityType;
            var priceTypes = source.Values.Select(p => p.IdPriceType).Where(p => p != PriceType.Market).Distinct().ToList();
            if (priceTypes.Count > 0 && !priceTypes.Contains(_priceType))
                _priceType = priceTypes[0];

            foreach (var link in popupMenuPriceType.ItemLinks.OfType<BarItemLink>().Where(l => l.Item != bbiMarket).ToList())
                popupMenuPriceType.ItemLinks.Remove(link);
            foreach (var priceType in priceTypes)
            {
                var item = new BarButtonItem(barManager1, priceType.GetDescriptionAttribute()?.Description ?? priceType.ToString()) { Tag = priceType };
                item.ItemClick += (s, e) =>
                {
                    _priceType = (PriceType)e.Item.Tag;
                    isMarket = false;
                    ApplyMarketControls();
                    FilterAllowedOrderParamsByMarket();
                };
                popupMenuPriceType.ItemLinks.Add(item);
            }
        }

        private string GetPriceTypeText(PriceType priceType, PriceTypeForOrderType priceType2)
        {
            if (isMarket || priceType == PriceType.Market)
                return "Рыночная";
            switch (priceType2)
            {
                case PriceTypeForOrderType.Average:
                    return "Средневзвешенная";
                case PriceTypeForOrderType.United:
                    return "Единая";
                default:
                    return "Цена";
            }
        }

        #endregion

        #region Price fields

        /// <summary>
        /// Shows the price type and the distance of the prices from the market after the
        /// instrument or the direction changed.
        /// </summary>
        private void SetPrice()
        {
            lPrice.Text = GetPriceTypeText(_priceType, _priceType2) + ":";
            simpleButtonPriceType.Text = lPrice.Text;
            UpdatePercentage();
            _orderUpdated?.Invoke(this);
        }

        /// <summary>
        /// Undoes DisablePriceLimit: the editor is shown again with the price it kept.
        /// </summary>
        private void EnablePriceLimit()
        {
            ePriceLimit.Properties.TextEditStyle = TextEditStyles.Standard;
            ePriceLimit.Properties.Buttons[0].Enabled = true;
            if (PriceLimitEdit == null)
                PriceLimitEdit = ePriceLimit.Tag is decimal ? ePriceLimit.Tag : 0m;
            simpleButtonPrice.Enabled = true;
        }

        private void EnablePrice2()
        {
            EnableEditor(ePrice2, lPrice2, simpleButtonPrice2, true);
        }

        private void DisablePrice2()
        {
            EnableEditor(ePrice2, lPrice2, simpleButtonPrice2, false);
        }

        private void EnableSlip()
        {
            EnableEditor(eSlip, lSlip, simpleButtonSlip, true);
        }

        private void DisableSlip()
        {
            EnableEditor(eSlip, lSlip, simpleButtonSlip, false);
        }

        /// <summary>
        /// A disabled editor keeps its value in Tag and shows nothing; enabling brings it back.
        /// </summary>
        private static void EnableEditor(ADSpinEdit editor, LabelButton label, DevExpress.XtraEditors.SimpleButton button, bool enable)
        {
            if (enable && editor.Properties.TextEditStyle != TextEditStyles.Standard)
            {
                editor.Properties.TextEditStyle = TextEditStyles.Standard;
                editor.EditValue = editor.Tag is decimal ? editor.Tag : 0m;
            }
            else if (!enable && editor.Properties.TextEditStyle == TextEditStyles.Standard)
            {
                editor.Tag = editor.Value;
                editor.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                editor.EditValue = null;
            }
            editor.Enabled = enable;
            label.Enabled = enable;
            button.Enabled = enable;
        }

        #endregion

        #region Colours

        /// <summary>
        /// The button of the chosen direction is lit in its colour, the other one is dimmed.
        /// </summary>
        private void AssignColors()
        {
            orderBuyButton.Appearance.BackColor = BuySell == OrderDirection.Buy ? BuyColor : InactiveColor;
            orderSellButton.Appearance.BackColor = BuySell == OrderDirection.Sell ? SellColor : InactiveColor;
            orderBuyButton.Appearance.Options.UseBackColor = true;
            orderSellButton.Appearance.Options.UseBackColor = true;
        }

        /// <summary>
        /// Text colours of the direction buttons and the warning frame.
        /// </summary>
        private void SetColors()
        {
            orderBuyButton.Appearance.ForeColor = Color.White;
            orderSellButton.Appearance.ForeColor = Color.White;
            orderBuyButton.Appearance.Options.UseForeColor = true;
            orderSellButton.Appearance.Options.UseForeColor = true;
            labelWarning.ForeColor = Color.LimeGreen;
        }

        #endregion
    }
}
