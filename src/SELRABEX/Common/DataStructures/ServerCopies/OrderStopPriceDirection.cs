/*
 * Stored as a signed short: Lower is -1, Upper is +1, and Undefined is 0 and the default.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum OrderStopPriceDirection : short
    {
        Lower = -1,
        Undefined=0,
        Upper = 1
    }
}
