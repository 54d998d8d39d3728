/*
 * Serves chart candle requests from a fixed in-memory snapshot of bars. GetMtsAggregator builds
 * the snapshot from a worker's strategy: one bar dictionary per archived key of base timeframe and
 * instrument id, each keyed by bar time in seconds. The constructor then derives three views of it
 * (a List, a LinkedList and a list of the time keys) that the lookup methods read. Each lookup
 * rebuilds the same kind of key from its timeframe and instrument id, and throws
 * KeyNotFoundException when the snapshot has no entry for it. Only a few members defer to the
 * wrapped aggregator; many others ignore their range arguments, return fixed values or throw
 * NotImplementedException.
 */
using SELRABEX.Common.DataStructures;
using Core;
using static Core.TrustedIntervalsStorage;
using MTS;
using GUI.Charting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MTS.Overrides
{
    public class MtsDataAggregatorDecorator : IDataAggregator, IDisposable
    {
        /// <summary>
        /// Wrapped aggregator. It is read only by Round2Day, barAppearance, DaysFromBase4Period and
        /// GetBasePeriod.
        /// </summary>
        IDataAggregator dataAggregator;
        /// <summary>
        /// The snapshot. For each key, bars are indexed by their time in seconds. Several methods
        /// take "last" and "first" in its enumeration order, so that order is assumed to run from
        /// earliest to latest time.
        /// </summary>
        Dictionary<TrustedIntervalKey, Dictionary<long, OhlcvDataPointEntity>> data;
        /// <summary>
        /// The views below are built once in the constructor and never refreshed. If data changes
        /// after construction, methods that read data disagree with those that read the views.
        /// </summary>
        Dictionary<TrustedIntervalKey, List<DataPoint>> dataList;
        Dictionary<TrustedIntervalKey, LinkedList<DataPoint>> dataLinkedList;
        /// <summary>
        /// Time keys in the same order as the bars in dataList. An index found here therefore
        /// addresses the matching bar there.
        /// </summary>
        Dictionary<TrustedIntervalKey, List<long>> dataKeysList;

        /// <summary>
        /// Both views are filled by enumerating the same unchanged dictionary. Position i in
        /// dataList, dataLinkedList and dataKeysList therefore always refers to the same bar. The
        /// lists hold references to the snapshot's bar objects, not copies.
        /// </summary>
        public MtsDataAggregatorDecorator(IDataAggregator dataAggregator, Dictionary<TrustedIntervalKey, Dictionary<long, OhlcvDataPointEntity>> data)
        {
            this.dataAggregator = dataAggregator;
            this.data = data;

            dataList = new Dictionary<TrustedIntervalKey, List<DataPoint>>();
            dataLinkedList = new Dictionary<TrustedIntervalKey, LinkedList<DataPoint>>();
            dataKeysList = new Dictionary<TrustedIntervalKey, List<long>>();

            foreach (var tik in data.Keys)
            {
                dataList.Add(tik, new List<DataPoint>(data[tik].Select(kvp => kvp.Value)));
                dataLinkedList.Add(tik, new LinkedList<DataPoint>(data[tik].Select(kvp => kvp.Value)));
                dataKeysList.Add(tik, data[tik].Keys.ToList());
            }
        }


        /// <summary>
        /// Always 0 for this snapshot source.
        /// </summary>
        public int HistoryId => 0;
        public bool Round2Day => dataAggregator.Round2Day;
        public Core.CandleAppearance barAppearance => dataAggregator.barAppearance;

        public event Action<IList<PointWithPeriod>> OnDataAggregated;
        public event Core.DataAggregation.OnArchiveDataAggregatedEventHandler OnArchiveDataAggregated;

        /// <summary>
        /// Only the first instrument id is used. An empty idfis gives id 0, which then needs its
        /// own key to exist. The search is linear and returns -1 unless time is an exact bar time.
        /// For example, with keys 100, 160 and 220, a time of 160 gives 1 and a time of 170 gives
        /// -1. The from and type arguments are ignored.
        /// </summary>
        public int GetIndexOfTime(List<int> idfis, DataPointsEnum type, int timeframe, long from, long time)
        {
            var idfi = idfis.FirstOrDefault();
            var key = new TrustedIntervalKey(CandleType.Archived, timeframe.ToBaseTimeFrame(), idfi);
            if (!dataKeysList.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }
            return dataKeysList[key].IndexOf(time);
        }

        /// <summary>
        /// Returns every bar for the key and ignores left, from and count. The caller receives the
        /// shared cached list itself, so changes made to it show up in later calls.
        /// </summary>
        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime left, DateTime from, ref List<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc, int count)
        {
            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), IdFI);
            if (!dataList.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }
            list = dataList[key];
            return list.Count;
        }

        /// <summary>
        /// Returns up to count bars whose time is at or after from. For example, with keys 100, 160
        /// and 220, a from of 150 seconds and a count of 1 yield only the bar at 160. A count of 0
        /// yields an empty list.
        /// </summary>
        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count, ref LinkedList<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc)
        {
            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), IdFI);
            if (!data.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }

            var From = SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(from);
            var q = data[key].Where(kvp => kvp.Key >= From).Select(kvp => kvp.Value);
            // Only the first count bars from the start time are returned.
            list = new LinkedList<DataPoint>(q.Take(count));
            return list.Count;
        }

        /// <summary>
        /// The time of the last bar in enumeration order. Last() throws InvalidOperationException
        /// if the key's dictionary is empty.
        /// </summary>
        public DateTime GetMaxTimeAvailable(int idfi, DataPointsEnum type, int period)
        {
            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), idfi);
            if (!data.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }
            return data[key].Last().Value.DateTime;
        }

        /// <summary>
        /// DaysLimit, times and round2day are ignored.
        /// </summary>
        public LinkedList<DataPoint> GetNLastPoints(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int Count, int DaysLimit, HashSet<DateTime> times, bool round2day)
        {
            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), IdFI);
            if (!data.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }

            var totalCount = data[key].Count;
            // Copies just the tail when fewer than all bars are wanted. Otherwise it returns the
            // shared cached linked list with every bar.
            if (Count < totalCount)
            {
                // With 10 bars and Count 3, this skips 7 and takes the last 3. A negative Count
                // skips past the end and returns an empty list.
                return new LinkedList<DataPoint>(data[key].Select(kvp => kvp.Value).Skip(totalCount - Count).Take(Count));
            }
            else
            {
                return dataLinkedList[key];
            }
        }

        /// <summary>
        /// Ignores from and to, and returns every bar for the key. It reports the result as last,
        /// with request id -1, since no request is ever created.
        /// </summary>
        public LinkedList<DataPoint> GetPoints4Interval(int IdFI, int period, DataPointsEnum pointType, long from, long to, bool requestGaps, ref bool Last, int HistoryCount,
            string src, out int requestId, bool askAllowed, Action<int> requestCreated = null)
        {
            Last = true;
            requestId = -1;
            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), IdFI);
            if (!dataLinkedList.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }
            return dataLinkedList[key];
        }


        /// <summary>
        /// Selects Count bar times. If From is positive, the window runs forward from From;
        /// otherwise it runs back to To. A short window is then padded with neighbouring bars.
        /// Delta, HistoryCount, DaysLimit, pointType and requestIt are not used. The result keeps
        /// the snapshot's order.
        /// </summary>
        public LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, long From, long To, int Delta, int Count, out bool last, int HistoryCount, ref bool NoMoreData, int DaysLimit, DataPointsEnum pointType, bool requestIt, out int requestId)
        {
            // Measures selection time only for the console line written before the return.
            var sw = new Stopwatch();
            sw.Start();

            last = true;
            NoMoreData = true;
            requestId = -1;

            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), IdFI);
            if (!dataKeysList.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }
            var keys = dataKeysList[key];

            HashSet<long> keysForReply;
            if (From > 0)
            {
                // With keys 100, 160, 220 and 280, From 200 and Count 3, this picks 220 and 280.
                // PadRight finds nothing after 280, and PadLeft then adds 160.
                keysForReply = new HashSet<long>(keys.Where(k => k >= From).Take(Count));
                if (keysForReply.Count < Count)
                {
                    PadRight(keys, keysForReply, Count);
                    PadLeft(keys, keysForReply, Count);
                }
            }
            else
            {
                // Keeps the last Count times at or before To. With keys 100, 160 and 220, To 170
                // and Count 2, this gives 100 and 160, so no padding is needed.
                keysForReply = new HashSet<long>(keys.Where(k => k <= To).Reverse().Take(Count).Reverse());
                if (keysForReply.Count < Count)
                {
                    PadLeft(keys, keysForReply, Count);
                    PadRight(keys, keysForReply, Count);
                }
            }

            sw.Stop();
            Console.WriteLine($"{sw.ElapsedMilliseconds}ms");
            // Filters the snapshot instead of the set, so bars come back in snapshot order
            // whatever order they were added to the set. In the example above, the result is 160,
            // 220, 280.
            return new LinkedList<DataPoint>(data[key].Where(k => keysForReply.Contains(k.Key)).Select(kvp => kvp.Value));
        }

        /// <summary>
        /// Adds times that follow the set's last element in keys until the set holds count entries
        /// or keys run out. The set must be non-empty, because Last() throws on an empty set. Times
        /// already present are not counted twice, because the set ignores duplicates.
        /// </summary>
        private void PadRight(List<long> keys, HashSet<long> keysForReply, int count)
        {
            if (keysForReply.Count == count) return;

            // Relies on the set enumerating in insertion order, so that Last() is the latest time
            // added by the window query.
            var idx = keys.IndexOf(keysForReply.Last());
            for (int j = idx + 1; j < keys.Count; j++)
            {
                keysForReply.Add(keys[j]);
                if (keysForReply.Count == count) break;
            }
            return;
        }

        /// <summary>
        /// Mirror of PadRight. It walks backwards from the position of the set's first element and
        /// adds earlier times until count is reached. It has the same non-empty precondition.
        /// </summary>
        private void PadLeft(List<long> keys, HashSet<long> keysForReply, int count)
        {
            if (keysForReply.Count == count) return;

            var idx = keys.IndexOf(keysForReply.First());
            for (int j = idx - 1; j >= 0; j--)
            {
                keysForReply.Add(keys[j]);
                if (keysForReply.Count == count) break;
            }
            return;
        }

        /// <summary>
        /// Ignores points and returns every bar for the key from the shared cache.
        /// </summary>
        public LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int points, int DaysLimit, bool requestGaps, string src)
        {
            var key = new TrustedIntervalKey(CandleType.Archived, period.ToBaseTimeFrame(), IdFI);
            if (!dataLinkedList.ContainsKey(key))
            {
                throw new KeyNotFoundException("No such TF and IDFI!");
            }
            return dataLinkedList[key];
        }

        /// <summary>
        /// Delegates to GetPoints4Period with Delta 0, DaysLimit 1440 and no request. zoomRate,
        /// requestGaps and round2day are dropped, and last comes back true.
        /// </summary>
        public LinkedList<DataPoint> GetPoints4PeriodWithZoom(IControlForArchiveRequest initiator, int idFI, int period, DataPointsEnum pointType, long from, long to, int count,
            double zoomRate, ref bool last, int historyCount, int daysLimit, bool requestGaps, bool round2day)
        {
            bool NoMoreData = true;
            var requestId = -1;
            return GetPoints4Period(initiator, idFI, period, from, to, 0, count, out last, historyCount, ref NoMoreData, 1440, pointType, false, out requestId);

        }
        #region не реализовано
        /// <summary>
        /// The members from here to the end of the region either throw NotImplementedException or
        /// return fixed values.
        /// </summary>
        public DataPoint GetOneCandle(int IdFi, int Timeframe, long Time, DataPointsEnum pointType, HashSet<DateTime> times)
        {
            throw new NotImplementedException();
        }
        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count, ref List<DataPoint> list, List<DateTime> dates,
            int seriesId, GetPointsDelegate defaultFunc)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Returns the input unchanged. This matches GetDerivativeTimeframes, which lists only the
        /// base period.
        /// </summary>
        public LinkedList<DataPoint> BuildDerivativeTimeframe(LinkedList<DataPoint> points, int timeframe)
        {
            return points;
        }

        public void ChartRequest4Days(CandleType candleType, int requestId, int idFi, int timeFrame, List<DateTime> dates, int dir, string src)
        {
        }

        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src, int days2load)
        {
        }
        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src)
        {
        }
        /// <summary>
        /// Always 0, whatever the day or direction.
        /// </summary>
        public int CountDaysFromLast(int IdFi, int Timeframe, DataPointsEnum pointType, DateTime day, int dir)
        {
            return 0;
        }
        /// <summary>
        /// Always 1, whatever the range.
        /// </summary>
        public int CountDependentBarsBetween(int IdFi, long From, long To, int Period, DataPointsEnum pointType)
        {
            return 1;
        }

        public int DaysFromBase4Period(DataPointsEnum type, int period)
        {
            return dataAggregator.DaysFromBase4Period(type, period);
        }

        /// <summary>
        /// Always null, even when create is true.
        /// </summary>
        public AggregatedItem GetAggregatedItem(int IdFI, int period, DataPointsEnum pointType, bool create = false)
        {
            return null;
        }
        public SortedDictionary<long, DataPoint> GetAllInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to)
        {
            throw new NotImplementedException();
        }
        public IList<DataPoint> GetAllPointsInInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to,
            out List<DateTime> missingDates)
        {
            throw new NotImplementedException();
        }
        public DateTime GetBarTime(DateTime time, int period)
        {
            throw new NotImplementedException();
        }
        public long GetBarTime(long Time, int Timeframe)
        {
            throw new NotImplementedException();
        }
        public int GetBasePeriod(int period)
        {
            return dataAggregator.GetBasePeriod(period);
        }

        public LinkedList<DataPoint> GetDaysBack(int IdFI, int period, DataPointsEnum pointType, DateTime To, int Days, bool requestIt, out int requestId, out bool needRequest)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The only derivative timeframe reported is the base period itself.
        /// </summary>
        public List<int> GetDerivativeTimeframes(int basePeriod)
        {
            return new List<int> { basePeriod };
        }

        public int GetRequestLimit(DataPointsEnum type, int timeframe)
        {
            throw new NotImplementedException();
        }
        public LinkedList<DataPoint> LoadData(int idfi, int period, DataPointsEnum pointType, DateTime date, int days)
        {
            throw new NotImplementedException();
        }
        public long LocateDependentBarBackward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
        {
            throw new NotImplementedException();
        }
        public long LocateDependentBarForward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
        {
            throw new NotImplementedException();
        }
        public LinkedList<DataPoint> RecalculateDependentTimeframe(int IdFi, int Period, long Begin, long End, DataPointsEnum pointType, HashSet<DateTime> times)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// All four subscription calls report success without recording anything. No update events
        /// are raised from this snapshot.
        /// </summary>
        public bool SubscribeToAggregate(string id, int period, DataPointsEnum pointType, string where = "")
        {
            return true;
        }
        public bool SubscribeToAggregate(int id, int period, DataPointsEnum pointType, string where = "")
        {
            return true;
        }
        public bool UnsubscribeFromAggregate(string id, int period, DataPointsEnum pointType)
        {
            return true;
        }
        public bool UnsubscribeFromAggregate(int idFI, int period, DataPointsEnum pointType)
        {
            return true;
        }
        public void UnsubscribeRequest(int requestId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds the snapshot for a decorator. A worker without a strategy yields an empty
        /// dictionary, and every lookup on the resulting decorator then throws
        /// KeyNotFoundException. If several inputs share an instrument and base timeframe, only the
        /// first one is read.
        /// </summary>
        public static Dictionary<TrustedIntervalKey, Dictionary<long, OhlcvDataPointEntity>> GetMtsAggregator(MTSWorker mts)
        {
            var data = new Dictionary<TrustedIntervalKey, Dictionary<long, OhlcvDataPointEntity>>();
            if (mts.Strategy == null) return data;

            foreach (var adsInput in mts.Inputs)
            {
                var key = new TrustedIntervalKey(CandleType.Archived, adsInput.Timeframe.ToBaseTimeFrame(), adsInput.IdFI);
                if (!data.ContainsKey(key))
                {
                    var input = new Dictionary<long, OhlcvDataPointEntity>();
                    // The strategy's current index is saved here and restored after the loop, so
                    // reading the snapshot leaves the strategy's position where it was.
                    int curIndex = mts.Strategy.CurrentIndex;
                    mts.Strategy.CurrentIndex = mts.Strategy.MaxIndex;

                    // Reads each candle of the input by name, from MaxIndex down to 0.
                    for (int i = mts.Strategy.CurrentIndex; i >= 0; i--)
                    {
                        var val = mts.Strategy.GetValue4Candles(adsInput.Name, i);
                        // Add throws if two candles fall on the same second. Candles that are not
                        // OhlcvDataPointEntity are stored as null. Bars are inserted from oldest
                        // to newest.
                        input.Add(DataPoint.SecondsFromDateTime(val.DateTime), val as OhlcvDataPointEntity);
                    }
                    mts.Strategy.CurrentIndex = curIndex;

                    // Each key is added once, guarded by the ContainsKey check above.
                    data.Add(key, input);
                }
            }

            return data;
        }

        /// <summary>
        /// Drops the references to the snapshot and to the wrapped aggregator. The three views
        /// built in the constructor are not cleared.
        /// </summary>
        public void Dispose()
        {
            data = null;
            dataAggregator = null;
        }
    }
}
