namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Says what a packet carries; None = 0 is the unset value.
    /// </summary>
    public enum PacketOperation : int
    {
        None = 0,
        Packet = 1,
        Entity = 2,
        Subscriber = 3,
        /// <summary>
        /// Commands to the quote and order book managers.
        /// </summary>
        Update = 4,
        Create = 5,
        Request = 6
    }
}
