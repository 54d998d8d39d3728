/*
 * Sign codes 1 to 7; no member is zero, so default(SignType) has no name.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum SignType
    {
        UEP=1,
        BP=2,
        PEP=3,
        TEL=4,
        PP=5,
        RG=6,
        AUTO=7
    }
}
