/*
 * Stores a date as a 16-bit count of whole days after DataPoint.Standard1990, and converts
 * implicitly from ushort, DateTime and ShortTime and back to DateTime. Equality, ordering, hashing
 * and arithmetic all work on that day count. Conversions into the type drop any fraction of a day.
 * The DateTime conversion and the add operator clamp anything below the epoch to day 0.
 */
using System;
using System.Linq;

namespace SELRABEX.Common.DataStructures
{
    [System.Diagnostics.DebuggerDisplay("Date = {ToString(),nq}")]
    public struct ShortDate : IEquatable<ShortDate>, IComparable<ShortDate>, IComparable
    {
        /// <summary>
        /// Seconds in one day (86400), used to move between this day count and ShortTime's second
        /// count.
        /// </summary>
        public const int DaySeconds = 24 * 60 * 60;
        private ushort m_value;

        private ShortDate(ushort value)
        {
            this.m_value = value;
        }
        public ShortTime ToShortTime()
        {
            return m_value * DaySeconds;
        }

        public static implicit operator ShortDate(ushort t)
        {
            return new ShortDate(t);
        }

        public static explicit operator ushort(ShortDate t)
        {
            return t.m_value;
        }

        /// <summary>
        /// Reads the seconds through ShortTime.GetHashCode, which returns its raw count, then
        /// divides with integer truncation: 90000 seconds gives day 1.
        /// </summary>
        public static implicit operator ShortDate(ShortTime t)
        {
            return new ShortDate((ushort)(t.GetHashCode() / DaySeconds));
        }

        /// <summary>
        /// The ushort cast truncates the fractional TotalDays, so 1.75 days becomes day 1; a
        /// DateTime before the epoch gives a negative span that Math.Max lifts to 0.
        /// </summary>
        public static implicit operator ShortDate(DateTime t)
        {
            return new ShortDate((ushort)Math.Max(0.0, t.Subtract(DataPoint.Standard1990).TotalDays));
        }

        public static implicit operator DateTime(ShortDate t)
        {
            return DataPoint.Standard1990.AddDays(t.m_value);
        }

        public static int operator -(ShortDate x, ShortDate y)
        {
            return x.m_value - y.m_value;
        }

        /// <summary>
        /// A negative offset that would go past the epoch stops at day 0: day 5 plus -8 gives
        /// Max(0, -3), which is day 0.
        /// </summary>
        public static ShortDate operator +(ShortDate x, int y)
        {
            return new ShortDate((ushort)Math.Max(0, x.m_value + y));
        }

        public override string ToString()
        {
            return DataPoint.Standard1990.AddDays(m_value).ToShortDateString();
        }

        public override int GetHashCode()
        {
            return m_value;
        }

        public override bool Equals(object obj)
        {
            return this.Equals((ShortDate)obj);
        }

        public bool Equals(ShortDate other)
        {
            return m_value == other.m_value;
        }

        /// <summary>
        /// Both counts are ushort, so the subtraction runs in int and its sign gives the order.
        /// </summary>
        public int CompareTo(ShortDate other)
        {
            return m_value - other.m_value;
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((ShortDate)obj);
        }

        public static bool operator >(ShortDate x, ShortDate y)
        {
            return x.m_value > y.m_value;
        }

        public static bool operator <(ShortDate x, ShortDate y)
        {
            return x.m_value < y.m_value;
        }

        public static bool operator >=(ShortDate x, ShortDate y)
        {
            return x.m_value >= y.m_value;
        }

        public static bool operator <=(ShortDate x, ShortDate y)
        {
            return x.m_value <= y.m_value;
        }

        public static bool operator ==(ShortDate x, ShortDate y)
        {
            return x.m_value == y.m_value;
        }

        public static bool operator !=(ShortDate x, ShortDate y)
        {
            return x.m_value != y.m_value;
        }
    }
}
