/*
 * Byte codes for a kind of change; Add (1) and Insert (3) are distinct values.
 */
namespace SELRABEX.Common.Helpers
{
    public enum ModifyFlags : byte
    {
        None = 0,
        Add = 1,
        Update = 2,
        Insert = 3,
        Delete = 4
    }
}
