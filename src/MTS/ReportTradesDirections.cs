namespace MTS
{
    /// <summary>
    /// Отображаемые сделки
    /// 
    /// Для поддержки старых отчетов типы задаем явно
    /// </summary>
    public enum ReportTradesDirections
    {
        /// <summary>
        /// Прибыльные сделки
        /// </summary>
        Profit = 1,

        /// <summary>
        /// Убыточные сделки
        /// </summary>
        Loss = -1,

        /// <summary>
        /// Все сделки
        /// </summary>
        All = 0,
    }
}
