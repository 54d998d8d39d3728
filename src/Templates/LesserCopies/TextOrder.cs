/*
 * Builds the plain-text wording of client brokerage instructions and returns it through out
 * parameters together with a success flag and an error message. The instructions covered are new
 * orders, repo orders, cancellations, edits, cash withdrawals and cash transfers between portfolio
 * partitions. For orders, CreateTextDocument first runs GenerateLookupParamsNew to resolve
 * portfolio, market board, object and base-order data into a private OrderParamsNew. It then
 * dispatches on command and document type to a builder that opens with GenerateHeaderNew and
 * appends shared fragments such as InsertMarket, InsertPart1, InsertPart2 and AppendLifeTime in a
 * fixed order. Withdrawal and transfer texts are built separately from partition rows and also
 * write currency and placement codes back onto the entity passed in. Numbers are printed with the
 * invariant culture, and most dates with a Russian culture.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using AD.DataStructures;
using SELRABEX.Common;

namespace Templates
{
    public class TextOrder
    {
        /// <summary>
        /// Minute-precision date format. It is used with the Russian culture field below, so MMM
        /// becomes a Russian month abbreviation. It serves the header's confirmation time and the
        /// activation start time.
        /// </summary>
        private const string DateTimeFormat = "dd MMM yyyy HH:mm";
        /// <summary>
        /// Date-only format. In InsertPart1 it is applied without a culture argument, so the repo
        /// second-leg month name there follows the current thread culture. AppendLifeTime passes
        /// the Russian culture explicitly.
        /// </summary>
        private const string DateTimeFormatDays = "dd MMM yyyy";
        /// <summary>
        /// Second-precision date format used with the Russian culture for deadlines, the
        /// primary-placement expiry and the "fixed after" activation moment.
        /// </summary>
        private const string DateTimeFormatSeconds = "dd MMM yyyy HH:mm:ss";
        /// <summary>
        /// Up to eight decimals with trailing zeros dropped. Used with the invariant culture, so
        /// 101.5 prints as "101.5" and 0.123456789 rounds to "0.12345679", with a dot separator.
        /// </summary>
        private const string DoubleFormat = "0.########";
        /// <summary>
        /// At most two decimals with no trailing zeros: 12.5 prints as "12.5" and 3 prints as "3".
        /// Used for discount and penalty percentages.
        /// </summary>
        private const string DoubleFormatSmall = "0.##";
        /// <summary>
        /// Alphabet for ToBase36, indexed by the remainder modulo 36. Index 10 is 'A' and index 35
        /// is 'Z'.
        /// </summary>
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Russian culture used for date formatting. Although this field shares its name with the
        /// type, member access such as CultureInfo.InvariantCulture still binds to the type's
        /// static property. So numbers below use the invariant culture, while calls that pass
        /// CultureInfo alone pass this Russian instance.
        /// </summary>
        private static readonly CultureInfo CultureInfo = new CultureInfo("ru-RU");
        public static IDataStorage DataStorage;

        #region Methods

        /// <param name="dataStorage">хранилище данных для проверки данных поручения</param>
        /// <param name="orderEntity">поручение</param>
        /// <param name="textOrder">текст заявки для клиента</param>
        /// <param name="errorMessage">описание ошибки</param>
        /// <returns>true для успешного преобразования, иначе false</returns>
        public static Boolean CreateTextDocument(IDataStorage dataStorage,
            ClientOrderEntity orderEntity, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            // Setting textOrder to null first means that every early false return below leaves the
            // caller with no text.
            textOrder = null;
            OrderParamsNew lookupParams;
            // Resolves the reference data needed by every order builder. A failure here returns
            // its message unchanged, and on success errorMessage is null until a builder sets it.
            if (!GenerateLookupParamsNew(dataStorage, orderEntity, out errorMessage, out lookupParams))
                return false;

            // Unrecognised command types fall to the default branch. That branch returns false
            // with textOrder null and the null errorMessage left by the successful lookup.
            switch (orderEntity.IdCommandTypeBase) //CommandType.New (1) or CommandType.Cancel (7) or CommandType.Edit (5)
            {
                case CommandType.New:
                    // New commands split by document type: ordinary orders use template number 08
                    // and repo orders use template number 09. Any other document type returns
                    // false.
                    switch (orderEntity.IdDocumentType)
                    {
                        case DocumentType.Order:
                            return NewOrderNew(dataStorage, orderEntity, lookupParams, additionalParams, out textOrder, out errorMessage);
                        case DocumentType.RepoOrder:
                            return NewRepoOrder(dataStorage, orderEntity, lookupParams, additionalParams, out textOrder, out errorMessage);
                        default:
                            return false;
                    }

                case CommandType.Cancel:
                    // Cancel needs lookupParams.BaseOrder, which GenerateLookupParamsNew loads and
                    // null-checks for Cancel commands before this point.
                    return KillOrderNew(orderEntity, lookupParams, additionalParams, out textOrder, out errorMessage);

                case CommandType.Edit:
                    // Edit also relies on BaseOrder, which the lookup loads for Edit commands.
                    return EditOrder(orderEntity, lookupParams, additionalParams, out textOrder, out errorMessage);

                default:
                    return false;
            }
        }

        /// <param name="dataStorage">хранилище данных для проверки данных поручения</param>
        /// <param name="withdrawal">поручение</param>
        /// <param name="textOrder">текст заявки для клиента</param>
        /// <param name="errorMessage">описание ошибки</param>
        /// <returns>true для успешного преобразования, иначе false</returns>
        public static Boolean CreateWithdrawalText(IDataStorage dataStorage,
            ClientWithdrawalOrderEntity withdrawal,
            TemplateAdditionalParams additionalParams,
            out string textOrder,
            out string errorMessage)
        {
            // This builder does not go through GenerateLookupParamsNew. It resolves the partition
            // row itself and rejects the request, naming IdRazdel, when the row is missing.
            SubAccountRazdelEntity subAccountRazdelEntity = dataStorage.SubAccountRazdels(withdrawal.IdRazdel);
            if (subAccountRazdelEntity == null)
            {
                textOrder = null;
                errorMessage = "Невозможно найти строку в справочнике SubAccountRazdels для портфеля " + withdrawal.IdRazdel;
                return false;
            }

            // Chooses the market label from the partition's group. Micex and TOD get labels, and
            // FORTS rejects the withdrawal outright. Any other group keeps the empty label, prints
            // an empty market line and leaves PlaceCode untouched further down.
            string testSignSpotMarketBoard = "";
            //Проверить, можно ли создавать поручения на вывод ДС с данного раздела
            switch (subAccountRazdelEntity.IdRazdelGroup)
            {
                case RazdelGroupType.Micex:
                    testSignSpotMarketBoard = "КЦБ ММВБ";
                    break;

                case RazdelGroupType.TOD:
                    testSignSpotMarketBoard = "ВР(TOD)";
                    break;

                case RazdelGroupType.FORTS:
                    textOrder = null;
                    errorMessage = "Вывод ДС с рынка ФОРТС не поддерживается";
                    return false;
            }

            string symbolObject;
            string descObject;
            ObjectGroup objGroup;
            // Resolves the currency object. Only its symbol is used; the description and group
            // outputs are discarded.
            if (!dataStorage.GetObjectEntityFields((int)withdrawal.IdObjectCurrency, out descObject, out symbolObject,
                    out objGroup))
            {
                textOrder = null;
                errorMessage = "Невозможно найти строку в справочнике Objects c id = " + withdrawal.IdObjectCurrency;
                return false;
            }

            // 4000 is only the initial capacity; the builder grows if the text is longer.
            StringBuilder resultOrder = new StringBuilder(4000);


            resultOrder.AppendLine("Электронное поручение по системе \"Норд-Трейд\"");
            resultOrder.AppendLine("Кому:  АО \"Норд-Инвест\"");
            resultOrder.Append("Основание: Генеральное Соглашение № ");
            // The agreement number printed here is the partition's IdAccount, not a value carried
            // by the withdrawal entity.
            resultOrder.Append(subAccountRazdelEntity.IdAccount);
            resultOrder.AppendLine();
            resultOrder.Append("Клиент: ");
            resultOrder.AppendLine(subAccountRazdelEntity.NameClient);
            // Writes the initiator as "ManagerName(SysName)" with no space before the parenthesis.
            // GenerateHeaderNew writes " (" instead.
            resultOrder.Append("Инициатор поручения: ");
            resultOrder.Append(additionalParams.ManagerName);
            resultOrder.Append('(');
            resultOrder.Append(additionalParams.SysName);
            resultOrder.Append(')');
            resultOrder.AppendLine();
            resultOrder.AppendLine("Поручение: произвести отзыв денежных средств с лицевого брокерского счета");
            resultOrder.Append("Лицевой (брокерский) счет: ");
            resultOrder.AppendLine(withdrawal.MoneyAccount);
            
            resultOrder.Append("Сумма: ");
            // Fixed two decimals with a dot separator, so 1234.5 prints as "1234.50".
            resultOrder.AppendLine(withdrawal.Amount.ToString("0.00", CultureInfo.InvariantCulture));
	 
        
            resultOrder.Append("Валюта: ");
            // Every "RUB" occurrence in the symbol becomes "RUR". The same rewritten value is
            // stored in CurrCode on the next line, so the entity and the text agree.
            resultOrder.AppendLine(symbolObject.Replace("RUB","RUR"));
            withdrawal.CurrCode = symbolObject.Replace("RUB","RUR");
          
            resultOrder.AppendLine("Текущее место резервирования средств");
            resultOrder.Append("\tПортфель: ");
            resultOrder.AppendLine(subAccountRazdelEntity.CodeSubAccount);

            // Side effect on the caller's entity: Place receives the partition code, and PlaceCode
            // is set per group. FORTS has already been rejected, and other groups leave PlaceCode
            // as it was.
            withdrawal.Place = subAccountRazdelEntity.CodeSubAccount;
            switch (subAccountRazdelEntity.IdRazdelGroup)
            {
                case RazdelGroupType.Micex:
                    withdrawal.PlaceCode = "MICEX_SHR";
                    break;

                case RazdelGroupType.TOD:
                    withdrawal.PlaceCode = "MICEX_SELT_TOD";
                    break;
            }
           
            resultOrder.Append("\tТорговая система (рынок): ");
            // Prints the label chosen in the first switch, which may be empty for groups other
            // than Micex and TOD.
            resultOrder.AppendLine(testSignSpotMarketBoard);


            resultOrder.AppendLine("Реквизиты счета  для зачисления выводимых средств:");
            resultOrder.Append("\tПолучатель: ");
            resultOrder.AppendLine(subAccountRazdelEntity.NameClient);
            resultOrder.Append("\t№ счета: ");
            resultOrder.AppendLine(withdrawal.AccNo);
            resultOrder.Append("\tБанк (место открытия счета): ");
            // BranchName falls back to the fixed bank name only when it is null. An empty string
            // is printed as is.
            resultOrder.AppendLine(additionalParams.BranchName ?? "АО \"Норд-Инвест\"");


  
      

            resultOrder.Append("Дата и время подачи: ");
            // Uses the invariant culture with a literal day/month/year layout and no Moscow-time
            // suffix, unlike the Russian-culture formats of the order templates.
            resultOrder.Append(withdrawal.SignTime.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture));

            // result
            textOrder = resultOrder.ToString();
            // Success reports an empty string here, whereas the order builders leave errorMessage
            // null on success.
            errorMessage = string.Empty;
            return true;
        }


        /// <param name="dataStorage">хранилище данных для проверки данных поручения</param>
        /// <param name="transfer">поручение</param>
        /// <param name="textOrder">текст заявки для клиента</param>
        /// <param name="errorMessage">описание ошибки</param>
        /// <returns>true для успешного преобразования, иначе false</returns>
        public static Boolean CreateTransferText(IDataStorage dataStorage,
            ClientTransferOrderEntity transfer,
            TemplateAdditionalParams additionalParams,
            out string textOrder,
            out string errorMessage)
        {
            // Both the source partition (IdRazdel) and the target partition (TargetIdRazdel) must
            // exist. The two error messages share one wording and differ only in the id they
            // print.
            SubAccountRazdelEntity subAccountRazdelEntity = dataStorage.SubAccountRazdels(transfer.IdRazdel);
            if (subAccountRazdelEntity == null)
            {
                textOrder = null;
                errorMessage = "Невозможно найти строку в справочнике SubAccountRazdels для портфеля " + transfer.IdRazdel;
                return false;
            }

            SubAccountRazdelEntity targetSubAccountRazdelEntity = dataStorage.SubAccountRazdels(transfer.TargetIdRazdel);
            if (targetSubAccountRazdelEntity == null)
            {
                textOrder = null;
                errorMessage = "Невозможно найти строку в справочнике SubAccountRazdels для портфеля " + transfer.TargetIdRazdel;
                return false;
            }

            // Market label for the source partition. Unlike the withdrawal builder, FORTS is
            // accepted here and labelled as well.
            string testSignSpotMarketBoard = "";
            switch (subAccountRazdelEntity.IdRazdelGroup)
            {
                case RazdelGroupType.Micex:
                    testSignSpotMarketBoard = "КЦБ ММВБ";
                    break;

                case RazdelGroupType.TOD:
                    testSignSpotMarketBoard = "ВР(TOD)";
                    break;

                case RazdelGroupType.FORTS:
                    testSignSpotMarketBoard = "ФОРТС";
                    break;
            }

            string targetTestSignSpotMarketBoard = "";
            switch (targetSubAccountRazdelEntity.IdRazdelGroup)
            {
                case RazdelGroupType.Micex:
                    targetTestSignSpotMarketBoard = "КЦБ ММВБ";
                    break;

                case RazdelGroupType.TOD:
                    targetTestSignSpotMarketBoard = "ВР(TOD)";
                    break;

                case RazdelGroupType.FORTS:
                    targetTestSignSpotMarketBoard = "ФОРТС";
                    break;
            }


            string symbolObject;
            string descObject;
            ObjectGroup objGroup;
            // Currency lookup for the transfer. Only the symbol is used, rewritten from RUB to RUR
            // as in the withdrawal text.
            if (!dataStorage.GetObjectEntityFields(transfer.IdObjectCurrency, out descObject, out symbolObject,
                    out objGroup))
            {
                textOrder = null;
                errorMessage = "Невозможно найти строку в справочнике Objects c id = " + transfer.IdObjectCurrency;
                return false;
            }


            StringBuilder resultOrder = new StringBuilder(4000);

            resultOrder.AppendLine("Электронное поручение по системе \"Норд-Трейд\"");
            resultOrder.AppendLine("Кому:  АО \"Норд-Инвест\"");
            resultOrder.Append("Основание: Генеральное Соглашение № ");
            resultOrder.Append(subAccountRazdelEntity.IdAccount);
            resultOrder.AppendLine();

            resultOrder.Append("Клиент: ");
            resultOrder.AppendLine(subAccountRazdelEntity.NameClient);
            resultOrder.Append("Инициатор поручения: ");
            resultOrder.Append(additionalParams.ManagerName);
            resultOrder.Append('(');
            resultOrder.Append(additionalParams.SysName);
            resultOrder.Append(')');
            resultOrder.AppendLine();

            resultOrder.Append("Лицевой (брокерский) счет: ");
            resultOrder.AppendLine(transfer.MoneyAccount);

            // The instruction text reserves funds for trading. The target position is written
            // first and the source position second.
            resultOrder.AppendLine("Поручение: зарезервировать денежные средства для участия в торгах");

            resultOrder.Append("Сумма: ");
            resultOrder.AppendLine(transfer.Amount.ToString("0.00", CultureInfo.InvariantCulture));


            resultOrder.Append("Валюта: ");
            resultOrder.AppendLine(symbolObject.Replace("RUB","RUR"));
            // CurrCode on the caller's entity receives the same rewritten symbol that is printed.
            transfer.CurrCode = symbolObject.Replace("RUB", "RUR");


            resultOrder.AppendLine("Реквизиты позиции, на которую произвести резервирование:");
            resultOrder.Append("\tТорговая система (рынок): ");
            resultOrder.AppendLine(targetTestSignSpotMarketBoard);
            resultOrder.Append("\tПортфель: ");
            resultOrder.AppendLine(targetSubAccountRazdelEntity.CodeSubAccount);

            // Target placement fields are written back to the entity. A group outside Micex, TOD
            // and FORTS leaves TargetPlaceCode unchanged.
            transfer.TargetPlace = targetSubAccountRazdelEntity.CodeSubAccount;
            switch (targetSubAccountRazdelEntity.IdRazdelGroup)
            {
                case RazdelGroupType.Micex:
                    transfer.TargetPlaceCode = "MICEX_SHR";
                    break;

                case RazdelGroupType.TOD:
                    transfer.TargetPlaceCode = "MICEX_SELT_TOD";
                    break;
                case RazdelGroupType.FORTS:

                    transfer.TargetPlaceCode = "FORTS";
                    break;
            }
            resultOrder.AppendLine("Реквизиты позиции, за счет которой произвести резервирование:");
            resultOrder.Append("\tТорговая система (рынок): ");
            resultOrder.AppendLine(testSignSpotMarketBoard);
            resultOrder.Append("\tПортфель: ");
            resultOrder.AppendLine(subAccountRazdelEntity.CodeSubAccount);

            // Source placement fields mirror the target ones, using the source partition's code
            // and group.
            transfer.Place = subAccountRazdelEntity.CodeSubAccount;
            switch (subAccountRazdelEntity.IdRazdelGroup)
            {
                case RazdelGroupType.Micex:
                    transfer.PlaceCode = "MICEX_SHR";
                    break;

                case RazdelGroupType.TOD:
                    transfer.PlaceCode = "MICEX_SELT_TOD";
                    break;
                case RazdelGroupType.FORTS:

                    transfer.PlaceCode = "FORTS";
                    break;
            }

            resultOrder.Append("Дата и время подачи: ");
            // Same invariant day/month/year timestamp as the withdrawal text, taken from SignTime.
            resultOrder.Append(transfer.SignTime.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture));

            // result
            textOrder = resultOrder.ToString();
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Continues the direction line. A board of market type None appends " outside organised
        /// markets" to the same line; otherwise a new "Market:" line carries the board name. This
        /// reads lookupParams.marketBoardEntity, which the lookup fills only for New commands.
        /// </summary>
        private static void InsertMarket(StringBuilder resultOrder, OrderParamsNew lookupParams)
        {
            if (lookupParams.marketBoardEntity.IdMarketType == MarketType.None)
            {
                resultOrder.Append(" вне организованных рынков");
            }
            else
            {
                resultOrder.Append("\r\nРынок: ");
                resultOrder.Append(lookupParams.marketBoardEntity.NameMarketBoard);
            }
        }

        /// <summary>
        /// Appends the instrument block: counterparty, issue, issuer, repo second-leg date,
        /// quantity, sum, discount and partial-execution wording. It returns false on the first
        /// failed check. Text appended before a failure is abandoned, because the calling builders
        /// then return without assigning textOrder.
        /// </summary>
        private static bool InsertPart1(
            StringBuilder resultOrder,
            ClientOrderEntity orderEntity,
            OrderParamsNew lookupParams, out string errorMessage)
        {
            // Empty string on success, unlike InsertPart2, which uses null.
            errorMessage = "";
            // Demand-type primary placements need a counterparty and print it under one label.
            // PrimaryPlacementBid also needs it but labels it as the counterparty's sub-account.
            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand
                || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                if (orderEntity.Contragent == null)
                {
                    errorMessage = "Не задан субсчёт контрагента в системе Норд-Трейд";
                    return false;
                }
                resultOrder.Append("\r\nКонтрагент: ");
                resultOrder.Append(orderEntity.Contragent);
            }
            else if (orderEntity.IdOrderType == OrderType.PrimaryPlacementBid)
            {
                if (orderEntity.Contragent == null)
                {
                    errorMessage = "Не задан субсчёт контрагента в системе Норд-Трейд";
                    return false;

                }

                resultOrder.Append("\r\nСубсчёт Контрагента в системе Норд-Трейд: ");
                resultOrder.Append(orderEntity.Contragent);
            }

            resultOrder.Append("\r\nВыпуск: ");
            // DescObject was filled from the Objects lookup of the order's IdObject in
            // GenerateLookupParamsNew.
            resultOrder.Append(lookupParams.DescObject);

            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand
                || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                resultOrder.Append("\r\nЭмитент: ");
                // Issuer is resolved in the lookup from the base object of the ordered object,
                // only for these two demand types.
                resultOrder.Append(lookupParams.Issuer);
            }

            if (orderEntity.IdDocumentType == DocumentType.RepoOrder)
            {
                resultOrder.Append("\r\nДата исполнения  2-й части: ");
                // Repo second-leg date comes from WithDrawTime. No culture is passed here, as
                // noted at the format constant.
                resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatDays));
            }

            // Count-based quantity types print Quantity. The value is appended before the
            // positivity check, so a zero or negative quantity fails after being written, but that
            // text is discarded.
            switch (orderEntity.IdQuantityType)
            {
                case QuantityType.Count:
                case QuantityType.BidToEndOfPart:
                case QuantityType.InProportion:
                case QuantityType.SubstFromWriteAccount:
                case QuantityType.CountAndSum:

                    resultOrder.Append("\r\nКоличество (штук): ");
                    resultOrder.Append(orderEntity.Quantity);
                    if (orderEntity.Quantity <= 0)
                    {
                        errorMessage = "Количество должно быть строго положительным";
                        return false;
                    }

                    break;

                // FiniteVisibility prints OpenQuantity, the visible slice, as the quantity line,
                // and requires it to be positive.
                case QuantityType.FiniteVisibility:
                    resultOrder.Append("\r\nКоличество (штук): ");
                    resultOrder.Append(orderEntity.OpenQuantity);
                    if (orderEntity.OpenQuantity <= 0)
                    {
                        errorMessage = "Открытое количество должно быть строго положительным";
                        return false;
                    }
                    break;
            }

            // Sum-based types print Value. CountAndSum therefore gets both a quantity line and a
            // sum line.
            switch (orderEntity.IdQuantityType)
            {
                case QuantityType.Sum:
                case QuantityType.CountAndSum:
                case QuantityType.SumWithDidcount:
                    resultOrder.Append("\r\nСумма: ");
                    resultOrder.Append(orderEntity.Value.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;
            }

            // Appends the activation object's symbol after the sum when four conditions all hold.
            // The activation object must be in the Account group, the quantity type must be Sum or
            // CountAndSum, the order type must be one of the five listed, and the price type must
            // be Main or Price.
            if (lookupParams.IdObjectGroupActivate == ObjectGroup.Account &&
                (orderEntity.IdQuantityType == QuantityType.Sum || orderEntity.IdQuantityType == QuantityType.CountAndSum)) //(объект для активации есть Дензнаки)
                if (orderEntity.IdOrderType == OrderType.Limited || orderEntity.IdOrderType == OrderType.MarketForCancelV2 || orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand || orderEntity.IdOrderType == OrderType.PrimaryPlacementBid || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
                    if (orderEntity.IdPriceType == PriceType.Main || orderEntity.IdPriceType == PriceType.Price)
                    {
                        resultOrder.Append(" ");
                        resultOrder.Append(lookupParams.SymbolObjectForActivateIdFI);
                    }

            switch (orderEntity.IdQuantityType)
            {
                case QuantityType.SumWithDidcount:
                case QuantityType.CountWithDidcount:
                    resultOrder.Append("\r\nДисконт,%: ");
                    resultOrder.Append(orderEntity.SDiscount.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
                    break;

                case QuantityType.BidToEndOfPart:
                    resultOrder.Append("\r\nчастичное исполнение не допускается");
                    break;

                case QuantityType.FiniteVisibility:
                    // Checks both values again before dividing, so OpenQuantity cannot be zero
                    // here. For example, Quantity 1000 and OpenQuantity 250 print "execute the
                    // order 4 in a row".
                    if (orderEntity.Quantity <= 0 || orderEntity.OpenQuantity <= 0)
                    {
                        errorMessage = "Количество должно быть строго положительным";
                        return false;
                    }
                    resultOrder.Append("\r\nисполнить ордер ");
                    resultOrder.Append(orderEntity.Quantity / orderEntity.OpenQuantity);
                    resultOrder.Append(" подряд");
                    break;

                case QuantityType.InProportion:

                    // With PartlyOnly execution, the open quantity caps each executed part.
                    // Otherwise it caps the amount shown in quotes, followed by a pieces suffix.
                    if (orderEntity.IdExecutionType == ExecutionType.PartlyOnly)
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


                case QuantityType.SubstFromWriteAccount:
                    resultOrder.Append(
                        "\r\nисполнять ордер по частям, пропорционально исполненному количеству ордера №");
                    // Refers to the base order by its client number. BaseOrder is loaded by the
                    // lookup for the SubstFromWriteAccount quantity type.
                    resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Appends the settlement code, the primary-placement execution rules or the penalty and
        /// discount instructions. It checks penalty and discount permissions per market board
        /// through dataStorage, and on success leaves errorMessage null.
        /// </summary>
        private static bool InsertPart2(IDataStorage dataStorage, StringBuilder resultOrder,
            ClientOrderEntity orderEntity,
            OrderParamsNew lookupParams,
            out string errorMessage)
        {
            errorMessage = null;
            // NameSettleCode is set only when the order had a nonzero IdSettleCode that passed
            // both settle-code checks in the lookup.
            if (lookupParams.NameSettleCode != null)
            {
                resultOrder.Append("\r\nКод расчетов: ");
                resultOrder.Append(lookupParams.NameSettleCode);
            }

            // Primary-placement demands get a price-direction rule and an expiry taken from
            // WithDrawTime, then return early. They skip the penalty, the "Instructions:" header
            // and the discount checks.
            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand
                || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                resultOrder.Append("\r\nДополнительные инструкции по исполнению поручения:");
                resultOrder.Append("\r\nИсполнять поручение по ");
                if (orderEntity.BuySell == OrderDirection.Buy)
                {
                    resultOrder.Append("указанной цене или меньше");
                }
                else if (orderEntity.BuySell == OrderDirection.Sell)
                {
                    resultOrder.Append("указанной цене или больше");
                }

                resultOrder.Append("\r\nИсполнять поручение до ");
                resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));

                return true;
            }

            // A nonzero refund rate is printed as a penalty percentage, but only if the order's
            // market board allows penalties; otherwise the whole build fails.
            if (orderEntity.RefundRate != 0)
            {
                if (!dataStorage.IsPenaltyAllowed(orderEntity.IdMarketBoard))
                {
                    errorMessage = "Penalty is not allowed (2) for MarketBoard " + lookupParams.marketBoardEntity.NameMarketBoard;
                    return false;
                }

                resultOrder.Append(
                    "\r\nПри заключении сделки оговорить, в соответствии с Правилами Рынка, штраф за неисполнение (просрочку исполнения) обязательств, %: ");
                resultOrder.Append(orderEntity.RefundRate.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
            }

            // The "Instructions:" header is written for every non-primary order even when no
            // discount follows. The calling builders append their remaining lines after it.
            resultOrder.Append("\r\n\r\nИнструкции:");
            if (orderEntity.UpperDiscount != 0 || orderEntity.LowerDiscount != 0)
            {
                if (!dataStorage.IsDiscountAllowed(orderEntity.IdMarketBoard))
                {
                    errorMessage = "Disconts are not allowed (2) for MarketBoard " + lookupParams.marketBoardEntity.NameMarketBoard;
                    return false;
                }
                // Requires UpperDiscount > LowerDiscount > 0. For example, 20 and 10 pass and
                // print "20 / 10", while 10 and 10, or 15 and 0, are rejected.
                if (orderEntity.UpperDiscount <= orderEntity.LowerDiscount || orderEntity.LowerDiscount <= 0)
                {
                    errorMessage = "Некорректные параметры LowerDiscount или UpperDiscount";
                    return false;
                }
                resultOrder.Append(
                    "\r\nПри заключении сделки оговорить, в соответствии с Правилами Рынка, требования к уровню Дисконта (max/min), %: ");
                resultOrder.Append(orderEntity.UpperDiscount.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
                resultOrder.Append(" / ");
                resultOrder.Append(orderEntity.LowerDiscount.ToString(DoubleFormatSmall, CultureInfo.InvariantCulture));
            }
            return true;
        }

        /// <summary>
        /// Used when the activation object is in the Account group and the order's board is
        /// off-market. It appends the activation symbol and a note that settlement uses the central
        /// bank's official rate on the settlement date.
        /// </summary>
        private static void InsertCurrency(StringBuilder resultOrder, OrderParamsNew lookupParams)
        {
            if (lookupParams.IdObjectGroupActivate == ObjectGroup.Account
                && lookupParams.marketBoardEntity.IdMarketType ==
                MarketType.None) //(объект для активации есть Дензнаки) и вне рынка
            {
                resultOrder.Append(" ");
                resultOrder.Append(lookupParams.SymbolObjectForActivateIdFI);
                resultOrder.Append(
                    " (по официальному курсу (кросс курсу) Банка России на дату урегулирования)");
            }
        }

        /// <summary>
        /// Builds a repo order. The steps run in order: header with template 09, sub-account,
        /// direction phrased as direct or reverse repo, market, instrument block, rate, currency
        /// note, execution mode, instructions, activation time and a reduced lifetime section.
        /// </summary>
        private static bool NewRepoOrder(IDataStorage dataStorage, ClientOrderEntity orderEntity,
            OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            textOrder = null;
            var resultOrder = new StringBuilder(4000);


            // Template number 09 marks the repo form in the header's "(#..)" tag.
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "09");
            resultOrder.Append("\r\nСубсчет (Портфель) Клиента: ");
            resultOrder.Append(lookupParams.CodeSubAccount);

            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:\r\n");
            // Sell maps to a direct repo and Buy to a reverse repo. Any other direction fails with
            // a "direction not specified" message.
            switch (orderEntity.BuySell)
            {
                case OrderDirection.Sell: //Продать
                    resultOrder.Append("продать с условием РЕПО(заключить сделку \"прямое РЕПО\")");
                    break;

                case OrderDirection.Buy: //Купить
                    resultOrder.Append("купить с условием РЕПО(заключить сделку \"обратное РЕПО\")");
                    break;

                default:
                    errorMessage = "Не указано направление заявки";
                    return false;
            }
            
            InsertMarket(resultOrder, lookupParams);
            if (!InsertPart1(resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;
           
            // The rate line prints LimitPrice for the listed types. Market repo orders get no rate
            // line and are described as executing at the best available rate.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Limited:
                case OrderType.Average:
                case OrderType.Single:
                case OrderType.PrimaryPlacementDemand:
                case OrderType.PrimaryPlacementBid:
                case OrderType.PreEmptiveRightDemand:
                    resultOrder.Append("\r\nСтавка, %: ");
                    resultOrder.Append(orderEntity.LimitPrice.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;
            }
            InsertCurrency(resultOrder, lookupParams);
            // Execution wording by order type. Types not listed, such as conditional ones, add
            // nothing here.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                    resultOrder.Append("\r\nисполнять ордер по лучшей доступной ставке");
                    break;

                case OrderType.Average:
                    resultOrder.Append("\r\nисполнять ордер по средней ставке, не хуже указанной");
                    break;

                case OrderType.Single:
                    resultOrder.Append("\r\nисполнить ордер по единой ставке, не хуже указанной");
                    break;

                case OrderType.Limited:
                case OrderType.PrimaryPlacementDemand:
                case OrderType.PrimaryPlacementBid:
                case OrderType.PreEmptiveRightDemand:
                    resultOrder.Append("\r\nисполнять ордер по ставке, не хуже указанной");
                    break;
            }

            // Settlement code, penalty and discount instructions. A refused penalty or discount
            // ends the build with InsertPart2's message.
            if (!InsertPart2(dataStorage, resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;
            
            // Activation start time is printed only when ActivationTime is set.
            InsertActivationTime(resultOrder, orderEntity);

            // Only these two lifetimes add lines for repo orders. AppendLifeTime is not used, so
            // other lifetimes produce no deadline text.
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.TillTheSessionEndOrCancel:
                    resultOrder.Append("\r\nисполнять ордер до завершения текущего рабочего дня");
                    break;

                case LifeTime.ExecuteImmediately:
                    resultOrder.Append("\r\nнезамедлительно исполнить ордер по лучшей доступной ставке (своп цене) в заданное время ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;
                
            }
            
            // On success errorMessage is the null left by InsertPart2.
            textOrder = resultOrder.ToString();
            return true;
        }

        /// <summary>
        /// Builds an ordinary order text in a fixed sequence. It starts with the header, portfolio,
        /// direction, market and instrument block, then the price and instructions.
        /// Primary-placement demands stop there. Other orders go on to execution mode, trigger
        /// condition and stop value, trailing offsets, control parameter and its market, the "fixed
        /// after" moment, the link to a base order, activation time and lifetime.
        /// </summary>
        private static bool NewOrderNew(IDataStorage dataStorage, ClientOrderEntity orderEntity,
            OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            textOrder = null;
            var resultOrder = new StringBuilder(4000);
            
            // Template number 08 marks the ordinary-order form.
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "08");
            
            resultOrder.Append("\r\nСубсчет (Портфель) Клиента: ");
            resultOrder.Append(lookupParams.CodeSubAccount);
            // Demand-type primary placements also print the depo account number from the partition
            // row.
            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand
                || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand
                )
            {
                resultOrder.Append("\r\nДепо счет: ");
                resultOrder.Append(lookupParams.CodeDepoAccount.ToString());
            }

            // For these demand types, the direction verb follows the authorisation phrase on the
            // same line; otherwise it starts a new line.
            bool primaryPlacementAction = (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand
                || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand);
            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:");
            if (primaryPlacementAction)
                resultOrder.Append(" ");
            else
                resultOrder.Append("\r\n");
            switch (orderEntity.BuySell)
            {
                case OrderDirection.Sell:
                    resultOrder.Append("продать");
                    break;

                case OrderDirection.Buy:
                    resultOrder.Append("купить");
                    break;

                default:
                    errorMessage = "Не указано направление заявки";
                    return false;
            }
            
            InsertMarket(resultOrder, lookupParams);
            // Closing and opening auction lifetimes qualify the direction line, for example "buy
            // on the pre-trading auction". Their deadline wording comes later from AppendLifeTime.
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.ForClosing:
                    resultOrder.Append(" на послеторговом аукционе (в период закрытия)");
                    break;

                case LifeTime.ForOpening:
                    resultOrder.Append(" на предторговом аукционе (в период открытия)");
                    break;
            }

            if (!InsertPart1(resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;
            
            // Market-style types print no price line. Other types print a label chosen by price
            // type. Stop-limit variants print LimitLevelAlternative instead of LimitPrice.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.MarketForCancel:
                case OrderType.PhillAndKill:
                case OrderType.SandP:
                    break;
                default:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                        case PriceType.Money:
                            resultOrder.Append("\r\nЦена: ");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nДоходность, %: ");
                            break;

                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nСтавка купона, %: ");
                            break;
                    }

                    if (orderEntity.IdOrderType == OrderType.StopLimit ||
                        orderEntity.IdOrderType == OrderType.StopLimitForCancel)
                        resultOrder.Append(orderEntity.LimitLevelAlternative.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    else
                        resultOrder.Append(orderEntity.LimitPrice.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;
            }

            // Demand types print the price currency. It comes from a fresh board lookup by
            // IdMarketBoard and that board's currency object, and either missing row fails the
            // build.
            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                MarketBoardEntity mb = dataStorage.MarketBoards(orderEntity.IdMarketBoard);
                if (mb == null)
                {
                    errorMessage = "Маркет боард не найден для: IdMarketBoard = " + orderEntity.IdMarketBoard;
                    return false;
                }
                TSObjectEntity objForBuy = dataStorage.FinObjects(mb.IdObjectCurrency);
                if (objForBuy == null)
                {
                    errorMessage = "Объект не найден для: IdObject = " + mb.IdObjectCurrency;
                    return false;
                }
                resultOrder.Append("\r\nВалюта цены: ");
                resultOrder.Append(objForBuy.NameObject);
            }
            InsertCurrency(resultOrder, lookupParams);

            if (!InsertPart2(dataStorage, resultOrder, orderEntity, lookupParams, out errorMessage))
                return false;
            
            // Demand-type primary placements end here. Everything after this point applies to
            // other order types.
            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                textOrder = resultOrder.ToString();
                return true;
            }

            // Execution-mode wording by order type and price type: best available, average, single
            // or limited price, rate or yield. Main and Price share the price wording, and Money
            // and PercentOfCoupon share the rate wording.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.MarketForCancel:
                case OrderType.PhillAndKill:
                case OrderType.SandP:

                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной цене");
                            break;

                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной ставке");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной доходности");
                            break;
                    }

                    break;

                case OrderType.Average:

                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                            resultOrder.Append("\r\nисполнять ордер по средней цене, не хуже указанной");
                            break;

                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nисполнять ордер по средней ставке, не хуже указанной");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nисполнять ордер по средней доходности, не хуже указанной");
                            break;
                    }

                    break;

                case OrderType.Single:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                            resultOrder.Append("\r\nисполнить ордер по единой цене, не хуже указанной");
                            break;

                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nисполнить ордер по единой ставке, не хуже указанной");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nисполнить ордер по единой доходности, не хуже указанной");
                            break;
                    }

                    break;

                case OrderType.Limited:
                case OrderType.MarketForCancelV2:
                case OrderType.StopLimit:
                case OrderType.Iceberg:
                case OrderType.StopLimitForCancel:
                case OrderType.TrailingStopLimit:
                case OrderType.StopForCancel:
                case OrderType.PrimaryPlacementDemand:
                case OrderType.PrimaryPlacementBid:
                case OrderType.PreEmptiveRightDemand:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                            resultOrder.Append("\r\nисполнять ордер по цене, не хуже указанной");
                            break;

                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nисполнять ордер по ставке, не хуже указанной");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nисполнять ордер по доходности, не хуже указанной");
                            break;
                    }

                    break;
            }

            // logicFlag becomes true when a trigger-condition phrase has been written. Its
            // StopPrice value is then appended below. Plain types (Limited, Market, Average,
            // Single and the three primary-placement types) skip the whole block, so no condition
            // or stop value appears for them.
            bool logicFlag = false;
            if (orderEntity.IdOrderType != OrderType.Limited
                && orderEntity.IdOrderType != OrderType.Market
                && orderEntity.IdOrderType != OrderType.Average
                && orderEntity.IdOrderType != OrderType.Single
                && orderEntity.IdOrderType != OrderType.PrimaryPlacementDemand
                && orderEntity.IdOrderType != OrderType.PrimaryPlacementBid
                && orderEntity.IdOrderType != OrderType.PreEmptiveRightDemand)
            {
                // First pass, "if the maximum is not below". MarketForCancel types match when the
                // activation direction is Down. Stop-like types match on Buy with Main, or on Sell
                // with Price, Percent or Money.
                switch (orderEntity.IdOrderType)
                {
                    case OrderType.MarketForCancel:
                    case OrderType.MarketForCancelV2:
                        logicFlag = orderEntity.ActivationPriceDirection == OrderStopPriceDirection.Down;
                        break;

                    case OrderType.PhillAndKill:
                    case OrderType.StopLimit:
                    case OrderType.SandP:
                    case OrderType.StopLimitForCancel:
                        if (orderEntity.BuySell == OrderDirection.Buy)
                        {
                            logicFlag = orderEntity.IdPriceType == PriceType.Main;
                        }
                        else
                        {
                            switch (orderEntity.IdPriceType)
                            {
                                case PriceType.Price:
                                case PriceType.Percent:
                                case PriceType.Money:
                                    logicFlag = true;
                                    break;
                            }
                        }
                        break;
                }

                if (logicFlag)
                    resultOrder.Append("\r\nесли максимум значения Контролируемого Параметра не ниже ");
                else
                {
                    // Second pass, "if the minimum is not above". MarketForCancel types match on
                    // Up. Stop-like types match the mirror cases, Buy with Price, Percent or
                    // Money, or Sell with Main. So PercentOfCoupon with these types writes no
                    // condition.
                    switch (orderEntity.IdOrderType)
                    {
                        case OrderType.MarketForCancel:
                        case OrderType.MarketForCancelV2:
                            logicFlag = orderEntity.ActivationPriceDirection == OrderStopPriceDirection.Up;
                            break;

                        case OrderType.PhillAndKill:
                        case OrderType.StopLimit:
                        case OrderType.SandP:
                        case OrderType.StopLimitForCancel:

                            if (orderEntity.BuySell == OrderDirection.Buy)
                            {
                                switch (orderEntity.IdPriceType)
                                {
                                    case PriceType.Price:
                                    case PriceType.Percent:
                                    case PriceType.Money:
                                        logicFlag = true;
                                        break;
                                }
                            }
                            else
                            {
                                logicFlag = orderEntity.IdPriceType == PriceType.Main;
                            }

                            break;
                    }

                    if (logicFlag)
                        resultOrder.Append("\r\nесли минимум значения Контролируемого Параметра не выше ");
                    else
                    {
                        // Icebergs use the reversed wording "maximum not above" or "minimum not
                        // below" with the same buy/sell and price-type pairing. A PercentOfCoupon
                        // iceberg matches neither pairing and gets no condition.
                        if (orderEntity.IdOrderType == OrderType.Iceberg)
                        {
                            if (orderEntity.BuySell == OrderDirection.Buy)
                            {
                                if (orderEntity.IdPriceType == PriceType.Main)
                                    logicFlag = true;
                            }
                            else
                            {
                                switch (orderEntity.IdPriceType)
                                {
                                    case PriceType.Price:
                                    case PriceType.Percent:
                                    case PriceType.Money:
                                        logicFlag = true;
                                        break;
                                }
                            }

                            if (logicFlag)
                            {
                                resultOrder.Append("\r\nесли максимум значения Контролируемого Параметра не выше ");
                            }
                            else
                            {
                                if (orderEntity.BuySell == OrderDirection.Buy)
                                {
                                    switch (orderEntity.IdPriceType)
                                    {
                                        case PriceType.Price:
                                        case PriceType.Percent:
                                        case PriceType.Money:
                                            logicFlag = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    if (orderEntity.IdPriceType == PriceType.Main)
                                        logicFlag = true;
                                }

                                if (logicFlag)
                                {
                                    resultOrder.Append("\r\nесли минимум значения Контролируемого Параметра не ниже ");
                                }
                                else
                                {
                                    logicFlag = false;
                                }
                            }
                        }

                            
                        // StopForCancel and TrailingStopLimit use strict wording, "maximum below"
                        // or "minimum above", with the same pairing as icebergs. This check is
                        // independent of the Iceberg one, but an order has one type, so at most
                        // one of the two applies.
                        if (orderEntity.IdOrderType == OrderType.StopForCancel
                        || orderEntity.IdOrderType == OrderType.TrailingStopLimit)
                        {
                            if (orderEntity.BuySell == OrderDirection.Buy)
                            {
                                if (orderEntity.IdPriceType == PriceType.Main)
                                    logicFlag = true;
                            }
                            else
                            {
                                switch (orderEntity.IdPriceType)
                                {
                                    case PriceType.Price:
                                    case PriceType.Percent:
                                    case PriceType.Money:
                                        logicFlag = true;
                                        break;
                                }
                            }

                            if (logicFlag)
                            {
                                resultOrder.Append(
                                    "\r\nесли максимум значения Контролируемого Параметра ниже ");
                            }
                            else
                            {
                                if (orderEntity.BuySell == OrderDirection.Buy)
                                {
                                    switch (orderEntity.IdPriceType)
                                    {
                                        case PriceType.Price:
                                        case PriceType.Percent:
                                        case PriceType.Money:
                                            logicFlag = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    if (orderEntity.IdPriceType == PriceType.Main)
                                        logicFlag = true;
                                }

                                if (logicFlag)
                                    resultOrder.Append(
                                        "\r\nесли минимум значения Контролируемого Параметра выше ");
                            }
                        }
                    }
                }
            }

            // The stop value directly follows the condition phrase, so a StopPrice of 98.5 yields
            // "...not below 98.5".
            if (logicFlag)
                resultOrder.Append(orderEntity.StopPrice.ToString(DoubleFormat, CultureInfo.InvariantCulture));

            // These five types describe a second execution branch, so an "otherwise" line
            // introduces it.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Iceberg:
                case OrderType.SandP:
                case OrderType.StopLimitForCancel:
                case OrderType.TrailingStopLimit:
                case OrderType.StopForCancel:
                    resultOrder.Append("\r\nв ином случае");
                    break;
            }

            // C&P and trailing stop-limit orders fall back to best available execution. A price
            // type outside the five handled ends the build with false.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.SandP: //'C&P'
                case OrderType.TrailingStopLimit:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной цене");
                            break;

                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной ставке");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nисполнять ордер по лучшей доступной доходности");
                            break;

                        default:
                            return false;
                    }

                    break;

                // StopForCancel limits the fallback with LimitLevelAlternative. An unsupported
                // price type fails with a message naming it.
                case OrderType.StopForCancel:
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                        case PriceType.Price:
                            resultOrder.Append("\r\nисполнять ордер по цене, не хуже ");
                            break;

                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            resultOrder.Append("\r\nисполнять ордер по ставке, не хуже ");
                            break;

                        case PriceType.Percent:
                            resultOrder.Append("\r\nисполнять ордер по доходности, не хуже ");
                            break;

                        default:
                            errorMessage = "Unsuported OrderPriceType" + orderEntity.IdPriceType;
                            return false;
                    }

                    resultOrder.Append(orderEntity.LimitLevelAlternative.ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    break;

                case OrderType.Iceberg:
                case OrderType.StopLimitForCancel:
                     // Each condition group pairs the two order types with opposite buy/sell
                     // directions. For the first group the offset is LimitLevelAlternative -
                     // LimitPrice: a Buy StopLimitForCancel priced Main with 105 and 100 prints
                     // "above the minimum by 5".
                     if ((orderEntity.IdOrderType == OrderType.StopLimitForCancel && orderEntity.IdPriceType == PriceType.Main &&
                          orderEntity.BuySell == OrderDirection.Buy) ||
                         (orderEntity.IdOrderType == OrderType.StopLimitForCancel && orderEntity.IdPriceType == PriceType.Price &&
                          orderEntity.BuySell == OrderDirection.Sell) ||
                         (orderEntity.IdOrderType == OrderType.Iceberg &&
                          orderEntity.IdPriceType == PriceType.Main &&
                          orderEntity.BuySell == OrderDirection.Sell) ||
                         (orderEntity.IdOrderType == OrderType.Iceberg &&
                          orderEntity.IdPriceType == PriceType.Price && orderEntity.BuySell == OrderDirection.Buy))
                     {
                         //Условия #1 и #2 Цена заявки увеличивается с каждой итерацией
                         resultOrder.Append(
                        "\r\nисполнять ордер по цене, выше минимального значения Контролируемого Параметра на ");
                         resultOrder.Append(
                             (orderEntity.LimitLevelAlternative - orderEntity.LimitPrice).ToString(DoubleFormat,
                                 CultureInfo.InvariantCulture));
                     }
                     else if ((orderEntity.IdOrderType == OrderType.StopLimitForCancel && orderEntity.IdPriceType == PriceType.Main &&
                               orderEntity.BuySell == OrderDirection.Sell) ||
                              (orderEntity.IdOrderType == OrderType.StopLimitForCancel && orderEntity.IdPriceType == PriceType.Price &&
                               orderEntity.BuySell == OrderDirection.Buy) ||
                              (orderEntity.IdOrderType == OrderType.Iceberg &&
                               orderEntity.IdPriceType == PriceType.Main &&
                               orderEntity.BuySell == OrderDirection.Buy) ||
                              (orderEntity.IdOrderType == OrderType.Iceberg &&
                               orderEntity.IdPriceType == PriceType.Price &&
                               orderEntity.BuySell == OrderDirection.Sell))
                     {
                         //Условия #3 и #4 Цена заявки уменьшается с каждой итерацией
                         resultOrder.Append(
                        "\r\nисполнять ордер по цене, ниже максимального значения Контролируемого Параметра на ");
                         resultOrder.Append(
                             (orderEntity.LimitPrice - orderEntity.LimitLevelAlternative).ToString(DoubleFormat,
                                 CultureInfo.InvariantCulture));
                     }
                     else if ((orderEntity.IdOrderType == OrderType.StopLimitForCancel && orderEntity.IdPriceType == PriceType.Percent &&
                               orderEntity.BuySell == OrderDirection.Sell) ||
                              (orderEntity.IdOrderType == OrderType.Iceberg &&
                               orderEntity.IdPriceType == PriceType.Percent &&
                               orderEntity.BuySell == OrderDirection.Buy))
                     {
                         //Условия #8 и #9
                         resultOrder.Append(
                             "\r\nисполнять ордер по доходности, выше минимального значения Контролируемого Параметра на ");
                         resultOrder.Append(
                             (orderEntity.LimitLevelAlternative - orderEntity.LimitPrice).ToString(DoubleFormat,
                                 CultureInfo.InvariantCulture));
                     }
                     else if ((orderEntity.IdOrderType == OrderType.StopLimitForCancel && orderEntity.IdPriceType == PriceType.Percent &&
                               orderEntity.BuySell == OrderDirection.Buy) ||
                              (orderEntity.IdOrderType == OrderType.Iceberg &&
                               orderEntity.IdPriceType == PriceType.Percent &&
                               orderEntity.BuySell == OrderDirection.Sell))
                     {
                         //Условия #14 и #15
                         resultOrder.Append(
                             "\r\nисполнять ордер по доходности, ниже максимального значения Контролируемого Параметра на ");
                         resultOrder.Append(
                             (orderEntity.LimitPrice - orderEntity.LimitLevelAlternative).ToString(DoubleFormat,
                                 CultureInfo.InvariantCulture));
                     }
                     else if ((orderEntity.IdOrderType == OrderType.StopLimitForCancel && (orderEntity.IdPriceType == PriceType.Money ||
                                                                                orderEntity.IdPriceType == PriceType.PercentOfCoupon) &&
                               orderEntity.BuySell == OrderDirection.Sell) ||
                              (orderEntity.IdOrderType == OrderType.Iceberg &&
                               (orderEntity.IdPriceType == PriceType.Money ||
                                orderEntity.IdPriceType == PriceType.PercentOfCoupon) &&
                               orderEntity.BuySell == OrderDirection.Buy))
                     {
                         //Условия #10 и #11 Ставка заявки увеличивается с каждой итерацией
                         resultOrder.Append(
                             "\r\nисполнять ордер по ставке, выше минимального значения Контролируемого Параметра на ");
                         resultOrder.Append(
                             (orderEntity.LimitLevelAlternative - orderEntity.LimitPrice).ToString(DoubleFormat,
                                 CultureInfo.InvariantCulture));
                     }
                     else if ((orderEntity.IdOrderType == OrderType.StopLimitForCancel && (orderEntity.IdPriceType == PriceType.Money ||
                                                                                orderEntity.IdPriceType == PriceType.PercentOfCoupon) &&
                               orderEntity.BuySell == OrderDirection.Buy) ||
                              (orderEntity.IdOrderType == OrderType.Iceberg &&
                               (orderEntity.IdPriceType == PriceType.Money ||
                                orderEntity.IdPriceType == PriceType.PercentOfCoupon) &&
                               orderEntity.BuySell == OrderDirection.Sell))
                     {
                         //Условия #12 и #13 Ставка заявки уменьшается с каждой итерацией
                         resultOrder.Append(
                             "\r\nисполнять ордер по ставке, ниже максимального значения Контролируемого Параметра на ");
                         resultOrder.Append(
                             (orderEntity.LimitPrice - orderEntity.LimitLevelAlternative).ToString(DoubleFormat,
                                 CultureInfo.InvariantCulture));
                     }
                    break;
            }

            // Trailing distance for C&P and StopLimitForCancel. Buy with Main, or Sell with the
            // other price types, reports StopPrice - LimitPrice above a recorded minimum:
            // StopPrice 102 and LimitPrice 100 print 2. The opposite cases report LimitPrice -
            // StopPrice below a recorded maximum.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.SandP: // 'C&P'
                case OrderType.StopLimitForCancel:
                    bool needMax = false, needMin = false;
                    switch (orderEntity.IdPriceType)
                    {
                        case PriceType.Main:
                            if (orderEntity.BuySell == OrderDirection.Buy)
                                needMax = true;
                            else
                                needMin = true;
                            break;

                        case PriceType.Price:
                        case PriceType.Percent:
                        case PriceType.Money:
                        case PriceType.PercentOfCoupon:
                            if (orderEntity.BuySell == OrderDirection.Buy)
                                needMin = true;
                            else
                                needMax = true;

                            break;
                    }

                    if (needMax)
                    {
                        resultOrder.Append(
                            "\r\nесли максимум значения Контролируемого Параметра выше ранее зафиксированного минимума не менее чем на ");
                        resultOrder.Append((orderEntity.StopPrice - orderEntity.LimitPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }
                    else if (needMin)
                    {
                        resultOrder.Append(
                            "\r\nесли минимум значения Контролируемого Параметра ниже ранее зафиксированного максимума не менее чем на ");
                        resultOrder.Append((orderEntity.LimitPrice - orderEntity.StopPrice).ToString(DoubleFormat, CultureInfo.InvariantCulture));
                    }

                    break;
            }

            // Names the control parameter for conditional types. Calculated and
            // organiser-quotation values print unconditionally. The announced-value types print
            // only when needPrice allows the pairing.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.Market:
                case OrderType.Limited:
                case OrderType.Average:
                case OrderType.Single:
                case OrderType.PrimaryPlacementDemand:
                case OrderType.PrimaryPlacementBid:
                case OrderType.PreEmptiveRightDemand:
                    break;

                default:
                    switch (orderEntity.IdPriceControlType)
                    {
                        case PriceControlType.ByCalculation:
                            resultOrder.Append("\r\nКонтролируемый Параметр: расчетное значение");
                            break;

                        case PriceControlType.RecalculatedByOrganizerMarketQuotations:
                            resultOrder.Append(
                                "\r\nКонтролируемый Параметр: рассчитываемое организатором торгов значение «рыночной котировки»");
                            break;

                        case PriceControlType.AnnouncedPriceOfLastOrder:
                        case PriceControlType.AnnouncedPercentOfPriceOfLastOrder:
                        case PriceControlType.AnnouncedPriceOfSell:
                        case PriceControlType.AnnouncedPercentOfPriceOfSell:
                        case PriceControlType.AnnouncedPriceOfOrder:
                        case PriceControlType.AnnouncedPercentOfPriceOfOrder:
                        case PriceControlType.AnnouncedMarketPriceOfLastOrder:
                        case PriceControlType.AnnouncedMarketPercentOfPriceOfLastOrder:
                        case PriceControlType.AsThoughtMarketPriceOfOrder:
                        case PriceControlType.AsThoughtMarketPercentOfOrder:
                        case PriceControlType.AnnouncedMarketCreditPriceOfLastOrder:
                        case PriceControlType.AnnouncedMarketCreditPercentOfPriceOfLastOrder:
                            bool needPrice = false;
                            // For MarketForCancel types, the board must exist and
                            // IsContolParameterValid must accept the parameter. For other types, a
                            // Percent price allows the yield-style parameters and any other price
                            // type allows the price-style ones.
                            if (orderEntity.IdOrderType == OrderType.MarketForCancel ||
                                orderEntity.IdOrderType == OrderType.MarketForCancelV2)
                            {
                                if (lookupParams.marketBoardEntity != null &&
                                    dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard,
                                    orderEntity.IdPriceControlType))
                                    needPrice = true;
                            }
                            else
                            {
                                if (orderEntity.IdPriceType == PriceType.Percent)
                                {
                                    switch (orderEntity.IdPriceControlType)
                                    {
                                        case PriceControlType.AnnouncedPriceOfSell:
                                        case PriceControlType.AnnouncedPercentOfPriceOfSell:
                                        case PriceControlType.AnnouncedMarketPriceOfLastOrder:
                                        case PriceControlType.AnnouncedMarketPercentOfPriceOfLastOrder:
                                        case PriceControlType.AnnouncedMarketCreditPriceOfLastOrder:
                                        case PriceControlType.AnnouncedMarketCreditPercentOfPriceOfLastOrder:
                                            needPrice = true;
                                            break;

                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (orderEntity.IdPriceControlType)
                                    {
                                        case PriceControlType.AnnouncedPriceOfLastOrder:
                                        case PriceControlType.AnnouncedPercentOfPriceOfLastOrder:
                                        case PriceControlType.AnnouncedPriceOfOrder:
                                        case PriceControlType.AnnouncedPercentOfPriceOfOrder:
                                        case PriceControlType.AsThoughtMarketPriceOfOrder:
                                        case PriceControlType.AsThoughtMarketPercentOfOrder:
                                            needPrice = true;
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }

                            if (needPrice)
                            {
                                // Each pair of price and percent variants maps to one
                                // control-parameter label.
                                switch (orderEntity.IdPriceControlType)
                                {
                                    case PriceControlType.AnnouncedPriceOfLastOrder:
                                    case PriceControlType.AnnouncedPercentOfPriceOfLastOrder:

                                        resultOrder.Append(
                                            "\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «цена последней сделки»");
                                        break;

                                    case PriceControlType.AnnouncedPriceOfSell:
                                    case PriceControlType.AnnouncedPercentOfPriceOfSell:
                                        resultOrder.Append(
                                            "\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «доходность по цене последней сделки»");
                                        break;

                                    case PriceControlType.AnnouncedPriceOfOrder:
                                    case PriceControlType.AnnouncedPercentOfPriceOfOrder:
                                        resultOrder.Append(
                                            "\r\nКонтролируемый Параметр: объявляемое организатором торгов, значение «цена спроса»");
                                        break;

                                    case PriceControlType.AnnouncedMarketPriceOfLastOrder:
                                    case PriceControlType.AnnouncedMarketPercentOfPriceOfLastOrder:
                                        resultOrder.Append(
                                            "\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «доходность по цене спроса»");
                                        break;

                                    case PriceControlType.AsThoughtMarketPriceOfOrder:
                                    case PriceControlType.AsThoughtMarketPercentOfOrder:
                                        resultOrder.Append(
                                            "\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «цена предложения»");
                                        break;

                                    case PriceControlType.AnnouncedMarketCreditPriceOfLastOrder:
                                    case PriceControlType.AnnouncedMarketCreditPercentOfPriceOfLastOrder:
                                        resultOrder.Append(
                                            "\r\nКонтролируемый Параметр: объявляемое организатором торгов значение «доходность по цене предложения»");
                                        break;
                                }
                            }
                            break;
                    }

                    break;
            }

            // MarketForCancel types continue the control-parameter line with the activation
            // instrument's name in guillemets, taken from DescObjectForActivateIdFI.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.MarketForCancel:
                case OrderType.MarketForCancelV2:
                    resultOrder.Append(" финансового инструмента «");
                    resultOrder.Append(lookupParams.DescObjectForActivateIdFI);
                    resultOrder.Append("»");
                    break;
            }

            // MarketForCancel types name the activation instrument's market, adding "in the main
            // session period" for percent-style parameters, once the parameter is valid for the
            // order's board. These lines read marketBoardEntityForActivateIdFI, which the lookup
            // fills only when IdFiActivate is nonzero.
            switch (orderEntity.IdOrderType)
            {
                case OrderType.MarketForCancel:
                case OrderType.MarketForCancelV2:
                    switch (orderEntity.IdPriceControlType)
                    {
                        
                        case PriceControlType.RecalculatedByOrganizerMarketQuotations:
                        case PriceControlType.AnnouncedPriceOfLastOrder:
                        case PriceControlType.AnnouncedPriceOfSell:
                        case PriceControlType.AnnouncedPriceOfOrder:
                        case PriceControlType.AnnouncedMarketPriceOfLastOrder:
                        case PriceControlType.AsThoughtMarketPriceOfOrder:
                        case PriceControlType.AnnouncedMarketCreditPriceOfLastOrder:

                            if (
                                !dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard,
                                    orderEntity.IdPriceControlType))
                            {
                                // The "(1)" suffix separates this failure from the "(2)" check on
                                // the other conditional types below.
                                errorMessage = "Контрольный параметр не найден в матрице доступных параметров (1)";
                                return false;
                            }
                            resultOrder.Append("\r\nна рынке ");
                            resultOrder.Append(lookupParams.marketBoardEntityForActivateIdFI.NameMarketBoard);

                            break;

                        case PriceControlType.AnnouncedPercentOfPriceOfLastOrder:
                        case PriceControlType.AnnouncedPercentOfPriceOfSell:
                        case PriceControlType.AnnouncedPercentOfPriceOfOrder:
                        case PriceControlType.AnnouncedMarketPercentOfPriceOfLastOrder:
                        case PriceControlType.AsThoughtMarketPercentOfOrder:
                        case PriceControlType.AnnouncedMarketCreditPercentOfPriceOfLastOrder:
                            if (
                                !dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard,
                                    orderEntity.IdPriceControlType))
                            {
                                errorMessage = "Контрольный параметр не найден в матрице доступных параметров (1)";
                                return false;
                            }
                            resultOrder.Append("\r\nв основной период торговой сессии на рынке ");
                            resultOrder.Append(lookupParams.marketBoardEntityForActivateIdFI.NameMarketBoard);

                            break;
                    }
                    break;

                case OrderType.Market:
                case OrderType.Limited:
                case OrderType.Average:
                case OrderType.Single:
                case OrderType.PrimaryPlacementDemand:
                case OrderType.PrimaryPlacementBid:
                case OrderType.PreEmptiveRightDemand:
                    break;

                // Other conditional types add only the main-session note for percent-style
                // parameters, after the same validity check.
                default:
                    switch (orderEntity.IdPriceControlType)
                    {
                        case PriceControlType.AnnouncedPercentOfPriceOfLastOrder:
                        case PriceControlType.AnnouncedPercentOfPriceOfSell:
                        case PriceControlType.AnnouncedPercentOfPriceOfOrder:
                        case PriceControlType.AnnouncedMarketPercentOfPriceOfLastOrder:
                        case PriceControlType.AsThoughtMarketPercentOfOrder:
                        case PriceControlType.AnnouncedMarketCreditPercentOfPriceOfLastOrder:
                            if (
                                !dataStorage.IsContolParameterValid(lookupParams.marketBoardEntity.IdMarketBoard,
                                    orderEntity.IdPriceControlType))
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
                case OrderType.Limited:
                case OrderType.Average:
                case OrderType.Single:
                case OrderType.PrimaryPlacementDemand:
                case OrderType.PrimaryPlacementBid:
                case OrderType.PreEmptiveRightDemand:
                    break;

                default:
                    // A zero-tick ActivationTime, the DateTime default, counts as unset, so the
                    // parameter is fixed from acceptance of the order.
                    if (orderEntity.ActivationTime.Ticks != 0)
                    {
                        resultOrder.Append("\r\nзафиксированное после ");
                        resultOrder.Append(orderEntity.ActivationTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    }
                    else
                    {
                        resultOrder.Append("\r\nзафиксированное после приёма ордера");
                    }

                    break;
            }

            // Conditional orders in the SubstFromWriteAccount quantity mode also wait for any,
            // including partial, execution of the base order.
            if (orderEntity.IdQuantityType == QuantityType.SubstFromWriteAccount)
            {
                switch (orderEntity.IdOrderType)
                {
                    case OrderType.Market:
                    case OrderType.Limited:
                    case OrderType.Average:
                    case OrderType.Single:
                    case OrderType.PrimaryPlacementDemand:
                    case OrderType.PrimaryPlacementBid:
                    case OrderType.PreEmptiveRightDemand:
                        break;

                    default:
                        resultOrder.Append(
                            "\r\nно не ранее любого (в т.ч. частичного) исполнения ордера №");
                        resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);
                        break;
                }
            }
            // Activation time and lifetime come last, so the deadline lines close the text.
            InsertActivationTime(resultOrder, orderEntity);
            AppendLifeTime(resultOrder, orderEntity);

            textOrder = resultOrder.ToString();
            return true;
        }

        /// <summary>
        /// Writes the order's deadline and any extra lifetime instruction in two passes.
        /// ExecuteImmediately therefore prints both the end-of-day deadline and the
        /// immediate-execution line.
        /// </summary>
        private static void AppendLifeTime(StringBuilder resultOrder, ClientOrderEntity orderEntity)
        {
            // EndOfDaySaturday, Indefinitely and ExecuteImmediately end at 23:59:59 on
            // WithDrawTime's date. ForClosing reads the same as session end. Unlisted lifetimes
            // add nothing here.
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.EndOfDaySaturday:
                case LifeTime.Indefinitely:
                case LifeTime.ExecuteImmediately:
                    resultOrder.Append("\r\nисполнять ордер до 23:59:59 ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatDays, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;

                case LifeTime.ForClosing:     
                case LifeTime.TillTheSessionEndOrCancel: 
                    resultOrder.Append(
                        "\r\nисполнять ордер до завершения текущего рабочего дня");
                    break;

                case LifeTime.ForOpening:                                   
                    resultOrder.Append(
                        "\r\nисполнять ордер до завершения предторгового аукциона/периода открытия торговой сессии");
                    break;

                case LifeTime.NextForClosing:                               
                    resultOrder.Append(
                        "\r\nисполнять ордер до завершения ближайшего аукциона, но не более 30 дней с момента приёма");
                    break;

                case LifeTime.ThirtyDaysSent:                                
                    resultOrder.Append("\r\nисполнять ордер в течение 30 дней с момента приёма");
                    break;

                case LifeTime.TillDate:
                    resultOrder.Append("\r\nисполнять ордер до ");
                    // TillDate uses the full second-precision WithDrawTime rather than the end of
                    // that day.
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;
            }

            // Second pass: EndOfDaySaturday adds a stop-without-resume rule for orders the
            // organiser rejects, and ExecuteImmediately adds the execution moment.
            switch (orderEntity.IdLifeTime)
            {
                case LifeTime.EndOfDaySaturday:
                    resultOrder.Append("\r\nнезамедлительно прекратить исполнение ордера без возобновления, если ордер отклонен организатором торгов");
                    break;

                case LifeTime.ExecuteImmediately:
                    resultOrder.Append("\r\nнезамедлительно исполнить ордер по лучшей доступной цене (доходности, ставке) в заданное время ");
                    resultOrder.Append(orderEntity.WithDrawTime.ToString(DateTimeFormatSeconds, CultureInfo));
                    resultOrder.Append(" (Мск)");
                    break;

            }
        }

        /// <summary>
        /// Prints the start time only when ActivationTime is set, at minute precision in the
        /// Russian culture. The "(Мск)" suffix is a label; the value is printed as stored.
        /// </summary>
        private static void InsertActivationTime(StringBuilder resultOrder, ClientOrderEntity orderEntity)
        {
            if (orderEntity.ActivationTime.Ticks != 0)
            {
                resultOrder.Append("\r\nприступить к исполнению ордера в заданное время: ");
                resultOrder.Append(orderEntity.ActivationTime.ToString(DateTimeFormat, CultureInfo));
                resultOrder.Append(" (Мск)");
            }
        }

        /// <summary>
        /// Cancellation text. It refers to the base order by its client (outgoing) number, so a
        /// base order without one fails. The error then names the base order's internal number
        /// instead.
        /// </summary>
        private static bool KillOrderNew(ClientOrderEntity orderEntity, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            //Пишем экзотику, если нет номера исходящего у базового поручения
            if (string.IsNullOrEmpty(lookupParams.BaseOrder.ClientNumEDocument))
            {
                errorMessage = string.Format("У базового ордера {0} отсутствует исходящий номер", lookupParams.BaseOrder.NumEDocument);
                textOrder = string.Empty;
                return false;
            }
            errorMessage = null;
            var resultOrder = new StringBuilder(4000);
            // Template number 01 marks the cancellation form.
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "01");
            //а здесь уже все стандартно, потому что это отмена по клиентскому номеру
            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:\r\nнезамедлительно прекратить исполнение ордера (исходящий номер): ");
            resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);

            textOrder = resultOrder.ToString();
            return true;
        }

        /// <summary>
        /// Edit text: continues the base order under new instructions, which here consist only of
        /// the lifetime lines from AppendLifeTime.
        /// </summary>
        private static bool EditOrder(ClientOrderEntity orderEntity, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, out string textOrder, out string errorMessage)
        {
            errorMessage = null;
            var resultOrder = new StringBuilder(4000);
            // Template number 07 marks the edit form.
            GenerateHeaderNew(resultOrder, lookupParams, additionalParams, orderEntity, "07");
            resultOrder.Append("\r\nНастоящим поручаю и уполномочиваю:\r\nпродолжать исполнение ордера (исходящий номер): ");
            resultOrder.Append(lookupParams.BaseOrder.ClientNumEDocument);

            resultOrder.Append("\r\nс учетом настоящих инструкций:");
            AppendLifeTime(resultOrder, orderEntity);
            textOrder = resultOrder.ToString();

            return true;
        }

        #endregion Methods

        #region Internal methods

        /// <summary>
        /// Набрать Список сведений о всех заявках, хранящихся в БД по разделу
        /// </summary>
        /// <param name="idSubAccount">основной портфель</param>
        /// <returns>Возвращает список сведений заявок для переданного основного портфеля</returns>
        public static Dictionary<uint, long> GetOrderNumbersBySubAccount(IDataStorage dataStorage, int idSubAccount)
        {
            // Pass-through to the storage; the returned map is not shaped here.
            return dataStorage.GetOrderNumbersBySubAccount(idSubAccount);
        }

        /// <summary>
        /// Загружаем параметры поручения из БД
        /// </summary>
        /// <param name="idSubAccount">основной портфель</param>
        /// <param name="numEDocument">Номер документа</param>
        /// <returns>Возвращает сущность заявки либо ошибку о том, что заявка не найдена</returns>
        public static OrderEntity GetOrderEntity(IDataStorage dataStorage, int idSubAccount, long numEDocument)
        {
            // Pass-through to the storage; the lookup below uses the storage call directly for
            // base orders.
            return dataStorage.GetOrderEntity(idSubAccount, numEDocument);
        }

        /// <param name="dataStorage">хранилище данных для проверки данных поручения</param>
        /// <param name="errorMessage">описание ошибки</param>
        private static bool GenerateLookupParamsNew(IDataStorage dataStorage,
            ClientOrderEntity orderEntity,
            out string errorMessage,
            out OrderParamsNew orderParams)
        {

            #region Подставляем дополнительные параметры по портфелю

           // orderParams is assigned before any check, so a failed lookup still returns a partly
           // filled object. CreateTextDocument ignores it in that case.
           orderParams = new OrderParamsNew();                
            var subAccountRazdelEntity = dataStorage.SubAccountRazdels(orderEntity.IdRazdel);
            if (subAccountRazdelEntity == null)
            {
                errorMessage = "Невозможно найти строку в справочнике SubAccountRazdels для портфеля " + orderEntity.IdRazdel;
                return false;
            }

            // Rejects an order whose agreement (IdAccount) differs from the agreement of the
            // partition it names.
            if (subAccountRazdelEntity.IdAccount != orderEntity.IdAccount) // поручение и портфель не совпадают
            {
                errorMessage = "Генеральное соглашение (IdAccount) в поручении (" + orderEntity.IdAccount +
                               ") не совпадает с вычесленным (" + subAccountRazdelEntity.IdAccount + ") по IdRazel";
                return false;
            }

            // Copies the partition data needed by the header and portfolio lines.
            orderParams.IdAccount = subAccountRazdelEntity.IdAccount;
            orderParams.NameClient = subAccountRazdelEntity.NameClient;
            orderParams.CodeDepoAccount = subAccountRazdelEntity.CodeDepoAccount;
            orderParams.NameCustodian = subAccountRazdelEntity.NameCustodian;
            orderParams.NameDeponent = subAccountRazdelEntity.NameDeponent;
            orderParams.NameCorCustodian = subAccountRazdelEntity.NameCorCustodian;
            orderParams.CodeSubAccount = subAccountRazdelEntity.CodeSubAccount;
            orderParams.CorCodeRazdel = subAccountRazdelEntity.CorCodeRazdel;
           
            #endregion

            #region Определяем базовый док

            // A base order is needed for the SubstFromWriteAccount quantity mode and for
            // cancellations and edits. It is found by the order's IdSubAccount and
            // NumEDocumentBase.
            if (orderEntity.IdQuantityType == QuantityType.SubstFromWriteAccount
                ||
                orderEntity.IdCommandTypeBase == CommandType.Cancel ||
                orderEntity.IdCommandTypeBase == CommandType.Edit)
            {
                orderParams.BaseOrder = dataStorage.GetOrderEntity(orderEntity.IdSubAccount,
                    orderEntity.NumEDocumentBase);

                if (orderParams.BaseOrder == null)
                {
                    errorMessage = "Невозможно найти заявку с номером " + orderEntity.NumEDocumentBase;
                    return false;
                }
            }
            #endregion Определяем базовый док

            #region Проверяем поручение на соответствие

            // Market board, object, settlement code and activation instrument are resolved only
            // for New commands, so cancel and edit texts must not read them.
            if (orderEntity.IdCommandTypeBase == CommandType.New)
            {
                MarketBoardEntity marketBoardEntity = dataStorage.MarketBoards(orderEntity.IdMarketBoard);
                // A board id of MarketBoardType.None is rejected even when the storage returns a
                // row for it.
                if ((marketBoardEntity == null) || (orderEntity.IdMarketBoard == MarketBoardType.None))
                {
                    errorMessage = "Невозможно найти строку в справочнике MarketBoards c id = " +
                                   orderEntity.IdMarketBoard;
                    return false;
                }
                orderParams.marketBoardEntity = marketBoardEntity;

                string symbolObject;
                // DescObject and IdObjectGroup are plain fields rather than properties so they can
                // be passed as out arguments. The symbol output is discarded.
                if (!dataStorage.GetObjectEntityFields(orderEntity.IdObject, out orderParams.DescObject, out symbolObject,
                    out orderParams.IdObjectGroup))
                {
                    errorMessage = "Невозможно найти строку в справочнике Objects c id = " + orderEntity.IdObject;
                    return false;
                }

                // An IdSettleCode of 0 means no settlement code. A nonzero one must exist in
                // SettleCodes and be allowed for the order's board.
                if (orderEntity.IdSettleCode != 0)
                {
                    SettleCodeEntity settleCodeEntity = dataStorage.SettleCodes(orderEntity.IdSettleCode);
                    if (settleCodeEntity == null)
                    {
                        errorMessage = String.Format("В таблице SettleCodes не найдена запись IdSettleCode[{0}]",
                            orderEntity.IdSettleCode);
                        return false;
                    }
                    if (!dataStorage.IsSettleCodeValid(orderEntity.IdSettleCode, orderEntity.IdMarketBoard))
                    {
                        errorMessage = String.Format(
                            "В таблице AllowedSettleCodes не найдена запись IdSettleCode[{0}], IdMarketBoard[{1}]",
                            orderEntity.IdSettleCode, orderEntity.IdMarketBoard);
                        return false;
                    }
                    orderParams.NameSettleCode = settleCodeEntity.NameSettleCode;
                }

                // A nonzero IdFiActivate loads the activation instrument's object description,
                // symbol and group, plus its own market board, all used by conditional-order
                // wording.
                if (orderEntity.IdFiActivate != 0)
                {
                    FinInstrumentEntity ineForActivateIdFiEntity = dataStorage.FinInstruments(orderEntity.IdFiActivate);
                    if (ineForActivateIdFiEntity == null)
                    {
                        errorMessage = "Не найдена строчка в таблице FinInstruments для IdFI = " +
                                       orderEntity.IdFiActivate;
                        return false;
                    }
                    
                    if (!dataStorage.GetObjectEntityFields(ineForActivateIdFiEntity.IdObject,
                        out orderParams.DescObjectForActivateIdFI, 
                        out orderParams.SymbolObjectForActivateIdFI,
                        out orderParams.IdObjectGroupActivate))
                    {
                        errorMessage = String.Format("В таблице Objects/ObjectTypes не найдена запись для IdObject = {0}",
                            ineForActivateIdFiEntity.IdObject);
                        return false;
                    }

                    orderParams.marketBoardEntityForActivateIdFI = dataStorage.MarketBoards(ineForActivateIdFiEntity.IdMarketBoard);
                    if (orderParams.marketBoardEntityForActivateIdFI == null)
                    {
                        errorMessage = String.Format("Не найдена строчка в таблице разделов для IdMarketBoard = {0} у IdFiActivate = {1}",
                            ineForActivateIdFiEntity.IdMarketBoard, orderEntity.IdFiActivate);
                        return false;
                    }
                }
            }
            #endregion Проверяем поручение на соответствие

            // проверки поручений First Part PrimaryPlacement
            if (orderEntity.IdOrderType == OrderType.PrimaryPlacementDemand || orderEntity.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                // Issuer lookup runs for demand-type primary placements whatever the command type.
                // It goes through the ordered object to its base object, and either missing row
                // fails.
                TSObjectEntity objBoardEntityDemand = dataStorage.FinObjects(orderEntity.IdObject);
                if (objBoardEntityDemand == null)
                {
                    errorMessage = "Объект не найден для: IdObject = " + orderEntity.IdObject;
                    return false;
                }
                TSObjectEntity objBase = dataStorage.FinObjects(objBoardEntityDemand.IdObjectBase);
                if (objBase == null)
                {
                    errorMessage = "Объект не найден для: IdObjectBase = " + objBoardEntityDemand.IdObjectBase;
                    return false;
                }
                orderParams.Issuer = objBase.NameObject;
            }


            // Success clears errorMessage to null.
            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Writes the common header. It includes the template number in "(#NN)", recipient, client,
        /// agreement, initiator with system name, confirmation time and outgoing number.
        /// Demand-type primary placements are titled as a "поручение" with an extra document-kind
        /// line and "initiator of the instruction"; other orders are titled "сообщение".
        /// </summary>
        private static void GenerateHeaderNew(StringBuilder resultOrder, OrderParamsNew lookupParams, TemplateAdditionalParams additionalParams, ClientOrderEntity order,
            String templaeNum)
        {
            if (order.IdOrderType == OrderType.PrimaryPlacementDemand
                || order.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                resultOrder.Append("Электронное поручение по системе «Норд-Трейд» (#");
            }
            else
            {
                resultOrder.Append("Электронное сообщение по системе «Норд-Трейд» (#");
            }

            // The template number goes inside the title's tag, so NewOrderNew's header starts with
            // "(#08)".
            resultOrder.Append(templaeNum);
            resultOrder.Append(")\r\nКому: АО «НОРД-ИНВЕСТ»");
            if (order.IdOrderType == OrderType.PrimaryPlacementDemand
                || order.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                resultOrder.Append("\r\nВид документа: «Поручение на приобретение ценных бумаг в процессе размещения эмитентом или при первичном публичном размещении»");
            }

            resultOrder.Append("\r\nКлиент: ");
            resultOrder.Append(lookupParams.NameClient);
            resultOrder.Append("\r\nОснование: Генеральное Соглашение № ");
            resultOrder.Append(lookupParams.IdAccount);
            if (order.IdOrderType == OrderType.PrimaryPlacementDemand
                || order.IdOrderType == OrderType.PreEmptiveRightDemand)
            {
                resultOrder.Append("\r\nИнициатор поручения: ");
            }
            else
            {
                resultOrder.Append("\r\nИнициатор ордера: ");
            }
            resultOrder.Append(additionalParams.ManagerName);
            resultOrder.Append(" (");
            resultOrder.Append(additionalParams.SysName);
            resultOrder.Append(")");
            resultOrder.Append("\r\nПодтверждено инициатором: ");
            // Confirmation time is SignTime at minute precision in the Russian culture, labelled
            // as Moscow time.
            resultOrder.Append(order.SignTime.ToString(DateTimeFormat, CultureInfo));
            resultOrder.Append(" (Мск)");
            resultOrder.Append("\r\nИсходящий номер: ");
            // The outgoing number comes from additionalParams, not from the order entity.
            resultOrder.Append(additionalParams.ClientNumEDocument);
        }

        /// <summary>
        /// Joins prefix and number with a hyphen: "ABC" and 42 give "ABC-42".
        /// </summary>
        public static string CreateClientNumEDocument(string orderPrefix, uint clientOrderNum)
        {            
            return orderPrefix + "-" + clientOrderNum;
        }


        /// <summary>
        /// The prefix is the base-36 login followed by the device id. Login 77, device "D1" and
        /// number 42 give "52-D1-42", per the ToBase36 trace.
        /// </summary>
        public static string CreateClientNumEDocument(int idLogin, string idDevice, uint clientOrderNum)
        {
            return CreateClientNumEDocument(ToBase36(idLogin) + "-" + idDevice, clientOrderNum);
        }

        /// <summary>
        /// Converts a positive int to base 36 by repeated division. For 77, the remainder 5 gives
        /// '5', then 2 gives '2', producing "52": digits are written in the order the remainders
        /// come out. A zero or negative n leaves the loop unentered and returns an empty string.
        /// </summary>
        private static string ToBase36(int n)
        {
            // Seven characters are enough, since int.MaxValue needs six base-36 digits.
            char[] buffer = new char[7];
            int i = 0;
            for (int j = n; j > 0; j /= 36)
            {
                buffer[i++] = Digits[j % 36];
            }
            return new string(buffer, 0, i);

        }

        #endregion Internal methods

        #region Other Support classes and enums

        // Суб - Основной Портфель

        /// <summary>
        /// Хранилище для параметров заявки (для шаблонов)
        /// </summary>
        class OrderParamsNew
        {
            /// <summary>
            /// Генеральное Соглашение
            /// </summary>
            public int IdAccount { get; set; }

            /// <summary>
            /// Код расчетной организации
            /// </summary>
            public SettleCode IdSettleCode { get; set; }

            /// <summary>
            /// Наименование кода расчетной организации
            /// </summary>
            public string NameSettleCode { get; set; }


            #region Данные полученные из справочников по соответствующим ID

            /// <summary>
            /// наименование клиента, которого представляет менеджер
            /// </summary>
            public string NameClient { get; set; }

            /// <summary>
            /// Депо счет
            /// </summary>
            public int CodeDepoAccount { get; set; }


            /// <summary>
            /// Наименование депозитария
            /// </summary>
            public string NameDeponent { get; set; }

            /// <summary>
            /// Наименование кастодиана
            /// </summary>
            public string NameCustodian { get; set; }

            /// <summary>
            /// Наименование корсчета кастодиана
            /// </summary>
            public string NameCorCustodian { get; set; }

            /// <summary>
            /// Идентификатор кода счета для расчетов 
            /// </summary>
            public string CodeSubAccount { get; set; }

            /// <summary>
            /// Идентификатор корсчета для расчетов
            /// </summary>
            public int CorCodeRazdel { get; set; }

            /// <summary>
            /// Описание объекта
            /// </summary>
            public string DescObject;

            /// <summary>
            /// Информация по выпуску
            /// </summary>
            public string Issuer { get; set; }

            /// <summary>
            /// Описаие объекта для активации
            /// </summary>
            public string DescObjectForActivateIdFI;

            /// <summary>
            /// Символ объекта для активации
            /// </summary>
            public string SymbolObjectForActivateIdFI;

            /// <summary>
            /// Board of the order itself, set only for New commands. InsertMarket, InsertCurrency
            /// and the control-parameter checks read it.
            /// </summary>
            public MarketBoardEntity marketBoardEntity { get; set; }

            /// <summary>
            /// Идентификатор группы объекта
            /// </summary>
            public ObjectGroup IdObjectGroup;

            /// <summary>
            /// Идентификатор группы объекта для активации
            /// </summary>
            public ObjectGroup IdObjectGroupActivate;

            /// <summary>
            /// Board of the activation instrument, set only when IdFiActivate is nonzero. The
            /// MarketForCancel wording prints its name.
            /// </summary>
            public MarketBoardEntity marketBoardEntityForActivateIdFI { get; set; }

            #endregion Данные полученные из справочников по соответствующим ID
            /// <summary>
            /// Base order for cancel, edit and SubstFromWriteAccount texts. The lookup sets it and
            /// rejects the order when it is missing.
            /// </summary>
            public OrderEntity BaseOrder { get; set; }
        }

        #endregion Other Support classes and enums
    }
}
