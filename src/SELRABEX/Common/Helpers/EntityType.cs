/*
 * Assigns a 16-bit code to each kind of entity. IADSerializable.TypeID returns one of these codes,
 * and IADFactory.Create and IADSerializableFactory.createIADSerializable take one to build an
 * instance. Most members have a code of their own. The later groups add alias names that reuse an
 * earlier member's value, client-side data sets at 1000–1030, and back-office codes from 64000.
 * Every value is written out, so a new member that repeats a used number becomes an alias of it
 * rather than a compile error.
 */
namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// The ushort base limits every code to 0–65535, and the largest here is 64010. Casting any
    /// ushort gives an EntityType even when no member has that value. Enum.IsDefined must get a
    /// ushort or an EntityType: Enum.IsDefined(typeof(EntityType), (ushort)54) is false, while
    /// passing the int 54 throws ArgumentException.
    /// </summary>
    public enum EntityType : ushort
    {
        /// <summary>
        /// Zero is what an unassigned EntityType field holds; EtUnset is the same value under
        /// another name.
        /// </summary>
        None = 0,

        /// <summary>
        /// Declaration order means nothing here because every value is explicit. NewsList (11) and
        /// EntityBase (29) are written after 25, and numbers such as 7–10, 13, 28 and 42 belong to
        /// no member.
        /// </summary>
        AllowedOrderParamEntity = 1,
        AllowedPenaltyTypeEntity = 2,
        AllowedSettleCodeEntity = 3,
        AllowedPriceControlTypeEntity = 4,
        AllowedDiscountTypeEntity = 5,
        LinuxPreparedPacket = 6,

        /// <summary> 18 </summary> 
        OrderEntity = 18,
        /// <summary>
        /// MC19_ClientRestrictions is the only other name for this code 19.
        /// </summary>
        ClientRestrictions = 19,
        /// <summary> 20 </summary> 
        ChatGroupEntity = 20,
        /// <summary> 21 </summary> 
        ChatLockEntity = 21,
        /// <summary> 22 </summary> 
        ChatMessageEntity = 22,
        /// <summary> 23 </summary> 
        ChatUserInfoEntity = 23,
        /// <summary> 24 </summary> 
        ClientPersonalMessageEntity = 24,
        /// <summary> 25 </summary> 
        PersonalMessageEntity = 25,
        /// <summary> 11 </summary>
        NewsList = 11,

        /// <summary> 29 </summary>
        EntityBase = 29,
       
        /// <summary> 12 </summary>
        NewsEntity = 12,
        /// <summary> 14 </summary>
        ObjectEntity = 14,
        /// <summary> 15 </summary>
        ObjectGroupEntity = 15,
        /// <summary> 16 </summary>
        ObjectListEntity = 16,
        /// <summary> 17 </summary>
        ObjectTypeEntity = 17,
        /// <summary> 26 </summary> 
        ClientMessageEntity = 26,
        /// <summary> 27 </summary>   
        ClientNewsEntity = 27,
        /// <summary> 30 </summary>
        ExchangeEntity = 30,
        /// <summary> 31 </summary>
        FinInfoEntity = 31,
        /// <summary> 32 </summary>
        FinInfoExtEntity = 32,
        /// <summary> 33 </summary>
        FinInstrumentEntity = 33,

        /// <summary>
        /// Code 34 has four names: this one, EtMarketBoard, MarketBoard and finMarketBoard.
        /// </summary>
        MarketBoardEntity = 34,
        MarketEntity = 35,
        OrderBookEntity = 36,
        ClientObjectBalanceIdFIEntity = 37,

        /// <summary> 38 </summary>
        NewsFlowEntity = 38,
        /// <summary>
        /// Heartbeat and HeartbeatMsg are aliases of this code 39.
        /// </summary>
        HeartbeatEntity = 39,
        /// <summary> 40 </summary>
        AuthenticationRequestEntity = 40,
        
       
        /// <summary>
        /// Code 48 also answers to Account, Accounts and ClientAccount, so converting 48 back to
        /// text may give any of these four names.
        /// </summary>
        ClientAccountEntity = 48,

        UserCredentialsEntity = 57,

        AuthorizeWithConnectionKeyEntity = 58,

        /// <summary>
        /// Codes 41 to 47 come after 48, 57 and 58 in the source; 42 has no member.
        /// </summary>
        AccountInfoEntity = 41,
        ClientSubAccountEntity = 43,
        PositionEntity = 44,
        ClientGTSubAccountEntity = 45,



        /// <summary>
        /// RevisionEntityBase (46) and EntityBase (29) are separate codes, not aliases.
        /// </summary>
        RevisionEntityBase = 46,
        
        SecurityEntity = 47,
       
        SettleCodeEntity = 49,

        SystemInformationEntity = 50,
        LocalQueue = 51,

        /// <summary>
        /// TradeAggregate (52) and TradeAggregateEntity (53) are separate codes, and
        /// MC52_TradeAggregate and MC53_TradeAggregateEntity keep that split. Handling one of them
        /// does not cover the other.
        /// </summary>
        TradeAggregate = 52,

        TradeAggregateEntity = 53,

        AllTradeEntity = 55,

        TradePeriodStatusEntity = 56,

        DisconnectEntity = 59,
        AllowOrderStatusEntity = 60,

        #region Зарезарвированы под события в лог в файл
        /// <summary>
        /// The three event codes 61, 62 and 64 are not contiguous. Code 63 is
        /// SubAccountRazdelEntity, so a test such as 61 ≤ code ≤ 64 also matches it.
        /// </summary>
        DebugEvent = 61,
        InfoEvent = 62,
        ErrorEvent = 64,
        #endregion

        SubAccountRazdelEntity = 63,

        ClientOrderEntity = 65,

        SettleTypeEntity = 68,
        /// <summary>Контрагенты брокера (MyCompany)</summary>
        ContragentEntity = 69,
        /// <summary>Планы Клиринговых центров (ММВБ)</summary>
        SettleCodeMarketBoardEntity = 70,
        /// <summary>ПБ и валютные режимы торгов ТQxx (ММВБ)</summary>
        CurrencyMarketBoardEntity = 71,
        /// <summary>Эл. документы</summary>
        EDocumentEntity = 73,
        ClientOperationEntity = 74,
        LimitsOverflowEntity = 75,
        ArchiveRequestEntity = 76,
        ClientSubAccPositionEntity = 78,
       
        DataFlowSubscribeEntity = 79,

        ChartArchiveEntity = 80,
        ArchiveAnswerEntity = 81,

        TradeLimitRequestEntity = 82,
        TradeLimitResponseEntity = 83,

        EnrollCertificateEntity = 84,
        UpdateCertificateEntity = 85,
        ClientCertificateEntity = 86,

        InitFinishedEntity = 87,
        ClientRazdelPositionEntity = 88,
        /// <summary> используется только для записи dataflow на жесткий диск </summary>      
        StoreDataFlowEntity = 89,
       
        // не сериализуется. используется только для проигрывания dataflow 
        PlayDataFlowEntity = 90,
        /// <summary>
        /// After this code 91 the next one declared is 126; nothing has the numbers 92–125.
        /// </summary>
        DataFlowPacketEntity = 91,

        #region 16000sdk

        // от клиента
        ClientSdkRequestEntity = 16000,
        // ответ клиенту
        ClientSdkAnswerEntity = 16001,
        /// <summary>
        /// Code 16002 is also named ClientSdkAnswerEntity_Balance and ClientSdkSubAccountBalance,
        /// while ClientSdkAnswerEntity itself is 16001.
        /// </summary>
        ClientSubAccountBalance = 16002,
        ConnectionStatusEntity = 16003,
        
        #endregion

        #region SHLUZ

        #region 1xx

        /// <summary> Кол-воисходящих заявок заблокированных лимитом Шлюза   </summary>
        OrderLimitLogEntity = 126,

        #endregion

        #endregion //SHLUZ



        //заявка, отправленная клиентом серверу  
        ServerOrderRsp = 127,
        IndexTradeEntity = 128,

        #region ESUS

        EsusSaveConfigEntity = 129,
        EsusInitEntity = 130,
        EsusStateEntity = 131,

        #endregion ESUS

        TSMarginPaperCoefEntity = 132,

        TSPositionMoneyEntity = 133,

        CandlesVolumeDaySumEntity = 134,

        #region sas
        CandleStandardDbEntity = 135,
        CandleMPVDbEntity = 136,
        #endregion

        /// <summary>
        /// The unsubscribe and query codes sit at 137–139, while DataCacheSubscribeEntity is far
        /// off at 232.
        /// </summary>
        DataCacheUnsubscribeEntity = 137,
        DataCacheQueryEntity = 138,
        DataCacheQueryNextReplyEntity = 139,

        ServerPersonalMessageEntity = 140,

        RidPosEntity = 141,
        TSAccount4LSEntity = 142,

        TsCurrPosEntity = 143,

        MarketBoardCodeEntity = 144,

        #region гейт терминал
            /// <summary>
            /// The multicast codes 145–149 are consecutive, and the rest of this region carries on
            /// to 157 without a gap.
            /// </summary>
            MulticastDgReplyEntity = 145,
            MulticastInitStreamRequestEntity = 146,
            MulticastInitInfoEntity = 147,
            MulticastInitChunkEntity = 148,
            MulticastDgRequestEntity = 149,

            EsusCommandEntity = 150,
            EsusDataEntity = 151,

            TsWrapperEntity = 152,
            RulesEventGetRevEntity = 153,
            RulesLastTradeNoEntity = 154,
            TrailingStopEventEntity = 155,
            RulesControlEntity = 156,

            RulesEventEntity = 157,
        #endregion

            AllowedOrderParamsByLogin = 158,

            CertificateUpdateEntity = 159,
            CertificateSaveEntity = 160,

            TSSubAccount4LSEntity = 161,
            TSAdmUtilExtEntity = 162,
            TSAdmUtilEntity = 163,

            MicexPriceMoveLimitEntity = 164,
            RequestServiceStateEntity = 165,

            MicexCallbackEntity = 166,
            CallbackEntity = 167,

        #region micex_archive

            /// <summary>
            /// Archive record codes 168–173 run without a gap.
            /// </summary>
            SessionRecord = 168,
            QueueRecord = 169,
            FinInfoFutRecord = 170,
            FinInfoOptRecord = 171,
            TradeFutRecord = 172,
            TradeOptRecord = 173,

        #endregion

        ArchiveQuoteEntity = 174,

        TSFinInfoExtEntity = 175,
        SessSettlEntity = 176,

        MinCurrLastEntity = 177,

        MicexUsTradeEntity = 178,
        ApplyMainEntity = 179,

        ServerAllTradeEntity = 180,

        ApplyServiceStatusEntity = 181,
        QualityOfServiceEntity = 182,

        ServerTradeAggregateEntity = 183,


        OrderStatusLogEntity = 184,

        /// <summary>Сигнализирует клиентам о состоянии сервисов</summary>
        CommonServiceStateEntity = 185,

        PartEntity = 186,

        TradeLimitEntity = 187,

        SettleDateEntity = 188,

        SensorEntity = 189,

        ServerOperationEntity = 190,

        OrderRevFortsEntity = 191,
        OperationRevFortsEntity = 192,

        FortsFutSessSettlEntity = 193,

        AccountWith2ESignsEntity = 194,

        /// <summary>
        /// ConsoleEventEntity (195) and ConsoleEvent (196) are different codes, not aliases.
        /// </summary>
        ConsoleEventEntity = 195,
        ConsoleEvent = 196,

        EDocumentMaxEntity = 197,
        FalseEDocumentEntity = 198,

        ServerKillOrderEntity = 199,

        ServerMessageEntity = 200,

        /// <summary>MICEX-CURRENCY</summary>
        MicexCurrencyEntity = 201,

        FortsDilerEntity = 202,

        /// <summary>Костыль для взаимодействия скрипта с сервером</summary>
        RequestOrderEntity = 203,

        MicexFirmEntity = 204,
        UserResponseEntity = 205,

        MicexTradeTimeEntity = 206,
        MicexMarketEntity = 207,
        MicexInstrumentEntity = 208,
        MicexSettleCodeEntity = 209,
        MicexSecurityEntity = 210,
        MicexIndexEntity = 211,
        MicexBoardsEntity = 212,

        #region LinuxService
        /// <summary>
        /// These take 213 and 214, distinct from DataFlowSubscribeEntity (79) and
        /// DataCacheSubscribeEntity (232).
        /// </summary>
        HelloEntity = 213,
        SubscribeEntity = 214,
        #endregion

        ServerOrderEntity = 215,
        UserParameterEntity = 216,
        SubAccountAccessEntity = 217,
        LoginAuthEntity = 218,
        StatisticUserSeriesEntity = 219,
        StatisticUserMainPreferencesEntity = 220,
        StatisticReportEntity = 221,
        LinkedMultilegEntity = 222,
        ObjectBalancePriceEntity = 223,
        TSPositionEntity = 224,

        MicexCCPSecEntity = 225,

        TSObjectEntity = 226,
        TSFortsGoEntity = 227,

        ExchangeSessionEntity = 229,

        AgentRevisionEntity = 230,
        SubscriptionTableEntity = 231,

        DataCacheSubscribeEntity = 232,

        LoginLastExtNumEntity = 233,

        DelayedMarketPriceEntity = 234,

        FinInfoLogEntity = 235,
        ServerChatUserInfoEntity = 236,

        /// <summary>
        /// The Forts dictionary codes 237–245 are consecutive.
        /// </summary>
        FortsBaseContractEntity = 237,
        FortsFuturesParamsEntity = 238,
        FortsIndexNameEntity = 239,
        FortsMultilegDictEntity = 240,
        FortsOptionsParamsEntity = 241,
        FortsSessContentEntity = 242,
        FortsVcbContractsEntity = 243,
        FortsVirtualFuturesParamsEntity = 244,
        FortsVolatEntity = 245,

        DeveloperKeyEntity = 246,
        LinkedFiEntity = 247,
        LoginEntity = 248,

        ServerChatMessageEntity = 249,
        NewsAccessEntity = 250,
        NewsProviderEntity = 251,
        ConnectionZoneEntity = 252,
        LoginParamsEntity = 253,

        /// <summary>
        /// FinInfo (254) is a code of its own. FinInfoEntity is 31, and the alias FinInfoType
        /// points to 31, not here.
        /// </summary>
        FinInfo = 254,
        ConnectionKeyEntity = 255,
        /// <summary>
        /// 256 is skipped between ConnectionKeyEntity (255) and this 257.
        /// </summary>
        SequenceStartEntity = 257,
        SequenceEndEntity = 258,

        ChatUserGroupEntity = 259,

        AbnormalDateEntity = 260,

        /// <summary>
        /// 261–266 have no member, and after 269 the next code is 284.
        /// </summary>
        ProtocolInfoEntity = 267,

        TorlafenScriptEntity = 268,

        TorlafenScriptLinkEntity = 269,




        ExchangeTradingStatusEntity = 284,

        TSPositionExtEntity = 295,      
        IServerOrderEntityExt = 296,

        WithdrawalOrderEntity = 300,

        RequestWithdrawalLimitEntity = 301,
        
        ResponseWithdrawalLimitEntity = 302,

        ClientWithdrawalOrderEntity = 303,

        ClientMoneyAccountEntity = 306,

        TransferOrderEntity = 311,

        RequestTransferLimitEntity = 312,

        ResponseTransferLimitEntity = 313,
        
        /// <summary>
        /// The alias TransferOrder resolves to this 314, not to TransferOrderEntity (311), whose
        /// own alias is MC311_TransferOrderEntity.
        /// </summary>
        ClientTransferOrderEntity = 314,

        ReadyRobotEntity = 315,

        RequestForCertificateConfirmationSmsEntity = 316,

        ResponseForCertificateConfirmationSmsEntity = 317,

        RequestForSigningCertificateWithSmsEntity = 318,

        ResponseForSigningCertificateWithSmsEntity = 319,

        BrokerRecommendationEntity = 321,

        SDocumentEntity = 324,

        FalseSDocumentEntity = 325,

        ResetDataRequestEntity = 327,

        CertificateUpdateBySDocumentEntity = 329,

        CertificateUpdateBySDocumentResponseEntity = 335,

        ExchangeLimitsEntity = 336,

        /// <summary>
        /// 339 is the last code in this run; the client-side codes continue from 340.
        /// </summary>
        InternalOrderEntity = 339,

        #region Other names

        /// <summary>
        /// Codes of entities added on the client side; their numbers are free ones after 339.
        /// </summary>
        ClientEnterOrderReq = 340,
        /// <summary>
        /// 340–348 follow each other without a gap; the next number used after them is 1000.
        /// </summary>
        ClientEnterOrderRsp = 341,
        ClientCancelOrderReq = 342,
        ClientCancelOrderRsp = 343,
        ObjectExtEntity = 344,
        ChatUserFullInfoEntity = 345,
        ChatUserFullInfoRequestEntity = 346,
        ConfirmPersonalMessageEntity = 347,
        PassportAuthenticationRequest = 348,

        /// <summary>
        /// The same codes under the names the entities and their callers use: short names, the
        /// Et* and MCnnn_* names (nnn is the code) and four-letter tags.
        /// </summary>
        AUTH = AuthenticationRequestEntity,
        /// <summary>
        /// Each name from here through TradeLimitResponse copies an existing value, so none adds a
        /// code. A switch cannot list two names of one value, because the compiler reports a
        /// duplicate case label. ToString on 40 may return AUTH, AuthenticationRequest or
        /// AuthenticationRequestEntity, with no guaranteed choice, while Enum.Parse of any of them
        /// yields 40.
        /// </summary>
        AuthenticationRequest = AuthenticationRequestEntity,
        Account = ClientAccountEntity,
        Accounts = ClientAccountEntity,
        ClientAccount = ClientAccountEntity,
        AllowOrderStatus = AllowOrderStatusEntity,
        MC60_AllowOrderStatus = AllowOrderStatusEntity,
        AllowedDiscountType = AllowedDiscountTypeEntity,
        AllowedOrderParam = AllowedOrderParamEntity,
        AllowedOrderParams = AllowedOrderParamEntity,
        AllowedPenaltyType = AllowedPenaltyTypeEntity,
        AllowedPriceControlType = AllowedPriceControlTypeEntity,
        AllowedSettleCode = AllowedSettleCodeEntity,
        AuthorizeWithConnectionKey = AuthorizeWithConnectionKeyEntity,
        EtAuthorizeWithConnectionKey = AuthorizeWithConnectionKeyEntity,
        /// <summary>
        /// CSAC is 78, the same code as ClientSubAccPosition and ClientSubAccPositionEntity.
        /// </summary>
        CSAC = ClientSubAccPositionEntity,
        ClientSubAccPosition = ClientSubAccPositionEntity,
        ChatGroup = ChatGroupEntity,
        EtChatMessage = ChatMessageEntity,
        ClientCertificate = ClientCertificateEntity,
        ClientGTSubAccount = ClientGTSubAccountEntity,
        ClientGT_SubAccount = ClientGTSubAccountEntity,
        ClientMessage = ClientMessageEntity,
        ClientMoneyAccount = ClientMoneyAccountEntity,
        ClientObjectBalanceIdFi = ClientObjectBalanceIdFIEntity,
        ClientObjectBalanceIdFiEntity = ClientObjectBalanceIdFIEntity,
        ObjectBalanceIdFI = ClientObjectBalanceIdFIEntity,
        ClientOperation = ClientOperationEntity,
        ClientOrder = ClientOrderEntity,
        ClientPersonalMessage = ClientPersonalMessageEntity,
        PersonalMessage = PersonalMessageEntity,
        MC25_PersonalMsg = PersonalMessageEntity,
        ClientSdkRequest = ClientSdkRequestEntity,
        ClientSdkAnswerEntity_Balance = ClientSubAccountBalance,
        ClientSubAccount = ClientSubAccountEntity,
        SubAccounts = ClientSubAccountEntity,
        Contragent = ContragentEntity,
        EtContragent = ContragentEntity,
        DataFlowSubscribe = DataFlowSubscribeEntity,
        EtDataFlowSubscribe = DataFlowSubscribeEntity,
        EDocument = EDocumentEntity,
        EtAllTrade = AllTradeEntity,
        Trades = AllTradeEntity,
        EtArchiveRequest = ArchiveRequestEntity,
        EtChartArchive = ChartArchiveEntity,
        EtDisconnect = DisconnectEntity,
        EtFinInfoExt = FinInfoExtEntity,
        FinInfoExt = FinInfoExtEntity,
        EtFinInstrument = FinInstrumentEntity,
        FinInstrument = FinInstrumentEntity,
        FinInstruments = FinInstrumentEntity,
        EtLocalQueue = LocalQueue,
        EtMarket = MarketEntity,
        Market = MarketEntity,
        EtMarketBoard = MarketBoardEntity,
        MarketBoard = MarketBoardEntity,
        EtUnset = None,
        Exchange = ExchangeEntity,
        FinInfoType = FinInfoEntity,
        Heartbeat = HeartbeatEntity,
        HeartbeatMsg = HeartbeatEntity,
        InitFinished = InitFinishedEntity,
        MC19_ClientRestrictions = ClientRestrictions,
        MC268_TorlafenScript = TorlafenScriptEntity,
        TorlafenScript = TorlafenScriptEntity,
        MC300_WithdrawalOrderEntity = WithdrawalOrderEntity,
        MC301_RequestWithdrawalLimitEntity = RequestWithdrawalLimitEntity,
        MC302_ResponseWithdrawalLimitEntity = ResponseWithdrawalLimitEntity,
        MC311_TransferOrderEntity = TransferOrderEntity,
        MC312_RequestTransferLimitEntity = RequestTransferLimitEntity,
        MC313_ResponseTransferLimitEntity = ResponseTransferLimitEntity,
        TransferOrder = ClientTransferOrderEntity,
        MC315_ReadyRobotEntity = ReadyRobotEntity,
        ReadyRobot = ReadyRobotEntity,
        ReadyRobotInfo = ReadyRobotEntity,
        MC316_RequestForCertificateConfirmationSMSEntity = RequestForCertificateConfirmationSmsEntity,
        MC317_ResponseForCertificateConfirmationSMSEntity = ResponseForCertificateConfirmationSmsEntity,
        MC318_RequestForSigningCertificateWithSms = RequestForSigningCertificateWithSmsEntity,
        MC319_ResponseForSigningCertificateWithSms = ResponseForSigningCertificateWithSmsEntity,
        MC52_TradeAggregate = TradeAggregate,
        MC53_TradeAggregateEntity = TradeAggregateEntity,
        MC75_LimitsOverflowEntity = LimitsOverflowEntity,
        MC82_TradeLimitRequestEntity = TradeLimitRequestEntity,
        MC83_TradeLimitResponseEntity = TradeLimitResponseEntity,
        MC85_UpdateCertificateEntity = UpdateCertificateEntity,
        News = NewsEntity,
        NewsFlow = NewsFlowEntity,
        Object = ObjectEntity,
        ObjectGroup = ObjectGroupEntity,
        ObjectList = ObjectListEntity,
        ObjectType = ObjectTypeEntity,
        /// <summary>
        /// Order is 18 (OrderEntity), while ClientOrder is 65 and ServerOrderEntity is 215, so
        /// these order names map to three different codes.
        /// </summary>
        Order = OrderEntity,
        ORBK = OrderBookEntity,
        OrderBook = OrderBookEntity,
        ProtocolInfo = ProtocolInfoEntity,
        ResetDataRequest = ResetDataRequestEntity,
        SARZ = SubAccountRazdelEntity,
        SubAccountRazdel = SubAccountRazdelEntity,
        SCTD = SettleCodeEntity,
        SettleCode = SettleCodeEntity,
        STTY = SettleTypeEntity,
        TPST = TradePeriodStatusEntity,
        TradePeriodStatus = TradePeriodStatusEntity,
        UserCredentials = UserCredentialsEntity,
        ChartArchive = ChartArchiveEntity,
        ClientSdkSubAccountBalance = ClientSubAccountBalance,
        ConnectionStatus = ConnectionStatusEntity,
        NewsBase = NewsEntity,
        TradeLimitResponse = TradeLimitResponseEntity,

        /// <summary>
        /// Client-side data sets (tables, views and streams of the terminal) that callers address
        /// by type; no wire entity has these codes.
        /// </summary>
        ActiveOrders = 1000,
        /// <summary>
        /// Codes 1000–1030 run without gaps, so 1031 is the next unused number here. They lie
        /// between the server codes, which stop at 348, and the SDK codes from 16000.
        /// </summary>
        Alerts = 1001,
        CandlesPastBars = 1002,
        ChartContainerVersion = 1003,
        ChartData = 1004,
        ChartTableData = 1005,
        ClientCertUserTablePart = 1006,
        ClientSaleMarket = 1007,
        ClientStatistic = 1008,
        ClosedPositions = 1009,
        ColocatedOrders = 1010,
        DataSourceDescription = 1011,
        DomainUser = 1012,
        ExchangeInfoContainer = 1013,
        HistoryBar = 1014,
        HistoryOrders = 1015,
        MarketBoardStatus = 1016,
        MarketType = 1017,
        NewsBody = 1018,
        NewsBrief = 1019,
        NewsDetail = 1020,
        ObjPerevod = 1021,
        OpenPositions = 1022,
        OrderView = 1023,
        OrdersTablePart = 1024,
        PositionTablePart = 1025,
        PrintEmail = 1026,
        RemotePortfolioTablePart = 1027,
        StartSum = 1028,
        VirtualLimitsTablePart = 1029,
        WebPlatform = 1030,

        #endregion

        #region BackOffice

        /// <summary>
        /// Back-office codes run 64000–64004. 64005–64007 are unused, and the names below take
        /// 64008–64010.
        /// </summary>
        BackOfficeFortsPart = 64000,
        BackOfficePosition = 64001,
        BackOfficeOrder = 64002,
        BackOfficeTrade = 64003,
        BackOfficePapers = 64004,

        #endregion,
        // Names Core uses: the tables above under their names, codes past them otherwise.
        finInstrument = FinInstrumentEntity,
        /// <summary>
        /// finInstrument differs from FinInstrument only in case. Both are 33, so Enum.Parse with
        /// ignoreCase set returns 33 whichever spelling it matches.
        /// </summary>
        finMarketBoard = MarketBoardEntity,
        /// <summary>
        /// Cyrillic identifiers are legal C#, and parsing one of these codes from text needs the
        /// exact Cyrillic spelling.
        /// </summary>
        Обороты_по_клиентам_бумажный_учет = 64008,
        Покупка_продажа_бумажный_учет = 64009,
        Обороты_по_клиентам_торги_в_валюте = 64010,
        /// <summary>
        /// Code 32 now has four names: FinInfoExtEntity, EtFinInfoExt, FinInfoExt and this one.
        /// Converting 32 to text may give any of them.
        /// </summary>
        КотироватьсяНаБирже = FinInfoExtEntity, // PositionManager's refresh of the positions by a FinInfoExt loaded after them
    }
}
