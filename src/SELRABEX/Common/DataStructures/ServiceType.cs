/*
 * Service type codes, each set explicitly, so unlisted numbers such as 2, 3, 7, 22 to 24 and 43 to
 * 45 are simply unassigned.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ServiceType
    {

        /// <summary>
        /// Unknown is -1, so the zero default of an unset field is AllTypes rather than Unknown.
        /// </summary>
        Unknown=-1,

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

        NewClients = 26,

        MarginSelt = 27,

        ASFORTS = 28,
        ASMICEX = 29,
        ASSELT = 30,
        
        ABMICEX = 31,
        ABSELT =32,

        BackOfficeAgent = 33,

        MarketDataArchive = 34,

        FrontEndWatchDog=35,

        OrdersMonitoring = 36,

        Fe1 = 37,
        Fe2 = 38,
        Fe3 = 39,
        Fe31 = 40,
        Fe4 = 41,

        AlElastic = 42,

        SignService = 46,

        /// <summary>
        /// ESUS at 500 and LimitServiceRestApi at 601 sit far outside the run from 1 to 46.
        /// </summary>
        ESUS = 500,

        LimitServiceRestApi = 601,
    }

}
