/*
 * Price kinds stored as sbyte, explicit from None = 0 to CUP = 5.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum PriceType : sbyte
    {
        None = 0,

        QUO = 1,

        SWAP = 2,

        RATE = 3,

        YLD = 4,

        CUP = 5
    }
}
