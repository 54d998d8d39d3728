/*
 * Event handlers for the order-entry widget: toolbar toggles for stop, AON, ICE, Exec Now, OCO/OTO
 * and miscellaneous instructions, edits of price, quantity and slip, and popups for withdraw and
 * activation times. Toggles that open a dialog set FinalOrderType or FinalQuantityType when it is
 * confirmed. When it is cancelled they uncheck the button while a guard flag
 * (_assignFinalOrderType or _assignQuantityCheck) is raised, so the handler ignores that
 * programmatic change. Most edits end with UpdatePercentage and the _orderUpdated callback. The
 * price and slip menu handlers use ObservedIdFi and SpinEdit, which are set by the button click
 * that opened the menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Enums;
using Core.Helpers;
using Core.Services;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using Control = System.Windows.Forms.Control;
using MetricaEnums = Core.Enums.MetricaEnums;

namespace GUI
{
    /// <summary>
    /// Виджет выбора инструмента в заявке.
    /// </summary>
    public partial class NewOrderInstrumentSelection : XtraUserControl
    {
        #region Обработчики событий
        #region Обработчики событий панели сторп-заявкок

        /// <summary>
        /// Обработчики событий панели сторп-заявок.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonLimitIfTouch_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Ignores the change while this handler is itself unchecking the item after a
            // cancelled dialog, so ChooseDefaultOrderType is not run as a side effect.
            if (_assignFinalOrderType) return;

            var item = (DevExpress.XtraBars.BarCheckItem)e.Item;
            if (item.Checked)
            {
                // The stop-instructions dialog is created once and reused, so values entered
                // earlier stay in it between openings.
                if (_popupStopInstuctions == null)
                {
                    _popupStopInstuctions = new NewOrderStopInstructions(this);
                }
                _popupStopInstuctions.Location = FindPoint(_popupStopInstuctions);
                
                // The dialog gets the current symbol and market board before it is shown, so its
                // fields match the instrument selected in this widget.
                _popupStopInstuctions.symbolEdit.CopySymbol(symbolEdit);

                _popupStopInstuctions.ObjectChanged();

                _popupStopInstuctions.marketEdit.MarketBoard = marketEdit.MarketBoard;

                // On cancel the item is unchecked under the guard flag, and the order type is left
                // as it was.
                if (_popupStopInstuctions.ShowDialog(this) != DialogResult.OK)
                {
                    _assignFinalOrderType = true;
                    item.Checked = false;
                    _assignFinalOrderType = false;

                    return;
                }
                // A confirmed stop dialog produces StopMarket when isMarket is set, otherwise
                // StopLimit.
                if (isMarket)
                {
                    FinalOrderType = OrderType.StopMarket;
                    return;
                }
                FinalOrderType = OrderType.StopLimit;
            }
            else ChooseDefaultOrderType();
        }

        #endregion
        #region Обработчики событий панели АОН

        /// <summary>
        /// Обработчики событий панели АОН.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAON_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Set while another handler changes quantity-type buttons in code; the change is then
            // ignored.
            if (_assignQuantityCheck) return;

            if (buttonAON.Checked) FinalQuantityType = QuantityType.AON;
            else ChooseDefaultQuantityType();
        }

        #endregion
        #region Обработчики событий панели ICE

        /// <summary>
        /// Обработчики событий панели ICE.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonICE_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_assignQuantityCheck) return;

            // Checking opens the iceberg dialog; unchecking falls back to the default quantity
            // type.
            if(buttonICE.Checked)
            {
                if (_popupIceInstructions == null)
                {
                    _popupIceInstructions = new NewOrderIceInstuctions(this);
                }
                _popupIceInstructions.eQuantity.Properties.Increment = eQuantity.Properties.Increment;
                _popupIceInstructions.eQuantity.Properties.MinValue = 1;
                // The visible part may be between 1 and the larger of the quantity increment and
                // the order quantity. For example, increment 10 and quantity 35 give a maximum of
                // 35, and quantity 0 gives 10.
                _popupIceInstructions.eQuantity.Properties.MaxValue = (decimal)Math.Max((double)eQuantity.Properties.Increment, (double)eQuantity.Value);

                _popupIceInstructions.Location = FindPoint(_popupIceInstructions);
                // Cancelling unchecks ICE under the guard flag, so this handler does not run
                // ChooseDefaultQuantityType.
                if (_popupIceInstructions.ShowDialog(this) != DialogResult.OK)
                {
                    _assignQuantityCheck = true;
                    buttonICE.Checked = false;
                    _assignQuantityCheck = false;

                    return;
                }
                FinalQuantityType = QuantityType.AONIce;
            }
            else ChooseDefaultQuantityType();            
        }

        #endregion
        #region Обработчики событий панели Exec Now

        /// <summary>
        /// Обработчики событий панели Exec Now.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonXN_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_assignQuantityCheck) return;

            if (buttonXN.Checked)
            {
                // Exec Now reuses the same dialog instance as ICE, with the same limits, but
                // produces AONExecNow.
                if (_popupIceInstructions == null)
                {
                    _popupIceInstructions = new NewOrderIceInstuctions(this);
                }
                _popupIceInstructions.eQuantity.Properties.Increment = eQuantity.Properties.Increment;
                _popupIceInstructions.eQuantity.Properties.MinValue = 1;
                _popupIceInstructions.eQuantity.Properties.MaxValue = (decimal)Math.Max((double)eQuantity.Properties.Increment, (double)eQuantity.Value);

                _popupIceInstructions.Location = FindPoint(_popupIceInstructions);
                if (_popupIceInstructions.ShowDialog(this) != DialogResult.OK)
                {
                    _assignQuantityCheck = true;
                    buttonXN.Checked = false;
                    _assignQuantityCheck = false;
                    return;
                }
                FinalQuantityType = QuantityType.AONExecNow;
            }
            else ChooseDefaultQuantityType();
        }

        #endregion
        #region Обработчики событий панели количества

        /// <summary>
        /// Обработчики событий панели количества.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void eQuantity_EditValueChanged(object sender, EventArgs e)
        {
            // Percentage displays are recalculated before listeners are told that the order
            // changed.
            UpdatePercentage();
            _orderUpdated?.Invoke(this);
        }

        #endregion
        #region Обработчики событий панели цены

        /// <summary>
        /// Обработчики событий панели цены.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ePriceLimit_EditValueChanged(object sender, EventArgs e)
        {
            UpdatePercentage();
            _orderUpdated?.Invoke(this);

            // Limits are refreshed after the notification; because the handler is async void, any
            // exception from SetupLimitsInfo surfaces on the UI thread.
            await SetupLimitsInfo();
        }

        #endregion
        #region Обработчики событий панели объявления сделки

        /// <summary>
        /// Обработчики событий панели объявления сделки.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxLifeTime_Closed(object sender, ClosedEventArgs e)
        {
            // Picking a lifetime may need a withdraw time, so the time popup is offered as soon as
            // the list closes.
            EnterTimePopup();
        }

        #endregion
        #region Обработчики событий панели объявления сделки, время снятия

        /// <summary>
        /// Обработчики событий панели объявления сделки, время снятия.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void withdrawTimeOk_Click(object sender, EventArgs e)
        {
            // Hiding the popup raises popupControlContainer_CloseUp, which stores the chosen
            // withdraw time.
            popupControlContainer.HidePopup();
        }
        #endregion
        #region Обработчики событий панели объявления сделки, время активации

        /// <summary>
        /// Обработчики событий панели объявления сделки, время активации.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void activationTimeOk_Click(object sender, EventArgs e)
        {
            popupActivationTime.HidePopup();
            CheckButtonActivationTimeToggle();
            // The date is taken from the date editor and the hours, minutes and seconds from the
            // time editor; milliseconds are dropped.
            _newOrder.ActivationTime = new DateTime(dateEditActivation.DateTime.Year, dateEditActivation.DateTime.Month, dateEditActivation.DateTime.Day, timeEditActivation.Time.Hour, timeEditActivation.Time.Minute, timeEditActivation.Time.Second);
            _orderUpdated.Invoke(this);
        }

        private void checkButtonActivationTime_CheckedChanged(object sender, EventArgs e)
        {
            CheckButtonActivationTimeToggle();
        }

        #endregion
        private void popupControlContainer_CloseUp(object sender, EventArgs e)
        {
            // The withdraw time joins the calendar date of dateEdit with the time of day of
            // timeEdit.
            var time = new DateTime(dateEdit.DateTime.Year,
                                    dateEdit.DateTime.Month,
                                    dateEdit.DateTime.Day,
                                    timeEdit.Time.Hour,
                                    timeEdit.Time.Minute,
                                    timeEdit.Time.Second);

            // For the evening-session current-day lifetime only the date is kept, so the time
            // becomes midnight.
            if (_newOrder.IdLifeTime == LifeTime.ТекущийДеньВечернейСессии)
            {
                time = new DateTime(dateEdit.DateTime.Year,
                                    dateEdit.DateTime.Month,
                                    dateEdit.DateTime.Day);
            }
            _newOrder.WithDrawTime = time;
            // The stored time is checked against the server clock, not the local one.
            CheckWithDrawTime(ConnectionManager.Instance.GetServerTime());
            
        }
        
        #region Обработчики событий панели тип заявки

        /// <summary>
        /// Обработчики событий панели тип заявки.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxOrderTypeSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no filter set, this handler changes neither the button captions nor the order
            // type.
            if (_filter == NewOrderInstrumentFilter.None) return;

            if (comboBoxOrderTypeSelect.EditValue == null)
            {
                // Without a selected item the buttons show only the direction; otherwise the order
                // type is added on a second line, for example "Купить" followed by a newline and
                // the type.
                orderBuyButton.Text = "Купить";
                orderSellButton.Text = "Продать";
            }
            else
            {
                var ci = (OrderTypeItem)comboBoxOrderTypeSelect.EditValue;

                orderBuyButton.Text = "Купить\n" + ci.IdOrderType;
                orderSellButton.Text = "Продать\n" + ci.IdOrderType;
            }

            // While the order-type list is being filtered, only the captions follow the combo box
            // and IdOrderTypePlus is left unchanged.
            if (_filteringOrderTypes) return;
            if (comboBoxOrderTypeSelect.EditValue == null)
                IdOrderTypePlus = OrderType.UnKnown;
            else
            {
                var idOrderType = (OrderTypeItem)comboBoxOrderTypeSelect.EditValue;
                IdOrderTypePlus = idOrderType.IdOrderType;
            }
        }
        #endregion
        #region Обработчики событий контрольного квадрата сверху

        /// <summary>
        /// Обработчики событий контрольного квадрата сверху.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButtonPrice2_Click(object sender, EventArgs e)
        {
            // The menu items handled by assignPrice_ItemClick read ObservedIdFi and SpinEdit, so
            // both must be set before the menu opens.
            ObservedIdFi = IdFI;
            var control = (Control) sender;
            var controlArea = control.Bounds;
            // The menu opens at the button's bottom-left corner, converted from the parent's
            // coordinates to screen coordinates.
            var center = new Point(controlArea.Left, controlArea.Bottom);
            var parentContainer = control.Parent;
            center = parentContainer.PointToScreen(center);
            SpinEdit = ePrice2;
            // A Buy order opens the Sell stop-price menu and a Sell order opens the Buy menu; any
            // other direction opens no menu.
            switch (BuySell)
            {
                case OrderDirection.Buy:
                    popupMenuAssignStopPriceSell.ShowPopup(center);
                    break;
                case OrderDirection.Sell:
                    popupMenuAssignStopPriceBuy.ShowPopup(center);
                    break;
            }
        }

        #endregion
        #region Обработчики событий контрольного квадрата снизу
        /// <summary>
        /// Обработчики событий контрольного квадрата снизу.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            var srcCont = (Control) sender;
            var srcRect = srcCont.Bounds;
            var center = new Point(srcRect.Left, srcRect.Bottom);
            var parentCont = srcCont.Parent;
            center = parentCont.PointToScreen(center);
            popupMenuQuantity.ShowPopup(center);
        }
        private void setQuantityBuPosition_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The item's Tag holds the amount as a double; any other Tag type leaves the value at
            // 0.
            double value = 0;

            if (e.Item.Tag is double)
                value = (double)e.Item.Tag;

            // The owner item's Tag selects the mode: 0 sets quantity from the limit, 1 from the
            // position and 2 from cash, each after tracking a metrics event. Any other number does
            // nothing.
            switch ((int)e.Link.OwnerItem.Tag)
            {
                case 0:
                    TorlafenMetricaService.Instance.TrackOrderOption(MetricaEnums.OrderOptionEvent.OrderHundredPercent);
                    SetQuantityOnLimit(value);
                    break;
                case 1:
                    TorlafenMetricaService.Instance.TrackOrderOption(MetricaEnums.OrderOptionEvent.OrderQuantityByPosition);
                    SetQuantityOnPosition(value);
                    break;
                case 2:
                    TorlafenMetricaService.Instance.TrackOrderOption(MetricaEnums.OrderOptionEvent.OrderQuantityByCash);
                    SetQuantityOnCash(value);
                    break;
            }
        }
        #endregion
        #region Обработчики событий панели субсчёта

        private async void lookUpEditSubAccount_EditValueChanged(object sender, EventArgs e)
        {
            // A value of -1 is treated here as no sub-account, and the base form and the client
            // label are then skipped.
            var id = GetIdSubAccount();
            if (_parentControl.BaseForm != null && id != -1)
            {
                _parentControl.BaseForm.SubAccountSelected(id);
            }
            if (_parentControl != null && lookUpEditSubAccount.EditValue != null)
            {
                _parentControl.SelectedSubAccount = lookUpEditSubAccount.EditValue.ToString();
            }
            // The raw code is kept even when it is null, unlike the parent's SelectedSubAccount,
            // which is only set for a non-null value.
            SelectedSubAccountCodeOrigin = lookUpEditSubAccount.EditValue?.ToString();

            if (id != -1)
            {
                labelControlClient.Text = DataStorageSharedHelper.GetNameClientBySubAccountId(id);
            }
            // The quantity is recalculated from the portfolio percent for the new sub-account
            // before the limits are reloaded.
            UpdateQuantityByPortfolioPercent();
            await SetupLimitsInfo();
        }
        #endregion
        #region События панели ОЦО-ОТО

        /// <summary>
        /// События панели ОЦО-ОТО.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCloseOcoOto_Click(object sender, EventArgs e)
        {
            popupOcoOto.HidePopup();
        }

        private void buttonOCO_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (buttonOCO.Checked)
            {
                // The label text and the _fillingOco flag tell popupOcoOto_CloseUp to write the
                // selected order into OCONum.
                lOtoOco.Text = "Отменить если полностью или частично\r\nисполнен контрольный ордер…";
                var center = new Point(buttonInstructions.Bounds.Left, buttonInstructions.Bounds.Bottom);
                center = buttonInstructions.Parent.PointToScreen(center);
                // The combo box is filled with the current OCONum as the starting point.
                FillOrdersComboBox(OCONum);
                _fillingOco = true;
                popupOcoOto.ShowPopup(center);
            }
            // Listeners are notified on both check and uncheck; unchecking OCO does not reset the
            // quantity type.
            _orderUpdated.Invoke(this);
        }

        private void buttonOTO_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (_assignQuantityCheck) return;

            if (buttonOTO.Checked)
            {
                lOtoOco.Text = "Исполнять пропорционально\r\nвслед за контрольным ордером…";
                var center = new Point(buttonInstructions.Bounds.Left, buttonInstructions.Bounds.Bottom);
                center = buttonInstructions.Parent.PointToScreen(center);
                // OTO uses its own fill method, and _fillingOco is false so the close handler
                // writes OTONum and the AONOto quantity type.
                FillOrdersComboBoxOto(OTONum);
                _fillingOco = false;
                popupOcoOto.ShowPopup(center);
            }
            else ChooseDefaultQuantityType();
            _orderUpdated.Invoke(this);
        }

        private void comboBoxOrders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any value that is not an OrderItem clears all detail labels and sets _activeOrderNum
            // to -1, meaning no control order.
            if (comboBoxOrders.EditValue is OrderItem)
            {
                var thisOrder = ((OrderItem)comboBoxOrders.EditValue).OrderEntity;
                lOtoComment.Text = thisOrder.Comment;
                lOtoFilled.Text = thisOrder.FilledQuantity.ToString();
                // The filled percentage is skipped for zero quantity to avoid dividing by zero.
                // For example, 30 filled of 120 shows "30 (25%)".
                if (thisOrder.Quantity != 0)
                    lOtoFilled.Text += $" ({thisOrder.FilledQuantity*100/thisOrder.Quantity}%)";
                lOtoGuid.Text = thisOrder.ClientNumEDocument;
                lOtoInstument.Text = GetInstrumentName(thisOrder.IdObject, thisOrder.IdMarketBoard);
                lOtoDirection.Text = thisOrder.BuySell == OrderDirection.Buy ? "КУПИТЬ" : "ПРОДАТЬ";
                lOtoLifeTime.Text = thisOrder.IdLifeTime.ToString();
                lOtoLogin.Text = thisOrder.Login;
                lOtoPrice.Text = thisOrder.Price.ToString("#,##0.######");
                lOtoQuantity.Text = thisOrder.Quantity.ToString();
                lOtoType.Text = thisOrder.IdOrderType.ToString();
                // The document number is stored so the popup's close handler can assign it to OCO
                // or OTO.
                _activeOrderNum = thisOrder.NumEDocument;
            }
            else
            {
                lOtoComment.Text = null;
                lOtoFilled.Text = null;
                lOtoGuid.Text = null;
                lOtoInstument.Text = null;
                lOtoLifeTime.Text = null;
                lOtoDirection.Text = null;
                lOtoLogin.Text = null;
                lOtoPrice.Text = null;
                lOtoQuantity.Text = null;
                lOtoType.Text = null;
                _activeOrderNum = -1;
            }
            _orderUpdated.Invoke(this);
        }

        private void popupOcoOto_CloseUp(object sender, EventArgs e)
        {
            // The _fillingOco flag records which button opened the popup.
            if (_fillingOco)
            {
                OCONum = _activeOrderNum;
                // Closing without a selected order unchecks OCO, so the order keeps no empty OCO
                // link.
                if (_activeOrderNum == -1)
                    buttonOCO.Checked = false;

            }
            else
            {
                // For OTO, a selected order also switches the quantity type to AONOto; no
                // selection unchecks OTO.
                OTONum = _activeOrderNum;
                if (_activeOrderNum == -1)
                    buttonOTO.Checked = false;
                else FinalQuantityType = QuantityType.AONOto;
            }
            _orderUpdated.Invoke(this);
        }
        #endregion
        #region События панели Разное
        /// <summary>
        /// События панели Разное.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonMISC_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (buttonMISC.Checked)
            {
                // The market board type from marketEdit decides which penalty, discount and
                // settle-code options are allowed.
                var mbType = MarketBoardType.Default;
                if (marketEdit.MarketBoard != MarketBoardType.Default)
                    mbType = marketEdit.MarketBoard;
                // When penalties are not allowed, the flag is forced to False before the checkbox
                // is synced, so an earlier True is not shown or sent.
                if (!DataStorageShared.AllowPenalty(mbType))
                {
                    _idPenaltyType = PenaltyType.False;
                    EnableSubControls(adPanelControl1, false);
                }
                else
                {
                    EnableSubControls(adPanelControl1, true);
                }
                allowPenalty.Checked = _idPenaltyType == PenaltyType.True;

                // Discounts follow the same rule: the flag is reset and the panel disabled when
                // the board does not allow them.
                if (!DataStorageShared.AllowDiscount(mbType))
                {
                    _idDiscountType = DiscountType.False;
                    EnableSubControls(adPanelControl2, false);
                }
                else
                {
                    EnableSubControls(adPanelControl2, true);
                }
                allowDiscount.Checked = _idDiscountType == DiscountType.True;

                // Settle codes only toggle their panel; no stored value is reset here.
                if (!DataStorageShared.AllowAdditionalSettleCodes(mbType))
                {
                    EnableSubControls(adPanelControl3, false);
                }
                else
                {
                    EnableSubControls(adPanelControl3, true);
                }

                var center = new Point(buttonInstructions.Bounds.Left, buttonInstructions.Bounds.Bottom);
                center = buttonInstructions.Parent.PointToScreen(center);
                popupMisc.ShowPopup(center);
            }
            _orderUpdated.Invoke(this);
        }
        #endregion
        private void isINT_CheckedChanged(object sender, EventArgs e)
        {
            // Checked switches the order type to INTSell and relabels the counterparty field as
            // its sub-account; unchecked uses INTBuy.
            if (isINT.Checked)
            {
                lContragent.Text = "Субсчёт Контрагента:";
                IdOrderTypePlus = OrderType.INTSell;
            }
            else
            {
                lContragent.Text = "Контрагент:";
                IdOrderTypePlus = OrderType.INTBuy;
            }
        }

        private void assignPrice_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The rounding step is the increment of whichever spin editor the opening button
            // stored in SpinEdit.
            var priceStep = (double)SpinEdit.Properties.Increment;
            if (e.Item.Tag is double)
            {
                var id = (double)e.Item.Tag;
                // The Tag is a percentage turned into a multiplier: 2 gives 1.02 and -1.5 gives
                // 0.985. A base price of 100 with Tag 2 and step 0.05 gives 102.
                id *= 0.01;
                ++id;
                var price = GetPrice(ObservedIdFi, PriceControlType.Trader);
                price *= id;
                // A zero base price leaves the editor unchanged; the percentages are recalculated
                // either way.
                if (price != 0)
                    SpinEdit.Value = (decimal)ADUtils.Round(price, priceStep);
            }
            UpdatePercentage();
        }
        private void ePrice2_EditValueChanged(object sender, EventArgs e)
        {
            UpdatePercentage();
            _orderUpdated.Invoke(this);
        }
        private void eSlip_EditValueChanged(object sender, EventArgs e)
        {
            UpdatePercentage();
            _orderUpdated.Invoke(this);
        }

        private void ApplySlip_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (e.Item.Tag is double)
            {
                var thand = (double)e.Item.Tag;
                // The Tag is a percentage of the slip base price, converted into a count of price
                // steps. For example, Tag 1, price 250 and step 0.5 give 2.5, which is 5 steps.
                thand *= 0.01;
                var slip = GetPrice(ObservedIdFi, PriceControlType.Slip) * thand;
                // With a zero price step the slip field is left unchanged, which also avoids
                // dividing by zero.
                if (_priceStep != 0)
                {
                    slip /= _priceStep;
                    if (slip != 0)
                        eSlip.Value = (int)ADUtils.Round(slip, 1d);
                }
            }
        }

        private void simpleButtonSlip_Click(object sender, EventArgs e)
        {
            // The instrument is recorded so ApplySlip_ItemClick prices the slip for the current
            // instrument.
            ObservedIdFi = IdFI;
            var control = (Control)sender;
            var center = new Point(control.Bounds.Left, control.Bounds.Bottom);
            var parentContainer = control.Parent;
            center = parentContainer.PointToScreen(center);
            popupMenuSlip.ShowPopup(center);
        }
        #endregion

        private void eQuantity_Validating(object sender, CancelEventArgs e)
        {
            // Before the editor loses focus, the typed quantity is passed through ADUtils.Round
            // with the editor's increment as the step.
            eQuantity.Value = ADUtils.Round(eQuantity.Value, (double)eQuantity.Properties.Increment);
        }

        private void ePriceLimit_Validating(object sender, CancelEventArgs e)
        {
            // The limit price is passed through ADUtils.Round with the price editor's increment as
            // the step.
            PriceLimit = ADUtils.Round(PriceLimit, (double)ePriceLimit.Properties.Increment);
        }

        private void dateEdit_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter acts like the OK button; the null event argument is not used by that handler.
            if (e.KeyChar == (char)13) //enter
            {
                withdrawTimeOk_Click(sender, null);
            }
        }

        private void lookUpEditSubAccount_CloseUp(object sender, CloseUpEventArgs e)
        {
            // After the list closes, sorting goes back to the first column.
            lookUpEditSubAccount.Properties.SortColumnIndex = 0;
        }

        private async void orderBuyButton_Click(object sender, EventArgs e)
        {
            // Only a real change of direction clears the portfolio percent and broker strategy and
            // reloads limits; listeners are notified either way.
            if (BuySell != OrderDirection.Buy)
            {
                PortfolioPercent = null;
                IdBrokerStrategy = null;
                BuySell = OrderDirection.Buy;
                await SetupLimitsInfo();
            }
            _orderUpdated.Invoke(this);
        }

        private async void orderSellButton_Click(object sender, EventArgs e)
        {
            // Same rule as the Buy button, for the Sell direction.
            if (BuySell != OrderDirection.Sell)
            {
                PortfolioPercent = null;
                IdBrokerStrategy = null;
                BuySell = OrderDirection.Sell;
                await SetupLimitsInfo();
            }
            _orderUpdated.Invoke(this);
        }

        private void checkButtonActivationTime_MouseUp(object sender, MouseEventArgs e)
        {
            // The popup is opened only when the button is not yet checked; OK in the popup then
            // stores the activation time.
            if (!checkButtonActivationTime.Checked)
            {
                var currDate = ConnectionManager.Instance.GetServerTime();
                // The proposal is the current server hour plus two, with minutes cut off. For
                // example, 14:37 gives 16:00, and 23:10 gives 01:00 the next day.
                currDate = currDate.Date.AddHours(currDate.Hour + 2);
                timeEditActivation.Time = currDate;
                dateEditActivation.DateTime = currDate;

                var center = new Point(checkButtonActivationTime.Left, checkButtonActivationTime.Bottom);
                center = checkButtonActivationTime.Parent.PointToScreen(center);
                popupActivationTime.ShowPopup(center);
            }
            else
            {
                CheckButtonActivationTimeToggle();
                // Unchecking resets the activation time to the default DateTime value before
                // listeners are notified.
                _newOrder.ActivationTime = new DateTime();
                _orderUpdated.Invoke(this);
            }
        }
    }
}
