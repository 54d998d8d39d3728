namespace GUI
{
    /// <summary>
    /// Реакция на щелчок мыши.
    /// </summary>
    public enum OnClickAction
    {
        /// <summary>
        /// Нет действия.
        /// </summary>
        None,

        /// <summary>
        /// Показать итоги по инструменту.
        /// </summary>
        ShowSummary,

        /// <summary>
        /// Выполнить сделку по инструменту.
        /// </summary>
        BuySellAction,

        /// <summary>
        /// Показать детальный стакан инструмента.
        /// </summary>
        ShowDetailedQuote,

        /// <summary>
        /// Показать очередь инструмента.
        /// </summary>
        ShowQueue,

        /// <summary>
        /// Показать журнал Time&Sales
        /// </summary>
        ShowTimeAndSales,

        /// <summary>
        /// Показать графики.
        /// </summary>
        ShowChart,

        /// <summary>
        /// Показать журнал заявок
        /// </summary>
        ShowOrderLog,

        /// <summary>
        /// Только для ARQA: Action put
        /// </summary>
        BuySellActionPut,

        /// <summary>
        /// Только для ARQA: Action call
        /// </summary>
        BuySellActionCall,

        /// <summary>
        /// Показать журнал заявок, агрегированный по цене
        /// </summary>
        ShowInternalOrderLog,

        /// <summary>
        /// Открыть торговый приказ по инструменту строки (QuotesControl).
        /// </summary>
        Trade
    }
}
