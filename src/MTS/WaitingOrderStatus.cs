namespace MTS
{
    /// <summary>
    /// Состояние работы торговой стратегии во времени
    /// </summary>
    public enum WaitingOrderStatus
    {
        /// <summary>
        /// Bit values, so one status can combine a direction with pending orders.
        /// </summary>
        None = 0,
        ByingOrder = 1,
        SellingOrder = 2,
        ActiveOrder = 4,
        WaitingOperations = 8
    }
}
