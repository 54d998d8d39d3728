/*
 * Rebinds a new-order control to whichever instrument is selected and keeps its order options and
 * limit readouts in step with it. On a change, stream subscriptions for best price, extended
 * instrument info and position balance move from the old ids to the new ones, then the price step
 * and lot are reset and the allowed order parameters for the object are rebuilt. Those parameters
 * are narrowed in stages: each stage clears its own dictionary, refills it from the previous
 * stage's dictionary, and passes control on. Limit labels fill asynchronously, and helpers place
 * popups, blink a warning frame and check the withdraw time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using Core;
using Core.Model.ClientMessages;
using Core.Managers;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI
{
    public partial class NewOrderInstrumentSelection : XtraUserControl
    {
        #region Extra вещи и методы

        /// <summary>
        /// The old IdFI and _balanceIdFI must be unsubscribed before they are overwritten, or the
        /// previous instrument's streams stay open. IdFI uses a &gt; 0 check, while _balanceIdFI
        /// uses &gt;= 0 because -1 marks that no balance instrument is tracked.
        /// </summary>
        private void InstrumentChanged()
        {
            if (IdFI > 0)
            {
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.BestCurrentPrice, IdFI);
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.FinInfoExt, IdFI);
            }
            if (_balanceIdFI >= 0)
            {
                SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.PositionBalance, _balanceIdFI);
            }

            IdFI = GetIdFI();
            // Outside the RPS filter, the balance is tracked on the traded instrument itself.
            // Under RPS, or when no instrument id resolved, the id comes from the object's
            // ObjectBalanceIdFIs entry, and it stays -1 if there is no selected object or no
            // entry.
            if (_filter != NewOrderInstrumentFilter.RPS && IdFI != -1)
            {
                _balanceIdFI = IdFI;
            }
            else
            {
                _balanceIdFI = -1;
                if (symbolEdit.SymbolObject != -1)
                {
                    var bifi = DataStorageShared.ObjectBalanceIdFIs[symbolEdit.SymbolObject];
                    if (bifi != null)
                    {
                        _balanceIdFI = bifi.IdFiBalance;
                    }
                }
            }

            if (IdFI > 0)
            {
                // The _idFiChanged callback receives the new id and this control, and runs only
                // when a positive id exists.
                _idFiChanged(IdFI, this);
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.BestCurrentPrice, IdFI);
                // the price step and lot below (GetPriceStep, GetLotSize) come with the instrument's FinInfoExt
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfoExt, IdFI);
            }
            if (_balanceIdFI >= 0)
            {
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.PositionBalance, _balanceIdFI);
            }

            // A zero step is replaced by 0.000001 before it reaches SetPriceStep. An instrument
            // with no known step therefore gets 0.000001.
            var priceStep = DataStorageShared.GetPriceStep(IdFI);
            if (priceStep == 0d)
            {
                priceStep = 0.000001;
            }
            SetPriceStep(priceStep);

            // UpdateLot is async void. Lot and quantity are set before its first await, and the
            // limit requests finish later, so this method continues without waiting for the
            // labels.
            UpdateLot();

            // MISC is shown only on boards that allow a discount. When it is hidden it is also
            // unchecked, so a hidden button does not keep a checked state.
            var isAllowDiscount = DataStorageShared.AllowDiscount(_idMarketBoard);
            if (isAllowDiscount)
            {
                buttonMISC.Visibility = BarItemVisibility.Always;
            }
            else
            {
                buttonMISC.Visibility = BarItemVisibility.Never;
                if (buttonMISC.Checked)
                {
                    buttonMISC.Checked = false;
                }
            }

            ObjectEntity objectEntity = null;
            if (symbolEdit.SymbolObject != -1)
            {
                objectEntity = DataStorageShared.GetObjectsByIdObject(symbolEdit.SymbolObject);
            }
            // The group is computed even when objectEntity is null, in which case GetObjectGroup
            // receives null.
            _objectGroup = DataStorageShared.GetObjectGroup(objectEntity);

            // With no object, the early return skips the rebuild below. The filtered dictionaries
            // and IsQuantity therefore keep their previous contents.
            if (objectEntity == null)
            {
                symbolEdit.ToolTip = "Нет доступных инструментов";
                symbolEdit.ToolTipTitle = null;
                labelObject.Visible = false;
                return;
            }
            else
            {
                labelObject.Text = objectEntity.NameObject;
                labelObject.Visible = true;
                symbolEdit.ToolTip = objectEntity.DescObject;
                symbolEdit.ToolTipTitle = objectEntity.NameObject;
            }

            // AllowedOrderParamsEx is indexed by object group, then by a key passed with IdObject
            // to GetIdFI, then by document type, then by parameter id. An entry is kept only if
            // the object resolves to a positive id for that key, its document type passes
            // IsDocumentTypeValid, and its order and quantity types pass their checks. Entries are
            // keyed by parameter id, so a repeated id overwrites the earlier one.
            _allowedOrderParamsFilteredByMarketBoard.Clear();
            var objectAllowedOrderParams = DataStorageShared.AllowedOrderParamsEx[_objectGroup];
            bool isAnyQuantityType = false;
            bool isAnyValueType = false;

            if (objectAllowedOrderParams != null)
            {
                foreach (var objectAllowedOrderParam in objectAllowedOrderParams)
                {
                    if (DataStorageShared.GetIdFI(objectEntity.IdObject, objectAllowedOrderParam.Key) > 0)
                    {
                        foreach (var documentTypeAllowedOrderParam in objectAllowedOrderParam.Value)
                        {
                            if (IsDocumentTypeValid(documentTypeAllowedOrderParam.Key))
                            {
                                foreach (var allowedOrderParam in documentTypeAllowedOrderParam.Value)
                                {
                                    if (IsOrderStatusAllowed(allowedOrderParam.Value.IdOrderType) && IsQuantityTypeAllowed(allowedOrderParam.Value.IdQuantityType))
                                    {
                                        _allowedOrderParamsFilteredByMarketBoard[allowedOrderParam.Key] = allowedOrderParam.Value;

                                        // Each kept entry records whether at least one
                                        // quantity-type and at least one value-type parameter
                                        // exist.
                                        if (IsQuantityType(allowedOrderParam.Value.IdQuantityType))
                                            isAnyQuantityType = true;
                                        else
                                        {
                                            isAnyValueType = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Quantity mode wins whenever any quantity-type entry exists. Value mode is used only
            // when value types exist alone, and if neither kind exists IsQuantity keeps its old
            // value. For example, with both kinds present IsQuantity becomes true and the toggle
            // below is enabled.
            if (isAnyQuantityType)
            {
                IsQuantity = true;
            }
            else if (isAnyValueType)
            {
                IsQuantity = false;
            }

            // The non-short-circuit & gives the same result as && here. The switch between
            // quantity and value input is enabled only when both kinds are allowed.
            lQuantity.ButtonEnabled = isAnyQuantityType & isAnyValueType;

            FilterAllowedOrderParamsByMarket();
        }

        /// <summary>
        /// Keeps the entries from _allowedOrderParamsByMarket whose quantity-or-value kind matches
        /// IsQuantity. StandardPlus and RPS then go straight to FillOrderTypesComboBox, and every
        /// other filter goes through FilterAllowedOrderParamsByPriceType.
        /// </summary>
        private void FilterAllowedOrderParamsByQuantityType()
        {
            _allowedOrderParamsByQuantityType.Clear();
            foreach (var allowedOrderParam in _allowedOrderParamsByMarket)
            {
                if (IsQuantityType(allowedOrderParam.Value.IdQuantityType) == IsQuantity)
                {
                    _allowedOrderParamsByQuantityType[allowedOrderParam.Key] = allowedOrderParam.Value;
                }
            }

            switch (_filter)
            {
                default:
                    {
                        FilterAllowedOrderParamsByPriceType();
                    }
                    break;
                case NewOrderInstrumentFilter.StandardPlus:
                case NewOrderInstrumentFilter.RPS:
                    FillOrderTypesComboBox();
                    break;
            }
        }

        /// <summary>
        /// Reads the lot for the current IdFI, makes it the spin increment, and rounds the current
        /// quantity to it with ADUtils.Round. If rounding yields zero, the quantity becomes one
        /// lot, so the field is not left at zero by this step.
        /// </summary>
        private async void UpdateLot()
        {
            var newLot = DataStorageShared.GetLotSize(IdFI);
            Lot = newLot;
            eQuantity.Properties.Increment = Lot;
            var quantity = SELRABEX.Common.Helpers.ADUtils.Round(eQuantity.Value, Lot);
            if (quantity == decimal.Zero)
            {
                quantity = Lot;
            }
            eQuantity.Value = quantity;
            // The limit requests run last because they read Lot, which must already hold the new
            // instrument's value.
            await SetupLimitsInfo();
        }

        /// <summary>
        /// The cash and limit requests run one after the other, both with percent 1.0 and silent
        /// set. For the limit label, silent means a missing market, instrument or portfolio section
        /// yields 0 without a message. In the SELT branch a missing instrument info still posts an
        /// error, and a missing currency position sets the quantity field to 0.
        /// </summary>
        private async System.Threading.Tasks.Task SetupLimitsInfo()
        {
            var quantityOnCash = await GetQuantityOnCash(1.0, true);
            labelCashLimits.Text = string.Format("Cash: {0}", quantityOnCash);

            var quantityOnLimit = await GetQuantityOnLimit(1.0, true);  // Отправка запроса

            labelLimits.Text = string.Format(" Lim: {0}", quantityOnLimit);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets ObservedIdFi, and SpinEdit to ePriceLimit, then opens a price popup just below the
        /// button. Under RPS, the observed id becomes the object's balance instrument rather than
        /// IdFI, as the inline note says.
        /// </summary>
        private void simpleButtonPrice_Click(object sender, EventArgs e)
        {
            ObservedIdFi = IdFI;
            if (_filter == NewOrderInstrumentFilter.RPS && symbolEdit.SymbolObject != -1)
            { // если выбираем "Цена БА Выбранного инструмента", то берем цену инструмента БА, а не из IdFI
                var bifi = DataStorageShared.ObjectBalanceIdFIs[symbolEdit.SymbolObject];
                if (bifi != null)
                {
                    ObservedIdFi = bifi.IdFiBalance;
                }
            }

            // The button's bottom-left corner is given in parent coordinates, so it is converted
            // through the parent to screen coordinates for the popup.
            var point = new Point(simpleButtonPrice.Bounds.Left, simpleButtonPrice.Bounds.Bottom);
            point = simpleButtonPrice.Parent.PointToScreen(point);

            // Only StandardPlus combined with one of the listed market, stop or spread types uses
            // the buy or sell stop-price menus. Every other case shows popupMenuPrice. If BuySell
            // is neither Buy nor Sell, no popup opens.
            bool needWarning = true;
            if (_filter == NewOrderInstrumentFilter.StandardPlus)
            {
                switch (idOrderTypePlus)
                {
                    case OrderType.ByMarket:
                    case OrderType.ByMarketRemain: 
                    case OrderType.Friendly:
                    case OrderType.Stop:
                    case OrderType.StopLimit:
                    case OrderType.StopLimitBestPrice:
                    case OrderType.MarketSpread:           
                        needWarning = false;
                        break;
                }
            }
            SpinEdit = ePriceLimit;
            if (needWarning)
            {
                popupMenuPrice.ShowPopup(point);
            }
            else
            {
                switch (BuySell)
                {
                    case OrderDirection.Buy:
                        popupMenuAssignStopPriceBuy.ShowPopup(point);
                        break;

                    case OrderDirection.Sell:
                        popupMenuAssignStopPriceSell.ShowPopup(point);
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the price-type menu under the lPrice label, using the same parent-to-screen
        /// conversion as the price button.
        /// </summary>
        private void lPrice_ButtonClicked(object sender, EventArgs e)
        {
            var point = new Point(lPrice.Bounds.Left, lPrice.Bounds.Bottom);
            point = lPrice.Parent.PointToScreen(point);
            popupMenuPriceType.ShowPopup(point);
        }
        #endregion

        private void bbiMarket_ItemClick(object sender, ItemClickEventArgs e)
        {
            IsMarket = true;
        }

        /// <summary>
        /// Market mode picks Market. Otherwise _priceType2 picks Average or UnitedLimit, and any
        /// other price type leaves Limit. If that type is not in _availableOrderTypes, the result
        /// is None, except that StandardPlus and RPS fall back to IdOrderTypePlus when it is
        /// available. For example, a Standard filter with Average unavailable ends with None.
        /// </summary>
        private void ChooseDefaultOrderType()
        {
            var finalOrderType = OrderType.Limit;

            if (isMarket)
            {
                finalOrderType = OrderType.Market;
            }
            else
            {
                switch (_priceType2)
                {
                    case PriceTypeForOrderType.Average:
                        finalOrderType = OrderType.Average;
                        break;

                    case PriceTypeForOrderType.United:
                        finalOrderType = OrderType.UnitedLimit;
                        break;
                }
            }

            if (!_availableOrderTypes.Contains(finalOrderType))
            {
                finalOrderType = OrderType.None;
                switch (_filter)
                {
                    case NewOrderInstrumentFilter.StandardPlus:
                    case NewOrderInstrumentFilter.RPS:
                        if (_availableOrderTypes.Contains(IdOrderTypePlus))
                        {
                            finalOrderType = IdOrderTypePlus;
                        }
                        break;
                }
            }

            FinalOrderType = finalOrderType;
        }

        /// <summary>
        /// The four option buttons are hidden first and shown again only for quantity types found
        /// among the entries in _allowedOrderParamsByLifeTime whose order type equals
        /// _finalOrderType. OTO, ICE and XN never appear under the Standard filter, while AON
        /// appears under any filter. The same loop collects _allowedQuantityTypes.
        /// </summary>
        private void FilterAllowedOrderParamsByOrderType()
        {
            buttonOTO.Visibility = BarItemVisibility.Never;
            buttonAON.Visibility = BarItemVisibility.Never;
            buttonICE.Visibility = BarItemVisibility.Never;
            buttonXN.Visibility = BarItemVisibility.Never;

            _allowedOrderParamsByOrderType.Clear();
            _allowedQuantityTypes.Clear();

            foreach (var allowedOrderParam in _allowedOrderParamsByLifeTime)
            {
                if (allowedOrderParam.Value.IdOrderType == _finalOrderType)
                {
                    _allowedOrderParamsByOrderType[allowedOrderParam.Key] = allowedOrderParam.Value;

                    _allowedQuantityTypes.Add(allowedOrderParam.Value.IdQuantityType);

                    switch (allowedOrderParam.Value.IdQuantityType)
                    {
                        case QuantityType.OTO:
                            if (_filter != NewOrderInstrumentFilter.Standard)
                            {
                                buttonOTO.Visibility = BarItemVisibility.Always;
                            }
                            break;

                        case QuantityType.AON:
                            buttonAON.Visibility = BarItemVisibility.Always;
                            break;

                        case QuantityType.HiddenQuantity:
                            if (_filter != NewOrderInstrumentFilter.Standard)
                            {
                                buttonICE.Visibility = BarItemVisibility.Always;
                            }
                        break;

                        case QuantityType.HiddenQuantityNew:
                            if (_filter != NewOrderInstrumentFilter.Standard)
                            {
                                buttonXN.Visibility = BarItemVisibility.Always;
                            }
                            break;
                    }
                }
            }

            // The price-type caption with a trailing colon goes on lPrice and is copied unchanged
            // to simpleButtonPriceType.
            string priceTypeText = GetPriceTypeText(_priceType, _priceType2);

            lPrice.Text = priceTypeText + ":";
            simpleButtonPriceType.Text = lPrice.Text;

            // If the current quantity type is no longer allowed, ChooseDefaultQuantityType assigns
            // a new one and this method returns without calling
            // FilterAllowedOrderParamsByFinalQuantityType itself.
            if (!_allowedQuantityTypes.Contains(finalQuantityType))
            {
                ChooseDefaultQuantityType();
                return;
            }

            FilterAllowedOrderParamsByFinalQuantityType();
        }

        /// <summary>
        /// The default is Standard in quantity mode and Volume in value mode. If that is not
        /// allowed, Normal is assigned without checking whether Normal is in _allowedQuantityTypes.
        /// </summary>
        private void ChooseDefaultQuantityType()
        {
            QuantityType finalQuantityType = IsQuantity ? QuantityType.Standard : QuantityType.Volume;

            if (!_allowedQuantityTypes.Contains(finalQuantityType))
            {
                finalQuantityType = QuantityType.Normal;
            }

            FinalQuantityType = finalQuantityType;
        }

        /// <summary>
        /// _assignQuantityCheck is true only while the four Checked states are synced to
        /// finalQuantityType. At most one of them ends checked, since each compares against a
        /// different type.
        /// </summary>
        private void FilterAllowedOrderParamsByFinalQuantityType()
        {
            _assignQuantityCheck = true;
            
            buttonOTO.Checked = finalQuantityType == QuantityType.OTO;
            buttonAON.Checked = finalQuantityType == QuantityType.AON;

            buttonICE.Checked = finalQuantityType == QuantityType.HiddenQuantity;
            buttonXN.Checked = finalQuantityType == QuantityType.HiddenQuantityNew;

            _assignQuantityCheck = false;

            // The last stage keeps entries whose quantity type equals finalQuantityType exactly,
            // then raises _orderUpdated if anyone is attached.
            _allowedOrderParamsByQuantityTypeFinal.Clear();
            foreach (var allowedOrderParam in
                _allowedOrderParamsByOrderType.Where(item => (
                        item.Value.IdQuantityType == finalQuantityType
                    )))
            {
                _allowedOrderParamsByQuantityTypeFinal[allowedOrderParam.Key] = allowedOrderParam.Value;
            }

            if (_orderUpdated != null)
            {
                _orderUpdated(this);
            }
        }

        /// <summary>
        /// Places a form beside the parent form on whichever side has more room on the current
        /// screen, centred vertically. For a screen spanning 0–1920 and a parent spanning
        /// 1200–1700, the left gap of 1200 beats the right gap of 220, so X = 1200 − form.Width. A
        /// parent at Y 100 with height 600 and a 200-high form gives Y = 100 + 200 = 300. The
        /// result is not clamped to the screen.
        /// </summary>
        Point FindPoint(XtraForm form)
        {
            var frmRect = ParentForm.Bounds;

            Screen currentScreen = Screen.FromControl(this);

            bool isInFullRightScreen = frmRect.Left - currentScreen.Bounds.Left > currentScreen.Bounds.Right - frmRect.Right;

            Point res = new Point();

            if (isInFullRightScreen)
            {
                res.X = frmRect.Left - form.Width;
            }
            else
            {
                res.X = frmRect.Right;
            }

            res.Y = frmRect.Y + (frmRect.Height - form.Height) / 2;

            return res;
        }

        // метод подствтечивающий наименование(зеленая рамка) в случае появления сообщения об ошибки
        private void HilightLabel(Control parentControl)
        {
            // Nothing happens unless _useHightLights is set.
            if (!_useHightLights)
            {
                return;
            }

            // labelWarning moves into the target's parent and is sized 2 pixels larger on every
            // side, so it frames the target control.
            labelWarning.Parent = parentControl.Parent;
            labelWarning.Bounds = new Rectangle(parentControl.Left - 2, parentControl.Top - 2,
                                                parentControl.Width + 4, parentControl.Height + 4);

            // The frame blinks on a background task for three cycles of 400 ms visible and 300 ms
            // hidden, about 2.1 s in all. Visibility changes go through MainForm.ExecWithInvoke,
            // and each cycle checks Closing so the loop stops while the main form shuts down.
            // Exceptions are logged and the loop goes on. A second call while blinking starts
            // another task driving the same label.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    if (MainForm.Instance.Closing)
                    {
                        return;
                    }
                    try
                    {
                        MainForm.ExecWithInvoke(() => { labelWarning.Visible = true; });
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError("HilightLabel.1", ex, "error");
                    }
                    System.Threading.Thread.Sleep(400);
                    if (MainForm.Instance.Closing)
                    {
                        return;
                    }
                    try
                    {
                        MainForm.ExecWithInvoke(() => { labelWarning.Visible = false; });
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError("HilightLabel.2", ex, "error");
                    }
                    System.Threading.Thread.Sleep(300);
                }
            });
        }

        /// <summary>
        /// DoToOrder opens nothing. DoToday, DoRevoked and TillSession hide the time editor and use
        /// an 85-pixel popup, while UntilDate and IfMarket show it at 112 pixels. Any other
        /// lifetime only refreshes the order's withdraw time and closes an open popup. IfMarket
        /// gets its own title text.
        /// </summary>
        private void EnterTimePopup()
        {
            switch (IdLifeTime)
            {
                case LifeTime.DoToOrder:
                    return;

                case LifeTime.IfMarket:
                    lWithDrawToolTip.Text = "Исполнить по рынку, если…";
                    break;
                default:
                    lWithDrawToolTip.Text = "Исполнять до…";
                    break;
            }
            var now = ConnectionManager.Instance.GetServerTime();
            switch (IdLifeTime)
            {
                case LifeTime.DoToday:
                case LifeTime.DoRevoked:
                case LifeTime.TillSession:
                    {
                        lTime.Visible = false;
                        timeEdit.Visible = false;
                        popupControlContainer.Height = 85;
                    }
                    break;
                case LifeTime.UntilDate:
                case LifeTime.IfMarket:
                    lTime.Visible = true;
                    timeEdit.Visible = true;
                    popupControlContainer.Height = 112;
                    break;
                default:
                    _newOrder.UpdateWithdrawTime();
                    if (popupControlContainer.Visible)
                    {
                        popupControlContainer.HidePopup();
                    }
                    return;
            }

            // The withdraw time is adjusted against server time before the date and time editors
            // are loaded, so they show the adjusted value.
            CheckWithDrawTime(now);

            timeEdit.Time = _newOrder.WithDrawTime;
            dateEdit.DateTime = _newOrder.WithDrawTime;
            var point = new Point(comboBoxLifeTime.Left, comboBoxLifeTime.Bottom);
            point = comboBoxLifeTime.Parent.PointToScreen(point);
            popupControlContainer.ShowPopup(point);
        }

        /// <summary>
        /// Acts only when the given time is non-zero and the withdraw time is earlier than it. The
        /// date editor's minimum is then raised to that time. IfMarket and UntilDate move the
        /// withdraw time to 23:59 of that day (date plus one day minus one minute), and other
        /// lifetimes move it to 00:00 of that day. _orderUpdated fires in every case.
        /// </summary>
        private void CheckWithDrawTime(DateTime time)
        {
            if (time.Ticks > 0 && _newOrder.WithDrawTime < time)
            {
                dateEdit.Properties.MinValue = time;
                switch (IdLifeTime)
                {
                    case LifeTime.IfMarket:
                    case LifeTime.UntilDate:
                        time = time.Date.AddDays(1).AddMinutes(-1);
                        break;
                    default:
                        time = time.Date;
                        break;
                }
                _newOrder.WithDrawTime = time;
            }


            if (_orderUpdated != null)
            {
                _orderUpdated(this);
            }
        }

        /// <summary>
        /// A null set empties the dictionary. Otherwise it keeps entries from
        /// _allowedOrderParamsFilteredByMarketBoard that are on the current _idMarketBoard and
        /// whose order type is in the set. The price types, the price-type filter and the market
        /// controls are refreshed even when nothing is kept.
        /// </summary>
        private void FilterByOrderTypePlus(HashSet<OrderType> allowedTypes)
        {
            _allowedOrderParamsByOrderTypePlus.Clear();
            if (allowedTypes != null)
            {
                foreach (KeyValuePair<int, AllowedOrderParamEntity> kvp in _allowedOrderParamsFilteredByMarketBoard)
                {
                    if (kvp.Value.IdMarketBoard == _idMarketBoard && allowedTypes.Contains(kvp.Value.IdOrderType))
                    {
                        _allowedOrderParamsByOrderTypePlus[kvp.Key] = kvp.Value;
                    }
                }
            }
            FillPriceTypes();
            FilterAllowedOrderParamsByPriceType();
            ApplyMarketControls();
        }

        /// <summary>
        /// A null EditValue is looked up as an empty key, and a missing entry in the Primary index
        /// gives -1.
        /// </summary>
        private int GetIdSubAccount()
        {
            var subAcc = MainForm.Instance.SubAccountRazdelsIdx.Primary[(lookUpEditSubAccount.EditValue ?? "").ToString()];
            return subAcc == null ? -1 : subAcc.IdSubAccount;
        }

        /// <summary>
        /// Checks run in this order: market chosen, market found, instrument chosen, instrument
        /// found, and a portfolio section matching the sub-account and the board's RCode. Any
        /// failure returns null and posts an error unless silent is set. A zero PriceLimit also
        /// returns null, but never posts a message. When several sections match, the first is used.
        /// </summary>
        private LimitRequestParameters CreateLimitRequestParameters(bool silent)
        {
            string selectedSubAccountCodeOrigin = SelectedSubAccountCodeOrigin;  


            if ((int)marketEdit.MarketBoard == -1)
            {
                if (!silent)
                {
                    Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Не указан рынок") { ClientMessageFlags = ClientMessageFlags.ShowIfFormIsOpened }, null);
                }
                return null;
            }

            var marketBoardEntity = DataStorageShared.MarketBoards[marketEdit.MarketBoard];

            if (marketBoardEntity == null)
            {
                if (!silent)
                {
                    Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Не найден рынок в справочнике") { ClientMessageFlags = ClientMessageFlags.ShowIfFormIsOpened }, null);
                }
                return null;
            }

            if (symbolEdit.SymbolObject == -1)
            {
                if (!silent)
                {
                    Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Не выборан инструмент") { ClientMessageFlags = ClientMessageFlags.ShowIfFormIsOpened }, null);
                }
                return null;
            }

            var objectEntity = DataStorageShared.GetObjectsByIdObject(symbolEdit.SymbolObject);

            if (objectEntity == null)
            {
                if (!silent)
                {
                    Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Не найден инструмент в справочнике") { ClientMessageFlags = ClientMessageFlags.ShowIfFormIsOpened }, null);
                }
                return null;
            }

            int idSubAccount = GetIdSubAccount();
            var razdels = DataStorageShared.SubAccountRazdels.Values.Where(sar => sar.IdSubAccount == idSubAccount && sar.RCode == marketBoardEntity.RCode);

            var razdel = razdels.FirstOrDefault();

            if (razdel == null)
            {
                if (!silent)
                {
                    Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Невозможно отправить запрос лимитов по Портфелю " + selectedSubAccountCodeOrigin) { ClientMessageFlags = ClientMessageFlags.ShowIfFormIsOpened }, null);
                }
                return null;
            }

            if (PriceLimit == 0)
            {
                return null;
            }

            return new LimitRequestParameters
            {
                BuySell = BuySell,
                IdAccount = razdel.IdAccount,
                IdRazdel = razdel.IdRazdel,
                IdMarketBoard = marketBoardEntity.IdMarketBoard,
                IdObject = objectEntity.IdObject,
                Price = (double)PriceLimit,
                IdRazdelGroup = razdel.IdRazdelGroup,
                IdRazdelType = razdel.IdRazdelType,
                IdSubAccount = idSubAccount
            };
        }



        /// <summary>
        /// Returns 0 when no request parameters can be built. Outside the SELT group it runs a
        /// trade-limit request and floors the cached quantity times percent to whole lots. For
        /// example, 1050 × 0.5 / 100 = 5.25 truncates to 5, giving 500 for a lot of 100. A missing
        /// cached response gives 0.
        /// </summary>
        private async System.Threading.Tasks.Task<decimal> GetQuantityOnLimit(double percent, bool silent = false)
        {
            var parameters = CreateLimitRequestParameters(silent);
            if (parameters == null)
            {
                return 0;
            }

            if (parameters.IdRazdelGroup != RazdelGroupType.SELT)
            {
                if (PriceLimit == decimal.Zero)
                {
                    return 0;
                }
                await ExecuteTradeLimitRequest(percent, silent);
                if (_cachedTradeLimitResponseEntity != null)
                {
                    return (decimal)((int)((_cachedTradeLimitResponseEntity.Quantity * percent) / Lot) * Lot);
                }

                return 0;
            }
            // In the SELT group, a section that is not a trading place is replaced by the
            // sub-account's TradingPlace section when one exists. The currency position below is
            // then matched on parameters.SubAccountRazdel.IdRazdel.
            if (parameters.IdRazdelType != RazdelType.TradingPlace)  // если это не торговый счет
            {
                SubAccountRazdelEntity srazdel = DataStorageShared.SubAccountRazdels.Values.FirstOrDefault(r => r.IdRazdelType == RazdelType.TradingPlace && r.IdSubAccount == parameters.IdSubAccount);
                if (srazdel != null)
                {
                    parameters.SubAccountRazdel = srazdel;
                }
            }

            ClientSubAccPositionEntity cspos = Core.Managers.PositionManager.Instance.GetCurrencyPositions().FirstOrDefault(p => parameters.SubAccountRazdel.IdRazdel == p.IdRazdel);
            // With no matching currency position, the quantity field is set to 0 as well as
            // returning 0.
            if (cspos == null)
            {
                eQuantity.Value = 0;
                return 0;
            }

            // The margin requirement is subtracted only when the section is SELT and a GT
            // sub-account entry exists for the position. Otherwise it stays 0.
            double mrFortsMoney = 0;
            ClientGTSubAccountEntity gtSubAcc;
            if (parameters.SubAccountRazdel.IdRazdelGroup == RazdelGroupType.SELT)
            {
                if (DataStorageShared.ClientGTSubAccount.TryGetValue((DataStorageShared.ClientGTKey)cspos, out gtSubAcc))
                {
                    mrFortsMoney = gtSubAcc.MarginRequirement;
                }
            }

            // Missing instrument info posts an error even in silent mode and zeroes the quantity
            // field.
            FinInfoExtEntity objFiInfo = DataStorageShared.FinInfoExt[IdFI];
            if (objFiInfo == null)
            {
                Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Error, "Отсутствует информация по инструменту") { ClientMessageFlags = ClientMessageFlags.ShowIfFormIsOpened }, null);
                eQuantity.Value = 0;
                return 0;
            }

            double gt = this.BuySell == OrderDirection.Buy ? objFiInfo.GtBuy : objFiInfo.GtSell;


            // The quantity is (TorgPos − margin) × percent / (gt × Lot), truncated toward zero and
            // multiplied by Lot. For example, TorgPos 100000, margin 20000, percent 1, gt 2000 and
            // Lot 10 give 80000 / 20000 = 4, so 40.
            int quantity = (int)((((cspos.GetPosition(null).TorgPos) - mrFortsMoney) * percent) / (gt * Lot)) * Lot;

            return quantity;
        }
    }
}
