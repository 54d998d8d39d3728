/*
 * Value type for one chart point: X holds a time in seconds, converted through the DataPoint
 * helpers, and Y holds the value. Empty is a marker with IsEmpty set and X and Y zero.
 * GetMaxDateTimeAvailable is an optional callback, read through MaxDateTimeAvailable.
 */
using System;
using System.Globalization;
using SELRABEX.Common.DataStructures;

namespace ChartEngines.Interfaces
{
    public struct AcPoint
    {
        public long X;
        public double Y;
        public bool artificial;
        public bool IsEmpty;
        public Func<DateTime> GetMaxDateTimeAvailable;
        
        public static AcPoint Empty
        {
            get
            {
                return new AcPoint() { IsEmpty = true };
            }
        }

        public AcPoint(long x, double y, Func<DateTime> getMaxDateTimeAvailable, bool art = false)
        {
            X = x;
            Y = y;
            artificial = art;
            IsEmpty = false;
            GetMaxDateTimeAvailable = getMaxDateTimeAvailable;
        }

        public AcPoint(DateTime x, double y, Func<DateTime> getMaxDateTimeAvailable)
            : this(DataPoint.SecondsFromDateTime(x), y, getMaxDateTimeAvailable, false)
        {
        }

        public AcPoint(AcPoint original)
            : this(original.X, original.Y, original.GetMaxDateTimeAvailable, original.artificial)
        {
        }

        public DateTime TimeValue
        {
            get
            {
                return DataPoint.DateTimeFromSeconds(X);
            }
            set
            {
                X = DataPoint.SecondsFromDateTime(value);
            }
        }

        /// <summary>
        /// Y uses the invariant culture, so the decimal separator is always a dot, e.g. "60|1.5".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}|{1}", X, Y.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Compares only X and Y; IsEmpty, artificial and the callback are ignored, so Empty equals
        /// any point at (0, 0).
        /// </summary>
        public static bool operator==(AcPoint value1, AcPoint value2)
        {
            return value1.X == value2.X && value1.Y == value2.Y;
        }
        public static bool operator!=(AcPoint value1, AcPoint value2)
        {
            return value1.X != value2.X || value1.Y != value2.Y;
        }

        /// <summary>
        /// Uses ValueType equality over all fields, including the flags and the callback, so two
        /// points that are == can differ here when those fields differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Equal X and Y give equal hashes, which matches ==.
        /// </summary>
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        /// Falls back to DateTime.MaxValue when no callback is set, as for Empty or default points.
        /// </summary>
        public DateTime MaxDateTimeAvailable
        {
            get
            {
                if (GetMaxDateTimeAvailable == null)
                {
                    return DateTime.MaxValue;
                }
                else
                {
                    return GetMaxDateTimeAvailable();
                }
            }
        }
    }
}
