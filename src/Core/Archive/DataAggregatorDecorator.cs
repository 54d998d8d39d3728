/*
 * Wraps one DataAggregator and exposes it as an IDataAggregator. Every method, property and event
 * is handed straight to the wrapped instance, and its result is returned as is. Apart from the
 * reference set once in the constructor, no state is held here. All caching, subscriptions and
 * pending requests therefore live in the wrapped aggregator and are shared with any other code
 * that uses it directly. ref and out arguments pass through untouched, so callers see exactly what
 * the wrapped call writes. Events are forwarded by attaching handlers to the wrapped aggregator,
 * so when and in what order notifications are raised is decided entirely there.
 */
using SELRABEX.Common.DataStructures;
using GUI.Charting;
using Core.DataAggregation;
using System;
using System.Collections.Generic;

namespace Core.Archive
{
    /// <summary>
    /// Passes every IDataAggregator member unchanged to the wrapped DataAggregator, so behaviour
    /// stays exactly that of the wrapped instance.
    /// </summary>
    internal class DataAggregatorDecorator : IDataAggregator
    {
        /// <summary>
        /// Set once by the constructor and never replaced, so every forwarded member of one
        /// decorator reaches the same aggregator for its whole life.
        /// </summary>
        private readonly DataAggregator _aggregator;

        /// <summary>
        /// No null check is made here; a null aggregator fails only on the first forwarded call.
        /// </summary>
        public DataAggregatorDecorator(DataAggregator aggregator)
        {
            _aggregator = aggregator;
        }

        /// <summary>
        /// The result and any exception come from the wrapped aggregator unchanged; nothing is
        /// checked or converted on the way.
        /// </summary>
        public int DaysFromBase4Period(DataPointsEnum type, int period)
        {
            return _aggregator.DaysFromBase4Period(type, period);
        }

        public int HistoryId
        {
            get
            {
                // Read from the wrapped aggregator on every access rather than cached, so a change
                // there shows up here at once.
                return _aggregator.HistoryId;
            }
        }

        public bool Round2Day
        {
            get
            {
                // Like HistoryId, this is read through on each access with no copy kept.
                return _aggregator.Round2Day;
            }
        }

        /// <summary>
        /// The default of false for create applies only to calls made on the decorator type. Calls
        /// made through the interface take the interface's default, since C# binds optional values
        /// at the static type used for the call.
        /// </summary>
        public AggregatedItem GetAggregatedItem(int IdFI, int period, DataPointsEnum pointType, bool create = false)
        {
            return _aggregator.GetAggregatedItem(IdFI, period, pointType, create);
        }

        public bool SubscribeToAggregate(string id, int period, DataPointsEnum pointType, string where = "")
        {
            // The empty-string default for where follows the same rule as other optional values
            // here. Both the string-id and the int-id overloads end in the matching overload of
            // the wrapped aggregator.
            return _aggregator.SubscribeToAggregate(id, period, pointType, where);
        }

        public bool SubscribeToAggregate(int id, int period, DataPointsEnum pointType, string where = "")
        {
            // The overload is chosen by the int type of id, exactly as it would be on the wrapped
            // aggregator.
            return _aggregator.SubscribeToAggregate(id, period, pointType, where);
        }

        public bool UnsubscribeFromAggregate(string id, int period, DataPointsEnum pointType)
        {
            // The subscription state is the wrapped aggregator's. Unsubscribing here undoes a
            // subscription made directly on it, and the other way round.
            return _aggregator.UnsubscribeFromAggregate(id, period, pointType);
        }

        public bool UnsubscribeFromAggregate(int idFI, int period, DataPointsEnum pointType)
        {
            return _aggregator.UnsubscribeFromAggregate(idFI, period, pointType);
        }

        public List<int> GetDerivativeTimeframes(int basePeriod)
        {
            // The returned list is whatever the wrapped call returns; the same list object is
            // passed on without copying.
            return _aggregator.GetDerivativeTimeframes(basePeriod);
        }

        public int GetRequestLimit(DataPointsEnum type, int timeframe)
        {
            return _aggregator.GetRequestLimit(type, timeframe);
        }

