using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Serialization;
using Action = System.Action;
using Binder = System.Reflection.Binder;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Values are fixed explicitly because the type is serializable. Renumbering a member changes
    /// how stored or transmitted statuses are read back.
    /// </summary>
    [Serializable]
    public enum OrderStatus
    {
        None = 0,
        Parked = 1,
        New = 2,
        Offer = 3,
        Sign = 4,
        HiddenTime = 5,
        HiddenOrder = 6,
        HiddenB = 7,
        HiddenPrice = 8,
        Limit = 9,
        Accepted = 10,
        Transit = 11,
        HiddenPeriod = 12,
        HiddenZ = 13,
        Working = 14,
        Kill = 15,
        Deleting = 16,
        ExchangeDeleted = 17,
        Rejected = 18,
        ExchangeFilled = 19,
        Filled = 20,
        Cancelled = 21,
        Verify = 22,
        Edit = 23,
        Moving = 24,
        ExchangeRejected = 25,
        ExchangeRemoved = 26,
        /// <summary>
        /// States of the orders kept on the client (OrderEntityEx).
        /// </summary>
        UnExeced = 27,
        PartFilled = 28,
        Placed = 29,
        Pending = 30,
        Activated = 31,
        Replacing = 32,
        Cancelling = 33,
        Suspended = 34,
        /// <summary>
        /// States the robots (MTS) follow.
        /// </summary>
        UserCanceled = 35,
        ReplaceCanceled = 36,
        Expired = 37,
        GivenAway = 38,
        ConditionalConfirmed = 39,
        AcceptedByStopOrder = 40,
        StopActivated = 41,
        Refused = 42,
        PartialAccept = 43,
        // A robot's signal not yet sent as an order (MTS).
        osSignaled = 44
    }

    /// <summary>
    /// Sell is -1 and Buy is 1, so the sign of a casted value gives the side. For example, 10 lots
    /// times (short)Sell is -10. Undefined yields 0.
    /// </summary>
    [Serializable]
    public enum OrderDirection : short
    {
        Undefined = 0,
        Sell = -1,
        Buy = 1,
        btDirSell = Sell,
        // Name the order ticket (GUI) uses.
        None = Undefined
    }

    /// <summary>
    /// The underlying type is sbyte, so values must stay within -128..127.
    /// </summary>
    public enum OrderType : sbyte
    {
        None = 0,
        /// <summary>
        /// Заявка «по лучшей цене»
        /// </summary>
        [EnumDescription("Маркет", OrderType.MKT)]
        MKT = 1,
        /// <summary>
        /// Лимитная заявка
        /// </summary>
        [EnumDescription("Лимит", OrderType.LMT)]
        LMT = 2,
        /// <summary>
        /// Codes 3 to 6 have no description attribute.
        /// </summary>
        LWA = 3,
        NOS = 4,
        MIT = 5,
        LIT = 6,
        /// <summary>
        /// Стоп-заявка «по лучшей цене» (Стоп-Маркет)
        /// </summary>
        [EnumDescription("Стоп-Маркет", OrderType.STP)]
        STP = 7,
        /// <summary>
        /// Стоп-заявка «по лимитной цене» (Стоп-Лимит)
        /// </summary>
        [EnumDescription("Стоп-Лимит", OrderType.STL)]
        STL = 8,
        /// <summary>
        /// Тейк-профит заявка сопряженная со стоп-заявкой «по лучшей цене»
        /// </summary>
        TRL = 9,
        /// <summary>
        /// Тейк-профит заявка сопряженная со стоп-заявкой «по лимитной цене»
        /// </summary>
        TRS = 10,
        /// <summary>
        /// Тейк-профит заявка сопряженная с лимитной заявкой
        /// </summary>
        TSL = 11,
        /// <summary>
        /// Стоп-заявка «по лучшей цене» сопряженная с тейк-профит заявкой
        /// </summary>
        BRS = 12,
        /// <summary>
        /// Стоп-заявка «по лимитной цене» сопряженная с тейк-профит заявкой
        /// </summary>
        BSL = 13,
        /// <summary>
        /// Заявка на исполнение (репо часть ПОРВ)
        /// </summary>
        RPS = 14,
        INT = 15,
        SMU = 16,
        SMX = 17,
        VDP = 18,
        MDP = 19,
        /// <summary>
        /// Заявка на перевод бумаг
        /// </summary>
        REES = 20,
        /// <summary>
        /// Заявка на перевод денег
        /// </summary>
        CLMON = 21,
        /// <summary>
        /// Заявка на вывод денег
        /// </summary>
        DUMON = 22,
        /// <summary>
        /// Тех. заявка (РЕПО часть ПОРВ)
        /// </summary>
        TechRPS = 23,
        /// <summary>
        /// Своп
        /// </summary>
        SWAP = 24,
        /// <summary>
        /// Тех. своп
        /// </summary>
        TechSWAP = 25,
        /// <summary>
        /// РЕПО
        /// </summary>
        REPO = 26,
        /// <summary>
        /// Тех. РЕПО
        /// </summary>
        TechREPO = 27,
        // Names Core uses; codes past the ones above are not known here.
        DiscountLimit = 28,
        ExitOffer = 29,
        Limit = LMT,
        Market = MKT,
        MarketOrCancel = 30,
        MarketOrLimit = 31,
        NotCovered = 32,
        RfForward = 33,
        RfForwardExitOffer = 34,
        Stop = STP,
        StopAndLimit = 35,
        StopLimit = STL,
        StopLimitOrder = 36,
        StopMarker = 37,
        TakeProfitAndStop = 38,
        TrailingLimit = 39,
        TrailingLimitOrder = 40,
        TrailingLimitPegged = 41,
        TrailingMarketOrder = 42,
        TrailingPegged = 43,
        TrailingStop = 44,
        TrailingStopLimit = 45,
        TrailingStopLimitOrder = 46,
        TrailingStopPegged = 47,
        // Names MTS uses.
        Trailing = TrailingStop,
        BuyMarketStopLoss = BRS,
        BuyProtect = BSL,
        MarketIfTouched = MIT,
        // Names the order ticket (GUI.NewOrderInstrumentSelection) uses.
        LimitIfTouch = LIT,
        MarketIfTouch = MIT,
        StopMarket = STP,
        StopLoss = 48,
        OCOStopLossLimit = 49,
        TakeProfit = 50,
        OCOStopLossMarket = 51,
        StopLimitMarket = 52,
        OCOTakeProfit = 53,
        MarketLimit = LMT,
        MarketCash = 55,
        Auction = 56,
        WithdrawTimeCounter = 57,
        WithdrawTime = 58,
        StopLossPlus = 59,
        StopLevelPlus = 60,
        Plus = 61,
        PlayMarket = MKT,
        OTO = 63,
        Normal = 64,
        MarketGK = 65,
        MarketFutures = 66,
        Close = 67,
        AdvertisedNegotiatedDeal = 68,
        UnitedLimit = 69,
        UnKnown = 70,
        TakeProfitLimit = 71,
        StopOut = 72,
        StopLossTakeProfit = 73,
        StopLimitBestPrice = 74,
        OCA = 75,
        NextDayMIT2 = 76,
        NextDayMIT = 77,
        MarketSpread = 78,
        IceBerg = 79,
        INTSell = 80,
        INTBuy = 81,
        Friendly = 82,
        ByMarketRemain = 83,
        ByMarket = 84,
        Average = 85,
    }

    /// <summary>
    /// The sign gives the activation price's side relative to the limit price.
    /// </summary>
    public enum OrderStopPriceDirection : short
    {
        //activation < limit price
        Lower = -1,
        Undefined = 0,
        //activation > limit price
        Upper = 1,
        // Names Core uses; codes past the ones above are not known here.
        Down = 2,
        Up = 3,
        // Name the order ticket (GUI) uses.
        None = Undefined,
    }

    /// <summary>
    /// Every member carries a DescriptionAttribute, which DescriptionAttr returns as display text.
    /// D30 is implicitly 9.
    /// </summary>
    public enum LifeTime : sbyte
    {
        [Description("Неопределённость")]
        None = 0,
        /// <summary>
        /// Исполнить немедленно и снять остаток
        /// </summary>
        [Description("Немедленно или отменить")]
        IMM = 1,
        /// <summary>
        /// Аукцион закрытия
        /// </summary>
        [Description("На закрытии")]
        CLS = 2,
        /// <summary>
        /// Аукцион открытия
        /// </summary>
        [Description("На открытии")]
        OPN = 3,
        /// <summary>
        /// Аукцион (любой)
        /// </summary>
        [Description("На аукционе")]
        AU = 4,
        /// <summary>
        /// До конца текущей торговой сессии
        /// </summary>
        [Description("Сессия")]
        DAY = 5,
        /// <summary>
        /// До указанной даты
        /// </summary>
        [Description("До даты")]
        GTD = 6,
        /// <summary>
        /// До указанного времени
        /// </summary>
        [Description("До даты/времени")]
        GTT = 7,
        /// <summary>
        /// Финализировать позицию в указанные дату и время
        /// </summary>
        [Description("Финализировать в дату/время")]
        FIN = 8,
        /// <summary>
        /// До 30 дней
        /// </summary>
        [Description("30 дней")]
        D30,
        // Names Core uses; codes past the ones above are not known here.
        AndThen = 10,
        AtExchangeClosing = 11,
        CancelDate = 12,
        CancelTime = 13,
        ClosePeriod = 14,
        CloseUpdateAuction = 15,
        CloseUpdateAuction30Calendar = 16,
        [Description("Сессия")]
        Day = DAY,
        IncludeExchangeMain = 17,
        OpenPeriod = 18,
        RestOfDay = 19,
        // Names MTS uses.
        GoodTillCancel = 20,
        GoodTillCancelled = GoodTillCancel,
        FillOrKill = 21,
        // Names the order ticket (GUI) uses.
        [Description("До даты")]
        TillDate = GTD,
        [Description("До даты/времени")]
        TillDateTime = GTT,
        [Description("Финализировать в дату/время")]
        TillTimeAndDate = FIN,
        Session = 22,
        UntilDate = 23,
        DoToOrder = 24,
        IfMarket = 25,
        DoToday = 26,
        DoRevoked = 27,
        TillSession = 28,
        TillExecute = 29,
        Period = 30,
        ТекущийДеньВечернейСессии = 31,
    }

    /// <summary>
    /// Тип контроля цены
    /// </summary>
    public enum PriceControlType : sbyte
    {
        /// <summary>
        /// Like the other sbyte enums here, 0 means "not set".
        /// </summary>
        None = 0,
        /// <summary>
        /// Индикативный ( воздействует только на базовый актив )
        /// </summary>
        LIND = 1,
        /// <summary>
        /// Котировка ( покупка по Ask/продажа по BId )
        /// </summary>
        QUOTE = 2,
        /// <summary>
        /// Ссылка на цену последней сделки
        /// </summary>
        LAST = 3,
        /// <summary>
        /// Дельта к цене последней сделки в цене
        /// </summary>
        GLAST = 4,
        /// <summary>
        /// Ссылка на доходность (yield) последней сделки
        /// </summary>
        LYLD = 5,
        /// <summary>
        /// Дельта к доходности (yield) последней сделки
        /// </summary>
        GLYLD = 6,
        /// <summary>
        /// Ссылка на лучшую цену покупки (BID)
        /// </summary>
        BID = 7,
        /// <summary>
        /// Дельта к BID в цене
        /// </summary>
        GBID = 8,
        /// <summary>
        /// Ссылка на доходность (yield) BID
        /// </summary>
        BYLD = 9,
        /// <summary>
        /// Дельта к доходности BID
        /// </summary>
        GBYLD = 10,
        /// <summary>
        /// Ссылка на цену Offer (ASK)
        /// </summary>
        ASK = 11,
        /// <summary>
        /// Дельта к ASK в цене
        /// </summary>
        GASK = 12,
        /// <summary>
        /// Ссылка на доходность (yield) ASK
        /// </summary>
        AYLD = 13,
        /// <summary>
        /// Дельта к доходности ASK
        /// </summary>
        GAYLD = 14,
        /// <summary>
        /// Names of the quote prices: best bid = last price, limit bid = BID, limit offer = ASK; the _LPP
        /// variants are the G ones.
        /// </summary>
        BestBid = LAST,
        BestBid_LPP = GLAST,
        Limit_Bid = BID,
        Limit_Bid_LPP = GBID,
        Limit_Offer = ASK,
        Limit_Offer_LPP = GASK,
        Last = LAST,
        LastPrice = LAST,
        Bid = BID,
        Ask = ASK,
        Offer = ASK,
        Close = LAST,
        Trade = LAST,
        AnyPrice = 30,
        // Names Core uses; codes past the ones above are not known here.
        BidMinusYield = 16,
        HighestPriceDemand = 17,
        HighestYieldDemand = 18,
        Index = 19,
        LastMinusMax = 21,
        LastMinusYield = 22,
        LastPlusYield = 23,
        LowestPriceOffer = 25,
        LowestYieldOffer = 26,
        OfferPlusYield = 28,
        Settlement = 29,
        // Names the order ticket (GUI) uses: the last trade, the best bid and offer.
        ValueLast = LAST,
        BestBuy = BID,
        BestSell = ASK,
        MidPrice = 31,
        Trader = 32,
        Slip = 33,
    }

    /// <summary>
    /// Вид объема Заявки
    /// </summary>
    public enum QuantityType : sbyte
    {
        /// <summary>
        /// QTY starts at 1. Codes are explicit, so members can be added without shifting existing
        /// values.
        /// </summary>
        None = 0,
        /// <summary>
        /// Основной тип
        /// </summary>
        QTY = 1,
        /// <summary>
        /// Включающий все
        /// </summary>
        AON = 2,
        /// <summary>
        /// Один сквозь другой
        /// </summary>
        OTO = 3,
        /// <summary>
        /// Айсберг
        /// </summary>
        ICE = 4,
        /// <summary>
        /// Reverse Айсберг
        /// </summary>
        REV = 5,
        /// <summary>
        /// Объем в валюте инструмента
        /// </summary>
        VAL = 6,
        /// <summary>
        /// Объем в единицах базового актива
        /// </summary>
        QVAL = 7,
        /// <summary>
        /// Объем выделяемый видимой частью заявки в количественном выражении
        /// </summary>
        QDISC = 8,
        /// <summary>
        /// Объем выделяемый видимой частью заявки в валютном выражении
        /// </summary>
        VDISC = 9,
        /// <summary>
        /// Минимально-допустимая сумма исполнения (включение в адресную книгу)
        /// </summary>
        PSUB = 10,
        /// <summary>
        /// Доступный остаток (включение в положение)
        /// </summary>
        PPOS = 11,
        /// <summary>
        /// Минимальный размер исполнения (включение в заявки)
        /// </summary>
        PORD = 12,
        /// <summary>
        /// Минимальный размер лота сделки(заключения)
        /// </summary>
        PTRD = 13,
        // Names Core uses; codes past the ones above are not known here.
        Lot = 14,
        Modifiable = 15,
        Partial = 16,
        Participation = 17,
        Qty = QTY,
        Quantity = QTY,
        RF_Forward = 18,
        Value = VAL,
        ValueModif = 19,
        Variable = 20,
        WithOpen = 21,
        // Name MTS uses.
        InLots = Lot,
        // Names the order ticket (GUI) uses.
        Standard = QTY,
        Normal = QTY,
        Volume = VAL,
        NotZero = VAL,
        Oto = OTO,
        AONOto = OTO,
        IcebergStatic = ICE,
        HiddenQuantity = ICE,
        AONIce = ICE,
        IcebergVariable = REV,
        HiddenQuantityNew = 22,
        AONExecNow = HiddenQuantityNew,
        NotZeroWithExtra = 23,
        FullQuantity = 24,
    }

    /// <summary>
    /// Тип котировки
    /// </summary>
    public enum PriceType : sbyte
    {
        /// <summary>
        /// The underlying type is sbyte, and 0 means no price kind is set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Котируемая цена инструмента
        /// </summary>
        QUO = 1,
        /// <summary>
        /// Свопная точка
        /// </summary>
        SWAP = 2,
        /// <summary>
        /// Курс
        /// </summary>
        RATE = 3,
        /// <summary>
        /// Доходность к погашению облигации
        /// </summary>
        YLD = 4,
        /// <summary>
        /// Цена инструмента в процентах от номинала
        /// </summary>
        CUP = 5,
        // Names Core uses; codes past the ones above are not known here.
        BreakEven = CUP,
        Gross = QUO,
        Net = 8,
        Reissue = 9,
        Yield = YLD,
        // Names the order ticket (GUI) uses.
        Market = 10,
        LastPrice = 11,
    }

    /// <summary>
    /// Carries the number the front end assigned to an item.
    /// </summary>
    public interface IFromFrontEnd
    {
        int FromFrontEndNumber { get; set; }
    }
}
