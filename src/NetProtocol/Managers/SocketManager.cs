/*
 * Runs TCP listeners and outgoing client connections on top of SocketAsyncEventArgs and frames
 * traffic as packets that begin with a four-byte size. Each accepted or connected socket is stored
 * in _sockets by its handle and given keep-alive and timeout settings. It then gets one receive
 * loop, chosen by which receive event has subscribers: whole packets (ReceiveHeader then
 * ReceiveData), parsed entities (ReceiveEntity) or raw chunks (ReceiveRaw). Outgoing entities are
 * sized and written by delegates from a convert builder and sent through pooled event args that go
 * back to _queue after a successful send. Failed entity sends are appended to a dump file that
 * SendDump can replay later, and failing connections are closed through ProcessError, which also
 * raises OnError.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NetProtocol.Delegates;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
    public sealed class SocketManager : ISocketManager
    {
        /// <summary>
        /// Every packet starts with a four-byte size that counts the header itself, so a packet
        /// carrying one 10-byte entity has the size 14.
        /// </summary>
        private const int HeaderSize = 4;
        // The size takes the header's three low bytes, as Packer and BufferPacketExtractor read it.
        private const int MaxPacketSize = 0xFFFFFF;
        /// <summary>
        /// Milliseconds per Stopwatch tick. The tokens store raw timestamp differences, and the log
        /// lines multiply by this to show milliseconds; at a frequency of 10,000,000 ticks per
        /// second it is 0.0001.
        /// </summary>
        private static readonly double TicksInMs = 1000d / Stopwatch.Frequency;
        /// <summary>
        /// Chosen once in the constructor from the NetProtocol.LogSocketManager setting. For any
        /// value other than 1 or 2 it is a no-op, so log calls elsewhere cost only the building of
        /// their arguments.
        /// </summary>
        private readonly SocketManager.CallInfo _info;
        private readonly ILogger _logger = Logger.Instace;
        /// <summary>
        /// Keep-alive time and interval in milliseconds, passed to SetTcpKeepAlive for each socket
        /// that StartReadSocket prepares.
        /// </summary>
        private readonly int _keepAliveTime;
        private readonly int _keepAliveInterval;
        /// <summary>
        /// The dump file under the LogPath setting (or the executable folder when that setting is
        /// absent). _dumpFileLocal always sits in the executable folder. Both stay null when no
        /// dump name is given, and SaveBuffer then returns false.
        /// </summary>
        private readonly string _dumpFileNet;
        private readonly string _dumpFileLocal;
        /// <summary>
        /// Counters that ReadTotals reads. Sends add to _sendStat in SendEntity's completion, and
        /// the entity receive loops add to _receiveStat.
        /// </summary>
        private readonly INetStat _sendStat = new NetStat();
        private readonly INetStat _receiveStat = new NetStat();

        /// <summary>
        /// Listening sockets. StopSockets dequeues and closes every one of them, whatever handle it
        /// is given.
        /// </summary>
        private readonly ConcurrentQueue<Socket> _listeners = new ConcurrentQueue<Socket>();
        /// <summary>
        /// Live connections keyed by the OS socket handle as an int. Accept and Connect use
        /// AddOrUpdate, so a handle value that is reused replaces the old entry.
        /// </summary>
        private readonly ConcurrentDictionary<int, Socket> _sockets = new ConcurrentDictionary<int, Socket>();
        /// <summary>
        /// Pool of send args, each with a SendEntityToken and the SendEntity completion handler
        /// attached. Successful entity sends and SaveEntity return args to it, and ClearQueue trims
        /// it.
        /// </summary>
        private readonly ConcurrentQueue<SocketAsyncEventArgs> _queue = new ConcurrentQueue<SocketAsyncEventArgs>();
        /// <summary>
        /// One Elevator per socket, created on first use by SendEntityByElevator. Its OnSend
        /// handler frames the bytes it is given and sends them on that socket.
        /// </summary>
        private readonly ConcurrentDictionary<Socket, Elevator> _elevators = new ConcurrentDictionary<Socket, Elevator>();

        /// <summary>
        /// Arguments: local end point, remote end point, handle, a logger bound to the socket and a
        /// sender of ready-made packets.
        /// </summary>
        public event Action<string, string, int, Action<string>, Action<byte[]>> OnAccept;
        public event Action<string, int, Action<string>, Action<byte[]>> OnConnected;
        /// <summary>
        /// Receives the socket handle and the complete packet, header included, together with a
        /// logger and a packet sender for the same socket.
        /// </summary>
        public event Action<int, byte[], Action<string>, Action<byte[]>> OnReceivePacket;
        /// <summary>
        /// Receives the byte count and the shared receive buffer. Its logger does nothing, and its
        /// sender takes a length and an array.
        /// </summary>
        public event Action<int, byte[], Action<string>, Action<int, byte[]>> OnReceiveRaw;
        public event Action<int, SocketError, Action<string>> OnError;

        /// <summary>
        /// Incremented for each error that reaches ProcessError or SyncReceiveEntity. ReadTotals
        /// drains it.
        /// </summary>
        private int _totalErrorCount;
        /// <summary>
        /// Counts how often ReceiveData found the next header read already complete and moved its
        /// handling onto a task.
        /// </summary>
        private int _totalSyncCountTask;
        /// <summary>
        /// Serialization delegates from _convertBuilder. Each Get call also receives a setter for
        /// its field, so the builder can replace the delegate later.
        /// </summary>
        private SizeOf<object> _sizeOf;
        private Write<object> _write;
        private Read<object> _read;
        private readonly IConvertBuilder<object> _convertBuilder;

        /// <summary>
        /// The socket may be null. When objects is null the text is logged as it stands; otherwise
        /// it is a format string for those objects.
        /// </summary>
        private delegate void CallInfo(Socket socket, string text, params object[] objects);

        /// <summary>
        /// Builds the logger delegate, the dump paths, the serialization delegates and the
        /// keep-alive values from app settings. The delegate parameters go unchanged to
        /// ConvertBuilder.
        /// </summary>
        public SocketManager(string logFile = "", string dumpFile = null,
            Func<ushort, string, int, string, bool> needMapRow = null,
            Func<Type, MethodInfo> useReadDelegate = null,
            Func<ushort, string, int, int> logData = null,
            Func<ushort, string, int, int> logPackets = null)
        {
            int logLevel;

            // A missing or non-numeric setting, like an unknown level, leaves logging switched
            // off.
            if (int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogSocketManager"], out logLevel))
            {
                if (logLevel == 1)
                {
                    _info = (socket, text, objects) =>
                    {
                        // Doubles every brace when one appears after the first character, so the
                        // logger's own formatting prints them as written.
                        if (text.IndexOf('{') > 0) text = text.Replace("{", "{{").Replace("}", "}}");

                        // Interned so that the many log calls share one category string.
                        var source = string.Intern(logFile + "\\Socket");

                        if (objects == null)
                        {
                            if (socket == null)
                            {
                                // The thread id and the text fill the two placeholders of the
                                // prefix format.
                                _logger.AddInfo("<{0}> {1}", source, Thread.CurrentThread.ManagedThreadId, text);
                            }
                            else
                            {
                                // A connected socket shows its remote end point; any other socket
                                // shows its local one. The handle follows the end point.
                                _logger.AddInfo("<{0}>[{1}]({2}) {3}", source, Thread.CurrentThread.ManagedThreadId,
                                    socket.Connected ? socket.RemoteEndPoint : socket.LocalEndPoint, socket.Handle, text);
                            }
                        }
                        else if (socket == null)
                        {
                            // The caller's placeholders use indexes 0 to n-1, so the prefix refers
                            // to index n, where the thread id is appended. With two arguments the
                            // text becomes "<{2}> ..." and the array grows to three.
                            text = string.Format("<{{{0}}}> {1}", objects.Length, text);
                            Array.Resize(ref objects, objects.Length + 1);
                            objects[objects.Length - 1] = Thread.CurrentThread.ManagedThreadId;
                            _logger.AddInfo(text, source, objects);
                        }
                        else
                        {
                            // Three values are appended at n, n+1 and n+2: thread id, end point
                            // and handle. With one argument the prefix reads "<{1}>[{2}]({3})".
                            text = string.Format("<{{{0}}}>[{{{1}}}]({{{2}}}) {3}", objects.Length, objects.Length + 1, objects.Length + 2, text);
                            Array.Resize(ref objects, objects.Length + 3);
                            objects[objects.Length - 3] = Thread.CurrentThread.ManagedThreadId;
                            objects[objects.Length - 2] = socket.Connected ? socket.RemoteEndPoint : socket.LocalEndPoint;
                            objects[objects.Length - 1] = socket.Handle;
                            _logger.AddInfo(text, source, objects);
                        }
                    };
                }
                else if (logLevel == 2)
                {
                    // Level 2 logs each connection under its own category and formats the message
                    // here instead of leaving it to the logger.
                    _info = (socket, text, objects) =>
                    {
                        // Only text without arguments is escaped. Text with arguments is run
                        // through string.Format below before it reaches the logger.
                        if (objects == null && text.IndexOf('{') > 0) text = text.Replace("{", "{{").Replace("}", "}}");
                        // The category is the log file name, then "\Socket\", the handle and, in
                        // brackets, the address and port. It uses the remote end point when
                        // connected, the local one when the socket is bound, and the handle alone
                        // otherwise.
                        var source = socket == null ? string.Intern(logFile + "\\Socket") :
                            socket.Connected ? string.Intern(
                                string.Format("{0}\\Socket\\{1}[{2} {3}]", logFile, socket.Handle, ((IPEndPoint) socket.RemoteEndPoint).Address,
                                    ((IPEndPoint) socket.RemoteEndPoint).Port)
                                ) :
                            socket.LocalEndPoint != null ? string.Intern(
                                string.Format("{0}\\Socket\\{1}[{2} {3}]", logFile, socket.Handle, ((IPEndPoint) socket.LocalEndPoint).Address,
                                    ((IPEndPoint) socket.LocalEndPoint).Port)
                                ) : string.Intern(string.Format("{0}\\Socket\\{1}", logFile, socket.Handle));

                        if (objects == null)
                        {
                            _logger.AddInfo(string.Intern(string.Format("<{0}> {1}", Thread.CurrentThread.ManagedThreadId, text)), source);
                        }
                        else
                        {
                            text = "<" + Thread.CurrentThread.ManagedThreadId + "> " + string.Format(text, objects);
                            _logger.AddInfo(text, source);
                        }
                    };
                }
                else
                {
                    _info = (socket, s, objects) => { };
                }
            }
            else
            {
                _info = (socket, s, objects) => { };
            }

            // With no dump name both paths stay null.
            if (!string.IsNullOrEmpty(dumpFile))
            {
                var executableLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Trailing backslashes on LogPath are trimmed before joining, so "X\" with the
                // name N gives "X\N.dmp".
                _dumpFileNet = ((ConfigurationManager.AppSettings["LogPath"] ?? executableLocation)).TrimEnd('\\') + "\\" + dumpFile + ".dmp";
                _dumpFileLocal = executableLocation + "\\" + dumpFile + ".dmp";
            }

            _convertBuilder = new ConvertBuilder<object>(logFile, true, false, null, null, needMapRow, null, useReadDelegate, logData, logPackets);
            // Each callback reassigns its field, so a delegate the builder rebuilds later takes
            // effect for every following send or receive.
            _sizeOf = _convertBuilder.GetSizeOf(func => _sizeOf = func);
            _write = _convertBuilder.GetWrite(func => _write = func);
            _read = _convertBuilder.GetRead(func => _read = func);

            // The defaults of 200 ms and 100 ms apply when a setting is missing or not an integer.
            if (!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.KeepAliveTime"], out _keepAliveTime)) _keepAliveTime = 200;
            if (!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.KeepAliveInterval"], out _keepAliveInterval)) _keepAliveInterval = 100;
        }

        public void PushMapping(List<Mapping> mappings)
        {
            _convertBuilder.PushMapping(mappings);
        }

        /// <summary>
        /// Asks the builder for a new read delegate, optionally limited to the listed types, and
        /// stores it in _read.
        /// </summary>
        public void HeatReceiveTypes(ICollection<Type> types = null)
        {
            _read = _convertBuilder.GetRead(func => _read = func, types);
        }

        /// <summary>
        /// Same as HeatReceiveTypes for the size and write delegates used by every send path.
        /// </summary>
        public void HeatSendTypes(ICollection<Type> types = null)
        {
            _sizeOf = _convertBuilder.GetSizeOf(func => _sizeOf = func, types);
            _write = _convertBuilder.GetWrite(func => _write = func, types);
        }

        /// <summary>
        /// Ends a connection. It counts the error, removes the socket from _sockets, logs, raises
        /// OnError with the handle, closes the socket and disposes args. Callers must return right
        /// after, because args can no longer be used.
        /// </summary>
        private void ProcessError(SocketAsyncEventArgs args, string error)
        {
            Interlocked.Increment(ref _totalErrorCount);
            Socket socket;
            // If the handle is no longer registered (for example after StopSockets removed it),
            // the socket stored in the args is used instead.
            if (!_sockets.TryRemove(args.AcceptSocket.Handle.ToInt32(), out socket)) socket = args.AcceptSocket;
            _info(socket, "{0} SocketError:{1}.", error, args.SocketError);
            var onError = OnError;
            // The handler's logger is bound to the socket being closed.
            if (onError != null) onError(socket.Handle.ToInt32(), args.SocketError, s => _info(socket, s, null));
            socket.Close();
            args.Dispose();
        }

        /// <summary>
        /// Passes the errors counted since the last call and one Read from each stat object to the
        /// action. A null action returns early and drains nothing.
        /// </summary>
        public void ReadTotals(Action<long, INetStat, INetStat> action)
        {
            if (action == null) return;
            var errorCount = _totalErrorCount;
            // The count read is subtracted instead of zeroing the field, so errors added in
            // between survive. If 5 are read and a sixth arrives before the subtraction, 1
            // remains.
            Interlocked.Add(ref _totalErrorCount, -errorCount);
            var sendStat = _sendStat.Read();
            var receiveStat = _receiveStat.Read();

            action(errorCount, sendStat, receiveStat);
        }

        /// <summary>
        /// Creates an IPv4 TCP listener with a backlog of 1000 and starts its first accept. Any
        /// exception is rethrown wrapped with the address and port.
        /// </summary>
        public void StartServer(string ip, int port)
        {
            try
            {
                IPAddress ipAddress;
                if (!IPAddress.TryParse(ip, out ipAddress)) throw new Exception(string.Format("Значение '{0}' должно быть ip адресом.", ip));
                var listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // The listener is queued before binding; StopSockets closes whatever the queue
                // holds.
                _listeners.Enqueue(listenSocket);
                listenSocket.Bind(new IPEndPoint(ipAddress, port));
                listenSocket.Listen(1000);
                _info(listenSocket, "Accept: Started.", null);
                var senderArgs = new SocketAsyncEventArgs();
                senderArgs.Completed += Accept;
                // AcceptAsync returns false when it finished synchronously, and in that case
                // Completed is not raised, so Accept is called directly. The same pattern follows
                // every async call in this class.
                if (!listenSocket.AcceptAsync(senderArgs)) Accept(listenSocket, senderArgs);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ошибка прослушивания адреса: '{0}:{1}'.", ip, port), ex);
            }
        }

        /// <summary>
        /// Splits on ';' or ',' and accepts "ip" or "ip:port" entries. A port parsed from one entry
        /// is assigned to the port parameter and so carries over to later entries that have none:
        /// "A:5000,B" listens on 5000 for both.
        /// </summary>
        public void StartServers(string listOfEndpoints, int port = -1)
        {
            foreach (var endPoint in listOfEndpoints.Split(new[] {';', ','}, StringSplitOptions.RemoveEmptyEntries))
            {
                var splitEndPoint = endPoint.Split(':');
                // An entry with more than one colon is rejected.
                if (splitEndPoint.Length == 0 || splitEndPoint.Length > 2)
                    throw new Exception(string.Format("Значение '{0}' должно быть ip адресом с портом('ip:port').", endPoint));
                // An entry without a port, with no earlier port and the default -1, reaches
                // StartServer with -1, where creating the end point throws and the error is
                // wrapped.
                if (splitEndPoint.Length == 2 && (!int.TryParse(splitEndPoint[1], out port) || port <= 0))
                    throw new Exception(string.Format("Значение '{0}' должно быть положительным числом.", splitEndPoint[1]));
                StartServer(splitEndPoint[0], port);
            }
        }

        /// <summary>
        /// Takes the endpoint list from the app setting named by the argument and throws when that
        /// setting is absent.
        /// </summary>
        public void StartServerFromSettings(string endPointSetting, int port = -1)
        {
            var endPoints = ConfigurationManager.AppSettings[endPointSetting];
            if (endPoints == null) throw new Exception(string.Format("Параметр '{0}' не найден. Сервис не запущен.", endPointSetting));
            StartServers(endPoints, port);
        }

        /// <summary>
        /// Repeats for as long as AcceptAsync completes synchronously, reusing the same args; once
        /// an accept is pending, Completed calls back in later. Each accepted socket is registered,
        /// announced through OnAccept and given its receive loop.
        /// </summary>
        private void Accept(object sender, SocketAsyncEventArgs args)
        {
            var listenSocket = (Socket) sender;

            do
            {
                // A closed listener completes its pending accept with OperationAborted.
                // ProcessError then runs and the loop ends without issuing another accept.
                if (args.SocketError == SocketError.OperationAborted)
                {
                    ProcessError(args, "Слушатель остановлен.");
                    break;
                }

                var socket = args.AcceptSocket;

                // Any other failure is logged. The continue jumps to the loop condition, which
                // issues the next AcceptAsync, so a failed accept does not stop the listener.
                if (args.SocketError != SocketError.Success || socket == null)
                {
                    _info(socket, "Accept SocketError: {0}", args.SocketError);
                    args.AcceptSocket = null;
                    continue;
                }

                _sockets.AddOrUpdate(socket.Handle.ToInt32(), socket, (i, s) => socket);
                _info(listenSocket, "Accept: Completed {0}[{1}:{2}].", socket.Handle, ((IPEndPoint) socket.RemoteEndPoint).Address, ((IPEndPoint) socket.RemoteEndPoint).Port);
                var onAccept = OnAccept;
                if (onAccept != null) onAccept(socket.LocalEndPoint.ToString(), socket.RemoteEndPoint.ToString(), socket.Handle.ToInt32(),
                    text => _info(socket, text, null), (byte[] packet) => Send(socket, packet));
                StartReadSocket(socket);
                // Cleared so that the next AcceptAsync creates a new socket instead of reusing the
                // one just accepted.
                args.AcceptSocket = null;
            } while (!listenSocket.AcceptAsync(args));
        }

        /// <summary>
        /// Parses an IPv4 address and starts an asynchronous connect. The socket is also stored in
        /// AcceptSocket so that Connect can retry with it after a failure.
        /// </summary>
        public void StartClient(string ip, int port)
        {
            IPAddress ipAddress;
            if (!IPAddress.TryParse(ip, out ipAddress)) throw new Exception(string.Format("Значение '{0}' должно быть ip адресом.", ip));
            var connectSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _info(connectSocket, "Connect: Started [{0}:{1}].", ip, port);

            var senderArgs = new SocketAsyncEventArgs
            {
                AcceptSocket = connectSocket,
                RemoteEndPoint = new IPEndPoint(ipAddress, port)
            };

            senderArgs.Completed += Connect;

            if (!connectSocket.ConnectAsync(senderArgs)) Connect(connectSocket, senderArgs);
        }

        /// <summary>
        /// Entries are separated by ';' only and must be "ip:port". The port is parsed as ushort,
        /// so any value from 0 to 65535 passes, and anything else throws.
        /// </summary>
        public void StartClient(string listOfEndpoints)
        {
            foreach (var endPoint in listOfEndpoints.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
            {
                var splitEndPoint = endPoint.Split(':');
                if (splitEndPoint.Length != 2)
                    throw new Exception(string.Format("Значение '{0}' должно быть ip адресом с портом('ip:port').", endPoint));
                ushort port;
                if (!ushort.TryParse(splitEndPoint[1], out port))
                    throw new Exception(string.Format("Значение '{0}' должно быть положительным числом.", splitEndPoint[1]));
                StartClient(splitEndPoint[0], port);
            }
        }

        /// <summary>
        /// Always closes every listener. It then disconnects all registered connections when handle
        /// is -1, or only the one whose handle matches.
        /// </summary>
        public void StopSockets(int handle = -1)
        {
            Socket removeSocket;
            while (_listeners.TryDequeue(out removeSocket))
            {
                _info(removeSocket, "Получена команда закрытия слушателя.", null);
                // Close(5) gives the socket up to five seconds to finish sending queued data.
                removeSocket.Close(5);
            }

            // The keys are copied into an array first, so removing entries inside the loop does
            // not disturb the enumeration.
            var removeHandles = _sockets.Keys.Where(o => o == handle || handle == -1).ToArray();

            foreach (var removeHandle in removeHandles)
            {
                if (_sockets.TryRemove(removeHandle, out removeSocket))
                {
                    _info(removeSocket, "Получена команда закрытия сокета.", null);
                    try
                    {
                        // Receiving is shut down first, then sending after a 5 ms pause. A
                        // SocketException here, for example when the peer has already gone, is
                        // ignored.
                        removeSocket.Shutdown(SocketShutdown.Receive);
                        Thread.Sleep(5);
                        removeSocket.Shutdown(SocketShutdown.Send);
                    }
                    catch (SocketException)
                    {
                    }
                    // The disconnect, whether it completes synchronously or asynchronously, ends
                    // in ProcessError. Because the socket was already removed, ProcessError falls
                    // back to AcceptSocket, then raises OnError, closes the socket and disposes
                    // the args.
                    var senderArgs = new SocketAsyncEventArgs {AcceptSocket = removeSocket};
                    senderArgs.Completed += (sender, eventArgs) => { ProcessError(senderArgs, "Соединение закрыто."); };
                    if (!removeSocket.DisconnectAsync(senderArgs)) ProcessError(senderArgs, "Соединение закрыто.");
                }
            }
        }

        /// <summary>
        /// On success it disposes the args, registers the socket, raises OnConnected and starts the
        /// receive loop. On failure it logs, waits one second and retries on the same args, with no
        /// retry limit; synchronous retries loop here, and pending ones come back through
        /// Completed.
        /// </summary>
        private void Connect(object sender, SocketAsyncEventArgs args)
        {
            // ConnectSocket is set only after a successful connect. After a failure it may be
            // null, which _info accepts, and the socket is taken from AcceptSocket instead.
            var socket = args.ConnectSocket;
            do
            {
                if (args.SocketError == SocketError.Success)
                {
                    args.Dispose();
                    _sockets.AddOrUpdate(socket.Handle.ToInt32(), socket, (i, s) => socket);
                    _info(socket, "Connect: Completed {0}[{1} {2}].", socket.Handle, ((IPEndPoint) socket.LocalEndPoint).Address, ((IPEndPoint) socket.LocalEndPoint).Port);
                    var onConnected = OnConnected;
                    if (onConnected != null) onConnected(socket.RemoteEndPoint.ToString(), socket.Handle.ToInt32(), text => _info(socket, text, null), (byte[] packet) => Send(socket, packet));
                    StartReadSocket(socket);
                    break;
                }
                _info(socket, "Connect SocketError: {0}", args.SocketError);
                socket = args.AcceptSocket;
                // The one-second wait blocks whichever thread is running the callback, which is
                // the caller of StartClient when the first attempt failed synchronously.
                Thread.Sleep(1000);
            } while (!socket.ConnectAsync(args));

        }

        /// <summary>
        /// Fills the 12-byte keep-alive structure of three 32-bit little-endian values: enabled,
        /// time and interval in milliseconds. Only the two low bytes of each time are written, so
        /// the value is taken modulo 65536: 70000 becomes 4464.
        /// </summary>
        public static void SetTcpKeepAlive(Socket socket, int keepaliveTime, int keepaliveInterval)
        {
            //Turn keepalive on
            var keepAlive = new byte[12];

            // Num enable keep-alive (1 - activate, 0 - disable)
            keepAlive[00] = 0x01;

            // How long will the connection stay alive. Ex. 500 - 0.5 seconds
            keepAlive[04] = (byte) keepaliveTime;
            keepAlive[05] = (byte) (keepaliveTime >> 8);

            // How often to send keep-alive packets
            keepAlive[08] = (byte) keepaliveInterval;
            keepAlive[09] = (byte) (keepaliveInterval >> 8);

            socket.IOControl(IOControlCode.KeepAliveValues, keepAlive, null);
        }

        private void StartReadSocket(Socket socket)
        {
            SetTcpKeepAlive(socket, _keepAliveTime, _keepAliveInterval);
            // These timeouts govern synchronous Send and Receive calls, such as those in
            // SyncReceiveEntity; asynchronous operations ignore them.
            socket.ReceiveTimeout = 5000;
            socket.SendTimeout = 200;
            socket.LingerState.Enabled = false;
            socket.LingerState.LingerTime = 0;
            // Disables Nagle's algorithm so small packets leave at once instead of waiting to be
            // merged.
            socket.NoDelay = true;
            // The Stopwatch token times receives in packet mode; entity mode replaces it with a
            // ReceiveEntityToken. Which buffer and handler are used depends on the events
            // subscribed at this moment, so later subscriptions do not change sockets already
            // started.
            var senderArgs = new SocketAsyncEventArgs { UserToken = Stopwatch.StartNew(), AcceptSocket = socket };

            if (OnReceivePacket != null)
            {
                // Packet mode first reads exactly the four header bytes.
                senderArgs.SetBuffer(new byte[HeaderSize], 0, 4);
                senderArgs.Completed += ReceiveHeader;
            }
            if (OnReceiveEntity != null)
            {
                // Entity mode reads into a 65535-byte buffer as far as data arrives and lets
                // ReceiveEntity cope with entities split across reads.
                senderArgs.SetBuffer(new byte[ushort.MaxValue], 0, ushort.MaxValue);
                senderArgs.Completed += ReceiveEntity;
                senderArgs.UserToken = new ReceiveEntityToken(socket.Handle.ToInt32());
            }
            if (OnReceiveRaw != null)
            {
                // Raw mode passes on 240-byte chunks as they arrive.
                senderArgs.SetBuffer(new byte[240], 0, 240);
                senderArgs.Completed += ReceiveRaw;
            }
            if (!socket.ReceiveAsync(senderArgs))
            {
                if (OnReceivePacket != null) ReceiveHeader(socket, senderArgs);
                if (OnReceiveEntity != null) ReceiveEntity(socket, senderArgs);
                if (OnReceiveRaw != null) ReceiveRaw(socket, senderArgs);
            }
        }

        /// <summary>
        /// Collects the four header bytes, over several reads if needed. It then validates the size
        /// and switches the same args to ReceiveData with a buffer of the full packet length.
        /// </summary>
        private void ReceiveHeader(object sender, SocketAsyncEventArgs args)
        {
            // Zero bytes means the peer closed the connection, and it is handled like an error.
            if (args.SocketError != SocketError.Success || args.BytesTransferred == 0)
            {
                ProcessError(args, "Receive header");
                return;
            }
            // After a partial read the window moves past the bytes already received: with Offset
            // 0, Count 4 and 3 bytes read, the next read uses Offset 3, Count 1.
            if (args.Count > args.BytesTransferred)
            {
                args.SetBuffer(args.BytesTransferred + args.Offset, args.Count - args.BytesTransferred);
                if (!args.AcceptSocket.ReceiveAsync(args)) ReceiveHeader(sender, args);
                return;
            }
            // The top bit is masked off so the size cannot come out negative. Bytes 0x10 0 0 0
            // give 16, which leaves 12 bytes to read after the header.
            var size = BitConverter.ToInt32(args.Buffer, 0) & int.MaxValue;
            if (size < HeaderSize || size > MaxPacketSize)
            {
                ProcessError(args, string.Format("Receive header wrong size of packet '{0}'", size));
                return;
            }
            var buffer = args.Buffer;
            // The new buffer has room for the whole packet. Reading resumes at offset 4 for size -
            // 4 bytes, and the header is copied into the first four bytes so the handler sees the
            // packet complete.
            args.SetBuffer(new byte[size], 4, size - 4);
            Buffer.BlockCopy(buffer, 0, args.Buffer, 0, 4);
            args.Completed -= ReceiveHeader;
            args.Completed += ReceiveData;
            // Only grows the socket's receive buffer, up to the largest packet seen so far.
            if (size > args.AcceptSocket.ReceiveBufferSize) args.AcceptSocket.ReceiveBufferSize = size;
            if (!args.AcceptSocket.ReceiveAsync(args)) ReceiveData(args.AcceptSocket, args);
        }

        /// <summary>
        /// Finishes the body over partial reads, then switches back to header mode and posts the
        /// next receive before handing the finished packet to OnReceivePacket. The packet is held
        /// in a local, so the args can take a fresh four-byte buffer right away.
        /// </summary>
        private void ReceiveData(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success || args.BytesTransferred == 0)
            {
                ProcessError(args, "Receive data");
                return;
            }

            if (args.Count > args.BytesTransferred)
            {
                args.SetBuffer(args.BytesTransferred + args.Offset, args.Count - args.BytesTransferred);
                if (!args.AcceptSocket.ReceiveAsync(args)) ReceiveData(sender, args);
                return;
            }

            // The stopwatch is restarted when the next header read is posted, so the measured time
            // includes any idle wait before the packet began.
            var stopwatch = (Stopwatch) args.UserToken;
            stopwatch.Stop();
            var receiveMs = stopwatch.Elapsed.TotalMilliseconds;

            // Locks on the sender socket. While this packet's handler runs, a following packet's
            // ReceiveData on the same sender waits here, so handlers for one connection do not
            // overlap.
            lock (sender)
            {
                var buffer = args.Buffer;
                args.SetBuffer(new byte[4], 0, 4);
                args.Completed -= ReceiveData;
                args.Completed += ReceiveHeader;
                stopwatch.Restart();
                // A synchronous completion of the next header read is run on a task instead of
                // inline. That keeps this thread on the current packet's handler and does not
                // deepen the recursion.
                if (!args.AcceptSocket.ReceiveAsync(args))
                {
                    Interlocked.Increment(ref _totalSyncCountTask);
                    Task.Factory.StartNew(() => ReceiveHeader(args.AcceptSocket, args));
                }

                var onReceivePacket = OnReceivePacket;
                if (onReceivePacket != null)
                {
                    try
                    {
                        var receive = Stopwatch.StartNew();
                        onReceivePacket(args.AcceptSocket.Handle.ToInt32(), buffer,
                            text => _info(args.AcceptSocket, text, null),
                            packet => Send(args.AcceptSocket, packet));
                        int firstEntry = -1;
                        // For logging only, this reads the type that follows the first entity's
                        // two-byte length (bytes 6 and 7). It is skipped when byte 3 equals 128,
                        // the bit masked off the size.
                        if (buffer.Length > 8 && buffer[3] != 128) firstEntry = BitConverter.ToUInt16(buffer, 6);
                        _info(args.AcceptSocket, "Data parsed: '{0}' SocketTime: '{1}'  ParseTime: '{2}' FirstEntity: '{3}'.", buffer.Length,
                            receiveMs, receive.Elapsed.TotalMilliseconds, firstEntry);
                    }
                    catch (Exception ex)
                    {
                        // A handler exception is wrapped with the remote end point and rethrown.
                        // The next receive has already been posted.
                        throw new Exception(string.Format("onReceivePacket:{0}.", args.AcceptSocket.RemoteEndPoint), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a ready-framed packet on new args that are not pooled; the bytes go out as given.
        /// Send(object, args) handles the completion.
        /// </summary>
        private void Send(Socket socket, byte[] packet)
        {
            var stopwatch = Stopwatch.StartNew();

            var senderEventArgs = new SocketAsyncEventArgs { UserToken = stopwatch };
            senderEventArgs.Completed += Send;
            senderEventArgs.SetBuffer(packet, 0, packet.Length);
            senderEventArgs.AcceptSocket = socket;

            if (socket.SendAsync(senderEventArgs)) return;

            Send(socket, senderEventArgs);
        }

        /// <summary>
        /// On failure the connection is closed through ProcessError. On success the size and
        /// elapsed time are logged and the args are disposed.
        /// </summary>
        private void Send(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success)
            {
                ProcessError(args, "Send");
                return;
            }

            var sendStopwatch = (Stopwatch) args.UserToken;
            sendStopwatch.Stop();
            int firstEntry = -1;
            if (args.Buffer.Length > 8 && args.Buffer[3] != 128) firstEntry = BitConverter.ToUInt16(args.Buffer, 6);

            _info(args.AcceptSocket, "Send completed: '{0}', SocketTime: '{1}', FirstEntity: '{2}'.", args.Buffer.Length,
                sendStopwatch.Elapsed.TotalMilliseconds, firstEntry);
            args.Dispose();
        }

        /// <summary>
        /// Returns the remote end point text for a registered handle, or null when the handle is
        /// unknown or the socket has no remote end point.
        /// </summary>
        public string GetEndPoint(int handle)
        {
            Socket socket;
            if (_sockets.TryGetValue(handle, out socket))
            {
                return socket.RemoteEndPoint == null ? null : socket.RemoteEndPoint.ToString();
            }
            return null;
        }

        /// <summary>
        /// Yields lazily, at enumeration time, the registered sockets that are still connected. Any
        /// negative handle selects all of them, and any other value selects at most one.
        /// </summary>
        IEnumerable<Socket> GetActiveSockets(int handle = -1)
        {
            if (handle > -1)
            {
                Socket socket;
                if (_sockets.TryGetValue(handle, out socket))
                {
                    if (socket.Connected) yield return socket;
                }
            }
            else
            {
                foreach (var socket in _sockets.Values)
                {
                    if (socket.Connected) yield return socket;
                }
            }
        }

        /// <summary>
        /// Does nothing until the pool holds at least maxSize args, then disposes up to portion of
        /// them. With 150 queued, maxSize 100 and portion 20, 130 remain.
        /// </summary>
        public void ClearQueue(int maxSize, int portion)
        {
            if (_queue.Count < maxSize) return;
            SocketAsyncEventArgs sendArgs;
            for (int i = 0; i < portion && _queue.TryDequeue(out sendArgs); i++) sendArgs.Dispose();
        }

        /// <summary>
        /// Returns args whose buffer window is exactly [0, packetSize). A pooled array is kept when
        /// it is large enough, so a pooled 1000-byte buffer asked for 300 bytes only has its window
        /// narrowed to 300.
        /// </summary>
        private SocketAsyncEventArgs GetSocketArgs(int packetSize)
        {
            SocketAsyncEventArgs sendArgs;
            if (!_queue.TryDequeue(out sendArgs))
            {
                sendArgs = new SocketAsyncEventArgs {UserToken = new SendEntityToken()};
                sendArgs.Completed += SendEntity;
                sendArgs.SetBuffer(new byte[packetSize], 0, packetSize);
            }
            else if (packetSize > sendArgs.Buffer.Length)
            {
                sendArgs.SetBuffer(new byte[packetSize], 0, packetSize);
            }
            else if (packetSize < sendArgs.Buffer.Length || sendArgs.Count != packetSize)
            {
                sendArgs.SetBuffer(0, packetSize);
            }

            return sendArgs;
        }

        /// <summary>
        /// Writes packetSize as a four-byte little-endian header, lets writeEntities fill the body,
        /// then sends. The token splits the time spent writing from the time spent sending.
        /// </summary>
        private void SendEntities(Socket socket, int entityCount, int packetSize, Action<byte[]> writeEntities, Action onFinished = null)
        {
            var sendArgs = GetSocketArgs(packetSize);
            var buffer = sendArgs.Buffer;
            var token = (SendEntityToken)sendArgs.UserToken;
            // onFinished runs once, after the packet has been sent successfully, and is then
            // detached from the token.
            if (onFinished != null) token.OnFinished += onFinished;
            token.StartWrite();
            buffer[0] = (byte)packetSize;
            buffer[1] = (byte)(packetSize >> 8);
            buffer[2] = (byte)(packetSize >> 16);
            buffer[3] = (byte)(packetSize >> 24);

            try
            {
                // If the writer throws, the error is logged and nothing is sent.
                writeEntities(buffer);
            }
            catch (Exception ex)
            {
                _info(socket, "SendEntities:{0}{1}", Environment.NewLine, ex);
                return;
            }

            sendArgs.AcceptSocket = socket;
            token.StartSend(entityCount);
            if (socket.SendAsync(sendArgs)) return;
            SendEntity(socket, sendArgs);
        }

        /// <summary>
        /// Computes the size once and sends a separate copy to every matching active socket. An
        /// entity over 65535 bytes is only logged, yet it still sets the result to true, so false
        /// means that no active socket matched.
        /// </summary>
        public bool SendEntity(object entity, Type type = null, int handle = -1)
        {
            int packetSize = _sizeOf(entity, type);
            bool result = false;

            foreach (var socket in GetActiveSockets(handle))
            {
                if (packetSize > ushort.MaxValue)
                {
                    _info(socket, "Сущность: '{0}' имеет размер: '{1}', это больше разрешенного '{2}'.", entity, packetSize, ushort.MaxValue);
                    result = true;
                    continue;
                }

                // Four bytes are added for the header, and the writer starts right after it.
                SendEntities(socket, 1, packetSize + 4, buffer =>
                {
                    int position = HeaderSize;
                    _write(entity, buffer, ref position, type);
                });

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Passes the entity, its size and the write delegate to the socket's Elevator instead of
        /// sending it directly. When the Elevator raises OnSend, the count and the first position
        /// bytes are framed and sent through SendEntities. The size limit and the result follow the
        /// rules of SendEntity.
        /// </summary>
        public bool SendEntityByElevator(object entity, Type type = null, int handle = -1)
        {
            var packetSize = _sizeOf(entity, type);
            var result = false;

            foreach (var socket in GetActiveSockets(handle))
            {
                if (packetSize > ushort.MaxValue)
                {
                    _info(socket, "Сущность: '{0}' имеет размер: '{1}', это больше разрешенного '{2}'.", entity, packetSize, ushort.MaxValue);
                    result = true;
                    continue;
                }

                _elevators.GetOrAdd(socket, s =>
                {
                    var elevator = new Elevator();
                    elevator.OnSend += (count, position, bytes) => SendEntities(s, count, position, buffer => Buffer.BlockCopy(bytes, 0, buffer, HeaderSize, position));
                    return elevator;
                }).Write(_write, type, entity, packetSize);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Sends on one given socket, and is the reply path that ReceiveEntity hands to its
        /// handlers. It returns true even when the entity is too large and only logged.
        /// </summary>
        public bool SendEntity<T>(T entity, Type type, Socket socket)
        {
            int packetSize = _sizeOf(entity, type);
            if (packetSize > ushort.MaxValue)
            {
                _info(socket, "Сущность: '{0}' имеет размер: '{1}', это больше разрешенного '{2}'.", entity, packetSize, ushort.MaxValue);
                return true;
            }

            SendEntities(socket, 1, packetSize + HeaderSize, buffer =>
            {
                int position = HeaderSize;
                _write(entity, buffer, ref position, type);
            });

            return true;
        }

        /// <summary>
        /// Packs entities back to back into packets of at most 65535 bytes including the header,
        /// and sends each packet to every matching socket. With sizes 30000, 30000 and 10000, the
        /// first two go out as a 60004-byte packet and the third follows as 10004 bytes.
        /// </summary>
        public bool SendEntities<T>(IEnumerable<T> entities, int handle = -1)
        {
            Type type = typeof (T);
            // A T of object passes a null type, the same as the untyped overloads do by default.
            if (type == typeof (object)) type = null;
            var packetSize = HeaderSize;
            var sendEntities = new List<KeyValuePair<T, int>>();

            foreach (var entity in entities)
            {
                var eSize = _sizeOf(entity, type);
                // The flush check comes before the oversize check, so an entity over 65535 bytes
                // first sends the pending batch and is then logged and skipped.
                if (packetSize + eSize > ushort.MaxValue)
                {
                    foreach (var socket in GetActiveSockets(handle))
                    {
                        SendEntities(socket, sendEntities.Count, packetSize, buffer =>
                        {
                            int position = HeaderSize;
                            // The writer runs inside SendEntities before that call returns, so
                            // clearing the list afterwards does not change the packet just built.
                            foreach (var entityPairs in sendEntities) _write(entityPairs.Key, buffer, ref position, type);
                        });
                    }
                    sendEntities.Clear();
                    packetSize = HeaderSize;
                }

                if (eSize > ushort.MaxValue)
                {
                    foreach (var socket in GetActiveSockets(handle))
                        _info(socket, "Сущность: '{0}' имеет размер: '{1}', что больше разрешенного.", entity, eSize);
                    continue;
                }

                sendEntities.Add(new KeyValuePair<T, int>(entity, eSize));
                packetSize += eSize;
            }

            // When the input is empty or every entity was oversized, the method returns true
            // without sending anything.
            if (!sendEntities.Any()) return true;

            foreach (var socket in GetActiveSockets(handle))
            {
                var write = _write;
                SendEntities(socket, sendEntities.Count, packetSize, buffer =>
                {
                    int position = HeaderSize;
                    foreach (var entityPairs in sendEntities) write(entityPairs.Key, buffer, ref position, type);
                });
            }

            return true;
        }

        /// <summary>
        /// Sends pre-framed bytes without copying them: each socket's args point directly at the
        /// caller's buffer, so it must stay unchanged until the sends complete. Returns true if at
        /// least one active socket matched.
        /// </summary>
        public bool SendEntity(int entityCount, int packetSize, byte[] buffer, int handle = -1, int offset = 0)
        {
            var sockets = GetActiveSockets(handle);
            if (sockets == null) return false;
            var result = false;
            foreach (var socket in sockets)
            {
                SocketAsyncEventArgs sendArgs;
                if (!_queue.TryDequeue(out sendArgs))
                {
                    sendArgs = new SocketAsyncEventArgs { UserToken = new SendEntityToken() };
                    sendArgs.Completed += SendEntity;
                }

                sendArgs.SetBuffer(buffer, offset, packetSize);
                var token = (SendEntityToken) sendArgs.UserToken;
                sendArgs.AcceptSocket = socket;
                token.StartSend(entityCount);
                // Several sockets can send from the same buffer at once, because sending only
                // reads it.
                if (!socket.SendAsync(sendArgs)) SendEntity(socket, sendArgs);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Arguments: a getter for the handle, the first entity's type, the entity count, the byte
        /// count and the buffer. The returned bool is not used here.
        /// </summary>
        public event Func<Func<int>, int, int, int, byte[], bool> OnSendEntityError;

        /// <summary>
        /// Completion for all pooled entity sends. On failure the body is dumped, OnSendEntityError
        /// is raised and the connection is closed, which also disposes the args. On success it
        /// logs, records statistics, runs onFinished and returns the args to the pool.
        /// </summary>
        private void SendEntity(object sender, SocketAsyncEventArgs args)
        {
            var token = (SendEntityToken) args.UserToken;
            token.StopSend();

            int firstEntry = -1;
            if (args.Buffer.Length > 8 && args.Buffer[3] != 128) firstEntry = BitConverter.ToUInt16(args.Buffer, 6);

            if (args.SocketError != SocketError.Success)
            {
                // Only the entities go into the dump, without the four-byte header, in the form
                // that SendBuffer reads back.
                SaveBuffer(args.Buffer, HeaderSize, args.Count - HeaderSize);
                var handler = OnSendEntityError;
                if (handler != null) handler(() => args.AcceptSocket.Handle.ToInt32(), firstEntry, token.EntityCount, args.Count, args.Buffer);
                ProcessError(args, "Send entity");
                return;
            }

            _info(args.AcceptSocket, "Send packet: '{0}'[{1}], Write: '{2:0.####}', Time: '{3:0.####}', First: '{4}'.",
                token.EntityCount, args.BytesTransferred, TicksInMs * token.WriteTime, TicksInMs * token.SendTime, firstEntry);
            // The times are passed as raw Stopwatch ticks, not milliseconds.
            _sendStat.Add(token.EntityCount, 1, args.BytesTransferred, (int)token.SendTime, (int)token.WriteTime, 0);
            token.SendFinished();
            _queue.Enqueue(args);
        }

        /// <summary>
        /// Tries the dump under LogPath first and falls back to the local one if that fails.
        /// </summary>
        public bool SaveBuffer(byte[] buffer, int offset, int size)
        {
            if (SaveBuffer(_dumpFileNet, buffer, offset, size)) return true;
            return SaveBuffer(_dumpFileLocal, buffer, offset, size);
        }

        /// <summary>
        /// Locks on the path string, then updates the four-byte slot at the start of the file and
        /// appends the data at the end. Any exception, or a null path, gives false.
        /// </summary>
        public bool SaveBuffer(string dumpPath, byte[] buffer, int offset, int size)
        {
            if (dumpPath == null) return false;
            var result = false;
            try
            {
                lock (dumpPath)
                {
                    using (
                        var fileStream = new FileStream(dumpPath, FileMode.OpenOrCreate,
                            FileAccess.Write, FileShare.ReadWrite, 1024))
                    {
                        // Because of operator precedence, the slot receives the file length before
                        // this append, or 4 when both the file and the data are empty. Saving 10
                        // bytes into an empty file writes 0 and gives 14 bytes; saving 8 more
                        // writes 14 and gives 22.
                        long size2 = fileStream.Length + size == 0 ? 4 : fileStream.Length;
                        fileStream.WriteByte((byte)size2);
                        fileStream.WriteByte((byte)(size2 >> 8));
                        fileStream.WriteByte((byte)(size2 >> 16));
                        fileStream.WriteByte((byte)(size2 >> 24));
                        fileStream.Position = fileStream.Length;
                        fileStream.Write(buffer, offset, size);
                    }
                }
                result = true;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Serializes one entity, without a header, into a pooled buffer of exactly its size,
        /// appends it to the dump and returns the args to the pool.
        /// </summary>
        public bool SaveEntity(object entity, Type type = null)
        {
            var packetSize = _sizeOf(entity, type);
            var sendArgs = GetSocketArgs(packetSize);

            var offset = 0;
            _write(entity, sendArgs.Buffer, ref offset, type);

            var result = SaveBuffer(sendArgs.Buffer, 0, packetSize);
            _queue.Enqueue(sendArgs);
            return result;
        }

        /// <summary>
        /// Replays a dump image: a four-byte slot, then entities each starting with a two-byte
        /// length that counts itself. Consecutive entities are grouped into packets of at most
        /// 999999 bytes, and the four bytes before each group are reused as its header. Each packet
        /// is copied out and broadcast. With entities of 10 and 20 bytes, one packet of 34 bytes is
        /// sent.
        /// </summary>
        private bool SendBuffer(byte[] buffer)
        {
            var entityCount = 0;
            var packetSize = 4;
            var start = 0;
            var position = 4;
            var sendCount = 0;
            var errorCount = 0;
            var bufferSize = buffer.Length;
            var maxSize = 999999;

            while (position < bufferSize)
            {
                var entitySize = BitConverter.ToUInt16(buffer, position);

                // A zero length stops the walk.
                if (entitySize == 0) break;

                // When adding this entity would pass the limit, the group is sent without it, and
                // the entity starts the next group at the same position.
                var sendPart = packetSize + entitySize > maxSize;
                var sendRest = false;

                if (!sendPart) sendRest = position + entitySize == bufferSize;

                if (sendPart || sendRest)
                {
                    if (sendRest)
                    {
                        packetSize += entitySize;
                        position += entitySize;
                        entityCount++;
                    }

                    buffer[start] = (byte) packetSize;
                    buffer[start + 1] = (byte) (packetSize >> 8);
                    buffer[start + 2] = (byte) (packetSize >> 16);
                    buffer[start + 3] = (byte) (packetSize >> 24);
                    var packet = new byte[packetSize];
                    Buffer.BlockCopy(buffer, start, packet, 0, packetSize);
                    if (SendEntity(entityCount, packetSize, packet)) sendCount++;
                    else errorCount++;

                    if (sendRest) break;

                    // The next header overwrites the last four bytes of the previous group. That
                    // group was already copied into its own packet, so the sent data is
                    // unaffected.
                    start = position - 4;
                    entityCount = 0;
                    packetSize = 4;
                    continue;
                }

                packetSize += entitySize;
                position += entitySize;
                entityCount++;
            }

            // True only if at least one packet went out and none failed.
            return sendCount > 0 && errorCount == 0;
        }

        /// <summary>
        /// A missing file counts as success. Otherwise the whole file is read and replayed, and any
        /// exception gives false.
        /// </summary>
        private bool SendFile(string fileName)
        {
            if (!File.Exists(fileName)) return true;
            var result = false;
            try
            {
                lock (fileName)
                {
                    byte[] buffer;
                    using (
                        var fileStream = new FileStream(fileName, FileMode.Open,
                            FileAccess.Read, FileShare.ReadWrite, 1024))
                    {
                        buffer = new byte[fileStream.Length];
                        fileStream.Read(buffer, 0, buffer.Length);
                    }
                    if (!SendBuffer(buffer)) return false;
                }
                result = true;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// The local dump is sent first, and the one under LogPath only if that succeeded. Neither
        /// file is deleted here; RemoveDump does that.
        /// </summary>
        public bool SendDump()
        {
            return SendFile(_dumpFileLocal) && SendFile(_dumpFileNet);
        }

        /// <summary>
        /// Deletes the file if it exists and swallows any error.
        /// </summary>
        public void RemoveFile(string fileName)
        {
            try
            {
                lock (fileName)
                {
                    if (File.Exists(fileName)) File.Delete(fileName);
                }
            }
            catch
            {
            }
        }

        public void RemoveDump()
        {
            RemoveFile(_dumpFileLocal);
            RemoveFile(_dumpFileNet);
        }

        /// <summary>
        /// Arguments: handle, entity, logger, and a sender that replies on the same socket.
        /// </summary>
        public event Action<int, object, Action<string>, Send<object>> OnReceiveEntity;

        /// <summary>
        /// Parses entities straight from the receive buffer. Unparsed bytes are moved to the start,
        /// and the next read appends after them. token.PacketSize holds the offset, counted from
        /// the buffer start, at which the current packet ends; each time parsing reaches it, a new
        /// header is read there. Locals restart on every callback, so all state between reads lives
        /// in the token and the buffer.
        /// </summary>
        private void ReceiveEntity(object sender, SocketAsyncEventArgs args)
        {
            var onReceiveEntity = OnReceiveEntity;
            if (onReceiveEntity == null) throw new Exception("OnReceiveEntity is null.");

            var socket = args.AcceptSocket;
            var token = (ReceiveEntityToken)args.UserToken;
            var offset = 0;
            var count = 0;
            var entityCount = 0;
            int entityPosition = 0;
            long totalReceive = 0;
            long totalParse = 0;
            var receiveErrorCount = 0;

            do
            {
                // Time spent waiting for data goes into ReceiveTime here; StartReceive after
                // parsing adds to ParseTime.
                token.StopReceive();

                if (args.SocketError != SocketError.Success)
                {
                    ProcessError(args, "Receive entity");
                    return;
                }

                // Zero bytes means the peer closed; the break still reaches the statistics update
                // below.
                if (args.BytesTransferred == 0)
                {
                    receiveErrorCount++;
                    ProcessError(args, "Empty packet");
                    break;
                }

                // End of valid data: the leftover bytes kept at the front plus the bytes just
                // received.
                var left = args.BytesTransferred + args.Offset;

                // At least eight unread bytes must be present, enough for a header plus the first
                // entity's length and type.
                while (offset + 7 < left)
                {
                    if (offset == token.PacketSize)
                    {
                        // Finishes the log and totals for the previous packet. entityCount
                        // accumulates packet sizes in bytes.
                        if (entityPosition > 0)
                        {
                            token.StartReceive();
                            _info(socket, "Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.",
                                entityPosition, token.StartPacketSize, TicksInMs * token.ReceiveTime, TicksInMs * token.ParseTime,
                                token.FirstEntityType);
                            count++;
                            entityCount += token.StartPacketSize;
                            totalReceive += token.ReceiveTime;
                            totalParse += token.ParseTime;
                            token.ReceiveTime = 0;
                            token.ParseTime = 0;
                            entityPosition = 0;
                        }
                        // Restart adds the new size. At a boundary PacketSize equals offset, so a
                        // boundary at 20 and a size of 40 give an end of 60.
                        token.Restart(BitConverter.ToInt32(args.Buffer, offset), BitConverter.ToUInt16(args.Buffer, offset + 6));
                        offset += HeaderSize;
                    }

                    entityPosition++;

                    var length = BitConverter.ToUInt16(args.Buffer, offset);
                    // A zero length, or one greater than PacketSize, closes the connection.
                    if (length > token.PacketSize || length == 0)
                    {
                        ProcessError(args, string.Format("Entity size '{0}' more than packet size '{1}'.", length, token.PacketSize));
                        return;
                    }

                    // When the entity is not yet complete in the buffer, parsing stops and waits
                    // for more bytes.
                    if (length > left - offset)
                    {
                        if (offset == 0 && length > args.Buffer.Length)
                        {
                            ProcessError(args,
                                string.Format("The buffer({0}) is not big enough for entity: {1}({2}).", args.Buffer.Length,
                                    BitConverter.ToUInt16(args.Buffer, 2), length));
                            return;
                        }
                        break;
                    }

                    try
                    {
                        // _read advances offset past the entity. Null results are not delivered.
                        var obj = _read(args.Buffer, ref offset);
                        if (obj != null) onReceiveEntity(token.Handle, obj, s => _info(socket, s, null),
                            (sendEntity, type) => SendEntity(sendEntity, type, socket));
                    }
                    catch (Exception ex)
                    {
                        _info(socket, "Wrong enity. PacketSize: {0}. DataCount: {1}.{2}{3}{4}{5}{6}{7}", token.PacketSize,
                            args.BytesTransferred + args.Offset, Environment.NewLine, ex.Message, Environment.NewLine, ex.StackTrace,
                            Environment.NewLine, Convert.ToBase64String(args.Buffer));
                        // After a parse failure the whole buffer is logged as Base64 and all state
                        // is dropped. With offset, left and PacketSize at zero, the next read is
                        // treated as the start of a new packet.
                        offset = 0;
                        left = 0;
                        token.PacketSize = 0;
                        entityPosition = 0;
                    }
                }

                // A negative remainder means reading went past the received data, and the
                // connection is closed.
                var remainder = left - offset;

                if (remainder > 0)
                {
                    // Example: left 30 and offset 24 move 6 bytes to the front, PacketSize 60
                    // becomes 36, and the next read begins at offset 6.
                    Buffer.BlockCopy(args.Buffer, offset, args.Buffer, 0, remainder);
                }
                else if (remainder < 0)
                {
                    ProcessError(args, string.Format("The remainder '{0}' less than 0, Buffer: '{1}', Offset: '{2}', BytesTransferred: '{3}'.", remainder, Convert.ToBase64String(args.Buffer), args.Offset, args.BytesTransferred));
                    return;
                }

                args.SetBuffer(remainder, args.Buffer.Length - remainder);
                token.PacketSize -= offset;
                token.StartReceive();
                offset = 0;

                if (entityPosition > 0)
                {
                    _info(socket, "Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", entityPosition,
                        token.StartPacketSize, TicksInMs * token.ReceiveTime, TicksInMs * token.ParseTime, token.FirstEntityType);
                    count++;
                    entityCount += token.StartPacketSize;
                    totalReceive += token.ReceiveTime;
                    totalParse += token.ParseTime;
                    // Clearing the times keeps them from being counted again at the next boundary.
                    token.ReceiveTime = 0;
                    token.ParseTime = 0;
                }
            } while (!socket.ReceiveAsync(args));

            // Reached only when a receive is left pending or a zero-byte read ends the loop.
            _receiveStat.Add(entityPosition, count, entityCount, (int)totalReceive, (int)totalParse, receiveErrorCount);
        }

        /// <summary>
        /// The same parsing as ReceiveEntity, driven by BeginReceive and EndReceive on a
        /// StateObject. Each callback parses what has arrived and re-arms with the leftover count
        /// as the offset. An EndReceive failure raises OnError with Fault.
        /// </summary>
        private void EndReceiveEntity(IAsyncResult ar)
        {
            // Retrieve the state object and the handler socket
            // from the asynchronous state object.
            var stateObject = (StateObject)ar.AsyncState;
            int read;

            try
            {
                // Read data from the client socket. 
                read = stateObject.Socket.EndReceive(ar);
            }
            catch (Exception)
            {
                var error = OnError;
                if (error != null) error(stateObject.Handle, SocketError.Fault, t => _info(stateObject.Socket, t, null));
                return;
            }

            var onReceiveEntity = OnReceiveEntity;
            if (onReceiveEntity == null) throw new Exception("OnReceiveEntity is null.");
            var socket = stateObject.Socket;
            var token = stateObject.Token;
            var handle = socket.Handle.ToInt32();
            var offset = 0;
            var count = 0;
            var entityCount = 0;
            int entityPosition = 0;
            long totalReceive = 0;
            long totalParse = 0;

            token.StopReceive();
            var left = read + stateObject.Offset;

            // When nothing arrived and nothing is left over, it simply re-arms.
            if (left == 0)
            {
                stateObject.BeginReceive(EndReceiveEntity);
                return;
            }

            while (offset + 7 < left)
            {
                if (offset == token.PacketSize)
                {
                    if (entityPosition > 0)
                    {
                        token.StartReceive();
                        _info(socket, "Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", entityPosition,
                            token.StartPacketSize, TicksInMs * token.ReceiveTime, TicksInMs * token.ParseTime, token.FirstEntityType);
                        count++;
                        entityCount += token.StartPacketSize;
                        totalReceive += token.ReceiveTime;
                        totalParse += token.ParseTime;
                        token.ReceiveTime = 0;
                        token.ParseTime = 0;
                        entityPosition = 0;
                    }
                    token.Restart(BitConverter.ToInt32(stateObject.Buffer, offset), BitConverter.ToUInt16(stateObject.Buffer, offset + 6));
                    offset += HeaderSize;
                }

                entityPosition++;

                var length = BitConverter.ToUInt16(stateObject.Buffer, offset);
                // A bad length returns without closing, reporting or re-arming, so no more data is
                // read through this state object.
                if (length > token.PacketSize)
                {
                    return;
                }

                if (length > left - offset)
                {
                    if (offset == 0 && length > stateObject.Buffer.Length)
                    {
                        return;
                    }
                    break;
                }

                try
                {
                    var obj = _read(stateObject.Buffer, ref offset);
                    if (obj != null) onReceiveEntity(handle, obj, text => _info(socket, text, null),
                        (sendEntity, type) => SendEntity(sendEntity, type, socket));
                }
                catch (Exception ex)
                {
                    // Parse errors are logged, and parsing carries on from the current offset.
                    _info(socket, "Wrong enity(End). PacketSize: {0}. DataCount: {1}.{2}{3}{4}{5}", token.PacketSize,
                        read + stateObject.Offset, Environment.NewLine, ex.Message, Environment.NewLine, ex.StackTrace);
                }
            }

            var remainder = left - offset;

            if (remainder > 0)
            {
                Buffer.BlockCopy(stateObject.Buffer, offset, stateObject.Buffer, 0, remainder);
            }

            token.PacketSize -= offset;
            token.StartReceive();

            if (entityPosition > 0)
            {
                _info(socket, "Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", entityPosition,
                    token.StartPacketSize, TicksInMs * token.ReceiveTime, TicksInMs * token.ParseTime, token.FirstEntityType);
                count++;
                entityCount += token.StartPacketSize;
                totalReceive += token.ReceiveTime;
                totalParse += token.ParseTime;
                token.ReceiveTime = 0;
                token.ParseTime = 0;
            }

            // The next read appends after the moved remainder.
            stateObject.BeginReceive(EndReceiveEntity, remainder);
            _receiveStat.Add(entityPosition, count, entityCount, (int)totalReceive, (int)totalParse, 0);
        }

        /// <summary>
        /// Blocking counterpart of ReceiveEntity that loops on the calling thread with synchronous
        /// Receive calls. A socket error removes the registration, raises OnError and returns.
        /// </summary>
        private void SyncReceiveEntity(Socket socket)
        {
            var onReceiveEntity = OnReceiveEntity;
            if (onReceiveEntity == null) throw new Exception("OnReceiveEntity is null.");

            var token = new ReceiveEntityToken(socket.Handle.ToInt32());
            var buffer = new byte[ushort.MaxValue];
            int receiveOffset = 0;
            int read;
            int count = 0;
            var handle = token.Handle;
            int entityCount = 0;
            var entityPosition = 0;
            long totalReceive = 0;
            long totalParse = 0;
            int iteration = 0;

            while (true)
            {
                int offset = 0;
                SocketError error;
                read = socket.Receive(buffer, receiveOffset, buffer.Length - receiveOffset, SocketFlags.None, out error);

                if (error != SocketError.Success)
                {
                    Interlocked.Increment(ref _totalErrorCount);
                    _sockets.TryRemove(handle, out socket);
                    _info(socket, "{0} SocketError:{1}.", "Receive entity", error);
                    var onError = OnError;
                    if (onError != null) onError(handle, error, t => _info(socket, t, null));
                    return;
                }

                if (read != 0)
                {
                    token.StopReceive();
                    var left = read + receiveOffset;

                    while (offset + 7 < left)
                    {
                        if (offset == token.PacketSize)
                        {
                            if (entityPosition > 0)
                            {
                                token.StartReceive();
                                _info(socket, "Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", entityPosition,
                                    token.StartPacketSize, TicksInMs * token.ReceiveTime, TicksInMs * token.ParseTime, token.FirstEntityType);
                                count++;
                                entityCount += token.StartPacketSize;
                                totalReceive += token.ReceiveTime;
                                totalParse += token.ParseTime;
                                token.ReceiveTime = 0;
                                token.ParseTime = 0;
                                entityPosition = 0;
                            }
                            token.Restart(BitConverter.ToInt32(buffer, offset), BitConverter.ToUInt16(buffer, offset + 6));
                            offset += HeaderSize;
                        }

                        entityPosition++;

                        var length = BitConverter.ToUInt16(buffer, offset);
                        if (length > token.PacketSize)
                        {
                            return;
                        }

                        if (length > left - offset)
                        {
                            if (offset == 0 && length > buffer.Length)
                            {
                                return;
                            }
                            break;
                        }

                        try
                        {
                            var obj = _read(buffer, ref offset);
                            if (obj != null) onReceiveEntity(handle, obj, text => _info(socket, text, null),
                                (sendEntity, type) => SendEntity(sendEntity, type, socket));
                        }
                        catch (Exception ex)
                        {
                            _info(socket, "Wrong enity(Sync). PacketSize: {0}. DataCount: {1}.{2}{3}{4}{5}",
                                token.PacketSize, left, Environment.NewLine, ex.Message, Environment.NewLine, ex.StackTrace);
                        }
                    }

                    // The unparsed tail moves to the front, and the next Receive appends after it.
                    receiveOffset = left - offset;

                    if (receiveOffset > 0) Buffer.BlockCopy(buffer, offset, buffer, 0, receiveOffset);

                    token.PacketSize -= offset;
                    token.StartReceive();

                    if (entityPosition > 0)
                    {
                        _info(socket, "Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", entityPosition,
                            token.StartPacketSize, TicksInMs * token.ReceiveTime, TicksInMs * token.ParseTime, token.FirstEntityType);
                        count++;
                        entityCount += token.StartPacketSize;
                        totalReceive += token.ReceiveTime;
                        totalParse += token.ParseTime;
                        token.ReceiveTime = 0;
                        token.ParseTime = 0;
                    }

                    // When a pass that received data runs with the counter at 10, the accumulated
                    // statistics are recorded and the counters reset.
                    if (iteration == 10)
                    {
                        _receiveStat.Add(entityPosition, count, entityCount, (int)totalReceive, (int)totalParse, 0);
                        iteration = 0;
                        entityPosition = 0;
                        count = 0;
                        entityCount = 0;
                        totalReceive = 0;
                        totalParse = 0;
                    }
                }

                iteration++;
            }
        }

        /// <summary>
        /// Per-socket state for the BeginReceive path: a 65535-byte buffer, the socket, its handle,
        /// a parse token and the leftover count. A failure to start a receive is reported as Fault
        /// with a logger that does nothing.
        /// </summary>
        class StateObject
        {
            private readonly Action<int, SocketError, Action<string>> _onError;
            public readonly byte[] Buffer = new byte[ushort.MaxValue];
            public readonly Socket Socket;
            public readonly int Handle;
            public readonly ReceiveEntityToken Token;
            public int Offset;

            public StateObject(Action<int, SocketError, Action<string>> onError, Socket socket)
            {
                _onError = onError;
                Socket = socket;
                Handle = socket.Handle.ToInt32();
                Token = new ReceiveEntityToken(Handle);
            }

            public void BeginReceive(AsyncCallback callback, int offset = 0)
            {
                try
                {
                    Offset = offset;
                    Socket.BeginReceive(Buffer, Offset, Buffer.Length-Offset, SocketFlags.None, callback, this);
                }
                catch (Exception)
                {
                    _onError(Handle, SocketError.Fault, t => { });
                }
            }
        }

        /// <summary>
        /// Timestamps for one pooled send. StartWrite marks the start of serialization, StartSend
        /// records WriteTime, and StopSend records SendTime, all in Stopwatch ticks. Args reused by
        /// SendEntity(int, ...) skip StartWrite, so their WriteTime runs from the previous mark.
        /// </summary>
        class SendEntityToken
        {
            private long _currentTime;
            public int EntityCount { get; private set; }

            public long WriteTime { get; private set; }
            public long SendTime { get; private set; }

            public void StartWrite()
            {
                _currentTime = Stopwatch.GetTimestamp();
            }

            public void StartSend(int entityCount)
            {
                EntityCount = entityCount;
                var current = Stopwatch.GetTimestamp();
                WriteTime = current - _currentTime;
                _currentTime = current;
            }

            public void StopSend()
            {
                var current = Stopwatch.GetTimestamp();
                SendTime = current - _currentTime;
                _currentTime = current;
            }

            /// <summary>
            /// Handlers run once after a successful send and are then cleared, so they never fire
            /// for a later packet that reuses the args.
            /// </summary>
            public event Action OnFinished;

            public void SendFinished()
            {
                var onFinished = OnFinished;
                if (onFinished == null) return;
                onFinished();
                OnFinished = null;
            }
        }

        /// <summary>
        /// Per-connection parse state. PacketSize is the end of the current packet, counted from
        /// the buffer start. StartPacketSize and FirstEntityType come from the latest header and
        /// are used for logging. ReceiveTime and ParseTime add up ticks until the caller resets
        /// them.
        /// </summary>
        class ReceiveEntityToken
        {
            public int Handle { get; private set; }

            public int StartPacketSize;
            public int FirstEntityType;

            public int PacketSize;
            public long ReceiveTime;
            public long ParseTime;

            private long _startReceive;
            private long _stopReceive;

            public ReceiveEntityToken(int handle)
            {
                Handle = handle;
                _startReceive = Stopwatch.GetTimestamp();
                _stopReceive = _startReceive;
            }

            /// <summary>
            /// Ends a parse interval and starts a wait interval; StopReceive does the reverse.
            /// </summary>
            public void StartReceive()
            {
                _startReceive = Stopwatch.GetTimestamp();
                ParseTime += _startReceive - _stopReceive;
            }

            public void StopReceive()
            {
                _stopReceive = Stopwatch.GetTimestamp();
                ReceiveTime += _stopReceive - _startReceive;
            }

            public void Restart(int packetSize, ushort firstEntityType)
            {
                StartPacketSize = packetSize;
                PacketSize += packetSize;
                FirstEntityType = firstEntityType;
            }
        }


        /// <summary>
        /// Passes each chunk to OnReceiveRaw and only then posts the next receive into the same
        /// buffer, so the handler must copy any bytes it keeps. Reply sends get no Completed
        /// handler, and their results are not checked.
        /// </summary>
        private void ReceiveRaw(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success || args.BytesTransferred == 0)
            {
                ProcessError(args, "Receive header");
                return;
            }
            var onReceiveRaw = OnReceiveRaw;
            if (onReceiveRaw == null) return;
            onReceiveRaw(args.BytesTransferred, args.Buffer, s => { },
                (size, bytes) =>
                {
                    var senderEventArgs = new SocketAsyncEventArgs();
                    senderEventArgs.SetBuffer(bytes, 0, size);
                    senderEventArgs.AcceptSocket = args.AcceptSocket;
                    args.AcceptSocket.SendAsync(senderEventArgs);
                });

            if (!args.AcceptSocket.ReceiveAsync(args)) ReceiveRaw(args.AcceptSocket, args);
        }

        /// <summary>
        /// Builds one framed packet with a little-endian header equal to the total length. An
        /// ICollection&lt;object&gt; is written element by element after a single header (10 and 6
        /// bytes give 20), and any other object as one entity. Generic collections of other element
        /// types, such as List&lt;string&gt;, are not ICollection&lt;object&gt; and take the
        /// single-entity branch.
        /// </summary>
        public byte[] CreatePacket(object entity)
        {
            var array = entity as ICollection<object>;
            if (array != null)
            {
                var size = HeaderSize;
                foreach (var o in array) size += _sizeOf(o, null);
                var buffer = new byte[size];
                buffer[0] = (byte)size;
                buffer[1] = (byte)(size >> 8);
                buffer[2] = (byte)(size >> 16);
                buffer[3] = (byte)(size >> 24);
                var position = HeaderSize;
                foreach (var o in array) _write(o, buffer, ref position, null);
                return buffer;
            }
            else
            {
                var size = _sizeOf(entity, null) + HeaderSize;
                var buffer = new byte[size];
                buffer[0] = (byte)size;
                buffer[1] = (byte)(size >> 8);
                buffer[2] = (byte)(size >> 16);
                buffer[3] = (byte)(size >> 24);
                var position = HeaderSize;
                _write(entity, buffer, ref position, null);
                return buffer;
            }
        }
    }
}