        public int GetBasePeriod(int period)
        {
            return _aggregator.GetBasePeriod(period);
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetPoints4Interval(int IdFI, int period, DataPointsEnum pointType, long from, long to, bool requestGaps, ref bool Last, int HistoryCount, string src, out int requestId, bool askAllowed, Action<int> requestCreated = null)
        {
            // Last is passed by reference and requestId as out, so both end up with whatever the
            // wrapped call sets. requestCreated is handed on untouched, and it stays null when
            // omitted.
            return _aggregator.GetPoints4Interval(IdFI, period, pointType, from, to, requestGaps, ref Last, HistoryCount, src, out requestId, askAllowed, requestCreated);
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetDaysBack(int IdFI, int period, DataPointsEnum pointType, System.DateTime To, int Days, bool requestIt, out int requestId, out bool needRequest)
        {
            // requestId and needRequest are out parameters, assigned by the wrapped call.
            return _aggregator.GetDaysBack(IdFI, period, pointType, To, Days, requestIt, out requestId, out needRequest);
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetNLastPoints(IControlForArchiveRequest initiator, int idFi, int period, DataPointsEnum pointType, int count, int daysLimit, System.Collections.Generic.HashSet<System.DateTime> times, bool round2day)
        {
            return _aggregator.GetNLastPoints(initiator, idFi, period, pointType, count, daysLimit, times, round2day);
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetPoints4PeriodWithZoom(IControlForArchiveRequest initiator, int idFi, int period, DataPointsEnum pointType, long from, long to, int count, double zoomRate, ref bool last, int historyCount, int daysLimit, bool requestGaps, bool round2day)
        {
            // last is both read and written by the wrapped call through ref.
            return _aggregator.GetPoints4PeriodWithZoom(initiator, idFi, period, pointType, from, to, count, zoomRate, ref last, historyCount, daysLimit, requestGaps, round2day);
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, long From, long To, int Delta, int Count, out bool last, int HistoryCount, ref bool NoMoreData, int DaysLimit, DataPointsEnum pointType, bool requestIt, out int requestId)
        {
            // last and requestId are out and NoMoreData is ref; all three reach the caller exactly
            // as the wrapped aggregator leaves them.
            return _aggregator.GetPoints4Period(initiator, IdFI, period, From, To, Delta, Count, out last, HistoryCount, ref NoMoreData, DaysLimit, pointType, requestIt, out requestId);
        }

        public System.Collections.Generic.LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int idFi, int period, DataPointsEnum pointType, int points, int daysLimit, bool requestGaps, string src)
        {
            // This overload is picked by its argument list, with no from/to times, and forwards to
            // the overload of the same shape.
            return _aggregator.GetPoints4Period(initiator, idFi, period, pointType, points, daysLimit, requestGaps, src);
        }

        public System.Collections.Generic.SortedDictionary<long, DataPoint> GetAllInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to)
        {
            return _aggregator.GetAllInInterval(initiator, IdFI, period, pointType, from, to);
        }

        public System.Collections.Generic.IList<DataPoint> GetAllPointsInInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, System.DateTime from, System.DateTime to, out System.Collections.Generic.List<System.DateTime> missingDates)
        {
            // missingDates is an out list assigned by the wrapped call.
            return _aggregator.GetAllPointsInInInterval(initiator, IdFI, period, pointType, from, to, out missingDates);
        }

        public long LocateDependentBarBackward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
        {
            return _aggregator.LocateDependentBarBackward(IdFi, From, Index, Period, pointType);
        }

        public long LocateDependentBarForward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType)
        {
            return _aggregator.LocateDependentBarForward(IdFi, From, Index, Period, pointType);
        }

        public int CountDependentBarsBetween(int IdFi, long From, long To, int Period, DataPointsEnum pointType)
        {
            return _aggregator.CountDependentBarsBetween(IdFi, From, To, Period, pointType);
        }

        public int CountDaysFromLast(int IdFi, int Timeframe, DataPointsEnum pointType, DateTime day, int dir)
        {
            return _aggregator.CountDaysFromLast(IdFi, Timeframe, pointType, day, dir);
        }

        public System.Collections.Generic.LinkedList<DataPoint> BuildDerivativeTimeframe(System.Collections.Generic.LinkedList<DataPoint> points, int timeframe)
        {
            // The points list given by the caller goes to the wrapped aggregator as the same
            // object.
            return _aggregator.BuildDerivativeTimeframe(points, timeframe);
        }

        public System.Collections.Generic.LinkedList<DataPoint> RecalculateDependentTimeframe(int IdFi, int Period, long Begin, long End, DataPointsEnum pointType, System.Collections.Generic.HashSet<System.DateTime> times)
        {
            return _aggregator.RecalculateDependentTimeframe(IdFi, Period, Begin, End, pointType, times);
        }

        public System.DateTime GetBarTime(System.DateTime time, int period)
        {
            // The DateTime and long overloads of GetBarTime each forward to the wrapped overload
            // of the same shape.
            return _aggregator.GetBarTime(time, period);
        }

