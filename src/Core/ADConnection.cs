/*
 * Manages the client's sign-in to the web server and its later connections to the trade, info and
 * archive servers, as one process-wide singleton. A login call, by password or by token, starts a
 * background thread that builds a request describing this machine and passes it to
 * ConnectionManager. ConnectionManager answers through events: a credentials event fills a
 * per-server host pool and opens those connections, and status events fold every connection's
 * state into one logical status. Each sign-in also schedules a reconnect for the next early
 * morning, which disconnects, waits and signs in again, so the reconnects repeat daily. The last
 * credentials are kept so the parameterless reconnect can repeat them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Data.Common;
using System.Data.SqlClient;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;
using static Core.DataStorageShared;
using GUI;
using Core.Classes;
using Microsoft.VisualBasic.Devices;
using Core.Services;

namespace Core
{
    /// <summary>
    /// Общий класс установки подключения клиентских программ к серверным частям ADConnection.
    /// </summary>
    public class ADConnection
    {
        /// <summary>
        /// Holds the password credentials as one object so they can be passed through the thread's
        /// single start argument and reused by the parameterless reconnect.
        /// </summary>
        private struct LoginStruct
        {
            public string Login;
            public string Password;
        }

        private static readonly ADConnection _instance = new ADConnection();

        private const string AUTH_AND_OPER_INIT_SERVER = "AuthAndOperInitServer";

        private string _tokenCode;
        private LoginStruct _loginStruct;

        /// <summary>
        /// Chooses what the parameterless reconnect repeats: true replays the stored Wa token,
        /// false replays the stored login and password.
        /// </summary>
        bool isToken = false;

        readonly object _locker = new object();
        /// <summary>
        /// Replaced by each Disconnect call; the copy captured there is the one its teardown thread
        /// signals.
        /// </summary>
        AutoResetEvent _disconnectEvent = new AutoResetEvent(false);

        /// <summary>
        /// The thread of the sign-in in progress; each new login or disconnect aborts it before
        /// starting its own work.
        /// </summary>
        Thread _connectionThread = null;

        /// <summary>
        /// Random start offset chosen for the web host list; the same offset rotates the other
        /// servers' host lists when they are connected.
        /// </summary>
        private int _startNum;

        /// <summary>
        /// Hosts to connect to for each server kind, rebuilt on every successful sign-in; only
        /// kinds whose remapping flag is on get an entry.
        /// </summary>
        private readonly ConcurrentDictionaryEx<FrontEndType, List<ConnectionInfoEntity>> _connectionPool = new ConcurrentDictionaryEx<FrontEndType, List<ConnectionInfoEntity>>();
        /// <summary>
        /// Copy of the pool's keys, also used as the lock object; CheckConnection waits until every
        /// kind listed here exists in ConnectionManager.
        /// </summary>
        private readonly List<FrontEndType> _connectionPoolList = new List<FrontEndType>();

        /// <summary>
        /// Подписка на событие изменения состояния подключения
        /// </summary>
        public event ConnectionChangedHandler ConnectionChanging;

        public event ConnectionStatusChangedEvent OnFrontEndConnectionStatusChanged;
        private DateTime _lastLoginTime;

        /// <summary>
        /// Получение экземпляра ADConnection.
        /// </summary>
        public static ADConnection Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private because the class is reached only through Instance; the handlers are attached
        /// once, when the singleton is created.
        /// </summary>
        private ADConnection()
        {
            ConnectionManager.Instance.OnClientMessage += OnClientMessage;
            ConnectionManager.Instance.SocketConnectionFailed += OnSocketConnectionFailed;
            ConnectionManager.Instance.OnUserCredentials += OnUserCredentials;
            ConnectionManager.Instance.SocketConnectionLost += OnSocketDisconnected;
            ConnectionManager.Instance.ConnectionStatusChanged += OnConnectionStatusChanged;
            ConnectionManager.Instance.NewMessage += OnNewMessage;
        }

        private CancellationTokenSource _reconnectCancellationTokenSource;
        private LogicConnectionStatus _status = LogicConnectionStatus.LoggedOff;

        /// <summary>
        /// Получение/установка состояния подключения
        /// </summary>
        public LogicConnectionStatus Status
        {
            get { return _status; }
            // Subscribers are called before the new value is stored, so a handler that reads
            // Status still sees the old state. A handler exception is logged and the value is
            // stored anyway; setting the current value again does nothing.
            private set
            {
                lock (_locker)
                {
                    if (_status != value)
                    {
                        try
                        {
                            if (ConnectionChanging != null)
                                ConnectionChanging(value);
                        }
                        catch (Exception ex)
                        {
                            LogFileManager.AddError("Connection.SetStatus", ex, "error");
                        }
                        _status = value;
                    }
                }
            }
        }

        /// <summary>
        /// Подключение к серверной части
        /// </summary>
        public void ConnectToFrontEnd(FrontEndType cfe, List<ConnectionInfoEntity> hosts)
        {
            // Delegates straight to ConnectionManager, choosing HTTP or TCP from the
            // configuration.
            ConnectionManager.Instance.ConnectToFrontEnd(cfe, hosts, AppConfig.Connection.UseHttp);
        }

        /// <summary>
        /// Отключение от серверных частей
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Each Disconnect waits on a fresh event: one that timed out below is still
                // signalled later by its own teardown.
                _disconnectEvent = new AutoResetEvent(false);
                // Kept in a local so the teardown thread signals this call's event even if another
                // Disconnect replaces the field meanwhile.
                var disconnectEvent = _disconnectEvent;

                _connectionThread?.Abort();

                // Teardown runs on its own thread so the caller waits at most 5 seconds; the
                // finally block signals the event even if disconnecting throws.
                CoreHelper.GetThread(() =>
                                         {
                                             try
                                             {
                                                 ConnectionManager.Instance.Disconnect();
                                                 ConnectionManager.Instance.ClearTokens();
                                                 Status = LogicConnectionStatus.LoggedOff;
                                             }
                                             finally
                                             {
                                                 disconnectEvent.Set();
                                             }
                                         }, true, "Disconnect_" + Guid.NewGuid().ToString()).Start();

                // The event is closed only when it was signalled; after a timeout it stays open
                // because the teardown thread will still call Set on it.
                if (disconnectEvent.WaitOne(5000))
                    disconnectEvent.Close();
            }
            catch (Exception e)
            {
                LogFileManager.AddError("Disconnect", e, "error");
            }
        }

        /// <summary>
        /// Подключение со стандартизированным именем и паролем
        /// </summary>
        /// <param name="login">Имя пользователя</param>
        /// <param name="password">Пароль</param>
        public void Login(string login, string password)
        {
            DesignModeHelper.ApplyDesignMode(false);

            LogFileManager.AddInfo("-Запущено подключение по логину и паролю-", AUTH_AND_OPER_INIT_SERVER);

            _connectionThread?.Abort();

            // The thread runs with a single-threaded apartment; LoginThread reads screen sizes
            // through Windows Forms.
            _connectionThread = CoreHelper.GetThreadWithParameters(LoginThread, true,"LoginThread_" + Guid.NewGuid().ToString());
            _connectionThread.SetApartmentState(ApartmentState.STA);

            // Stored in the field before the thread starts so the parameterless reconnect can
            // repeat the same credentials.
            _loginStruct = new LoginStruct { Login = login, Password = password };
            isToken = false;
            _connectionThread.Start(_loginStruct);
            
            _lastLoginTime = DateTime.Now;
          
            // The reconnect time is taken as tomorrow's date in the Russian Standard Time zone, at
            // 03:05 plus a random 0 to 1,200,000 ms (up to 20 minutes). For example, at 14:00 on
            // day D in that zone with a draw of 600,000, the target is 03:15 on day D+1, which is
            // then converted to local time.
            DateTime timeInitial = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time"));
            DateTime nextReconnBase = timeInitial.AddDays(1);
            int minMsInNextHour = new Random().Next(0, 1200000);
            DateTime nextReconnTZ = nextReconnBase.Date.AddHours(3).AddMinutes(5).AddMilliseconds(minMsInNextHour);
            DateTime nextReconn = TimeZoneInfo.ConvertTime(nextReconnTZ, TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time"), TimeZoneInfo.Local);
            LogFileManager.AddInfo($"Переподключение запланировано на {nextReconn}", AUTH_AND_OPER_INIT_SERVER);
            // Cancelling the earlier token keeps only one pending reconnect per password login;
            // the reconnect calls Login again, which schedules the following day's run.
            _reconnectCancellationTokenSource?.Cancel();
            _reconnectCancellationTokenSource = new CancellationTokenSource();
            var time = TimeSpan.FromTicks((nextReconn - DateTime.Now).Ticks);
            CoreHelper.ScheduleTask(time, async () =>
            {
                LogFileManager.AddInfo($"Статус подключения {Status}", AUTH_AND_OPER_INIT_SERVER);
                // A user who has logged off by the time the reconnect fires is not signed back in.
                if (Status == LogicConnectionStatus.LoggedOff)
                    return;

                await ReconnectAllFrontEnds(login, password);
            }, _reconnectCancellationTokenSource.Token);
        }


        /// <summary>
        /// Signs in with a passport token. With reconnect true it also schedules the next-morning
        /// reconnect; with false it leaves any earlier scheduled reconnect untouched.
        /// </summary>
        public void LoginToken(string token, PassportTokenType tokenType = PassportTokenType.Wa, bool reconnect = true)
        {
            DesignModeHelper.ApplyDesignMode(false);

            LogFileManager.AddInfo("-Запущено подключение через паспорт-", AUTH_AND_OPER_INIT_SERVER);
            LogFileManager.AddInfo($"Тип токена {tokenType}", AUTH_AND_OPER_INIT_SERVER);

            _connectionThread?.Abort();
            _connectionThread = CoreHelper.GetThreadWithParameters(LoginTokenThread, true, "LoginThread_" + Guid.NewGuid().ToString());
            _connectionThread.SetApartmentState(ApartmentState.STA);

            var tokenObject = new PassportToken(token, tokenType);
            // Only a Wa sign-in is kept for the parameterless reconnect, which signs in again as Wa;
            // the Ti and Ri logins continue the session they came from.
            if (tokenType == PassportTokenType.Wa)
            {
                isToken = true;
                _tokenCode = token;
            }
            _connectionThread.Start(tokenObject);

            _lastLoginTime = DateTime.Now;

            // Same next-day 03:05 plus up to 20 minutes calculation as in Login.
            if (reconnect)
            {
                DateTime timeInitial = TimeZoneInfo.ConvertTime(DateTime.UtcNow,
                    TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time"));
                DateTime nextReconnBase = timeInitial.AddDays(1);
                int minMsInNextHour = new Random().Next(0, 1200000);
                DateTime nextReconnTZ = nextReconnBase.Date.AddHours(3).AddMinutes(5).AddMilliseconds(minMsInNextHour);
                DateTime nextReconn = TimeZoneInfo.ConvertTime(nextReconnTZ, TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time"), TimeZoneInfo.Local);
                LogFileManager.AddInfo($"Переподключение запланировано на {nextReconn}", AUTH_AND_OPER_INIT_SERVER);
                _reconnectCancellationTokenSource?.Cancel();
                _reconnectCancellationTokenSource = new CancellationTokenSource();

                var time = TimeSpan.FromTicks((nextReconn - DateTime.Now).Ticks);
                CoreHelper.ScheduleTask(time, async () =>
                {
                    LogFileManager.AddInfo($"Статус подключения {Status}", AUTH_AND_OPER_INIT_SERVER);
                    if (Status == LogicConnectionStatus.LoggedOff)
                        return;

                    // The reconnect uses the access token current at the time it fires, not the
                    // token passed in. It signs in as Ti with reconnect left on, so each run
                    // schedules the next day's.
                    var accessToken = ConnectionManager.Instance.AccessToken;
                    if (accessToken != null)
                        await ReconnectAllFrontEnds(accessToken, PassportTokenType.Ti);
                }, _reconnectCancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Body of the token login thread. It picks a starting web server, describes the client and
        /// device in a request, and hands the request to ConnectionManager; the outcome comes back
        /// through OnUserCredentials.
        /// </summary>
        private void LoginTokenThread(object obj)
        {
            var passportToken = (PassportToken)obj;

            Status = LogicConnectionStatus.ConnectingToWeb;

            var webServers = new List<ConnectionIP>();

            // Without a web host list the user gets a NotInited message and nothing is sent;
            // Status stays ConnectingToWeb.
            if (!ConnectionInfo.Instance.ConnectionIPs.TryGetValue(FrontEndType.Web, out webServers))
            {
                var errMess = new ClientMessageEntity(Messages.NotInited, new object[] { });
                Notifications.Instance.AddMessage(errMess);
                return;
            }

            // A random start spreads clients across web servers. For example, with hosts [A, B, C]
            // and a draw of 1, the list becomes [B, C, A] and B is named in the notification.
            _startNum = new Random().Next(webServers.Count);
            MoveFirstElemets(webServers, _startNum);
            
            if (webServers.Count > 0)
            {
                var message = new ClientMessageEntity(Messages.InitSessionEstablishment, new object[] { webServers[0] },
                    ClientMessageFlags.Info);
                Notifications.Instance.AddMessage(message);
            }

            var request = new PassportAuthenticationRequestEntity
            {
                ClientIp = "unknown",
                Token = passportToken.Value,
                TokenType = passportToken.Type,
                ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                DeveloperCode = "0_DEVELOPER-CODE-PLACEHOLDER",
                ProtocolVersion = ConnectionManager.Instance.GetProtocolVersion(),
                OsVersion = Environment.OSVersion.Version.ToString(),
                OsType = OsType.Windows,
                CryptoType = CryptoType.Standard,
                RamSize = (int)(new ComputerInfo().TotalPhysicalMemory / 1048576),
                ScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                ScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height,
                CpuCoreNumber = Environment.ProcessorCount,
                CpuType = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"),
                ClientType = ClientType.ElteRex,
                LocalTime = DateTime.Now,
                HomeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                FilesDir = ApplicationPaths.ElteRexDataFolder,
                UserName = Environment.UserName,
                DeviceModel = ComputerInfoStorage.DeviceModel,
            };

            // Only the major and minor parts of the OS version are sent, so "10.0.19045.0" becomes
            // "10.0"; a value without dots is kept as is.
            var ver = request.OsVersion.Split(new[] { '.' });
            if (ver.Count() > 1)
                request.OsVersion = String.Join(".", ver.Take(2));
            request.CpuFrequency = ComputerInfoStorage.CpuFrequency;

            ConnectionManager.WriteLog = AppConfig.Connection.WriteLog;
            ConnectionManager.Instance.Authorize(webServers, request, AppConfig.Connection.UseHttp);
        }

        /// <summary>
        /// Body of the password login thread. It has the same steps as LoginTokenThread, but first
        /// handles a change of user, and its request carries the login and password instead of a
        /// token.
        /// </summary>
        private void LoginThread(object obj)
        {
            var loginStruct = (LoginStruct)obj;

            // Switching to a different user clears the sub-account, section and sale-market caches
            // and tells OrdersManager, so data from the earlier account is not reused.
            if (AppConfig.Connection.UserName != loginStruct.Login)
            {
                ClientGTSubAccount.Clear();
                SubAccountRazdels.Values.Clear();
                TableParamsDictionary[EntityType.ClientSaleMarket].Clear();

                OrdersManager.Instance.LoginChanged();
            }

            AppConfig.Connection.UserName = loginStruct.Login;

            Status = LogicConnectionStatus.ConnectingToWeb;

            List<ConnectionIP> webServers;
            if (!ConnectionInfo.Instance.ConnectionIPs.TryGetValue(FrontEndType.Web, out webServers))
            {
                var errMess = new ClientMessageEntity(Messages.NotInited, new object[] { });
                Notifications.Instance.AddMessage(errMess);
                return;
            }

            var rnd = new Random();
            _startNum = rnd.Next(webServers.Count);
            MoveFirstElemets(webServers, _startNum);

            if (webServers.Count > 0)
            {
                var message = new ClientMessageEntity(Messages.InitSessionEstablishment, new object[] { webServers[0] },
                                                      ClientMessageFlags.Info);
                Notifications.Instance.AddMessage(message);
            }

            var request = new AuthenticationRequestEntity
                              {
                                  ClientIp = "unknown",
                                  Login = loginStruct.Login,
                                  Password = loginStruct.Password,
                                  ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                  DeveloperCode = "0_DEVELOPER-CODE-PLACEHOLDER",
                                  ProtocolVersion = ConnectionManager.Instance.GetProtocolVersion(),
                                  OsVersion = Environment.OSVersion.Version.ToString(),
                                  OsType = OsType.Windows,
                                  CryptoType = CryptoType.Standard,
                                  RamSize = (int)(new ComputerInfo().TotalPhysicalMemory / 1048576),
                                  ScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                                  ScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height,
                                  CpuCoreNumber = Environment.ProcessorCount,
                                  CpuType = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"),
                                  ClientType = ClientType.ElteRex,
                                  LocalTime = DateTime.Now,
                                  HomeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                                  FilesDir = ApplicationPaths.ElteRexDataFolder,
                                  UserName = Environment.UserName,
                                  DeviceModel = ComputerInfoStorage.DeviceModel,
                              };

            var ver = request.OsVersion.Split(new[] { '.' });
            if (ver.Count() > 1)
                request.OsVersion = String.Join(".", ver.Take(2));
            request.CpuFrequency = ComputerInfoStorage.CpuFrequency;

            ConnectionManager.WriteLog = AppConfig.Connection.WriteLog;
            ConnectionManager.Instance.Authorize(webServers, request, AppConfig.Connection.UseHttp);
        }

        /// <summary>
        /// Reconnect with the last stored sign-in. It waits 10 seconds after disconnecting, then
        /// repeats either the Wa token, without scheduling a new reconnect, or the password login.
        /// </summary>
        public async Task ReconnectAllFrontEnds()
        {
            ConnectionManager.Instance.Disconnect();
            await Task.Delay(10000);
            if (isToken)
                LoginToken(_tokenCode, PassportTokenType.Wa, false);
            else
                Login(_loginStruct.Login, _loginStruct.Password);
        }

        /// <summary>
        /// Reconnect used by the daily schedule for password logins. It sets DenyUnload,
        /// disconnects, waits 15 seconds and calls Login, which schedules the next run.
        /// </summary>
        public async Task ReconnectAllFrontEnds(string login, string password)
        {
            Sign.Instance.DenyUnload = true;
            ConnectionManager.Instance.Disconnect();
            await Task.Delay(15000);
            Login(login, password);
        }
        
        /// <summary>
        /// Token counterpart of the reconnect above. It calls LoginToken with reconnect left on, so
        /// the daily chain goes on.
        /// </summary>
        private async Task ReconnectAllFrontEnds(string token, PassportTokenType tokenType)
        {
            Sign.Instance.DenyUnload = true;
            ConnectionManager.Instance.Disconnect();
            await Task.Delay(15000);
            LoginToken(token, tokenType);
        }

        /// <summary>
        /// Rotates the list left num times, in place. Because it works on the list stored in
        /// ConnectionInfo, later reads see the new order. For example, [A, B, C, D] with num 2
        /// becomes [C, D, A, B]; a num larger than the count wraps around, and null or empty lists
        /// are left alone.
        /// </summary>
        private static void MoveFirstElemets(IList<ConnectionIP> list, int num)
        {
            if (list == null || list.Count == 0) return;
            for (int i = 0; i < num; i++)
            {
                var val = list[0];
                list.RemoveAt(0);
                list.Add(val);
            }
        }

        /// <summary>
        /// Folds the state of every ConnectionManager front end, the web one included, into the
        /// logical Status. It holds the pool-list lock so the list is not changed mid-check.
        /// </summary>
        private void CheckConnection()
        {
            lock (_connectionPoolList)
            {
                // Waits until every server kind from the last sign-in has a connection object;
                // before then the status is left as it is.
                if (_connectionPoolList.Any(elem => !ConnectionManager.Instance.FrontEnds.ContainsKey(elem)))
                    return;

                var connected = false;
                var halfConnected = false;
                foreach (var frontEndConnection in ConnectionManager.Instance.FrontEnds)
                {
                    // Any state other than Connected (or Authorized), NotConnected or Idle (given
                    // up) means a connection is still in progress, so the status is left unchanged.
                    var status = frontEndConnection.Value.Status;
                    if (status == ConnectionStatus.Connected || status == ConnectionStatus.Authorized)
                        connected = true;
                    else if (status == ConnectionStatus.NotConnected || status == ConnectionStatus.Idle)
                        halfConnected = true;
                    else
                        return;
                }

                // The status is worked out only when something subscribes to ConnectionChanging.
                // For example, Web Connected and Trade Idle gives HalfConnected, all connected
                // gives Connected, and none connected gives LoggedOff.
                if (ConnectionChanging != null)
                {
                    if (connected && halfConnected)
                        Status = LogicConnectionStatus.HalfConnected;
                    else if (connected)
                        Status = LogicConnectionStatus.Connected;
                    else
                        Status = LogicConnectionStatus.LoggedOff;
                }
            }
        }

        /// <summary>
        /// Server-pushed messages arrive as raw ids, which are cast to Messages and marked
        /// Attention and Key before the same routing as other client messages.
        /// </summary>
        private void OnNewMessage(FrontEndType type, uint msgId, object[] msgParams)
        {
            OnClientMessage(type,
                            new ClientMessageEntity((Messages)msgId,
                                                    msgParams,
                                                    ClientMessageFlags.Attention | ClientMessageFlags.Key));
        }

        /// <summary>
        /// Handles a state change of one connection: it ends a failed web sign-in, forwards the
        /// change to subscribers, and then updates the overall status.
        /// </summary>
        private void OnConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            // A web connection that drops while the sign-in is still at the web stage means the
            // sign-in failed, so the logical state goes back to LoggedOff.
            if (type == FrontEndType.Web && status == ConnectionStatus.NotConnected
                && Status == LogicConnectionStatus.ConnectingToWeb)
            {
                Status = LogicConnectionStatus.LoggedOff;
            }

            if (OnFrontEndConnectionStatusChanged != null)
                OnFrontEndConnectionStatusChanged(type, status);

            CheckConnection();
        }

        /// <summary>
        /// A lost socket moves the logical state back to connecting to the client front servers and
        /// reports a technological break with the given reason.
        /// </summary>
        private void OnSocketDisconnected(FrontEndType type, string reason)
        {
            Status = LogicConnectionStatus.ConnectingToClientFrontServers;
            OnClientMessage(type,
                            new ClientMessageEntity(Messages.TechnologicalBreaks,
                                                    new object[] { reason }));
        }

        /// <summary>
        /// Reports the failed connection string and reason as an attention message for that server
        /// kind.
        /// </summary>
        private void OnSocketConnectionFailed(FrontEndType type, string connectionString, string reason)
        {
            OnClientMessage(type, new ClientMessageEntity(Messages.ConnectionFailed, new object[] { connectionString, reason },
                                                          ClientMessageFlags.Attention | ClientMessageFlags.Key));
        }


        /// <summary>
        /// Reacts to the web server's answer to a sign-in. On failure it reports the error and, for
        /// an expired access token, retries with the refresh token. On success it builds the host
        /// pool and starts the connections to the other servers.
        /// </summary>
        private void OnUserCredentials(UserCredentialsEntity userCredentials)
        {
            if (userCredentials.MessageId != Messages.Ok)
            {
                /*Нет соединения с сервером*/
                Status = LogicConnectionStatus.LoggedOff;

                var message = new ClientMessageEntity(userCredentials.MessageId, new object[] { }, ClientMessageFlags.Show | ClientMessageFlags.Error);
                Notifications.Instance.AddMessage(message);
                TorlafenMetricaService.Instance.TrackError(message);

                if (userCredentials.MessageId == Messages.AccessTokenExpired)
                {
                    LogFileManager.AddInfo("Authentication failed, access token expired", AUTH_AND_OPER_INIT_SERVER);

                    if (ConnectionManager.Instance.RefreshToken == null)
                    {
                        LogFileManager.AddInfo("No refresh token found", AUTH_AND_OPER_INIT_SERVER);
                        return;
                    }

                    LogFileManager.AddInfo("Attempting connection with refresh token", AUTH_AND_OPER_INIT_SERVER);
                    var time = TimeSpan.FromSeconds(30);
                    // The lambda reads RefreshToken again when it runs 30 seconds later. The Ri
                    // sign-in passes reconnect false, so it schedules no daily reconnect of its
                    // own.
                    Action action = () => LoginToken(ConnectionManager.Instance.RefreshToken, tokenType: PassportTokenType.Ri, reconnect: false);
                    CoreHelper.ScheduleTask(time, action);
                }
            }
            else
            {
                /*Соединение...*/
                var mess = new ClientMessageEntity(Messages.Connecting, new object[] { }, ClientMessageFlags.Info);
                Notifications.Instance.AddMessage(mess);
                // The admin questions go with every sign-in (the trading connection that once asked them
                // is made after this event, so it missed the first one).
                if (ApplicationInfo.IsInternal)
                {
                    ApplicationInfo.AskForAdminSession();
                    ApplicationInfo.AskForMarginCallRights();
                }

                // The pool is rebuilt from the current configuration flags on every successful
                // sign-in; kinds whose flag is off get no entry and are not connected.
                _connectionPool.Clear();

                if (AppConfig.Connection.PortRemappingTradeServer)
                    _connectionPool[FrontEndType.Trade] = new List<ConnectionInfoEntity>();

                if (AppConfig.Connection.PortRemappingInfoServer)
                    _connectionPool[FrontEndType.Info] = new List<ConnectionInfoEntity>();

                if (AppConfig.Connection.PortRemappingArchServer)
                    _connectionPool[FrontEndType.Arch] = new List<ConnectionInfoEntity>();
                
                foreach (var pair in _connectionPool)
                {
                    var portCondition = pair.Key;

                    // Without real-time data the Info connection takes its hosts from the
                    // InfoDelayed list, but it stays stored and connected under the Info key.
                    if (portCondition == FrontEndType.Info && !AppConfig.Connection.IsRealTime)
                        portCondition = FrontEndType.InfoDelayed;

                    List<ConnectionIP> hosts;
                    if (ConnectionInfo.Instance.ConnectionIPs.TryGetValue(portCondition, out hosts))
                    {
                        // Rotates by the same offset used for the web servers, so a client that
                        // started at the second web host also starts at the second host here.
                        MoveFirstElemets(hosts, _startNum);

                        foreach (var host in hosts)
                        {
                            // Internal builds use the port converted from the host entry when it
                            // is nonzero; otherwise, or in other builds, the configured default
                            // TCP and HTTP ports are used.
                            var connInfo = new ConnectionInfoEntity
                                               {
                                                   Host = (string)host,
                                                   TcpPort = ApplicationInfo.IsInternal && (int)host != 0
                                                                 ? (int)host
                                                                 : AppConfig.Connection.DefaultTcpPort,
                                                   HttpPort = ApplicationInfo.IsInternal && (int)host != 0
                                                                  ? (int)host
                                                                  : AppConfig.Connection.DefaultHttpPort,
                               };
                            pair.Value.Add(connInfo);
                        }
                    }
                    else
                    {
                        var errMess = new ClientMessageEntity(Messages.NotInited, new object[] { });
                        Notifications.Instance.AddMessage(errMess);
                        // A server kind with no host list stops the whole step: no status change
                        // is made and no connection is opened.
                        return;
                    }
                }

                Status = LogicConnectionStatus.ConnectingToClientFrontServers;

                foreach (var pair in _connectionPool)
                {
                    // Connection objects already known to ConnectionManager are reused; a
                    // NotConnected one is moved to AuthorizedOnWeb, and a missing one is created
                    // instead.
                    var connection = ConnectionManager.Instance.FrontEnds[pair.Key];

                    if (connection != null)
                    {
                        if (connection.Status == ConnectionStatus.NotConnected)
                            connection.Status = ConnectionStatus.AuthorizedOnWeb;
                    }
                    else
                    {
                        ConnectionManager.Instance.InitNewConnection(pair.Key);
                    }
                }

                // The key list is published before connecting, so status events raised while
                // connecting already find every expected kind in CheckConnection.
                lock (_connectionPoolList)
                {
                    _connectionPoolList.Clear();
                    foreach (var pair in _connectionPool)
                        _connectionPoolList.Add(pair.Key);
                }

                foreach (var pair in _connectionPool)
                {
                    ConnectToFrontEnd(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Wraps a message from one server kind in that kind's own message id so the notification
        /// shows where it came from. Messages from kinds other than Web, Trade, Info and Arch are
        /// dropped.
        /// </summary>
        private void OnClientMessage(FrontEndType cfe, ClientMessageEntity mess)
        {
            uint oMessage;
            switch (cfe)
            {
                case FrontEndType.Web:
                    oMessage = (uint)Messages.WebMessage;
                    break;
                case FrontEndType.Trade:
                    oMessage = (uint)Messages.TradeMessage;
                    break;
                case FrontEndType.Info:
                    oMessage = (uint)Messages.InfoMessage;
                    break;
                case FrontEndType.Arch:
                    oMessage = (uint)Messages.ArchMessage;
                    break;
                default:
                    return;
            }

            switch (mess.MessageId)
            {
                case Messages.SubsBusinessRestriction:
                    // Objects[0] names what was restricted, and Objects[1] is an integer list of
                    // the affected instruments; only its count is shown.
                    var message = string.Format("Нарушено бизнес-ограничение по получению {0}. Затронуто инструментов: {1}.", mess.Objects[0], ((IList<int>)mess.Objects[1]).Count);
                    LogFileManager.AddInfo(message, "Subscriptions");
                    Notifications.Instance.ShowMessage(DateTime.Now, message, true, ClientMessageFlags.Warning);
                    break;
                case Messages.DocumentsTableChanged:
                // Changes to the documents table and the summary order are not shown as
                // notifications here.
                case Messages.SummaryOrderChanged:
                    break;
                default:
                    // The original message becomes the only parameter of the wrapper and keeps its
                    // own flags.
                    Notifications.Instance.AddMessage(new ClientMessageEntity((Messages)oMessage, new object[] { mess },
                                                                        mess.ClientMessageFlags));
                    break;
            }
        }
    }
}
