namespace GUI
{
    /// <summary>
    /// фильтр инструментов таблицы инструментов окна нового ордера
    /// </summary>
    public enum NewOrderInstrumentFilter
    {
        /// <summary>
        /// Стандартный фильтр.
        /// </summary>
        Standard,

        /// <summary>
        /// все фильтры кроме Repo и RPS.
        /// </summary>
        StandardPlus,

        /// <summary>
        /// Filter for the blank window.
        /// </summary>
        Repo,

        /// <summary>
        /// Share futures, Multiple futures
        /// </summary>
        RPS,
        /// <summary>
        /// No filter: the order-type list and the direction captions are left as they are.
        /// </summary>
        None
    }
}
