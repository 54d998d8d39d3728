/*
 * Service kinds with explicit, sparse codes; default(ServiceType) is AllTypes (0), not Unknown
 * (-1). Codes 2, 3, 7, 22–24 and 43–45 are unused, and ESUS (500) and LimitServiceRestApi (601)
 * sit far above the rest.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ServiceType
    {
        /// <summary>
        /// Unknown is -1, so it never collides with AllTypes or any service code, all of which are
        /// zero or more.
        /// </summary>
        Unknown = -1,

        AllTypes = 0,

        Authentication = 1,

        DataCache = 4,

        ConditionalOrders = 5,

        FrontEnd = 6,

        NewsProcessor = 8,

        TradeService = 9,

        WebFinInfo = 10,

        WebSiteNews = 11,

        Archive = 12,

        Observer = 13,

        FortsAgent = 14,

        MicexAgent = 15,

        LimitService = 16,

        TestExchange = 17,

        MulticastRecovery = 18,

        AISELT = 19,

        AISPBEX = 20,

        ASSPBEX = 21,
        
        Deponet = 25,
        
        NewClients=26,

        MarginSelt=27,

        ASFORTS=28,
        
        ASMICEX=29,
        
        ASSELT=30,
        
        ABMICEX=31,
        
        ABSELT=32,

        BackOfficeAgent=33,

        MarketDataArchive=34,

        /// <summary>
        /// Database checker
        /// </summary>
        FrontEndWatchDog=35,

        OrdersMonitoring = 36,

        Fe1 = 37,

        Fe2 = 38,

        Fe3 = 39,

        Fe31 = 40,

        Fe4 = 41,

        AlElastic=42,
        
        SignService = 46,

        ESUS = 500,

        LimitServiceRestApi = 601
    }
}
