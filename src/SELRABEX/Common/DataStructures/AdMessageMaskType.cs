/*
 * Signed-byte mask kinds 0 to 3; the zero default is Undefine, while None is 1.
 */
namespace SELRABEX.Common.DataStructures {
    public enum AdMessageMaskType:sbyte
    {
        Undefine,
        None,
        Regular,
        Fake
    }
}
