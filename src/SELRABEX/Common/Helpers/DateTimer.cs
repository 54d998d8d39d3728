/*
 * Static helpers that work in DateTime ticks on the local clock: today's midnight, whole days
 * since 1 January 1990, truncating a tick count to its day, and building a span from days, hours,
 * minutes and seconds.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Date and Time utility class
    /// </summary>
    public static class DateTimer
    {
        #region public static properties

        /// <summary>
        /// The ticks of today's midnight
        /// </summary>
        public static long Today
        {
            get
            {
                var date = DateTime.Now;
                return date.Date.Ticks;
            }
        }

        #endregion

        public static int DaysSince1990
        {
            get { return (int)((DateTime.Now.Ticks - Ticks1990) / TimeSpan.TicksPerDay); }
        }

        /// <summary>
        /// DateTime ticks start at a midnight, so subtracting the remainder modulo TicksPerDay
        /// drops the time of day.
        /// </summary>
        public static long Date(long moment) { return moment - (moment % TimeSpan.TicksPerDay);}
        public static long Timespan(int days, int hours, int minutes, int seconds){
            // Each int is multiplied by a long constant, so the sum is computed as a long;
            // Timespan(1, 2, 0, 0) is 864,000,000,000 + 72,000,000,000 = 936,000,000,000 ticks.
            return days * TimeSpan.TicksPerDay + hours * TimeSpan.TicksPerHour + minutes * TimeSpan.TicksPerMinute + seconds * TimeSpan.TicksPerSecond;
        }
        #region ticks

        private static long Ticks1990 { get { return new DateTime(1990, 1, 1).Ticks; } }
        public static long Ticks1900 { get { return new DateTime(1900, 1, 1).Ticks; } }
        public static long Ticks235959 { get { return new TimeSpan(23, 59, 59).Ticks; } }

        #endregion
    }
}
