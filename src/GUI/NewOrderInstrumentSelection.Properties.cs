/*
 * Holds the state properties and the teardown of a user control that enters an order for one
 * instrument. Most setters compare with the stored field and act only on a change. They then
 * re-run the matching filter of allowed order parameters and enable, disable or reorder the price
 * limit, second-price and slippage editors. Every write to PriceLimit goes through SetPriceLimit,
 * which refuses nonzero values in market mode and shows the distance from the last price in the
 * price label. Dispose detaches the handlers, releases the stream subscriptions held under the
 * instrument and balance ids, and disposes the popups it owns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace GUI
{
    public partial class NewOrderInstrumentSelection : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // All cleanup runs only on an explicit Dispose; on the finalizer path (disposing
            // false) only base.Dispose runs, because other managed objects may already be gone.
            if (disposing)
            {
                PopupCompletitionManager.Instance.UnRegisterPopup(iHandle);

                // Handlers attached to the application-wide singletons must be removed, or the
                // singletons keep this control reachable and keep raising events into its disposed
                // editors.
                Core.ADCore.Instance.OnTableLoadedDelayed -= DataStorage_OnTableLoaded;
                Core.QuotesManager.Instance.OnQuotesUpdated -= Instance_OnQuotesUpdated;

                symbolEdit.SymbolChanged -= symbolEdit_SymbolChanged;
                marketEdit.MarketBoardChanged -= marketEdit_MarketBoardChanged;
                eQuantity.EditValueChanged -= ePriceLimit_EditValueChanged;
                eQuantity.Validating -= eQuantity_Validating;
                simpleButton1.Click -= simpleButton1_Click;
                simpleButtonPrice2.Click -= simpleButtonPrice2_Click;
                eSlip.EditValueChanged -= eSlip_EditValueChanged;
                simpleButtonSlip.Click -= simpleButtonSlip_Click;
                ePrice2.EditValueChanged -= ePrice2_EditValueChanged;
                simpleButtonPriceType.Click -= lPrice_ButtonClicked;
                simpleButtonPrice.Click -= simpleButtonPrice_Click;
                ePriceLimit.EditValueChanged -= ePriceLimit_EditValueChanged;
                ePriceLimit.Validating -= ePriceLimit_Validating;
                lPrice.ButtonClicked -= lPrice_ButtonClicked;
                comboBoxOrderTypeSelect.SelectedIndexChanged -= comboBoxOrderTypeSelect_SelectedIndexChanged;
                orderSellButton.Click -= orderSellButton_Click;
                orderBuyButton.Click -= orderBuyButton_Click;
                lookUpEditSubAccount.CloseUp -= lookUpEditSubAccount_CloseUp;
                lookUpEditSubAccount.EditValueChanged -= lookUpEditSubAccount_EditValueChanged;
                buttonInstructions.Click -= buttonInstructions_Click;
                comboBoxLifeTime.SelectedIndexChanged -= comboBoxLifeTime_SelectedIndexChanged;
                comboBoxLifeTime.Closed -= comboBoxLifeTime_Closed;
                
                // Only the market item has its own handler; every other price menu item shares
                // bbiLast_ItemClick, so each one must be detached from that same handler on its
                // own line.
                bbiMarket.ItemClick -= bbiMarket_ItemClick;
                bbiLast.ItemClick -= bbiLast_ItemClick;
                bbiMid.ItemClick -= bbiLast_ItemClick;
                bbiAsk.ItemClick -= bbiLast_ItemClick;
                barButtonItem1.ItemClick -= bbiLast_ItemClick;
                barButtonItem2.ItemClick -= bbiLast_ItemClick;
                barButtonItem3.ItemClick -= bbiLast_ItemClick;
                barButtonItem4.ItemClick -= bbiLast_ItemClick;
                barButtonItem5.ItemClick -= bbiLast_ItemClick;
                barButtonItem6.ItemClick -= bbiLast_ItemClick;
                barButtonItem7.ItemClick -= bbiLast_ItemClick;
                barButtonItem8.ItemClick -= bbiLast_ItemClick;
                barButtonItem9.ItemClick -= bbiLast_ItemClick;
                barButtonItem10.ItemClick -= bbiLast_ItemClick;
                barButtonItem11.ItemClick -= bbiLast_ItemClick;
                barButtonItem12.ItemClick -= bbiLast_ItemClick;
                barButtonItem13.ItemClick -= bbiLast_ItemClick;
                barButtonItem14.ItemClick -= bbiLast_ItemClick;
                barButtonItem15.ItemClick -= bbiLast_ItemClick;
                barButtonItem16.ItemClick -= bbiLast_ItemClick;
                barButtonItem17.ItemClick -= bbiLast_ItemClick;
                barButtonItem18.ItemClick -= bbiLast_ItemClick;
                barButtonItem19.ItemClick -= bbiLast_ItemClick;
                barButtonItem20.ItemClick -= bbiLast_ItemClick;
                barButtonItem21.ItemClick -= bbiLast_ItemClick;
                barButtonItem22.ItemClick -= bbiLast_ItemClick;
                barButtonItem23.ItemClick -= bbiLast_ItemClick;
                barButtonItem24.ItemClick -= bbiLast_ItemClick;
                barButtonItem25.ItemClick -= bbiLast_ItemClick;
                barButtonItem26.ItemClick -= bbiLast_ItemClick;
                barButtonItem27.ItemClick -= bbiLast_ItemClick;
                barButtonItem28.ItemClick -= bbiLast_ItemClick;
                barButtonItem29.ItemClick -= bbiLast_ItemClick;
                barButtonItem30.ItemClick -= bbiLast_ItemClick;
                barButtonItem31.ItemClick -= bbiLast_ItemClick;
                barButtonItem32.ItemClick -= bbiLast_ItemClick;
                barButtonItem33.ItemClick -= bbiLast_ItemClick;
                barButtonItem34.ItemClick -= bbiLast_ItemClick;
                barButtonItem35.ItemClick -= bbiLast_ItemClick;
                barButtonItem36.ItemClick -= bbiLast_ItemClick;
                barButtonItem37.ItemClick -= bbiLast_ItemClick;
                barButtonItem38.ItemClick -= bbiLast_ItemClick;
                barButtonItem39.ItemClick -= bbiLast_ItemClick;
                barButtonItem40.ItemClick -= bbiLast_ItemClick;
                barButtonItem41.ItemClick -= bbiLast_ItemClick;
                barButtonItem42.ItemClick -= bbiLast_ItemClick;
                barButtonItem43.ItemClick -= bbiLast_ItemClick;
                barButtonItem44.ItemClick -= bbiLast_ItemClick;
                barButtonItem45.ItemClick -= bbiLast_ItemClick;
                barButtonItem46.ItemClick -= bbiLast_ItemClick;
                barButtonItem47.ItemClick -= bbiLast_ItemClick;
                barButtonItem48.ItemClick -= bbiLast_ItemClick;
                barButtonItem49.ItemClick -= bbiLast_ItemClick;
                barButtonItem50.ItemClick -= bbiLast_ItemClick;
                barButtonItem51.ItemClick -= bbiLast_ItemClick;
                barButtonItem52.ItemClick -= bbiLast_ItemClick;
                barButtonItem53.ItemClick -= bbiLast_ItemClick;
                barButtonItem54.ItemClick -= bbiLast_ItemClick;
                barButtonItem55.ItemClick -= bbiLast_ItemClick;
                barButtonItem56.ItemClick -= bbiLast_ItemClick;
                barButtonItem57.ItemClick -= bbiLast_ItemClick;
                barButtonItem58.ItemClick -= bbiLast_ItemClick;
                barButtonItem59.ItemClick -= bbiLast_ItemClick;
                barButtonItem60.ItemClick -= bbiLast_ItemClick;
                barButtonItem61.ItemClick -= bbiLast_ItemClick;
                barButtonItem62.ItemClick -= bbiLast_ItemClick;
                barButtonItem63.ItemClick -= bbiLast_ItemClick;
                barButtonItem64.ItemClick -= bbiLast_ItemClick;
                barButtonItem65.ItemClick -= bbiLast_ItemClick;
                barButtonItem66.ItemClick -= bbiLast_ItemClick;
                barButtonItem67.ItemClick -= bbiLast_ItemClick;
                barButtonItem68.ItemClick -= bbiLast_ItemClick;
                barButtonItem69.ItemClick -= bbiLast_ItemClick;
                barButtonItem70.ItemClick -= bbiLast_ItemClick;
                barButtonItem71.ItemClick -= bbiLast_ItemClick;
                barButtonItem72.ItemClick -= bbiLast_ItemClick;
                barButtonItem73.ItemClick -= bbiLast_ItemClick;
                barButtonItem74.ItemClick -= bbiLast_ItemClick;
                barButtonItem75.ItemClick -= bbiLast_ItemClick;

                bbiMinus.ItemClick -= bbiLast_ItemClick;
                bbiBid.ItemClick -= bbiLast_ItemClick;
                bbiAskPlus.ItemClick -= bbiLast_ItemClick;

                // buttonMIT shares the LimitIfTouch handler, so both buttons detach the same
                // method.
                buttonLimitIfTouch.CheckedChanged -= buttonLimitIfTouch_CheckedChanged;
                buttonMIT.CheckedChanged -= buttonLimitIfTouch_CheckedChanged;
                buttonOTO.CheckedChanged -= buttonOTO_CheckedChanged;
                buttonAON.CheckedChanged -= buttonAON_CheckedChanged;
                buttonICE.CheckedChanged -= buttonICE_CheckedChanged;
                buttonXN.CheckedChanged -= buttonXN_CheckedChanged;
                buttonOCO.CheckedChanged -= buttonOCO_CheckedChanged;
                buttonMISC.CheckedChanged -= buttonMISC_CheckedChanged;
                popupControlContainer.CloseUp -= popupControlContainer_CloseUp;

                timeEdit.KeyPress -= dateEdit_KeyPress;
                dateEdit.KeyPress -= dateEdit_KeyPress;
                withdrawTimeOk.Click -= withdrawTimeOk_Click;
                isINT.CheckedChanged -= isINT_CheckedChanged;
                checkButtonActivationTime.CheckedChanged -= checkButtonActivationTime_CheckedChanged;
                checkButtonActivationTime.MouseUp -= checkButtonActivationTime_MouseUp;
                activationTimeOk.Click -= activationTimeOk_Click;

                popupOcoOto.CloseUp -= popupOcoOto_CloseUp;
                comboBoxOrders.SelectedIndexChanged -= comboBoxOrders_SelectedIndexChanged;
                buttonCloseOcoOto.Click -= buttonCloseOcoOto_Click;

                // The delegate fields are removed from the editors' events and then cleared, so
                // the control drops its references to their targets; the null checks skip removal
                // when nothing was set.
                if (OnChangeSymbol != null)
                {
                    symbolEdit.SymbolChanged -= OnChangeSymbol;
                    OnChangeSymbol = null;
                }

                if (OnChangeMarket != null)
                {
                    marketEdit.MarketBoardChanged -= OnChangeMarket;
                    OnChangeMarket = null;
                }

                // A positive idFI marks live subscriptions; both the FinInfo and FinInfoExt
                // streams are released under that same id, and resetting it to -1 keeps a second
                // Dispose from unsubscribing again.
                if (idFI > 0)
                {
                    Core.SubscriptionManager.Instance.UnSubscribeStream(Core.SubscribeFilterType.FinInfo, idFI);
                    Core.SubscriptionManager.Instance.UnSubscribeStream(Core.SubscribeFilterType.FinInfoExt, idFI);
                    idFI = -1;
                }

                // The balance subscription has its own id, separate from idFI, and follows the
                // same positive-check and reset-to-minus-one rule.
                if (_balanceIdFI > 0)
                {
                    Core.SubscriptionManager.Instance.UnSubscribeStream(Core.SubscribeFilterType.Balance, _balanceIdFI);
                    _balanceIdFI = -1;
                }

                // The instruction popups are owned by this control and are disposed and nulled so
                // they are not released twice.
                if (_popupStopInstuctions != null)
                {
                    _popupStopInstuctions.Dispose();
                    _popupStopInstuctions = null;
                }

                if (_popupIceInstructions != null)
                {
                    _popupIceInstructions.Dispose();
                    _popupIceInstructions = null;
                }

                // OrderBuySellChanged is cleared only when a parent is set; the parent and the
                // other callbacks are nulled in either case.
                if(_parentControl != null)
                {
                    OrderBuySellChanged = null;
                }
               
                _parentControl = null;
                _orderUpdated = null;
                _idFiChanged = null;
                ClearDictionaries(); 

                if (components != null)
                    components.Dispose();
            }
            // The base class always runs its own disposal, on both the explicit and the finalizer
            // path.
            base.Dispose(disposing);
        }

        public string SelectedSubAccountCodeOrigin { get; set; }

        /// <summary>
        /// Changing direction recolors the control, notifies OrderBuySellChanged, and may seed an
        /// empty limit price; setting the same direction again does nothing.
        /// </summary>
        public OrderDirection BuySell
        {
            get
            {
                return _buySell;
            }

            set
            {
                if (_buySell != value)
                {
                    _buySell = value;
                    AssignColors();

                    if (OrderBuySellChanged != null)
                    {
                        OrderBuySellChanged(value);
                    }

                    // A zero PriceLimit counts as not set, so an existing limit is never
                    // overwritten. A buy seeds from Ask and a sell from Bid, rounded by
                    // ADUtils.Round to the editor's increment. A zero quote is treated as no price
                    // and seeds nothing. In market mode SetPriceLimit rejects the nonzero seed.
                    if (value != OrderDirection.None && PriceLimit == decimal.Zero)
                    {
                        var lastPrice = GetPrice(IdFI, value == OrderDirection.Buy ? PriceControlType.Ask : PriceControlType.Bid);
                        if (lastPrice != 0)
                        {
                            var step = (double)ePriceLimit.Properties.Increment;
                            PriceLimit = (decimal)ADUtils.Round(lastPrice, step);
                        }
                    }

                    // SetPrice runs after any seeding so it sees the new limit.
                    SetPrice();
                }
            }
        }

        /// <summary>
        /// Quantity, limit, slippage and second price all belong to the previous instrument, so a
        /// new id resets them to zero. Assigning the current id is a no-op and keeps the user's
        /// entries.
        /// </summary>
        public int IdFI
        {
            get
            {
                return idFI;
            }

            set
            {
                if (idFI == value)
                {
                    return;
                }

                idFI = value;
                eQuantity.Value = 0;
                // The chained assignment zeroes ePrice2, then eSlip, and then passes 0 to
                // SetPriceLimit. In market mode with an already empty editor, that call leaves the
                // limit editor untouched.
                PriceLimit = eSlip.Value = ePrice2.Value = 0;

                SetPrice();
            }
        }

        /// <summary>
        /// Switches the input between a share quantity and a money amount; the label text changes
        /// to match before the allowed order parameters are filtered by the new type.
        /// </summary>
        bool IsQuantity
        {
            get
            {
                return isQuantity;
            }

            set
            {
                if (isQuantity == value)
                {
                    return;
                }

                isQuantity = value;
                lQuantity.Text = isQuantity ? "Количество:" : "Сумма:";
                FilterAllowedOrderParamsByQuantityType();
            }
        }

        /// <summary>
        /// The market flag is stored before ApplyMarketControls runs, because that method reads
        /// isMarket; the parameter filter runs last, once the editors reflect the new mode.
        /// </summary>
        bool IsMarket
        {
            get
            {
                return isMarket;
            }

            set
            {
                if (isMarket != value)
                {
                    isMarket = value;
                    ApplyMarketControls();
                    FilterAllowedOrderParamsByMarket();
                }
            }
        }
          
        /// <summary>
        /// A TillDate lifetime disables the activation-time button, and EnterTimePopup runs after
        /// the filter so it sees the new lifetime.
        /// </summary>
        LifeTime IdLifeTime
        {
            get
            {
                return lifeTime;
            }

            set
            {
                if (lifeTime != value)
                {
                    lifeTime = value;
                    FilterAllowedOrderParamsByLifeTime();
                    checkButtonActivationTime.Enabled = lifeTime != LifeTime.TillDate;         
                    EnterTimePopup();          
                }
            }
        }

        /// <summary>
        /// Changing the extended order type first syncs isINT, then enables or disables the editors
        /// in CheckOrderTypePlus, then filters by the allowed-type record.
        /// </summary>
        OrderType IdOrderTypePlus
        {
            get
            {
                return idOrderTypePlus;
            }

            set
            {
                if(idOrderTypePlus != value)
                {
                    idOrderTypePlus = value;
                    // IceBerg forces isINT on and both NextDayMIT variants force it off; every
                    // other type leaves the checkbox as it is. Changing Checked here also raises
                    // isINT's CheckedChanged handler.
                    switch (idOrderTypePlus)
                    {
                        case OrderType.IceBerg:
                            isINT.Checked = true;
                            break;
                        case OrderType.NextDayMIT:
                        case OrderType.NextDayMIT2:
                            isINT.Checked = false;
                            break;
                    }

                    CheckOrderTypePlus();

                    // A type missing from _allowedPlusOrderTypes passes null to
                    // FilterByOrderTypePlus instead of throwing on the indexer.
                    var rec = _allowedPlusOrderTypes.ContainsKey(idOrderTypePlus) ? _allowedPlusOrderTypes[idOrderTypePlus] : null;
                    FilterByOrderTypePlus(rec);
                }
            }
        }

        public int? PortfolioPercent { get; set; }

        public int? Quantity { get; set; }

        public int? IdBrokerStrategy { get; set; }

        /// <summary>
        /// Основано на ePriceLimit.EditValue.
        /// </summary>
        public object PriceLimitEdit
        {
            get
            {
                // The raw edit value can be null, which PriceLimit's decimal cannot express;
                // SetPriceLimit and DisablePriceLimit use null to mark an empty editor.
                return ePriceLimit.EditValue;
            }

            set
            {
                ePriceLimit.EditValue = value;
            }
        }

        /// <summary>
        /// Reads come straight from the editor, but writes can be ignored in market mode, so
        /// reading back after a set may not return the assigned value.
        /// </summary>
        public decimal PriceLimit
        {
            get { return ePriceLimit.Value; }
            set { SetPriceLimit(value); }
        }

        /// <summary>
        /// Переменная будет установлена только в том случае, если она
        /// отличается от текущей переменной "finalQuantityType".
        /// </summary>
        QuantityType FinalQuantityType
        {
            get { return finalQuantityType; }
            set 
            {
                if (finalQuantityType != value)
                {
                    finalQuantityType = value;
                    FilterAllowedOrderParamsByFinalQuantityType();
                }
            }
        }

        /// <summary>
        /// Устанавливает тип заявки только если, она отличается от текущего типа заявки.
        /// </summary>
        OrderType FinalOrderType
        {
            get { return _finalOrderType; }
            set 
            { 
                if (_finalOrderType == value)
                {
                    return;
                }

                // The value is stored before the buttons are toggled, so handlers raised by those
                // toggles already see the new order type.
                _finalOrderType = value;
                // _assignFinalOrderType is true only while the buttons below are toggled from
                // inside this setter, and it is reset before the filter runs.
                _assignFinalOrderType = true;
               
                // In market mode only MIT can end up checked, and only for Market; otherwise only
                // LimitIfTouch can, and only for LimitIfTouch. For example, a non-market
                // LimitIfTouch leaves MIT off and LimitIfTouch on, and any other type clears both
                // buttons.
                if(isMarket)
                {
                    buttonLimitIfTouch.Checked = false;
                    if (value == OrderType.Market)
                    {
                        buttonMIT.Checked = true;
                    }
                    else
                    {
                        buttonMIT.Checked = false;
                    }
                }
                else
                {
                    buttonMIT.Checked = false;
                    if (value == OrderType.LimitIfTouch)
                    {
                        buttonLimitIfTouch.Checked = true;
                    }
                    else
                    {
                        buttonLimitIfTouch.Checked = false;
                    }
                }
                
                _assignFinalOrderType = false;

                FilterAllowedOrderParamsByOrderType();
            }
        }

        /// <summary>
        /// Market mode disables the limit price unless the filter is StandardPlus with an extended
        /// type other than Plus. For example, StandardPlus with StopLossPlus in market mode keeps
        /// the limit editor enabled.
        /// </summary>
        private void ApplyMarketControls()
        {
            if (isMarket && 
                (_filter != NewOrderInstrumentFilter.StandardPlus || IdOrderTypePlus == OrderType.Plus))
            {
                DisablePriceLimit();
            }
            else
            {
                // The listed extended types show a percentage on simpleButtonPrice through
                // UpdatePercentage; every other type resets its caption to the ellipsis before the
                // limit editor is enabled.
                switch (idOrderTypePlus)
                {
                    case OrderType.Close:
                    case OrderType.StopLossPlus:
                    case OrderType.OTO:
                    case OrderType.StopLevelPlus:
                    case OrderType.WithdrawTimeCounter:
                    case OrderType.WithdrawTime:
                        UpdatePercentage(ePriceLimit, simpleButtonPrice);
                        break;

                    default:
                        simpleButtonPrice.Text = "…";
                        break;
                }

                
                EnablePriceLimit();
            }
        }

        /// <summary>
        /// Sets, for each extended type, which of the limit, second-price and slippage editors are
        /// usable. Types without a case keep whatever state the editors already have. Slippage goes
        /// on the top row for the stop types and WithdrawTime, and the second price goes on top for
        /// WithdrawTimeCounter.
        /// </summary>
        private void CheckOrderTypePlus()
        {
            switch (idOrderTypePlus)
            {
                case OrderType.None:
                    DisablePriceLimit();
                    DisablePrice2();
                    DisableSlip();
                    break;
                case OrderType.StopOut:
                case OrderType.Close:
                case OrderType.OCA:
                case OrderType.OTO:
                    EnablePriceLimit();
                    DisablePrice2();
                    DisableSlip();
                    break;
                case OrderType.Plus:
                    DisablePriceLimit();
                    DisablePrice2();
                    DisableSlip();
                    break;
                case OrderType.StopLossPlus:
                case OrderType.StopLevelPlus:
                    EnablePriceLimit();
                    EnableSlip();
                    DisablePrice2();
                    SwitchPrice2AndSlip(true);
                    break;
                case OrderType.WithdrawTimeCounter:
                    EnablePriceLimit();
                    DisableSlip();
                    EnablePrice2();
                    SwitchPrice2AndSlip(false);
                    break;
                case OrderType.WithdrawTime:
                    EnablePriceLimit();   
                    EnableSlip();
                    EnablePrice2();
                    SwitchPrice2AndSlip(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the limit price and refreshes the price label. In market mode a nonzero value is
        /// ignored, and zero is also ignored when the editor is already empty, which keeps its null
        /// edit value instead of writing a zero.
        /// </summary>
        private void SetPriceLimit(decimal value)
        {
            if (IsMarket && value != 0)
            {
                return;
            }
            else if (IsMarket && PriceLimitEdit == null && ePriceLimit.Value == 0)
            {
                return;
            }

            ePriceLimit.Value = value;

            // The label is refreshed only when it is visible and enabled and the price type is not
            // Market; otherwise the stored value changes without a label update.
            if (lPrice.Visible && lPrice.Enabled && _priceType != PriceType.Market)
            {
                var lastPrice = GetPrice(idFI, PriceControlType.Last);
                var priceTypeText = GetPriceTypeText(_priceType, _priceType2);
                
                // The percentage is the limit's distance from the last price, and a missing last
                // price or zero limit gives 0. With a last price of 100, a limit of 130 gives 30,
                // below the 30.1 threshold, so the label stays plain. A limit of 131 gives 31,
                // shown in red as "[31%]" with the n0 format; 70 gives -30 and stays plain.
                var percent = lastPrice == 0 || value == 0 ? 0 : ((double)value / lastPrice - 1) * 100;

                if (Math.Abs(percent) < 30.1)
                {
                    lPrice.Text = priceTypeText + ":";
                }
                else
                {
                    lPrice.Text = string.Format(priceTypeText + ": [<color=255, 0, 0>{0}%</color>]", percent.ToString("n0"));
                }
            }
        }

        /// <summary>
        /// The current limit is saved in the editor's Tag before it is zeroed, so the value is not
        /// lost. The text editor is hidden and the first editor button is disabled. The order
        /// matters: PriceLimit is set to 0 first, and only then is the edit value nulled to mark
        /// the editor empty.
        /// </summary>
        private void DisablePriceLimit()
        {
            ePriceLimit.Tag = PriceLimit;
            ePriceLimit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            PriceLimit = 0;
            PriceLimitEdit = null;
            ePriceLimit.Properties.Buttons[0].Enabled = false;
            // The side price button stays usable when the limit is disabled, except under the
            // StandardPlus filter.
            simpleButtonPrice.Enabled = _filter != NewOrderInstrumentFilter.StandardPlus;
        }
        
        /// <summary>
        /// Swaps the two rows used by the slippage and second-price editors, at tops 3 and 31. Each
        /// label sits 3 pixels below its editor so its text lines up; for example, slipFirst puts
        /// eSlip at 3 with lSlip at 6, and ePrice2 at 31 with lPrice2 at 34.
        /// </summary>
        private void SwitchPrice2AndSlip(bool slipFirst)
        {
            int sl, pr2;
            if (slipFirst)
            {
                sl = 3;
                pr2 = 31;
            }
            else
            {
                sl = 31;
                pr2 = 3;
            }

            lSlip.Top = sl + 3;
            lPrice2.Top = pr2 + 3;
            eSlip.Top = sl;
            ePrice2.Top = pr2;
            simpleButtonSlip.Top = sl;
            simpleButtonPrice2.Top = pr2;
        }
    }

}
