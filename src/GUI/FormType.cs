/*
 * Lists the kinds of form the GUI can open, each bound to an explicit integer from 0 to 39 with no
 * gaps. Because every member states its own value, reordering or inserting members does not shift
 * existing values; a new member needs the next free number, 40.
 */
namespace GUI
{
    /// <summary>
    /// Тип формы.
    /// </summary>
    public enum FormType
    {
        /// <summary>
        /// None is 0, so it is the value an unassigned FormType field holds by default.
        /// </summary>
        None = 0,

        // очередь
        Queue = 1,
        QueueSimple = 2,
        QueueGorizontal = 3,

        /// <summary>
        /// Рыночные сделки
        /// </summary>
        MarketTrades = 4,

        /// <summary>
        /// справочник о котировках, сигналах
        /// </summary>
        FinInfo = 5,

        /// <summary>
        /// Новости.
        /// </summary>
        News = 6,

        /// <summary>
        /// График.
        /// </summary>
        Chart = 7,

        Orders = 8,
        Operations = 9,
        OperationsRepo = 10,
        OperationsTransfer = 11,
        Positions = 12,
        Balance = 13,
        OptionDesk = 14,
        FinInfoEx = 15,
        IndexEx = 16,
        NewOrder = 17,
        Strategies = 18,
        Signals = 19,
        StrategiesLibrary = 20,
        PositionsByMarketBoard = 21,
        Certificates = 22,
        MTSReport = 23,
        DetailedQuote = 24,
        MTSReportTrades = 25,
        MTSReportSummary = 26,
        MTSOptimizationReport = 27,
        TimeAndSales = 28,
        Instruments = 29,
        Chat = 30,
        Messages = 31,
        StrategiesSelect = 32,
        EquityChart = 33,
        OrderLog = 34,
        PhoneSession = 35,
        ReadyRobotsLibrary = 36,
        ChartLocalData = 37,
        InvestIdeaForm = 38,
        /// <summary>
        /// CreateRobotPortfolio holds the highest value, 39; the trailing comma after it is legal
        /// C#.
        /// </summary>
        CreateRobotPortfolio = 39,
    }
}
