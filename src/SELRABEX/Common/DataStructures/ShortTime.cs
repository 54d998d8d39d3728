/*
 * Holds a point in time as a 32-bit count of seconds, converting to and from DateTime through
 * DataPoint.SecondsFromDateTime and DataPoint.DateTimeFromSeconds. Implicit conversions to int and
 * long, and from long, let it be used as a plain number. Comparison, hashing and equality all read
 * the same stored count. The Date property gets a day-level DateTime by passing through ShortDate,
 * and a zero count counts as null.
 */
using System;

namespace SELRABEX.Common.DataStructures
{
    [System.Diagnostics.DebuggerDisplay("DateTime = {ToString(),nq}")]
    public struct ShortTime : IEquatable<ShortTime>, IComparable<ShortTime>, IComparable
    {
        /// <summary>
        /// Zero is what IsNull tests, and it is also the value of default(ShortTime).
        /// </summary>
        private int m_value;

        private ShortTime(int value)
        {
            this.m_value = value;
        }

        public static implicit operator int(ShortTime t)
        {
            return t.m_value;
        }

        public static implicit operator long(ShortTime t)
        {
            return t.m_value;
        }

        public static implicit operator ShortTime(long t)
        {
            return new ShortTime((int)t);
        }

        public static implicit operator ShortTime(DateTime t)
        {
            return new ShortTime((int)DataPoint.SecondsFromDateTime(t));
        }

        public static implicit operator DateTime(ShortTime t)
        {
            return DataPoint.DateTimeFromSeconds(t.m_value);
        }

        public static int operator -(ShortTime x, ShortTime y)
        {
            return x.m_value - y.m_value;
        }

        public static bool operator >(ShortTime x, ShortTime y)
        {
            return x.m_value > y.m_value;
        }

        public static bool operator <(ShortTime x, ShortTime y)
        {
            return x.m_value < y.m_value;
        }

        public static bool operator >=(ShortTime x, ShortTime y)
        {
            return x.m_value >= y.m_value;
        }

        public static bool operator <=(ShortTime x, ShortTime y)
        {
            return x.m_value <= y.m_value;
        }

        public static bool operator ==(ShortTime x, ShortTime y)
        {
            return x.m_value == y.m_value;
        }

        public static bool operator !=(ShortTime x, ShortTime y)
        {
            return x.m_value != y.m_value;
        }

        public override string ToString()
        {
            return DataPoint.DateTimeFromSeconds(m_value).ToString();
        }

        /// <summary>
        /// Returns the raw seconds, which ShortDate's conversion from ShortTime relies on to read
        /// the count.
        /// </summary>
        public override int GetHashCode()
        {
            return m_value;
        }

        public override bool Equals(object obj)
        {
            return this.Equals((ShortTime)obj);
        }

        public bool Equals(ShortTime other)
        {
            return m_value == other.m_value;
        }

        /// <summary>
        /// The sign of the difference gives the order: 100 against 40 returns 60, so this instance
        /// sorts after.
        /// </summary>
        public int CompareTo(ShortTime other)
        {
            return m_value - other.m_value;
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((ShortTime)obj);
        }

        /// <summary>
        /// Goes through ShortDate, which divides the seconds by DaySeconds and truncates, so the
        /// time of day is dropped.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return (DateTime)(ShortDate)this;
            }
        }

        public bool IsNull
        {
            get
            {
                return m_value == 0;
            }
        }
    }
}
