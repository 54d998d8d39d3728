using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// Owns the connections to the front ends (web authorization, trade, info, archive). It
    /// authorizes on the web front end with a passport token, connects the other front ends with
    /// the credentials the web front end answers, sends packets, and unpacks every packet that
    /// arrives, raising the event that matches each kind of entity in it.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        private static readonly ConnectionManager _instance = new ConnectionManager();
        private readonly object _authLocker = new object();
        private EntityBase _authRequest;

        public static ConnectionManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Whether the socket layer writes its traffic log.
        /// </summary>
        public static bool WriteLog
        {
            get { return TCPSocketClient.WriteLog; }
            set { TCPSocketClient.WriteLog = value; }
        }

        public ConcurrentDictionaryEx<FrontEndType, FrontEndConnection> FrontEnds { get; } = new ConcurrentDictionaryEx<FrontEndType, FrontEndConnection>();

        public FrontEndConnection this[FrontEndType type]
        {
            get { return FrontEnds[type]; }
        }

        public UserCredentialsEntity UserCredentials { get; private set; }

        public string AccessToken { get; private set; }

        public string RefreshToken { get; private set; }

        #region events

        public event Action<FrontEndType, ClientMessageEntity> OnClientMessage;
        public event Action<UserCredentialsEntity> OnUserCredentials;
        public event Action<EntityType, IEnumerable<IADSerializable>> OnDictionariesData;
        public event Action<OrderBookEntity, DateTime, DateTime> OnQueue;
        public event Action<FinInfoEntity, DateTime> OnQuote;
        public event Action<IEnumerable<IADSerializable>> OnPositions;
        public event Action<IEnumerable<IADSerializable>> OnOperations;
        public event Action<IEnumerable<IADSerializable>> OnClientGT;
        public event Action<TradeLimitResponseEntity> OnTradeLimitResponse;
        public event Action<IEnumerable<IADSerializable>> NewsUpdate;
        public event Action<IEnumerable<IADSerializable>> ReadyRobotUpdate;
        public event Action<IEnumerable<IADSerializable>> TorlafenScriptUpdate;
        /// <summary>
        /// Orders of a packet (and the end-of-init marks among them); the flag tells an update
        /// from the initial snapshot.
        /// </summary>
        public event Action<IEnumerable<IADSerializable>, bool> OnOrders;
        public event ConnectionStatusChangedEvent ConnectionStatusChanged;
        public event SocketConnectionFailedEvent SocketConnectionFailed;
        public event SocketDisconnectedEvent SocketConnectionLost;
        public event SocketDisconnectedEvent SocketDisconnected;
        public event NewMessageEvent NewMessage;

        #endregion

        #region connections

        /// <summary>
        /// Creates the connection to a front end and listens to it.
        /// </summary>
        public FrontEndConnection InitNewConnection(FrontEndType type)
        {
            var connection = new FrontEndConnection(type) { ProtocolVersion = GetProtocolVersion() };
            connection.ConnectionStatusChanged += OnConnectionStatusChanged;
            connection.SocketConnectionFailed += (t, s, r) => SocketConnectionFailed?.Invoke(t, s, r);
            connection.ConnectionLost += (t, r) => SocketConnectionLost?.Invoke(t, r);
            connection.Disconnected += (t, r) => SocketDisconnected?.Invoke(t, r);
            connection.NewMessage += (t, id, p) => NewMessage?.Invoke(t, id, p);
            connection.NewPacket += OnNewPacket;
            var old = FrontEnds[type];
            FrontEnds[type] = connection;
            old?.Dispose();
            return connection;
        }

        public void ConnectToFrontEnd(FrontEndType type, List<ConnectionInfoEntity> hosts, bool useHttp)
        {
            var connection = FrontEnds[type] ?? InitNewConnection(type);
            connection.Connect(hosts, UserCredentials, useHttp, false);
        }

        /// <summary>
        /// Connects the web front end and, once it is connected, sends it the passport request;
        /// the answer (UserCredentials) comes as OnUserCredentials.
        /// </summary>
        public void Authorize(List<ConnectionIP> webServers, PassportAuthenticationRequestEntity request, bool useHttp)
        {
            Authorize(webServers, (EntityBase)request, useHttp);
        }

        /// <summary>
        /// The same with a login and password.
        /// </summary>
        public void Authorize(List<ConnectionIP> webServers, AuthenticationRequestEntity request, bool useHttp)
        {
            Authorize(webServers, (EntityBase)request, useHttp);
        }

        private void Authorize(List<ConnectionIP> webServers, EntityBase request, bool useHttp)
        {
            lock (_authLocker)
                _authRequest = request;
            var hosts = webServers.Select(host => new ConnectionInfoEntity
            {
                Host = (string)host,
                TcpPort = ApplicationInfo.IsInternal && (int)host != 0 ? (int)host : AppConfig.Connection.DefaultTcpPort,
                HttpPort = ApplicationInfo.IsInternal && (int)host != 0 ? (int)host : AppConfig.Connection.DefaultHttpPort,
            }).ToList();
            var connection = FrontEnds[FrontEndType.Web] ?? InitNewConnection(FrontEndType.Web);
            connection.Connect(hosts, null, useHttp, false);
        }

        private void OnConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            if (type == FrontEndType.Web && status == ConnectionStatus.Connected)
            {
                EntityBase request;
                lock (_authLocker)
                    request = _authRequest;
                var connection = FrontEnds[type];
                if (connection != null && request is PassportAuthenticationRequestEntity)
                    connection.AuthorizeConnection((PassportAuthenticationRequestEntity)request);
                else if (connection != null && request is AuthenticationRequestEntity)
                    connection.AuthorizeConnection((AuthenticationRequestEntity)request);
            }
            ConnectionStatusChanged?.Invoke(type, status);
        }

        public void Disconnect()
        {
            foreach (var connection in FrontEnds.Values)
                connection.Disconnect(false);
        }

        public void ClearTokens()
        {
            AccessToken = null;
            RefreshToken = null;
        }

        public ConnectionStatus GetConnectionStatus(FrontEndType type)
        {
            var connection = FrontEnds[type];
            return connection == null ? ConnectionStatus.NotConnected : connection.Status;
        }

        public FrontEndConnection GetAuthorizedFrontEnd(FrontEndType type)
        {
            var connection = FrontEnds[type];
            return connection != null && connection.Status == ConnectionStatus.Authorized ? connection : null;
        }

        /// <summary>
        /// Whether the web front end accepted the sign-in made with this login and password.
        /// </summary>
        internal bool IsSignedInWith(string login, string password)
        {
            AuthenticationRequestEntity request;
            lock (_authLocker)
                request = _authRequest as AuthenticationRequestEntity;
            return request != null && UserCredentials != null && UserCredentials.MessageId == Messages.Ok
                && request.Login == login && request.Password == password;
        }

        public void RequestAccountsAndPositions()
        {
            FrontEndConnection.RequestAccountsAndPositions();
        }

        #endregion

        #region sending, protocol, time

        public bool SendPacket(IADSerializable entity, FrontEndType type = FrontEndType.Trade)
        {
            var connection = FrontEnds[type];
            return connection != null && connection.SendPacketToFrontEnd(entity);
        }

        public Version ProtocolVersion
        {
            get { return Packer.GetVersion(); }
        }

        /// <summary>
        /// Version of the loaded protocol description (ad.xml).
        /// </summary>
        public string GetProtocolVersion()
        {
            return Packer.GetVersion()?.ToString();
        }

        /// <summary>
        /// Server time as the trading front end keeps it; local time while none is connected.
        /// </summary>
        public DateTime GetServerTime()
        {
            return GetServerTime(FrontEndType.Server);
        }

        public DateTime GetServerTime(FrontEndType type)
        {
            var connection = FrontEnds[type];
            return connection == null ? DateTime.Now : connection.GetServerTime();
        }

        public void CorrectServerTime(FrontEndType type, TimeSpan correction)
        {
            FrontEnds[type]?.CorrectServerTime(type, correction);
        }

        /// <summary>
        /// Chat token bought with the access token (ConnectionInfo ChatTokenLocationAddress, or
        /// ChatTokenUpdateAddress for a fresh one).
        /// </summary>
        public async Task<string> GetCrossAuthChatAccessToken(bool update)
        {
            var address = update ? ConnectionInfo.Instance.ChatTokenUpdateAddress : ConnectionInfo.Instance.ChatTokenLocationAddress;
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
                var token = await client.GetStringAsync(address).ConfigureAwait(false);
                return token.Trim().Trim('"');
            }
        }

        #endregion

        #region incoming packets

        private void OnNewPacket(FrontEndType type, byte[] packet, DateTime packetTime, bool newPacket)
        {
            var entities = new List<IADSerializable>();
            Packer.UnpackEntityList<IADSerializable>(entity => { entities.Add(entity); return true; }, packet);
            Dispatch(type, entities, packetTime);
        }

        /// <summary>
        /// Raises the event of each kind of entity, in the order the kinds first appear.
        /// </summary>
        internal void Dispatch(FrontEndType type, IList<IADSerializable> entities, DateTime packetTime)
        {
            foreach (var group in entities.GroupBy(e => e.GetType()))
            {
                var list = group.ToList();
                var first = list[0];
                if (first is ClientMessageEntity)
                    foreach (ClientMessageEntity message in list)
                        OnClientMessage?.Invoke(type, message);
                else if (first is ChatMessageEntity)
                    Managers.ChatManager.ChatManager.Instance.OnChatMessages(list);
                else if (first is ChatUserInfoEntity)
                    Managers.ChatManager.ChatManager.Instance.OnChatUserInfo(list);
                else if (first is UserCredentialsEntity)
                    foreach (UserCredentialsEntity credentials in list)
                        AcceptCredentials(credentials);
                else if (first is FinInfoEntity)
                    foreach (FinInfoEntity quote in list)
                        OnQuote?.Invoke(quote, packetTime);
                else if (first is OrderBookEntity)
                    foreach (OrderBookEntity queue in list)
                        OnQueue?.Invoke(queue, packetTime, DateTime.Now);
                else if (first is TradeLimitResponseEntity)
                    foreach (TradeLimitResponseEntity response in list)
                        OnTradeLimitResponse?.Invoke(response);
                else if (first is AllTradeEntity)
                    foreach (AllTradeEntity trade in list)
                        MarketTradesManager.Instance.Update(trade);
                else if (first is OrderEntity || first is InitFinishedEntity)
                {
                    // The order keeper subscribes when it is first touched, so it is touched first.
                    var init = !OrdersManager.Instance.IsInitFinished;
                    OnOrders?.Invoke(list, init);
                }
                else if (first is ClientOperationEntity)
                    OnOperations?.Invoke(list);
                else if (first is ClientSubAccPositionEntity)
                    OnPositions?.Invoke(list);
                else if (first is ClientGTSubAccountEntity)
                    OnClientGT?.Invoke(list);
                else if (first is NewsEntity)
                    NewsUpdate?.Invoke(list);
                else if (group.Key.Name == "ReadyRobotEntity")
                    ReadyRobotUpdate?.Invoke(list);
                else if (group.Key.Name == "TorlafenScriptEntity")
                    TorlafenScriptUpdate?.Invoke(list);
                else if (!(first is HeartbeatEntity) && !(first is ClientRestrictions))
                {
                    // the reference tables go to the storage (history answers are no table)
                    if (!(first is ChartArchiveEntity))
                        DataStorageShared.UpdateTables(first.TypeID, list, true);
                    OnDictionariesData?.Invoke(first.TypeID, list);
                }
            }
        }

        private void AcceptCredentials(UserCredentialsEntity credentials)
        {
            UserCredentials = credentials;
            if (!string.IsNullOrEmpty(credentials.AccessToken))
                AccessToken = credentials.AccessToken;
            if (!string.IsNullOrEmpty(credentials.RefreshToken))
                RefreshToken = credentials.RefreshToken;
            // A web sign-in that was accepted keeps being retried when its link drops; on each
            // reconnect the web front end gets the request again, so the zones get fresh keys.
            var web = FrontEnds[FrontEndType.Web];
            if (web != null && credentials.MessageId == Messages.Ok)
                web.Status = ConnectionStatus.Authorized;
            OnUserCredentials?.Invoke(credentials);
        }

        #endregion
    }
}
