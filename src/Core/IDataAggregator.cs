/*
 * Defines bar appearance and the aggregator contract that serves chart points by instrument id,
 * period and point type. Results come back as linked lists, dictionaries or lists, and many calls
 * take an IControlForArchiveRequest initiator. Several methods hand out an int request id through
 * an out parameter or take one in, and UnsubscribeRequest takes that same kind of id. Results also
 * arrive later through OnDataAggregated and OnArchiveDataAggregated. Times appear both as DateTime
 * and as long.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using GUI.Charting;

namespace Core
{
    /// <summary>
    /// Values are implicit: baBegin is 0, baEnd is 1 and Line is 2, so the default is baBegin.
    /// </summary>
    public enum CandleAppearance { baBegin, baEnd, Line /* points at their own times, drawn as a line (GUI.EquityDataAggregator) */ };

    public interface IDataAggregator
    {
        int DaysFromBase4Period(DataPointsEnum type, int period);
        int HistoryId { get; }
        bool Round2Day { get; }
        /// <summary>
        /// create is optional and is false unless the caller passes it.
        /// </summary>
        AggregatedItem GetAggregatedItem(int IdFI, int period, DataPointsEnum pointType, bool create = false);
        /// <summary>
        /// The overloads differ only in the id type, string or int; where is optional and empty by
        /// default.
        /// </summary>
        bool SubscribeToAggregate(string id, int period, DataPointsEnum pointType, string where = "");
        bool SubscribeToAggregate(int id, int period, DataPointsEnum pointType, string where = "");
        bool UnsubscribeFromAggregate(string id, int period, DataPointsEnum pointType);
        bool UnsubscribeFromAggregate(int idFI, int period, DataPointsEnum pointType);
        List<int> GetDerivativeTimeframes(int basePeriod);
        int GetRequestLimit(DataPointsEnum type, int timeframe);
        int GetBasePeriod(int period);
        /// <summary>
        /// Last is ref, so the caller's value goes in and may be changed. requestId is out, so
        /// every implementation must assign it. requestCreated is optional and null when omitted.
        /// </summary>
        LinkedList<DataPoint> GetPoints4Interval(int IdFI, int period, DataPointsEnum pointType, long from, long to, bool requestGaps, ref bool Last, int HistoryCount, string src, out int requestId, bool askAllowed, Action<int> requestCreated = null);
        /// <summary>
        /// requestId and needRequest are both out parameters, so each implementation assigns them
        /// before any normal return.
        /// </summary>
        LinkedList<DataPoint> GetDaysBack(int IdFI, int period, DataPointsEnum pointType, DateTime To, int Days, bool requestIt, out int requestId, out bool needRequest);
        LinkedList<DataPoint> GetNLastPoints(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int Count, int DaysLimit, HashSet<DateTime> times, bool round2day);
        /// <summary>
        /// Unlike GetPoints4Period, this method takes a double zoomRate, and last is ref rather
        /// than out.
        /// </summary>
        LinkedList<DataPoint> GetPoints4PeriodWithZoom(IControlForArchiveRequest initiator, int idFI, int period, DataPointsEnum pointType, 
            long from, long to, int count, double zoomRate, ref bool last, int historyCount,
            int daysLimit, bool requestGaps, bool round2day);

        /// <summary>
        /// Passing modes are mixed: last and requestId are out, while NoMoreData is ref and keeps
        /// the caller's value unless the implementation changes it.
        /// </summary>
        LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, long From, long To, int Delta, int Count, out bool last, int HistoryCount, ref bool NoMoreData, int DaysLimit, DataPointsEnum pointType, bool requestIt, out int requestId);

        /// <summary>
        /// This shorter overload takes a point count and a src string in place of the time range
        /// and out values.
        /// </summary>
        LinkedList<DataPoint> GetPoints4Period(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, int points, int DaysLimit, bool requestGaps, string src);

        SortedDictionary<long, DataPoint> GetAllInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to);

        /// <summary>
        /// missingDates is out, so it is assigned on each normal return.
        /// </summary>
        IList<DataPoint> GetAllPointsInInInterval(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, DateTime to, out List<DateTime> missingDates);
        /// <summary>
        /// Returns a long time in the same form as From, so the result can feed the next call.
        /// </summary>
        long LocateDependentBarBackward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType);   
        long LocateDependentBarForward(int IdFi, long From, int Index, int Period, DataPointsEnum pointType);

        int CountDependentBarsBetween(int IdFi, long From, long To, int Period,DataPointsEnum pointType);

        int CountDaysFromLast(int IdFi, int Timeframe, DataPointsEnum pointType,DateTime day, int dir);

        /// <summary>
        /// Works only on the list passed in and a target timeframe; it takes no instrument id.
        /// </summary>
        LinkedList<DataPoint> BuildDerivativeTimeframe(LinkedList<DataPoint> points, int timeframe);

        LinkedList<DataPoint> RecalculateDependentTimeframe(int IdFi, int Period,
                                                                          long Begin, long End, DataPointsEnum pointType, HashSet<DateTime> times);

        /// <summary>
        /// Bar time for a DateTime; the long overload below covers the other time form used in this
        /// interface.
        /// </summary>
        DateTime GetBarTime(DateTime time, int period);

        long GetBarTime(long Time, int Timeframe);

        /// <summary>
        /// There are three GetLastBarsFrom overloads: this one and the next fill a ref List, and
        /// the third fills a ref LinkedList. In each, defaultFunc is a GetPointsDelegate.
        /// </summary>
        int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count,
                                          ref List<DataPoint> list,
                                          List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc);

        /// <summary>
        /// Adds a left time before from, and count moves to the end, after defaultFunc.
        /// </summary>
        int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime left, DateTime from,
                                          ref List<DataPoint> list,
                                          List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc, int count);

        DataPoint GetOneCandle(int IdFi, int Timeframe, long Time, DataPointsEnum pointType, HashSet<DateTime> times);

        int GetIndexOfTime(List<int> idfis, DataPointsEnum type, int timeframe, long from, long time);

        /// <summary>
        /// Takes the same parameters as the first overload except that the list is a LinkedList,
        /// and that list type decides which overload a call binds to.
        /// </summary>
        int GetLastBarsFrom(IControlForArchiveRequest initiator, int IdFI, int period, DataPointsEnum pointType, DateTime from, int count,
                                          ref LinkedList<DataPoint> list,
                                          List<DateTime> dates, int seriesId, GetPointsDelegate defaultFunc);

        DateTime GetMaxTimeAvailable(int idfi, DataPointsEnum type, int period);

        /// <summary>
        /// Returns one of the CandleAppearance values declared above.
        /// </summary>
        CandleAppearance barAppearance { get; }

        LinkedList<DataPoint> LoadData(int idfi, int period, DataPointsEnum pointType, DateTime date, int days);

        /// <summary>
        /// Delivers points together with their periods as one list; it is separate from the archive
        /// event below.
        /// </summary>
        event Action<IList<PointWithPeriod>> OnDataAggregated;
        /// <summary>
        /// Uses the delegate from Core.DataAggregation, which carries Count and a Final flag with
        /// each notice.
        /// </summary>
        event Core.DataAggregation.OnArchiveDataAggregatedEventHandler OnArchiveDataAggregated;

        /// <summary>
        /// The two ChartRequestByDays overloads differ only by the trailing days2load.
        /// </summary>
        void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src, int days2load);

        void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src);
        void ChartRequest4Days(CandleType candleType, int requestId, int idFi, int timeFrame, List<DateTime> dates, int dir, string src);

        /// <summary>
        /// Takes an int id of the kind the out requestId parameters above hand back and the
        /// ChartRequest methods receive.
        /// </summary>
        void UnsubscribeRequest(int requestId);
    }
}
