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
    }
}
