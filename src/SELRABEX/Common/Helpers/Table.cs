#region Using Directives


#endregion Using Directives

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Базы данных.
    /// </summary>
    public enum Table
    {
        /// <summary>
        /// Table ids are grouped by meaning, not listed in order; check by value before adding a
        /// new one. For example, 4, 5 and 7 are unused.
        /// </summary>
        None = 0,
        AccountWith2ESigns = 73,
        AgentRevisions = 1,
        AllowOrderStatuses = 43,
        AllTrades = 2,
        Certificates = 3,
        ChatMessages = 6,
        ChatUserInfos = 8,
        ClientGTSubAccounts = 90,
        /// <summary>
        /// 90 and 91 sit early in the list, though later ids such as 92 follow further down.
        /// </summary>
        ClientObjectBalanceIdFI = 91,
        ConnectionKeys = 9,
        ConnectionZones = 10,
        Contragents = 65,
        DelayedMarketPrices = 44,
        EDocumentMax = 68,
        EDocuments = 66,
        FalseEDocuments = 67,
        Exchanges = 11,
        ExchangeSessions = 12,
        FinInfo = 13,
        FinInfoExt = 36,
        DeveloperKeys = 69,
        LoginParams = 70,
        FinInfoLog = 34,
        FinInstruments = 14,
        FortsBaseContracts = 25,
        FortsDilers = 63,
        FortsFuturesParams = 26,
        FortsIndexNames = 33,
        FortsMultilegDict = 35,
        FortsOptionsParams = 27,
        FortsVcbContracts = 28,
        FortsVirtualFuturesParams = 29,
        FortsSessContents = 30,
        LinkedFi = 19,
        FortsSessSettl = 20,
        LoginAuth = 52,
        /// <summary>
        /// Ids 49, 71, 72 and 89 are not assigned anywhere in this list.
        /// </summary>
        LoginLastExtNums = 82,
        Logins = 21,
        MarketBoards = 22,
        Markets = 23,
        MicexBoards = 54,
        MicexCurrencies = 64,
        MicexIndexes = 55,
        MicexInstruments = 56,
        MicexFirms = 62,
        MicexMarkets = 57,
        MicexSecurities = 58,
        MicexSettleCodes = 60,
        MicexTradeTimes = 59,
        News = 37,
        NewsAccesses = 38,
        NewsFlows = 39,
        NewsProviders = 40,
        LinkedMultileg = 45,
        ObjectBalancePrices = 46,
        TSBalances = 47,
        TSPositions = 48,
        TSObjects = 50,
        TSFinInfoExt = 85,
        ObjectGroups = 15,
        ObjectLists = 16,
        Objects = 17,
        ObjectTypes = 18,
        Operations = 75,
        OperationsRev = 77,
        ClientSubAccPositions = 84,
        OrdersRev = 78,
        ClientSubAccounts = 83,
        TSAdmUtils = 86,
        TSAccounts = 87,
        TSSubAccounts = 88,
        SettleDates = 76,
        AFinInfo = 79,
        Orders = 74,
        TradeAggregates = 24,
        TradePeriodStatuses = 41,
        TradeLimits = 81,
        SettleCodes = 42,
        SettleTypes = 61,
        SubAccountAccesses = 53,
        SubAccountRazdels = 51,
        WebTasks = 31,
        MicexUsTrades = 80,

        /// <summary>
        /// Перечень обмена сертификатами.
        /// </summary>
        CertificateSave = 92,

        /// <summary>
        /// Обновления по сертификатам.
        /// </summary>
        CertificateUpdate = 93,

        /// <summary>Допустимые поля заявки</summary>
        AllowedOrderParams = 94,

        /// <summary>Допустимые поля заявки при логине</summary>
        AllowedOrderParamsByLogin = 95,

        /// <summary>Допустимые типы скидок заявки</summary>
        AllowedDiscountTypes = 96,

        /// <summary>Допустимые типы неустоек заявки</summary>
        AllowedPenaltyTypes = 97,

        /// <summary>Допустимые типы контроля цены заявки</summary>
        AllowedPriceControlTypes = 98,

        /// <summary>Допустимые коды расчетов заявки</summary>
        AllowedSettleCodes = 99,

        /// <summary>Правила для классов операции</summary>
        RulesControls = 100,

        /// <summary>События по операциям ТС</summary>
        RulesEvents = 101,

        /// <summary>События по операциям ТС для трейлинг стопа</summary>
        TrailingStopEvents = 102,

        /// <summary>Последний id сделки на данный момент в базе шлюза</summary>
        RulesLastTradeNo = 103,

        /// <summary>Процедура выдачи записей; по входному параметру -> orderbook-id возвращает список очередных событий
        /// с обратной связью в виде указателя revision sequence. </summary>
        RulesEventGetRev = 104,

        /// <summary>Обращение к шлюзу для получения последней сделки; процедура вызывается только раз после выдачи записи по 
        /// последнему id сделки из базы (RS_RULES.rules_last_trade_no) и обновления этого номера в базе</summary>
        GateGetLastTrade = 105,

        /// <summary>Планы клиринговых центров.</summary>
        MarketBoardCodes = 106,

        /// <summary>Цены последней сделки к закрытию ММВБ для последней сессии оценочной комиссии (ССПР FORTS:CCP_SECURITY).</summary>
        MicexCCPSecs = 107,

        /// <summary>Правила антиансяптия ММВБ.</summary>
        MicexPriceMoveLimits = 108,

        /// <summary>Транспортные системы -> Учетные записи.</summary>
        AdmUtils = 109,

        /// <summary>Текущие позиции в настоящее время</summary>
        TsCurrPos = 110,

        /// <summary>Торговые счета.</summary>
        ClientAccounts = 111,

        /// <summary>Позиции по COLL_REF_ID на t2</summary>
        RidPos = 113,

        /// <summary>Остаток денег или бумаг в разрезе транспортных систем.</summary>
        TSPositionMoney = 114,

        /// <summary>Коэффициенты вариация.</summary>
        TSMarginPaperCoefs = 115,


        /// <summary>
        /// 112 and 118 to 121 are unused.
        /// </summary>
        GateGetTodayTrade = 116,


        GetIndexesData = 117,


        AbnormalDates = 122,

        /// <summary>
        /// 123 to 125 are unused; ClientMoneyAccounts is the highest id, at 126.
        /// </summary>
        ClientMoneyAccounts = 126,
    }
}
