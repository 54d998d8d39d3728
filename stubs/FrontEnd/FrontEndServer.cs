// Stand-in for the broker's trading front end (not available): one loopback TCP port serves the web
// (login), trade, info and archive zones, as the terminal's ConnectionInfo.cfg points them all at
// 127.0.0.1 and ConnectionConfig.DefaultTcpPort. Packets are the product's own (Packer, ad.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace FrontEnd
{
    /// <summary>
    /// Login with the user/password it is started with (or a passport token it issued), connection
    /// keys per zone, send limits, heartbeats, and the market's answers and pushes.
    /// </summary>
    public sealed class FrontEndServer : IDisposable
    {
        private static readonly FrontEndType[] Zones = { FrontEndType.Trade, FrontEndType.Orders, FrontEndType.Info, FrontEndType.InfoDelayed, FrontEndType.Arch };

        private readonly TcpListener _listener;
        private readonly string _login;
        private readonly string _password;
        private readonly List<Session> _sessions = new List<Session>();
        private readonly Dictionary<long, FrontEndType> _keys = new Dictionary<long, FrontEndType>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly Random _random = new Random();
        // each sign-in gets its own order prefix, so the client numbers of a restarted terminal (counted again
        // from 1) stay apart from the day's earlier orders
        private int _signIns;
        private Timer _timer;

        public FrontEndServer(string login, string password, int port)
        {
            _login = login;
            _password = password;
            _listener = new TcpListener(IPAddress.Loopback, port);
            if (!(Packer.ADFactory is RequestFactory))
                Packer.ADFactory = new RequestFactory(Packer.ADFactory);
            Market = new Market(login);
            Market.Changed += Push;
            Chat = new Chat(login);
        }

        public Chat Chat { get; }

        public Market Market { get; }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "FrontEnd accept" }.Start();
            _timer = new Timer(_ => Tick(), null, 1000, 1000);
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _listener.Stop();
            lock (_sessions)
                foreach (var session in _sessions.ToList())
                    session.Close();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var session = new Session(_listener.AcceptTcpClient());
                    lock (_sessions)
                        _sessions.Add(session);
                    new Thread(() => Read(session)) { IsBackground = true, Name = "FrontEnd session" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // stopped before the accept began
        }

        private void Read(Session session)
        {
            try
            {
                var stream = session.Client.GetStream();
                var header = new byte[Packer.PacketHeaderSize];
                while (ReadExactly(stream, header, 0, header.Length))
                {
                    var size = header[0] | header[1] << 8 | header[2] << 16;
                    var packet = new byte[Math.Max(size, header.Length)];
                    header.CopyTo(packet, 0);
                    if (!ReadExactly(stream, packet, header.Length, packet.Length - header.Length))
                        break;
                    var entities = new List<IADSerializable>();
                    Packer.UnpackEntityList<IADSerializable>(e => { entities.Add(e); return true; }, packet);
                    foreach (var entity in entities)
                        Handle(session, entity);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e)
            {
                Console.Error.WriteLine("front end stand-in: " + e);
            }
            finally
            {
                lock (_sessions)
                    _sessions.Remove(session);
                session.Close();
            }
        }

        private static bool ReadExactly(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                var read = stream.Read(buffer, offset, count);
                if (read <= 0)
                    return false;
                offset += read;
                count -= read;
            }
            return true;
        }

        private void Handle(Session session, IADSerializable entity)
        {
            switch (entity)
            {
                case AuthenticationRequestEntity request:
                    Credentials(session, request.Login == _login && request.Password == _password, request.Login);
                    break;
                case PassportAuthenticationRequestEntity request:
                    bool known;
                    lock (_tokens)
                        known = request.Token != null && _tokens.Contains(request.Token);
                    Credentials(session, known, _login);
                    break;
                case AuthorizeWithConnectionKeyEntity request:
                    Authorize(session, request);
                    break;
                case HeartbeatEntity heartbeat:
                    var now = DateTime.Now.Ticks;
                    session.Send(new HeartbeatEntity { SendTime = heartbeat.SendTime, ReceiveTime = now, ReplyTime = now });
                    break;
                case DataFlowSubscribeEntity subscribe when session.Authorized:
                    Subscribe(session, subscribe);
                    break;
                case ClientOrderEntity order when session.Authorized && session.Zone == FrontEndType.Trade:
                    Market.Command(order);
                    break;
                case TradeLimitRequestEntity request when session.Authorized && session.Zone == FrontEndType.Trade:
                    session.Send(Market.Limit(request));
                    break;
                case EnrollCertificateEntity enroll when session.Authorized && session.Zone == FrontEndType.Trade:
                    Market.Enroll(enroll);
                    break;
                case ChatMessageEntity message when session.Authorized && session.Zone == FrontEndType.Trade:
                    SendToChat(Chat.Send(message));
                    break;
                // a recommendation reaches its chat group as a message with its comment (group 0: the user's own chat)
                case BrokerRecommendationEntity recommendation when session.Authorized && session.Zone == FrontEndType.Trade:
                    SendToChat(Chat.Send(new ChatMessageEntity { Text = recommendation.Comment, IdChatGroup = recommendation.IdChatGroup,
                        IdRecipient = recommendation.IdChatGroup == 0 ? Chat.User.IdChatUser : 0, RecipientNickname = Chat.User.NickName }));
                    break;
                case ArchiveRequestEntity request when session.Authorized:
                    session.Send(Market.History(request));
                    break;
            }
        }

        /// <summary>
        /// The web zone's answer: the user's credentials with a connection key per zone, or the
        /// failure code alone.
        /// </summary>
        private void Credentials(Session session, bool accepted, string login)
        {
            if (!accepted)
            {
                session.Send(new UserCredentialsEntity { Login = login, MessageId = Messages.FrontEndAuthenticationFailed });
                return;
            }
            var credentials = new UserCredentialsEntity
            {
                Login = _login,
                FullName = _login,
                MessageId = Messages.Ok,
                ProtocolVersion = Packer.GetVersion()?.ToString(),
                OrderPrefix = "FE" + Interlocked.Increment(ref _signIns),
                AccessToken = Guid.NewGuid().ToString("N"),
                RefreshToken = Guid.NewGuid().ToString("N"),
            };
            lock (_keys)
                foreach (var zone in Zones)
                {
                    var key = ((long)_random.Next() << 31) | (uint)_random.Next();
                    _keys[key] = zone;
                    credentials.ZoneConnectionInfos.Add(new ZoneConnectionInfo { FrontEndType = zone, ConnectionKey = key });
                }
            lock (_tokens)
            {
                _tokens.Add(credentials.AccessToken);
                _tokens.Add(credentials.RefreshToken);
            }
            session.Send(credentials);
        }

        /// <summary>
        /// A zone connection shows its key: the send limits of the zone, their end mark, then the
        /// authorization message (a message ends the client's reading of control entities, so it
        /// goes in a packet of its own).
        /// </summary>
        private void Authorize(Session session, AuthorizeWithConnectionKeyEntity request)
        {
            FrontEndType zone;
            bool known;
            lock (_keys)
                known = _keys.TryGetValue(request.ConnectionKey, out zone);
            if (!known || request.Login != _login)
            {
                session.Send(new ClientMessageEntity { MessageId = Messages.MsgAuthorizationFailed, Objects = new List<object>() });
                return;
            }
            session.Zone = zone;
            var limits = new List<IADSerializable>
            {
                // a heartbeat every 2 * 10 s / 5 = 4 s
                new ClientRestrictions { CommandType = EntityType.HeartbeatMsg, Dt = TimeSpan.FromSeconds(10).Ticks, CountMaxDt = 5 },
            };
            limits.AddRange(Market.Flows.Select(flow => (IADSerializable)new ClientRestrictions { CommandType = flow, Dt = TimeSpan.FromSeconds(1).Ticks }));
            limits.Add(new InitFinishedEntity { Command = EntityType.ClientRestrictions });
            session.Send(limits);
            session.Authorized = true;
            session.Send(new ClientMessageEntity { MessageId = Messages.MsgAuthorizationComplete, Objects = new List<object>() });
            // the end of load of the positions' tables, for the authorized info zone, real-time or delayed (the
            // client reads one end mark of a packet)
            if (zone == FrontEndType.Info || zone == FrontEndType.InfoDelayed)
                foreach (var table in Market.PositionTables)
                    session.Send(new InitFinishedEntity { Command = table });
            if (zone == FrontEndType.Trade)
                session.Send(Chat.Join());
        }

        private void SendToChat(ChatMessageEntity message)
        {
            List<Session> sessions;
            lock (_sessions)
                sessions = _sessions.Where(s => s.Authorized && s.Zone == FrontEndType.Trade).ToList();
            foreach (var session in sessions)
                session.Send(message);
        }

        private void Subscribe(Session session, DataFlowSubscribeEntity request)
        {
            var keys = request.FlowKeys == null || request.FlowKeys.Count == 0 ? new List<int> { 0 } : request.FlowKeys.ToList();
            lock (session.Subscriptions)
                foreach (var key in keys)
                {
                    if (request.SubscribeType == SubscribeType.Unsubscribe)
                        session.Subscriptions.Remove(Tuple.Create(request.DataFlowType, key));
                    else
                        session.Subscriptions.Add(Tuple.Create(request.DataFlowType, key));
                }
            if (request.SubscribeType != SubscribeType.Unsubscribe)
                session.Send(Market.Snapshot(request.DataFlowType, keys, request.Version));
        }

        /// <summary>
        /// A change of the market goes to the sessions subscribed to its flow and key; the user's
        /// own orders and positions go to every trade session.
        /// </summary>
        private void Push(EntityType flow, int key, IList<IADSerializable> entities)
        {
            List<Session> sessions;
            lock (_sessions)
                sessions = _sessions.Where(s => s.Authorized).ToList();
            foreach (var session in sessions)
            {
                bool wanted;
                lock (session.Subscriptions)
                    wanted = session.Subscriptions.Contains(Tuple.Create(flow, key));
                if (wanted || (session.Zone == FrontEndType.Trade && (flow == EntityType.OrdersTablePart || flow == EntityType.PositionTablePart)))
                    session.Send(entities);
            }
        }

        /// <summary>
        /// Once a second: the market moves, and every connection hears from the server (the client
        /// drops a silent one).
        /// </summary>
        private void Tick()
        {
            Market.Step();
            List<Session> sessions;
            lock (_sessions)
                sessions = _sessions.ToList();
            foreach (var session in sessions)
                session.Send(new HeartbeatEntity());
        }

        private sealed class Session
        {
            private readonly object _writeLock = new object();

            public Session(TcpClient client)
            {
                Client = client;
            }

            public TcpClient Client { get; }
            public FrontEndType Zone { get; set; } = FrontEndType.Web;
            public volatile bool Authorized;
            public HashSet<Tuple<EntityType, int>> Subscriptions { get; } = new HashSet<Tuple<EntityType, int>>();

            public void Send(IADSerializable entity)
            {
                Send(new[] { entity });
            }

            public void Send(IList<IADSerializable> entities)
            {
                if (entities == null || entities.Count == 0)
                    return;
                var packet = Packer.CreatePacket(entities);
                try
                {
                    lock (_writeLock)
                        Client.GetStream().Write(packet, 0, packet.Length);
                }
                catch (IOException) { Close(); }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { Close(); }
            }

            public void Close()
            {
                Client.Close();
            }
        }
    }
}
