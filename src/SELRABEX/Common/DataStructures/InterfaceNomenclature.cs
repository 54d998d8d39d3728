using System;
using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Positive values are the frame length in minutes, for example 60 for an hour and 1440 for a
    /// day; negative values mark frames that are not minute multiples.
    /// </summary>
    public enum BaseFrameTypes
    {
        pt1Second = -1,
        pt1Minute = 1,
        pt1Hour = 60,
        pt1Day = 1440,
        pt1Week = 10080,
        pt1Month = 43200,
        pt1Year = 525600,
        ptVol = -10000,
        ptTicks = -20000,
        ptPrice = -30000,
        ptMilliSecond = -40000,
        // Names Core uses; the same periods under the names they use (minutes; seconds negative).
        Day = pt1Day,
        Day1 = pt1Day,
        DayInMinutes = pt1Day,
        Hour = pt1Hour,
        Hour1 = pt1Hour,
        Min1 = pt1Minute,
        Minute = pt1Minute,
        Minute1 = pt1Minute,
        Minute10080 = pt1Week,
        Minute1440 = pt1Day,
        Minute43200 = pt1Month,
        Minute525600 = pt1Year,
        Minute60 = pt1Hour,
        Month = pt1Month,
        Month1 = pt1Month,
        MonthInMinutes = pt1Month,
        None = 0,
        ScaleFrameDay = pt1Day,
        ScaleFrameHour = pt1Hour,
        ScaleFrameMin1 = pt1Minute,
        ScaleFrameMonth = pt1Month,
        ScaleFrameMsec = ptMilliSecond,
        ScaleFramePrice = ptPrice,
        ScaleFrameSec = pt1Second,
        ScaleFrameTick = ptTicks,
        ScaleFrameVolume = ptVol,
        ScaleFrameWeek = pt1Week,
        ScaleFrameYear = pt1Year,
        Second1 = pt1Second,
        Second10new = -10,
        Second15new = -15,
        Second5new = -5,
        TTi = pt1Second,
        TTiRenko = -2,
        Tick = ptTicks,
        Ticks1 = ptTicks,
        Time1Day = pt1Day,
        Time1Hour = pt1Hour,
        Time1Minute = pt1Minute,
        Time1Month = pt1Month,
        Time1Week = pt1Week,
        Time30SecondsKagi = -31,
        Time30SecondsLineBreak = -32,
        Week = pt1Week,
        Week1 = pt1Week,
        WeekInMinutes = pt1Week,
        Year = pt1Year,
        YearInMinutes = pt1Year,
    }

    /// <summary>
    /// Stored as a signed byte; Unknown is set apart at 100 so new frames can be added below it
    /// without clashing.
    /// </summary>
    public enum BaseTimeFrame : sbyte
    {
        Second,
        Minute,
        Hour,
        Vol,
        Ticks,
        Price,
        Unknown = 100,
        // Names Core uses; codes past the ones above are not known here.
        D = Day,
        Daily = Day,
        Day = 103,
        Day1 = Day,
        H1 = Hour,
        Hour1 = Hour,
        Kagi = 105,
        LineBreak = 106,
        M1 = Minute,
        Min = Minute,
        Minute1 = Minute,
        Mon = Month,
        Month = 108,
        Month1 = Month,
        Monthly = Month,
        OneHour = Hour,
        OneMinute = Minute,
        Ren = 111,
        Second1 = Second,
        Second15 = 112,
        Second30 = 113,
        Second5 = 114,
        TTi = 115,
        Tick = Ticks,
        Undefined = Unknown,
        Volume = Vol,
        W = Week,
        Week = 117,
        Week1 = Week,
        Weekly = Week,
    }

    public enum BoardType
    {
        SYS = 0, // СИСТЕМНЫЙ
        INF = 1, // ИНФОРМАЦИОННЫЙ
        OSN = 2, // ОСНОВНОЙ
        DOP = 3, // ДОПОЛНИТЕЛЬНЫЙ
        XZ = 4, // ХАРАКТЕРИСТИЧЕСКИЙ
        RES = 5, // РЕЗЕРВНЫЙ
    }

    /// <summary>
    /// Values are powers of two, so they can be combined as flags.
    /// </summary>
    public enum BrokerRecommendationFlags : sbyte
    {
        None = 0,
        OpenPosition = 1, // Sent OpenPosition
        ClosePosition = 2, // Sent ClosePosition
        Enter = OpenPosition,
        Exit = ClosePosition
    }

    /// <summary>
    /// Unknown is set to 100, well away from the real candle kinds.
    /// </summary>
    public enum CandleType : sbyte
    {
        Standard = 0,
        VolumeBidAsk = 1,
        MPV = 2,
        Unknown = 100,
        // Names Core uses; codes past the ones above are not known here.
        AggregateSlab = 101,
        Bid = 102,
        OHLCV = Standard,
        Option = 103,
        RegularCandle = Standard,
        Slab = 104,
        VBA = VolumeBidAsk,
        TICK = 105,
        MQUOTE = 106,
        // Key of the history MTS tests on.
        Archived = 107,
    }

    public enum CertificateActionType : byte
    {
        Unknown = 0,
        Certify = 1,
        Withdraw = 2,
        SetMaster = 3,
        // Names Core uses; codes past the ones above are not known here.
        Register = 4,
        RegisterGOST = 5,
        Replase = 6,
        Revoke = 7,
    }

    public enum CertificateStateType : sbyte
    {
        Unknown = 0,
        Ready = 1,
        Withdrawing = 2,
        Verifying = 3,
        Certifying = 4,
        Malformed = 5,
        // Names Core uses; codes past the ones above are not known here.
        Active = 6,
    }

    public enum CertificateType : sbyte
    {
        Unknown = 0,
        Master = 1,
        Ordinary = 2,
        // Names Core uses; codes past the ones above are not known here.
        Asymmertic = 3,
        GOST = 4,
        RSA = 5,
        UserPKI = 6,
    }

    public enum ChatGroupType
    {
        None = 0,
        Common = 1,
        TechSupport = 2,
        Analitic = 3,
        EducationalCenter = 4,
        System = 5,
        PersonalBrokerFirst = 6,
        /// <summary>
        /// PersonalBrokerFirst and PersonalBrokerLast bound a range of group ids rather than naming
        /// single groups; values between them belong to personal broker groups.
        /// </summary>
        PersonalBrokerLast = 100000
    }

    public enum ChatUserRoleType : sbyte
    {
        None = 0,
        Client = 1,
        Stuff = 2
    }

    /// <summary>
    /// These codes start at 16000, away from the low numbers used by the other enums.
    /// </summary>
    public enum ClientEntityType : ushort
    {
        ClientSdkRequestEntity = 16000,
        ClientSdkAnswerEntity = 16001,
        ClientSubAccountBalance = 16002,
        ConnectionStatusEntity = 16003
    }

    public enum ClientType
    {
        IosPhone = 1,
        IosTablet = 2,
        AndriodPhone = 3,
        AndriodTablet = 4,
        Web = 5,
        ADir4 = 6,
        ADir3 = 7,
        Quick = 8,
        InternalRobot = 9,
        ExternalRobot = 10,
        Exchange = 11,
        PhoneSession = 12,
        ForcedClosure = 13,
        // Names Core uses; codes past the ones above are not known here.
        ElteRex = 14,
    }

    /// <summary>
    /// Declared in the order a connection moves through, from Disconnected up to Authorized.
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected,
        Connecting,
        Connected,
        Authorized,
        // Names Core uses; codes past the ones above are not known here.
        AuthorizedOnWeb = 4,
        Idle = 5,
        NotConnected = Disconnected,
        OK = 6,
        UnderConstruction = 7,
        // Names MTS uses.
        Online = Connected,
        Identified = Authorized,
        ConnectionError = 8,
        // Name the chart window (GUI.Charting) uses: a feed the chart must ask again.
        NeedReconnect = 9,
    }

    public enum CryptoType : sbyte
    {
        CryptoPro = 1,
        // Names Core uses; codes past the ones above are not known here.
        Standard = 2,
    }

    /// <summary>
    /// Values start at 100 and skip 102, so casts from stored numbers must use the listed values
    /// only.
    /// </summary>
    public enum DataPointsEnum : sbyte
    {
        DpSimple = 100,
        DpOhlcv = 101,
        DpMpv = 103,
        DpFi = 104,
        DpQueue = 105,
        DpAllTrade = 106,
        DpSignal = 107,
        // Names Core uses; codes past the ones above are not known here.
        Ask = 108,
        Bid = 109,
        HIGH = 110,
        MPV = DpMpv,
        MPVDataPoint = DpMpv,
        OHLCV = DpOhlcv,
        OPEN = 111,
        QUOTE = DpQueue,
        StandardDataPoint = DpOhlcv,
        TICK = DpAllTrade,
        VBA = 112,
        // Names TA uses: a double series is DpSimple (Inputs.Price), a candle series DpOhlcv (Inputs.Candle).
        SortedListLongDouble = DpSimple,
        DoubleSimplePoint = DpSimple,
        Price = DpSimple,
        dpPrice = DpSimple,
        dpsClose = DpSimple,
        Closes = DpSimple,
        Ohlc = DpSimple,
        userSeries = DpSimple,
        CandleStorage = DpOhlcv,
        DoubleOhlcvPoint = DpOhlcv,
        Candles = DpOhlcv,
        Ohlcv = DpOhlcv,
        Ohclv = DpOhlcv,
        dpBarData = DpOhlcv,
        dpsOHLCVA = DpOhlcv,
        MoexPrivateVwap = DpMpv,
        Fi = DpFi,
        Queue = DpQueue,
        Quotes = DpQueue,
        AllTrades = DpAllTrade,
        Trades = DpAllTrade,
        SignalField = DpSignal,
        // Names the chart window (GUI.Charting) uses: Ticks is its default kind, the candles made of the
        // traded ticks (its tick-by-tick kind is Trades); the others are kinds of their own.
        Ticks = DpOhlcv,
        PriceVolume = 113,
        VolumeProfile = 114,
        BidAskClosePrice = 115,
        EndBar = 116,
        sdEalier = 117,
        IntraDayAggregates = 118,
        IntraDayAggregatesByCrossRate = 119,
        DailyAggregates = 120,
        // Names the GUI uses: a robot's equity points (EquityDataAggregator), and the best-bid and deal-volume inputs of an indicator (ScriptLibrary).
        RealFake = 121,
        BestSellBid = 122,
        DealVolume = 123,
    }

    public enum DiscountType : sbyte
    {
        NODSC = 1,
        PNLDSC = 2,
        // Names Core uses; codes past the ones above are not known here.
        NKD_Discount = 3,
        // Names the order ticket (GUI) uses.
        False = NODSC,
        True = PNLDSC,
        Last = 4,
    }

    public enum DocTypes : sbyte
    {
        None = 0,
        Buy = 1,
        Sell = 2,
        Certify = 3,
        Join = 4,
        Money = 5
    }

    public enum ExchangeLimitType : sbyte
    {
        None,
        Coridor // Коридорная цена
    }

    /// <summary>
    /// Marker drawn on a chart at a trade; DrawingPrice and ReservePrice can be changed as the
    /// layout moves.
    /// </summary>
    public interface IArrowPoint
    {
        bool Filled { get; } // If this is avaliable to join
        bool Up { get; }
        double PriceOfTrade { get; }
        double DrawingPrice { get; set; } // Coordinate where to draw this at the moment
        double ReservePrice { get; set; }
    }

    /// <summary>
    /// One candle that can be built from ticks through Init and then grown with Add; volume is a
    /// long while prices are doubles.
    /// </summary>
    public interface ICandlePoint
    {
        double GetOpen();
        double GetHigh();
        double GetLow();
        double GetClose();

        DateTime Time { get; set; }
        long GetVolume();
        double GetBidAskVolume();
        double GetOpenInterest();
        long Identity { get; set; }
        /// <summary>
        /// Open interest and ask volume default to 0 when a caller leaves them out.
        /// </summary>
        void Init(DateTime time, long id, double price, long vol, long oi = 0, long volAsk = 0);

        void Add(double price, long vol, long oi, long vol_ask);
        void Add(ICandlePoint point);
        ITickUpdate LastUpdate { get; set; }
        int GetMemorySize();
    }

    public interface IFinInfoExt : IADSerializable
    {
        int Lot { get; }
        double PriceStep { get; }
    }

    public interface IFinInfoManager
    {
        byte[] GetInitById(int idFi);
    }

    public interface IGateAllowable : I_IdGate
    {
        /// <summary>
        /// Передаётся ли обьект в гейт или нет.
        /// </summary>
        bool IsGateAllowed { get; }
    }

    public enum LimitRequestType : sbyte
    {
        Unknown = 0,
        Trade = 1,
        Position = 2,
        Money = 3,
        Portfolio = 4
    }

    public enum MarketType
    {
        OTC = 0,
        GKO = 1,
        MICEX = 2,
        FMICEX = 3,
        RTSEX = 4,
        FORTS = 5,
        STD = 6,
        RTSCL = 7,
        LSE = 8,
        CME = 9,
        EQF = 10,
        // Names Core uses; codes past the ones above are not known here.
        Undefinded = 11,
    }

    /// <summary>
    /// Merge returns a bool, so callers can tell whether the merge took effect.
    /// </summary>
    public interface IMergable<in T>
    {
        bool Merge(T with);
    }

    public enum ObjectType
    {
        NA = 0, //Не определен
        AO = 1, //Акции обыкновенные
        AP = 2, //Акции привилегированные
        OE = 3, //Паи ПИФов открытых
        BC = 4, //Корпоративные облигации (включая еврооблигации)
        RR = 5, // Облигации РФ (облигации муниципальных образований)
        BB = 6, //Облигации Банка России
        BG = 7, //Выпуски облигаций государственных внешних заимствований
        BS = 8, //Облигации субфедеральных образований
        BM = 9, //Облигации муниципальных образований
        BR = 10, //российские рублевые облигации (для эмитентов-нерезидентов)
        BI = 11, //российские еврооблигации (для эмитентов-нерезидентов)
        BE = 12, //еврооблигации (для эмитентов-резидентов)
        PP = 13, //простые векселя
        PM = 14, //переводные векселя
        CP = 15, //коммерческие бумаги
        CM = 16, //коносаменты
        FR = 17, //простые форвардные контракты
        FD = 18, //серийные форвардные контракты
        PO = 19, //опционы покупателя
        PI = 20, //опционы продавца
        PZ = 21, //заключение на опционы
        RA = 22, //акция иностранного эмитента (согласно новой редакции ФСФР 03-35/пз-н и ст.34 ФЗ)
        RG = 23, //Региональные займы
        IF = 24, //фьючерс на финансовый актив
        IV = 25, //фьючерс на индекс
        IT = 26, //фьючерс на процентную ставку
        CC = 27, // курсовой кросс
        VL = 28, //фьючерс на волатильность
        SF = 29, //фьючерс на валюту
        FC = 30, //фьючерс на товар
        EK = 32, //коллективные инвестиции
        EM = 33, //ипотечные сертификаты участия
        EG = 34, //сертификаты КБ
        EA = 35, //облигации с ипотечным покрытием
        EZ = 36, //Закрытые биржевые ПИФы
        VF = 37, //  Фонд индексного выбора
        VM = 38, //  ФиСИД с ручным упралением
        MS = 39, //  ОФБУ (только для российских оффшоров)
        BT = 40, //  Облигации БПИФов
        BF = 41, //  Облигации иностранных эмитентов
        ES = 42, // Опцион на волатильность
        EF = 43, // Опцион на фьючерсный контракт
        RT = 44, // Депозитарная расписка
        ZZ = 45, //без классификации
        EE = 46, // ОВВ - объект внутренней валюты, например USD#
        SW = 47, // SWIFT-сообщения
        RE = 48, // Переотрегистрированная ценная бумага
        XX = 49, // Новая бумага. Бумага, по которой не было торгов
        FP = 50, // FIX-сообщения Пост-трейдинга
        IM = 51, // Ипотечное сертификаты участия
        XM = 52, // коэффициент
        XS = 53, // индекс сроков
        XF = 54, // индекс дат
        SS  = 55, // простые векселя
        // Names Core uses: the types above under their names, codes past them otherwise.
        AuxIndex = 56,
        CURRENCY = 57,
        CrossRate = CC,
        GroupIndex = 59,
        Index = 60,
        Instrument = 61,
        MONEY = 62,
        Market = 63,
        None = NA,
        ObjectGroup = 65,
        Portfel = 66,
        RussianCurrency = 67,
        // Kinds of index the index picker (GUI.IndexSymbolListControl) filters on: stock (fund), commodity, currency index, macro indicator.
        FondIndex = 68,
        GoodsIndex = 69,
        CurrencyIndex = 70,
        MacroIndex = 71,
    }

    /// <summary>
    /// osNone, osOHLC and osSignal have no description attribute, so they have no display name from
    /// it.
    /// </summary>
    public enum OhlcStreams
    {
        [EnumDescription("Open", OhlcStreams.osOpen)] osOpen = 0,
        [EnumDescription("High", OhlcStreams.osHigh)] osHigh = 1,
        [EnumDescription("Low", OhlcStreams.osLow)] osLow = 2,
        [EnumDescription("Close", OhlcStreams.osClose)] osClose = 3,
        [EnumDescription("Volume", OhlcStreams.osVolume)] osVolume = 4,
        [EnumDescription("OpenInterest", OhlcStreams.osOpenInterest)] osOpenInterest = 5,
        osNone = 6,
        osOHLC = 7,
        [EnumDescription("Bid/Ask Volume", OhlcStreams.osBidAskVolume)] osBidAskVolume = 8,
        [EnumDescription("Bid/Ask", OhlcStreams.osBidAsk)] osBidAsk = 9,
        [EnumDescription("Num Bid/Num Ask", OhlcStreams.osBidAskNum)] osBidAskNum = 10,
        [EnumDescription("Summ Bid/Summ Ask", OhlcStreams.osBidAskSum)] osBidAskSum = 11,
        [EnumDescription("Series", OhlcStreams.osSeries)] osSeries = 12,
        osSignal = 13,
        // Names TA and ChartEngines use.
        OPEN = osOpen, Open = osOpen, ohlcOpen = osOpen,
        HIGH = osHigh, High = osHigh,
        LOW = osLow, Low = osLow,
        CLOSE = osClose, Close = osClose, Closes = osClose, ohlcClose = osClose,
        VOLUME = osVolume, Volume = osVolume,
        OPEN_INTEREST = osOpenInterest, OpenInterest = osOpenInterest,
        BID_ASK_VOLUME_STRUCT = osBidAskVolume, BidAskVolume = osBidAskVolume,
        FiBidOrderValue = osBidAsk,
        FiBidOrderLotStructure = osBidAskNum,
        FiBidOrderSizeStructure = osBidAskSum,
        ohlcAverage = 14,
        ohlcMedian = 15,
        // Names the chart window (GUI.Charting) uses: Value is a plain series' value, Bar/Bars the whole bar.
        Value = osSeries, Bar = osOHLC, Bars = osOHLC,
        Typical = 16, Ask = 17, Bid = 18, Price = 19, PL = 20,
        // Names the script library (GUI.ScriptLibrary) uses: the streams of the best bid/ask and of the deal volume.
        BestSellBid = osBidAsk, DealVolume = osVolume
    }

    public enum OperationStatus
    {
        New = 1,
        Clearing = 2,
        Repo = 3,
        Settled = 4,
        Cancelled = 5,
        Partial = 6,
        Delivered = 7,
        Payed = 8,
        Default = 9,
        // Names Core uses for the statuses above (their texts in
        // OperationEntityClient.OperationStatusRus go in the same order: Новая, Расчеты, Выкуп, Закрыта, ...).
        CLIENT_OPERATION_STATUS_AVANS = Payed,
        CLIENT_OPERATION_STATUS_CANCELED = Settled,
        CLIENT_OPERATION_STATUS_CLOSED = Repo,
        CLIENT_OPERATION_STATUS_DEFAULT = Default,
        CLIENT_OPERATION_STATUS_DELIVERY = Delivered,
        CLIENT_OPERATION_STATUS_EXLOCUTED = Clearing,
        CLIENT_OPERATION_STATUS_NEW = New,
        CLIENT_OPERATION_STATUS_REJECTED = Cancelled,
        OPERATION_STATUS_PARTIALLY = Partial,
    }

    public enum OperationType
    {
        XZ = 0, //Преобладание характера торгов 
        MON = 1, // Перемещение средств 
        DEP = 2, // Перемещение Д.Б. 
        TRD = 3, //торговая операция
        R1 = 4, //рыночная операция - "покупка/предложение"
        S1 = 5, //рыночная операция - "продажа/спрос"
        RS = 6, //ОРЗ-операция
        BS = 7, //ОРБ-операция
        REPO = 8, //"Обратное РЕПО"
        SWAP = 9, //своп
        BSKT = 10, //баскет
        RPS = 11, //внебиржевая сделка РПС
        MON_EXTRA = 12, // перемещение денег между счетами разделов
        MON_INTRA = 13, // перемещение денег внутри раздела
        MON_PAYMENT = 14, // исполнение серийного форварда (расчёты)
        DEP_EXTRA = 15, // перемещение бумаг между счетами разделов
        DEP_INTRA = 16, // перемещение бумаг внутри раздела,
        // Names Core uses; codes past the ones above are not known here.
        CLIENT_OPERATION_TYPE_CYCLIC_HEDGE = 17,
    }

    public enum OsType : sbyte
    {
        Windows = 1
    }

    public enum PenaltyType : sbyte
    {
        NOPNL = 1,
        PNL = 2,
        // Names Core uses; codes past the ones above are not known here.
        Penalty = 3,
        // Names the order ticket (GUI) uses.
        False = NOPNL,
        True = PNL,
        Registration = 4,
    }

    /// <summary>
    /// Values are powers of two, so a message can be both a popup and an error or warning.
    /// </summary>
    public enum PersonalMessageFlags
    {
        None =      0,
        Popup =     1,
        Error =     2,
        Warning =   4,
        // Names Core uses; codes past the ones above are not known here.
        DefaultRead = 8,
    }

    /// <summary>
    /// Deleted is 255, the top of the byte range, apart from New and Read.
    /// </summary>
    public enum PersonalMessageState : byte
    {
        New = 0,
        Read = 1,
        Deleted = 255,
        // Names Core uses; codes past the ones above are not known here.
        Showed = 2,
    }

    public interface IPersonalMessage
    {
        int IdPersonalMessage { get; set; }
        string Text { get; set; }
        PersonalMessageFlags PersonalMessageFlags { get; set; }
        DateTime DtPersonalMessage { get; set; }
    }

    public enum QuotationType : byte
    {
        Quotation = 1,
        Counter = 2,
        FillOrKill = 3
    }

    public enum RazdelGroupType : sbyte
    {
        None = 0,
        MICEX = 1,
        FORTS = 2,
        SELT = 3,
        // Names Core uses; codes past the ones above are not known here.
        Bonds = 5,
        CASH = 6,
        RG_FORTS_MICEX_STOCK = 10,
        RG_POSITIONS = 11,
        RG_UNKNOWN = 12,
        Stock = 14,
        Tod = 15,
    }

    public enum RazdelType : sbyte
    {
        None = 0,
        Nrd = 2,
        Ecl = 4,
        Micex = 5,
        Forts = 11,
        NrdMicex = 12,
        TorlafenRubMoex = 13,
        DemoForts = 14,
        TorlafenCur = 15,
        RtsStd = 16,
        DemoMicex = 17,
        TorlafenRubForts = 18,
        UatMicex = 19,
        TorlafenRubCets = 20,
        TorlafenCets = 21,
        TorlafenRubDemoCets = 22,
        TorlafenDemoCets = 23,
        TorlafenRdcSpbex = 24,
        RdcSpbex = 25,
        // Names Core uses; codes past the ones above are not known here.
        R_UNKNOWN = 26,
        // Name the order ticket (GUI) uses for the razdel of a trading account.
        TradingPlace = 27,
    }

    /// <summary>
    /// Values are powers of two, so a robot can carry several tags at once.
    /// </summary>
    public enum ReadyRobotTags
    {
        TripleHistoryChecked = 2,
        TopTenReturn = 4,
        TopTenDrawDown = 8,
        TopTenTorlafenSigma = 16
    }

    public enum RobotMessageCategory : byte
    {
        Action = 0,
        Trading = 1,
        Error = 2,
        Clear = 3,
        Save = 4,
        Load = 5,
        // Names TA and MTS log with.
        Info = 6,
        Information = Info,
        Warning = 7,
        System = 8
    }

    public enum RobotMessageInitiator : byte
    {
        User = 0,
        Program = 1,
        // Names TA and MTS log with.
        System = Program,
        TradingAlgorithms = 2,
        Robot = TradingAlgorithms,
        ServerComponent = 3,
        MTSManager = 4
    }

    public enum SettleType
	{
		None		= 0,
		DVP			= 1, // Сделка без предоставления денег и ценных бумаг
		VM			= 2, // На основе вариационной маржи
		AP			= 3, // На фиксирование долга
		DF			= 4, // Акцептно
	}

    public enum SubscribeType : sbyte
    {
        Unsubscribe = 0,
        Subscribe = 1
    }

    /// <summary>
    /// WCF contract used by local tools; each member is exposed as an operation.
    /// </summary>
    [ServiceContract]
    public interface IClientConnection
    {
        [OperationContract]
        void KeepAlive();

        [OperationContract]
        void SetUnsecureFastTradeEnabled(bool enabled);

        /// <summary>
        /// Returns whether the login succeeded; message and key are output parameters filled in by
        /// the service.
        /// </summary>
        [OperationContract]
        bool AuthorizeConnection(string login, string password, out string message, out string key);

        [OperationContract]
        void Disconnect();

        /// <summary>
        /// Returns names, wait handle names and sizes for an inbound and an outbound channel.
        /// </summary>
        [OperationContract]
        void CreateChannel(out string inName, out string inEventWaitHandleName, out int inSize,
         out string outName, out string outEventWaitHandleName, out int outSize);
        
        [OperationContract]
        ConnectionStatus GetConnectionStatus(FrontEndType frontEnd);
        
        [OperationContract]
        Version GetTerminalVersion();
        
        [OperationContract]
        Version GetProtocolVersion();
        

        [OperationContract]
        void SubscribeFinInfo(int idFi);

        /// <summary>
        /// Instrument data comes back as raw bytes, and decoding them is left to the caller.
        /// </summary>
        [OperationContract]
        byte[] GetFinInfo(int idFi);

        [OperationContract]
        byte[] GetFinInfoExt(int idFi);

        [OperationContract]
        void UnsubscribeFinInfo(int idFi);

        [OperationContract]
        void SubscribeFinInfoExt(int idFi);

        [OperationContract]
        void UnsubscribeFinInfoExt(int idFi);

        [OperationContract]
        void SubscribeQueue(int idFi);

        [OperationContract]
        void UnsubscribeQueue(int idFi);

        [OperationContract]
        void SubscribeMarketTrades(int idFi);

        [OperationContract]
        void UnsubscribeMarketTrades(int idFi);

        [OperationContract]
        void SubscribeStream(EntityType entityType);

        [OperationContract]
        void UnsubscribeStream(EntityType entityType);
        
        /// <summary>
        /// Returns a string and also reports an error text through errorMesage, so both outputs
        /// should be checked.
        /// </summary>
        [OperationContract]
        string CreateOrder(string account, int idFi, OrderType orderType, OrderDirection buySell, int quantity,
            double price1, double price2, LifeTime lifeTime, string comment, out string errorMesage);

        [OperationContract]
        void CancelOrder(long numEDocumen);

        [OperationContract]
        ObjectEntity GetObjectByIdFi(int idFi);

        [OperationContract]
        MarketBoardEntity GetMarketBoardByIdFi(int idFi);

        [OperationContract]
        List<ClientSubAccPositionEntity> GetPositionsByCodeSubAccount(string codeSubAccount);

        [OperationContract]
        void RequestNewsBody(int idNews);

        /// <summary>
        /// Requests an archive around centerPoint covering the given number of days and returns an
        /// int.
        /// </summary>
        [OperationContract]
        int RequestChartArchive(CandleType candleType, int idFi, DateTime centerPoint, BaseTimeFrame timeFrame, int days);
    }

    /// <summary>
    /// Lookup surface used by order checks; each method takes an id or board and returns its entity
    /// or a yes or no answer.
    /// </summary>
    public interface IDataStorage
    {
        SubAccountRazdelEntity SubAccountRazdels(int idRazdel);
        MarketBoardEntity MarketBoards(MarketBoardType idMarketBoard);
        SettleCodeEntity SettleCodes(int idSettleCode);
        FinInstrumentEntity FinInstruments(int idFi);
        TSObjectEntity FinObjects(int idObject);
        bool IsPenaltyAllowed(MarketBoardType idMarketBoard);
        bool IsDiscountAllowed(MarketBoardType idMarketBoard);
        bool IsContolParameterValid(MarketBoardType idMarketBoard, PriceControlType idPriceControlType);
        bool IsSettleCodeValid(int idSettleCode, MarketBoardType idMarketBoard);

        Dictionary<uint, long> GetOrderNumbersBySubAccount(int idSubAccount);
        OrderEntity GetOrderEntity(int idSubAccount, long numEDocument);
        /// <summary>
        /// Reports through the return value whether the object was found; the out values are set
        /// either way, as C# requires.
        /// </summary>
        bool GetObjectEntityFields(int idObject, out string descObject, out string symbolObject, out ObjectGroup idObjectGroup);
    }

    public interface IDataStorageForCertificates
    {
        // Может вернуть null, если такого сертификата нет
        ClientCertificateEntity GetClientCertificate(long idCertificate);
    }

    /// <summary>
    /// Values are -1 and +1, so they can be used directly as a sign when stepping through time.
    /// </summary>
    public enum TimeDirection
    {
        Backward = -1,
        Forward = 1,
        // Names Core uses; codes past the ones above are not known here.
        Future = Forward,
        Next = Forward,
        Past = Backward,
        Previous = Backward,
    }

    /// <summary>
    /// Groups prices of trades into one chart figure with its drawing areas.
    /// </summary>
    public interface ITrianglePoint
    {
        /// <summary>
        /// Все сделки для этого триангла
        /// </summary>
        SortedList<double, OrderDirection> Prices { get; }

        /// <summary>
        /// Возвращает информацию по (х,у) координатам
        /// </summary>
        List<object> GetInformation(int x, int y);

        SortedList<double, Rectangle> Areas { get; }

        double LowPrice { get;}
        double HighPrice { get;}
        /// <summary>
        /// Соедение трианглов в один. Этот триангл будет пустым
        /// </summary>
        /// <param name="point"></param>
        void Join(ITrianglePoint point, double price);

        bool Visible { get; set; }

        /// <summary>
        /// Для переиспользования объекта
        /// </summary>
        void Reset();
    }

    public interface ITickUpdate
    {
        bool Validate();
        int IdFi { get;}
        DateTime Time { get;}
        long TradeNo { get; }
        DataPoint AsCandle(DataPointsEnum type, DateTime time);
        void AddToPoint(ICandlePoint candle);
    }

    /// <summary>
    /// Values run in order from 0 to 19; although written in binary, they are plain codes and not
    /// flags to combine.
    /// </summary>
    public enum TradePeriodType
    {
        /// <summary>
        /// Неопределённость
        /// </summary>
        [System.ComponentModel.Description("Неопределённость")]
        None = 0b00000,

        /// <summary>
        /// Блокировка
        /// </summary>
        [System.ComponentModel.Description("Блокировка")]
        Bloc = 0b00001,

        /// <summary>
        /// Клиринг
        /// </summary>
        [System.ComponentModel.Description("Клиринг")]
        Clrng = 0b00010,

        /// <summary>
        /// Открытие
        /// </summary>
        [System.ComponentModel.Description("Открытие")]
        Opng = 0b00011,

        /// <summary>
        /// Закрытие
        /// </summary>
        [System.ComponentModel.Description("Закрытие")]
        Clsng = 0b00100,

        /// <summary>
        /// Перерыв
        /// </summary>
        [System.ComponentModel.Description("Перерыв")]
        Break = 0b00101,

        /// <summary>
        /// Торги
        /// </summary>
        [System.ComponentModel.Description("Торги")]
        Trdng = 0b00110,

        /// <summary>
        /// Вечерняя
        /// </summary>
        [System.ComponentModel.Description("Вечерняя")]
        Evng = 0b00111,

        /// <summary>
        /// Утренняя
        /// </summary>
        [System.ComponentModel.Description("Утренняя")]
        Mrng = 0b01000,

        /// <summary>
        /// Аукцион
        /// </summary>
        [System.ComponentModel.Description("Аукцион")]
        Auct = 0b01001,

        /// <summary>
        /// Внимание
        /// </summary>
        [System.ComponentModel.Description("Внимание")]
        Attn = 0b01010,

        /// <summary>
        /// Послеторговый аукцион
        /// </summary>
        [System.ComponentModel.Description("Послеторговый аукцион")]
        ClsAu = 0b01011,

        /// <summary>
        /// Аукцион крупных пакетов
        /// </summary>
        [System.ComponentModel.Description("Аукцион крупных пакетов")]
        DPAu = 0b01100,

        /// <summary>
        /// Остановка
        /// </summary>
        [System.ComponentModel.Description("Остановка")]
        Stop = 0b01101,

        /// <summary>
        /// Завершена
        /// </summary>
        [System.ComponentModel.Description("Завершена")]
        Closed = 0b01110,

        /// <summary>
        /// Трансфер
        /// </summary>
        [System.ComponentModel.Description("Трансфер")]
        Trnsf = 0b01111,

        /// <summary>
        /// Экспирация
        /// </summary>
        [System.ComponentModel.Description("Экспирация")]
        Exp = 0b10000,

        /// <summary>
        /// Цена
        /// </summary>
        [System.ComponentModel.Description("Цена")]
        Price = 0b10001,

        /// <summary>
        /// Неизвестно
        /// </summary>
        [System.ComponentModel.Description("Неизвестно")]
        UnP = 0b10010,

        /// <summary>
        /// Адресная
        /// </summary>
        [System.ComponentModel.Description("Адресная")]
        NegAu = 0b10011,
        // Names Core uses; codes past the ones above are not known here.
        Auction = 20,
        Closing = 21,
        FirstHalf = 22,
        Halted = 23,
        Opened = 24,
        Trade = 25,
        // Names MTS uses.
        [System.ComponentModel.Description("Торги")]
        Trading = Trdng,
        [System.ComponentModel.Description("Завершена")]
        CLOSED = Closed,
    }

    public enum TradeType
    {
        XZ = 0, //Сделка негласная 
        AN = 1, //Сделка анонимная 
        RPS = 2, //Внебиржевая 
        IPO = 3, //Размещение 
        OTC = 4, //OTC,
        // Names Core uses; codes past the ones above are not known here.
        Normal = 5,
        Regular = 6,
        Trade = 7, 
    }
}
