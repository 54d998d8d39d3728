/*
 * Signed-byte price control codes numbered explicitly from 0 to 14 without gaps; None is zero.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum PriceControlType : sbyte
    {
        None = 0,
        LIND = 1,
        QUOTE = 2,
        LAST = 3,
        GLAST = 4,
        LYLD = 5,
        GLYLD = 6,
        BID = 7,
        GBID = 8,
        BYLD = 9,
        GBYLD = 10,
        ASK = 11,
        GASK = 12,
        AYLD = 13,
        GAYLD = 14
    }
}
