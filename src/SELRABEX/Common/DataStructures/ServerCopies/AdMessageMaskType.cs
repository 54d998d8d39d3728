/*
 * Mask kinds stored in one sbyte: Undefine is 0, None is 1, Regular is 2 and Fake is 3.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum AdMessageMaskType : sbyte
    {
        Undefine = 0,

        None,

        Regular,

        Fake,
    }
}