        public long GetBarTime(long Time, int Timeframe)
        {
            return _aggregator.GetBarTime(Time, Timeframe);
        }

        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, System.DateTime from, int count, ref System.Collections.Generic.List<DataPoint> list, System.Collections.Generic.List<System.DateTime> dates, int seriesId, GetPointsDelegate defaultFunc)
        {
            // The three GetLastBarsFrom overloads differ in list type (List or LinkedList) and in
            // whether left is taken. Each forwards to the overload of the same shape, and list is
            // passed by ref, so the wrapped call may replace the caller's list.
            return _aggregator.GetLastBarsFrom(initiator, IdFI, period, pointType, from, count, ref list, dates, seriesId, defaultFunc);
        }

        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, System.DateTime left, System.DateTime from, ref System.Collections.Generic.List<DataPoint> list, System.Collections.Generic.List<System.DateTime> dates, int seriesId, GetPointsDelegate defaultFunc, int count)
        {
            // count comes last in this overload, unlike the others; the arguments are passed in
            // the order this signature declares.
            return _aggregator.GetLastBarsFrom(initiator, IdFI, period, pointType, left, from, ref list, dates, seriesId, defaultFunc, count);
        }

        public DataPoint GetOneCandle(int IdFi, int Timeframe, long Time, DataPointsEnum pointType, System.Collections.Generic.HashSet<System.DateTime> times)
        {
            return _aggregator.GetOneCandle(IdFi, Timeframe, Time, pointType, times);
        }

        public int GetIndexOfTime(System.Collections.Generic.List<int> idfis, DataPointsEnum type, int timeframe, long from, long time)
        {
            return _aggregator.GetIndexOfTime(idfis, type, timeframe, from, time);
        }

        public int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, System.DateTime from, int count, ref System.Collections.Generic.LinkedList<DataPoint> list, System.Collections.Generic.List<System.DateTime> dates, int seriesId, GetPointsDelegate defaultFunc)
        {
            // This is the LinkedList variant; the ref list can likewise be replaced by the wrapped
            // call.
            return _aggregator.GetLastBarsFrom(initiator, IdFI, period, pointType, from, count, ref list, dates, seriesId, defaultFunc);
        }

        public System.DateTime GetMaxTimeAvailable(int idfi, DataPointsEnum type, int period)
        {
            return _aggregator.GetMaxTimeAvailable(idfi, type, period);
        }

        public CandleAppearance barAppearance
        {
            get
            {
                // The value is returned as the wrapped property gives it, on every read.
                return _aggregator.barAppearance;
            }
        }

        public System.Collections.Generic.LinkedList<DataPoint> LoadData(int idfi, int period, DataPointsEnum pointType, System.DateTime date, int days)
        {
            // Loading, and whatever the wrapped aggregator does with loaded data, happens entirely
            // in the wrapped call.
            return _aggregator.LoadData(idfi, period, pointType, date, days);
        }

        /// <summary>
        /// Handlers are attached to the wrapped aggregator itself, so removing one through this
        /// wrapper must use the same delegate that was added.
        /// </summary>
        public event Action<System.Collections.Generic.IList<PointWithPeriod>> OnDataAggregated
        {
            add
            {
                // Adding here is the same as adding to the wrapped aggregator. Handlers fire for
                // aggregation raised there even when nothing is called through this decorator.
                _aggregator.OnDataAggregated += value;
            }

            remove
            {
                _aggregator.OnDataAggregated -= value;
            }
        }

        /// <summary>
        /// As with OnDataAggregated, the subscription lives on the wrapped aggregator and not on
        /// this object.
        /// </summary>
        public event OnArchiveDataAggregatedEventHandler OnArchiveDataAggregated
        {
            add
            {
                // The handler is stored by the wrapped aggregator's event, so this wrapper holds
                // no reference to it.
                _aggregator.OnArchiveDataAggregated += value;
            }

            remove
            {
                _aggregator.OnArchiveDataAggregated -= value;
            }
        }

        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src, int days2load)
        {
            // The two ChartRequestByDays overloads forward to the matching wrapped overloads. The
            // one without days2load leaves that value to the wrapped aggregator.
            _aggregator.ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src, days2load);
        }

        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src)
        {
            _aggregator.ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src);
        }

        public void ChartRequest4Days(CandleType candleType, int requestId, int idFi, int timeFrame, List<DateTime> dates, int dir, string src)
        {
            // dates is passed as the same list object, so the wrapped call sees any later change
            // the caller makes to it.
            _aggregator.ChartRequest4Days(candleType, requestId, idFi, timeFrame, dates, dir, src);
        }

        public void UnsubscribeRequest(int requestId)
        {
            // A request is dropped only from the wrapped aggregator, since no request state is
            // kept here.
            _aggregator.UnsubscribeRequest(requestId);
        }
    }
}
