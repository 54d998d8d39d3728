/*
 * Converts between the BaseTimeFrame and BaseFrameTypes enums, gives frame lengths in seconds and
 * ticks, and aligns, checks and filters bar times for a frame. Fixed-length frames use a grid of
 * whole multiples of the frame's tick length, counted from FirstDayEverTicks. The month and year
 * frames have no tick length, so they use calendar rules instead. A frame with neither a tick
 * length nor a calendar rule leaves times as they are and counts them as valid.
 */
namespace Core.Helpers
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using SELRABEX.Common.DataStructures;

    #endregion

    public static class ArchiveDataHelper
    {
        /// <summary>
        /// This is the origin of the fixed-length grid: midnight with Unspecified kind. Because
        /// every frame up to a day divides a day exactly, those bars line up with midnight.
        /// </summary>
        private static readonly long FirstDayEverTicks = new DateTime(1990, 1, 1).Ticks;

        /// <summary>
        /// Returns 0 for any frame not listed, such as Second5, Second15, Second30 and Month1.
        /// </summary>
        public static int GetTimeFrameSeconds(BaseTimeFrame timeFrame)
        {
            switch (timeFrame)
            {
                case BaseTimeFrame.Second1:
                    return 1;
                case BaseTimeFrame.Minute1:
                    return 60;
                case BaseTimeFrame.Hour1:
                    return 3600;
                case BaseTimeFrame.Day1:
                    return 86400;
                case BaseTimeFrame.Week1:
                    return 604800;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns 0 for Ticks1, the month and year frames, and the ...new second frames.
        /// </summary>
        public static int GetTimeFrameSeconds(BaseFrameTypes timeFrame)
        {
            switch (timeFrame)
            {
                case BaseFrameTypes.Second1:
                    return 1;
                case BaseFrameTypes.Minute1:
                    return 60;
                case BaseFrameTypes.Minute60:
                    return 3600;
                case BaseFrameTypes.Minute1440:
                    return 86400;
                case BaseFrameTypes.Minute10080:
                    return 604800;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// One DateTime tick is 100 ns, so Second1 is 10,000,000 ticks and Ticks1 is 10,000 ticks
        /// (1 ms). The zero returned for unlisted frames makes the alignment methods below fall
        /// back to calendar rules or leave times unchanged.
        /// </summary>
        public static long GetBaseFrameTicks(BaseFrameTypes timeFrame)
        {
            switch (timeFrame)
            {
                case BaseFrameTypes.Ticks1:
                    return 10000;
                case BaseFrameTypes.Second1:
                    return 10000000;
                case BaseFrameTypes.Minute1:
                    return 600000000;
                case BaseFrameTypes.Minute60:
                    return 36000000000;
                case BaseFrameTypes.Minute1440:
                    return 864000000000;
                case BaseFrameTypes.Minute10080:
                    return 6048000000000;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every case here is paired with the reverse case in GetBaseTimeFrame, so a round trip
        /// returns the input; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public static BaseFrameTypes GetBaseFrameType(BaseTimeFrame timeFrame)
        {
            switch (timeFrame)
            {
                case BaseTimeFrame.Second1:
                    return BaseFrameTypes.Second1;
                case BaseTimeFrame.Minute1:
                    return BaseFrameTypes.Minute1;
                case BaseTimeFrame.Hour1:
                    return BaseFrameTypes.Minute60;
                case BaseTimeFrame.Second30:
                    return BaseFrameTypes.Second10new;
                case BaseTimeFrame.Second15:
                    return BaseFrameTypes.Second15new;
                case BaseTimeFrame.Second5:
                    return BaseFrameTypes.Second5new;
                case BaseTimeFrame.Day1:
                    return BaseFrameTypes.Minute1440;
                case BaseTimeFrame.Week1:
                    return BaseFrameTypes.Minute10080;
                case BaseTimeFrame.Month1:
                    return BaseFrameTypes.Minute43200;
                default:
                    throw new ArgumentOutOfRangeException("timeFrame", timeFrame, null);
            }
        }

        /// <summary>
        /// Ticks1, Minute525600 and every other unlisted value fall out of the switch to the throw.
        /// </summary>
        public static BaseTimeFrame GetBaseTimeFrame(BaseFrameTypes timeFrame)
        {
            switch (timeFrame)
            {
                case BaseFrameTypes.Second1:
                    return BaseTimeFrame.Second1;
                case BaseFrameTypes.Minute1:
                    return BaseTimeFrame.Minute1;
                case BaseFrameTypes.Minute60:
                    return BaseTimeFrame.Hour1;
                case BaseFrameTypes.Second10new:
                    return BaseTimeFrame.Second30;
                case BaseFrameTypes.Second15new:
                    return BaseTimeFrame.Second15;
                case BaseFrameTypes.Second5new:
                    return BaseTimeFrame.Second5;
                case BaseFrameTypes.Minute1440:
                    return BaseTimeFrame.Day1;
                case BaseFrameTypes.Minute10080:
                    return BaseTimeFrame.Week1;
                case BaseFrameTypes.Minute43200:
                    return BaseTimeFrame.Month1;
            }
            throw new ArgumentOutOfRangeException("timeFrame", timeFrame, null);
        }

        /// <summary>
        /// Removes each point whose DateTime is not a bar start for timeFrame. Month bars must fall
        /// on day 1 and year bars on 1 January, but for these two only the date is tested, not the
        /// time of day. Other frames must fall on a grid multiple.
        /// </summary>
        public static void RemoveInvalidDataPoints(ICollection<DataPoint> points, BaseFrameTypes timeFrame)
        {
            // Bad points are gathered first and removed afterwards, because removing from points
            // while enumerating it would break the enumeration. The list is created only when a
            // first bad point is found.
            List<DataPoint> invalidPoints = null;

            switch (timeFrame)
            {
                case BaseFrameTypes.Minute43200: // Month1
                    foreach (var point in points)
                    {
                        if (point.DateTime.Day != 1)
                        {
                            if (invalidPoints == null)
                            {
                                invalidPoints = new List<DataPoint>();
                            }

                            invalidPoints.Add(point);
                        }
                    }
                    break;
                case BaseFrameTypes.Minute525600: // Year1
                    foreach (var point in points)
                    {
                        if (point.DateTime.Day != 1 || point.DateTime.Month != 1)
                        {
                            if (invalidPoints == null)
                            {
                                invalidPoints = new List<DataPoint>();
                            }

                            invalidPoints.Add(point);
                        }
                    }
                    break;
                default:
                    var tf = GetBaseFrameTicks(timeFrame);
                    // A frame with no tick length removes nothing, and this check also prevents a
                    // modulo by zero.
                    if (tf > 0)
                    {
                        foreach (var point in points)
                        {
                            // Example for Minute1: a point 30 seconds after a minute boundary is
                            // 300,000,000 ticks past it, which is not a multiple of 600,000,000,
                            // so the point is removed.
                            if ((point.DateTime.Ticks - FirstDayEverTicks) % tf != 0)
                            {
                                if (invalidPoints == null)
                                {
                                    invalidPoints = new List<DataPoint>();
                                }

                                invalidPoints.Add(point);
                            }
                        }
                    }
                    break;
            }

            if (invalidPoints != null)
            {
                foreach (var point in invalidPoints)
                {
                    // Only removals that succeed are logged, each with the frame and the point.
                    if (points.Remove(point))
                    {
                        SELRABEX.Common.Helpers.LogFileManager.AddInfo($"{nameof(RemoveInvalidDataPoints)}: " +
                            $"timeframe '{timeFrame}' mismatch point removed: {point}", "info");
                    }
                }
            }
        }

        /// <summary>
        /// Floors barTime to the start of the bar that contains it and keeps its Kind.
        /// </summary>
        public static DateTime GetBarTimeBegin(BaseFrameTypes baseFrame, DateTime barTime)
        {
            switch (baseFrame)
            {
                case BaseFrameTypes.Minute43200: // Month1
                    // Drops the time of day and steps back to day 1: day 17 at 14:00 becomes day 1
                    // at 00:00 of the same month.
                    return barTime.Date.AddDays(1 - barTime.Day);
                case BaseFrameTypes.Minute525600: // Year1
                    return new DateTime(barTime.Year, 1, 1, 0, 0, 0, 0, barTime.Kind);
                default:
                    var tf = GetBaseFrameTicks(baseFrame);
                    if (tf > 0)
                    {
                        // Integer division floors the offset from the origin. Example for
                        // Minute60: 10:45 after a midnight is 387,000,000,000 ticks, which divides
                        // by 36,000,000,000 to 10, giving 10:00. Before the origin the offset is
                        // negative and division rounds toward zero, so the result is the later
                        // boundary.
                        return new DateTime((barTime.Ticks - FirstDayEverTicks) / tf * tf + FirstDayEverTicks, barTime.Kind);
                    }
                    break;
            }

            return barTime;
        }

        /// <summary>
        /// Returns the exclusive end of the bar and keeps barTime's Kind.
        /// </summary>
        public static DateTime GetBarTimeEnd(BaseFrameTypes baseFrame, DateTime barTime)
        {
            // Stepping back one tick makes a time exactly on a boundary end its own bar rather
            // than the next one. For Minute1, 10:01:00 and 10:00:30 both give 10:01:00.
            barTime = barTime.AddTicks(-1);
            switch (baseFrame)
            {
                case BaseFrameTypes.Minute43200: // Month1
                    // Day 1 of a month at 00:00 becomes the previous month's last day at
                    // 23:59:59.9999999, so the result is the given time itself.
                    return barTime.Date.AddDays(1 - barTime.Day).AddMonths(1);
                case BaseFrameTypes.Minute525600: // Year1
                    return new DateTime(barTime.Year, 1, 1, 0, 0, 0, 0, barTime.Kind).AddYears(1);
                default:
                    var tf = GetBaseFrameTicks(baseFrame);
                    if (tf > 0)
                    {
                        return new DateTime(((barTime.Ticks - FirstDayEverTicks) / tf + 1) * tf + FirstDayEverTicks, barTime.Kind);
                    }
                    break;
            }

            // For frames without a tick length this is the input minus one tick, since barTime was
            // reassigned above.
            return barTime;
        }

        /// <summary>
        /// Applies the same rules as RemoveInvalidDataPoints to a single time. A frame with no tick
        /// length and no calendar rule always counts as valid.
        /// </summary>
        public static bool IsBarTimeValid(BaseFrameTypes baseFrame, DateTime barTime)
        {
            switch (baseFrame)
            {
                case BaseFrameTypes.Minute43200: // Month1
                    return barTime.Day == 1;
                case BaseFrameTypes.Minute525600: // Year1
                    return barTime.Day == 1 && barTime.Month == 1;
                default:
                    var tf = GetBaseFrameTicks(baseFrame);
                    if (tf > 0)
                    {
                        return (barTime.Ticks - FirstDayEverTicks) % tf == 0;
                    }
                    break;
            }

            return true;
        }
    }
}
