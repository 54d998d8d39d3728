/*
 * Turns chart requests into archive requests and tracks which days each request still awaits.
 * Answers arriving through ConnectionManager's OnDictionariesData are routed to
 * DataAggregator.HistoryReceived and to the DataRecieved event. A request stays in _requests until
 * every awaited day has arrived, an archive server message ends it, or UnsubscribeRequest drops
 * it. RestrictionSet resends whatever is still there. Separate static helpers merge saved candles
 * into one binary file per point type, period, idFi and day.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.DataAggregation;

namespace Core
{
    /// <summary>
    /// Candle history: asks the archive front end for days of candles (ArchiveRequestEntity),
    /// collects the ChartArchiveEntity answers per request, hands them to the aggregation and to
    /// DataRecieved (Final on the last day), and keeps the days on disk under
    /// ApplicationPaths.DataBase\Charts.
    /// </summary>
    public class ChartHistoryManager
    {
        private static readonly ChartHistoryManager _instance = new ChartHistoryManager();
        /// <summary>
        /// Keyed by request id. ChartRequest4Days overwrites any entry with the same id, so reusing
        /// an id drops the earlier request's waiting days.
        /// </summary>
        private readonly ConcurrentDictionary<int, Request> _requests = new ConcurrentDictionary<int, Request>();

        private class Request
        {
            public ArchiveRequestEx Entity;
            public int Period;
            /// <summary>
            /// Holds midnight dates not yet answered; it is locked on itself whenever read or
            /// changed.
            /// </summary>
            public HashSet<DateTime> Waiting;
        }

        private ChartHistoryManager()
        {
            // Subscribed once, when the static singleton is first created.
            ConnectionManager.Instance.OnDictionariesData += OnDictionariesData;
        }

        public static ChartHistoryManager Instance
        {
            get { return _instance; }
        }

        public event DataRecievedHandler DataRecieved;

        #region requests

        /// <summary>
        /// Asks for |days| trading days around centerPoint: backwards for a negative count,
        /// forwards for a positive one (days2load caps how many are requested at once).
        /// </summary>
        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src, int days2load)
        {
            // Zero days is treated as backwards. Example: days = -5 and days2load = 3 give dir -1
            // and count 3, so the dates are centerPoint, centerPoint-1 and centerPoint-2. A
            // days2load of 0 or less means no cap.
            var dir = Math.Sign(days) == 0 ? -1 : Math.Sign(days);
            var count = Math.Min(Math.Abs(days), days2load > 0 ? days2load : Math.Abs(days));
            // At least one date is requested even when days is 0. Dates step one calendar day at a
            // time from centerPoint.Date.
            var dates = Enumerable.Range(0, Math.Max(count, 1)).Select(i => centerPoint.Date.AddDays(dir * i)).ToList();
            ChartRequest4Days(candleType, requestId, idFi, timeFrame, dates, dir, src);
        }

        public void ChartRequestByDays(CandleType candleType, int requestId, int idFi, DateTime centerPoint, int timeFrame, int days, bool fromBase, string src)
        {
            // Passing |days| as days2load means count is never cut below |days|.
            ChartRequestByDays(candleType, requestId, idFi, centerPoint, timeFrame, days, fromBase, src, Math.Abs(days));
        }

        public void ChartRequest4Days(CandleType candleType, int requestId, int idFi, int timeFrame, List<DateTime> dates, int dir, string src)
        {
            if (dates == null || dates.Count == 0)
                return;
            // The request is made in the base period of timeFrame, and Period records that base
            // period for the answers.
            var basePeriod = DataAggregator.Instance.GetBasePeriod(timeFrame);
            // MaximumDate is the day after the latest date. DaysCount carries the direction as its
            // sign: three dates backwards give -3.
            var entity = new ArchiveRequestEx
            {
                CandleType = candleType,
                IdRequest = requestId,
                IdFi = idFi,
                TimeFrame = basePeriod.ToBaseTimeFrame(),
                MaximumDate = dates.Max().Date.AddDays(1),
                DaysCount = dates.Count * (dir < 0 ? -1 : 1),
                IntervalInfo = dates.Select(d => new IntervalInfoEntity { Date = d.Date }).ToList(),
                Source = src
            };
            // Registered before sending, so an answer that comes back quickly finds its entry.
            _requests[requestId] = new Request { Entity = entity, Period = basePeriod, Waiting = new HashSet<DateTime>(dates.Select(d => d.Date)) };
            Send(entity);
        }

        private static bool Send(ArchiveRequestEx entity)
        {
            LogFileManager.AddInfo($"ArchiveRequest {entity.IdRequest} {entity.IdFi} {entity.TimeFrame} {entity.DaysCount} ({entity.Source})", "archive");
            // Goes to the archive front end. The log line records the id, idFi, base time frame,
            // signed day count and source.
            return ConnectionManager.Instance.SendPacket(entity, FrontEndType.Arch);
        }

        public void UnsubscribeRequest(int requestId)
        {
            Request request;
            // Removal only stops tracking; nothing is sent to the server, and later answers for
            // this id are skipped in OnDictionariesData.
            _requests.TryRemove(requestId, out request);
        }

        /// <summary>
        /// The history limits of the data front end changed: requests still waiting are sent again.
        /// </summary>
        public void RestrictionSet()
        {
            // Iterates a snapshot taken with ToList, so entries removed meanwhile don't disturb
            // the loop. Each Entity is resent exactly as first built.
            foreach (var request in _requests.Values.ToList())
                Send(request.Entity);
        }

        /// <summary>
        /// An archive server message ends the request it names (first parameter) with what has
        /// arrived so far.
        /// </summary>
        public void OnArchiveServerMessages(ClientMessageEntity message)
        {
            int requestId;
            var parameters = message.Objects as IList<object>;
            // The id is read through its string form, so a boxed int or a numeric string both
            // work; anything else is ignored.
            if (parameters == null || parameters.Count == 0 || !int.TryParse(Convert.ToString(parameters[0]), out requestId))
                return;
            Request request;
            // Only an id still tracked raises an event: a ChartData with no days and Final set,
            // marking the end of the request.
            if (_requests.TryRemove(requestId, out request))
                DataRecieved?.Invoke(new ChartData { RequestId = requestId, IdFI = request.Entity.IdFi, CandleType = request.Entity.CandleType, TimeFrame = request.Period, Final = true }, 0);
        }

        #endregion

        #region answers

        private void OnDictionariesData(EntityType type, IEnumerable<IADSerializable> list)
        {
            // Answers are grouped by IdRequest; groups for ids no longer tracked are dropped.
            foreach (var group in list.OfType<ChartArchiveEntity>().GroupBy(e => e.IdRequest))
            {
                Request request;
                if (!_requests.TryGetValue(group.Key, out request))
                    continue;
                var data = new ChartData { RequestId = group.Key, IdFI = request.Entity.IdFi, CandleType = request.Entity.CandleType, TimeFrame = request.Period };
                foreach (var day in group)
                {
                    // A null Candles becomes an empty day, and items that aren't DataPoint are
                    // skipped, so the day still counts as arrived.
                    var points = (day.Candles ?? new List<IADSerializable>()).OfType<DataPoint>().ToList();
                    data.AddDay(day.Date, points);
                    var pointType = request.Entity.CandleType == CandleType.MPV ? DataPointsEnum.MPV : DataPointsEnum.OHLCV;
                    // Each day is crossed off before HistoryReceived, so last is true only for the
                    // day that empties Waiting. Example: with Waiting {1, 2}, an answer holding
                    // day 2 then day 1 gives false, then true. A day not in Waiting leaves the
                    // count unchanged.
                    lock (request.Waiting)
                        request.Waiting.Remove(day.Date.Date);
                    bool last;
                    lock (request.Waiting)
                        last = request.Waiting.Count == 0;
                    DataAggregator.Instance.HistoryReceived(group.Key, request.Entity.IdFi, request.Period, pointType, day.Date, points, last);
                }
                lock (request.Waiting)
                    data.Final = request.Waiting.Count == 0;
                if (data.Final)
                    _requests.TryRemove(group.Key, out request);
                // Raised for every group, final or not, carrying only this group's days.
                DataRecieved?.Invoke(data, 0);
            }
        }

        #endregion

        #region files

        private static string GetDayPath(DataPointsEnum pointType, int period, int idFi, DateTime day)
        {
            // The path is DataBase\Charts\pointType\period\idFi\yyyyMMdd.bin.
            return Path.Combine(ApplicationPaths.DataBase, "Charts", pointType.ToString(), period.ToString(), idFi.ToString(), day.ToString("yyyyMMdd") + ".bin");
        }

        /// <summary>
        /// Writes the candles of one item's day to disk, merged with what the file already holds.
        /// </summary>
        public static void SaveData(DataForSave data)
        {
            // The day comes from data.Begin in seconds, so all of data.List is written into that
            // one day's file.
            var day = DataPoint.DateTimeFromSeconds(data.Begin).Date;
            var path = GetDayPath(data.PointType, data.Period, data.IdFi, day);
            var candles = new SortedListSafe<long, DataPoint>();
            bool known = false;
            // Existing file content is loaded first, and new candles with the same key overwrite
            // the old ones.
            LoadOneDay(data.PointType, data.IdFi, data.Period, day, candles, ref known);
            foreach (var pair in data.List)
                candles[pair.Key] = pair.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The whole file is rewritten with the merged set, after its directory is created if
            // it was absent.
            File.WriteAllBytes(path, Packer.CreatePacketAsArchive(candles.Values.ToList()));
        }

        /// <summary>
        /// Reads a saved day into candles; known is set when the day was found on disk.
        /// </summary>
        public static bool LoadOneDay(DataPointsEnum pointType, int idFi, int period, DateTime day, SortedListSafe<long, DataPoint> candles, ref bool known)
        {
            var path = GetDayPath(pointType, period, idFi, day.Date);
            if (!File.Exists(path))
                return false;
            try
            {
                var points = new List<DataPoint>();
                // The callback accepts every point. Keys are then rebuilt from each point's time
                // in seconds, replacing any candle already in candles at that second.
                Packer.UnpackEntityList<DataPoint>(p => { points.Add(p); return true; }, File.ReadAllBytes(path));
                foreach (var point in points)
                    candles[DataPoint.SecondsFromDateTime(point.DateTime)] = point;
                // known is left untouched when the file is missing or fails to read, so its
                // starting value must come from the caller.
                known = true;
                return true;
            }
            catch (Exception e)
            {
                // A read failure is logged and returned as false. When unpacking throws, nothing
                // is added to candles, because points are copied in only after unpacking ends.
                LogFileManager.AddError("ChartHistoryManager.LoadOneDay " + path, e, "error");
                return false;
            }
        }

        #endregion
    }
}
