/*
 * Keeps one client link to a front end over TCP or HTTP, from host choice and key sign-in through
 * periodic heartbeats to reconnects after a loss or a long silence. Both transports write incoming
 * byte packets into one queue, which ApplyPacket drains on a single thread. ApplyPacket acts on
 * control entities itself (client messages, heartbeats, restrictions, init ends) and then passes
 * each whole packet on through NewPacket. Outgoing entities go through the _sendingProc delegate:
 * IdleSending holds ordinary packets until a JustInserted restriction switches it to
 * RestrictedSending and flushes them. TCP connects run on their own threads, rotating hosts after
 * repeated failures, while self-reposting one-second RestrictionManager ticks send heartbeats,
 * watch for silence and check memory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using SELRABEX.Services.FrontEnd;
using Core.Classes;
using Core.Managers;
// ReSharper disable MemberCanBeMadeStatic.Local
// ReSharper disable MemberCanBePrivate.Global
// ReSharper disable RedundantStringFormatCall
// ReSharper disable RedundantNameQualifier
// ReSharper disable LoopVariableIsNeverChangedInsideLoop
// ReSharper disable ArrangeThisQualifier
// ReSharper disable InconsistentlySynchronizedField
// ReSharper disable EmptyGeneralCatchClause
// ReSharper disable ExceptionNotDocumentedOptional
// ReSharper disable CheckNamespace

namespace Core
{
    /// <summary>
    /// Представляет соединение с фронт-эндом:
    /// клиентский сокет, подключение, передачу данных, фильтрация.
    /// </summary>
    public class FrontEndConnection : IDisposable
    {
        /// <summary>
        /// Lowest round trip in ms seen so far. It starts at MaxValue so the first heartbeat reply
        /// always sets the server time estimate.
        /// </summary>
        private double _bestPing = double.MaxValue;
        /// <summary>
        /// Host list from the last Connect, indexed by _currentHostNum; the connect and loss paths
        /// index it without a null check, so Connect must run first.
        /// </summary>
        private List<ConnectionInfoEntity> _hosts;
        /// <summary>
        /// Cleared by a non-silent Disconnect and by server refusals; ConnectAction then goes Idle
        /// instead of connecting.
        /// </summary>
        private bool _needReconnect = true;
        /// <summary>
        /// Failed connect attempts across all hosts, changed through Interlocked. TCP gives up at
        /// hosts × ConnectionTries and HTTP at hosts.Count.
        /// </summary>
        private long _failedTries;
        /// <summary>
        /// Index into _hosts; GetConnectionHost advances it modulo the list size.
        /// </summary>
        private int _currentHostNum;
        /// <summary>
        /// Runs from the last re-anchor of _serverTimeStarted; GetServerTime adds its elapsed time
        /// to that start.
        /// </summary>
        Stopwatch _elapsedServerTime = new Stopwatch();
        private readonly HttpClientLogic _httpLogic;

        //сколько раз подряд не удалось подключиться с одной точке
        long _singleZoneFail;
        /// <summary>
        /// Shared by the TCP and HTTP clients. Its single out-thread means ApplyPacket sees packets
        /// one at a time, in arrival order.
        /// </summary>
        private readonly BaseQueue<byte[]> _queueToUse;

        /// <summary>
        /// Set on reaching Authorized. It tells a loss after a working session, which keeps
        /// retrying, from a failed first sign-in, which goes Idle.
        /// </summary>
        private bool _wasAuthorized;

        /// <summary>
        /// Estimated server clock at the moment _elapsedServerTime restarted; read and written
        /// under _timeLocker.
        /// </summary>
        private DateTime _serverTimeStarted;

        private bool _useHttp;
        /// <summary>
        /// Set in Connect, only for the Orders and Level1 front ends and only when the config
        /// enables SSL.
        /// </summary>
        private bool _useSsl;
        private readonly object _timeLocker = new object();

        /// <summary>
        /// Volatile because RestrictionManager ticks and connect threads read it outside any lock.
        /// </summary>
        private volatile ConnectionStatus _status;
        /// <summary>
        /// Set when sign-in completes so that DoCollectStatistics skips the first heartbeat reply
        /// of a session.
        /// </summary>
        private bool _firstPing;

        /// <summary>
        /// When true, a failed pre-sign-in connect goes to Connecting with ReconnectDelay instead
        /// of Idle with a 2 s retry.
        /// </summary>
        private bool _wrongSessionKey;

        // The credentials whose key the link sent last.
        private UserCredentialsEntity _keyCredentials;
        /// <summary>
        /// Serializes Connect with the handling of MsgAuthorizationFailed, so a refusal cannot tear
        /// down a link while a new connect is being set up.
        /// </summary>
        private readonly object _connectLocker = new object();

        /// <summary>
        /// Time the last packet was forwarded through NewPacket; reset to default(DateTime) on
        /// Connecting.
        /// </summary>
        DateTime _packetTime;

        /// <summary>
        /// Restarted on Connected and stopped on Connecting, so it measures how long the current
        /// link has been up.
        /// </summary>
        Stopwatch _connectionAlive = new Stopwatch();

        /// <summary>
        /// Lets only one ConnectAction thread at a time run the connect step.
        /// </summary>
        private readonly object _reconnectLocker = new object();

        /// <summary>
        /// Seconds without any incoming packet. WaitServerResponseThread increments it each tick;
        /// ApplyPacket and every new connect set it back to zero.
        /// </summary>
        int _serverResponseCounter;
        /// <summary>
        /// Heartbeat interval in one-second ticks. It stays int.MaxValue until a heartbeat
        /// restriction arrives, so no heartbeat is sent before that.
        /// </summary>
        volatile int _maxAskCounter = int.MaxValue;

        /// <summary>
        /// 400 × 1024² = 419,430,400 bytes; above this managed-heap size CollectMemoryIfNeeded
        /// forces a collection.
        /// </summary>
        private readonly long _memoryToBeCollectedThreshold = (long)(400 * Math.Pow(1024, 2));

        /// <summary>
        /// Either IdleSending or RestrictedSending. It is swapped under the _entitiesWaiting lock
        /// so that queued and new packets cannot cross.
        /// </summary>
        private volatile Func<IADSerializable, bool> _sendingProc;
        /// <summary>
        /// Delayed HTTP reconnect thread; aborted by Disconnect and replaced on each HTTP loss.
        /// </summary>
        private Thread _reconnectThread;
        private readonly TCPSocketClientLogic _tcpLogic;

        /// <summary>
        /// Windows IP Helper call that returns the index of the interface used to reach an address;
        /// it returns 0 on success.
        /// </summary>
        [DllImport("Iphlpapi", EntryPoint = "GetBestInterfaceEx", SetLastError = true)]
        internal static extern int GetBestInterfaceEx(ref SockAddr_In socketAddress, out int pdwBestIfIndex);

        /// <summary>
        /// One entry per minute window of ping samples, filled only when statistics collection is
        /// on.
        /// </summary>
        public ListSafe<ConnectionStatistic> PingStatistic { get; } = new ListSafe<ConnectionStatistic>();
        /// <summary>
        /// Host of the latest TCP connect attempt; its Host is sent as ConnectionIp in the passport
        /// and plain auth requests.
        /// </summary>
        ConnectionInfoEntity _connectedHost;
        /// <summary>
        /// Latest connect thread. Connect aborts it, and each ConnectViaTCP call replaces it.
        /// </summary>
        Thread _connectionThread;
        /// <summary>
        /// Per entity type send limits from the server; cleared on TCP loss and consulted by
        /// RestrictedSending.
        /// </summary>
        public ConcurrentDictionaryEx<EntityType, CommandDelay> Restrictions { get; } = new ConcurrentDictionaryEx<EntityType, CommandDelay>();

        /// <summary>
        /// Entity types whose initial load has finished on this link; every status change empties
        /// it.
        /// </summary>
        private readonly ConcurrentDictionary<EntityType, bool> _InitFinished = new ConcurrentDictionary<EntityType, bool>();

        /// <summary>
        /// Обеспечивает подключение к фронтам.
        /// </summary>
        /// <param name="frontEndType">Тип TCP сокетного соединения, используемого этим подключением.</param>
        public FrontEndConnection(FrontEndType frontEndType)
        {
            // Starts in idle mode so that anything sent before the server's restrictions is held,
            // except sign-in requests.
            _sendingProc = IdleSending;

            _queueToUse = new BaseQueue<byte[]>($"Income_{frontEndType}", (m, e, n) => LogFileManager.AddError(m, e, n));
            FrontEndType = frontEndType;
            // One consumer thread, so ApplyPacket never runs concurrently with itself.
            _queueToUse.SetDataOutThreads(ApplyPacket, 1);
            _tcpLogic = new TCPSocketClientLogic(_queueToUse);
            _tcpLogic.TcpConnectionLost += TcpSocketClientLogic_ConnectionLost;
            _tcpLogic.Disconnected += TcpSocketClientLogic_Disconnected;
            _httpLogic = new HttpClientLogic(_queueToUse);
            _httpLogic.ConnectionLost += TcpSocketClientLogic_HttpConnectionLost;

            // Both tick chains repost themselves every second for the life of the object, whatever
            // the status.
            WaitServerResponseThread();
            SendServerResponseThread();
            // Only the Level1 link runs the memory check and takes part in the credentials
            // handshake from ConnectionManager.
            if (frontEndType == FrontEndType.Level1)
            {
                GCCollectThread();
                ConnectionManager.Instance.OnUserCredentials += OnUserCredentials;
            }
        }

        /// <summary>
        /// Тип фронт-энда, на который идет это соединение.
        /// </summary>
        public FrontEndType FrontEndType { get; private set; }

        /// <summary>
        /// Учетные данные юзера приложения, который работает с этим соединением.
        /// </summary>
        public UserCredentialsEntity UserCredentials { get; private set; }

        /// <summary>
        /// Число пришедших данных.
        /// </summary>
        public int BytesReceived { get; private set; }

        /// <summary>
        /// Число отправленных данных.
        /// </summary>
        public int BytesSent { get; private set; }

        /// <summary>
        /// Таймаут ожидания данных в соедении, сек.
        /// </summary>
        public int ConnectionTimeout
        {
            get => this._tcpLogic.ConnectionTimeout;
            set => this._tcpLogic.ConnectionTimeout = value;
        }

        /// <summary>
        /// Подключен ли этот сокет к фронт-енду?
        /// </summary>
        public ConnectionStatus Status
        {
            get => _status;

            set
            {
                // Setting the same value does nothing: no event, no reset and no init clearing.
                if (_status == value)
                {
                    return;
                }

                _status = value;
                _InitFinished.Clear();
                switch (_status)
                {
                    // A new attempt resets the byte counters and the last packet time, and stops
                    // the uptime stopwatch.
                    case ConnectionStatus.Connecting:
                        _connectionAlive.Stop();
                        BytesReceived = 0;
                        BytesSent = 0;
                        _packetTime = new DateTime();
                        break;

                    case ConnectionStatus.Connected:
                        _connectionAlive.Restart();
                        break;

                    // Each authorization starts the front-end-specific subscriptions. Because the
                    // setter returns early on an unchanged value, a repeated Authorized does not
                    // resend them.
                    case ConnectionStatus.Authorized:
                        _wasAuthorized = true;

                        switch (FrontEndType)
                        {
                            case FrontEndType.Level1:
                                RequestDictionaries();
                                break;

                            case FrontEndType.DataFlow:
                                
                                //подписываемся на актуальные свечи по закрытым барам
                                var chartSubscribe =
                                    new DataFlowSubscribeEntity
                                        {
                                            DataFlowType = EntityType.CandlesPastBars,
                                            Version = DataStorageShared.TableParamsDictionary[EntityType.ChartContainerVersion].LoadedVersion,
                                            SubscribeType = SubscribeType.Subscribe,
                                        };
                                // The candle subscription carries the loaded chart container
                                // version.
                                ConnectionManager.Instance.SendPacket(chartSubscribe, FrontEndType.DataFlow);
                                var exchangeSubscribe =
                                    new DataFlowSubscribeEntity
                                        {
                                            DataFlowType = EntityType.ExchangeInfoContainer,
                                            SubscribeType = SubscribeType.Subscribe
                                        };
                                ConnectionManager.Instance.SendPacket(exchangeSubscribe, FrontEndType.DataFlow);
                                break;

                            case FrontEndType.Orders:
                                // Held orders are dropped before the new snapshot is requested, so
                                // the snapshot replaces them.
                                OrdersManager.Instance.Clear();

                                var subscEntity = 
                                    new DataFlowSubscribeEntity
                                    {
                                        DataFlowType = EntityType.OrdersTablePart,
                                        SubscribeType = SubscribeType.Subscribe
                                    };
                                // The orders subscription is sent through the Level1 link, not
                                // through this Orders link.
                                var result = ConnectionManager.Instance.SendPacket(subscEntity, FrontEndType.Level1);
                                if (!result)
                                {
                                    LogFileManager.AddInfo("Команда подписки на ордера не была послана", "send");
                                }
                                else
                                {
                                    LogFileManager.AddInfo("Запросили инит по ордерам по результатам подключения 2ой зоны", "send");
                                }
                                break;
                        }
                        break;
                }

                try
                {
                    // Subscribers run on the thread that changed the status. If one throws, this
                    // link is disconnected non-silently and the error is logged.
                    this.ConnectionStatusChanged?.Invoke(this.FrontEndType, _status);
                }
                catch (ThreadAbortException) { }
                catch (Exception ex)
                {
                    this.Disconnect(false);
                    LogFileManager.AddError(
                        "Ошибка в ConnectionStatusChanged(FrontEndType, status)", ex, "error");
                }
            }
        }

        public string ProtocolVersion { get; set; }

        /// <summary>
        /// Отправить запрос на получение учетных записей и позиций.
        /// </summary>
        public static void RequestAccountsAndPositions()
        {
            // Works through the Level1 link and does nothing without one. Local operations, orders
            // and positions are cleared first so that the incoming snapshots replace them.
            var zone = ConnectionManager.Instance[FrontEndType.Level1];
            if(zone == null)
            {
                return;
            }
            var list = new List<IADSerializable>();
            OperationsManager.Instance.Clear();
            OrdersManager.Instance.Clear();
            PositionManager.Instance.Clear();
            CoreHelper.Subscribe(list, EntityType.Account);
            CoreHelper.Subscribe(list, EntityType.RemotePortfolioTablePart);
            CoreHelper.Subscribe(list, EntityType.PositionTablePart);
            CoreHelper.Subscribe(list, EntityType.OrdersTablePart);
            CoreHelper.Subscribe(list, EntityType.VirtualLimitsTablePart);
            zone.SendPacketToFrontEnd(list);
        }

        /// <summary>
        /// Does nothing unless authorized. Each table marked LoadFromServer is subscribed with its
        /// loaded version, and its delayed-table params are reset to a fresh TableParams(true).
        /// </summary>
        public void RequestDictionaries(bool requestAll = true)
        {
            if (Status != ConnectionStatus.Authorized)
            {
                return;
            }

            var list = new List<IADSerializable>();
            
            foreach (var kvp in DataStorageShared.TableParamsDictionary)
            {
                if (kvp.Value.LoadFromServer)
                {
                    CoreHelper.Subscribe(list, kvp.Key, kvp.Value.LoadedVersion);
                    DataStorageShared.DelayedTableParamsDictionary[kvp.Key] = new TableParams(true);
                }
            }
            if (requestAll)
            {
                // A full request also empties the client certificate table and reports it as
                // loaded before refilling accounts, portfolios and orders.
                DataStorageShared.ClientCertificates.Clear();
                ADCore.Instance.NotifyOnTableLoaded(EntityType.ClientCertUserTablePart);
                
                OperationsManager.Instance.Clear();
                CoreHelper.Subscribe(list, EntityType.Account);
                CoreHelper.Subscribe(list, EntityType.RemotePortfolioTablePart);
                PrepareRequestForOrders(list);
            }
            SendPacketToFrontEnd(list);
        }

        /// <summary>
        /// Adds an orders subscription to the given list when one is due; a null list is ignored.
        /// </summary>
        private static void PrepareRequestForOrders(IList<IADSerializable> subscEntity)
        {
            if (subscEntity == null)
            {
                return;
            }
            var level2Connection = ConnectionManager.Instance[FrontEndType.Orders];
            // With no Orders zone the orders snapshot comes with the sign-in's requests, replacing
            // the orders held (as the Orders zone's sign-in does).
            if (level2Connection == null)
            {
                OrdersManager.Instance.Clear();
                CoreHelper.Subscribe(subscEntity, EntityType.OrdersTablePart);
                return;
            }
            // With an Orders zone, orders are requested here only while it is authorized and its
            // init has not yet finished.
            if (level2Connection.Status == ConnectionStatus.Authorized &&
                !OrdersManager.Instance.IsInitFinished)
            {
                CoreHelper.Subscribe(subscEntity, EntityType.OrdersTablePart);
            }
        }

        /// <summary>
        /// Returns default(DateTime) until a heartbeat reply has started the stopwatch. After that
        /// it returns the anchored start plus the elapsed time; for example, a start anchored 2.5 s
        /// ago gives that start + 2.5 s.
        /// </summary>
        public DateTime GetServerTime()
        {
            if (!_elapsedServerTime.IsRunning)
            {
                return new DateTime();
            }
            DateTime t;
            lock (_timeLocker)
            {
                t = _serverTimeStarted.Add(_elapsedServerTime.Elapsed);
            }
            return t;
        }

        /// <summary>
        /// Shifts the anchored start by the correction under the time lock; before the first
        /// heartbeat reply it has no effect.
        /// </summary>
        public void CorrectServerTime(FrontEndType frontEndType, TimeSpan correction)
        {
            if (!_elapsedServerTime.IsRunning)
            {
                return;
            }
            lock (_timeLocker)
            {
                _serverTimeStarted = _serverTimeStarted.Add(correction);
            }
        }

        /// <summary>
        /// Возникает, когда не удалось установить соединение с сервером.
        /// </summary>
        public event SocketConnectionFailedEvent SocketConnectionFailed;

        /// <summary>
        /// Возникает, когда меняется статус соединения с фронт-эндом.
        /// </summary>
        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        /// <summary>
        /// Возникает, когда с фронт-эндом прерывается соединение или не удается получить вялидный список.
        /// </summary>
        public event SocketDisconnectedEvent ConnectionLost;

        /// <summary>
        /// Возникает, когда с ДЦ нормально разрывается соединение.
        /// </summary>
        public event SocketDisconnectedEvent Disconnected;

        /// <summary>
        /// Receives every incoming packet as raw bytes, with its forward time, after this class has
        /// acted on its control entities.
        /// </summary>
        public event NewPacketEvent NewPacket;

        /// <summary>
        /// Used here to report Messages.NoAnswerReceived when the server stays silent too long.
        /// </summary>
        public event NewMessageEvent NewMessage;

        /// <summary>
        /// Raised after the switch to restricted sending and the flush of held packets.
        /// </summary>
        public event RestrictionsSet RestrictionsSet;

        public event InitFinishedEvent InitFinished;

        /// <summary>
        /// TryAdd keeps the first entry for a type, but the event fires on every call, including
        /// repeats.
        /// </summary>
        public void SetInitFinished(EntityType type)
        {
            _InitFinished.TryAdd(type, true);
            this.InitFinished?.Invoke(this.FrontEndType, type);
        }

        /// <summary>
        /// False for types with no entry, which covers every type right after any status change.
        /// </summary>
        public bool IsInitFinished(EntityType type)
        {
            return _InitFinished.TryGetValue(type, out var res) && res;
        }

        /// <summary>
        /// Подключает к серверу и авторизуется на нем, если серверов несколько - ищет лучший и авторизуется на нем.
        /// </summary>
        /// <param name="hosts">Список хостов для подключения</param>
        /// <param name="userCredentials">Учетные данные для подключения к серверу надежности и котировальному</param>
        /// <param name="useHttp">Использовать http?</param>
        /// <param name="silence">
        /// <para>Режим тихого переподключения.</para>
        /// <para>Если false</para>
        ///  <para>    * сбрасываются внутренние переменные и инициируется состояние Idle.</para>
        ///  <para>    * инициируются событие ремоута/reset для обновлений в базе и статистика дисконнекта из TCPSocketLogic (DisconnectingHandler методом TCPSocketLogic.Disconnected)</para>
        /// <para>Если true</para>
        ///  <para>    объявление о ремоуте не происходит, все события ConnectionStatusChange не вызываются</para>
        /// </param>
        public void Connect(List<ConnectionInfoEntity> hosts, UserCredentialsEntity userCredentials, bool useHttp, bool silence)
        {
            // A refusal of the old key (OnClientMessage) takes its link down under the same lock, so it
            // can neither stop this connect nor close its new client.
            lock (_connectLocker)
            {
                // All stored first, so Reconnect, the loss handlers and later connect threads
                // reuse them.
                _hosts = hosts;
                UserCredentials = userCredentials;
                _useHttp = useHttp;
                if (_connectionThread != null)
                {
                    try
                    {
                        // Stops a pending connect thread; if aborting fails, the error is logged
                        // and the connect goes on.
                        _connectionThread.Abort();
                    }
                    catch (Exception e)
                    {
                        LogFileManager.AddError(e.Message, e, "error");
                    }
                }
                // A non-silent Disconnect sets Idle and clears _needReconnect; the reset just
                // below sets the flag again, so the order of these two steps matters.
                if (Status != ConnectionStatus.Idle && !silence)
                {
                    this.Disconnect(false);
                }
                // A silent connect keeps the failure counters, current host and authorization
                // history so that retries go on counting.
                if (!silence)
                {
                    Interlocked.Exchange(ref _failedTries, 0);
                    _currentHostNum = 0;
                    Interlocked.Exchange(ref _singleZoneFail, 0);
                    _wasAuthorized = false;
                    _needReconnect = true;
                    _wrongSessionKey = false;
                }
                _useSsl = (this.FrontEndType == FrontEndType.Orders || this.FrontEndType == FrontEndType.Level1) && AppConfig.Connection.UseSSL;
                // The HTTP path runs in the caller's thread; the TCP path starts a connect thread
                // with no delay.
                if (useHttp)
                {
                    this.ConnectVIAHttp();
                    return;
                }
                this.ConnectViaTCP(0, silence);
            }
        }

        /// <summary>
        /// Переподключается к фронт-енду.
        /// </summary>
        public void Reconnect()
        {
            // Non-silent, so counters and host index restart and any current link is dropped
            // first.
            Connect(_hosts, UserCredentials, _useHttp, false);
        }

        private void CollectMemoryIfNeeded()
        {
            // false: measures without forcing a collection first, so the check itself is cheap.
            var totalMemory = GC.GetTotalMemory(false);
            if (totalMemory > this._memoryToBeCollectedThreshold)
            {
                var sw = Stopwatch.StartNew();
                GC.Collect(4, GCCollectionMode.Forced);
                sw.Stop();
            }
        }

        /// <summary>
        /// Отключается от фронт-енда.
        /// </summary>
        /// <param name="silence">Тихое отключение: статус и признак переподключения не сбрасываются.</param>
        public void Disconnect(bool silence)
        {
            // Only the HTTP reconnect thread is stopped here; a pending TCP connect thread is left
            // running.
            if (this._reconnectThread != null && this._reconnectThread.IsAlive)
            {
                this._reconnectThread.Abort();
                this._reconnectThread = null;
            }
            // A silent disconnect keeps the status and _needReconnect so that the caller can go
            // straight on to a new attempt.
            if (!silence)
            {
                this._needReconnect = false;
                this.Status = ConnectionStatus.Idle;
                this._wasAuthorized = false;
            }
            this._tcpLogic.Disconnect();
            this._httpLogic.Disconnect();
        }

        /// <summary>
        /// Авторизуется на сервере надежности.
        /// </summary>
        public void AuthorizeConnection(PassportAuthenticationRequestEntity authEntity)
        {
            // Waits up to 1 s for UpdateProtocol. Once the flag is set, later calls skip the wait,
            // because one Set of the AutoResetEvent releases only one waiter.
            if (!this._protocolWasUpdated)
            {
                this._protocolUpdateWait.WaitOne(1000);
            }
            if (string.IsNullOrEmpty(this.ProtocolVersion))
            {
                LogFileManager.AddInfo("authenticationRequest.ProtocolVersion is null in AuthorizeConnection", "ProtocolVersion");
            }
            // If no version arrived, the request is sent with a null or empty version after
            // logging.
            authEntity.ProtocolVersion = this.ProtocolVersion;
            if (this._connectedHost != null)
            {
                authEntity.ConnectionIp = this._connectedHost.Host;
            }
            this.SendPacketToFrontEnd(authEntity);
        }

        public void AuthorizeConnection(AuthenticationRequestEntity authEntity)
        {
            if (!this._protocolWasUpdated)
            {
                this._protocolUpdateWait.WaitOne(1000);
            }
            if (string.IsNullOrEmpty(this.ProtocolVersion))
            {
                LogFileManager.AddInfo("authenticationRequest.ProtocolVersion is null in AuthorizeConnection", "ProtocolVersion");
            }
            authEntity.ProtocolVersion = this.ProtocolVersion;
            if (this._connectedHost != null)
            {
                authEntity.ConnectionIp = this._connectedHost.Host;
            }
            this.SendPacketToFrontEnd(authEntity);
        }

        public void AuthorizeConnection(AuthorizeWithConnectionKeyEntity authEntity)
        {
            if (!this._protocolWasUpdated)
            {
                this._protocolUpdateWait.WaitOne(1000);
            }
            authEntity.ProtocolVersion = this.ProtocolVersion;
            // Records which credentials this key belongs to; MsgAuthorizationFailed is acted on
            // only while these still equal UserCredentials.
            _keyCredentials = UserCredentials;
            this.SendPacketToFrontEnd(authEntity);
        }

        public bool GetBestIP(out int pdwBestIfIndex)
        {
            // host.Host must be an IP literal, since it is parsed before either branch.
            // GetConnectionHost may also advance the host index here.
            var host = GetConnectionHost();
            var address = IPAddress.Parse(host.Host);
            IPEndPoint endPoint = null;
            if (!_useHttp)
            {
                endPoint = new IPEndPoint(address, host.TcpPort);
            }
            else
            {
                var request = (HttpWebRequest)WebRequest.Create(GetHttpConnectionString());
                // For HTTP, the interface is chosen for the proxy. GetProxy returns the request
                // URI itself when no proxy applies, so the server is used then.
                var proxyUri = request.Proxy.GetProxy(request.RequestUri);
                // A DNS name uses its first resolved address. Any other host name type leaves the
                // endpoint null and reports no best interface.
                switch (proxyUri.HostNameType)
                {
                    case UriHostNameType.Dns:
                        var hostEntry = Dns.GetHostEntry(proxyUri.Host);
                        if (hostEntry.AddressList.Length > 0)
                        {
                            endPoint = new IPEndPoint(hostEntry.AddressList[0], proxyUri.Port);
                        }
                        break;
                    case UriHostNameType.IPv4:
                        address = IPAddress.Parse(proxyUri.Host);
                        endPoint = new IPEndPoint(address, proxyUri.Port);
                        break;
                }
            }
            if (endPoint == null)
            {
                pdwBestIfIndex = 0;
                return false;
            }
            // Builds a sockaddr_in: family 2 is AF_INET, followed by the four address bytes in the
            // order GetAddressBytes gives them.
            var bytes = endPoint.Address.GetAddressBytes();
            var socketAddress = new SockAddr_In
            {
                sin_family = 2,
                sin_port = (ushort)endPoint.Port,
                sin_addr = new In_Addr
                {
                    s_b1 = bytes[0],
                    s_b2 = bytes[1],
                    s_b3 = bytes[2],
                    s_b4 = bytes[3]
                }
            };
            try
            {
                // True only when the call returns 0, and only then is pdwBestIfIndex used.
                return GetBestInterfaceEx(ref socketAddress, out pdwBestIfIndex) == 0;
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // No Iphlpapi (not Windows): no best interface, every adapter that is up is used.
                pdwBestIfIndex = 0;
                return false;
            }
        }

        /// <summary>
        /// Builds the address and MAC lists sent as device id. With a best interface, only that
        /// adapter counts; otherwise every adapter that is up counts.
        /// </summary>
        public void GetIPsAndMacs(out string ip, out string mac)
        {
            var hasBestInterface = GetBestIP(out var bestIfIndex);
            var ips = new StringBuilder(255);
            var macs = new StringBuilder(255);
            foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }
                var properties = adapter.GetIPProperties();
                var suitable = true;
                if (hasBestInterface)
                {
                    suitable = false;
                    try
                    {
                        var ipv4Properties = properties.GetIPv4Properties();
                        // Adapters without IPv4 properties, or whose properties throw, stay
                        // unsuitable when a best interface is known.
                        if (ipv4Properties != null && ipv4Properties.Index == bestIfIndex)
                        {
                            suitable = true;
                        }
                    }
                    catch (NetworkInformationException)
                    {
                    }
                }
                if (!suitable)
                {
                    continue;
                }
                var added = false;
                var physicalAddress = adapter.GetPhysicalAddress().ToString();
                foreach (var unicast in properties.UnicastAddresses)
                {
                    if (unicast.Address.ToString() != "127.0.0.1" && physicalAddress.Length > 0)
                    {
                        if (ips.Length > 0)
                        {
                            ips.Append(";");
                        }
                        ips.Append(unicast.Address);
                        added = true;
                        break;
                    }
                }
                // The MAC is added only along with an address, keeping both lists in step: two
                // matching adapters give "ipA;ipB" and "macA;macB".
                if (added)
                {
                    if (macs.Length > 0)
                    {
                        macs.Append(";");
                    }
                    macs.Append(physicalAddress);
                }
            }
            // An empty result becomes "unknown" rather than an empty string.
            ip = ips.Length > 0 ? ips.ToString() : "unknown";
            mac = macs.Length > 0 ? macs.ToString() : "unknown";
        }

        /// <summary>
        /// Returns the current host without the rotation GetConnectionHost applies; null when there
        /// are no hosts.
        /// </summary>
        public ConnectionInfoEntity GetCurrentHost()
        {
            if (_hosts != null && _hosts.Count > 0)
            {
                return _hosts[_currentHostNum];
            }
            return null;
        }

        private void AskServerTime()
        {
            // SendTime comes from RestrictionManager.Ticks, the same clock OnResponseServer
            // subtracts from, so the round trip uses one time base.
            var heartBeatRequest = new HeartbeatEntity { SendTime = new DateTime(RestrictionManager.Ticks) };
            LogFileManager.AddTrace("SendServerResponseThread server: " + heartBeatRequest.ToString(), FrontEndType.ToString());
            this.SendPacketToFrontEnd(heartBeatRequest);
        }

        private bool _protocolWasUpdated;

        /// <summary>
        /// Releases an AuthorizeConnection that is waiting for the version.
        /// </summary>
        public void UpdateProtocol(string protocolVersion)
        {
            ProtocolVersion = protocolVersion;
            _protocolWasUpdated = true;
            _protocolUpdateWait.Set();
        }

        /// <summary>
        /// HTTP loss raises ConnectionLost first. A link that was never authorized and has no
        /// wrong-key mark goes Idle without a retry; any other link goes Connecting.
        /// </summary>
        private void TcpSocketClientLogic_HttpConnectionLost(string reason)
        {
            if (ConnectionLost != null)
            {
                ConnectionLost(FrontEndType, reason);
            }
            if (this.Status == ConnectionStatus.Authorized)
            {
                this.Status = ConnectionStatus.Connecting;
            }
            else
            {
                if (!_wrongSessionKey && !_wasAuthorized)
                {
                    this.Status = ConnectionStatus.Idle;
                    return;
                }
                this.Status = ConnectionStatus.Connecting;
            }
            if (this._reconnectThread != null && this._reconnectThread.IsAlive)
            {
                this._reconnectThread.Abort();
            }
            // Any earlier reconnect thread was aborted above, so at most one delayed HTTP
            // reconnect is pending; it waits 3 s.
            this._reconnectThread = CoreHelper.GetThread(() =>
            {
                try
                {
                    Thread.Sleep(3000);
                    ConnectVIAHttp();
                }
                catch (ThreadAbortException)
                {
                }
            }, true, $"{Thread.CurrentThread.Name}_reconnect");
            this._reconnectThread.Start();

        }

        /// <summary>
        /// Подключается по Http.
        /// </summary>
        private void ConnectVIAHttp()
        {
            // Nothing goes over the network here; the first HTTP request happens with the first
            // packet sent.
            Status = ConnectionStatus.Connecting;

            #region Обработка использования прокси

            // Replaces the process-wide default proxy, which every WebRequest without its own
            // proxy then uses.
            switch (AppConfig.Connection.ProxyType)
            {
                case ConnectionConfig.ProxyUsingType.None:
                    // A WebProxy with no address sends requests directly.
                    WebRequest.DefaultWebProxy = new WebProxy();
                    break;
                case ConnectionConfig.ProxyUsingType.Explorer:
                    WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
                    break;
                case ConnectionConfig.ProxyUsingType.Special:
                    WebRequest.DefaultWebProxy = new WebProxy(AppConfig.Connection.ProxyAddress,
                                                              AppConfig.Connection.ProxyPort);
                    if (AppConfig.Connection.UseProxyLogin
                        && !string.IsNullOrEmpty(AppConfig.Connection.ProxyLogin))
                    {
                        var proxyCredentials = new NetworkCredential(AppConfig.Connection.ProxyLogin,
                                                                            AppConfig.Connection.ProxyPasswordText);
                        WebRequest.DefaultWebProxy.Credentials = proxyCredentials;
                    }
                    break;
            }

            #endregion

            // Marked Connected in both branches; key sign-in happens only when credentials exist.
            if (UserCredentials != null)
            {
                Status = ConnectionStatus.Connected;
                AuthorizeConnection();
            }
            else
            {
                Status = ConnectionStatus.Connected;
            }
        }

        /// <summary>
        /// Ordinary disconnects are logged and forwarded; no reconnect is started here.
        /// </summary>
        private void TcpSocketClientLogic_Disconnected(string reason)
        {
            LogFileManager.AddInfo("Соединение разорвано 2 " + reason, FrontEndType.ToString());
            if (Disconnected != null)
            {
                Disconnected(FrontEndType, reason);
            }
        }

        private void TcpSocketClientLogic_ConnectionLost(string reason)
        {
            LogFileManager.AddInfo("Соединение разорвано " + reason, FrontEndType.ToString());

            // Back to idle sending: until the new link receives restrictions, ordinary packets are
            // held again.
            _sendingProc = IdleSending;

            Restrictions.Clear();

            // int.MaxValue / 1000 gives about 2,147,483 ticks, so heartbeats stop until a new
            // heartbeat restriction arrives.
            SendResponseDelay = int.MaxValue;

            // Counts toward ConnectionTries, after which GetConnectionHost moves on to the next
            // host.
            Interlocked.Increment(ref _singleZoneFail);

            // A working session reconnects at once; losses before sign-in go through the failure
            // branch.
            if (this.Status == ConnectionStatus.Authorized)
            {
                this.Status = ConnectionStatus.Connecting;

                if (this.ConnectionLost != null)
                {
                    this.ConnectionLost(this.FrontEndType, reason);
                }
                LogFileManager.AddTrace("Reconnect server: " + this.FrontEndType, FrontEndType.ToString());

                ConnectViaTCP(0, false);
            }
            else
            {
                if (SocketConnectionFailed != null)
                {
                    // Reports the host at the current index.
                    var host = _hosts[_currentHostNum];
                    SocketConnectionFailed(FrontEndType, host.Host, reason);
                }
                // A never-authorized link goes Idle and retries in 2 s; ConnectAction still runs
                // while _needReconnect is true.
                if (!_wrongSessionKey && !_wasAuthorized)
                {
                    Status = ConnectionStatus.Idle;
                    ConnectViaTCP(2000, false);
                }
                else
                {
                    Status = ConnectionStatus.Connecting;
                    ConnectViaTCP(AppConfig.Connection.ReconnectDelay, false);
                }
            }
        }

        internal void OnClientMessage(ClientMessageEntity clientMessageEntity)
        {
            switch (clientMessageEntity.MessageId)
            {
                #region Авторизация/прерывание сессии

                // Setting Authorized starts the subscriptions in the status setter; the next
                // heartbeat reply is left out of the statistics.
                case Messages.MsgAuthorizationComplete:
                    Status = ConnectionStatus.Authorized;

                    this._firstPing = true;
                    this._wrongSessionKey = false;
                    break;

                // Another session or a disabled account stops the link for good: _needReconnect is
                // cleared so that no retry follows.
                case Messages.MsgAnotherSession:
                case Messages.MsgDisabledAccount:
                    LogFileManager.AddInfo(
                        $"Соединение будет разорвано. ID: { clientMessageEntity.MessageId}", FrontEndType.ToString());

                    _wasAuthorized = false;
                    _needReconnect = false;
                    Status = ConnectionStatus.Idle;
                    Disconnect(false);
                    break;

                case Messages.MsgAuthorizationFailed:
                    // A refusal of the old link's key that is read after a new connect began
                    // (fresh keys after the front end came back) must not stop the new link: it
                    // is read while the new link is not up yet, or before it sent its new key.
                    lock (_connectLocker)
                    {
                        // Until the new link's AuthorizeConnection has stored the current
                        // credentials in _keyCredentials, the two differ and the refusal is
                        // ignored.
                        if (Status == ConnectionStatus.Idle || Status == ConnectionStatus.Connecting || _keyCredentials != UserCredentials)
                            break;
                        LogFileManager.AddInfo(
                            $"Соединение будет разорвано. ID: { clientMessageEntity.MessageId}, WasAuthorized {_wasAuthorized}, wrongSessionKey {_wrongSessionKey}",
                            FrontEndType.ToString());

                        _wasAuthorized = false;
                        _needReconnect = false;
                        Status = ConnectionStatus.Idle;
                        Disconnect(false);
                    }
                    break;

                // IP limit refusals stop the link without a retry, like the session refusals
                // above.
                case Messages.MsgIPDenied:
                case Messages.MsgIPPasswordDenied:
                    LogFileManager.AddInfo(
                        $"Соединение будет разорвано из-за превышения лимитов. ID: { clientMessageEntity.MessageId}",
                        FrontEndType.ToString());

                    _wasAuthorized = false;
                    _needReconnect = false;
                    Status = ConnectionStatus.Idle;
                    Disconnect(false);
                    break;

                #endregion

                case Messages.MsgArchiveServer:
                    ChartHistoryManager.Instance.OnArchiveServerMessages(clientMessageEntity);
                    break;
            }
        }

        /// <summary>
        /// Runs on a connect thread. It may sleep, connect, sign in, or start another connect
        /// thread on failure.
        /// </summary>
        private void ConnectAction(int delay, bool silence)
        {
            string SaveSubj = FrontEndType.ToString();

            LogFileManager.AddInfo(
                $"Вызов {nameof(ConnectAction)}: delay={delay} silence={silence} " +
                $"_needReconnect={_needReconnect} _wasAuthorized={_wasAuthorized} _failedTries={_failedTries} _singleZoneFail={_singleZoneFail} " +
                $"ConnectionFailDelay={AppConfig.Connection.ConnectionFailDelay} Status={Status}", SaveSubj);

            try
            {
                if (!_needReconnect)
                {
                    this.Status = ConnectionStatus.Idle;
                    return;
                }

                // Each attempt gets a new statistic, and the heartbeat replies on this link feed
                // it.
                _connectionStatistic = new ConnectionStatistic();

                // Host at the start of the attempt, before GetConnectionHost may rotate; compared
                // below to pick the retry delay.
                ConnectionInfoEntity currServer = this._hosts[this._currentHostNum];
                var tries = Interlocked.Read(ref _failedTries);
                // With 3 hosts and ConnectionTries 3, the ninth failure ends a first sign-in as
                // Idle. A link that was authorized before resets both counters and waits
                // ConnectionFailDelay.
                if (tries >= this._hosts.Count * AppConfig.Connection.ConnectionTries)
                {
                    if (!this._wasAuthorized)
                    {
                        this.Status = ConnectionStatus.Idle;
                        return;
                    }
                    Interlocked.Exchange(ref _failedTries, 0);
                    Interlocked.Exchange(ref _singleZoneFail, 0);
                    Thread.Sleep(AppConfig.Connection.ConnectionFailDelay);
                }
                else
                {
                    Thread.Sleep(delay);
                }

                lock (_reconnectLocker)
                {

                    // A non-silent attempt gives way to a link another thread has already brought
                    // up.
                    if (!silence)
                    {
                        if ((this.Status == ConnectionStatus.Connected) || (this.Status == ConnectionStatus.Authorized))
                        {
                            //этот поток не нужен, другой уже все подсоединил!
                            return;
                        }
                    }

                    // May move to the next host once the current one has failed ConnectionTries
                    // times in a row.
                    ConnectionInfoEntity connectHost = this.GetConnectionHost();
                    Status = ConnectionStatus.Connecting;
                    LogFileManager.AddInfo(
                        $"Подключаюсь к {connectHost.Host}:{connectHost.TcpPort} ssl:{_useSsl} ({_currentHostNum} из {_hosts.Count})", SaveSubj);
                    try
                    {
                        this._connectedHost = connectHost;
                        // The silence watchdog counts from this connect, not from an earlier link.
                        Interlocked.Exchange(ref _serverResponseCounter, 0);
                        this._tcpLogic.ConnectToFrontEnd(connectHost.Host, connectHost.TcpPort, _useSsl);
                    }
                    catch (ThreadAbortException)
                    {
                        LogFileManager.AddInfo($"Connection aborted outside", SaveSubj);
                         _connectionThread = null;
                        return;

                    }
                    catch (Exception e)
                    {
                        LogFileManager.AddError("Connection failed", e, SaveSubj);

                        Interlocked.Increment(ref _failedTries);

                        var c = Interlocked.Increment(ref _singleZoneFail);
                        // Fires only when the count equals ConnectionTries, once per host run.
                        // With 3 tries, the third failure in a row reports it, and the next
                        // attempt moves on.
                        if (c == AppConfig.Connection.ConnectionTries)
                        {
                            SocketConnectionFailed?.Invoke(FrontEndType,
                                $"{connectHost.Host}:{connectHost.TcpPort}", e.Message);
                        }
                        // Retrying the same host waits ReconnectDelay. If this attempt already
                        // rotated to another host, the retry starts at once. Hosts are compared by
                        // Host string only.
                        delay = currServer.Host.Equals(connectHost.Host) ? AppConfig.Connection.ReconnectDelay : 0;
                        // The retry runs on a new thread while this one returns, so the lock is
                        // released before the retry sleeps.
                        ConnectViaTCP(delay, false);
                        return;
                    }

                    // Connected before sign-in; the server's authorization message later raises
                    // the status to Authorized.
                    Status = ConnectionStatus.Connected;

                    LogFileManager.AddInfo($"Подключился к {connectHost.Host}:{connectHost.TcpPort} ssl:{_useSsl} ({_currentHostNum} из {_hosts.Count})", this.FrontEndType.ToString());

                    this.AuthorizeConnection();

                    _connectionThread = null;
                } //lock
            }
            catch (ThreadAbortException e)
            {
                LogFileManager.AddError("ConnectViaTCP: " + e.Message, e, "error");
                _connectionThread = null;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ConnectViaTCP: " + e.Message, e, "error");
                // Other errors are logged and rethrown on the connect thread.
                throw;
            }
        }

        /// <summary>
        /// Подключается к следующему серверу из полученного списка и авторизуется на нем.
        /// Если список серверов закончился - подключается к первому серверу в списке.
        /// </summary>
        /// <param name="delay">Таймаут перед подключением, мс</param>
        /// <param name="Silence">если true - подключаться тихо</param>
        private void ConnectViaTCP(int delay, bool Silence)
        {
            // Each call starts a new uniquely named thread and overwrites _connectionThread, so
            // Connect can abort only the latest one.
            _connectionThread = CoreHelper.GetThread(() =>
            {
                ConnectAction(delay, Silence);
            }, true, "ConnectionThread_"+Guid.NewGuid());
            _connectionThread.Start();
        }

        /// <summary>
        /// Авторизуется на сервере надежности.
        /// </summary>
        void AuthorizeConnection()
        {
            LogFileManager.AddTrace("AuthorizeConnection server: " + this.FrontEndType, FrontEndType.ToString());

            var ft = this.FrontEndType;
            // Quotes without real-time data signs in with the DelayedQuotes session key.
            if (ft == FrontEndType.Quotes && !AppConfig.Connection.IsRealTime)
            {
                ft = FrontEndType.DelayedQuotes;
            }

            // Without credentials nothing is sent; on the Level1 link, OnUserCredentials later
            // supplies them and signs in.
            if (UserCredentials != null)
            {
                GetIPsAndMacs(out var ip, out var mac);
                AuthorizeWithConnectionKeyEntity authenticationRequest = new AuthorizeWithConnectionKeyEntity()
                {
                    ConnectionKey = UserCredentials.GetSessionId(ft),
                    Login = UserCredentials.Login,
                    ProtocolVersion = this.ProtocolVersion,
                    IdDevice = mac
                };

                this.AuthorizeConnection(authenticationRequest);
            }
        }

        /// <summary>
        /// Idle mode: heartbeats and statistics are dropped, and sign-in requests go out at once.
        /// Everything else waits in _entitiesWaiting, and false is returned for it.
        /// </summary>
        private bool IdleSending(IADSerializable entity)
        {
            LogFileManager.AddTrace("IdleSending entityType: " + entity.TypeID, FrontEndType.ToString());
            switch (entity.TypeID)
            {
                case EntityType.HeartbeatMsg:
                case EntityType.ClientStatistic:
                    return false;
                case EntityType.AuthenticationRequest:
                case EntityType.PassportAuthenticationRequest:
                case EntityType.AuthorizeWithConnectionKey:
                    try
                    {
                        return SendPacketToFrontEnd(Packer.CreatePacket(entity), entity as EntityBase);
                    }
                    catch (Exception e)
                    {
                        LogFileManager.AddError("SendPacketToFrontEnd", e, "error");
                        return false;
                    }
                default:
                    lock (_entitiesWaiting)
                    {
                        // SetRestrictions may have swapped the mode and flushed the queue after
                        // this call read _sendingProc: the packet then goes the new way.
                        if (_sendingProc != IdleSending)
                            return _sendingProc(entity);
                        _entitiesWaiting.Add(entity);
                    }
                    return false;
            }
        }

        /// <summary>
        /// A subscription needs a restriction for its data flow type that lets it through. A
        /// missing restriction blocks it, then the DataFlowSubscribe limit is checked too. Other
        /// types pass when they have no restriction or their check is non-zero.
        /// </summary>
        private bool RestrictedSending(IADSerializable entity)
        {
            var type = entity.TypeID;
            CommandDelay command;
            if (type == EntityType.DataFlowSubscribe)
            {
                type = ((DataFlowSubscribeEntity)entity).DataFlowType;
                if (!Restrictions.TryGetValue(type, out command) || command.CheckRestrictions(entity) == 0)
                {
                    return false;
                }
                type = EntityType.DataFlowSubscribe;
            }
            if (Restrictions.TryGetValue(type, out command) && command.CheckRestrictions(entity) == 0)
            {
                return false;
            }
            // Packing or sending errors are logged and reported as false instead of thrown.
            try
            {
                LogFileManager.AddTrace("RestrictedSending entityType: " + type, FrontEndType.ToString());
                return SendPacketToFrontEnd(Packer.CreatePacket(entity), entity as EntityBase);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("SendPacketToFrontEnd", e, "error");
                return false;
            }
        }

        /// <summary>
        /// Задает интервал запроса времени сервера, мс.
        /// </summary>
        private int SendResponseDelay
        {
            set
            {

                // Converts ms to one-second ticks, at least 1: 30000 ms gives 30 ticks, and 500 ms
                // gives 1.
                _maxAskCounter = Math.Max(1, value / 1000);
            }
        }

        /// <summary>
        /// A chain of one-second RestrictionManager posts. Before authorization it reposts with
        /// int.MaxValue, so the first authorized tick sends a heartbeat at once and the counter is
        /// never incremented past int.MaxValue.
        /// </summary>
        private void SendServerResponseThread(int counter = 0)
        {
            LogFileManager.AddTrace(
                "SendServerResponseThread server: " + this.FrontEndType + "\tcounter: " + counter + "\tstatus: " + Status,
                FrontEndType.ToString());

            if (this._status == ConnectionStatus.Authorized)
            {
                if (counter >= _maxAskCounter)
                {
                    // Restarts the chain at 0 before asking, so the chain goes on even if the send
                    // throws.
                    SendServerResponseThread(0);
                    try
                    {
                        AskServerTime();
                    }
                    catch (Exception e)
                    {
                        LogFileManager.AddError("SendServerResponseThread exception", e, "error");
                    }
                }
                else
                {
                    RestrictionManager.Instance.Post(new RestrictionManager.Restrict(1000, () => {
                        SendServerResponseThread(counter + 1);
                    }));
                    return;
                }
            }
            else
            {
                RestrictionManager.Instance.Post(new RestrictionManager.Restrict(1000, () => {
                    SendServerResponseThread(int.MaxValue);
                }));
                LogFileManager.AddTrace(
                    "SendServerResponseThread server: " + FrontEndType + "\tidle",
                    FrontEndType.ToString());
            }
        }

        /// <summary>
        /// Ждет, покуда не придет время RestrictionManager-a, после чего, сбрасывает статус коннекта
        /// если ответа от сервера не было в течение времени заданного в настройках.
        /// </summary>
        private void WaitServerResponseThread()
        {
            try
            {
                LogFileManager.AddTrace("WaitServerResponseThread server: " + FrontEndType, FrontEndType.ToString());

                // Reposts first so that the one-second chain survives any exception below.
                RestrictionManager.Instance.Post(new RestrictionManager.Restrict(1000, WaitServerResponseThread));
                // Silence is not watched over HTTP, while Idle or while Connecting.
                if (this._useHttp || (this.Status == ConnectionStatus.Idle) || (this.Status == ConnectionStatus.Connecting))
                {
                    return;
                }
                var counter = Interlocked.Increment(ref _serverResponseCounter);
                var maxAnswer = Math.Max(1, AppConfig.Connection.MaximumSilenceTimeOnConnect / 1000);

                LogFileManager.AddTrace("WaitServerResponseThread server: " + FrontEndType + "\tcounter: " + counter, FrontEndType.ToString());

                // With MaximumSilenceTimeOnConnect 10000 ms the limit is 10, so the eleventh tick
                // with no packet drops the link.
                if (counter > maxAnswer)
                {

                    LogFileManager.AddInfo($"Не дождались ответа RS в течение {maxAnswer}({counter}) сек. Разрываем соединение.", FrontEndType.ToString());

                    NewMessage?.Invoke(FrontEndType, (uint)Messages.NoAnswerReceived);
                    // A silent disconnect keeps _needReconnect so that the reconnect below can go
                    // ahead.
                    this.Disconnect(true);
                    this.Status = ConnectionStatus.Connecting;
                    // Marks the host as failed ConnectionTries times, so the reconnect moves on to
                    // the next host.
                    Interlocked.Exchange(ref _singleZoneFail, AppConfig.Connection.ConnectionTries);
                    this.ConnectViaTCP(0, false);
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("WaitServerResponseThread exception", e, "error");
            }
        }

        /// <summary>
        /// Same tick pattern as the heartbeat chain, with a fixed 60 ticks between memory checks
        /// while authorized.
        /// </summary>
        private void GCCollectThread(int counter = 0)
        {
            if (this._status == ConnectionStatus.Authorized)
            {
                if (counter >= 60)
                {
                    GCCollectThread(0);
                    try
                    {
                        this.CollectMemoryIfNeeded();
                    }
                    catch (Exception e)
                    {
                        LogFileManager.AddError("GCCollectThread exception", e, "error");
                    }
                }
                else
                {
                    RestrictionManager.Instance.Post(new RestrictionManager.Restrict(1000, () => {
                        GCCollectThread(counter + 1);
                    }));
                    return;
                }
            }
            else
            {
                RestrictionManager.Instance.Post(new RestrictionManager.Restrict(1000, () => {
                    GCCollectThread(int.MaxValue);
                }));
            }
        }

        /// <summary>
        /// Обрабатывает информационный пакет, пришедший по сети с фронт-енда.
        /// </summary>
        /// <param name="packet">Пакет для обработки.</param>
        private QueueOperationResult ApplyPacket(byte[] packet)
        {
            // Any incoming packet counts as an answer and resets the silence watchdog.
            Interlocked.Exchange(ref _serverResponseCounter, 0); 

            try
            {
                BytesReceived += packet.Length;
                // Handles only the control entity types below; all other entities are ignored here
                // and handled through NewPacket.
                Packer.UnpackEntityList<IADSerializable>(entity =>
                {
                    switch (entity.TypeID)
                    {
                        case EntityType.ClientMessage:
                            OnClientMessage((ClientMessageEntity)entity);
                            return false;
                        case EntityType.HeartbeatMsg:
                            OnResponseServer((HeartbeatEntity)entity);
                            return false;
                        case EntityType.ClientRestrictions:
                            SetRestrictions((ClientRestrictions)entity);
                            return true;
                        case EntityType.InitFinished:
                            var initFinished = (InitFinishedEntity) entity;
                            // An end of the restrictions table's load switches to restricted
                            // sending even if no JustInserted restriction row came.
                            if (initFinished.Command == EntityType.ClientRestrictions)
                            {
                                //если RS отсылает нам готовность RestrictionsTablePart - мы можем начать писать данные
                                var msg = new ClientRestrictions()
                                {
                                    Operation = Operation.JustInserted
                                };
                                SetRestrictions(msg);
                            }
                            // the end of load of the table it names (the positions wait for theirs)
                            SetInitFinished(initFinished.Command);
                            return false;
                    }
                    return false;

                }, packet, -1);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("Ошибка разбора:", e, "error");
            }
            //Передаем информационных пакетов на разорв в централизованный обработчик ConnectionManager
            //Там происходит отдельный unpack всех информационных пакетов и их последовательная обработка
            try
            {
                // The whole packet is forwarded even when parsing above failed, and Success is
                // returned either way so that the queue keeps draining.
                if (NewPacket != null)
                {
                    _packetTime = DateTime.Now;
                    NewPacket(FrontEndType, packet, _packetTime, true);
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Ошибка разбора блока данных", ex, "error");
            }
            return QueueOperationResult.Success;
        }


        // It is possible to receive a response from the server with an expired ReceiveTime.
        // This is so when HeartbeatMsg coincided with another events from the server.
        // Then we should not calculate statistics and ping.
        private void OnResponseServer(HeartbeatEntity response)
        {
            // A reply with no SendTime carries no round trip and is ignored.
            if (response.SendTime == DateTime.MinValue)
            {
                return;
            }
            TimeSpan included = TimeSpan.Zero;
            // Server hold time in ticks, subtracted only when both server stamps are set.
            if ((response.ReplyTime != 0) && (response.ReceiveTime != 0))
            {
                included = new TimeSpan(response.ReplyTime - response.ReceiveTime);
            }

            // Sent 80 ms ago with a 20 ms server hold gives a ping of 60 ms.
            double ping = (new TimeSpan(RestrictionManager.Ticks - response.SendTime.Ticks) - included).TotalMilliseconds;
            _connectionStatistic.AddStat(ping);

            if (AppConfig.Common.CollectStatistic)
            {
                DoCollectStatistics(ping);
            }

            CalculateBestPing(ping, new DateTime(response.ReplyTime));
        }

        /// <summary>
        /// A new best ping re-anchors the server clock at reply time plus ping and restarts the
        /// stopwatch.
        /// </summary>
        private void CalculateBestPing(double ping, DateTime responseTime)
        {
            lock (this._timeLocker)
            {
                if (ping < this._bestPing)
                {
                    this._bestPing = ping;
                    this._serverTimeStarted = responseTime.AddMilliseconds(ping);
                    this._elapsedServerTime.Restart();
                }
                else
                {
                    if (responseTime.Ticks > 0)
                    {
                        // With a reply time set, this branch re-anchors the clock and takes this
                        // ping as the new best.
                        if ((responseTime.AddMilliseconds(-ping) < this._serverTimeStarted) || (responseTime.AddMilliseconds(ping) > this._serverTimeStarted))
                        {
                            this._serverTimeStarted = responseTime.AddMilliseconds(ping);
                            this._elapsedServerTime.Restart();
                            this._bestPing = ping;
                            return;
                        }
                    }
                    // With no reply time, the best grows 3% per reply (50 → 51.5 → 53.045), so an
                    // old best ping slowly loses weight.
                    this._bestPing *= 1.03;
                }
            }
        }

        private ConnectionStatistic _connectionStatistic = new ConnectionStatistic();

        /// <summary>
        /// Appends to the last entry until its Time is more than a minute old, then starts a new
        /// entry.
        /// </summary>
        private void DoCollectStatistics(double ping)
        {
            if (_firstPing == false)
            {
                ConnectionStatistic stat = null;
                if (PingStatistic.Count > 0)
                {
                    stat = PingStatistic[PingStatistic.Count - 1];
                    if (stat.Time.AddMinutes(1) < DateTime.Now)
                    {
                        stat = new ConnectionStatistic();
                        PingStatistic.Add(stat);
                    }
                }
                if (stat == null)
                {
                    stat = new ConnectionStatistic();
                    PingStatistic.Add(stat);
                }
                stat.AddStat(ping);
            }
            else
            {
                _firstPing = false;
            }
        }

        /// <summary>
        /// Signalled by UpdateProtocol; AuthorizeConnection waits on it for up to 1 s.
        /// </summary>
        private readonly AutoResetEvent _protocolUpdateWait = new AutoResetEvent(false);

        /// <summary>
        /// Packets held in idle mode, in send order; the list also serves as the lock for switching
        /// the sending mode.
        /// </summary>
        private List<IADSerializable> _entitiesWaiting = new List<IADSerializable>();

        /// <summary>
        /// Посылает сообщение заголовком сервера.
        /// </summary>
        /// <param name="entity">посылаемый пакет</param>
        /// <returns></returns>
        public bool SendPacketToFrontEnd(IADSerializable entity, PacketFlags packetFlags = PacketFlags.Nothing)
        {
            // The packetFlags argument does not take part in the send; the result is false when no
            // mode is set.
            return _sendingProc?.Invoke(entity)??false;
        }

        /// <summary>
        /// Посылает список сообщений сервера сообщением на сервер.
        /// </summary>
        /// <param name="list">Отсылаемый список</param>
        public void SendPacketToFrontEnd(List<IADSerializable> list)
        {
            // The results are dropped, so callers cannot tell which entities were held or refused.
            for (int i = 0; i < list.Count; i++)
            {
                SendPacketToFrontEnd(list[i]);
            }
        }

        /// <summary>
        /// Each element is treated as ClientRestrictions.
        /// </summary>
        public void SetRestrictions(IEnumerable<IADSerializable> list)
        {
            foreach (var val in list)
            {
                this.SetRestrictions(val as ClientRestrictions);
            }
        }

        public void SetRestrictions(ClientRestrictions restrictions)
        {
            if (restrictions.Operation == Operation.JustInserted)
            {
                lock (this._entitiesWaiting)
                {
                    // The mode is swapped before the flush, so the held packets go through
                    // RestrictedSending instead of being held again. The lock keeps IdleSending
                    // from adding packets meanwhile.
                    this._sendingProc = RestrictedSending;
                    SendPacketToFrontEnd(_entitiesWaiting);
                    _entitiesWaiting.Clear();
                    this.RestrictionsSet?.Invoke(this.FrontEndType);
                }
            }
            if (restrictions.CommandType == EntityType.HeartbeatMsg)
            {
                // Twice the allowed interval per heartbeat: msDt 30000 with CountMaxDt 2 gives
                // 30000 ms, which is 30 ticks.
                SendResponseDelay = (int)(2L * restrictions.msDt / restrictions.CountMaxDt);
            }
            LogFileManager.AddInfo(FrontEndType + Environment.NewLine + restrictions.ToString(), "Restriction");
            CommandDelay command;
            var @new = false;
            // The first restriction for a type creates a CommandDelay bound to this link; later
            // ones only replace its Restrictions.
            if (!Restrictions.TryGetValue(restrictions.CommandType, out command))
            {
                command = CommandDelay.Get(restrictions, this);
                Restrictions[restrictions.CommandType] = command;
                @new = true;
            }                
            if (!@new)
            {
                command.Restrictions = restrictions;
            }
            // Lets the chart history code resume once the DataFlow link knows its history bar
            // limit.
            if ((this.FrontEndType == FrontEndType.DataFlow) && (restrictions.CommandType == EntityType.HistoryBar))
            {
                ChartHistoryManager.Instance.RestrictionSet();
            }
        }

        /// <summary>
        /// Если сервер нструктирует нас, что мы нарушили какой нить лимит или требует тайм-аут.
        /// </summary>
        public void RestrictionsOverflow(EntityType type, long timeToWait)
        {
            CommandDelay command;
            if (this.Restrictions.TryGetValue(type, out command))
            {
                // timeToWait is in 100 ns ticks: 50,000,000 ticks give 5000 ms. Types without a
                // restriction are ignored.
                var msToWait = (int)new TimeSpan(timeToWait).TotalMilliseconds;
                command.SetTimeout(msToWait);
                LogFileManager.AddInfo($"Задерживаем поток {type} на {msToWait:n0}мс", "send");
            }
        }

        /// <summary>
        /// Посылает пакет информации, адресованный фронт-енду этого сокета.
        /// </summary>
        /// <param name="packet">Байты пакета, адресованного фронт-енду этого сокета.</param>
        /// <param name="entity">Тип передаваемого сообщения.</param>
        private bool SendPacketToFrontEnd(byte[] packet, EntityBase entity = null)
        {
            // The HTTP path gives up once failures reach the host count, going Idle with false.
            if (this._useHttp)
            {
                var tries = Interlocked.Read(ref _failedTries);
                if (tries >= _hosts.Count)
                {
                    this.Status = ConnectionStatus.Idle;
                    return false;
                }
                //Http
                var url = GetHttpConnectionString();
                try
                {
                    String login = null;
                    long conversationID = 0;
                    if (UserCredentials == null)
                    {
                        Packer.UnpackEntityList<PassportAuthenticationRequestEntity>(
                            (o) => {
                                return false;
                            }, packet,-1);
                    }
                    else
                    {
                        login = UserCredentials.Login;
                    }

                    // Sends with a conversation id of 0 and the login, or a null login when there
                    // are no credentials.
                    this._httpLogic.SendHTTPEntityPacketToFrontEnd(login, conversationID, url, packet, entity);
                }
                catch (Exception e)
                {
                    // A failed send is reported, followed by a silent disconnect, Connecting and a
                    // failure count. True is still returned once the send was attempted.
                    LogFileManager.AddError("Failed to send http packet to " + url, e, "error");
                    if (this.SocketConnectionFailed != null)
                    {
                        this.SocketConnectionFailed(this.FrontEndType, url, e.Message);
                    }
                    this.Disconnect(true);
                    this.Status = ConnectionStatus.Connecting;
                    Interlocked.Increment(ref _failedTries);
                }
                return true;
            }
            //Tcp

            BytesSent += _tcpLogic.SendEntityPacketToFrontEnd(packet);
            return BytesSent > 0;
        }

        private string GetHttpConnectionString()
        {
            // Scheme from _useSsl, then host and HTTP port. GetConnectionHost may rotate the host
            // here.
            var currServer = GetConnectionHost();
            string s;
            if (_useSsl)
            {
                s = "https://";
            }
            else
            {
                s = "http://";
            }
            return $"{s}{currServer.Host}:{currServer.HttpPort}";
        }

        private ConnectionInfoEntity GetConnectionHost()
        {
            // Keeps the host while its consecutive failures are below ConnectionTries. After that
            // it resets the count and moves on: with 3 hosts, index 2 wraps to 0.
            if (Interlocked.Read(ref _singleZoneFail) < AppConfig.Connection.ConnectionTries)
            {
                return this._hosts[this._currentHostNum];
            }
            Interlocked.Exchange(ref _singleZoneFail, 0);
            this._currentHostNum = (this._currentHostNum + 1) % this._hosts.Count;
            return this._hosts[this._currentHostNum];
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Releases only the TCP client.
            this._tcpLogic.Dispose();
        }

        private void OnUserCredentials(UserCredentialsEntity userCredentials)
        {
            // Level1 only. A non-Ok result disconnects non-silently, which also stops reconnects.
            if (userCredentials.MessageId != Messages.Ok)
            {
                LogFileManager.AddInfo($"Отключаемся: ошибка в userCredentials: {userCredentials.MessageId}",
                    this.FrontEndType.ToString());
                this.Disconnect(false);
                return;
            }

            this.UserCredentials = userCredentials;
            AuthorizeConnection();
            Interlocked.Exchange(ref _failedTries, 0);
            Interlocked.Exchange(ref _singleZoneFail, 0);
            // Signs in with the new keys and sets Authorized directly, which starts the dictionary
            // requests without waiting for the server's confirmation.
            this.Status = ConnectionStatus.Authorized;
        }

        /// <summary>
        /// The four bytes of an IPv4 address, in the order GetAddressBytes returns them.
        /// </summary>
        public struct In_Addr
        {
            public byte s_b1;
            public byte s_b2;
            public byte s_b3;
            public byte s_b4;
        }

        /// <summary>
        /// Matches the Winsock sockaddr_in layout: family, port, address, then eight zero bytes,
        /// for 16 bytes in all.
        /// </summary>
        public struct SockAddr_In
        {
            public short sin_family;
            public ushort sin_port;
            public In_Addr sin_addr;
            public byte sin_zero1;
            public byte sin_zero2;
            public byte sin_zero3;
            public byte sin_zero4;
            public byte sin_zero5;
            public byte sin_zero6;
            public byte sin_zero7;
            public byte sin_zero8;
        }
    }
}
