namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// The Enum for denomination of trades.
    /// </summary>
    #pragma warning disable 1591
    public enum TsObjectCurrency
    {
        /// <summary>
        /// Members carry fixed numeric ids rather than sequential values; None (0) means no
        /// currency.
        /// </summary>
        None = 0,
        USD = 174366,
        EUR = 174367,
        RUB = 174368,
        GBP = 378207
    }
    #pragma warning restore 1591
}
