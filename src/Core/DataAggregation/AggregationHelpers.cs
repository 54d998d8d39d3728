/*
 * Folds raw data points into timeframe bars held in one of three collection kinds, and keeps one
 * trading day's candles together with a running day candle. Accumulate picks a per-point routine
 * by the runtime type of the target collection. It walks the source forward or backward, widening
 * the first and last dates it has seen, and stops at the first point the routine rejects. Each
 * routine either merges a point into the bar with the same bar time or starts a new bar from the
 * point, and refuses new bars once the collection holds more than maxCount entries. CachedDate
 * stores candles keyed by second, rebuilds or updates its day candle from them, and regroups them
 * into longer periods on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core.DataAggregation
{
    public static class AggregationHelpers
    {
        /// <summary>
        /// Returns false only when a new bar is needed but the dictionary already holds more than
        /// maxCount entries; with maxCount 100, a count of 100 still admits a 101st bar, while a
        /// count of 101 yields false.
        /// </summary>
        public static bool AccumulateSorted(ICollection list, int timeframe, DataPoint point, TimeDirection dir, int maxCount)
        {
            var sortedList = list as SortedDictionary<long, DataPoint>;
            var result = true;
            // The key is derived from the point's Identity, so every point falling in the same bar
            // lands on one dictionary entry.
            var id = DataPoint.GetBarTime(point.Identity, timeframe);
            DataPoint pp;
            if (sortedList.TryGetValue(id, out pp))
            {
                pp.AddDataPoint(point, dir);
            }
            else if (!point.IsEmpty && sortedList.Count <= maxCount)
            {
                pp = DataPoint.Clone(point);
                // The new bar starts from the incoming point, then its time and key are moved to
                // the bar start so later points of that bar find it.
                pp.DateTime = DataPoint.DateTimeFromSeconds(id);
                pp.Identity = id;
                sortedList.Add(pp.Identity, pp);
            }
            else
            {
                // An empty point reaches here when there is room and gets true, so empty points
                // never stop the caller's scan.
                result = sortedList.Count <= maxCount;
            }
            return result;
        }

        /// <summary>
        /// Only the list's tail is compared, so points must arrive in order along the tail; a point
        /// whose bar time differs from the last bar starts a new bar even if an earlier bar has the
        /// same time.
        /// </summary>
        public static bool AccumulateSimple(ICollection list, int timeframe, DataPoint point, TimeDirection dir, int maxCount)
        {
            var listC = list as List<DataPoint>;
            if (listC == null)
            {
                return false;
            }
            var pp = listC.LastOrDefault();
            var dateTime = DataPoint.GetBarTime(point.DateTime, timeframe);
            var result = true;
            // Empty points report success without touching the list.
            if (point.IsEmpty)
            {
                return true;
            }

            if (pp == null || pp.DateTime != dateTime)
            {
                if (listC.Count <= maxCount)
                {
                    pp = DataPoint.Clone(point);
                    pp.DateTime = dateTime;
                    pp.Identity = DataPoint.SecondsFromDateTime(dateTime);
                    listC.Add(pp);
                }
                else
                {
                    result = listC.Count <= maxCount;
                }
            }
            else
            {
                pp.AddDataPoint(point, dir);
            }
            return result;
        }

        /// <summary>
        /// Grows the list at the tail for Future and at the head for Past, and compares each point
        /// only against the end being grown.
        /// </summary>
        public static bool AccumulateLinked(ICollection list, int timeframe, DataPoint point, TimeDirection dir, int maxCount)
        {
            bool result;
            var listC = list as LinkedList<DataPoint>;
            DataPoint pp = null;
            if (listC != null && listC.Count > 0)
            {
                // The end being grown holds the most recently built bar, which is the only bar a
                // new point can merge into.
                pp = dir == TimeDirection.Future ? listC.Last.Value : listC.First.Value;
            }
            var dateTime = DataPoint.GetBarTime(point.DateTime, timeframe);
            result = true;
            if (point.IsEmpty)
            {
                return true;
            }
            if (pp == null || pp.DateTime != dateTime)
            {
                if (listC.Count <= maxCount)
                {
                    pp = DataPoint.Clone(point);
                    pp.DateTime = dateTime;
                    pp.Identity = DataPoint.SecondsFromDateTime(dateTime);
                    if (dir == TimeDirection.Future)
                        listC.AddLast(pp);
                    else
                        listC.AddFirst(pp);
                }
                else
                {
                    result = listC.Count <= maxCount;
                }
            }
            else
            {
                pp.AddDataPoint(point, dir);
            }
            return result;
        }

        /// <summary>
        /// Returns false only for an unsupported collection type; otherwise true, however many
        /// points were consumed. fdate only moves earlier and ldate only later, so the caller's
        /// initial values act as outer bounds.
        /// </summary>
        public static bool Accumulate(ICollection points, IList<DataPoint> source, int period, TimeDirection dir, int maxCount, ref DateTime fdate, ref DateTime ldate)
        {
            Func<ICollection, int, DataPoint, TimeDirection, int, bool> @del = null;
            List<DataPoint> list = null;
            if (points is SortedDictionary<long, DataPoint>)
            {
                @del = AccumulateSorted;
            }
            else if (points is List<DataPoint>)
            {
                // Past walks reach a List in descending time, so new bars go to a scratch list and
                // are later put in front of the existing ones.
                if (dir == TimeDirection.Past)
                {
                    list = new List<DataPoint>();
                }
                @del = AccumulateSimple;
            }
            else if (points is LinkedList<DataPoint>)
            {
                @del = AccumulateLinked;
            }
            if (@del == null)
            {
                return false;
            }
            // The walk starts at the source's last element for Past and its first for Future; the
            // step added each pass is the numeric value of dir.
            var cc = dir == TimeDirection.Past ? source.Count - 1 : 0;
            var dc = (int)dir;
            // The loop ends at the first point the routine rejects; that point's dates are not
            // counted and later points are not visited.
            while ((dir == TimeDirection.Past ? cc >= 0 : cc < source.Count) && @del(list ?? points, period, source[cc], dir, maxCount))
            {
                // Only calendar dates are tracked, so the time of day is dropped before comparing.
                if (fdate > source[cc].DateTime.Date)
                {
                    fdate = source[cc].DateTime.Date;
                } if (ldate < source[cc].DateTime.Date)
                {
                    ldate = source[cc].DateTime.Date;
                }
                cc += dc;
            }
            if (list != null)
            {
                // Example: a past walk collects bars 10:00 then 09:00; reversing gives 09:00,
                // 10:00, which go in at index 0 ahead of the existing bars.
                list.Reverse();
                ((List<DataPoint>)points).InsertRange(0, list);
            }
            return true;
        }

    }

    /// <summary>
    /// One calendar day of candles for a single timeframe, keyed by seconds, plus an aggregate day
    /// candle; several methods refresh LastUsed when they touch the day.
    /// </summary>
    public class CachedDate
    {
        public int Timeframe;
        public DateTime Date;
        public SortedListSafe<long, DataPoint> Candles;
        public bool IsCorrect;
        private DataPoint dayCandle;
        public double PriceStep;

        public DataPoint DayCandle
        {
            get
            {
                return dayCandle;
            }
            set
            {
                SetDayCandle(value);
            }
        }

        private void SetDayCandle(DataPoint value)
        {
            dayCandle = value;
        }

        private bool _IsLoaded;

        public bool IsLoaded
        {
            get { return _IsLoaded; }
        }

        public void SetIsLoaded(bool value, string where)
        {
            _IsLoaded = value;
        }

        public DateTime LastUsed;

        private readonly AggregatedItem Owner;

        /// <summary>
        /// Date is cut to midnight, and the day candle is created for the given point kind at that
        /// date.
        /// </summary>
        public CachedDate(AggregatedItem owner, DateTime date, int timeframe, DataPointsEnum candle)
        {
            this.Owner = owner;
            Guid.NewGuid();
            Date = date.Date;
            Timeframe = timeframe;
            PriceStep = 0.0;
            LastUsed = DateTime.UtcNow;
            Candles = new SortedListSafe<long, DataPoint>();
            DayCandle = DataPoint.Create(candle, date.Date);
            IsCorrect = false;
        }


        public int GetCandlesCount()
        {
            return Candles.Count;
        }

        public void AddCandle(long id, DataPoint point, bool orUpdate)
        {
            // Assignment by key replaces any candle already stored under id.
            Candles[id] = point;
        }


        /// <summary>
        /// Loading is delegated to the owner, and the result is true in every case.
        /// </summary>
        public bool LoadIt(bool force, List<DateTime> dates)
        {
            Owner.LoadOneDay(this, force, dates);
            return true;
        }

        /// <summary>
        /// With no candles the day candle stays as it was. Example: candles at 10:00 and 10:05 give
        /// a clone of the 10:00 candle, with the 10:05 candle merged forward and the time reset to
        /// midnight.
        /// </summary>
        public void RecalcDayCandle()
        {
            LastUsed = DateTime.UtcNow;
            if (Candles.Count > 0)
            {
                DayCandle = DataPoint.Clone(Candles.Values[0]);
                for (var i = 1; i < Candles.Count; i++)
                {
                    DayCandle.AddDataPoint(Candles.Values[i], TimeDirection.Future);
                }
                DayCandle.DateTime = DayCandle.DateTime.Date;
                DayCandle.Identity = DataPoint.SecondsFromDateTime(DayCandle.DateTime);
            }
        }

        public DataPoint AddPoint(long Time, DataPoint point, bool recalcDay)
        {
            LastUsed = DateTime.UtcNow;
            if (Date.Date != point.DateTime.Date)
            {
                throw new Exception(string.Format("Adding wrong candle to one day at UpdateDays [{0} <- {1}]({2})", Date.Date, point, Owner));
            }
            AddCandle(Time, point, true);
            // The day candle is rebuilt here only for timeframes of 60 or more, and only when the
            // caller asks for it.
            if (recalcDay && Timeframe >= 60)
            {
                RecalcDayCandle();
            }
            return Candles[Time];
        }

        public void Clear()
        {
            Candles.Clear();
        }

        /// <summary>
        /// The tick goes into the candle keyed by its exact second, created from the tick if
        /// absent, and also into DayCandle. points is cleared and receives one copy of that candle
        /// stamped with the tick time, and that copy is returned.
        /// </summary>
        public DataPoint AddTickUpdate(DataPointsEnum pointType, DateTime time, ITickUpdate point, List<DataPoint> points)
        {
            DataPoint result = null;
            points.Clear();
            LastUsed = DateTime.UtcNow;
            var currentSec = DataPoint.SecondsFromDateTime(time);
            if (Date.Date != time.Date)
            {
                throw new Exception("Adding wrong candle to one day - 3000");
            }
            DataPoint current;
            if (!Candles.TryGetValue(currentSec, out current))
            {
                current = point.AsCandle(pointType, time);
                AddCandle(currentSec, current, false);
                ((ICandlePoint)current).LastUpdate = point;
            }
            else
            {
                point.AddToPoint((ICandlePoint)current);
            }
            // The day candle is updated on each tick, so it stays current without a full
            // RecalcDayCandle.
            point.AddToPoint((ICandlePoint)DayCandle);
            var toAdd = DataPoint.Clone(current);
            toAdd.DateTime = time;
            toAdd.Identity = currentSec;
            points.Add(toAdd);
            try
            {
                if (points.Count > 0)
                {
                    result = points[points.Count - 1];
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }


        /// <summary>
        /// For the stored timeframe the exact key's index is returned; for any other timeframe the
        /// index of the first candle at or after time is returned.
        /// </summary>
        public int GetIndexOfTime(long time, int timeframe)
        {
            LastUsed = DateTime.UtcNow;
            if (Timeframe == timeframe)
            {
                return Candles.IndexOfKey(time);
            }

            var x = Candles.Where(x1 => x1.Key >= time).DefaultIfEmpty(new KeyValuePair<long, DataPoint>(-1, null)).First();
            if (x.Key == 0)
            {
                return -1;
            }
            return Candles.IndexOfKey(x.Key);
        }


        public override string ToString()
        {
            if (Candles != null && Candles.Count > 0)
            {
                return string.Format("{0}:  {1} [{2} - {3}]",
                    Date.ToShortDateString(), Candles.Count, Candles.FirstOrDefault(), Candles.LastOrDefault());
            }
            return Date.ToShortDateString();
        }


        /// <summary>
        /// Candles are regrouped into Period bars appended to list, and consecutive candles sharing
        /// a bar time are merged into the last entry. dir &gt; 0 keeps bars at or after from, dir 0
        /// keeps all of them, and dir &lt; 0 stops at the first bar after from. Example: from 3600
        /// with bar times 0, 3600, 7200 and dir -1 appends 0 and 3600. The return counts entries
        /// already in list too.
        /// </summary>
        public int GetPoints4Period(int Period, LinkedList<DataPoint> list, long from, int dir)
        {
            DataPoint pp = null;
            foreach (var point in Candles)
            {
                var barTime = Owner.Aggregator.GetBarTime(point.Key, Period);
                if (barTime >= from || dir <= 0)
                {
                    if (barTime > from && dir < 0)
                    {
                        break;
                    }
                    // pp is the bar most recently appended by this call, so list.Last is the same
                    // bar the merge targets.
                    if (pp == null || pp.Identity != barTime)
                    {
                        pp = DataPoint.Clone(point.Value);
                        pp.DateTime = DataPoint.DateTimeFromSeconds(barTime);
                        pp.Identity = barTime;
                        list.AddLast(pp);
                    }
                    else
                    {
                        list.Last.Value.AddDataPoint(point.Value, TimeDirection.Future);
                    }
                }
            }
            return list.Count;
        }
    }
}
