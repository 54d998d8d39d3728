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
    }
}
