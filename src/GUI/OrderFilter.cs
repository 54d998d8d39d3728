namespace GUI
{
    /// <summary>
    /// Фильтр заявки.
    /// </summary>
    public enum OrderFilter
    {
        /// <summary>
        /// Все.
        /// </summary>
        All,

        /// <summary>
        /// Активные.
        /// </summary>
        Active,

        /// <summary>
        /// Филлы.
        /// </summary>
        Filled,

        /// <summary>
        /// Снятые.
        /// </summary>
        Canceled,

        /// <summary>
        /// Отвергнутые.
        /// </summary>
        Rejected,

        /// <summary>
        /// Отложенные.
        /// </summary>
        Parked
    }
}
