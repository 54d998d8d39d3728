/*
 * Service states 0 to 7; the zero default is Unavailable, not Stopped.
 */
namespace SELRABEX.Common.DataStructures
{

    public enum ServiceStateEnum
    {
        Unavailable=0,
        Stopped = 1, 
        PrepearingToStart = 2, 
        Starting = 3, 
        Started = 4, 
        Stopping = 5, 
        Broken = 6, 
        LimitedFunctional =7
    }
}
