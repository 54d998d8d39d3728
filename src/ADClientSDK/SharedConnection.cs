/*
 * Keeps one process-wide link to the trading terminal: a WCF named-pipe proxy for calls, plus a
 * pair of memory-mapped circular buffers with wait handles for streamed entities. A background
 * thread builds the link, sends a heartbeat every second, and rebuilds the link when heartbeat
 * replies stop for over five seconds. On a rebuild it replays the subscriptions recorded in its
 * sets onto the new link. Incoming batches first go to internal handlers that complete blocking
 * requests and track heartbeats and front-end status, then to the public events. Blocking requests
 * are matched to their replies by ids drawn from ClientSendNum.
 */
using System;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using SELRABEX.Common.Helpers;
using System.Linq;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace ADClientSDK
{
    internal class SharedConnection
    {
        public static readonly SharedConnection Instance = new SharedConnection();

        /// <summary>
        /// Empty handlers make OnConnectionChanged and OnTerminalConnectionChanged non-null, which
        /// ConnectionControlThread relies on when it invokes OnTerminalConnectionChanged without a
        /// check. The thread is a background thread, so it does not keep the process running.
        /// </summary>
        private SharedConnection()
        {
            OnConnectionChanged += (type, status) => { };
            OnTerminalConnectionChanged += (status) => { };

            Packer.ADFactory = new ClientADFactoryWithSDK();

            var connectionThread = new Thread(ConnectionControlThread) {IsBackground = true};
            connectionThread.Start();
        }

        
        
        /// <summary>
        /// Asks the terminal over the pipe for the names and sizes of its two mapped buffers and
        /// the names of their wait handles, then opens them. The terminal's outgoing map is opened
        /// as the incoming one here and vice versa, which is why the names cross over below.
        /// </summary>
        private void CreatePipe()
        {
            var pipeFactory = new ChannelFactory<IClientConnection>(new NetNamedPipeBinding(),
                new EndpointAddress("net.pipe://localhost/DormeVio/ADClientSdkPipe"));
            _pipeProxy = pipeFactory.CreateChannel();

            string outMapFileName, inEventHandleName;
            int outBufferSize;
            string inMapFileName, outEventHandleName;
            int inBufferSize;
            _pipeProxy.CreateChannel(out outMapFileName, out inEventHandleName, out outBufferSize,
                out inMapFileName, out outEventHandleName, out inBufferSize);

            MemoryMappedFile inMmf;
            MemoryMappedFile outMmf;
            // tryNum becomes 1 on the first failure, so that failure is rethrown at once;
            // SafeCreatePipe does the retrying.
            var tryNum = 0;
            while (true)
            {
                try
                {
                    Console.WriteLine("Opening " + outMapFileName);
                    inMmf = MemoryMappedFile.OpenExisting(outMapFileName);
                    Console.WriteLine("Opening " + inMapFileName);
                    outMmf = MemoryMappedFile.OpenExisting(inMapFileName);
                    break;
                }
                catch
                {
                    tryNum++;
                    if(tryNum > 0)
                        throw;
                    Thread.Sleep(500);
                }
            }
            var inEventHandle = EventWaitHandle.OpenExisting(inEventHandleName);
            var outEventHandle = EventWaitHandle.OpenExisting(outEventHandleName);
            // On the first connection the internal handlers are attached before the forwarders, so
            // they run before the public events are raised for the same batch. The forwarders read
            // the public events at call time, so handlers added to those events later are still
            // reached.
            if (ChannelToTerminal == null) //первый запуск
            {
                ChannelToTerminal = new CircularBufferMapFile(
                    outMmf, outBufferSize, outEventHandle,
                    inMmf, inBufferSize, inEventHandle);
                ChannelToTerminal.OnDataReceived += channelToTerminal_OnDataReceived;
                ChannelToTerminal.OnDataListReceived += channelToTerminal_OnDataListReceived;
                ChannelToTerminal.OnDataReceived += list => OnDataReceived?.Invoke(list);
                ChannelToTerminal.OnDataListReceived += (list, type, id) => OnDataListReceived?.Invoke(list, type, id);
            }
            else //фронт перезезжает (перезапускаем)
            {
                // On a reconnect the new buffer receives whatever the old channel's GetDataMapFile
                // returns. Every handler is then moved across, so the forwarders and internal
                // handlers keep working on the new link without being rebuilt.
                var oldChannel = ChannelToTerminal;
                ChannelToTerminal = new CircularBufferMapFile(
                    outMmf, outBufferSize, outEventHandle,
                    inMmf, inBufferSize, inEventHandle);
                ChannelToTerminal.WriteToBuffer(oldChannel.GetDataMapFile());

                foreach (var handle in oldChannel.GetOnDataReceived())
                {
                    ChannelToTerminal.OnDataReceived += handle;
                    oldChannel.OnDataReceived -= handle;
                }
                foreach (var handle in oldChannel.GetOnDataListReceived())
                {
                    ChannelToTerminal.OnDataListReceived += handle;
                    oldChannel.OnDataListReceived -= handle;
                }

                // The terminal side of the new link has none of the earlier subscriptions, so each
                // one recorded in the sets is sent again.
                foreach (var idFi in _subscribeFinInfo)
                    _pipeProxy.SubscribeFinInfo(idFi);
                foreach (var idFi in _subscribeFinInfoExt)
                    _pipeProxy.SubscribeFinInfoExt(idFi);
                foreach (var idFi in _subscribeQueue)
                    _pipeProxy.SubscribeQueue(idFi);
                foreach (var idFi in _subscribeMarketTrades)
                    _pipeProxy.SubscribeMarketTrades(idFi);
                foreach (var entityType in _subscribeStream)
                    _pipeProxy.SubscribeStream(entityType);
            }
        }

        /// <summary>
        /// Retries every 500 ms until CreatePipe succeeds, swallowing every exception. The control
        /// thread therefore blocks here while the terminal is unreachable.
        /// </summary>
        private void SafeCreatePipe()
        {
            while (true)
            {
                try
                {
                    CreatePipe();
                    break;
                }
                catch
                {
                    Thread.Yield();
                    
                    Thread.Sleep(500);
                }
            }
        }

        internal event Action<double> ConnectionError;
        internal event Action<FrontEndType, ConnectionStatus> OnConnectionChanged;
        internal event Action<ConnectionStatus> OnTerminalConnectionChanged;

        public event Action<ICollection<IADSerializable>> OnDataReceived;
        public event Action<List<IADSerializable>, EntityType, uint> OnDataListReceived;

        private readonly object _locker = new object();
        /// <summary>
        /// _lifeTime supplies the tick values stamped into outgoing heartbeats. _noResponceTime is
        /// restarted whenever a heartbeat comes back, and the control thread watches it.
        /// </summary>
        private readonly Stopwatch _lifeTime = Stopwatch.StartNew();
        private readonly Stopwatch _noResponceTime = Stopwatch.StartNew();

        /// <summary>
        /// Blocking requests in flight, keyed by request id. RequestDictionary registers the
        /// waiter, and the list handler stores the result before it signals.
        /// </summary>
        private readonly ConcurrentDictionaryEx<uint, EventWaitHandle> _sendWaiters = new ConcurrentDictionaryEx<uint, EventWaitHandle>();
        private readonly ConcurrentDictionaryEx<uint, List<IADSerializable>> _sendResult = new ConcurrentDictionaryEx<uint, List<IADSerializable>>();

        /// <summary>
        /// Subscriptions currently wanted, kept so CreatePipe can replay them after a reconnect.
        /// </summary>
        private readonly HashSet<int> _subscribeFinInfo = new HashSet<int>();
        private readonly HashSet<int> _subscribeFinInfoExt = new HashSet<int>();
        private readonly HashSet<int> _subscribeQueue = new HashSet<int>();
        private readonly HashSet<int> _subscribeMarketTrades = new HashSet<int>();
        private readonly HashSet<EntityType> _subscribeStream = new HashSet<EntityType>();

        private IClientConnection _pipeProxy;

        internal CircularBufferMapFile ChannelToTerminal;

        /// <summary>
        /// Each read increments the counter under _locker and returns the new value. The first id
        /// is therefore 1, and ids stay unique across threads until the uint wraps from 4294967295
        /// back to 0.
        /// </summary>
        private uint _clientSendNum;
        public uint ClientSendNum    //lock
        {
            get
            {
                uint res;
                lock (_locker)
                    res = ++_clientSendNum;
                return res;
            }
        }

        /// <summary>
        /// A requestId of 0 marks a batch not tied to any request, and a non-zero id with no
        /// registered waiter is ignored here. The result is stored before Set so the woken request
        /// finds it.
        /// </summary>
        private void channelToTerminal_OnDataListReceived(List<IADSerializable> listEntities,
            EntityType entityType, uint requestId)
        {
            if (requestId > 0 && _sendWaiters.TryGetValue(requestId, out EventWaitHandle wait))
            {
                _sendResult[requestId] = listEntities;
                wait.Set();
            }
        }

        /// <summary>
        /// Reacts to heartbeat echoes and front-end status entities; other entity types in the
        /// batch are left to the public events.
        /// </summary>
        private void channelToTerminal_OnDataReceived(ICollection<IADSerializable> listEntities)
        {
            foreach (var entity in listEntities)
            {
                switch (entity.TypeID)
                {
                    case EntityType.Heartbeat:
                        _noResponceTime.Restart();
                        // The delay is the current _lifeTime tick count minus the ticks stamped at
                        // sending. For example, stamped at 10,000,000 and received at 70,000,000
                        // gives a 60,000,000-tick TimeSpan, or 6 seconds, which is over 5 and
                        // raises ConnectionError.
                        var time = new TimeSpan(_lifeTime.ElapsedTicks - ((HeartbeatEntity)entity).SendTime.Ticks);
                        if (time.TotalSeconds > 5 && ConnectionError != null)
                            ConnectionError(time.TotalMilliseconds);
                        break;
                    case EntityType.ConnectionStatus:
                        var status = (ConnectionStatusEntity) entity;
                        if (OnConnectionChanged != null)
                            OnConnectionChanged(status.IdFrontEnd, status.IdConnectionStatus);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs for the life of the process and ends only on ThreadAbortException; other exceptions
        /// are not caught by this outer handler.
        /// </summary>
        private void ConnectionControlThread()
        {
            // сначала создаём подключение по именнованным каналам
            try
            {
                var heartbeat = new HeartbeatEntity();
                var keepAlive = new Stopwatch();
                keepAlive.Restart();

                // Status goes to Disconnected, then to Connecting once the pipe and buffers are
                // built.
                OnTerminalConnectionChanged(ConnectionStatus.Disconnected);
                SafeCreatePipe();
                OnTerminalConnectionChanged(ConnectionStatus.Connecting);
                while (true)
                {
                    heartbeat.SendTime = new DateTime(this._lifeTime.ElapsedTicks);
                    ChannelToTerminal.Send(heartbeat);
                    // When no heartbeat has come back for over 5 s, the link is rebuilt. This
                    // check runs only when ConnectionError has a handler, since both sit in one
                    // condition. The timer is restarted afterwards so the new link gets a fresh 5
                    // s.
                    if (_noResponceTime.ElapsedMilliseconds > 5000 && ConnectionError != null)
                    {
                        Console.WriteLine(@"Heartbeat  delay {0:n}", _noResponceTime.ElapsedMilliseconds);
                        ConnectionError(_noResponceTime.ElapsedMilliseconds);

                        OnTerminalConnectionChanged(ConnectionStatus.Disconnected);
                        SafeCreatePipe();
                        OnTerminalConnectionChanged(ConnectionStatus.Connecting);

                        _noResponceTime.Restart();
                    }
                    // KeepAlive goes over the pipe about every five minutes. On failure keepAlive
                    // is not restarted, so the call is tried again on the next one-second pass.
                    if (keepAlive.Elapsed.TotalMinutes > 5)
                    {
                        try
                        {
                            _pipeProxy.KeepAlive();
                            keepAlive.Restart();
                        }
                        catch { }
                    }
                    Thread.Sleep(1000);
                }
            }
            catch(ThreadAbortException)
            {
                //при ThreadAbortException выходим
            }
        }

        /// <summary>
        /// Asks for the full set of one entity type and waits for the reply.
        /// </summary>
        public T[] RequestDictionary<T>(EntityType entityType)
        {
            var request = new ClientSdkRequestEntity() {RequestedEntity = entityType};
            return RequestDictionary<T>(request);
        }

        /// <summary>
        /// The waiter is registered before sending so a fast reply cannot arrive unmatched. If Send
        /// returns false because no channel exists yet, no reply comes and the 5 s wait throws. The
        /// reply list is filtered with OfType, so entities that are not of type T are dropped.
        /// </summary>
        public T[] RequestDictionary<T>(ClientSdkRequestEntity request)
        {
            request.RequestId = Instance.ClientSendNum;
            var waiter = new EventWaitHandle(false, EventResetMode.AutoReset);
            _sendWaiters[request.RequestId] = waiter;

            var watch = Stopwatch.StartNew();
             Instance.Send(request);
            if (!waiter.WaitOne(5000))
            {
                throw new Exception($"Ошибка получения сущности {request.RequestedEntity}.");
            }
            watch.Stop();
            LogFileManager.AddInfo($"Request:{request}, Time: {watch.Elapsed.TotalMilliseconds} ms.", "ClientSdk");

            _sendWaiters.Remove(request.RequestId);
            _sendResult.TryRemove(request.RequestId, out List<IADSerializable> listEntities);
            return listEntities.OfType<T>().ToArray();
        }

        /// <summary>
        /// Returns false until CreatePipe has built the first channel; after that it returns
        /// whatever the channel's Send reports.
        /// </summary>
        public bool Send(IADSerializable entity)
        {
            return ChannelToTerminal != null && ChannelToTerminal.Send(entity);
        }

        /// <summary>
        /// Does nothing when no proxy exists yet, and logs instead of rethrowing, so callers never
        /// see pipe failures.
        /// </summary>
        private void SafeCall(Action<IClientConnection> callPipeProxy)
        {
            if (_pipeProxy == null) return;
            try
            {
                callPipeProxy(_pipeProxy);
            }
            catch(Exception ex)
            {
                LogFileManager.AddError(callPipeProxy.ToString(), ex, "error");
            }
        }
        /// <summary>
        /// Returns default(T) when there is no proxy or the call throws. In those cases
        /// GetTerminalVersion gives null and RequestChartArchive gives 0.
        /// </summary>
        private T SafeCall<T>(Func<IClientConnection, T> callPipeProxy)
        {
            if (_pipeProxy != null)
            {
                try
                {
                    return callPipeProxy(_pipeProxy);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError(callPipeProxy.ToString(), ex, "error");
                }
            }
            return default(T);
        }


        #region SetUnsecureFastTradeEnabled

        public void SetUnsecureFastTradeEnabled(bool enabled)
        {
            SafeCall(p => p.SetUnsecureFastTradeEnabled(enabled));
        }

        #endregion

        #region AuthorizeConnection

        /// <summary>
        /// Calls the proxy directly, so a pipe failure reaches the caller, and a call made before
        /// the first connection throws.
        /// </summary>
        public bool AuthorizeConnection(string login, string password, out string message, out string key)
        {
            return _pipeProxy.AuthorizeConnection(login, password, out message, out key);
        }
        #endregion

        #region Disconnect

        public void Disconnect()
        {
            SafeCall(p => p.Disconnect());
        }
        #endregion

        #region GetConnectionStatus

        /// <summary>
        /// When the pipe is unavailable, this returns the enum's default value rather than a real
        /// status.
        /// </summary>
        public ConnectionStatus GetConnectionStatus(FrontEndType frontEnd)
        {
            return SafeCall(p => p.GetConnectionStatus(frontEnd));
        }
        #endregion

        #region GetTerminalVersion

        public Version GetTerminalVersion()
        {
            return SafeCall(p => p.GetTerminalVersion());
        }
        #endregion

        #region GetProtocolVersion

        public Version GetProtocolVersion()
        {
            return SafeCall(p => p.GetProtocolVersion());
        }

        #endregion

        #region GetFinInfo

        public byte[] GetFinInfo(int idFi)
        {
            return SafeCall(p => p.GetFinInfo(idFi));
        }

        #endregion

        #region GetFinInfoExt

        public byte[] GetFinInfoExt(int idFi)
        {
            return SafeCall(p => p.GetFinInfoExt(idFi));
        }

        #endregion

        #region SubscribeFinInfo

        /// <summary>
        /// The id is recorded before the call, as in the other Subscribe methods. Even if the proxy
        /// is missing or the call fails, the subscription is still replayed on the next reconnect.
        /// </summary>
        public void SubscribeFinInfo(int idFi)
        {
            if (!_subscribeFinInfo.Contains(idFi))
                _subscribeFinInfo.Add(idFi);
            SafeCall(p => p.SubscribeFinInfo(idFi));
        }


        #endregion

        #region UnsubscribeFinInfo

        /// <summary>
        /// Removing the id from the set keeps a reconnect from restoring it.
        /// </summary>
        public void UnsubscribeFinInfo(int idFi)
        {
            _subscribeFinInfo.Remove(idFi);
            SafeCall(p => p.UnsubscribeFinInfo(idFi));
        }


        #endregion

        #region SubscribeFinInfoExt

        public void SubscribeFinInfoExt(int idFi)
        {
            if (!_subscribeFinInfoExt.Contains(idFi))
                _subscribeFinInfoExt.Add(idFi);
            SafeCall(p => p.SubscribeFinInfoExt(idFi));
        }


        #endregion

        #region UnsubscribeFinInfoExt

        public void UnsubscribeFinInfoExt(int idFi)
        {
            _subscribeFinInfoExt.Remove(idFi);
            SafeCall(p => p.UnsubscribeFinInfoExt(idFi));
        }


        #endregion

        #region SubscribeQueue

        public void SubscribeQueue(int idFi)
        {
            if (!_subscribeQueue.Contains(idFi))
                _subscribeQueue.Add(idFi);
            SafeCall(p => p.SubscribeQueue(idFi));
        }


        #endregion

        #region UnsubscribeQueue

        public void UnsubscribeQueue(int idFi)
        {
            _subscribeQueue.Remove(idFi);
            SafeCall(p => p.UnsubscribeQueue(idFi));
        }


        #endregion

        #region SubscribeMarketTrades

        public void SubscribeMarketTrades(int idFi)
        {
            if (!_subscribeMarketTrades.Contains(idFi))
                _subscribeMarketTrades.Add(idFi);
            SafeCall(p => p.SubscribeMarketTrades(idFi));
        }


        #endregion

        #region UnsubscribeMarketTrades

        public void UnsubscribeMarketTrades(int idFi)
        {
            _subscribeMarketTrades.Remove(idFi);
            SafeCall(p => p.UnsubscribeMarketTrades(idFi));
        }

        #endregion
        
        #region SubscribeStream

        /// <summary>
        /// AdArchive calls this when its first news or personal-message handler is added.
        /// </summary>
        public void SubscribeStream(EntityType entityType)
        {
            if (!_subscribeStream.Contains(entityType))
                _subscribeStream.Add(entityType);
            SafeCall(p => p.SubscribeStream(entityType));
        }


        #endregion

        #region UnsubscribeStream

        /// <summary>
        /// AdArchive calls this when the last handler of a stream is removed, and from its
        /// finalizer.
        /// </summary>
        public void UnsubscribeStream(EntityType entityType)
        {
            _subscribeStream.Remove(entityType);
            SafeCall(p => p.UnsubscribeStream(entityType));
        }


        #endregion

        #region CreateOrder

        /// <summary>
        /// Like AuthorizeConnection, this bypasses SafeCall, so exceptions and a missing proxy
        /// surface to the caller.
        /// </summary>
        public string CreateOrder(string account, int idFi, OrderType orderType, OrderDirection buySell,
            int quantity, double price1, double price2, LifeTime lifeTime, string comment, out string errorMesage)
        {
            return _pipeProxy.CreateOrder(account, idFi, orderType, buySell, quantity, price1, price2, lifeTime, comment,
                out errorMesage);
        }
        #endregion

        #region CancelOrder

        public void CancelOrder(long numEDocumen)
        {
            SafeCall(p => p.CancelOrder(numEDocumen));
        }
        #endregion

        #region GetObjectByIdFi

        public ObjectEntity GetObjectByIdFi(int idFi)
        {
            return SafeCall(p => p.GetObjectByIdFi(idFi));
        }

        #endregion
        
        #region GetMarketBoardByIdFi

        public MarketBoardEntity GetMarketBoardByIdFi(int idFi)
        {
            return SafeCall(p => p.GetMarketBoardByIdFi(idFi));
        }

        #endregion

        #region GetPositionsByCodeSubAccount

        public List<ClientSubAccPositionEntity>
            GetPositionsByCodeSubAccount(string codeSubAccount)
        {
            return SafeCall(p => p.GetPositionsByCodeSubAccount(codeSubAccount));
        }

        #endregion    

        #region Archives

        public void RequestNewsBody(int idNews)
        {
            SafeCall(p => p.RequestNewsBody(idNews));
        }
        #endregion

        /// <summary>
        /// Returns the terminal's request id, or 0 through SafeCall when there is no proxy or the
        /// call fails; AdArchive then registers 0 as a pending id.
        /// </summary>
        public int RequestChartArchive(
            CandleType candleType,
            int idFi,
            DateTime centerPoint,
            BaseTimeFrame timeFrame, 
            int days)
        {
            return SafeCall(p => p.RequestChartArchive(candleType, idFi, centerPoint, timeFrame, days));
        }

    }
}
