/*
 * Models date ranges as an end day plus a non-positive day count, and keeps covered ranges as
 * sorted boundary points. IntervalList holds start (true) and end (false) points ordered by date
 * alone. Its Add merges a range into the covered set, and Get returns the parts of a requested
 * range not yet covered. LastDate tracks the latest end written, and Get clips requests to it.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Core
{
    /// <summary>
    /// A range ending at Last and starting DaysCount days earlier; DaysCount is zero or negative.
    /// Without Last the range is only a length, which IntervalList.Get anchors at its LastDate.
    /// </summary>
    [DebuggerDisplay("Interval = {ToString(),nq}")]
    public struct RequestInterval : IEquatable<RequestInterval>
    {
        #region idata
        public readonly ShortDate? Last; public readonly int DaysCount;
        #endregion idata
        #region construct
        public RequestInterval(int daysCount)
        {
            if (daysCount > 0)
            {
                throw new ArgumentOutOfRangeException("daysCount mast be small zero!");
            }
            DaysCount = daysCount;
            Last = null;
        }
        /// <summary>
        /// Chains with from - last as the count, so from must not be after last; a from ten days
        /// before last gives DaysCount -10.
        /// </summary>
        public RequestInterval(ShortDate from, ShortDate last) : this(last, from - last)
        {
        }
        public RequestInterval(ShortDate last, int daysCount)
        {
            if (daysCount > 0)
            {
                throw new ArgumentOutOfRangeException("daysCount mast be small zero!");
            }
            this.Last = last;
            this.DaysCount = daysCount;
        }
        #endregion construct
        #region prop
        public bool HasValue
        {
            get
            {
                return Last.HasValue;
            }
        }

        public ShortDate From
        {
            get
            {
                // Throws when Last is null, since Nullable.Value requires a value.
                return (Last.Value) + DaysCount;
            }
        }
        public ShortDate To
        {
            get
            {
                return Last.HasValue ? Last.Value : (ShortDate)ushort.MaxValue;
            }
        }
        /// <summary>
        /// Marker for IntervalList: true flags a range start, and ToKey's false flags a range end.
        /// </summary>
        public KeyValuePair<ShortDate, bool> FromKey
        {
            get
            {
                return new KeyValuePair<ShortDate, bool>(From, true);
            }
        }
        public KeyValuePair<ShortDate, bool> ToKey
        {
            get
            {
                return new KeyValuePair<ShortDate, bool>(To, false);
            }
        }
        #endregion prop
        #region feature
        /// <summary>
        /// Turns a forward count into the struct's backward form: day D with count 5 becomes D+5
        /// with count -5. Null dates and non-positive counts pass unchanged.
        /// </summary>
        public static void Normalize(ref DateTime? date, ref int daysCount)
        {
            if (date.HasValue && daysCount > 0)
            {
                date = date.Value.AddDays(daysCount);
                daysCount = -daysCount;
            }
        }
        #endregion feature
        #region overrides
        public override string ToString()
        {
            if (HasValue)
            {
                return ((DateTime)From).ToShortDateString() + "-" + ((DateTime)To).ToShortDateString();
            }
            return "Last: null, Days: " + DaysCount.ToString();
        }
        public override int GetHashCode()
        {
            return -DaysCount ^ (Last.HasValue ? Last.Value.GetHashCode() : 0);
        }
        public override bool Equals(object obj)
        {
            return Equals((RequestInterval)obj);
        }
        /// <summary>
        /// Equal when the counts match and either both lack Last or both Last values are equal.
        /// </summary>
        public bool Equals(RequestInterval other)
        {
            if (other.DaysCount == DaysCount)
            {
                if (HasValue || other.HasValue)
                {
                    if (HasValue && other.HasValue)
                    {
                        return Last.Value.Equals(other.Last.Value);
                    }
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion overrides
    }
    /// <summary>
    /// Covered ranges stored as alternating start and end points. PointComparer compares dates
    /// only, so two points on the same day count as one and SortedSet.Add rejects the second.
    /// </summary>
    public class IntervalList : SortedSet<KeyValuePair<ShortDate, bool>>
    {
        internal class PointComparer : IComparer<KeyValuePair<ShortDate, bool>>
        {
            public int Compare(KeyValuePair<ShortDate, bool> x, KeyValuePair<ShortDate, bool> y)
            {
                return x.Key.CompareTo(y.Key);
            }
        }
        private ShortDate? lastDate;
        public ShortDate? LastDate
        {
            get
            {
                return lastDate;
            }
            set
            {
                lastDate = value;
            }
        }
        public bool HasValue
        {
            get
            {
                return LastDate.HasValue;
            }
        }
        public IEnumerable<RequestInterval> Intervals
        {
            get
            {
                using (var enumerator = GetEnumerator())
                {
                    // Pairs each end point with the point just before it; yields nothing when the
                    // set is empty or begins with an end point.
                    if (enumerator.MoveNext() && enumerator.Current.Value)
                    {
                        var from = enumerator.Current;
                        while (enumerator.MoveNext())
                        {
                            if (!enumerator.Current.Value)
                            {
                                yield return new RequestInterval(from.Key, enumerator.Current.Key);
                            }
                            from = enumerator.Current;
                        }
                    }
                }
            }
        }
        public IntervalList() : base(new PointComparer())
		{
            LastDate = null;
		}
        public override string ToString()
        {
            lock (this)
            {
                return string.Join(";",Intervals);
            }
        }
        /// <summary>
        /// Yields the gaps in interval that no stored range covers. Example: points 10 start, 20
        /// end, 30 start, 40 end and a request from 5 to 35 yield 5-10 and 20-30.
        /// </summary>
        public IEnumerable<RequestInterval> Get(RequestInterval interval)
        {
            // When neither the list nor the request has an end day there is nothing to anchor to,
            // so nothing is yielded.
            if (HasValue || interval.HasValue)
            {
                if (LastDate.HasValue)
                {
                    if (!interval.HasValue)
                    {
                        interval = new RequestInterval(LastDate.Value, interval.DaysCount);
                    }
                    else if (interval.To > LastDate.Value)
                    {
                        // A request ending after LastDate is cut back to end there; one starting
                        // at or after LastDate yields nothing.
                        if (interval.From < LastDate.Value)
                        {
                            interval = new RequestInterval(interval.From, LastDate.Value);
                        }
                        else
                        {
                            yield break;
                        }
                    }
                }
                // The view includes points dated on From or To, since only dates are compared.
                using (var enumerator = GetViewBetween(interval.FromKey, interval.ToKey).GetEnumerator())
                {
                    if (enumerator.MoveNext())
                    {
                        var point = enumerator.Current;
                        if (point.Value && point.Key > interval.From)
                        {
                            yield return new RequestInterval(interval.From, point.Key);
                        }
                        while (enumerator.MoveNext())
                        {
                            // An end point followed by the next point bounds a gap between two
                            // ranges.
                            if (!point.Value)
                            {
                                yield return new RequestInterval(point.Key, enumerator.Current.Key);
                            }
                            point = enumerator.Current;
                        }
                        if (!point.Value && point.Key < interval.To)
                        {
                            yield return new RequestInterval(point.Key, interval.To);
                        }
                    }
                    else
                    {
                        // No boundary point inside the interval means it lies wholly inside one
                        // covered range or wholly outside all of them; the nearest point before
                        // From tells the two apart.
                        if(!(Count > 0 && Min.Key <= interval.From && Max.Key >= interval.To && GetViewBetween(Min, interval.FromKey).Max.Value))
                        {
                            yield return interval;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Merges interval into the covered set by removing the boundary points it spans and
        /// keeping only the outer ones needed. Returns false for a request with no end day or one
        /// already covered.
        /// </summary>
        public bool Add(RequestInterval interval)
        {
            if (interval.HasValue)
            {
                var subset = GetViewBetween(interval.FromKey, interval.ToKey);
                ShortDate? from = null, to = null;
                var collapsePoints = subset.ToArray();
                if (collapsePoints.Length == 0)
                {
                    // Returns false when the interval already lies inside one covered range with no
                    // boundary inside it, so nothing is changed.
                    if (Count > 0 && Min.Key <= interval.From && Max.Key >= interval.To && GetViewBetween(Min, interval.FromKey).Max.Value)
                    {
                        return false;
                    }
                    from = interval.From;
                    to = interval.To;
                }
                else
                {
                    // A start as the first inner point means From lies outside any range, so the
                    // merged range starts at From; an end means From falls inside a range whose
                    // earlier start stays.
                    if (collapsePoints[0].Value)
                    {
                        from = interval.FromKey.Key;
                    }
                    // Likewise, an end as the last inner point moves the end out to To, while a
                    // start means the merged range runs on to that range's existing end.
                    if (!collapsePoints[collapsePoints.Length - 1].Value)
                    {
                        to = interval.ToKey.Key;
                    }
                }
                // Example: with points 10 start, 20 end, 30 start, 40 end, adding 15-35 removes 20
                // and 30 and writes no new points, leaving one range 10-40.
                for (int count = 0; count < collapsePoints.Length; count++)
                {
                    Remove(collapsePoints[count]);
                }
                if (from.HasValue)
                {
                    Add(new KeyValuePair<ShortDate, bool>(from.Value, true));
                }
                if (to.HasValue)
                {
                    Add(new KeyValuePair<ShortDate, bool>(to.Value, false));
                    // LastDate only moves later, and only when a new end point is written.
                    if (!HasValue || LastDate.Value.CompareTo(to.Value) < 0)
                    {
                        LastDate = to;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
