/*
 * Five direction values numbered 0 to 4; the zero default is None.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ADMessageDirection
    {
        None,
        In,
        Out,
        Both,
        Nested
    }
}
