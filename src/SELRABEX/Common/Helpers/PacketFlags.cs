/*
 * Byte flags for a packet; Compressed sets only the high bit, 0x80.
 */
namespace SELRABEX.Common.Helpers
{
    public enum PacketFlags : byte
    {
        Nothing = 0x00, Compressed = 0x80
    }
}
