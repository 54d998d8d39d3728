/*
 * Keeps one AggregatedItem per instrument, base period and point type, shared by the whole process
 * through Instance. Trades from the market trades feed reach AddTrade, are folded only into items
 * that have subscribers, and the changed candles go out through OnDataAggregated. Reads map the
 * requested period to its base item, take the cached days and regroup them with
 * BuildDerivativeTimeframe when the period is longer than the base. Days not cached are listed as
 * missing and asked from ChartHistoryManager under an id from HistoryId; HistoryReceived stores
 * each arriving day, marks it loaded and raises OnArchiveDataAggregated, which LoadDays waits on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using GUI.Charting;

namespace Core.DataAggregation
{
    /// <summary>
    /// Candles of every instrument, period and point type the screens use. Each is kept by an
    /// AggregatedItem at its base period (ticks, minute, hour or day); longer periods are built
    /// from it. Market trades are folded into the subscribed items as they arrive, history comes
    /// through ChartHistoryManager.
    /// </summary>
    public class DataAggregator : IDataAggregator
    {
        /// <summary>
        /// Built when the type is first used; its constructor hooks AddTrade to the market trades
        /// feed, so from then on every trade reaches this instance.
        /// </summary>
        private static readonly DataAggregator _instance = new DataAggregator();
        /// <summary>
        /// The key holds the base period, not the requested one: periods 5 and 15 both map to base
        /// 1 and so share one item, whose candles are regrouped on read.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<int, int, DataPointsEnum>, AggregatedItem> _items =
            new ConcurrentDictionary<Tuple<int, int, DataPointsEnum>, AggregatedItem>();
        private int _historyId;

        public static DataAggregator Instance
        {
            get { return _instance; }
        }

        protected DataAggregator()
        {
            MarketTradesManager.Instance.OnMarketTrades += AddTrade;
        }

        public event Action<IList<PointWithPeriod>> OnDataAggregated;
        public event OnArchiveDataAggregatedEventHandler OnArchiveDataAggregated;

        /// <summary>
        /// Every read hands out a new request id (1, 2, 3, ...), even from several threads at once;
        /// reading it without sending a request just skips that id.
        /// </summary>
        public int HistoryId
        {
            get { return Interlocked.Increment(ref _historyId); }
        }

        public bool Round2Day
        {
            get { return false; }
        }

        public CandleAppearance barAppearance
        {
            get { return CandleAppearance.baBegin; }
        }

        #region periods

        /// <summary>
        /// The period the candles are kept at: -1 for tick/second periods, then day, hour or minute
        /// (the largest that divides the period).
        /// </summary>
        public int GetBasePeriod(int period)
        {
            // Examples: -5 gives -1; 1440 and 10080 give 1440; 240 gives 60 because 240 % 60 is 0;
            // 90 gives 1 because 90 % 60 is 30; 0 gives 60.
            if (period < 0) return -1;
            if (period >= 1440) return 1440;
            if (period % 60 == 0) return 60;
            return 1;
        }

        public int DaysFromBase4Period(DataPointsEnum type, int period)
        {
            // The point type is not used: periods of 43200 and above step 31 days, 10080 to 43199
            // step 7, every shorter period 1.
            if (period >= 43200) return 31;
            if (period >= 10080) return 7;
            return 1;
        }

        public List<int> GetDerivativeTimeframes(int basePeriod)
        {
            return _items.Keys.Select(k => k.Item2).Distinct().Where(p => p != basePeriod && GetBasePeriod(p) == basePeriod).ToList();
        }

        public int GetRequestLimit(DataPointsEnum type, int timeframe)
        {
            // Worked values: timeframe 60 gives 1 × 10 = 10, 1440 gives 1 × 365 = 365, 10080 gives
            // 7 × 365 = 2555.
            return DaysFromBase4Period(type, timeframe) * (timeframe >= 1440 ? 365 : 10);
        }

        public DateTime GetBarTime(DateTime time, int period)
        {
            return DataPoint.GetBarTime(time, period);
        }

        public long GetBarTime(long Time, int Timeframe)
        {
            return DataPoint.GetBarTime(Time, Timeframe);
        }

        #endregion

        #region items and subscriptions

        public AggregatedItem GetAggregatedItem(int IdFI, int period, DataPointsEnum pointType, bool create = false)
        {
            var basePeriod = GetBasePeriod(period);
            var key = Tuple.Create(IdFI, basePeriod, pointType);
            AggregatedItem item;
            // Without create an absent key yields null; the plain lookup runs first so the common
            // case builds no factory, and GetOrAdd lets racing creators end up with the same item.
            if (_items.TryGetValue(key, out item) || !create)
                return item;
            return _items.GetOrAdd(key, k => new AggregatedItem(IdFI, pointType, basePeriod, this));
        }

        public bool SubscribeToAggregate(string id, int period, DataPointsEnum pointType, string where = "")
        {
            int idFi;
            // An id that is not an integer returns false and subscribes nothing.
            return int.TryParse(id, out idFi) && SubscribeToAggregate(idFi, period, pointType, where);
        }

        public bool SubscribeToAggregate(int id, int period, DataPointsEnum pointType, string where = "")
        {
            var item = GetAggregatedItem(id, period, pointType, true);
            // No trades were folded into a today loaded while nothing subscribed: the first
            // subscriber's read asks the archive for it again.
            if (Interlocked.Increment(ref item.Subscribers) == 1)
                item.GetCachedDay(DateTime.Today, false, null)?.SetIsLoaded(false, "SubscribeToAggregate");
            // The candles are built from the instrument's market trades: asked for while subscribed.
            SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.MarketTrades, id);
            // Each call adds one subscriber and one stream subscription, and
            // UnsubscribeFromAggregate removes one of each, so the two must be called in matching
            // pairs.
            return true;
        }

        public bool UnsubscribeFromAggregate(string id, int period, DataPointsEnum pointType)
        {
            int idFi;
            return int.TryParse(id, out idFi) && UnsubscribeFromAggregate(idFi, period, pointType);
        }

        public bool UnsubscribeFromAggregate(int idFI, int period, DataPointsEnum pointType)
        {
            var item = GetAggregatedItem(idFI, period, pointType);
            // An unknown item or a zero count returns false without touching the stream
            // subscription.
            if (item == null || item.Subscribers <= 0)
                return false;
            // Once the count falls to zero, AddTrade skips the item and GetAllInInterval asks the
            // archive for today again instead of using its cached candles.
            Interlocked.Decrement(ref item.Subscribers);
            SubscriptionManager.Instance.UnSubscribeStream(SubscribeFilterType.MarketTrades, idFI);
            return true;
        }

        #endregion

        #region trades and history

        /// <summary>
        /// Folds a market trade into every subscribed item of its instrument and reports the
        /// candles it changed.
        /// </summary>
        public void AddTrade(AllTradeEntity trade)
        {
            var tick = new TradeTick(trade);
            // Trades without a positive price and quantity are dropped before any item is touched.
            if (!tick.Validate())
                return;
            var changed = new List<PointWithPeriod>();
            // Items of other instruments and items nobody subscribes to are left as they are.
            foreach (var pair in _items.Where(p => p.Key.Item1 == trade.IdFI && p.Value.Subscribers > 0))
            {
                var item = pair.Value;
                // The bar time is worked out at the item's own period, so one trade lands in a
                // minute bar in one item and an hour bar in another.
                var points = item.AddTickUpdate(tick, GetBarTime(tick.Time, item.Timeframe));
                if (points != null && points.Count > 0)
                    changed.Add(new PointWithPeriod(item.iID, item.Timeframe, item.ItemClass, points.ToList()));
            }
            // The event fires once per trade with every changed item, and never with an empty
            // list.
            if (changed.Count > 0)
                OnDataAggregated?.Invoke(changed);
        }

        /// <summary>
        /// Puts a day of history candles into the item (the day counts as loaded) and tells the
        /// screens about it.
        /// </summary>
        public void HistoryReceived(int requestId, int idFi, int period, DataPointsEnum pointType, DateTime day, ICollection<DataPoint> points, bool final)
        {
            var item = GetAggregatedItem(idFi, period, pointType, true);
            var count = item.AddPoints2Day(day.Date, points);
            // Marking the day loaded is what makes GetAllPointsInInInterval return its candles
            // instead of listing it as missing.
            item.GetCachedDay(day.Date, false, null)?.SetIsLoaded(true, "HistoryReceived");
            if (final)
                item.HistoryReceived(long.MaxValue, true);
            // Reports the whole calendar day [day, day + 1) and the stored count; LoadDays waits
            // for the event carrying its request id with final set.
            OnArchiveDataAggregated?.Invoke(requestId, idFi, item.Timeframe, pointType, day.Date, day.Date.AddDays(1), count, final);
        }

        public bool TryGetData4Saving(out List<DataForSave> items)
        {
            items = new List<DataForSave>();
            foreach (var item in _items.Values)
                item.TryGetData4Saving(items, true);
            return items.Count > 0;
        }

        #endregion

        #region points

        private LinkedList<DataPoint> ToPeriod(AggregatedItem item, LinkedList<DataPoint> points, int period)
        {
            // Returns the same list when there is no item or the period equals the item's,
            // otherwise a new regrouped list.
            return item == null || period == item.Timeframe ? points : BuildDerivativeTimeframe(points, period);
        }

        /// <summary>
        /// Groups candles of a base period into candles of a longer one, each starting at its bar
        /// time.
        /// </summary>
        public LinkedList<DataPoint> BuildDerivativeTimeframe(LinkedList<DataPoint> points, int timeframe)
        {
            var result = new LinkedList<DataPoint>();
            foreach (var point in points)
            {
                var barTime = GetBarTime(point.DateTime, timeframe);
                // Points must come in time order: a point merges only into the last bar, so one
                // that maps to an earlier bar starts a second bar with that time. When GetBarTime
                // maps 10:00 through 10:14 to 10:00, fifteen one-minute candles fold into one bar.
                if (result.Last != null && result.Last.Value.DateTime == barTime)
                {
                    result.Last.Value.AddDataPoint(point, TimeDirection.Forward);
                    continue;
                }
                // The first candle of a bar goes in through Copy, restamped with the bar time, and
                // later candles are added to that bar rather than to the source candle.
                var bar = point.Copy();
                bar.DateTime = barTime;
                result.AddLast(bar);
            }
            return result;
        }

        public LinkedList<DataPoint> GetNLastPoints(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int Count, int DaysLimit, HashSet<DateTime> times, bool round2day)
        {
            var item = GetAggregatedItem(IdFI, period, pointType, true);
            // Base candles per requested bar: period 15 on base 1 gives 15, 240 on base 60 gives
            // 4; the Math.Max calls keep it at least 1 for tick periods.
            var basePerBar = Math.Max(1, period / Math.Max(1, item.Timeframe));
            var points = ToPeriod(item, item.GetLastCandlesWithoutDB(Count * basePerBar), period);
            // Regrouping can leave more than Count bars; the oldest are dropped until Count
            // remain, or fewer if the cache held fewer.
            while (points.Count > Count)
                points.RemoveFirst();
            return points;
        }

        public LinkedList<DataPoint> GetPoints4Interval(int IdFI, int period, DataPointsEnum pointType, long from, long to, bool requestGaps, ref bool Last, int HistoryCount, string src, out int requestId, bool askAllowed, Action<int> requestCreated = null)
        {
            requestId = 0;
            var item = GetAggregatedItem(IdFI, period, pointType, true);
            bool last;
            var points = item.GetElementsForInterval(from, to, out last, null, HistoryCount);
            Last = last;
            // The archive is asked only when both flags allow it and nothing is cached; the
            // candles found now are returned either way.
            if (requestGaps && askAllowed && points.Count == 0)
            {
                requestId = HistoryId;
                // The caller learns the id before the request goes out, so it can match the
                // replies as they come.
                requestCreated?.Invoke(requestId);
                // The days argument is the negated DaysFromBase4Period, centred on the end of the
                // interval: -1 for periods under 10080, -7 up to 43199, -31 above.
                ChartRequestByDays(ToCandleType(pointType), requestId, IdFI, DataPoint.DateTimeFromSeconds(to), period, -DaysFromBase4Period(pointType, period), true, src);
            }
            return ToPeriod(item, points, period);
        }

        public LinkedList<DataPoint> GetDaysBack(int IdFI, int period, DataPointsEnum pointType, DateTime To, int Days, bool requestIt, out int requestId, out bool needRequest)
        {
            requestId = 0;
            var item = GetAggregatedItem(IdFI, period, pointType, true);
            var from = To.Date.AddDays(-Days);
            // Covers To.Date minus Days through To; all missing days go out in one request, and
            // the cached candles are returned at once even when some are missing.
            var all = GetAllPointsInInInterval(null, IdFI, period, pointType, from, To, out var missing);
            needRequest = missing.Count > 0;
            if (needRequest && requestIt)
            {
                requestId = HistoryId;
                ChartRequest4Days(ToCandleType(pointType), requestId, IdFI, period, missing, -1, "GetDaysBack");
            }
            return new LinkedList<DataPoint>(all);
        }

        public LinkedList<DataPoint> GetPoints4PeriodWithZoom(IControlForArchiveRequest initiator, int idFI, int period, DataPointsEnum pointType, long from, long to, int count, double zoomRate, ref bool last, int historyCount, int daysLimit, bool requestGaps, bool round2day)
        {
            int requestId;
            // requestGaps is passed as both the gap flag and the permission flag, so one setting
            // decides whether the archive is asked.
            return GetPoints4Interval(idFI, period, pointType, from, to, requestGaps, ref last, historyCount, "GetPoints4PeriodWithZoom", out requestId, requestGaps);
        }

        public LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, long From, long To, int Delta, int Count, out bool last, int HistoryCount, ref bool NoMoreData, int DaysLimit, DataPointsEnum pointType, bool requestIt, out int requestId)
        {
            last = false;
            var points = GetPoints4Interval(IdFI, period, pointType, From, To, requestIt, ref last, HistoryCount, "GetPoints4Period", out requestId, requestIt);
            // True only when nothing was cached and no request was sent.
            NoMoreData = points.Count == 0 && requestId == 0;
            return points;
        }

        public LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int points, int DaysLimit, bool requestGaps, string src)
        {
            return GetNLastPoints(initiator, IdFI, period, pointType, points, DaysLimit, null, false);
        }

        /// <summary>
        /// Every candle of the interval; the days not loaded yet are taken from the archive first,
        /// and so is today when no subscription keeps it current with the market trades.
        /// </summary>
        public SortedDictionary<long, DataPoint> GetAllInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to)
        {
            var result = new SortedDictionary<long, DataPoint>();
            var points = GetAllPointsInInInterval(initiator, IdFI, period, pointType, from, to, out var missing);
            // The item exists here because GetAllPointsInInInterval created it.
            if (from.Date <= DateTime.Today && to.Date >= DateTime.Today && !missing.Contains(DateTime.Today) && GetAggregatedItem(IdFI, period, pointType).Subscribers <= 0)
                missing.Add(DateTime.Today);
            // When LoadDays returns false (no authorised archive front end) the first read stands;
            // otherwise the interval is read again after the wait.
            if (missing.Count > 0 && LoadDays(IdFI, period, pointType, missing))
                points = GetAllPointsInInInterval(initiator, IdFI, period, pointType, from, to, out missing);
            foreach (var point in points)
                result[DataPoint.SecondsFromDateTime(point.DateTime)] = point;
            return result;
        }

        /// <summary>
        /// Asks the archive (when connected) for the days and waits, a minute at most, until the
        /// last of them has come; false when nothing was asked.
        /// </summary>
        private bool LoadDays(int IdFI, int period, DataPointsEnum pointType, List<DateTime> days)
        {
            if (ConnectionManager.Instance.GetAuthorizedFrontEnd(FrontEndType.Arch) == null)
                return false;
            var requestId = HistoryId;
            using (var received = new ManualResetEventSlim())
            {
                OnArchiveDataAggregatedEventHandler onDay = (id, idFi, p, type, begin, end, count, final) =>
                {
                    if (id == requestId && final)
                        received.Set();
                };
                // The handler is attached before the request goes out so a quick final reply is
                // not missed.
                OnArchiveDataAggregated += onDay;
                try
                {
                    ChartRequest4Days(ToCandleType(pointType), requestId, IdFI, period, days, -1, "GetAllInInterval");
                    // The wait ends at the final reply or after a minute; true is returned in both
                    // cases, so the reread may still find days missing.
                    received.Wait(TimeSpan.FromMinutes(1));
                    return true;
                }
                finally
                {
                    // This finally runs before the using block disposes the event, so a late reply
                    // can no longer reach Set on a disposed event.
                    OnArchiveDataAggregated -= onDay;
                    UnsubscribeRequest(requestId);
                }
            }
        }

        public IList<DataPoint> GetAllPointsInInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to, out List<DateTime> missingDates)
        {
            missingDates = new List<DateTime>();
            var item = GetAggregatedItem(IdFI, period, pointType, true);
            var points = new LinkedList<DataPoint>();
            // Every calendar day from from.Date to to.Date is checked: Monday 10:00 to Wednesday
            // 12:00 checks three days; when from is after to nothing is checked and the result is
            // empty.
            for (var day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                var candles = item.GetDayIfLoaded(day);
                if (candles == null)
                {
                    missingDates.Add(day);
                    continue;
                }
                // Both ends are inclusive; regrouping happens after this cut, so the first and
                // last longer bars may hold only part of their base candles.
                foreach (var candle in candles.Where(c => c.DateTime >= from && c.DateTime <= to))
                    points.AddLast(candle);
            }
            return ToPeriod(item, points, period).ToList();
        }

        public DataPoint GetOneCandle(int IdFi, int Timeframe, long Time, DataPointsEnum pointType, HashSet<DateTime> times)
        {
            var item = GetAggregatedItem(IdFi, Timeframe, pointType, true);
            return item.GetOneCandle(Time, Timeframe, times);
        }

        public LinkedList<DataPoint> LoadData(int idfi, int period, DataPointsEnum pointType, DateTime date, int days)
        {
            // Reads days + 1 calendar days ending at date; missing days are dropped, not
            // requested.
            return new LinkedList<DataPoint>(GetAllPointsInInInterval(null, idfi, period, pointType, date.Date.AddDays(-days), date, out var missing));
        }

        public LinkedList<DataPoint> RecalculateDependentTimeframe(int IdFi, int Period, long Begin, long End, DataPointsEnum pointType, HashSet<DateTime> times)
        {
            var item = GetAggregatedItem(IdFi, Period, pointType, true);
            bool last;
            return ToPeriod(item, item.GetElementsForInterval(Begin, End, out last, times, 0), Period);
        }

        public DateTime GetMaxTimeAvailable(int idfi, DataPointsEnum type, int period)
        {
            // Does not create the item; MinValue means no item or no candle yet.
            var last = GetAggregatedItem(idfi, period, type)?.GetLastCandlesWithoutDB(1).LastOrDefault();
            return last == null ? DateTime.MinValue : last.DateTime;
        }

        #endregion

        #region bar arithmetic

        private IList<long> BarTimes(int IdFi, int Period, DataPointsEnum pointType)
        {
            var item = GetAggregatedItem(IdFi, Period, pointType);
            if (item == null)
                return new List<long>();
            bool last;
            // Covers the whole cache from the item's first date onward, regrouped to Period and
            // turned into seconds.
            var points = ToPeriod(item, item.GetElementsForInterval(DataPoint.SecondsFromDateTime(item.GetFirstDate()), DataPoint.SecondsFromDateTime(DateTime.MaxValue.Date), out last, null, 0), Period);
            return points.Select(p => DataPoint.SecondsFromDateTime(p.DateTime)).ToList();
        }

        /// <summary>
        /// Time of the bar Index bars before the one at From.
        /// </summary>
        public long LocateDependentBarBackward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
        {
            var times = BarTimes(IdFi, Period, pointType).Where(t => t <= From).ToList();
            // With bar times 100, 200, 300, 400, From 350 and Index 1 the kept times are 100, 200,
            // 300 and the answer is 200; Index 0 gives the bar at or before From, and -1 means too
            // few bars.
            return times.Count > Index ? times[times.Count - 1 - Index] : -1;
        }

        public long LocateDependentBarForward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
        {
            var times = BarTimes(IdFi, Period, pointType).Where(t => t >= From).ToList();
            // In the same example From 150 and Index 0 give 200; -1 means too few bars.
            return times.Count > Index ? times[Index] : -1;
        }

        public int CountDependentBarsBetween(int IdFi, long From, long To, int Period, DataPointsEnum pointType)
        {
            return BarTimes(IdFi, Period, pointType).Count(t => t >= From && t <= To);
        }

        public int CountDaysFromLast(int IdFi, int Timeframe, DataPointsEnum pointType, DateTime day, int dir)
        {
            var item = GetAggregatedItem(IdFi, Timeframe, pointType);
            return item == null ? 0 : item.GetCachedDaysFromPast(day, dir);
        }

        public int GetIndexOfTime(List<int> idfis, DataPointsEnum type, int timeframe, long from, long time)
        {
            // Bar times of all the instruments from from onward, merged without duplicates and
            // sorted; the index of time's own bar is returned, -1 when no instrument has that bar.
            var times = idfis.SelectMany(id => BarTimes(id, timeframe, type)).Where(t => t >= from).Distinct().OrderBy(t => t).ToList();
            return times.IndexOf(GetBarTime(time, timeframe));
        }

        #endregion

        #region last bars

        private int FillLastBars(int IdFI, int period, DataPointsEnum pointType, DateTime left, DateTime from, int count, ICollection<DataPoint> list, List<DateTime> dates)
        {
            // Missing days are only reported through dates when it is given, never requested here.
            var points = GetAllPointsInInInterval(null, IdFI, period, pointType, left, from, out var missing);
            dates?.AddRange(missing);
            // Only the last count points are appended; list is not cleared, and the return is its
            // total size, earlier entries included.
            foreach (var point in points.Skip(Math.Max(0, points.Count - count)))
                list.Add(point);
            return list.Count;
        }

        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count, ref List<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc)
        {
            if (list == null) list = new List<DataPoint>();
            // The window reaches back DaysFromBase4Period × count days from from.Date: period 60
            // with count 50 goes back 50 days, period 10080 with count 50 goes back 350.
            return FillLastBars(IdFI, period, pointType, from.Date.AddDays(-DaysFromBase4Period(pointType, period) * Math.Max(1, count)), from, count, list, dates);
        }

        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime left, DateTime from, ref List<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc, int count)
        {
            if (list == null) list = new List<DataPoint>();
            return FillLastBars(IdFI, period, pointType, left, from, count, list, dates);
        }

        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count, ref LinkedList<DataPoint> list, List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc)
        {
            if (list == null) list = new LinkedList<DataPoint>();
            var bars = new List<DataPoint>();
            // Fills a temporary list and appends it, so the return counts the linked list's
            // earlier entries too.
            GetLastBarsFrom(initiator, IdFI, period, pointType, from, count, ref bars, dates, seriesId, defaultFunc);
            foreach (var bar in bars)
                list.AddLast(bar);
            return list.Count;
        }

        #endregion

        #region history requests

        private static CandleType ToCandleType(DataPointsEnum pointType)
        {
            // Only MPV keeps its own candle type; every other point type is requested as OHLCV.
            return pointType == DataPointsEnum.MPV ? CandleType.MPV : CandleType.OHLCV;
        }

        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src, int days2load)
        {
            ChartHistoryManager.Instance.ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src, days2load);
        }

        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src)
        {
            ChartHistoryManager.Instance.ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src);
        }

        public void ChartRequest4Days(CandleType candleType, int requestId, int idFi, int timeFrame, List<DateTime> dates, int dir, string src)
        {
            ChartHistoryManager.Instance.ChartRequest4Days(candleType, requestId, idFi, timeFrame, dates, dir, src);
        }

        public void UnsubscribeRequest(int requestId)
        {
            ChartHistoryManager.Instance.UnsubscribeRequest(requestId);
        }

        #endregion
    }
}
