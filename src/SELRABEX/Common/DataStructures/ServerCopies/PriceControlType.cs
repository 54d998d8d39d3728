/*
 * Price control codes stored as sbyte, explicit from None = 0 to GAYLD = 14 with no gaps; None is
 * the default.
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

        GAYLD = 14,
    }
}
