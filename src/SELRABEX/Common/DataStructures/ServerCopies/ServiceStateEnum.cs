/*
 * Only Unavailable is explicit, at 0, which is also the default; Stopped is 1 and the rest follow
 * up to LimitedFunctional at 7.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ServiceStateEnum
    {
        Unavailable = 0,
        Stopped,
        PrepearingToStart,
        Starting,
        Started,
        Stopping,
        Broken,
        LimitedFunctional
    }
}
