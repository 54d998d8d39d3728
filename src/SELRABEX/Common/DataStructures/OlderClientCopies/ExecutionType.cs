/*
 * Signed-byte execution codes 0 to 3; Unknown is zero and the default.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ExecutionType : sbyte
    {
        Unknown = 0,
        ASIS = 1,
        ASM = 2,
        ASL = 3
    }
}
