/*
 * Part of an order-entry control that turns the form's editors into a client order, builds the
 * text summary and cost labels for it, and fills the price field from market quotes. GetNewOrder
 * checks the inputs in a fixed order. On the first problem it highlights the control and returns
 * null. Otherwise it fills the shared _newOrder from the single remaining row of
 * _allowedOrderParamsByQuantityTypeFinal, the account section chosen by the market board's RCode,
 * and type-specific prices, then returns it and keeps a copy for the next call. GetSmallText reads
 * the same editors and popups, and it can refresh the withdraw time on _newOrder.
 * bbiLast_ItemClick maps a menu item's integer tag to a quote-based price.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Commissions;
using Core.Helpers;
using Core.Services;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Forms;
using ADButton = DevExpress.XtraEditors.SimpleButton;
using ADCheck = DevExpress.XtraEditors.CheckEdit;
using ADCombo = DevExpress.XtraEditors.ComboBoxEdit;
using ADDateEdit = DevExpress.XtraEditors.DateEdit;
using ADLabel = DevExpress.XtraEditors.LabelControl;
using ADListRadio = DevExpress.XtraEditors.RadioGroup;
using ADLookUpEdit = DevExpress.XtraEditors.LookUpEdit;
using ADPanel = DevExpress.XtraEditors.PanelControl;
using ADRadio = DevExpress.XtraEditors.RadioGroup;
using ADSpinEdit = DevExpress.XtraEditors.SpinEdit;
using ADTextEdit = DevExpress.XtraEditors.TextEdit;
using ADTime = DevExpress.XtraEditors.TimeEdit;

namespace GUI
{
    public partial class NewOrderInstrumentSelection : DevExpress.XtraEditors.XtraUserControl
    {
        public ClientOrderEntity GetNewOrder(bool useHightLights)
        {
            // When focus is in the text box inside a spin edit, its parent is the spin edit.
            // Validating it commits the typed text into Value before any field is read below.
            var activeControlSpinEditParent = ActiveControl?.Parent as ADSpinEdit;
            activeControlSpinEditParent?.DoValidate();
            _useHightLights = useHightLights;

            // This is reset on every call because _newOrder carries over the values of the
            // previous order. Only some order types set it again further down.
            _newOrder.IdPriceControlType = PriceControlType.None;

            // Null with a highlighted control is the only failure signal. Since each check returns
            // at once, only the first missing input is highlighted.
            if (lookUpEditSubAccount.EditValue == null)
            {
                HilightLabel(lookUpEditSubAccount);
                return null;
            }

            // -1 is the "no instrument selected" value, and GetSmallText checks for it the same
            // way.
            if (symbolEdit.SymbolObject == -1)
            {
                HilightLabel(symbolEdit);
                return null;
            }

            MarketBoardEntity mbE;
            if (marketEdit.MarketBoard == MarketBoardType.None)
            {
                HilightLabel(marketEdit);
                return null;
            }
            // The board lookup can still yield null, for example for a board missing from shared
            // storage, so it is checked separately.
            mbE = Core.DataStorageShared.MarketBoards[marketEdit.MarketBoard];

            if (mbE == null)
            {
                HilightLabel(marketEdit);
                return null;
            }

            // PlayMarket and Stop skip all price checks. Every other type needs a nonzero main
            // price. Some types also need a resolved instrument id or the second price, which the
            // OCO types later use as LimitPrice.
            switch (FinalOrderType)
            {
                case OrderType.PlayMarket:
                case OrderType.Stop:
                    break;
                default:
                    if (PriceLimit == 0)
                    {
                        HilightLabel(ePriceLimit);
                        return null;
                    }
                    switch (FinalOrderType)
                    {
                        case OrderType.StopLoss:
                        case OrderType.TrailingStop:
                            if (idFI < 0)
                            {
                                HilightLabel(symbolEdit);
                                HilightLabel(marketEdit);
                                return null;
                            }
                            break;
                        case OrderType.OCOStopLossMarket:
                            if (ePrice2.Value == 0)
                            {
                                HilightLabel(ePrice2);
                                return null;
                            }
                            break;
                        case OrderType.OCOStopLossLimit:
                            if (idFI < 0)
                            {
                                HilightLabel(symbolEdit);
                                HilightLabel(marketEdit);
                                return null;
                            }
                            if (ePrice2.Value == 0)
                            {
                                HilightLabel(ePrice2);
                                return null;
                            }
                            break;
                    }
                    break;
            }

            if (eQuantity.Value == 0)
            {
                HilightLabel(eQuantity);
                return null;
            }

            // The allowed-parameters matrix must be narrowed to exactly one row. With none the
            // user is told no order types are available. With several, every remaining row is
            // written to the error log and the instructions button is highlighted so the user can
            // narrow the choice.
            if (_allowedOrderParamsByQuantityTypeFinal.Count < 1)
            {
                Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "Нет доступных типов заявок")
                {ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal}, null);
                return null;
            }
            if (_allowedOrderParamsByQuantityTypeFinal.Count > 1)
            {
                Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "В матрице доступных типов заявок больше 1 варианта")
                                                                                {ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal}, null);
                var details = "";
                foreach (var allowedOParam in _allowedOrderParamsByQuantityTypeFinal)
                {
                    details += $"{allowedOParam.Value}; ";
                }
                LogFileManager.AddError($"На последнем этапе выставления заявки осталось больше одной строки матрицы {details}");
                HilightLabel(buttonInstructions);
                return null;
            }

            // Idle shifts the main price by the slip in price steps, and the integer value of
            // BuySell gives the sign. For example, with step 0.01, slip 5 and price 100.00,
            // slipAdjusted is 0.05, and Idle is 100.05 for +1 or 99.95 for -1 before ADUtils.Round
            // with the step. It is used only as LimitLevelAlternative.
            double priceLimitAdjusted = (double) PriceLimit;
            double price2 = (double) ePrice2.Value;
            double slipAdjusted = _priceStep*(double) eSlip.Value;
            double Idle = priceLimitAdjusted + (int) BuySell * slipAdjusted;
            Idle = ADUtils.Round(Idle, _priceStep);
            // Only the first row is copied, and the check above makes it the only row. Its
            // IdMarketBoard is overwritten a few lines down by the board chosen in marketEdit.
            foreach (var line in _allowedOrderParamsByQuantityTypeFinal)
            {
                _newOrder.IdAllowedOrderParams = line.Value.IdAllowedOrderParams;
                _newOrder.IdDocumentType = line.Value.IdDocumentType;
                _newOrder.IdExecutionType = line.Value.IdExecutionType;
                _newOrder.IdLifeTime = line.Value.IdLifeTime;
                _newOrder.IdMarketBoard = line.Value.IdMarketBoard;
                _newOrder.IdOrderType = line.Value.IdOrderType;
                _newOrder.IdPriceType = line.Value.IdPriceType;
                _newOrder.IdQuantityType = line.Value.IdQuantityType;
                break;
            }

            _newOrder.IdCommandType = OrderSendManager.GetNewCommand();
            _newOrder.IdObject = symbolEdit.SymbolObject;
            _newOrder.IdMarketBoard = mbE.IdMarketBoard;
            var clientCode = SelectedSubAccountCodeOrigin;
            _newOrder.BuySell = BuySell;
            // When no strategy is chosen, ClientNumStrategy keeps whatever _newOrder already holds
            // from the previous order.
            if (IdBrokerStrategy != null)
            {
                _newOrder.ClientNumStrategy = IdBrokerStrategy.Value;
            }

            SubAccountRazdelEntity subAccountRazdelE = null;
            #region Modern version
            {
                // Several rows for the same IdRazdel are accepted, and the last one is kept. Two
                // different razdels for the same client code and RCode abort with a message, and
                // the full list is logged under "drz". For example, rows 7, 7 pass, while rows 7,
                // 9 fail.
                var srzs = Core.Helpers.DataStorageSharedHelper.GetSubAccountRazdels(clientCode, mbE.RCode);
                foreach (var srz in srzs)
                {
                    if (subAccountRazdelE != null && srz.IdRazdel != subAccountRazdelE.IdRazdel)
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "Для данного портфеля есть больше одного раздела с типом раздела (RCode) "+mbE.RCode)
                        { ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal }, null);
                        HilightLabel(lookUpEditSubAccount);
                        LogFileManager.AddInfo(string.Join(Environment.NewLine, Core.Helpers.DataStorageSharedHelper.GetSubAccountRazdels(clientCode, mbE.RCode)), "drz");
                        return null;
                    }
                    subAccountRazdelE = srz;
                }

                // An empty lookup means the portfolio has no section of the board's RCode, so the
                // order cannot be routed.
                if (subAccountRazdelE == null)
                {
                    Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "Не найден ни один раздел с типом раздела (RCode) "+mbE.RCode)
                    { ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal }, null);
                    HilightLabel(lookUpEditSubAccount);
                    return null;
                }
                // Subaccount, razdel and account ids all come from the matched razdel row, not
                // directly from the lookup editor's value.
                _newOrder.IdSubAccount = subAccountRazdelE.IdSubAccount;
                _newOrder.IdRazdel = subAccountRazdelE.IdRazdel;
                _newOrder.IdAccount = subAccountRazdelE.IdAccount;
            }
            #endregion Modern version

            // Maps the form prices onto LimitPrice, StopPrice and LimitLevelAlternative per order
            // type. Every branch writes all three fields, so nothing stale survives from the
            // previous order.
            switch (FinalOrderType)
            {
                case OrderType.MarketCash:
                case OrderType.MarketLimit:
                case OrderType.Auction:
                case OrderType.StopLimit:
                case OrderType.MarketGK:
                case OrderType.MarketFutures:
                case OrderType.AdvertisedNegotiatedDeal:
                    _newOrder.LimitPrice = priceLimitAdjusted;
                    _newOrder.StopPrice = 0;
                    _newOrder.LimitLevelAlternative = 0;
                    break;

                // The stop level is the current last-trade price from GetPrice, and the limit
                // comes from the form. A zero result means no last trade is known, so the order is
                // refused.
                case OrderType.StopLimitMarket:
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    _newOrder.LimitPrice = priceLimitAdjusted;
                    _newOrder.StopPrice = GetPrice(idFI, _newOrder.IdPriceControlType);
                    if (_newOrder.StopPrice == 0)
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "Невозможно получить цену последней сделки")
                        { ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal }, null);
                        HilightLabel(simpleButtonPrice);
                        return null;
                    }
                    _newOrder.LimitLevelAlternative = 0;
                    break;

                // For OCO stop-loss the second price field becomes the limit and the main field
                // becomes the stop. The Limit variant below also sends Idle as the alternative
                // level.
                case OrderType.OCOStopLossMarket:
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    _newOrder.LimitPrice = price2;
                    _newOrder.StopPrice = priceLimitAdjusted;
                    _newOrder.LimitLevelAlternative = 0;
                    break;

                case OrderType.OCOStopLossLimit:
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    _newOrder.LimitPrice = price2;
                    _newOrder.StopPrice = priceLimitAdjusted;
                    _newOrder.LimitLevelAlternative = Idle;
                    break;

                // The stop comes from the form with no limit, and the slipped price Idle is the
                // alternative level.
                case OrderType.StopLoss:
                    _newOrder.LimitPrice = 0;
                    _newOrder.StopPrice = priceLimitAdjusted;
                    _newOrder.LimitLevelAlternative = Idle;
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    break;

                // LimitPrice records the last-trade price at submission time, and StopPrice is the
                // form value. The order is refused when no last trade is known.
                case OrderType.TrailingStop:
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    _newOrder.LimitPrice = GetPrice(idFI, _newOrder.IdPriceControlType);
                    if (_newOrder.LimitPrice == 0)
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "Невозможно получить цену последней сделки")
                        { ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal }, null);
                        HilightLabel(simpleButtonPrice);
                        return null;
                    }
                    _newOrder.StopPrice = priceLimitAdjusted;
                    _newOrder.LimitLevelAlternative = Idle;
                    break;

                // Differs from TakeProfit below only in that TakeProfit also stores the last-trade
                // price in LimitPrice.
                case OrderType.OCOTakeProfit:
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    _newOrder.LimitPrice = 0;
                    _newOrder.StopPrice = priceLimitAdjusted;
                    _newOrder.LimitLevelAlternative = 0;
                    break;

                case OrderType.TakeProfit:
                    _newOrder.IdPriceControlType = PriceControlType.ValueLast;
                    _newOrder.LimitPrice = GetPrice(idFI, _newOrder.IdPriceControlType);
                    if (_newOrder.LimitPrice == 0)
                    {
                        Core.Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.Info, "Невозможно получить цену последней сделки")
                        { ClientMessageFlags = ClientMessageFlags.Wpf | ClientMessageFlags.Modal }, null);
                        HilightLabel(simpleButtonPrice);
                        return null;
                    }
                    _newOrder.StopPrice = priceLimitAdjusted;
                    _newOrder.LimitLevelAlternative = 0;
                    break;

                // PlayMarket, Stop and every unlisted type send no prices. Stop's trigger
                // condition is filled later from the stop popup.
                default:
                    _newOrder.LimitPrice = 0;
                    _newOrder.StopPrice = 0;
                    _newOrder.LimitLevelAlternative = 0;
                    break;
            }

            // A counterparty is required for these three types. For all others it is cleared so
            // that a previous value does not leak into the new order.
            switch (FinalOrderType)
            {
                case OrderType.MarketGK:
                case OrderType.MarketFutures:
                case OrderType.AdvertisedNegotiatedDeal:
                    if (textEditContragent.Text == "" || textEditContragent.Text == null)
                    {
                        HilightLabel(textEditContragent);
                        return null;
                    }
                    _newOrder.Contragent = textEditContragent.Text;
                    break;

                default:
                    _newOrder.Contragent = null;
                    break;
            }

            // NotZero quantity types treat the quantity editor as a money amount in Value, with
            // Quantity 0. Other types send whole lots, so the cast truncates: 10.7 becomes 10.
            // Iceberg types also send the visible part from the iceberg popup as OpenQuantity.
            _newOrder.OpenQuantity = 0;
            if (FinalQuantityType == QuantityType.NotZero || FinalQuantityType == QuantityType.NotZeroWithExtra)
            {
                _newOrder.Quantity = 0;
                _newOrder.Value = (double)eQuantity.Value;
            }
            else
            {
                if (FinalQuantityType == QuantityType.IcebergStatic || FinalQuantityType == QuantityType.IcebergVariable)
                {
                    _newOrder.OpenQuantity = (int)_popupIceInstructions.eQuantity.Value;
                }
                _newOrder.Quantity = (int)eQuantity.Value;
                _newOrder.Value = 0;
            }
            // An OTO order is linked to its base document through OTONum. For other quantity types
            // NumEDocumentBase is left as _newOrder already holds it.
            if (finalQuantityType == QuantityType.Oto)
            {
                _newOrder.NumEDocumentBase = OTONum;

            }
            // The activation fields are cleared before the stop popup gets the chance to fill
            // them. A false return from FillOrderParams means the stop condition is incomplete.
            _newOrder.IdFiActivate = 0;
            _newOrder.ActivationPriceDirection = OrderStopPriceDirection.None;
            switch (FinalOrderType)
            {
                case OrderType.Stop:
                case OrderType.StopLimit:
                    if (!_popupStopInstuctions.FillOrderParams(_newOrder))
                    {
                        HilightLabel(buttonInstructions);
                        return null;
                    }
                    break;
            }

            _newOrder.UpdateWithdrawTime();
            // The settle code is sent only while the MISC toggle is checked, otherwise 0.
            _newOrder.IdSettleCode = buttonMISC.Checked ? _idSettleCode : 0;
            _newOrder.Comment = textEditComment2.Text;
                // The filled object goes to the caller, and _newOrder is replaced by a new order
                // copied from it. The next call starts from these values, which is why fields are
                // reset explicitly above.
                var orderToReturn = _newOrder;
                var newOrder = OrderSendManager.NewClientOrder();
                newOrder.CopyFrom(_newOrder);
                _newOrder = newOrder;
                return orderToReturn;
        }

        /// <summary>
        /// As side effects it updates the sum, margin and commission labels, then returns the
        /// multi-line summary of the order.
        /// </summary>
        public string GetSmallText()
        {
            decimal sum = 0;
            decimal priceLimitWithNkd = 0;
            decimal baseCash = 0;
            // Without extended instrument info the sum stays 0, and finInfoExtById is null, which
            // the margin, fee and slip parts below check.
            if (Core.DataStorageShared.FinInfoExt.TryGetValue(IdFI, out var finInfoExtById))
            {
                decimal price = 0;

                switch (_finalOrderType)
               {
                    case OrderType.MarketCash:
                    case OrderType.MarketLimit:
                    case OrderType.Auction:
                    case OrderType.StopLimit:
                    case OrderType.OCOTakeProfit:
                    case OrderType.StopLimitMarket:
                    case OrderType.TakeProfit:
                    case OrderType.TrailingStop:
                        baseCash = eQuantity.Value;
                        // Converts the price from points to money with PriceStepCost / PriceStep
                        // and adds accrued interest. For example, price 100, step 0.01, step cost
                        // 0.01 and interest 2.5 give a unit price of 102.5, and a quantity of 10
                        // gives a sum of 1025.
                        priceLimitWithNkd = PriceLimit * (decimal)finInfoExtById.PriceStepCost / (decimal)finInfoExtById.PriceStep;
                        price = priceLimitWithNkd + (decimal)finInfoExtById.AccruedInt;
                        break;
                    case OrderType.StopLoss:
                        baseCash = eQuantity.Value;
                        // StopLoss adds the slip in money terms, eSlip × PriceStep ×
                        // PriceStepCost, signed by the integer value of BuySell, to the converted
                        // price.
                        priceLimitWithNkd = PriceLimit * (decimal)finInfoExtById.PriceStepCost / (decimal)finInfoExtById.PriceStep + (short)BuySell * eSlip.Value * (decimal)finInfoExtById.PriceStep * (decimal)finInfoExtById.PriceStepCost;
                        price = priceLimitWithNkd + (decimal)finInfoExtById.AccruedInt;
                        break;
                    // OCO stop types value the order at the second price as entered, with no step
                    // conversion or interest.
                    case OrderType.OCOStopLossMarket:
                    case OrderType.OCOStopLossLimit:
                        baseCash = eQuantity.Value;
                        price = ePrice2.Value;
                        priceLimitWithNkd = price;
                        break;
                }
                // The currency coefficient scales only the price passed to the commission
                // calculation. The displayed sum below uses the unscaled price.
                priceLimitWithNkd *= MathHelper.GetBondsCurrencyCoefficient(IdFI);
                
                // Order types not listed above leave baseCash at 0, so their sum is 0.
                sum = baseCash * price;
            }
            // With format sections, a positive value shows grouped with two decimals. A negative
            // value uses the second section, which has no minus sign. Zero, including every case
            // above that left the sum at 0, prints as N/A.
            labelControlSum.Text = $@"Сумма: {sum:0,0.00;0.00;N/A}";

            // The margin is appended only when GtBuy is positive. The side then picks GtBuy or
            // GtSell, multiplied by the quantity.
            if (finInfoExtById != null && finInfoExtById.GtBuy > 0)
            {
                switch (BuySell)
                {
                    case OrderDirection.Buy:
                        labelControlSum.Text += $@" [ГО: {finInfoExtById.GtBuy * (double)eQuantity.Value:0,0.00}]";
                        break;

                    case OrderDirection.Sell:
                        labelControlSum.Text += $@" [ГО: {finInfoExtById.GtSell * (double)eQuantity.Value:0,0.00}]";
                        break;
                }
            }

            // The fee stays N/A unless the subaccount's display text resolves through
            // SubAccountRazdelsIdx to an existing account and the commission comes out positive.
            // It is then formatted in the instrument's currency with a "~" prefix.
            string fee = "N/A";
            var lookUpEditSubAccountText = lookUpEditSubAccount.Text;
            if (finInfoExtById != null && !string.IsNullOrEmpty(lookUpEditSubAccountText))
            {
                var indexerElement = MainForm.Instance.SubAccountRazdelsIdx?.Primary[lookUpEditSubAccountText];
                if (indexerElement != null && indexerElement.IdAccount > -1)
                {
                    ClientAccountEntity clientAccountEntity = Core.DataStorageShared.ClientAccounts[indexerElement.IdAccount];
                    if (clientAccountEntity != null)
                    {
                        var orderCommission =
                            commissionService.GetCommission(eQuantity.Value, (decimal)priceLimitWithNkd, finInfoExtById, clientAccountEntity, BuySell);
                        if (orderCommission > 0)
                        {
                            var objectEntity = Core.DataStorageShared.GetObjectsByIdObject(finInfoExtById.IdObjectCurrency);
                            if (objectEntity != null)
                            {
                                fee = "~" + Core.CurrencyFormats.FormatValue(objectEntity.SymbolObject, orderCommission);
                            }
                        }
                    }
                }
            }

            labelControlFee.Text = $@"Комиссия: {fee}";

            // Line one holds the side, symbol and quantity. The next line holds the order type
            // with its price, slip and OCO alternative. Later lines cover the stop condition,
            // iceberg, OTO, OCO, activation and withdraw details, each only when it applies.
            StringBuilder sb = new StringBuilder(1024);
            switch (BuySell)
            {
                case OrderDirection.Buy:
                    sb.Append("Купить ");
                    break;

                case OrderDirection.Sell:
                    sb.Append("Продать ");
                    break;
            }

            if (symbolEdit.SymbolObject != -1)
            {
                ObjectEntity objectEntity = Core.DataStorageShared.GetObjectsByIdObject(symbolEdit.SymbolObject);
                if (objectEntity != null)
                {
                    sb.Append(objectEntity.SymbolObject + " ");
                }
            }

            sb.Append(eQuantity.Value);
            sb.Append(Environment.NewLine);
            switch (FinalOrderType)
            {
                case OrderType.MarketCash:
                case OrderType.MarketLimit:
                case OrderType.Auction:
                case OrderType.StopLimit:
                case OrderType.OCOTakeProfit:
                case OrderType.StopLoss:
                case OrderType.StopLimitMarket:
                case OrderType.TakeProfit:
                case OrderType.TrailingStop:
                    sb.Append(FinalOrderType + " @ ");
                    sb.Append(ePriceLimit.Text);
                    break;

                case OrderType.PlayMarket:
                case OrderType.Stop:
                    sb.Append(FinalOrderType);
                    break;

                case OrderType.OCOStopLossMarket:
                    sb.Append("STP @ ");
                    sb.Append(ePriceLimit.Text);
                    break;

                case OrderType.OCOStopLossLimit:
                    sb.Append("STL @ ");
                    sb.Append(ePriceLimit.Text);
                    break;
            }

            switch (FinalOrderType)
            {
                case OrderType.StopLoss:
                case OrderType.TrailingStop:
                case OrderType.OCOStopLossLimit:
                    sb.Append(" (");
                    switch (BuySell)
                    {
                        case OrderDirection.Sell:
                            sb.Append("-");
                            break;

                        case OrderDirection.Buy:
                            sb.Append("+");
                            break;
                    }
                    // The slip is shown in money as eSlip × PriceStep × PriceStepCost, passed
                    // through ADUtils.Round with _priceStep and signed by side.
                    sb.Append(finInfoExtById != null ? ADUtils.Round(eSlip.Value * (decimal)finInfoExtById.PriceStep * (decimal)finInfoExtById.PriceStepCost, _priceStep).ToString() : "N/A");
                    sb.Append(")");
                    break;
            }
            switch (FinalOrderType)
            {
                case OrderType.OCOStopLossMarket:
                case OrderType.OCOStopLossLimit:
                    sb.Append(" или LMT @ ");
                    sb.Append(ePrice2.Text);
                    break;
            }

            // The trigger text comes from the stop popup. An unselected instrument or board is
            // passed to GetInstrumentName as -1 or None.
            switch (FinalOrderType)
            {
                case OrderType.Stop:
                case OrderType.StopLimit:
                    sb.Append(Environment.NewLine);
                    sb.Append("Если выполнится условие: ");
                    int idFi = -1;
                    if (_popupStopInstuctions.symbolEdit.SymbolObject != -1)
                    {
                        idFi = _popupStopInstuctions.symbolEdit.SymbolObject;
                    }

                    MarketBoardType idMb = MarketBoardType.None;
                    if (_popupStopInstuctions.marketEdit.MarketBoard != MarketBoardType.None)
                    {
                        idMb = _popupStopInstuctions.marketEdit.MarketBoard;
                    }

                    sb.Append(GetInstrumentName(idFi, idMb));
                    sb.Append(" ");
                    sb.Append(_popupStopInstuctions.lookUpEditPriceControlTypes.Text);
                    sb.Append(" ");
                    sb.Append(_popupStopInstuctions.comboDirection.Text);
                    sb.Append(" ");
                    sb.Append(_popupStopInstuctions.ePriceLimit.Text);
                    break;
            }
            switch (finalQuantityType)
            {
                case QuantityType.IcebergStatic:
                    sb.Append("\r\nАйсберг: ");
                    sb.Append((int)_popupIceInstructions.eQuantity.Value);
                    break;

                case QuantityType.IcebergVariable:
                    sb.Append("\r\nREV: ");
                    sb.Append((int)_popupIceInstructions.eQuantity.Value);
                    break;

                case QuantityType.Oto:
                    sb.Append("\r\nOTO: ");
                    sb.Append(OTONum);
                    break;
            }
            if (buttonOCO.Checked)
            {
                sb.Append("\r\nOCO: ");
                sb.Append(OCONum);
            }
            // Zero ticks is the default DateTime, meaning no activation time has been set.
            if (_newOrder.ActivationTime.Ticks != 0)
            {
                sb.Append("\r\nACT: ");
                sb.Append(_newOrder.ActivationTime.ToString("dd MMMM yyyy HH:mm:ss"));
            }

            // Session and TillExecute print no withdraw line but refresh WithDrawTime on
            // _newOrder. Dated lifetimes print it with a format matching their precision, and the
            // timed ones add a time-zone suffix.
            switch (IdLifeTime)
            {
                case LifeTime.Session:
                case LifeTime.TillExecute:
                    _newOrder.UpdateWithdrawTime();
                    break;

                case LifeTime.Day:
                case LifeTime.Period:
                case LifeTime.TillDate:
                {
                    sb.Append("\r\nWD: ");
                    sb.Append(_newOrder.WithDrawTime.ToString("dd MMMM yyyy"));
                    break;
                }

                case LifeTime.TillDateTime:
                {
                    sb.Append("\r\nWD: ");
                    sb.Append(_newOrder.WithDrawTime.ToString("dd MMMM yyyy HH:mm:ss"));
                    sb.Append(" (Мск)");
                    break;
                }

                case LifeTime.TillTimeAndDate:
                {
                    sb.Append("\r\nWD: ");
                    sb.Append(_newOrder.WithDrawTime.ToString("dd MMMM yyyy"));
                    sb.Append(" FIN: ");
                    sb.Append(_newOrder.WithDrawTime.ToString("HH:mm:ss"));
                    sb.Append(" (Мск)");
                    break;
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// The button's bottom-left corner is in its parent's client coordinates, so it is
        /// converted to screen coordinates to drop the menu just below the button.
        /// </summary>
        private void buttonInstructions_Click(object sender, EventArgs e)
        {
            Point ptc = new Point();
            ptc.X = buttonInstructions.Left;
            ptc.Y = buttonInstructions.Bottom;
            ptc = buttonInstructions.Parent.PointToScreen(ptc);
            popupMenuInstructions.ShowPopup(ptc);
        }

        /// <summary>
        /// InstrumentChanged runs after the symbol is set, so dependent editors follow the linked
        /// instrument.
        /// </summary>
        public void LinkedInstrumentChanged(int idFI)
        {
            symbolEdit.Symbol = idFI;
            InstrumentChanged();
        }

        /// <summary>
        /// The market editor gets the instrument before the board, so the board is applied last.
        /// </summary>
        public void CopyMainParams(NewOrderInstrumentSelection source)
        {
            PortfolioPercent = source.PortfolioPercent;
            IdBrokerStrategy = source.IdBrokerStrategy;
            BuySell = source.BuySell;
            lookUpEditSubAccount.EditValue = source.lookUpEditSubAccount.EditValue;
            symbolEdit.SymbolObject = source.symbolEdit.SymbolObject;
            marketEdit.SymbolObject = source.symbolEdit.SymbolObject;
            marketEdit.MarketBoard = source.marketEdit.MarketBoard;
        }

        /// <summary>
        /// The menu item's integer Tag selects the quote source. Any tag outside the listed cases,
        /// or a non-integer tag, leaves price at 0, and then the editor is not changed.
        /// </summary>
        private void bbiLast_ItemClick(object sender, ItemClickEventArgs e)
        {
            IsMarket = false;
            double price = 0;
            double increment = (double)SpinEdit.Properties.Increment;
            if (e.Item.Tag is int numButton)
            {
                switch (numButton)
                {
                    case 0: // Last
                    // Each branch reports its choice to the usage metrics service before reading
                    // the quote.
                    Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueLast);
                        price = GetPrice(ObservedIdFi, PriceControlType.ValueLast);
                        break;

                    // The mid price needs both sides of the book. For example, bid 99.90 and ask
                    // 100.10 give 100.00, and a missing side aborts the update.
                    case 1: // Mid
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueMidOfMarket);
                        var bid = GetPrice(ObservedIdFi, PriceControlType.BestBuy);
                        var ask = GetPrice(ObservedIdFi, PriceControlType.BestSell);
                        if (bid == 0 || ask == 0)
                        {
                            return;
                        }
                        price = (bid + ask) / 2;
                        break;

                    case 2: // AK
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueOfferBySteps);
                        price = GetPrice(ObservedIdFi, PriceControlType.BestSell);
                        break;

                    case 3: // BID
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueOwnBid);
                        price = GetPrice(ObservedIdFi, PriceControlType.BestBuy);
                        break;

                    // The tag sets how many increments to add above the ask. For example, tag 23
                    // with ask 100.50 and increment 0.05 gives 100.65.
                    case 21: // AK
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueOwnOfferBySteps);
                        price = GetPrice(ObservedIdFi, PriceControlType.BestSell);
                        if (price == 0)
                        {
                            return;
                        }
                        price += (numButton - 20) * increment;
                        break;

                    // The tag sets how many increments to subtract below the bid. For example, tag
                    // 32 with bid 100.00 and increment 0.05 gives 99.90.
                    case 31: // BID
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueOwnBidBySteps);
                        price = GetPrice(ObservedIdFi, PriceControlType.BestBuy);
                        if (price == 0)
                        {
                            return;
                        }
                        price -= (numButton - 30) * increment;
                        break;

                    // Each tag step adds 0.1% to the ask. For example, tag 45 multiplies 100 by
                    // 1.005 to give 100.5. A missing quote stays 0 and is skipped below.
                    case 41: // AK
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48:
                    case 49:
                    case 50:
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueOwnAskForPercents);
                        price = GetPrice(ObservedIdFi, PriceControlType.BestSell);
                        price *= 1 + 0.001 * (numButton - 40);
                        break;

                    // Each tag step takes 0.1% off the bid. For example, tag 53 turns 100 into
                    // 99.7.
                    case 51: // BID
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                    case 58:
                    case 59:
                    case 60:
                        Core.Services.TorlafenMetricaService.Instance.TrackOrderOption(Core.Enums.MetricaEnums.OrderOptionEvent.GotValueOwnBidForPercents);
                        price = GetPrice(ObservedIdFi, PriceControlType.BestBuy);
                        price *= 1 - 0.001 * (numButton - 50);
                        break;
                }
            }
            // A zero price means no quote was available, so the editor keeps its value. Otherwise
            // the result is rounded with the editor's own increment before it is written.
            if (price != 0)
            {
                SpinEdit.Value = (decimal)ADUtils.Round(price, increment);
            }
        }
    }
}
