namespace GUI
{
    /// <summary>
    /// Вид очереди.
    /// </summary>
    public enum QueueType
    {
        /// <summary>
        /// Все цены.
        /// </summary>
        AllPrices,

        /// <summary>
        /// Половинно свернутая.
        /// </summary>
        HalfCollapsed,

        /// <summary>
        /// Полностью свернутая.
        /// </summary>                              
        Collapsed
    }
}
