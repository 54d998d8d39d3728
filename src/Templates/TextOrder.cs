/*
 * Builds the Russian legal text of electronic client instructions (new orders, repo orders,
 * cancels, amendments, cash withdrawals and reservation transfers) from entities and the reference
 * data in an IDataStorage. For orders, CreateTextDocument first resolves all reference values into
 * an OrderParamsNew through GenerateLookupParamsNew. It then picks a template by command and
 * document type. Each template writes a common header with GenerateHeaderNew and appends sections
 * to one StringBuilder in sentence order, using InsertMarket, InsertPart1, InsertCurrency,
 * InsertPart2, InsertActivationTime and AppendLifeTime. Every builder reports through a bool
 * result plus out textOrder and errorMessage, and on failure no usable text comes back. Withdrawal
 * and transfer builders also write currency and place codes back onto their entities, and outgoing
 * document numbers are composed by CreateClientNumEDocument.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Templates
{
    /// <summary>
    /// A purely static container. Every builder receives its storage and entities as arguments and
    /// returns text through out parameters, so the result of one call does not depend on which
    /// builder ran before it.
    /// </summary>
    public class TextOrder
    {
        public static IDataStorage DataStorage;

        /// <summary>
        /// Сформировать текст поручения
        /// </summary>
        public static bool CreateTextDocument(IDataStorage dataStorage, ClientOrderEntity orderEntity, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            // Assigned before the lookup so that every early return, including both unknown-type
            // defaults below, leaves textOrder null rather than unassigned.
            textOrder = null;
            //результирующий текст

            OrderParamsNew orderParams;
            // Every template reads orderParams, so a failed lookup has to stop the process before
            // any text is built.
            if (!GenerateLookupParamsNew(dataStorage, orderEntity, out errorMessage, out orderParams))
                return false;

            // The command type picks the template. Adding a document builds a new order text,
            // killing builds the cancel text (#01), and editing builds the amend text (#07). For
            // the last two, the lookup step has already loaded BaseOrder, which both templates
            // read.
            switch (orderEntity.IdCommandTypeBase)
            {
                case CommandType.AddEDocument:
                    // For new documents, the document type then chooses between the #08 template,
                    // shared by plain orders and both repo-DI variants, and the separate repo
                    // template #09.
                    switch (orderEntity.IdDocumentType)
                    {
                        case DocumentType.ClientOrder:
                        case DocumentType.ClientRepoDIOrder:
                        case DocumentType.ClientRepoDIOrderMargin:
                            return NewOrderNew(dataStorage, orderEntity, orderParams, additionalParams, out textOrder, out errorMessage);
                        case DocumentType.ClientRepoOrder:
                            return NewRepoOrder(dataStorage, orderEntity, orderParams, additionalParams, out textOrder, out errorMessage);
                        // Document types other than plain, repo-DI and repo orders have no
                        // template.
                        default:
                            return false;
                    }
                case CommandType.KillEDocument:
                    return KillOrderNew(orderEntity, orderParams, additionalParams, out textOrder, out errorMessage);
                case CommandType.EditEDocument:
                    return EditOrder(orderEntity, orderParams, additionalParams, out textOrder, out errorMessage);

                // Any other command type fails here too. errorMessage then holds the null that the
                // successful lookup assigned, so the caller receives false with no message.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the withdrawal text and also writes CurrCode, Place and PlaceCode back onto the
        /// withdrawal entity, so callers see those fields changed even though only the text is
        /// returned.
        /// </summary>
        public static bool CreateWithdrawalText(IDataStorage dataStorage, ClientWithdrawalOrderEntity withdrawal, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            // The withdrawal's portfolio row supplies the agreement number, client name,
            // sub-account code and market group, all used below. A missing row stops the process
            // before any text is built.
            var itemRazdel = dataStorage.SubAccountRazdels(withdrawal.IdRazdel);

            if (itemRazdel == null)
            {
                textOrder = null;
                errorMessage = string.Format("Невозможно найти строку в справочнике SubAccountRazdels для портфеля {0}", withdrawal.IdRazdel);
                return false;
            }
            string market = "";
            // Only Stock and Tod are supported. FORTS is refused, and any other group leaves the
            // market name empty and PlaceCode unchanged.
            switch (itemRazdel.IdRazdelGroup)
            {
                case RazdelGroupType.Stock:
                    market = "КЦБ ММВБ";
                    break;
                case RazdelGroupType.FORTS:
                    textOrder = null;
                    errorMessage = "Вывод ДС с рынка ФОРТС не поддерживается";
                    return false;

                case RazdelGroupType.Tod:
                    market = "ВР(TOD)";
                    break;
            }
            string symbolName, symbolShortName;
            ObjectGroup objectGroup;
            // The currency object must exist in the object reference. Only its short symbol is
            // used, as the printed currency and as the stored CurrCode. The full name and object
            // group returned by the lookup are not needed here.
            if (!dataStorage.GetObjectEntityFields((int)withdrawal.IdObjectCurrency, out symbolName, out symbolShortName, out objectGroup))
            {
                textOrder = null;
                errorMessage = string.Format("Невозможно найти строку в справочнике Objects c id = {0}", withdrawal.IdObjectCurrency);
                return false;
            }


            // The capacity of 4000 is only a starting size, and StringBuilder grows past it. This
            // text is assembled with AppendLine, so its line breaks follow Environment.NewLine,
            // while the order templates write "\r\n" explicitly.
            var resultOrder = new StringBuilder(4000);
            resultOrder.AppendLine("Электронное поручение по системе \"Образец-Трейд\"");
            resultOrder.AppendLine("Кому:  АО \"Примерная Компания\"");

            resultOrder.Append("Основание: Генеральное Соглашение № ");
            resultOrder.Append(itemRazdel.IdAccount);
            resultOrder.AppendLine();
            resultOrder.Append("Клиент: ");
            resultOrder.AppendLine(itemRazdel.NameClient);
            // The initiator is printed as manager name followed by the system name in parentheses,
            // with no space between them. For example, manager X and system Y give "X(Y)", whereas
            // the order header in GenerateHeaderNew puts a space before the parenthesis.
            resultOrder.Append("Инициатор поручения: ");
            resultOrder.Append(additionalParams.ManagerName);
            resultOrder.Append("(");
            resultOrder.Append(additionalParams.SysName);
            resultOrder.Append(")");
            resultOrder.AppendLine();
            resultOrder.AppendLine("Поручение: произвести отзыв денежных средств с лицевого брокерского счета");
            resultOrder.Append("Лицевой (брокерский) счет: ");
            resultOrder.AppendLine(withdrawal.MoneyAccount);
            resultOrder.Append("Сумма: ");
            // Always exactly two decimals with a dot, in the invariant culture, so an amount of
            // 1500 prints as "1500.00" and 7.5 prints as "7.50".
            resultOrder.AppendLine(withdrawal.Amount.ToString("0.00", CultureInfo.InvariantCulture));

            resultOrder.Append("Валюта: ");
            // RUB is printed as RUR, and the same substituted code is stored in CurrCode so that
            // the text and the entity agree.
            resultOrder.AppendLine(symbolShortName.Replace("RUB", "RUR"));
            withdrawal.CurrCode = symbolShortName.Replace("RUB", "RUR");
            resultOrder.AppendLine("Текущее место резервирования средств");
            resultOrder.Append("\tПортфель: ");
            resultOrder.AppendLine(itemRazdel.CodeSubAccount);
            // Place mirrors the portfolio code just printed, so the stored entity and the text
            // name the same portfolio.
            withdrawal.Place = itemRazdel.CodeSubAccount;

            // The place code is chosen by the same group switch as the market name above, so the
            // printed market and the stored code always describe the same trading segment.
            switch (itemRazdel.IdRazdelGroup)
            {
                case RazdelGroupType.Stock:
                    withdrawal.PlaceCode = "MICEX_SHR";
                    break;
                case RazdelGroupType.Tod:
                    withdrawal.PlaceCode = "MICEX_SELT_TOD";
                    break;
            }

            resultOrder.Append("\tТорговая система (рынок): ");
            resultOrder.AppendLine(market);
            // The beneficiary name reuses the portfolio's client name, so the funds are addressed
            // to the account holder. Only the account number comes from the withdrawal entity
            // itself.
            resultOrder.AppendLine("Реквизиты счета  для зачисления выводимых средств:");
            resultOrder.Append("\tПолучатель: ");
            resultOrder.AppendLine(itemRazdel.NameClient);
            resultOrder.Append("\t№ счета: ");
            resultOrder.AppendLine(withdrawal.AccNo);
            resultOrder.Append("\tБанк (место открытия счета): ");
            // Without a branch name, the broker's own name is printed as the bank.
            resultOrder.AppendLine(additionalParams.BranchName ?? "АО \"Примерная Компания\"");

            resultOrder.Append("Дата и время подачи: ");
            // This uses InvariantCulture, unlike the order templates, which use ru-RU. Month
            // abbreviations therefore come out in English here.
            resultOrder.Append(withdrawal.SignTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture));

            // On success errorMessage is set to an empty string here. The order templates finish
            // with null instead, so callers should test the bool result rather than the message.
            textOrder = resultOrder.ToString();
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Builds the text for a reservation transfer between two portfolios. It writes CurrCode,
        /// Place, PlaceCode, TargetPlace and TargetPlaceCode back onto the transfer entity.
        /// </summary>
        public static bool CreateTransferText(IDataStorage dataStorage, ClientTransferOrderEntity transfer, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            // The source portfolio supplies the agreement number and client name for the header.
            // The target portfolio contributes only its code, market name and target place code.
            var itemSourceRazdel = dataStorage.SubAccountRazdels(transfer.IdRazdel);

            if (itemSourceRazdel == null)
            {
                textOrder = null;
                errorMessage = string.Format("Невозможно найти строку в справочнике SubAccountRazdels для портфеля {0}", transfer.IdRazdel);
                return false;
            }

            // Both source and target portfolios must exist. A portfolio whose group is not listed
            // below gets an empty market name and no place code.
            var itemTargetRazdel = dataStorage.SubAccountRazdels(transfer.TargetIdRazdel);

            if (itemTargetRazdel == null)
            {
                textOrder = null;
                errorMessage = string.Format("Невозможно найти строку в справочнике SubAccountRazdels для портфеля {0}", transfer.TargetIdRazdel);
                return false;
            }
            // Unlike the withdrawal, FORTS is accepted here on either side, with its own market
            // name and a "FORTS" place code.
            string sourceMarket = "";
            switch (itemSourceRazdel.IdRazdelGroup)
            {
                case RazdelGroupType.Stock:
                    sourceMarket = "КЦБ ММВБ";
                    break;
                case RazdelGroupType.Tod:
                    sourceMarket = "ВР(TOD)";
                    break;
                case RazdelGroupType.FORTS:
                    sourceMarket = "ФОРТС";
                    break;
            }

            string targetMarket = "";
            switch (itemTargetRazdel.IdRazdelGroup)
            {
                case RazdelGroupType.Stock:
                    targetMarket = "КЦБ ММВБ";
                    break;
                case RazdelGroupType.Tod:
                    targetMarket = "ВР(TOD)";
                    break;
                case RazdelGroupType.FORTS:
                    targetMarket = "ФОРТС";
                    break;
            }

            string symbolName, symbolShortName;
            ObjectGroup objectGroup;
            if (!dataStorage.GetObjectEntityFields(transfer.IdObjectCurrency, out symbolName, out symbolShortName, out objectGroup))
            {
                textOrder = null;
                errorMessage = string.Format("Невозможно найти строку в справочнике Objects c id = {0}", transfer.IdObjectCurrency);
                return false;
            }


            // The layout follows the withdrawal text: header, agreement, client and initiator.
            // Here the account line comes before the instruction line, which is the reverse of the
            // withdrawal's order.
            var resultOrder = new StringBuilder(4000);
            resultOrder.AppendLine("Электронное поручение по системе \"Образец-Трейд\"");
            resultOrder.AppendLine("Кому:  АО \"Примерная Компания\"");

            resultOrder.Append("Основание: Генеральное Соглашение № ");
            resultOrder.Append(itemSourceRazdel.IdAccount);
            resultOrder.AppendLine();
            resultOrder.Append("Клиент: ");
            resultOrder.AppendLine(itemSourceRazdel.NameClient);

            resultOrder.Append("Инициатор поручения: ");
            resultOrder.Append(additionalParams.ManagerName);
            resultOrder.Append("(");
            resultOrder.Append(additionalParams.SysName);
            resultOrder.Append(")");
            resultOrder.AppendLine();
            resultOrder.Append("Лицевой (брокерский) счет: ");
            resultOrder.AppendLine(transfer.MoneyAccount);

            resultOrder.AppendLine("Поручение: зарезервировать денежные средства для участия в торгах");
            resultOrder.Append("Сумма: ");
            resultOrder.AppendLine(transfer.Amount.ToString("0.00", CultureInfo.InvariantCulture));

            resultOrder.Append("Валюта: ");
            resultOrder.AppendLine(symbolShortName.Replace("RUB", "RUR"));
            transfer.CurrCode = symbolShortName.Replace("RUB", "RUR");
            // The target block comes before the source block in the text.
            resultOrder.AppendLine("Реквизиты позиции, на которую произвести резервирование:");
            resultOrder.Append("\tТорговая система (рынок): ");
            resultOrder.AppendLine(targetMarket);
            resultOrder.Append("\tПортфель: ");
            resultOrder.AppendLine(itemTargetRazdel.CodeSubAccount);
            // TargetPlace and TargetPlaceCode describe the portfolio that receives the
            // reservation. Place and PlaceCode, set further down, describe the portfolio the funds
            // are taken from.
            transfer.TargetPlace = itemTargetRazdel.CodeSubAccount;

            switch (itemTargetRazdel.IdRazdelGroup)
            {
                case RazdelGroupType.Stock:
                    transfer.TargetPlaceCode = "MICEX_SHR";
                    break;
                case RazdelGroupType.Tod:
                    transfer.TargetPlaceCode = "MICEX_SELT_TOD";
                    break;
                case RazdelGroupType.FORTS:
                    transfer.TargetPlaceCode = "FORTS";
                    break;
            }

            resultOrder.AppendLine("Реквизиты позиции, за счет которой произвести резервирование:");
            resultOrder.Append("\tТорговая система (рынок): ");
            resultOrder.AppendLine(sourceMarket);
            resultOrder.Append("\tПортфель: ");
            resultOrder.AppendLine(itemSourceRazdel.CodeSubAccount);
            transfer.Place = itemSourceRazdel.CodeSubAccount;

            switch (itemSourceRazdel.IdRazdelGroup)
            {
                case RazdelGroupType.Stock:
                    transfer.PlaceCode = "MICEX_SHR";
                    break;
                case RazdelGroupType.Tod:
                    transfer.PlaceCode = "MICEX_SELT_TOD";
                    break;
                case RazdelGroupType.FORTS:
                    transfer.PlaceCode = "FORTS";
                    break;
            }
            resultOrder.Append("Дата и время подачи: ");
            resultOrder.Append(transfer.SignTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture));

            textOrder = resultOrder.ToString();
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// An Undefinded market type is printed as "outside organized markets" on the same line;
        /// any other type gets its own "Рынок:" line.
        /// </summary>
        private static void InsertMarket(StringBuilder resultOrder, OrderParamsNew lookupParams)
        {
            if (lookupParams.marketBoardEntity.IdMarketType == MarketType.Undefinded)
                resultOrder.Append(" вне организованных рынков");
            else
            {
                // This branch starts its own line, and the board name comes from the order's own
                // board, not from the activation instrument's board. The off-market branch instead
                // stays on the action line, so the text reads like "купить вне организованных
                // рынков".
                resultOrder.Append("\r\nРынок: ");
                resultOrder.Append(lookupParams.marketBoardEntity.NameMarketBoard);
            }
        }

        /// <summary>
        /// Appends the counterparty, issue, quantity, amount and quantity modifiers. Returns false
        /// with a message on invalid input; the partly written builder is then discarded by the
        /// caller.
        /// </summary>
        private static bool InsertPart1(StringBuilder resultOrder, ClientOrderEntity orderEntity, OrderParamsNew lookupParams, out string errorMessage)
        {
            // Starts empty rather than null, so a true return carries an empty message.
            // InsertPart2, which callers run next, overwrites it again.
            errorMessage = "";
            // Only offer and forward types print a counterparty. The two offer types label it as a
            // plain counterparty, and RfForward labels it as the counterparty's sub-account.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.ExitOffer:
                case OrderType.RfForwardExitOffer:

                    // Offer and forward types require a counterparty sub-account; a null value
                    // stops the order. An empty string passes this check.
                    if (orderEntity.Contragent == null)
                    {
                        errorMessage = "Не задан субсчёт контрагента в системе Образец-Трейд";
                        return false;
                    }
                    resultOrder.Append("\r\nКонтрагент: ");
                    resultOrder.Append(orderEntity.Contragent);
                    break;
                case OrderType.RfForward:
                    {
                        if (orderEntity.Contragent == null)
                        {
                            errorMessage = "Не задан субсчёт контрагента в системе Образец-Трейд";
                            return false;
                        }
                        resultOrder.Append("\r\nСубсчёт Контрагента в системе Образец-Трейд: ");
                        resultOrder.Append(orderEntity.Contragent);
                    }
                    break;
            }

            // The issue line is always printed. It uses the description that the lookup step
            // resolved from the order's IdObject.
            resultOrder.Append("\r\nВыпуск: ");
            resultOrder.Append(lookupParams.DescObject);
            if (orderEntity.IdOrderType == OrderType.ExitOffer ||
                orderEntity.IdOrderType == OrderType.RfForwardExitOffer)
            {
                resultOrder.Append("\r\nЭмитент: ");
                resultOrder.Append(lookupParams.Issuer);
            }
            // Only the repo document type prints the second-leg date, taken from WithDrawTime.
            // This call passes no culture, so the current thread culture decides the month name.
            if (orderEntity.IdDocumentType == DocumentType.ClientRepoOrder)
            {
                resultOrder.Append("\r\nДата исполнения  2-й части: ");
                resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatDays));
            }
            // Quantity-based types print a share count. Value and ValueModif skip this switch and
            // print an amount below instead, while Variable prints neither a count nor an amount
            // and gets only the discount line.
            switch (orderEntity.IdQuantityType)
            {
                case QuantityType.Quantity:
                case QuantityType.Partial:
                case QuantityType.Participation:
                case QuantityType.Modifiable:
                case QuantityType.RF_Forward:
                    resultOrder.Append("\r\nКоличество (штук): ");
                    resultOrder.Append(orderEntity.Quantity);
                    // The quantity is appended before the check. This is harmless only because a
                    // false return discards the whole text.
                    if (orderEntity.Quantity <= 0)
                    {
                        errorMessage = "Количество должно быть строго положительным";
                        return false;
                    }
                    break;
                case QuantityType.WithOpen:
                    resultOrder.Append("\r\nКоличество (штук): ");
                    // For WithOpen, the open (visible) portion is printed as the quantity rather
                    // than the total Quantity, and that is the value checked here.
                    resultOrder.Append(orderEntity.OpenQuantity);
                    if (orderEntity.OpenQuantity <= 0)
                    {
                        errorMessage = "Открытое количество должно быть строго положительным";
                        return false;
                    }
                    break;
            }
            // RF_Forward prints both a quantity and an amount, since it also appears in the
            // quantity switch above.
            if (orderEntity.IdQuantityType == QuantityType.Value || orderEntity.IdQuantityType == QuantityType.RF_Forward || orderEntity.IdQuantityType == QuantityType.ValueModif)
            {
                resultOrder.Append("\r\nСумма: ");
                // The amount uses DoubleFormat in the invariant culture, so 250000.5 prints as
                // "250000.5", with no group separators and a dot.
                resultOrder.Append(orderEntity.Value.ToString(DoubleFormat, CultureInfo.InvariantCulture));
            }
            // The currency symbol follows the amount only for currency activation instruments,
            // amount-based quantities, the listed price-carrying order types, and Gross or Net
            // prices.
            if (lookupParams.IdObjectGroupActivate == ObjectGroup.Currency)
                if (orderEntity.IdQuantityType == QuantityType.Value || orderEntity.IdQuantityType == QuantityType.RF_Forward)
                    if ((orderEntity.IdOrderType == OrderType.Limit || orderEntity.IdOrderType == OrderType.StopLimit ||
                        orderEntity.IdOrderType == OrderType.ExitOffer || orderEntity.IdOrderType == OrderType.RfForward ||
                        orderEntity.IdOrderType == OrderType.RfForwardExitOffer) &&
                    (orderEntity.IdPriceType == PriceType.Gross || orderEntity.IdPriceType == PriceType.Net))
                    {
                        resultOrder.Append(" ");
                        resultOrder.Append(lookupParams.SymbolObjectForActivateIdFI);
                    }

            switch (orderEntity.IdQuantityType)
            {
                case QuantityType.Variable:
                case QuantityType.ValueModif:
                    resultOrder.Append("\r\nДисконт,%: ");
                    resultOrder.Append(orderEntity.SDiscount.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
                    break;
                case QuantityType.Partial:
                    resultOrder.Append("\r\nчастичное исполнение не допускается");
                    break;
                case QuantityType.WithOpen:
                    // Quantity is checked again here because the earlier switch validated only
                    // OpenQuantity for WithOpen, and both values must be positive before the
                    // division. For example, 1000 and 250 give "исполнить ордер 4 подряд".
                    if (orderEntity.Quantity <= 0 || orderEntity.OpenQuantity <= 0)
                    {
                        errorMessage = "Количество должно быть строго положительным";
                        return false;
                    }
                    resultOrder.Append("\r\nисполнить ордер ");
                    resultOrder.Append(orderEntity.Quantity / orderEntity.OpenQuantity);
                    resultOrder.Append(" подряд");
                    break;
                case QuantityType.Participation:
                    // Participation wording depends on the execution type. Partially caps each
                    // fill at OpenQuantity, and any other execution type caps the amount shown in
                    // quotes at OpenQuantity shares.
                    if (orderEntity.IdExecutionType == ExecutionType.Partially)
                    {
                        resultOrder.Append("\r\nисполнять ордер только частями не более ");
                        resultOrder.Append(orderEntity.OpenQuantity);
                    }
                    else
                    {
                        resultOrder.Append("\r\nобъявлять в котировках не более ");
                        resultOrder.Append(orderEntity.OpenQuantity);
                        resultOrder.Append(" штук");
                    }
                    break;
                case QuantityType.Modifiable:
                    // Relies on BaseOrder, which GenerateLookupParamsNew always loads for the
                    // Modifiable quantity type.
                    resultOrder.Append("\r\nисполнять ордер по частям, пропорционально исполненному количеству ордера №");
                    resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Adds the settle code, offer-specific execution instructions, or penalty and discount
        /// terms. Penalty and discounts are accepted only if the board allows them.
        /// </summary>
        private static bool InsertPart2(IDataStorage dataStorage, StringBuilder resultOrder, ClientOrderEntity orderEntity, OrderParamsNew lookupParams, out string errorMessage)
        {
            // Starts null, so a successful call leaves the caller's errorMessage null even though
            // InsertPart1 had set it to an empty string.
            errorMessage = null;
            // NameSettleCode is non-null only when the lookup step found a non-zero settle code
            // and confirmed that the order's board allows it.
            if (lookupParams.NameSettleCode != null)
            {
                resultOrder.Append("\r\nКод расчетов: ");
                resultOrder.Append(lookupParams.NameSettleCode);
            }
            // Offer orders get the price-bound and deadline instructions instead of penalty and
            // discount terms.
            if (orderEntity.IdOrderType == OrderType.ExitOffer ||
                orderEntity.IdOrderType == OrderType.RfForwardExitOffer)
            {
                resultOrder.Append("\r\nДополнительные инструкции по исполнению поручения:");
                resultOrder.Append("\r\nИсполнять поручение по ");
                // Buy orders accept the stated price or lower, and sell orders the stated price or
                // higher. A direction other than these two leaves the sentence without an ending.
                if (orderEntity.BuySell == OrderDirection.Buy) resultOrder.Append("указанной цене или меньше");
                else if (orderEntity.BuySell == OrderDirection.Sell) resultOrder.Append("указанной цене или больше");

                resultOrder.Append("\r\nИсполнять поручение до ");
                // The offer deadline is WithDrawTime with seconds in the ru-RU format "dd MMM yyyy
                // HH:mm:ss".
                resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));

            }
            else
            {
                // A zero RefundRate means no penalty clause, and the board check is skipped.
                if (orderEntity.RefundRate != 0)
                {
                    // Permission is checked per market board. The message names the board from
                    // lookupParams, which the lookup step loaded from this same IdMarketBoard.
                    if (!dataStorage.IsPenaltyAllowed(orderEntity.IdMarketBoard))
                    {
                        errorMessage = "Penalty is not allowed (2) for MarketBoard " + lookupParams.marketBoardEntity.NameMarketBoard;
                        return false;
                    }
                    resultOrder.Append("\r\nПри заключении сделки оговорить, в соответствии с Правилами Рынка, штраф за неисполнение (просрочку исполнения) обязательств, %: ");
                    resultOrder.Append(orderEntity.RefundRate.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
                }

                // The instructions heading follows a blank line and is printed for every non-offer
                // order, even when no discount clause follows it.
                resultOrder.Append("\r\n\r\nИнструкции:");

                // Discounts are examined only if either bound is non-zero. Both bounds at zero
                // means no discount clause and no permission check.
                if (orderEntity.UpperDiscount != 0 || orderEntity.LowerDiscount != 0)
                {
                    if (!dataStorage.IsDiscountAllowed(orderEntity.IdMarketBoard))
                    {
                        errorMessage = "Disconts are not allowed (2) for MarketBoard " + lookupParams.marketBoardEntity.NameMarketBoard;
                        return false;
                    }
                    // Discounts need Upper > Lower > 0. For example, 15/10 passes, while 10/10 or
                    // 15/0 is rejected.
                    if (orderEntity.UpperDiscount <= orderEntity.LowerDiscount || orderEntity.LowerDiscount <= 0)
                    {
                        errorMessage = "Некорректные параметры LowerDiscount или UpperDiscount";
                        return false;
                    }
                    resultOrder.Append("\r\nПри заключении сделки оговорить, в соответствии с Правилами Рынка, требования к уровню Дисконта (max/min), %: ");
                    resultOrder.Append(orderEntity.UpperDiscount.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
                    resultOrder.Append(" / ");
                    resultOrder.Append(orderEntity.LowerDiscount.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
                }

            }
            return true;
        }

        /// <summary>
        /// Applies only to off-exchange deals on currency instruments, where settlement is at the
        /// Bank of Russia rate.
        /// </summary>
        private static void InsertCurrency(StringBuilder resultOrder, OrderParamsNew lookupParams)
        {
            if (lookupParams.IdObjectGroupActivate == ObjectGroup.Currency &&
                lookupParams.marketBoardEntity.IdMarketType == MarketType.Undefinded)
            {
                // This continues the current line without a line break. The repo template calls it
                // right after the rate line, and the #08 template calls it after the price line
                // or, for offers, after the price-currency line.
                resultOrder.Append(" ");
                resultOrder.Append(lookupParams.SymbolObjectForActivateIdFI);
                resultOrder.Append(" (по официальному курсу (кросс курсу) Банка России на дату урегулирования)");
            }
        }

        /// <summary>
        /// The repo template (#09) quotes a rate instead of a price and has no conditional or
        /// trailing logic.
        /// </summary>
        private static bool NewRepoOrder(IDataStorage dataStorage, ClientOrderEntity orderEntity, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            // Reset first so that every early false return, including a missing direction, yields
            // no text.
            textOrder = null;
            var resultOrder = new StringBuilder(4000);
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "09");

            resultOrder.Append("\r\nСубсчет (Портфель) Клиента: ");
            resultOrder.Append(lookupParams.CodeSubAccount);

            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:\r\n");

            // For repo, a sell is a direct repo and a buy is a reverse repo. Any other direction
            // fails before the market or the issue is printed.
            switch (orderEntity.BuySell)
            {
                case OrderDirection.Sell: resultOrder.Append("продать с условием РЕПО(заключить сделку \"прямое РЕПО\")"); break;
                case OrderDirection.Buy: resultOrder.Append("купить с условием РЕПО(заключить сделку \"обратное РЕПО\")"); break;
                default: errorMessage = "Не указано направление заявки"; return false;
            }
            InsertMarket(resultOrder, lookupParams);
            if (!InsertPart1(resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;

            // Only the listed limit-carrying types print a rate, and the rate is taken from
            // LimitPrice. Order types not listed print no rate line.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Limit:
                case OrderType.MarketOrLimit:
                case OrderType.MarketOrCancel:
                case OrderType.ExitOffer:
                case OrderType.RfForward:
                case OrderType.RfForwardExitOffer:
                    resultOrder.Append("\r\nСтавка, %: ");
                    resultOrder.Append(orderEntity.LimitPrice.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;
            }

            InsertCurrency(resultOrder, lookupParams);

            // The execution wording parallels the #08 template but always speaks of a rate,
            // whatever the price type.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                    resultOrder.Append("\r\nисполнять ордер по лучшей доступной ставке");
                    break;
                case OrderType.MarketOrLimit:
                    resultOrder.Append("\r\nисполнять ордер по средней ставке, не хуже указанной");
                    break;
                case OrderType.MarketOrCancel:
                    resultOrder.Append("\r\nисполнить ордер по единой ставке, не хуже указанной");
                    break;
                case OrderType.Limit:
                case OrderType.ExitOffer:
                case OrderType.RfForward:
                case OrderType.RfForwardExitOffer:
                    resultOrder.Append("\r\nисполнять ордер по ставке, не хуже указанной");
                    break;
            }
            if (!InsertPart2(dataStorage, resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;
            // The activation time is printed before the lifetime. The repo template handles only
            // RestOfDay and AndThen itself and does not call AppendLifeTime.
            InsertActivationTime(resultOrder, orderEntity);
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.RestOfDay:
                    resultOrder.Append("\r\nисполнять ордер до завершения текущего рабочего дня");
                    break;
                case LifeTime.AndThen:
                    // Unlike AppendLifeTime, this AndThen branch prints only the forced execution
                    // at WithDrawTime, with no 23:59:59 deadline. It speaks of a rate (swap price)
                    // instead of a price.
                    resultOrder.Append("\r\nнезамедлительно исполнить ордер по лучшей доступной ставке (своп цене) в заданное время ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;
            }

            textOrder = resultOrder.ToString();
            return true;
        }

        /// <summary>
        /// The template for plain and repo-DI orders (#08). The order of the appends below is the
        /// sentence order of the resulting legal text, so moving a block changes the document's
        /// wording.
        /// </summary>
        private static bool NewOrderNew(IDataStorage dataStorage, ClientOrderEntity orderEntity, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            textOrder = null;
            var resultOrder = new StringBuilder(4000);
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "08");

            resultOrder.Append("\r\nСубсчет (Портфель) Клиента: ");
            resultOrder.Append(lookupParams.CodeSubAccount);
            // Only offer orders print the depo account, taken from the portfolio row by the lookup
            // step.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.ExitOffer:
                case OrderType.RfForwardExitOffer:
                    resultOrder.Append("\r\nДепо счет: ");
                    resultOrder.Append(lookupParams.CodeDepoAccount.ToString());
                    break;
            }
            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:");
            // Offer texts continue on the same line after the colon; all other orders start the
            // action on a new line.
            if (orderEntity.IdOrderType == OrderType.ExitOffer ||
                orderEntity.IdOrderType == OrderType.RfForwardExitOffer)
                resultOrder.Append(' ');
            else
                resultOrder.Append("\r\n");
            // A missing direction fails here, after the header and sub-account lines are already
            // written. Those partial lines are dropped because textOrder stays null.
            switch (orderEntity.BuySell)
            {
                case OrderDirection.Sell: resultOrder.Append("продать"); break;
                case OrderDirection.Buy: resultOrder.Append("купить"); break;
                default: errorMessage = "Не указано направление заявки"; return false;
            }
            InsertMarket(resultOrder, lookupParams);
            // The auction lifetimes extend the action sentence with the auction period. They then
            // get their end-of-execution line later from AppendLifeTime, as other lifetimes do.
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.ClosePeriod:
                    resultOrder.Append(" на послеторговом аукционе (в период закрытия)");
                    break;
                case LifeTime.OpenPeriod:
                    resultOrder.Append(" на предторговом аукционе (в период открытия)");
                    break;
            }

            // InsertPart1 must follow the action sentence. Each block it writes starts with
            // "\r\n", so it continues the document below the market wording.
            if (!InsertPart1(resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;

            // Market, stop and trailing-market orders have no limit, so no price line is printed.
            // Trailing limit types print LimitLevelAlternative instead of LimitPrice.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.Stop:
                case OrderType.TrailingPegged:
                case OrderType.TrailingStop:
                    break;
                default:
                    // The label follows the price type. Gross, Net and Reissue are printed as a
                    // price, Yield as a yield in percent, and BreakEven as a coupon rate in
                    // percent.
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                        case PriceType.Reissue:
                            resultOrder.Append("\r\nЦена: ");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nДоходность, %: ");
                            break;
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nСтавка купона, %: ");
                            break;
                    }
                    if (orderEntity.IdOrderType == OrderType.TrailingLimitPegged ||
                        orderEntity.IdOrderType == OrderType.TrailingStopLimit)
                        resultOrder.Append(orderEntity.LimitLevelAlternative.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    else resultOrder.Append(orderEntity.LimitPrice.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;
            }
            // Offer orders state the price currency, taken from the board's currency object, which
            // must exist.
            if (orderEntity.IdOrderType == OrderType.ExitOffer ||
                orderEntity.IdOrderType == OrderType.RfForwardExitOffer)
            {
                // The price currency comes from the order's board, which is looked up again here
                // rather than taken from lookupParams. Both the board and its currency object must
                // exist, or the order fails.
                MarketBoardEntity marketBoardEntity = dataStorage.MarketBoards(orderEntity.IdMarketBoard);
                if (marketBoardEntity == null)
                {
                    errorMessage = "Маркет боард не найден для: IdMarketBoard = " + orderEntity.IdMarketBoard;
                    return false;
                }

                TSObjectEntity tsObjectEntity = dataStorage.FinObjects(marketBoardEntity.IdObjectCurrency);
                if (tsObjectEntity == null)
                {
                    errorMessage = "Объект не найден для: IdObject = " + marketBoardEntity.IdObjectCurrency;
                    return false;
                }
                resultOrder.Append("\r\nВалюта цены: ");
                resultOrder.Append(tsObjectEntity.NameObject);
            }

            InsertCurrency(resultOrder, lookupParams);
            // InsertPart2 runs before the offer early return, so offers receive their
            // execution-instructions block from it, and all other orders receive the penalty and
            // discount terms.
            if (!InsertPart2(dataStorage, resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;
            // если базовый ордер - на выкуп
            if (orderEntity.IdOrderType == OrderType.ExitOffer ||
                orderEntity.IdOrderType == OrderType.RfForwardExitOffer)
            {
                // Offer texts end after the instructions block. No execution manner, stop
                // condition, controlled parameter, activation time or lifetime lines follow.
                textOrder = resultOrder.ToString();
                return true;
            }
            // The execution manner depends on the order-type family and on the price type's noun.
            // Gross and Net speak of price, Reissue and BreakEven of rate, and Yield of yield.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.Stop:
                case OrderType.TrailingPegged:
                case OrderType.TrailingStop:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной цене");
                            break;
                        case PriceType.Reissue:
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной ставке");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной доходности");
                            break;
                    }
                    break;
                case OrderType.MarketOrLimit:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                            resultOrder.Append("\r\nисполнять ордер по средней цене, не хуже указанной");
                            break;
                        case PriceType.Reissue:
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nисполнять ордер по средней ставке, не хуже указанной");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nисполнять ордер по средней доходности, не хуже указанной");
                            break;
                    }
                    break;
                case OrderType.MarketOrCancel:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                            resultOrder.Append("\r\nисполнить ордер по единой цене, не хуже указанной");
                            break;
                        case PriceType.Reissue:
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nисполнить ордер по единой ставке, не хуже указанной");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nисполнить ордер по единой доходности, не хуже указанной");
                            break;
                    }
                    break;
                case OrderType.Limit:
                case OrderType.StopLimit:
                case OrderType.TrailingLimitPegged:
                case OrderType.DiscountLimit:
                case OrderType.TrailingStopLimit:
                case OrderType.TrailingStopPegged:
                case OrderType.TrailingLimit:
                case OrderType.ExitOffer:
                case OrderType.RfForward:
                case OrderType.RfForwardExitOffer:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                            resultOrder.Append("\r\nисполнять ордер по цене, не хуже указанной");
                            break;
                        case PriceType.Reissue:
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nисполнять ордер по ставке, не хуже указанной");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nисполнять ордер по доходности, не хуже указанной"); break;
                    }
                    break;
            }
            // In this cascade each test runs only when the earlier ones left higher false. The
            // first match picks the stop-condition wording, and the final value of higher decides
            // whether StopPrice is printed below. Stop and StopLimit follow
            // ActivationPriceDirection. The trailing and discount types follow side and price
            // type: a Gross buy or a Net/Reissue/Yield sell gives the "maximum" branch, and the
            // mirror cases give the "minimum" branch. BreakEven matches neither, so it gets no
            // condition line and no StopPrice.
            bool higher = false;
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Stop:
                case OrderType.StopLimit:
                    higher = orderEntity.ActivationPriceDirection == OrderStopPriceDirection.Up;
                    break;
                case OrderType.TrailingPegged:
                case OrderType.TrailingLimitPegged:
                case OrderType.TrailingStop:
                case OrderType.TrailingStopLimit:
                    switch (orderEntity.BuySell)
                    {
                        case OrderDirection.Sell:
                            if (orderEntity.IdPriceType == PriceType.Net ||
                                orderEntity.IdPriceType == PriceType.Reissue ||
                                orderEntity.IdPriceType == PriceType.Yield)
                            {
                                higher = true;
                            }
                            break;
                        case OrderDirection.Buy:
                            higher = orderEntity.IdPriceType == PriceType.Gross;
                            break;
                    }
                    break;
            }
            if (higher)
                resultOrder.Append("\r\nесли максимум значения Контролируемого Параметра не ниже ");
            else
            {

                switch (orderEntity.IdOrderType)
                {
                    case OrderType.Stop:
                    case OrderType.StopLimit:
                        higher = orderEntity.ActivationPriceDirection == OrderStopPriceDirection.Down;
                        break;
                    case OrderType.TrailingPegged:
                    case OrderType.TrailingLimitPegged:
                    case OrderType.TrailingStop:
                    case OrderType.TrailingStopLimit:
                        switch (orderEntity.BuySell)
                        {
                            case OrderDirection.Sell:
                                higher = orderEntity.IdPriceType == PriceType.Gross;
                                break;
                            case OrderDirection.Buy:
                                if (orderEntity.IdPriceType == PriceType.Net ||
                                    orderEntity.IdPriceType == PriceType.Reissue ||
                                    orderEntity.IdPriceType == PriceType.Yield)
                                {
                                    higher = true;
                                }
                                break;
                        }
                        break;
                }
                if (higher)
                    resultOrder.Append("\r\nесли минимум значения Контролируемого Параметра не выше ");
                else
                {
                    // The DiscountLimit checks use the non-strict comparison words "не выше" / "не
                    // ниже", the reverse of the trailing branch above. A match still sets higher,
                    // so StopPrice is printed after the phrase.
                    if (orderEntity.IdOrderType == OrderType.DiscountLimit)
                    {
                        switch (orderEntity.BuySell)
                        {
                            case OrderDirection.Sell:
                                if (orderEntity.IdPriceType == PriceType.Net ||
                                    orderEntity.IdPriceType == PriceType.Reissue ||
                                    orderEntity.IdPriceType == PriceType.Yield)
                                {
                                    higher = true;
                                }
                                break;
                            case OrderDirection.Buy:
                                higher = orderEntity.IdPriceType == PriceType.Gross;
                                break;
                        }
                        if (higher)
                            resultOrder.Append("\r\nесли максимум значения Контролируемого Параметра не выше ");
                        else
                        {
                            switch (orderEntity.BuySell)
                            {
                                case OrderDirection.Sell:
                                    higher = orderEntity.IdPriceType == PriceType.Gross;
                                    break;
                                case OrderDirection.Buy:
                                    if (orderEntity.IdPriceType == PriceType.Net ||
                                        orderEntity.IdPriceType == PriceType.Reissue ||
                                        orderEntity.IdPriceType == PriceType.Yield)
                                    {
                                        higher = true;
                                    }
                                    break;
                            }
                            if (higher)
                                resultOrder.Append("\r\nесли минимум значения Контролируемого Параметра не ниже ");
                            else
                            {
                                higher = false;
                            }
                        }
                    }
                    // TrailingStopPegged and TrailingLimit use strict comparisons ("ниже" /
                    // "выше"). The same two-step test applies: first the "maximum" side, then the
                    // "minimum" side if that failed.
                    if (orderEntity.IdOrderType == OrderType.TrailingStopPegged ||
                        orderEntity.IdOrderType == OrderType.TrailingLimit)
                    {
                        switch (orderEntity.BuySell)
                        {
                            case OrderDirection.Sell:
                                if (orderEntity.IdPriceType == PriceType.Net ||
                                    orderEntity.IdPriceType == PriceType.Reissue ||
                                    orderEntity.IdPriceType == PriceType.Yield)
                                {
                                    higher = true;
                                }
                                break;
                            case OrderDirection.Buy:
                                higher = orderEntity.IdPriceType == PriceType.Gross;
                                break;
                        }
                        if (higher)
                            resultOrder.Append("\r\nесли максимум значения Контролируемого Параметра ниже ");
                        else
                        {
                            switch (orderEntity.BuySell)
                            {
                                case OrderDirection.Sell:
                                    higher = orderEntity.IdPriceType == PriceType.Gross;
                                    break;
                                case OrderDirection.Buy:
                                    if (orderEntity.IdPriceType == PriceType.Net ||
                                        orderEntity.IdPriceType == PriceType.Reissue ||
                                        orderEntity.IdPriceType == PriceType.Yield)
                                    {
                                        higher = true;
                                    }
                                    break;
                            }
                            if (higher)
                                resultOrder.Append("\r\nесли минимум значения Контролируемого Параметра выше ");
                        }

                    }
                }
            }
            // Prints StopPrice only when one of the condition phrases above was appended, so the
            // number always follows its phrase. If no branch matched, nothing is printed.
            if (higher)
                resultOrder.Append(orderEntity.StopPrice.ToString(DoubleFormat, CultureInfo.InvariantCulture));

            // The "otherwise" line introduces the alternative execution rule that the next switch
            // prints for exactly these five discount and trailing types.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.DiscountLimit:
                case OrderType.TrailingStop:
                case OrderType.TrailingStopLimit:
                case OrderType.TrailingStopPegged:
                case OrderType.TrailingLimit:
                    resultOrder.Append("\r\nв ином случае");
                    break;
            }

            switch (orderEntity.IdOrderType)
            {
                case OrderType.TrailingStop:
                case OrderType.TrailingStopPegged:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной цене");
                            break;
                        case PriceType.Reissue:
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной ставке");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной доходности");
                            break;
                        // Returns false without setting errorMessage, so in this one path the
                        // caller gets a failure with a null message.
                        default:
                            return false;
                    }
                    break;
                case OrderType.TrailingLimit:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                        case PriceType.Net:
                            resultOrder.Append("\r\nисполнять ордер по цене, не хуже ");
                            break;
                        case PriceType.Reissue:
                        case PriceType.BreakEven:
                            resultOrder.Append("\r\nисполнять ордер по ставке, не хуже ");
                            break;
                        case PriceType.Yield:
                            resultOrder.Append("\r\nисполнять ордер по доходности, не хуже ");
                            break;
                        default:
                            errorMessage = "Unsuported OrderPriceType" + orderEntity.IdPriceType;
                            return false;
                    }
                    // The trailing limit prints its alternative level after the "не хуже" wording.
                    // For example, 101.25 prints as "101.25".
                    resultOrder.Append(orderEntity.LimitLevelAlternative.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;
                case OrderType.DiscountLimit:
                case OrderType.TrailingStopLimit:
                    // The sign of the printed offset depends on which side the limit sits relative
                    // to the controlled parameter. For example, LimitLevelAlternative 102.5 and
                    // LimitPrice 100 print "2.5" in the "above the minimum" branches, while the
                    // mirrored branches print LimitPrice minus LimitLevelAlternative. A
                    // combination that matches no branch appends nothing.
                    if ((orderEntity.IdOrderType == OrderType.TrailingStopLimit && orderEntity.IdPriceType == PriceType.Gross && orderEntity.BuySell == OrderDirection.Buy) ||
                        (orderEntity.IdOrderType == OrderType.TrailingStopLimit && orderEntity.IdPriceType == PriceType.Net && orderEntity.BuySell == OrderDirection.Sell) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && orderEntity.IdPriceType == PriceType.Gross && orderEntity.BuySell == OrderDirection.Sell) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && orderEntity.IdPriceType == PriceType.Net && orderEntity.BuySell == OrderDirection.Buy))
                    {
                        resultOrder.Append("\r\nисполнять ордер по цене, выше минимального значения Контролируемого Параметра на ");
                        resultOrder.Append((orderEntity.LimitLevelAlternative - orderEntity.LimitPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if ((orderEntity.IdOrderType == OrderType.TrailingStopLimit && orderEntity.IdPriceType == PriceType.Gross && orderEntity.BuySell == OrderDirection.Sell) ||
                        (orderEntity.IdOrderType == OrderType.TrailingStopLimit && orderEntity.IdPriceType == PriceType.Net && orderEntity.BuySell == OrderDirection.Buy) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && orderEntity.IdPriceType == PriceType.Gross && orderEntity.BuySell == OrderDirection.Buy) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && orderEntity.IdPriceType == PriceType.Net && orderEntity.BuySell == OrderDirection.Sell))
                    {
                        resultOrder.Append("\r\nисполнять ордер по цене, ниже максимального значения Контролируемого Параметра на ");
                        resultOrder.Append((orderEntity.LimitPrice - orderEntity.LimitLevelAlternative).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if ((orderEntity.IdOrderType == OrderType.TrailingStopLimit && orderEntity.IdPriceType == PriceType.Yield && orderEntity.BuySell == OrderDirection.Sell) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && orderEntity.IdPriceType == PriceType.Yield && orderEntity.BuySell == OrderDirection.Buy))
                    {
                        resultOrder.Append("\r\nисполнять ордер по доходности, выше минимального значения Контролируемого Параметра на ");
                        resultOrder.Append((orderEntity.LimitLevelAlternative - orderEntity.LimitPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if ((orderEntity.IdOrderType == OrderType.TrailingStopLimit && orderEntity.IdPriceType == PriceType.Yield && orderEntity.BuySell == OrderDirection.Buy) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && orderEntity.IdPriceType == PriceType.Yield && orderEntity.BuySell == OrderDirection.Sell))
                    {
                        resultOrder.Append("\r\nисполнять ордер по доходности, ниже максимального значения Контролируемого Параметра на ");
                        resultOrder.Append((orderEntity.LimitPrice - orderEntity.LimitLevelAlternative).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if ((orderEntity.IdOrderType == OrderType.TrailingStopLimit && (orderEntity.IdPriceType == PriceType.BreakEven || orderEntity.IdPriceType == PriceType.Reissue) && orderEntity.BuySell == OrderDirection.Sell) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && (orderEntity.IdPriceType == PriceType.BreakEven || orderEntity.IdPriceType == PriceType.Reissue) && orderEntity.BuySell == OrderDirection.Buy))
                    {
                        resultOrder.Append("\r\nисполнять ордер по ставке, выше минимального значения Контролируемого Параметра на ");
                        resultOrder.Append((orderEntity.LimitLevelAlternative - orderEntity.LimitPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if ((orderEntity.IdOrderType == OrderType.TrailingStopLimit && (orderEntity.IdPriceType == PriceType.BreakEven || orderEntity.IdPriceType == PriceType.Reissue) && orderEntity.BuySell == OrderDirection.Buy) ||
                        (orderEntity.IdOrderType == OrderType.DiscountLimit && (orderEntity.IdPriceType == PriceType.BreakEven || orderEntity.IdPriceType == PriceType.Reissue) && orderEntity.BuySell == OrderDirection.Sell))
                    {
                        resultOrder.Append("\r\nисполнять ордер по ставке, ниже максимального значения Контролируемого Параметра на ");
                        resultOrder.Append((orderEntity.LimitPrice - orderEntity.LimitLevelAlternative).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    break;
            }
            switch (orderEntity.IdOrderType)
            {
                case OrderType.TrailingStop:
                case OrderType.TrailingStopLimit:
                    bool stopPrice = false;
                    bool limitPrice = false;
                    // Both flags start false. A direction other than Buy or Sell, or an unlisted
                    // price type, leaves them false, and no distance line is printed.
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Gross:
                            switch (orderEntity.BuySell)
                            {
                                case OrderDirection.Buy:
                                    stopPrice = true;
                                    break;
                                case OrderDirection.Sell:
                                    limitPrice = true;
                                    break;
                            }
                            break;
                        case PriceType.Net:
                        case PriceType.Yield:
                        case PriceType.BreakEven:
                        case PriceType.Reissue:
                            switch (orderEntity.BuySell)
                            {
                                case OrderDirection.Buy:
                                    limitPrice = true;
                                    break;
                                case OrderDirection.Sell:
                                    stopPrice = true;
                                    break;
                            }
                            break;
                    }
                    // The trailing distance is the gap between StopPrice and LimitPrice. For
                    // example, StopPrice 105 and LimitPrice 100 print "5". A Gross buy or a
                    // Net/Yield/BreakEven/Reissue sell uses StopPrice-LimitPrice; the opposite
                    // sides use LimitPrice-StopPrice.
                    if (stopPrice)
                    {
                        resultOrder.Append("\r\nесли максимум значения Контролируемого Параметра выше ранее зафиксированного минимума не менее чем на ");
                        resultOrder.Append((orderEntity.StopPrice - orderEntity.LimitPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if (limitPrice)
                    {
                        resultOrder.Append("\r\nесли минимум значения Контролируемого Параметра ниже ранее зафиксированного максимума не менее чем на ");
                        resultOrder.Append((orderEntity.LimitPrice - orderEntity.StopPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    break;
            }
            // The plain order types have no controlled parameter, so the parameter line and the
            // "fixed after" line are skipped for them.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.Limit:
                case OrderType.MarketOrLimit:
                case OrderType.MarketOrCancel:
                case OrderType.ExitOffer:
                case OrderType.RfForward:
                case OrderType.RfForwardExitOffer:
                    break;
                default:
                    // Settlement and Index are printed without any permission check. The remaining
                    // listed control types must pass the check below, and control types not listed
                    // print no parameter line.
                    switch (orderEntity.IdPriceControlType)
                    {
                        case PriceControlType.Settlement:
                            resultOrder.Append("\r\nКонтролируемый Параметр: расчетное значение");
                            break;
                        case PriceControlType.Index:
                            resultOrder.Append("\r\nКонтролируемый Параметр: рассчитываемое организатором торгов значение «рыночной котировки»");
                            break;
                        case PriceControlType.Last:
                        case PriceControlType.LastMinusMax:
                        case PriceControlType.LastMinusYield:
                        case PriceControlType.LastPlusYield:
                        case PriceControlType.Bid:
                        case PriceControlType.HighestPriceDemand:
                        case PriceControlType.BidMinusYield:
                        case PriceControlType.HighestYieldDemand:
                        case PriceControlType.Offer:
                        case PriceControlType.LowestPriceOffer:
                        case PriceControlType.OfferPlusYield:
                        case PriceControlType.LowestYieldOffer:
                            // The parameter name is printed only if it is allowed. Stop and
                            // StopLimit check the market board's matrix. The other conditional
                            // types require a yield-type parameter when the price type is Yield,
                            // and a price-type parameter otherwise. A mismatch silently omits the
                            // line.
                            bool akkPriceControl = false;
                            switch (orderEntity.IdOrderType)
                            {
                                case OrderType.Stop:
                                case OrderType.StopLimit:
                                    // Without a resolved board this check is skipped,
                                    // akkPriceControl stays false, and the parameter name is left
                                    // out.
                                    if (lookupParams.marketBoardEntity != null)
                                    {
                                        if (dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard, orderEntity.IdPriceControlType))
                                        {
                                            akkPriceControl = true;
                                        }
                                    }
                                    break;
                                default:
                                    if (orderEntity.IdPriceType == PriceType.Yield)
                                    {
                                        switch (orderEntity.IdPriceControlType)
                                        {
                                            case PriceControlType.LastMinusYield:
                                            case PriceControlType.LastPlusYield:
                                            case PriceControlType.BidMinusYield:
                                            case PriceControlType.HighestYieldDemand:
                                            case PriceControlType.OfferPlusYield:
                                            case PriceControlType.LowestYieldOffer:
                                                akkPriceControl = true;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        switch (orderEntity.IdPriceControlType)
                                        {
                                            case PriceControlType.Last:
                                            case PriceControlType.LastMinusMax:
                                            case PriceControlType.Bid:
                                            case PriceControlType.HighestPriceDemand:
                                            case PriceControlType.Offer:
                                            case PriceControlType.LowestPriceOffer:
                                                akkPriceControl = true;
                                                break;
                                        }
                                    }
                                    break;
                            }
                            if (akkPriceControl)
                            {
                                // Each control type and its extreme-value variant share one
                                // wording. For example, Bid and HighestPriceDemand both name the
                                // bid price.
                                switch (orderEntity.IdPriceControlType)
                                {
                                    case PriceControlType.Last:
                                    case PriceControlType.LastMinusMax:
                                        resultOrder.Append("\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «цена последней сделки»");
                                        break;
                                    case PriceControlType.LastMinusYield:
                                    case PriceControlType.LastPlusYield:
                                        resultOrder.Append("\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «доходность по цене последней сделки»");
                                        break;
                                    case PriceControlType.Bid:
                                    case PriceControlType.HighestPriceDemand:
                                        resultOrder.Append("\r\nКонтролируемый Параметр: объявляемое организатором торгов, значение «цена спроса»");
                                        break;
                                    case PriceControlType.BidMinusYield:
                                    case PriceControlType.HighestYieldDemand:
                                        resultOrder.Append("\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «доходность по цене спроса»");
                                        break;
                                    case PriceControlType.Offer:
                                    case PriceControlType.LowestPriceOffer:
                                        resultOrder.Append("\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «цена предложения»");
                                        break;
                                    case PriceControlType.OfferPlusYield:
                                    case PriceControlType.LowestYieldOffer:
                                        resultOrder.Append("\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «доходность по цене предложения»");
                                        break;
                                }
                            }
                            break;
                    }
                    break;
            }

            // Only stop types name the instrument whose parameter is watched.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Stop:
                case OrderType.StopLimit:
                    resultOrder.Append(" финансового инструмента «");
                    resultOrder.Append(lookupParams.DescObjectForActivateIdFI);
                    resultOrder.Append("»");
                    break;
            }

            // The market on which the parameter is watched is printed only for stop types. For
            // other conditional types, only the main-session wording is added, after the matrix
            // check against the order's own board.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.Limit:
                case OrderType.MarketOrLimit:
                case OrderType.MarketOrCancel:
                case OrderType.ExitOffer:
                case OrderType.RfForward:
                case OrderType.RfForwardExitOffer:
                    break;
                case OrderType.Stop:
                case OrderType.StopLimit:
                    switch (orderEntity.IdPriceControlType)
                    {
                        case PriceControlType.Index:
                        case PriceControlType.Last:
                        case PriceControlType.LastMinusYield:
                        case PriceControlType.Bid:
                        case PriceControlType.BidMinusYield:
                        case PriceControlType.Offer:
                        case PriceControlType.OfferPlusYield:
                            // This check rejects the whole order, unlike the check above, which
                            // only suppresses the parameter text. The market name printed next
                            // comes from the board of the activation instrument, which
                            // GenerateLookupParamsNew fills only when IdFiActivate is non-zero.
                            if (!dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard, orderEntity.IdPriceControlType))
                            {
                                errorMessage = "Контрольный параметр не найден в матрице доступных параметров (1)";
                                return false;
                            }
                            if (lookupParams.marketBoardEntityForActivateIdFI == null)
                            {
                                errorMessage = "Не задан финансовый инструмент активации";
                                return false;
                            }
                            resultOrder.Append("\r\nна рынке ");
                            resultOrder.Append(lookupParams.marketBoardEntityForActivateIdFI.NameMarketBoard);
                            break;
                        // These extreme-value control types differ from the group above only in
                        // the added main-trading-session wording before the board name.
                        case PriceControlType.LastMinusMax:
                        case PriceControlType.LastPlusYield:
                        case PriceControlType.HighestPriceDemand:
                        case PriceControlType.HighestYieldDemand:
                        case PriceControlType.LowestPriceOffer:
                        case PriceControlType.LowestYieldOffer:
                            if (!dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard, orderEntity.IdPriceControlType))
                            {
                                errorMessage = "Контрольный параметр не найден в матрице доступных параметров (1)";
                                return false;
                            }
                            if (lookupParams.marketBoardEntityForActivateIdFI == null)
                            {
                                errorMessage = "Не задан финансовый инструмент активации";
                                return false;
                            }
                            resultOrder.Append("\r\nв основной период торговой сессии на рынке ");
                            resultOrder.Append(lookupParams.marketBoardEntityForActivateIdFI.NameMarketBoard);
                            break;
                    }
                    break;
                default:
                    // Non-stop conditional types print no board, but they still fail when the
                    // control type is missing from the order board's matrix. Marker (2) in the
                    // message tells this failure apart from the stop check.
                    switch (orderEntity.IdPriceControlType)
                    {
                        case PriceControlType.LastMinusMax:
                        case PriceControlType.LastPlusYield:
                        case PriceControlType.HighestPriceDemand:
                        case PriceControlType.HighestYieldDemand:
                        case PriceControlType.LowestPriceOffer:
                        case PriceControlType.LowestYieldOffer:
                            if (!dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard, orderEntity.IdPriceControlType))
                            {
                                errorMessage = "Контрольный параметр не найден в матрице доступных параметров (2)";
                                return false;
                            }
                            resultOrder.Append("\r\nв основной период торговой сессии");
                            break;
                    }
                    break;
            }

            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.Limit:
                case OrderType.MarketOrLimit:
                case OrderType.MarketOrCancel:
                case OrderType.ExitOffer:
                case OrderType.RfForward:
                case OrderType.RfForwardExitOffer:
                    break;
                default:
                    // A DateTime with zero Ticks is default(DateTime), which is taken to mean that
                    // no activation time was given.
                    if (orderEntity.ActivationTime.Ticks != 0)
                    {
                        // The parameter is fixed from ActivationTime, printed with seconds in
                        // ru-RU. Without an activation time it is fixed from order acceptance.
                        resultOrder.Append("\r\nзафиксированное после ");
                        resultOrder.Append(orderEntity.ActivationTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    }
                    else
                        resultOrder.Append("\r\nзафиксированное после приёма ордера");
                    break;
            }

            // A partial-execution replacement of a conditional order adds that activation waits
            // for any fill of the base order.
            if (orderEntity.IdQuantityType == QuantityType.Modifiable)
            {
                switch (orderEntity.IdOrderType)
                {
                    case OrderType.Market:
                    case OrderType.Limit:
                    case OrderType.MarketOrLimit:
                    case OrderType.MarketOrCancel:
                    case OrderType.ExitOffer:
                    case OrderType.RfForward:
                    case OrderType.RfForwardExitOffer:
                        break;
                    default:
                        resultOrder.Append("\r\nно не ранее любого (в т.ч. частичного) исполнения ордера №");
                        resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);
                        break;
                }
            }
            // In every non-offer #08 text, the activation time comes before the lifetime. Each
            // helper appends nothing when its data is absent or its lifetime isn't listed.
            InsertActivationTime(resultOrder, orderEntity);
            AppendLifeTime(resultOrder, orderEntity);
            textOrder = resultOrder.ToString();
            return true;
        }
        /// <summary>
        /// Writes the lifetime clause. For AndThen it writes both the end-of-day deadline and the
        /// forced execution at WithDrawTime. Lifetimes not listed add nothing.
        /// </summary>
        private static void AppendLifeTime(StringBuilder resultOrder, ClientOrderEntity orderEntity)
        {
            switch (orderEntity.IdLifeTime)
            {

                case LifeTime.Day:
                case LifeTime.CancelDate:
                case LifeTime.AndThen:
                    // The date part comes from WithDrawTime, and the time is always fixed at
                    // 23:59:59 Moscow time.
                    resultOrder.Append("\r\nисполнять ордер до 23:59:59 ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatDays, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;
                // ClosePeriod shares the end-of-day wording with RestOfDay. In the #08 template,
                // its auction wording was already added to the action sentence.
                case LifeTime.RestOfDay:
                case LifeTime.ClosePeriod:
                    resultOrder.Append("\r\nисполнять ордер до завершения текущего рабочего дня");
                    break;
                case LifeTime.OpenPeriod:
                    resultOrder.Append("\r\nисполнять ордер до завершения предторгового аукциона/периода открытия торговой сессии");
                    break;
                case LifeTime.CloseUpdateAuction:
                    // CloseUpdateAuction ends at the nearest auction but at most 30 days after
                    // acceptance. The 30Calendar variant states only the 30-day limit.
                    resultOrder.Append("\r\nисполнять ордер до завершения ближайшего аукциона, но не более 30 дней с момента приёма");
                    break;
                case LifeTime.CloseUpdateAuction30Calendar:
                    resultOrder.Append("\r\nисполнять ордер в течение 30 дней с момента приёма");
                    break;
                // CancelTime prints the exact withdrawal moment with seconds, unlike Day and
                // CancelDate, which print only the date and a fixed end-of-day time.
                case LifeTime.CancelTime:
                    resultOrder.Append("\r\nисполнять ордер до ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;
            }
            // A second pass adds follow-up clauses. Day orders are to stop for good, without
            // resuming, if the exchange rejects them.
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.Day:
                    resultOrder.Append("\r\nнезамедлительно прекратить исполнение ордера без возобновления, если ордер отклонен организатором торгов");
                    break;
                case LifeTime.AndThen:
                    resultOrder.Append("\r\nнезамедлительно исполнить ордер по лучшей доступной цене (доходности, ставке) в заданное время ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;
            }
        }

        /// <summary>
        /// Shared by both new-order templates. The time is printed to the minute with
        /// DateTimeFormat, while the "fixed after" line in the #08 template uses seconds.
        /// </summary>
        private static void InsertActivationTime(StringBuilder resultOrder, ClientOrderEntity orderEntity)
        {
            // Zero Ticks means no activation time, so the line is left out entirely.
            if (orderEntity.ActivationTime.Ticks != 0)
            {
                resultOrder.Append("\r\nприступить к исполнению ордера в заданное время: ");
                resultOrder.Append(orderEntity.ActivationTime.ToString(DateTimeFormat, CultureInfo));
                resultOrder.Append(" (Мск)");
            }
        }

        /// <summary>
        /// The cancel template (#01) needs the base order's outgoing number. Without one, no text
        /// is produced and textOrder is empty rather than null.
        /// </summary>
        private static bool KillOrderNew(ClientOrderEntity orderEntity, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            // BaseOrder is non-null here because the lookup step loads it for every cancel command
            // and fails if it isn't found.
            if (string.IsNullOrEmpty(lookupParams.BaseOrder.ClientNumEDocument))
            {
                // The message quotes the base order's NumEDocument, because the outgoing number it
                // would otherwise name is empty.
                errorMessage = string.Format("У базового ордера {0} отсутствует исходящий номер", lookupParams.BaseOrder.NumEDocument);
                textOrder = string.Empty;
                return false;
            }

            errorMessage = null;
            var resultOrder = new StringBuilder(4000);
            // The cancel header still uses the order entity's IdOrderType to choose between the
            // message title and the instruction title.
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "01");

            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:\r\nнезамедлительно прекратить исполнение ордера (исходящий номер): ");
            resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);
            textOrder = resultOrder.ToString();
            return true;

        }

        /// <summary>
        /// The amend template (#07) changes only the lifetime of the base order.
        /// </summary>
        private static bool EditOrder(ClientOrderEntity orderEntity, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            errorMessage = null;
            var resultOrder = new StringBuilder(4000);
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "07");

            // The amend text refers to the base order by its outgoing number and then states the
            // new lifetime through AppendLifeTime. A lifetime that AppendLifeTime does not list
            // leaves the text ending at the colon.
            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:\r\nпродолжать исполнение ордера (исходящий номер): ");
            resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);

            resultOrder.Append("\r\nс учетом настоящих инструкций:");
            AppendLifeTime(resultOrder, orderEntity);
            textOrder = resultOrder.ToString();
            return true;
        }
        
        /// <summary>
        /// Delegates straight to the storage and adds no checks of its own.
        /// </summary>
        public static Dictionary<uint, long> GetOrderNumbersBySubAccount(IDataStorage dataStorage, int idSubAccount)
        {
            return dataStorage.GetOrderNumbersBySubAccount(idSubAccount);
        }
        /// <summary>
        /// Delegates straight to the storage. The same storage call is used by the lookup step to
        /// load BaseOrder.
        /// </summary>
        public static OrderEntity GetOrderEntity(IDataStorage dataStorage, int idSubAccount, long numEDocument)
        {
            return dataStorage.GetOrderEntity(idSubAccount, numEDocument);
        }

        /// <summary>
        /// Gathers every reference value the templates need and checks consistency first, so the
        /// text builders can assume the lookups succeeded. The order's IdAccount has to equal the
        /// account derived from IdRazdel, or no text is produced.
        /// </summary>
        private static bool GenerateLookupParamsNew(IDataStorage dataStorage, ClientOrderEntity orderEntity, out string errorMessage, out OrderParamsNew orderParams)
        {
            // A fresh OrderParamsNew is created before any check, so even a failed lookup hands
            // back a non-null object with only the fields filled so far.
            orderParams = new OrderParamsNew();
            var itemRazdel = dataStorage.SubAccountRazdels(orderEntity.IdRazdel);
            if (itemRazdel == null)
            {
                errorMessage = string.Format("Невозможно найти строку в справочнике SubAccountRazdels для портфеля {0}", orderEntity.IdRazdel);
                return false;
            }

            if (itemRazdel.IdAccount != orderEntity.IdAccount)
            {
                errorMessage = string.Format("Генеральное соглашение (IdAccount) в поручении ({0}) не совпадает с вычесленным ({1}) по IdRazel",
                    orderEntity.IdAccount, itemRazdel.IdAccount);
                return false;
            }

            // These portfolio values feed the header (client name, agreement number), the
            // sub-account line of both new-order templates, and the depo-account line of offer
            // orders.
            orderParams.IdAccount = itemRazdel.IdAccount;
            orderParams.NameClient = itemRazdel.NameClient;
            orderParams.CodeDepoAccount = itemRazdel.CodeDepoAccount;
            orderParams.NameCustodian = itemRazdel.NameCustodian;
            orderParams.NameDeponent = itemRazdel.NameDeponent;
            orderParams.NameCorCustodian = itemRazdel.NameCorCustodian;
            orderParams.CodeSubAccount = itemRazdel.CodeSubAccount;
            orderParams.CorCodeRazdel = itemRazdel.CorCodeRazdel;

            //если замена по частичному исполнению, ловим оригинальную заявку
            if (orderEntity.IdQuantityType == QuantityType.Modifiable ||
                orderEntity.IdCommandTypeBase == CommandType.KillEDocument ||
               orderEntity.IdCommandTypeBase == CommandType.EditEDocument)
            {
                // The base order is looked up by the new order's own sub-account and
                // NumEDocumentBase, so it must belong to the same sub-account to be found.
                orderParams.BaseOrder = dataStorage.GetOrderEntity(orderEntity.IdSubAccount, orderEntity.NumEDocumentBase);
                if (orderParams.BaseOrder == null)
                {
                    errorMessage = string.Format("Невозможно найти заявку с номером {0}", orderEntity.NumEDocumentBase);
                    return false;
                }
            }

            #region Обычные поручения
            // Market board, object, settle code and activation instrument are resolved only for
            // new orders. For cancel and amend, marketBoardEntity stays unset and only BaseOrder
            // is guaranteed.
            if (orderEntity.IdCommandTypeBase == CommandType.AddEDocument)
            {
                orderParams.marketBoardEntity = dataStorage.MarketBoards(orderEntity.IdMarketBoard);
                string symbolShortName;
                // A board that is found but marked Undefinded is rejected as if it were missing.
                if (orderParams.marketBoardEntity == null ||
                    orderEntity.IdMarketBoard == MarketBoardType.Undefinded)
                {
                    errorMessage = string.Format("Невозможно найти строку в справочнике MarketBoards c id = {0}", orderEntity.IdMarketBoard);
                    return false;
                }
                // DescObject and IdObjectGroup are written directly through out fields of
                // orderParams. The short symbol is not kept.
                if (!dataStorage.GetObjectEntityFields(orderEntity.IdObject, out orderParams.DescObject, out symbolShortName, out orderParams.IdObjectGroup))
                {
                    errorMessage = string.Format("Невозможно найти строку в справочнике Objects c id = {0}", orderEntity.IdObject);
                    return false;
                }
                // A zero IdSettleCode means no settle code. NameSettleCode then stays null and
                // InsertPart2 skips the settlement line. A non-zero code must exist and also be
                // allowed on the order's board.
                if (orderEntity.IdSettleCode != 0)
                {
                    SettleCodeEntity itemCodeCalc = dataStorage.SettleCodes(orderEntity.IdSettleCode);
                    if (itemCodeCalc == null)
                    {
                        errorMessage = string.Format("В таблице SettleCodes не найдена запись IdSettleCode[{0}]", orderEntity.IdSettleCode);
                        return false;
                    }
                    if (!dataStorage.IsSettleCodeValid(orderEntity.IdSettleCode, orderEntity.IdMarketBoard))
                    {
                        errorMessage = string.Format("В таблице AllowedSettleCodes не найдена запись IdSettleCode[{0}], IdMarketBoard[{1}]", orderEntity.IdSettleCode, orderEntity.IdMarketBoard);
                        return false;
                    }
                    orderParams.NameSettleCode = itemCodeCalc.NameSettleCode;
                }

                // A zero IdFiActivate means no activation instrument. The activation description,
                // symbol, object group and board then stay at their defaults.
                if (orderEntity.IdFiActivate != 0)
                {
                    // The activation instrument resolves in three steps: the instrument, then its
                    // object (description, symbol, group), then its own board. Each step fails
                    // with its own message.
                    FinInstrumentEntity itemFinInstrument = dataStorage.FinInstruments(orderEntity.IdFiActivate);
                    if (itemFinInstrument == null)
                    {
                        errorMessage = string.Format("Не найдена строчка в таблице FinInstruments для IdFI = {0}", orderEntity.IdFiActivate);
                        return false;
                    }
                    if (!dataStorage.GetObjectEntityFields(itemFinInstrument.IdObject, out orderParams.DescObjectForActivateIdFI, out orderParams.SymbolObjectForActivateIdFI, out orderParams.IdObjectGroupActivate))
                    {
                        errorMessage = string.Format("В таблице Objects/ObjectTypes не найдена запись для IdObject = {0}", itemFinInstrument.IdObject);
                        return false;
                    }

                    orderParams.marketBoardEntityForActivateIdFI = dataStorage.MarketBoards(itemFinInstrument.IdMarketBoard);
                    if (orderParams.marketBoardEntityForActivateIdFI == null)
                    {
                        errorMessage = string.Format("Не найдена строчка в таблице разделов для IdMarketBoard = {0} у IdFiActivate = {1}", itemFinInstrument.IdMarketBoard, orderEntity.IdFiActivate);
                        return false;
                    }
                }
            }
            #endregion Обычные поручения

            // Offer orders need the issuer name, which is the name of the object's base object.
            // Both lookups must succeed.
            if (orderEntity.IdOrderType == OrderType.ExitOffer ||
                orderEntity.IdOrderType == OrderType.RfForwardExitOffer)
            {
                // This runs for every command type, so a cancel or amend entity whose IdOrderType
                // is an offer type also needs both objects to exist.
                TSObjectEntity tsObjectEntityOffer = dataStorage.FinObjects(orderEntity.IdObject);

                if (tsObjectEntityOffer == null)
                {
                    errorMessage = "Объект не найден для: IdObject = " + orderEntity.IdObject;
                    return false;
                }
                TSObjectEntity tsObjectEntityOfferBase = dataStorage.FinObjects(tsObjectEntityOffer.IdObjectBase);
                if (tsObjectEntityOfferBase == null)
                {
                    errorMessage = "Объект не найден для: IdObjectBase = " + tsObjectEntityOffer.IdObjectBase;
                    return false;
                }
                orderParams.Issuer = tsObjectEntityOfferBase.NameObject;
            }

            // Success clears errorMessage to null, which is what CreateTextDocument passes on when
            // a later branch returns false without a message.
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// The offer types are titled "поручение" with an extra document-type line; all other
        /// orders are titled "сообщение". templateNum is printed as "(#NN)".
        /// </summary>
        private static void GenerateHeaderNew(StringBuilder resultOrder, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, ClientOrderEntity order, string templateNum)
        {
            if (order.IdOrderType == OrderType.ExitOffer ||
                order.IdOrderType == OrderType.RfForwardExitOffer)
                resultOrder.Append("Электронное поручение по системе «Образец-Трейд» (#");
            else
                resultOrder.Append("Электронное сообщение по системе «Образец-Трейд» (#");

            resultOrder.Append(templateNum);

            // The addressee is written in upper case with guillemets here, whereas the withdrawal
            // and transfer texts use mixed case and straight quotes.
            resultOrder.Append(")\r\nКому: АО «ПРИМЕРНАЯ КОМПАНИЯ»");
            if (order.IdOrderType == OrderType.ExitOffer ||
                order.IdOrderType == OrderType.RfForwardExitOffer)
                resultOrder.Append("\r\nВид документа: «Поручение на приобретение ценных бумаг в процессе размещения эмитентом или при первичном публичном размещении»");
            resultOrder.Append("\r\nКлиент: ");
            resultOrder.Append(lookupParams.NameClient);
            resultOrder.Append("\r\nОснование: Генеральное Соглашение № ");
            resultOrder.Append(lookupParams.IdAccount);
            if (order.IdOrderType == OrderType.ExitOffer ||
                order.IdOrderType == OrderType.RfForwardExitOffer)
                resultOrder.Append("\r\nИнициатор поручения: ");
            else
                resultOrder.Append("\r\nИнициатор ордера: ");
            resultOrder.Append(additionalParams.ManagerName);
            resultOrder.Append(" (");
            resultOrder.Append(additionalParams.SysName);
            resultOrder.Append(")\r\nПодтверждено инициатором: ");
            // The confirmation time is the order's SignTime to the minute in ru-RU, labelled as
            // Moscow time. No time-zone conversion is done here.
            resultOrder.Append(order.SignTime.ToString(DateTimeFormat, CultureInfo));
            resultOrder.Append(" (Мск)\r\nИсходящий номер: ");
            // The outgoing number comes from additionalParams, not from the order entity.
            resultOrder.Append(additionalParams.ClientNumEDocument);
        }

        /// <summary>
        /// Joins prefix and counter with a single '-'. Cancel and amend texts quote numbers built
        /// this way, so the format has to stay stable.
        /// </summary>
        public static string CreateClientNumEDocument(string orderPrefix, uint clientOrderNum)
        {
            // The concatenation turns the counter into its decimal digits. For example, prefix
            // "Z1-A" and counter 7 give "Z1-A-7".
            return orderPrefix + '-' + clientOrderNum;
        }

        public static string CreateClientNumEDocument(int idLogin, string idDevice, uint clientOrderNum)
        {
            // The outgoing number has the form "<login in base 36>-<device>-<counter>". For
            // example, login 71, device "A" and counter 5 give "Z1-A-5". Every existing number has
            // this shape, so changing ToBase36 or the separators changes the numbers issued for
            // the same login.
            return CreateClientNumEDocument(ToBase36(idLogin) + '-' + idDevice, clientOrderNum);
        }

        /// <summary>
        /// Writes the digits least significant first, so the result reads in reverse of ordinary
        /// base-36 notation. For example, 71 is 1*36+35, which gives "Z1". Zero and negative values
        /// never enter the loop and give an empty string. Seven characters are enough because
        /// int.MaxValue needs only six base-36 digits.
        /// </summary>
        private static string ToBase36(int value)
        {
            var buffer = new char[7];
            int length = 0;
            // Each pass stores the lowest digit with rest % 36 and drops it with rest /= 36. For
            // 71, the first pass stores 'Z' (35) and leaves 1, and the second pass stores '1' and
            // leaves 0.
            for (int rest = value; rest > 0; rest /= 36)
                buffer[length++] = Digits[rest % 36];
            return new string(buffer, 0, length);
        }

        /// <summary>
        /// ru-RU gives Russian month abbreviations in the "MMM" formats below.
        /// </summary>
        private static readonly CultureInfo CultureInfo = new CultureInfo("ru-RU");

        /// <summary>
        /// Minute precision, used for header confirmation, activation times and the withdrawal and
        /// transfer timestamps.
        /// </summary>
        private const string DateTimeFormat = "dd MMM yyyy HH:mm";
        /// <summary>
        /// Date only, used for the repo second-leg date and the date in the 23:59:59 deadline line.
        /// </summary>
        private const string DateTimeFormatDays = "dd MMM yyyy";
        /// <summary>
        /// Seconds precision, used for offer deadlines, CancelTime, the AndThen forced execution
        /// and the "fixed after" time.
        /// </summary>
        private const string DateTimeFormatSeconds = "dd MMM yyyy HH:mm:ss";
        /// <summary>
        /// Up to eight decimals, with trailing zeros dropped. For example, 101.50 prints as
        /// "101.5".
        /// </summary>
        private const string DoubleFormat = "0.########";
        /// <summary>
        /// Two decimals at most, so 12.345 prints as "12.35".
        /// </summary>
        private const string DoubleFormatSmall = "0.##";

        /// <summary>
        /// Digit table for ToBase36. The index equals the digit value, so index 35 is 'Z'.
        /// </summary>
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";


    }

}
