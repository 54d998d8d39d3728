namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Server roles; AllTypes is 0, so an unset value means every role rather than none.
    /// </summary>
    public enum FrontEndType
    {
        AllTypes = 0,
        AuthAndOperInitServer = 1,
        OperServer = 2,
        RealTimeBirzInfoServer = 3,
        /// <summary>
        /// отдаваемая с задержкой в 15 мин
        /// </summary>
        RealTimeBirzInfoDelayedServer = 31,
        BirzArchAndMediaServer = 4, 

        // Names the client code and ConnectionInfo.cfg (DataCenter) use for the same roles.
        Trade = AuthAndOperInitServer,
        Level1 = AuthAndOperInitServer,
        Core = AuthAndOperInitServer,
        Server = AuthAndOperInitServer,
        Orders = OperServer,
        Info = RealTimeBirzInfoServer,
        DataFlow = RealTimeBirzInfoServer,
        Plaza2 = RealTimeBirzInfoServer,
        GFInfo = RealTimeBirzInfoServer,
        ElteRex = RealTimeBirzInfoServer,
        InfoDelayed = RealTimeBirzInfoDelayedServer,
        Quotes = RealTimeBirzInfoServer,
        DelayedQuotes = RealTimeBirzInfoDelayedServer,
        Arch = BirzArchAndMediaServer,
        Smart = BirzArchAndMediaServer,
        HistoryLoader = BirzArchAndMediaServer,
        News = BirzArchAndMediaServer,
        /// <summary>
        /// веб-фронт-энд авторизации (HTTP)
        /// </summary>
        Web = 10,
        // Names Core uses; codes past the ones above are not known here.
        ChatPlugin = AuthAndOperInitServer, // the chat goes over the trading server's connection (ConnectionManager sends there by default)
        Main = 33,
        Monitor = 34,
        Stocks = AuthAndOperInitServer, // the trade-limit request goes to the trading server, as the order ticket's (WPF)
        btsc_client = 36,
        // Name MTS uses for where a signal's chat message goes: the chat rides on the trading server, as ChatPlugin.
        BackEndArbitrageServer = AuthAndOperInitServer,
        // Name the order ticket (GUI) uses for the trading server its limit request goes to.
        WPF = AuthAndOperInitServer,
    }
}
