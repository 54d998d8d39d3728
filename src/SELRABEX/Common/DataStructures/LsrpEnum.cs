/*
 * Seven explicitly numbered values, 0 to 6; None is zero and the default.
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
        Rur = 6
    }
}
