/*
 * Execution codes stored as sbyte, all explicit, from Unknown = 0 through ASL = 3.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ExecutionType : sbyte
    {
        Unknown = 0,
        ASIS = 1,
        ASM = 2,
        ASL = 3
    };
}
