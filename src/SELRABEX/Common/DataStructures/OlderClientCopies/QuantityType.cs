/*
 * Signed-byte quantity type codes numbered explicitly from 0 to 13; None is zero and the default.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum QuantityType : sbyte
    {
        
        None = 0,
        QTY = 1,
        AON = 2,
        OTO = 3,
        ICE = 4,
        REV = 5,
        VAL = 6,
        QVAL = 7,
        QDISC = 8,
        VDISC = 9,
        PSUB = 10,
        PPOS = 11,
        PORD = 12,
        PTRD = 13
    }
}
