/*
 * Direction codes where Both (3) equals In | Out bitwise, although no Flags attribute is applied.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ADMessageDirection
    {
        None = 0,

        In = 1,

        Out = 2,

        Both = 3,

        Nested = 4,
    }
}
