/*
 * Signed-byte front kinds 0 to 2; the zero default is ADir3.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum FrontType : sbyte
    {
        ADir3 = 0,
        Quick = 1,
        ADir4 = 2
    }
}
