#region Using Directives


#endregion Using Directives

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Performance sensor ids. Ranges group the sensors by subsystem, and a new sensor should take
    /// a free value inside its group's range.
    /// </summary>
    public enum Sensor
    {
        /// <summary>
        /// CPUCore_1 = 1 makes the following members auto-increment, so the cores take 1 to 48 with
        /// no gaps; inserting a member here would shift every later core.
        /// </summary>
        CPUCore_1 = 1, CPUCore_2, CPUCore_3, CPUCore_4, CPUCore_5, CPUCore_6, CPUCore_7, CPUCore_8,
        CPUCore_9, CPUCore_10, CPUCore_11, CPUCore_12, CPUCore_13, CPUCore_14, CPUCore_15, CPUCore_16,
        CPUCore_17, CPUCore_18, CPUCore_19, CPUCore_20, CPUCore_21, CPUCore_22, CPUCore_23, CPUCore_24,
        CPUCore_25, CPUCore_26, CPUCore_27, CPUCore_28, CPUCore_29, CPUCore_30, CPUCore_31, CPUCore_32,
        CPUCore_33, CPUCore_34, CPUCore_35, CPUCore_36, CPUCore_37, CPUCore_38, CPUCore_39, CPUCore_40,
        CPUCore_41, CPUCore_42, CPUCore_43, CPUCore_44, CPUCore_45, CPUCore_46, CPUCore_47, CPUCore_48,

        /// <summary>
        /// 49 to 128 are left free after the core range, which leaves room for more cores without
        /// renumbering.
        /// </summary>
        MemmoryUsedByService = 129,
        IncomingPackets = 131,
        /// <summary>
        /// 130 is skipped between 129 and 131.
        /// </summary>
        PresocketThread = 132,

	/// <summary> Фронт информации</summary>
        /// <summary>СЕНСОРЫ АРХИВА</summary>
        FE4ArchiveRequestSocketBufferQueueOut = 10000,
        /// <summary>
        /// The 10000 range holds front-end sensors; the digit after FE matches the FrontEndType
        /// role, e.g. FE4 with BirzArchAndMediaServer = 4.
        /// </summary>
        FE4ArchiveRequestToArchiveOutgo = 10001,


        /// <summary>СЕНСОРЫ ИНИЦИАЛИЗАЦИИ И ТОРГОВЛИ</summary>

        #region СЕНСОРЫ ИНИЦИАЛИЗАЦИИ 

        FE1AuthRequestSocketBufferQueueOut = 10006,
        /// <summary>
        /// 10002 to 10005 are unused.
        /// </summary>
        FE1AuthRequestToAuthOutgo = 10007,

        #endregion

        /// <summary>
        /// FEPreSocketBufferSize has no FE digit and lies between the init and trading groups.
        /// </summary>
        FEPreSocketBufferSize = 10008,



        #region СЕНСОРЫ ТОРГОВЛИ

        FE2OrderSocketBufferQueueOut = 10009,
        FE2OrderOutgo = 10010,
        
        FE2ClientOrderSocketBufferQueueOut = 10011,
        FE2ClientOrderOutgo = 10012,

        /// <summary>
        /// 10013 to 10027 form five stages of three numbers per callback source: income, queue
        /// pull-out, processing.
        /// </summary>
        FE2_TS_OrderCallbackIncome = 10013,
        FE2_TS_ClientMessageCallbackIncome = 10014,
        FE2_Agent_OrderCallbackIncome = 10015,
        FE2_Limit_RequestCallbackIncome = 10016,
        FE2_Limit_ClientMessageCallbackIncome = 10017,

        FE2_TS_OrderCallbackQueuePullOut = 10018,
        FE2_TS_ClientMessageCallbackQueuePullOut = 10019,
        FE2_Agent_OrderCallbackQueuePullOut = 10020,
        /// <summary>
        /// The Limit income sensor (10016) is named Request while its pull-out (10021) and
        /// processing (10026) are named Response; they still track one stage sequence.
        /// </summary>
        FE2_Limit_ResponseCallbackQueuePullOut =10021,
        FE2_Limit_ClientMessageCallbackQueuePullOut =10022,

        FE2_TS_OrderCallbackProcessing = 10023,
        FE2_TS_ClientMessageCallbackProcessing = 10024,
        FE2_Agent_OrderCallbackProcessing = 10025,
        FE2_Limit_ResponseCallbackProcessing =10026,
        FE2_Limit_ClientMessageCallbackProcessing =10027,
        
        FE2_OrderCallbackSentToClient = 10028,
        FE2_Limit_ResponseCallbackSentToClient =10029,


        #endregion

        /// <summary>СЕНСОРЫ ИНФОРМАЦИИ</summary>
        FE3QuotesSocketIncome = 10035,
        /// <summary>
        /// 10030 to 10034 and 10038 are unused; AllTrade has no AfterPutToInitUpdateQueue sensor,
        /// so 10043 is the last in that set.
        /// </summary>
        FE3QueueSocketIncome = 10036,
        FE3AllTradeSocketIncome = 10037,

        FE3QuotesSocketBufferQueueOut = 10039,
        FE3QueueSocketBufferQueueOut = 10040,
        FE3AllTradeSocketBufferQueueOut = 10041,

        FE3QuotesAfterPutToInitUpdateQueue = 10042,
        FE3QueueAfterPutToInitUpdateQueue = 10043,

        FE3QuotesOutgo = 10044,
        FE3QueueOutgo = 10045,
        FE3AllTradeOutgo = 10046,

        FE_ConnectionKeyReceive = 10050,

        /// <summary>
        /// Test timers sit at 10150 to 10153, apart from the production FE sensors.
        /// </summary>
        TestTimer1 = 10150,
        TestTimer2 = 10151,
        TestTimer3 = 10152,
        TestTimer4 = 10153,
        
        

	/// <summary>Cенсоры сервера информации.</summary>

	/// <summary>Сброс InfoCache в БД</summary>
        DC_SQLSave_AFinInfo = 25002,
        /// <summary>
        /// The 25000s belong to the information server: SQL saves at 25002, before-save and save
        /// stages at 25501 to 25513, reads at 26001.
        /// </summary>
        DC_SQLSave_FortsSessContent = 25003, 
        DC_SQLSave_MicexSecurities = 25004,

        /// <summary>Прибытие входящего пакета от сервиса котировок</summary>
        DCIncomingPacketFromService = 25500,
        DC_BeforeSQLSave_AllTrades = 25501,
        DC_BeforeSQLSave_Orders = 25502,
        DC_BeforeSQLSave_Edoc = 25503,
        DC_BeforeSQLSave_ConnectionKey = 25504,

        /// <summary>
        /// Each save sensor is its before-save sensor plus 9, e.g. AllTrades 25501 becomes 25510
        /// and Orders 25502 becomes 25511.
        /// </summary>
        DC_SQLSave_AllTrades = 25510,
        DC_SQLSave_Orders = 25511,
        DC_SQLSave_Edoc = 25512,
        DC_SQLSave_ConnectionKey = 25513,

        DC_SQLRead_FinInfoExt = 26001,
        DC_SQLRead_TSFinInfoExt = 26002,
        DC_SQLRead_ConnectionsKey = 26003,


        #region ОРД:
        
        /// <summary>
        /// 31000 to 31005 belong to the order agent; 32000 to 32008 belong to the MICEX agent, with
        /// waiting, processing and sending for each stream.
        /// </summary>
        AgentOrderBookWaiting = 31000,
        AgentOrderBookTransaction = 31001,
        AgentOrderBookProcess = 31002,
        AgentOrderBookSend = 31003,

        AgentOurOrderProcess = 31004,
        AgentOurOperationProcess = 31005,
        
        #endregion

        #region OPD MICEX:

        MicexAgentOrderBookWaiting = 32000,
        MicexAgentOrderBookProcessing = 32001,
        MicexAgentOrderBookSending = 32002,
        MicexAgentFinInfoWaiting = 32003,
        MicexAgentFinInfoProcessing = 32004,
        MicexAgentFinInfoSending = 32005,
        MicexAgentTradeWaiting = 32006,
        MicexAgentTradeProcessing = 32007,
        MicexAgentTradeSending = 32008,
        
        #endregion

        #region ConstantOrderService SENSORS:

        /// <summary>Время проверки заявки правилом по выбору направления заявки</summary>
        COSRulesOrderType = 60000,
        /// <summary>Время проверки заявки правилами Трейлинг стопа на покупку</summary>
        COSRulesTRLBuy = 60001,
        /// <summary>Время проверки заявки правилами Трейлинг стопа на продажу</summary>
        COSRulesTRLSell = 60002,
        /// <summary>Время проверки заявки правилами Трейлинг стопа с защ. спредом на продажу</summary>
        COSRulesTRSLSell = 60003,
        /// <summary>Время проверки заявки правилами Трейлинг стопа с защ. спредом на покупку</summary>
        COSRulesTRSLBuy = 60004,
        /// <summary>Время проверки заявки правилами периода торгов</summary>
        COSRulesTradePeriodFinInfoData = 60005,
        /// <summary>Время проверки правилами расширения основной информации (Цены последней сделки)</summary>
        COSRulesFinExtData = 60006,
        /// <summary>Время проверки заявки правилами ограничения по сроку жизни</summary>
        COSRulesDateTime = 60007,

        /// <summary>Время обработки простой лимитированной заявки</summary>
        COSSimpleOrderTypeRuleProcessing = 60008,
        /// <summary>Время обработки трейлинг-стоп рыночной заявки</summary>
        COSTrailingRuleProcessing = 60009,
        /// <summary>Время обработки рыночной заявки</summary>
        COSMKTOrderTypeRuleProcessing = 60010,
        /// <summary>Время обработки правил максимального разрешенного размера заявки</summary>
        COSExchangeLimitRuleProcessing = 60011,
        /// <summary>Время обработки правил срока жизни заявки</summary>
        COSLifeTimeRuleProcessing = 60012,
        /// <summary>Время обработки части стоп-заявки по пробою трейлинг-стопа</summary>
        COSTrailingPartOfTrailingStopRuleProcessing = 60013,
        /// <summary>Время обработки части стоп-заявки по обычному стопу</summary>
        COSStopPartOfTrailingStopRuleProcessing = 60014,
        /// <summary>Время обработки правил торгового периода</summary>
        COSTradePeriodRuleProcessing = 60015, 
        /// <summary>Время обработки правил для Торгов по расписанию </summary>
        COSTRDTradePeriodRuleProcessing = 60016,
        #endregion

        // Sensors of Archive
        ArchiveClientRequestExecution = 100000,

        //SensorsOfDBsaving
        SensorsSQLSaveTime = 110000,
        /// <summary>
        /// 110001 shares the 110000 block with the SQL save time even though its name does not
        /// refer to saving.
        /// </summary>
        TimeCorrecting = 110001,

        //Sensors of auth procedure
        AuthRequestIncoming = 90000,
        /// <summary>
        /// The values are not in ascending order here: 90000 follows 110000, and 120000 and 130001
        /// come after. Check for clashes by value across the whole enum.
        /// </summary>
        AuthRequestOutgoing = 90001,

        AuthOrdersRequest = 90002,
        AuthOperationPositionsRequest = 90003,
        AuthSubAccountRazdelsRequest = 90004,
        AuthOperationsRequest = 90005,

        //Sensors of trades
        TradeClientOrderIncome = 120000,
        TradeClientOrderWaiting = 120001,
        TradeClientOrderESign = 120002,
        TradeClientOrderBeforeLimit = 120003,
        TradeClientOrderLimit = 120004,
        TradeClientOrderBeforeInput = 120005,
        TradeClientOrderInput = 120006,
        TradeOrderStatusProcess = 120007,
        /// <summary>
        /// TradeTest1 to 3 continue the trade sequence at 120008 to 120010.
        /// </summary>
        TradeTest1 = 120008,
        TradeTest2 = 120009,
        TradeTest3 = 120010,

        //Sensors of limit service
        #region Sensors of Limit service

        LimitServiceRequestWaiting = 130001,
        /// <summary>
        /// The limit-service block begins at 130001, not 130000.
        /// </summary>
        LimitServiceRequestAd = 130002,
        LimitServiceRequestForts = 130003,
        LimitServiceRequestFsfr = 130004,
        /// <summary>
        /// No trailing comma, so a new member after this one needs a comma added here.
        /// </summary>
        LimitServiceResponse = 130005

        #endregion Sensors of Limit service
    }
}
