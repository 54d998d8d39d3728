/*
 * Codes set explicitly from None = 0 to Rur = 6, with no gaps.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum LsrpEnum
    {
        None = 0,
        Vf = 1,
        Opt = 2,
        Fut = 3,
        Bc = 4,
        Ad = 5,
        Rur = 6,
    }
}
