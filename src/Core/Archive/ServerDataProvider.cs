/*
 * Fetches candle data from an archive server connection and hands it to callers as tasks,
 * splitting count-based requests into several packets when they exceed a per-frame day limit. Each
 * request gets a context object that is stored in `_contexts` under the request id of every packet
 * sent for it. Server responses, server errors, caller cancellation and a once-a-second timer each
 * complete the context's `TaskCompletionSource` and then remove the context. When more packets are
 * pending, each partial result carries the task for the next portion, so the caller reads the data
 * as a chain. `GetDataAsync` waits until the connection has reported itself connected.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Helpers;
using ILogger = SELRABEX.Common.Helpers.ILogger;

namespace Core.Archive
{
    internal class ServerDataProvider: IArchiveDataProvider, IDisposable
    {
        private readonly IArchiveServerConnection _connection;
        private TaskCompletionSource<bool> _connected;
        /// <summary>
        /// Maps each sent packet id to its context; a paged request can appear here under several
        /// ids at once.
        /// </summary>
        private readonly ConcurrentDictionary<int, ContextBase> _contexts;
        private readonly ILogger _logger;
        private Timer _timeoutTimer;
        public DataProviderCapabilities Capabilities { get; }
        public ICachedDataInformer CachedDataInformer { get; set; }

        /// <summary>
        /// Serves candle requests from the archive server connection; requests left unanswered are
        /// timed out once a second.
        /// </summary>
        public ServerDataProvider(IArchiveServerConnection connection, ILogger logger)
        {
            _connection = connection.NotNull(nameof(connection));
            _logger = logger;
            _contexts = new ConcurrentDictionary<int, ContextBase>();
            _connected = new TaskCompletionSource<bool>();
            Capabilities = new DataProviderCapabilities(new[] { DataPointsEnum.StandardDataPoint, DataPointsEnum.MPVDataPoint },
                new[] { TradeFrame.Minute, TradeFrame.Hour, TradeFrame.Day, TradeFrame.Week, TradeFrame.Month });
            _connection.ResponseReceived += ConnectionResponseReceived;
            _connection.ErrorReceived += ConnectionErrorReceived;
            _connection.ArchiveConnected += ConnectionConnected;
            _timeoutTimer = new Timer(TimeOut, null, 1000, 1000);
        }
        public async Task<ArchiveDataResponse> GetDataAsync(ArchiveDataRequest request)
        {
            // MPV data for any frame whose enum value is at least Day is requested at Hour frame
            // instead, by copying the request with a new frame.
            if (request.PointType == DataPointsEnum.MPVDataPoint && request.TimeFrame >= TradeFrame.Day)
                request = new ArchiveDataRequest(request, TradeFrame.Hour);
            while (!await _connected.Task);
            // A request with `Count` set is paged by `ContextBeam`; all other requests go to
            // `ContextRange`.
            ContextBase context = request.NotNull("request").Count != null ? new ContextBeam(this) : new ContextRange(this);
            ArchiveRequestEntity packet = context.MakeRequest(request);
            // A null packet means the context refused to build one, e.g. when no day limit exists
            // for the frame and point type (limit 0), so the caller gets `RequestError` at once.
            if (packet == null)
            {
                context.Response.TrySetResult(new ArchiveDataResponse(request, ArchiveError.RequestError, ""));
                _logger?.AddError(() => $"{nameof(GetDataAsync)}({request}): Error=RequestError", null, LogDestinationCategory.Error);
                RemoveContext(context);
            }
            else
            {
                SendPacket(context, packet);
                if (request.Cancel != CancellationToken.None)
                    request.Cancel.Register(Cancel, context);
            }
            // For paged requests this task completes with the first portion only; later portions
            // arrive through the task carried in each response.
            return await context.Response.Task.ConfigureAwait(false);
        }
        private void Cancel(object state)
        {
            if (state is ContextBase context)
            {
                // Setting `Done` makes later `MakeRequest` calls on this context return null, so
                // no further packets are built for it.
                context.Done = true;
                context.Response.TrySetResult(new ArchiveDataResponse(context.Request, ArchiveError.TimeOut, "cancelled"));
                RemoveContext(context);
            }
        }
        private void SendPacket(ContextBase context, ArchiveRequestEntity packet)
        {
            packet.IdRequest = _connection.GetRequestId();
            // The context is registered before sending so that a response or error arriving for
            // this id can be matched to it.
            _contexts[packet.IdRequest] = context;
            context.LastPacket = packet;
            ArchiveError err = _connection.SendRequest(packet);
            if (err != ArchiveError.NoError)
            {
                context.Response.TrySetResult(new ArchiveDataResponse(context.Request, err, ""));
                RemoveContext(context);
                _logger?.AddError(()=> $"{nameof(SendPacket)}: {context.Request}: Error={err}", null, LogDestinationCategory.Error);
                return;
            }
            _logger?.AddTrace(() => $"{nameof(SendPacket)}: {context.Request}: send packet IdReq={packet.IdRequest}", LogDestinationCategory.Trace);
        }
        /// <summary>
        /// Scans every entry rather than one key, because each packet of a paged request adds its
        /// own id for the same context.
        /// </summary>
        private void RemoveContext(ContextBase context)
        {
            foreach (var id in _contexts.Where(p => p.Value == context).ToArray())
                _contexts.Remove(id.Key);
        }

        private void ConnectionResponseReceived(IEnumerable<ChartArchiveEntity> entities)
        {
            // One callback may carry entities for several requests, so they are grouped by request
            // id and each group is handled on its own.
            IEnumerable<IGrouping<int, ChartArchiveEntity>> tqs = entities.GroupBy(e => e.IdRequest);
            foreach (IGrouping<int, ChartArchiveEntity> group in tqs)
            {
                int idRequest = group.Key;
                // Ids with no context (already completed, timed out or cancelled) are ignored.
                if (!_contexts.TryGetValue(idRequest, out ContextBase context))
                    continue;

                ChartArchiveEntity[] groupEntities = group.ToArray();
                _logger?.AddTrace(()=> $"{nameof(ConnectionResponseReceived)}: " +
                                       $"IdRequest={idRequest}, " +
                                       $"Candles=[{groupEntities.Sum(e => e.Candles.Count)}]", LogDestinationCategory.Trace);
                // Besides building the next packet, this advances the context's paging state and
                // may set `Done` when the last portion has arrived.
                ArchiveRequestEntity nextPacket = context.MakeRequest(groupEntities);
                // если request бьется на пакеты - отослать следующий пакет и отдать текущий клиенту
                if (nextPacket != null)
                {
                    SendPacket(context, nextPacket);
                    // If sending the next packet failed, `SendPacket` already completed the
                    // response with the error and removed the context, so nothing more is
                    // delivered.
                    if (context.Response.Task.IsCompleted)
                        continue;
                }
                // Сними группировку и отдай клиенту
                DataPoint[] points = groupEntities.SelectMany(g => g.Candles).Cast<DataPoint>().ToArray();
                // `Done` marks the last portion: the response completes with a plain result and
                // the context is dropped.
                if (context.Done)
                {
                    _logger?.AddTrace(()=> $"{nameof(ConnectionResponseReceived)}: Done: {context.Request}", LogDestinationCategory.Trace);
                    context.Response.TrySetResult(new ArchiveDataResponse(context.Request, points));
                    RemoveContext(context);
                }
                else
                {
                    // For a partial portion, the completion source is swapped before completing
                    // the old one, so the result can hand the caller the new task that will carry
                    // the next portion.
                    var oldResponse = context.Response;
                    context.Response = new TaskCompletionSource<ArchiveDataResponse>();
                    oldResponse.TrySetResult(new ArchiveDataResponse(context.Request, points, context.Response.Task));
                    _logger?.AddTrace(()=> $"{nameof(ConnectionResponseReceived)}: More: {context.Request}", LogDestinationCategory.Trace);
                }
            }
        }
        private void ConnectionErrorReceived(int requestId, ArchiveError error)
        {
            if (!_contexts.TryGetValue(requestId, out var context))
                return;
            // Every mapped id of the failed request is removed, not only `requestId`.
            _logger.AddError(()=> $"{nameof(ConnectionErrorReceived)}: requestId={requestId}", null, LogDestinationCategory.Error);
            context.Done = true;
            context.Response.TrySetResult(new ArchiveDataResponse(context.Request, error, ""));
            RemoveContext(context);
        }
        private void ConnectionConnected(bool connected)
        {
            // A repeated connected notification is ignored once the task has completed.
            if (connected)
            {
                if (_connected.Task.IsCompleted)
                    return;
                // восстановление соединения
                _connected.SetResult(true);
                return;
            }
            // потеря соединения
            if (_connected.Task.IsCompleted)
            {
                _connected = new TaskCompletionSource<bool>();
                return;
            }
            // If the connection drops before ever connecting, current waiters are released with
            // false and loop back onto the new task.
            var tcs = _connected;
            _connected = new TaskCompletionSource<bool>();
            tcs.SetResult(false);
        }
        private void TimeOut(object state)
        {
            try
            {
                DateTime now = DateTime.UtcNow;
                // `TimeOut` is fixed at five seconds after the context was created and is not
                // moved when further packets are sent.
                KeyValuePair<int, ContextBase>[] pairs = _contexts
                    .Where(pair => pair.Value.TimeOut < now).ToArray();
                
                foreach (KeyValuePair<int, ContextBase> pair in pairs)
                {
                    var context = pair.Value;
                    context.Response.TrySetResult(new ArchiveDataResponse(context.Request, ArchiveError.TimeOut, ""));
                    context.Done = true;
                    // Only this key is removed here; other ids of the same context share its
                    // deadline, so they match the same filter and are removed in this pass too.
                    _contexts.Remove(pair.Key);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown so the timer callback keeps running
                // on later ticks.
                _logger.AddError(()=> ex.Message, ex, LogDestinationCategory.Error);
            }
        }
        public void Dispose()
        {
            _timeoutTimer?.Dispose();
            // Nulling the field lets a repeated `Dispose` call pass through the `?.` guard.
            _timeoutTimer = null;
        }
        private abstract class ContextBase
        {
            /// <summary>
            /// Largest number of days one standard-candle packet may cover for each base frame,
            /// e.g. 30 for one-minute candles.
            /// </summary>
            private static readonly Dictionary<BaseFrameTypes, int> StdMaxDays =
                new Dictionary<BaseFrameTypes, int>
                {
                    {BaseFrameTypes.Tick, 1 },
                    {BaseFrameTypes.Min1, 30},
                    {BaseFrameTypes.Hour1, 720},
                    {BaseFrameTypes.Day1, 720},
                    {BaseFrameTypes.Week1, 720},
                    {BaseFrameTypes.Month1, 720},
                };
            /// <summary>
            /// Same limits for MPV candles; tick MPV has 0, so no packet is ever built for it.
            /// </summary>
            private static readonly Dictionary<BaseFrameTypes, int> MpvMaxDays =
                new Dictionary<BaseFrameTypes, int>
                {
                    {BaseFrameTypes.Tick, 0},
                    {BaseFrameTypes.Min1, 2},
                    {BaseFrameTypes.Hour1, 5 },
                    {BaseFrameTypes.Day1, 5},
                    {BaseFrameTypes.Week1, 5},
                    {BaseFrameTypes.Month1, 5}
                };
            private readonly ServerDataProvider _owner;
            public bool Done { get; set; }
            public TaskCompletionSource<ArchiveDataResponse> Response { get; set; } = new TaskCompletionSource<ArchiveDataResponse>();
            public DateTime TimeOut { get; set; } = DateTime.UtcNow.AddSeconds(5);
            public ArchiveDataRequest Request { get; protected set; }
            public ArchiveRequestEntity LastPacket { get; set; }
            public abstract ArchiveRequestEntity MakeRequest(ArchiveDataRequest request);
            public abstract ArchiveRequestEntity MakeRequest(ChartArchiveEntity[] response);
            /// <summary>
            /// Returns 0 for point types other than the two known ones or for frames with no entry,
            /// and callers treat 0 as "cannot request". Example: Hour with MPV gives 5.
            /// </summary>
            protected static int GetMaxDaysToRequest(TradeFrame timeFrame, DataPointsEnum pointType)
            {
                int maxDays = 0;
                // The trade frame is converted to the base frame enum by its numeric value.
                BaseFrameTypes btf = (BaseFrameTypes) timeFrame;
                var dict = pointType == DataPointsEnum.MPVDataPoint ? MpvMaxDays : pointType == DataPointsEnum.StandardDataPoint ? StdMaxDays : null;
                dict?.TryGetValue(btf, out maxDays);
                return maxDays;
            }
            protected ContextBase(ServerDataProvider owner)
            {
                _owner = owner.NotNull(nameof(owner));
            }
            /// <summary>
            /// `days` carries direction: positive covers days from `date` forward, negative covers
            /// days back from `date`.
            /// </summary>
            protected ArchiveRequestEntity CreatePacket(DateTime date, int days)
            {
                ArchiveRequestEntity packet = new ArchiveRequestEntity
                {
                    TimeFrame = ArchiveDataHelper.GetBaseTimeFrame((BaseFrameTypes) Request.TimeFrame),
                    CandleType = Request.PointType == DataPointsEnum.StandardDataPoint ? CandleType.Standard : CandleType.MPV,
                    MaximumDate = date,
                    DaysCount = days,
                    IdFi = Request.IdFi,
                    IntervalInfo = _owner.CachedDataInformer?.GetCachedInfo(Request.IdFi, Request.TimeFrame, Request.PointType).ToList()
                };
                var cachedInfo = _owner.CachedDataInformer?.GetCachedInfo(Request.IdFi, Request.TimeFrame, Request.PointType).ToArray();
                // Cached interval info is narrowed to the packet's window; for `date` D and `days`
                // -30, it keeps entries dated on or before D, newest first, at most 30.
                if(cachedInfo != null && cachedInfo.Length != 0)
                    packet.IntervalInfo = days > 0
                        ? cachedInfo.Where(i => i.Date >= date).OrderBy(d => d.Date).Take(days).ToList()
                        : cachedInfo.Where(i => i.Date <= date).OrderByDescending(d => d.Date).Take(-days).ToList();
                LastPacket = packet;
                return packet;
            }
        }
        private class ContextBeam : ContextBase
        {
            private int _maxDays;
            private int _daysLeft;
            /// <summary>
            /// Counts of days are multiplied by this sign to build packets in the request's
            /// direction.
            /// </summary>
            private int _direction;    //  1/-1
            private DateTime _startDate;
            public ContextBeam(ServerDataProvider owner):base(owner)
            {
            }
            /// <summary>
            /// Example: `Count` 75 of standard one-minute data gives a limit of 30, so the first
            /// packet asks for 30 days and 45 are left for later packets.
            /// </summary>
            public override ArchiveRequestEntity MakeRequest(ArchiveDataRequest request)
            {
                if(Done)
                    return null;
                Request = request;
                _maxDays = GetMaxDaysToRequest(request.TimeFrame, request.PointType);
                if (_maxDays == 0)
                    return null;
                int count = request.Count.Value;
                // `Begin` selects forward paging and `End` backward; a request with neither
                // throws.
                _direction = request.Begin != null ? 1 : request.End != null ? -1 : throw new ArgumentException("Begin&End==null", nameof(Request));
                _daysLeft = count > _maxDays ? count - _maxDays : 0;
                _startDate = (request.End ?? request.Begin).Value;
                return CreatePacket(_startDate, Math.Min(count, _maxDays) * _direction);
            }
            public override ArchiveRequestEntity MakeRequest(ChartArchiveEntity[] response)
            {
                if (Done)
                    return null;
                // Пока отдаем не все, подготовить следующий пакет
                if (_daysLeft > 0)
                {
                    // Moves the start date past the data just received: backward to the earliest
                    // entity date, forward to the day after the latest. Example: going forward
                    // with dates up to the 10th, the next packet starts on the 11th.
                    foreach (ChartArchiveEntity entity in response)
                    {
                        switch (_direction)
                        {
                            case -1 when entity.Date < _startDate:
                                _startDate = entity.Date;
                                break;
                            case 1 when entity.Date >= _startDate:
                                _startDate = entity.Date.AddDays(1);
                                break;
                        }
                    }
                }
                // Any error entity in the portion stops paging without setting `Done`.
                if (response.Any(r => r.Operation == Operation.Error))
                    return null;
                // Сейчас скаченно последний пак
                if (_daysLeft == 0)
                {
                    Done = true;
                    return null;
                }

                // Continuing the example: 45 days left gives a packet of 30 with 15 left, then a
                // packet of 15 with 0 left, after which the next response sets `Done`.
                var days = _daysLeft > _maxDays ? _maxDays : _daysLeft;
                _daysLeft -= days;
                return CreatePacket(_startDate, days * _direction);
            }
        }
        private class ContextRange : ContextBase
        {
            public ContextRange(ServerDataProvider owner):base(owner)
            {
            }
            public override ArchiveRequestEntity MakeRequest(ArchiveDataRequest request)
            {
                throw new NotSupportedException();
            }
            public override ArchiveRequestEntity MakeRequest(ChartArchiveEntity[] response)
            {
                throw new NotSupportedException();
            }
        }
    }
}
