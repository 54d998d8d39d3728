/*
 * Declares interval-type choices and a signed classification of an interval.
 */
namespace GUI.Charting
{
    public enum IntervalType
    {
        it1Day,
        it3Days,
        itWeek,
        itMonth,
        itYear,
        itNDays,
        itNCandles,
        itStartFinish
    }


    /// <summary>
    /// TooSmall -1, IsOk 0 and TooLarge 1 follow a comparison sign, and Undefined -2 sits outside
    /// it.
    /// </summary>
    public enum enumClassOfInterval
    {
        Undefined = -2,
        TooSmall = -1,
        TooLarge = 1,
        IsOk = 0
    }
}
