/*
 * Only None is explicit; QTY is 1 and each later member adds one, up to PTRD at 13.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum QuantityType : sbyte
    {
        None = 0,
        QTY,
        AON,
        OTO,
        ICE,
        REV,
        VAL,
        QVAL,
        QDISC,
        VDISC,
        PSUB,
        PPOS,
        PORD,
        PTRD
    }
}
