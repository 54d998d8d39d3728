/*
 * Runs a length-prefixed binary protocol over TCP, with SslStream for outgoing client connections
 * and plain sockets for accepted ones. Client connections finish the SSL client handshake, are
 * registered in _sockets by handle, and then run a read loop that splits the stream into packets
 * and entities, decodes them with _read and raises OnReceiveEntity. Outgoing entities are sized
 * with _sizeOf and written by _write after a 4-byte total-length header. They then go through
 * SslStreamSafe, which lets one write run at a time, and finished send tokens return to the pool
 * in _queue. Failures remove the handle from _sockets, raise OnError and close the socket or
 * stream. Error counts and per-direction NetStat figures build up until ReadTotals collects them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NetProtocol.Entities;
using NetProtocol.Interfaces;
using NetProtocol.Delegates;

namespace NetProtocol.Managers
{
    /// <summary>
    /// When a public send method gets a handle of -1 it targets every connected socket in _sockets;
    /// any other value targets only that handle.
    /// </summary>
    public sealed class SocketManagerSsl : ISocketManager
    {
        #region Log

        /// <summary>
        /// Chosen once in the constructor from the NetProtocol.LogSocketManager setting; in all
        /// other cases it is a no-op lambda, so every path can call it without checking whether
        /// logging is on.
        /// </summary>
        private readonly CallInfo _info;

        /// <summary>
        /// socket may be null; objects are format arguments, and the chosen lambda appends its own
        /// fields after them.
        /// </summary>
        private delegate void CallInfo(Socket socket, string text, params object[] objects);

        #endregion

        #region Fields

        /// <summary>
        /// Every packet starts with this many bytes holding the total packet length, header
        /// included, written little-endian as in ProcessEntities and CreatePacket.
        /// </summary>
        private const int HeaderSize = 4;
        // The size takes the header's three low bytes, as Packer and BufferPacketExtractor read it.
        private const int MaxPacketSize = 0xFFFFFF;

        /// <summary>
        /// Incremented by both ProcessError overloads; ReadTotals subtracts what it has read.
        /// </summary>
        private int _totalErrorCount;
        /// <summary>
        /// Counts receives re-armed in ReceiveData that completed synchronously and were handed to
        /// a task.
        /// </summary>
        private int _totalSyncCountTask;

        /// <summary>
        /// Turns Stopwatch ticks into milliseconds; with a 10,000,000 Hz frequency this is 0.0001,
        /// so 25,000 ticks log as 2.5 ms.
        /// </summary>
        private static readonly double TicksInMs = 1000d / Stopwatch.Frequency;

        /// <summary>
        /// SslStream does not accept a second BeginWrite while one is pending. This subclass keeps
        /// at most one base write outstanding and replays later writes in order from a queue.
        /// </summary>
        public sealed class SslStreamSafe : SslStream
        {
            /// <summary>
            /// 1 while a base write is in flight and 0 when idle; it is only changed with
            /// Interlocked calls.
            /// </summary>
            private int _writeSync;
            /// <summary>
            /// Each entry pairs a private copy of the bytes with the caller's callback and state,
            /// so a queued write later completes through the same callback it would have had.
            /// </summary>
            private readonly ConcurrentQueue<KeyValuePair<byte[], KeyValuePair<AsyncCallback, object>>> _writeQueue =
                new ConcurrentQueue<KeyValuePair<byte[], KeyValuePair<AsyncCallback, object>>>();

            public SslStreamSafe(Stream innerStream) : base(innerStream) {}

            /// <summary>
            /// Hides, not overrides, the base BeginWrite and returns no IAsyncResult. The queuing
            /// therefore applies only to calls made through an SslStreamSafe-typed reference, which
            /// is how this class calls it.
            /// </summary>
            public void BeginWrite(byte[] buffer, int offset, int count, AsyncCallback asyncCallback, object asyncState)
            {
                // Winning the 0→1 swap means nothing is in flight, so the caller's array goes
                // straight to the stream without a copy.
                if (Interlocked.CompareExchange(ref _writeSync, 1, 0) == 0)
                {
                    base.BeginWrite(buffer, offset, count, asyncCallback, asyncState);
                }
                else
                {
                    // Copying the bytes keeps the queued write independent of later changes to the
                    // caller's array.
                    var buff = new byte[count];
                    Buffer.BlockCopy(buffer, offset, buff, 0, count);
                    _writeQueue.Enqueue(new KeyValuePair<byte[], KeyValuePair<AsyncCallback, object>>(buff, new KeyValuePair<AsyncCallback, object>(asyncCallback, asyncState)));
                    // Covers the case where the in-flight write finished and released the flag
                    // between the failed swap and the Enqueue; without this the item could wait
                    // with no write to drain it.
                    WriteNext();
                }
            }

            /// <summary>
            /// Every callback given to BeginWrite must call this for the chain to continue. It ends
            /// the current write and then either starts the next queued write, keeping the flag at
            /// 1, or releases the flag.
            /// </summary>
            public override void EndWrite(IAsyncResult asyncResult)
            {
                base.EndWrite(asyncResult);
                KeyValuePair<byte[], KeyValuePair<AsyncCallback, object>> args;
                if (_writeQueue.TryDequeue(out args))
                {
                    // The next write reuses the caller's own callback and state, so its completion
                    // also arrives back in EndWrite.
                    base.BeginWrite(args.Key, 0, args.Key.Length, args.Value.Key, args.Value.Value);
                    return;
                }
                // The release only succeeds from 1; any other value means EndWrite ran without a
                // claimed write, and that is raised as an exception.
                if (Interlocked.CompareExchange(ref _writeSync, 0, 1) != 1)
                {
                    throw new Exception("Ошибка закрытия асинхронного метода");
                }
                // Picks up an item enqueued after the empty TryDequeue but before the flag was
                // released.
                WriteNext();
            }

            /// <summary>
            /// Starts at most one queued write. It loops only while items remain and the flag can
            /// be claimed.
            /// </summary>
            private void WriteNext()
            {
                while (!_writeQueue.IsEmpty && Interlocked.CompareExchange(ref _writeSync, 1, 0) == 0)
                {
                    KeyValuePair<byte[], KeyValuePair<AsyncCallback, object>> args;
                    if (_writeQueue.TryDequeue(out args))
                    {
                        base.BeginWrite(args.Key, 0, args.Key.Length, args.Value.Key, args.Value.Value);
                        return;
                    }
                    // Another thread took the item after this thread claimed the flag, so the flag
                    // is released and the loop checks the queue again.
                    Interlocked.Exchange(ref _writeSync, 0);
                }
            }
        }

        /// <summary>
        /// Raised from the write callback with a lazy handle getter, the first entity type, the
        /// entity count, 0 and the packet buffer; the returned bool is not used here.
        /// </summary>
        public event Func<Func<int>, int, int, int, byte[], bool> OnSendEntityError;

        /// <summary>
        /// Keyed by socket handle as an int. Connect adds entries; ProcessError and StopSockets
        /// remove them, so a removed handle drops out of every broadcast.
        /// </summary>
        private readonly ConcurrentDictionary<int, KeyValuePair<Socket, SslStreamSafe>> _sockets =
            new ConcurrentDictionary<int, KeyValuePair<Socket, SslStreamSafe>>();

        /// <summary>
        /// Pool of completed send tokens. A dequeued token is reused only for the same stream;
        /// otherwise it is dropped and a new one is made.
        /// </summary>
        private readonly ConcurrentQueue<SendEntityToken> _queue = new ConcurrentQueue<SendEntityToken>();

        /// <summary>
        /// Arguments: local endpoint, remote endpoint, handle, a log callback and a callback that
        /// sends already framed bytes on the plain socket.
        /// </summary>
        public event Action<string, string, int, Action<string>, Action<byte[]>> OnAccept;

        /// <summary>
        /// Raised before the SSL handshake and before the socket is added to _sockets. Its send
        /// callback looks the handle up in _sockets only when it is called.
        /// </summary>
        public event Action<string, int, Action<string>, Action<byte[]>> OnConnected;

        /// <summary>
        /// Receives the whole packet, header included, as assembled by ReceiveData.
        /// </summary>
        public event Action<int, byte[], Action<string>, Action<byte[]>> OnReceivePacket;

        /// <summary>
        /// Only checked in StartReadSocket, to decide whether to start the 240-byte raw read.
        /// </summary>
        public event Action<int, byte[], Action<string>, Action<int, byte[]>> OnReceiveRaw;

        /// <summary>
        /// Arguments: handle, socket error code and a log callback bound to that socket.
        /// </summary>
        public event Action<int, SocketError, Action<string>> OnError;

        private readonly ILogger _logger = Logger.Instace;
        private readonly INetStat _sendStat = new NetStat();
        private readonly INetStat _receiveStat = new NetStat();

        #endregion

        #region Initialization

        /// <summary>
        /// logFile becomes the prefix of log section names. The three optional delegates are passed
        /// straight to ConvertBuilder.
        /// </summary>
        public SocketManagerSsl(string logFile = "", Func<ushort, string, int, string, bool> needMapRow = null,
            Func<Type, MethodInfo> useReadDelegate = null, Func<ushort, string, int, int> logData = null)
        {
            int logSockets;
            // A missing or non-numeric setting falls through to the no-op logger at the end.
            if (int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogSocketManager"], out logSockets))
            {
                // Mode 1 logs everything into one section, logFile\Socket, and puts the thread id,
                // endpoint and handle inside each line.
                if (logSockets == 1)
                {
                    _info = (socket, text, objects) =>
                    {
                        var sectionName = string.Intern(logFile + "\\Socket");
                        if (objects == null)
                        {
                            if(socket == null)
                                _logger.AddInfo("<{0}> {1}", sectionName, Thread.CurrentThread.ManagedThreadId, text);
                            else
                                _logger.AddInfo("<{0}>[{1}]({2}) {3}", sectionName, Thread.CurrentThread.ManagedThreadId,
                                    socket.Connected ? socket.RemoteEndPoint : socket.LocalEndPoint, socket.Handle, text);
                        }
                        else
                        {
                            if (socket == null)
                            {
                                // Doubled braces in Format come out as literal braces, so the
                                // result is a new format string. With two arguments, "x {0} {1}"
                                // becomes "<{2}> x {0} {1}" and the thread id is added as
                                // objects[2].
                                text = string.Intern(string.Format("<{{{0}}}> {1}", objects.Length, text));
                                Array.Resize(ref objects, objects.Length + 1);
                                objects[objects.Length - 1] = Thread.CurrentThread.ManagedThreadId;
                                _logger.AddInfo(text, sectionName, objects);
                            }
                            else
                            {
                                // With two arguments the prefix becomes "<{2}>[{3}]({4})", filled
                                // from the thread id, endpoint and handle appended at indexes 2, 3
                                // and 4.
                                text = string.Intern(string.Format("<{{{0}}}>[{{{1}}}]({{{2}}}) {3}", objects.Length,
                                    objects.Length + 1, objects.Length + 2, text));
                                Array.Resize(ref objects, objects.Length + 3);
                                objects[objects.Length - 3] = Thread.CurrentThread.ManagedThreadId;
                                // A connected socket is labelled by its remote endpoint; otherwise
                                // the local one is used.
                                objects[objects.Length - 2] = socket.Connected ? socket.RemoteEndPoint : socket.LocalEndPoint;
                                objects[objects.Length - 1] = socket.Handle;
                                _logger.AddInfo(text, sectionName, objects);
                            }
                        }
                    };
                }
                else if (logSockets == 2)
                {
                    // Mode 2 gives each socket its own section named from handle and endpoint, so
                    // each line carries only the thread id.
                    _info = (socket, text, objects) =>
                    {
                        string sectionName;
                        if (socket != null)
                        {
                            if (socket.Connected)
                            {
                                // The casts to IPEndPoint hold because every socket here is
                                // created with AddressFamily.InterNetwork.
                                sectionName = string.Intern(string.Format("{0}\\Socket\\{1}[{2} {3}]", logFile, socket.Handle,
                                    ((IPEndPoint) socket.RemoteEndPoint).Address, ((IPEndPoint) socket.RemoteEndPoint).Port));
                            }
                            else if (socket.LocalEndPoint != null)
                            {
                                sectionName = string.Intern(string.Format("{0}\\Socket\\{1}[{2} {3}]", logFile, socket.Handle,
                                    ((IPEndPoint) socket.LocalEndPoint).Address, ((IPEndPoint) socket.LocalEndPoint).Port));
                            }
                            else
                            {
                                // Neither connected nor bound, so the handle is the only label
                                // available.
                                sectionName = string.Intern(string.Format("{0}\\Socket\\{1}", logFile, socket.Handle));
                            }
                        }
                        else
                        {
                            sectionName = string.Intern(logFile + "\\Socket");
                        }
                        if (objects == null)
                        {
                            _logger.AddInfo(
                                string.Intern(string.Format("<{0}> {1}", Thread.CurrentThread.ManagedThreadId, text)),
                                sectionName);
                        }
                        else
                        {
                            // Same rewriting as in mode 1 without a socket: two arguments give the
                            // prefix "<{2}>" and the thread id goes into objects[2].
                            text = string.Intern(string.Format("<{{{0}}}> {1}", objects.Length, text));
                            Array.Resize(ref objects, objects.Length + 1);
                            objects[objects.Length - 1] = Thread.CurrentThread.ManagedThreadId;
                            _logger.AddInfo(text, sectionName, objects);
                        }
                    };
                }
                else
                {
                    // Values other than 1 or 2 turn logging off.
                    _info = (socket, s, objects) => { };
                }
            }
            else
            {
                _info = (socket, s, objects) => { };
            }

            var convertBuilder = new ConvertBuilder<object>(logFile, true, false, null, null, needMapRow, null,
                useReadDelegate, logData);
            _convertBuilder = convertBuilder;
            // Each getter is given a setter lambda that writes into the matching field, so the
            // builder can later store a replacement delegate without this class asking again.
            _sizeOf = convertBuilder.GetSizeOf(func => _sizeOf = func);
            _write = convertBuilder.GetWrite(func => _write = func);
            _read = convertBuilder.GetRead(func => _read = func);
        }

        /// <summary>
        /// Not readonly because the builder's setter lambdas and the Heat methods replace these
        /// delegates. Every send and receive path reads the current value.
        /// </summary>
        private SizeOf<object> _sizeOf;
        private Write<object> _write;
        private Read<object> _read;

        private readonly IConvertBuilder<object> _convertBuilder;

        public void PushMapping(List<Mapping> mappings)
        {
            _convertBuilder.PushMapping(mappings);
        }
        /// <summary>
        /// Asks the builder again for the read delegate for the given types (null passes through
        /// unchanged) and stores what it returns.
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
        /// Handles failures that come with a SocketAsyncEventArgs. It removes the handle, reports
        /// args.SocketError through OnError, then closes the socket and disposes the args.
        /// </summary>
        private void ProcessError(SocketAsyncEventArgs args, string error)
        {
            Socket socket;
            Interlocked.Increment(ref _totalErrorCount);
            KeyValuePair<Socket, SslStreamSafe> kv;
            
            // If the handle was already removed, as StopSockets does before disconnecting, the
            // socket from args is the one reported and closed.
            if (_sockets.TryRemove(args.AcceptSocket.Handle.ToInt32(), out kv))
            {
                socket = kv.Key;
            }
            else
            {
                socket = args.AcceptSocket;
            }
            _info(socket, "{0} SocketError:{1}.", error, args.SocketError);

            var onError = OnError;
            if (onError != null)
                onError(socket.Handle.ToInt32(), args.SocketError, text => _info(socket, text));

            socket.Close();
            args.Dispose();
        }

        /// <summary>
        /// Handles stream-level failures and always reports SocketError.Fault. Disposing the
        /// SslStream also closes the socket, because its NetworkStream was created owning the
        /// socket.
        /// </summary>
        private void ProcessError(Socket socket, string error)
        {
            Interlocked.Increment(ref _totalErrorCount);
            KeyValuePair<Socket, SslStreamSafe> kv;
            _sockets.TryRemove(socket.Handle.ToInt32(), out kv);
            _info(socket, "{0}.", error);

            var onError = OnError;
            if (onError != null)
                onError(socket.Handle.ToInt32(), SocketError.Fault, text => _info(socket, text));

            // When the handle was not registered, kv is the default pair with a null stream, so
            // nothing is disposed.
            if (kv.Value != null)
                kv.Value.Dispose();
        }

        /// <summary>
        /// With a null action the call returns and counters are not reset.
        /// </summary>
        public void ReadTotals(Action<long, INetStat, INetStat> action)
        {
            if (action == null)
                return;

            // Only the amount that was read is subtracted, so errors counted in between carry
            // over: read 5, one more arrives to make 6, subtract 5, and 1 stays for the next call.
            var errorCount = _totalErrorCount;
            Interlocked.Add(ref _totalErrorCount, -errorCount);

            var sendStat = _sendStat.Read();
            var receiveStat = _receiveStat.Read();

            action(errorCount, sendStat, receiveStat);
        }

        #endregion

        #region Server

        /// <summary>
        /// Binds an IPv4 listener with a backlog of 1000 and starts the accept loop. Any failure,
        /// including a bad address, is rethrown wrapped with ip:port.
        /// </summary>
        public void StartServer(string ip, int port)
        {
            try
            {
                IPAddress ipAddress;
                if (!IPAddress.TryParse(ip, out ipAddress))
                {
                    throw new Exception(string.Format("Значение '{0}' должно быть ip адресом.", ip));
                }

                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                socket.Bind(new IPEndPoint(ipAddress, port));
                socket.Listen(1000);

                _info(socket, "Accept: Started.");

                // One SocketAsyncEventArgs serves every accept on this listener for its whole
                // life.
                var completionPort = new SocketAsyncEventArgs();
                completionPort.Completed += Accept;

                // A false return means the accept finished synchronously and Completed will not
                // fire, so the handler is called directly.
                if (!socket.AcceptAsync(completionPort))
                {
                    Accept(socket, completionPort);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ошибка прослушивания адреса: '{0}:{1}'.", ip, port), ex);
            }
        }

        /// <summary>
        /// Items are split on ';' or ','. Each is "ip" or "ip:port". An item without its own port
        /// uses whatever port holds at that point: the argument, or a port parsed from an earlier
        /// item.
        /// </summary>
        public void StartServers(string listOfEndpoints, int port = -1)
        {
            foreach (var endPoint in listOfEndpoints.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var failure = endPoint.Split(':');
                // More than one colon is rejected, so IPv6 literals are not accepted.
                if (failure.Length == 0 || failure.Length > 2)
                {
                    throw new Exception(string.Format("Значение '{0}' должно быть ip адресом с портом('ip:port').", endPoint));
                }
                if (failure.Length == 2 && !int.TryParse(failure[1], out port) && port > 0)
                {
                    throw new Exception(string.Format("Значение '{0}' должно быть положительным числом.", failure[1]));
                }

                StartServer(failure[0], port);
            }
        }

        /// <summary>
        /// Reads the endpoint list from appSettings and throws if the key is missing; the value
        /// uses the StartServers format.
        /// </summary>
        public void StartServerFromSettings(string endPointSetting, int port = -1)
        {
            var value = ConfigurationManager.AppSettings[endPointSetting];
            if (value == null)
            {
                throw new Exception(string.Format("Параметр '{0}' не найден. Сервис не запущен.", endPointSetting));
            }

            StartServers(value, port);
        }

        /// <summary>
        /// Processes accepts in a loop while AcceptAsync keeps completing synchronously, which
        /// avoids deep recursion. When AcceptAsync returns true, the Completed event calls this
        /// method again later.
        /// </summary>
        private void Accept(object sender, SocketAsyncEventArgs args)
        {
            var socket = (Socket)sender;

            do
            {
                var clientSocket = args.AcceptSocket;
                // On a failed accept, continue jumps to the while condition, which re-arms the
                // accept, so the listener keeps running.
                if (args.SocketError != SocketError.Success
                    || clientSocket == null)
                {
                    _info(clientSocket, string.Format("Accept SocketError: {0}", args.SocketError));
                    // AcceptSocket must be null before the args are reused, so that AcceptAsync
                    // creates a fresh socket for the next client.
                    args.AcceptSocket = null;
                    continue;
                }

                _info(socket, "Accept: Completed {0}[{1}:{2}].", clientSocket.Handle, ((IPEndPoint)clientSocket.RemoteEndPoint).Address, ((IPEndPoint) clientSocket.RemoteEndPoint).Port);

                // Accepted sockets are neither wrapped in SSL nor added to _sockets. The send
                // callback given to OnAccept writes bytes straight to the socket.
                var onAccept = OnAccept;
                if (onAccept != null)
                    onAccept(clientSocket.LocalEndPoint.ToString(), clientSocket.RemoteEndPoint.ToString(), clientSocket.Handle.ToInt32(), 
                        text => _info(clientSocket, text),
                        packet => Send(clientSocket, packet));
                args.AcceptSocket = null;
            } while (!socket.AcceptAsync(args));
        }
        #endregion

        #region Client

        /// <summary>
        /// The socket is stored as AcceptSocket on the connect args so Connect can find it again
        /// when it retries after a failure.
        /// </summary>
        public void StartClient(string ip, int port)
        {
            IPAddress ipAddress;
            if (!IPAddress.TryParse(ip, out ipAddress))
            {
                throw new Exception(string.Format("Значение '{0}' должно быть ip адресом.", ip));
            }

            var clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            _info(clientSocket, "Connect: Started [{0}:{1}].", ip, port);

            var args = new SocketAsyncEventArgs
                {
                    AcceptSocket = clientSocket,
                    RemoteEndPoint = new IPEndPoint(ipAddress, port)
                };
            args.Completed += Connect;
            // Synchronous completion does not raise Completed, so Connect is called directly.
            if (!clientSocket.ConnectAsync(args))
            {
                Connect(clientSocket, args);
            }
        }

        /// <summary>
        /// Unlike StartServers, only ';' separates items, a port is required, and it must parse as
        /// a ushort (0–65535).
        /// </summary>
        public void StartClient(string listOfEndpoints)
        {
            foreach (var endPoint in listOfEndpoints.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var failure = endPoint.Split(':');
                if (failure.Length != 2)
                {
                    throw new Exception(string.Format("Значение '{0}' должно быть ip адресом с портом('ip:port').", endPoint));
                }
                ushort port;
                if (!ushort.TryParse(failure[1], out port))
                {
                    throw new Exception(string.Format("Значение '{0}' должно быть положительным числом.", failure[1]));
                }

                StartClient(failure[0], port);
            }
        }
        #endregion

        #region Connect
        /// <summary>
        /// handle -1 closes every registered socket. Keys are copied to an array first so entries
        /// can be removed while iterating.
        /// </summary>
        public void StopSockets(int handle = -1)
        {
            var keys = _sockets.Keys.Where(o => o == handle || handle == -1).ToArray();

            foreach (var key in keys)
            {
                KeyValuePair<Socket, SslStreamSafe> item;
                // TryRemove runs before the disconnect, so ProcessError later falls back to the
                // socket carried in the args.
                if (_sockets.TryRemove(key, out item))
                {
                    _info(item.Key, "Получена команда закрытия сокета.");
                    try
                    {
                        // The receive side is shut down first, with a 5 ms pause before the send
                        // side. A SocketException here, for example on an already broken
                        // connection, does not stop the disconnect.
                        item.Key.Shutdown(SocketShutdown.Receive);
                        Thread.Sleep(5);
                        item.Key.Shutdown(SocketShutdown.Send);
                    }
                    catch (SocketException)
                    {
                    }
                    var eventArgs = new SocketAsyncEventArgs { AcceptSocket = item.Key };
                    eventArgs.Completed += (sender, socketAsyncEventArgs) =>
                    {
                        ProcessError(eventArgs, "Соединение закрыто.");
                    };

                    // Either path ends in ProcessError, which closes the socket and disposes the
                    // args; a false return means Completed will not fire.
                    if (!item.Key.DisconnectAsync(eventArgs))
                    {
                        ProcessError(eventArgs, "Соединение закрыто.");
                    }
                }
            }
        }

        /// <summary>
        /// On success it disposes the args, raises OnConnected, wraps the socket in an
        /// SslStreamSafe, registers it and starts the handshake. On failure it logs, waits one
        /// second and retries with the same args, looping only while retries complete
        /// synchronously.
        /// </summary>
        private void Connect(object sender, SocketAsyncEventArgs args)
        {
            var socket = args.ConnectSocket;
            do
            {
                if (args.SocketError == SocketError.Success)
                {
                    args.Dispose();

                    _info(socket, "Connect: Completed {0}[{1} {2}].", socket.Handle, ((IPEndPoint)socket.LocalEndPoint).Address, ((IPEndPoint)socket.LocalEndPoint).Port);

                    var connected = OnConnected;
                    if (connected != null)
                        connected(socket.RemoteEndPoint.ToString(), socket.Handle.ToInt32(), text => _info(socket, text), packet => SendEntity(1, packet.Length, packet, socket.Handle.ToInt32()));

                    // The NetworkStream owns the socket, so disposing the SSL stream later closes
                    // the socket as well.
                    var sslStream = new SslStreamSafe(new NetworkStream(socket, true));
                    var pair = new KeyValuePair<Socket, SslStreamSafe>(socket, sslStream);

                    // Both add and update store the same pair, so a stale entry under a reused
                    // handle value is overwritten.
                    _sockets.AddOrUpdate(socket.Handle.ToInt32(), pair,(i,  s) => pair);

                    // Reads start only in EndAuthenticateAsClient, after the handshake has
                    // succeeded.
                    sslStream.BeginAuthenticateAsClient("www.trading-server.example", ar => EndAuthenticateAsClient(socket, sslStream, ar), null);
                    break;
                }

                _info(socket, "Connect SocketError: {0}", args.SocketError);

                // The retry takes the socket saved as AcceptSocket in StartClient.
                socket = args.AcceptSocket;
                // The one-second retry delay blocks the calling thread, which is an I/O completion
                // thread when the connect finished asynchronously.
                Thread.Sleep(1000);
            } while (!socket.ConnectAsync(args));
        }

        /// <summary>
        /// A failed handshake goes to ProcessError, which removes the handle and disposes the
        /// stream; no read is started.
        /// </summary>
        private void EndAuthenticateAsClient(Socket socket, SslStreamSafe sslStream, IAsyncResult ar)
        {
            try
            {
                sslStream.EndAuthenticateAsClient(ar);
            }
            catch (Exception ex)
            {
                _info(null, "Connect SocketError: {0}", ex);
                ProcessError(socket, "Authenticate: " + ex.Message);
                return;
            }

            StartReadSocket(socket, sslStream);
        }

        /// <summary>
        /// The three uints are the on/off flag, idle time and probe interval. These are
        /// milliseconds in the Windows tcp_keepalive structure, so the call in StartReadSocket asks
        /// for 10 ms for both.
        /// </summary>
        public static void SetTcpKeepAlive(Socket socket, uint keepaliveTime, uint keepaliveInterval)
        {
            // marshal the equivalent of the native structure (tcp_keepalive)
            byte[] inOptionValues = new byte[sizeof(uint) * 3];

            BitConverter.GetBytes((uint)1).CopyTo(inOptionValues, 0 * sizeof(uint));
            BitConverter.GetBytes(keepaliveTime).CopyTo(inOptionValues, 1 * sizeof(uint));
            BitConverter.GetBytes(keepaliveInterval).CopyTo(inOptionValues, 2 * sizeof(uint));

            socket.IOControl(IOControlCode.KeepAliveValues, inOptionValues, null);
        }

        /// <summary>
        /// Sets socket options and then starts the entity read, the raw read, or both, depending on
        /// which events have handlers at that moment.
        /// </summary>
        private void StartReadSocket(Socket socket, SslStreamSafe sslStream)
        {
            SetTcpKeepAlive(socket, 10, 10);

            socket.ReceiveTimeout = 5000;
            socket.SendTimeout = 10;
            socket.LingerState.Enabled = false;
            socket.LingerState.LingerTime = 0;
            socket.NoDelay = true;
            // OnReceiveEntity must have a handler before the handshake finishes; otherwise no
            // entity read is ever started for this connection.
            if (OnReceiveEntity != null)
            {
                _info(socket, "BeginRead");
                // The 65,535-byte buffer matches the largest single entity the send paths accept.
                var token = new ReceiveEntityToken(socket, sslStream, new byte[ushort.MaxValue]);
                var result = sslStream.BeginRead(token.Buffer, 0, token.Buffer.Length, ReceiveEntityCallback, token);

                // For a synchronous completion ReceiveEntityCallback returns early, so the read is
                // handled here; each completion is processed once and the stack does not grow.
                if (result.CompletedSynchronously)
                {
                    ReceiveEntity(result);
                }
            }
            if (OnReceiveRaw != null)
            {
                _info(socket, "BeginRead");
                var rawBuffer = new byte[240];
                var result = sslStream.BeginRead(rawBuffer, 0, rawBuffer.Length, ReceiveRaw, null);
                if (result.CompletedSynchronously)
                {
                    ReceiveRaw(result);
                }
            }
        }
        #endregion

        #region Receive

        /// <summary>
        /// Receives the 4-byte header on a reused SocketAsyncEventArgs. It then swaps in a buffer
        /// of the full packet size and switches Completed to ReceiveData.
        /// </summary>
        private void ReceiveHeader(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success)
            {
                ProcessError(args, "Receive header");
                return;
            }
            // Bit 31 is cleared before the check: header bytes 0A 00 00 80 give 0x8000000A, which
            // becomes 10.
            var size = BitConverter.ToInt32(args.Buffer, 0) & int.MaxValue;

            // The length must at least cover the header and not exceed MaxPacketSize.
            if (size < HeaderSize || size > MaxPacketSize)
            {
                ProcessError(args, "Receive header wrong size of packet");
                return;
            }

            var buffer = args.Buffer;
            // The body is read into the new array after a copy of the header, so the finished
            // buffer holds the whole packet.
            args.SetBuffer(new byte[size], HeaderSize, size - HeaderSize);
            Buffer.BlockCopy(buffer, 0, args.Buffer, 0, HeaderSize);
            // Swapping handlers keeps a single args object per socket, moving between header and
            // data phases.
            args.Completed -= ReceiveHeader;
            args.Completed += ReceiveData;

            if (size > args.AcceptSocket.ReceiveBufferSize)
            {
                args.AcceptSocket.ReceiveBufferSize = size;
            }
            if (!args.AcceptSocket.ReceiveAsync(args))
            {
                ReceiveData(args.AcceptSocket, args);
            }
        }

        /// <summary>
        /// Keeps reading until the body is full. For a 100-byte packet the offset starts at 4 with
        /// count 96; after 60 bytes it is offset 64, count 36.
        /// </summary>
        private void ReceiveData(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success)
            {
                ProcessError(args, "Receive data");
                return;
            }

            if (args.Count > args.BytesTransferred)
            {
                args.SetBuffer(args.BytesTransferred + args.Offset, args.Count - args.BytesTransferred);
                if (!args.AcceptSocket.ReceiveAsync(args))
                {
                    ReceiveData(sender, args);
                }
                return;
            }

            // The Stopwatch in UserToken measures socket time for this packet; it is restarted
            // below for the next one.
            var stopwatch = (Stopwatch)args.UserToken;
            stopwatch.Stop();

            var socketTime = stopwatch.Elapsed.TotalMilliseconds;

            lock (sender)
            {
                var buffer = args.Buffer;
                // The args get a fresh 4-byte array and are re-armed before the handler runs, so
                // the completed packet stays in buffer and the next receive overlaps with
                // processing.
                args.SetBuffer(new byte[HeaderSize], 0, HeaderSize);
                args.Completed -= ReceiveData;
                args.Completed += ReceiveHeader;
                stopwatch.Restart();
                // A synchronous completion is moved onto a task, counted in _totalSyncCountTask,
                // so this thread goes on to raise OnReceivePacket instead of recursing.
                if (!args.AcceptSocket.ReceiveAsync(args))
                {
                    Interlocked.Increment(ref _totalSyncCountTask);
                    Task.Factory.StartNew(() => ReceiveHeader(args.AcceptSocket, args));
                }
                var receive = OnReceivePacket;
                if (receive != null)
                {
                        try
                        {
                            var parseStopwatch = Stopwatch.StartNew();
                            receive(args.AcceptSocket.Handle.ToInt32(), buffer, text => _info(args.AcceptSocket, text),
                                packet => Send(args.AcceptSocket, packet));
                            var entity = -1;
                            // Unless byte 3 is 0x80, the ushort at offset 6 is logged. That offset
                            // is the type of the first entity: 4 header bytes, then the entity's
                            // 2-byte size.
                            if (buffer.Length > 8 && buffer[3] != 0x80)
                            {
                                entity = BitConverter.ToUInt16(buffer, 6);
                            }

                            _info(args.AcceptSocket,"Data parsed: '{0}' SocketTime: '{1}'  ParseTime: '{2}' FirstEntity: '{3}'.", buffer.Length,
                                socketTime, parseStopwatch.Elapsed.TotalMilliseconds, entity);
                        }
                        catch (Exception ex)
                        {
                            // The handler's exception is rethrown wrapped with the remote endpoint
                            // on the completion thread, after the next receive has already been
                            // armed.
                            throw new Exception(string.Format("onReceivePacket:{0}.", args.AcceptSocket.RemoteEndPoint), ex);
                        }
                }
            }
        }
        #endregion

        #region Send

        /// <summary>
        /// Writes an already framed packet directly to the socket, not through an SslStream. Timing
        /// travels in UserToken to the completion handler.
        /// </summary>
        private void Send(Socket socket, byte[] packet)
        {
            var stopwatch = Stopwatch.StartNew();
            var sendArgs = new SocketAsyncEventArgs { UserToken = stopwatch };
            sendArgs.Completed += Send;
            sendArgs.SetBuffer(packet, 0, packet.Length);
            sendArgs.AcceptSocket = socket;

            // A true return means the Completed event will finish the send; otherwise it is
            // finished here.
            if (socket.SendAsync(sendArgs))
            {
                return;
            }

            Send(socket, sendArgs);
        }

        /// <summary>
        /// On failure ProcessError closes the socket and disposes the args. On success it logs the
        /// size, time and first entity type, then disposes the args.
        /// </summary>
        private void Send(object sender, SocketAsyncEventArgs args)
        {
            if (args.SocketError != SocketError.Success)
            {
                ProcessError(args, "Send");
                return;
            }

            var stopwatch = (Stopwatch)args.UserToken;
            stopwatch.Stop();

            var entity = -1;
            if (args.Buffer.Length > 8 && args.Buffer[3] != 0x80)
            {
                entity = BitConverter.ToUInt16(args.Buffer, 6);
            }

            _info(args.AcceptSocket,"Send completed: '{0}', SocketTime: '{1}', FirstEntity: '{2}'.", args.Buffer.Length,
                stopwatch.Elapsed.TotalMilliseconds, entity);

            args.Dispose();
        }

        #endregion

        #region GetSocket
        /// <summary>
        /// A lazy iterator: _sockets is read only when enumerated. Any negative handle selects
        /// every connected socket, and entries whose socket is not Connected are skipped.
        /// </summary>
        private IEnumerable<KeyValuePair<Socket, SslStreamSafe>> GetActiveSockets(int handle = -1)
        {
            if (handle > -1)
            {
                KeyValuePair<Socket, SslStreamSafe> item;
                if (_sockets.TryGetValue(handle, out item) && item.Key.Connected)
                    yield return item;
                yield break;
            }

            foreach (var socket in _sockets.Values.Where(o => o.Key.Connected))
            {
                yield return socket;
            }
        }
        /// <summary>
        /// Returns null both for an unknown handle and for a socket without a remote endpoint.
        /// </summary>
        public string GetEndPoint(int handle)
        {
            KeyValuePair<Socket, SslStreamSafe> result;
            if (_sockets.TryGetValue(handle, out result))
            {
                return result.Key.RemoteEndPoint != null ? result.Key.RemoteEndPoint.ToString() : null;
            }

            return null;
        }

        #endregion

        #region Token

        /// <summary>
        /// Per-write state passed as the BeginWrite state and pooled in _queue afterwards. Times
        /// are in Stopwatch ticks: WriteTime runs from StartWrite to StartSend, SendTime from
        /// StartSend to StopSend.
        /// </summary>
        private sealed class SendEntityToken
        {
            public byte[] Buffer;
            public readonly Socket Socket;
            public readonly SslStreamSafe SslStream;
            public int Size;
            private long _currentTime;

            public int EntityCount { get; private set; }
            public long WriteTime { get; private set; }
            public long SendTime { get; private set; }

            public SendEntityToken(Socket socket, SslStreamSafe sslStream)
            {
                Socket = socket;
                SslStream = sslStream;
            }
            /// <summary>
            /// The array only grows, and Size is the length actually sent. A pooled 100-byte buffer
            /// asked for 60 keeps its array with Size 60; asked for 200, it gets a new array.
            /// </summary>
            public void SetBuffer(int size)
            {
                if (Buffer == null || Buffer.Length < size)
                {
                    Buffer = new byte[size];
                }
                Size = size;
            }

            public void StartWrite()
            {
                _currentTime = Stopwatch.GetTimestamp();
            }

            /// <summary>
            /// Where StartWrite was not called, as in the byte-array SendEntity, WriteTime spans
            /// from the token's last timestamp, or from zero for a new token.
            /// </summary>
            public void StartSend(int entityCount)
            {
                EntityCount = entityCount;
                var currentTime = Stopwatch.GetTimestamp();
                WriteTime = currentTime - _currentTime;
                _currentTime = currentTime;
            }

            public void StopSend()
            {
                var currentTime = Stopwatch.GetTimestamp();
                SendTime = currentTime - _currentTime;
                _currentTime = currentTime;
            }
        }

        /// <summary>
        /// Per-connection parse state kept across reads. Offset is the number of carried bytes at
        /// the start of Buffer. PacketSize is the end of the current packet, counted from Buffer
        /// position 0.
        /// </summary>
        private class ReceiveEntityToken
        {
            public int StartPacketSize;
            public int FirstEntityType;
            public int PacketSize;
            /// <summary>
            /// Captured from the socket at construction, so it stays the same even after the socket
            /// is closed.
            /// </summary>
            public int Handle { get; private set; }
            public readonly Socket Socket;
            public readonly SslStreamSafe SslStream;
            public readonly byte[] Buffer;
            public int Offset;
            public long ReceiveTime;
            public long ParseTime;

            private long _startReceive;
            private long _stopReceive;

            /// <summary>
            /// This constructor alone, as used by StateObject, leaves Socket, SslStream and Buffer
            /// null.
            /// </summary>
            public ReceiveEntityToken(int handle)
            {
                Handle = handle;
                _startReceive = Stopwatch.GetTimestamp();
                _stopReceive = _startReceive;
            }

            public ReceiveEntityToken(Socket socket, SslStreamSafe sslStream, byte[] buffer)
                : this(socket.Handle.ToInt32())
            {
                Socket = socket;
                SslStream = sslStream;
                Buffer = buffer;
            }

            /// <summary>
            /// StopReceive and StartReceive alternate: the time between them adds to ReceiveTime,
            /// and the time from StartReceive to the next StopReceive... is recorded as ParseTime
            /// on the following StartReceive.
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

            /// <summary>
            /// PacketSize is added to, not set. At a packet boundary it equals the current position
            /// i, so the result is the absolute end of the new packet: boundary at 100 with a
            /// 80-byte packet gives 180.
            /// </summary>
            public void Restart(int packetSize, ushort firstEntityType)
            {
                StartPacketSize = packetSize;
                PacketSize += packetSize;
                FirstEntityType = firstEntityType;
            }
        }

        #endregion

        #region Send entity

        /// <summary>
        /// Does nothing below maxSize; otherwise drops up to portion pooled tokens. With maxSize
        /// 100, portion 20 and 130 queued, 110 remain.
        /// </summary>
        public void ClearQueue(int maxSize, int portion)
        {
            if (_queue.Count < maxSize)
            {
                return;
            }

            SendEntityToken token;
            for (var i = 0; i < portion && _queue.TryDequeue(out token); i++)
            {
            }
        }

        /// <summary>
        /// Takes a token, writes the total-length header, lets writeEntities fill the body from
        /// offset 4, then starts the async write. The write callback later returns the token to the
        /// pool.
        /// </summary>
        private void ProcessEntities(Socket socket, SslStreamSafe sslStream, int entityCount, int packetSize,
            Action<byte[]> writeEntities)
        {
            SendEntityToken args;
            // A pooled token for another stream is discarded, not re-queued.
            if (!_queue.TryDequeue(out args) || args.SslStream != sslStream)
            {
                args = new SendEntityToken(socket, sslStream);
            }

            args.SetBuffer(packetSize);
            args.StartWrite();
            // Little-endian length: 70,000 (0x011170) is stored as 70 11 01 00.
            args.Buffer[0] = (byte) packetSize;
            args.Buffer[1] = (byte) (packetSize >> 8);
            args.Buffer[2] = (byte) (packetSize >> 16);
            args.Buffer[3] = (byte) (packetSize >> 24);

            try
            {
                // If serialization throws, the error is logged and this packet is dropped for this
                // socket without closing it.
                writeEntities(args.Buffer);
            }
            catch (Exception ex)
            {
                _info(socket, "SendEntities:{0}{1}", Environment.NewLine, ex);
                return;
            }

            args.StartSend(entityCount);

            try
            {
                _info(socket, "BeginWrite");

                // Only exceptions thrown by the call itself arrive here; asynchronous failures are
                // handled in SendEntity(IAsyncResult).
                sslStream.BeginWrite(args.Buffer, 0, packetSize, SendEntity, args);
            }
            catch (Exception ex)
            {
                ProcessError(socket, "Send entity: " + ex.Message);
            }
        }

        /// <summary>
        /// The size is computed once, but each active socket gets its own token and serialization.
        /// An entity over 65,535 bytes is logged and skipped yet still counts as true; false means
        /// no active socket matched.
        /// </summary>
        public bool SendEntity(object entity, Type type = null, int handle = -1)
        {
            var packetSize = _sizeOf(entity, type);
            var result = false;
            foreach (var client in GetActiveSockets(handle))
            {
                if (packetSize > ushort.MaxValue)
                {
                    _info(client.Key,"Сущность: '{0}' имеет размер: '{1}', это больше разрешенного '{2}'.", entity, packetSize, ushort.MaxValue);
                    result = true;
                    continue;
                }
                // The limit applies to the entity alone, so a packet can reach 65,539 bytes with
                // the header.
                ProcessEntities(client.Key, client.Value, 1, packetSize + HeaderSize, buffer =>
                    {
                        var offset = HeaderSize;
                        _write(entity, buffer, ref offset, type);
                    });
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reply path used by the receive loops: it writes to the given stream whether or not its
        /// handle is still in _sockets, and returns true on every path, the oversize case included.
        /// </summary>
        public bool SendEntity<T>(T entity, Type type, Socket socket, SslStreamSafe sslStream)
        {
            var packetSize = _sizeOf(entity, type);
            if (packetSize > ushort.MaxValue)
            {
                _info(socket,"Сущность: '{0}' имеет размер: '{1}', это больше разрешенного '{2}'.", entity, packetSize, ushort.MaxValue);
                return true;
            }
            ProcessEntities(socket, sslStream, 1, packetSize + HeaderSize, buffer =>
                {
                    var offset = HeaderSize;
                    _write(entity, buffer, ref offset, type);
                });
            return true;
        }

        /// <summary>
        /// Packs entities into packets of at most 65,535 bytes, header included. With entities of
        /// 30,000, 30,000 and 10,000, the third would bring the total from 60,004 to 70,004, so the
        /// first two are sent and the third starts a new packet at 10,004.
        /// </summary>
        public bool SendEntities<T>(IEnumerable<T> entities, int handle = -1)
        {
            var type = typeof(T);
            // A T of object is passed as a null type, the same value the other overloads use by
            // default.
            if (type == typeof(object))
            {
                type = null;
            }

            const int maxPacketSize = ushort.MaxValue;
            var size = HeaderSize;
            var list = new List<KeyValuePair<T, int>>();

            foreach (var entity in entities)
            {
                var packetSize = _sizeOf(entity, type);
                if (size + packetSize > maxPacketSize)
                {
                    foreach (var client in GetActiveSockets(handle))
                    {
                        // ProcessEntities runs the write lambda before it returns, so clearing
                        // list right after is safe even though the lambda captured it.
                        ProcessEntities(client.Key, client.Value, list.Count, size, buffer =>
                        {
                            var offset = HeaderSize;
                            foreach (var pair in list)
                            {
                                _write(pair.Key, buffer, ref offset, type);
                            }
                        });
                    }
                    list.Clear();
                    size = HeaderSize;
                }

                // An oversized entity reaches this point after the size check above has already
                // sent the batch collected so far; it is then logged for each socket and skipped.
                if (packetSize > maxPacketSize)
                {
                    foreach (var client in GetActiveSockets(handle))
                    {
                        _info(client.Key,
                            "Сущность: '{0}' имеет размер: '{1}', что больше разрешенного.", entity,
                            packetSize);
                    }
                    continue;
                }
                list.Add(new KeyValuePair<T, int>(entity, packetSize));
                size += packetSize;
            }
            // An empty final batch, including an empty input, returns true without sending
            // anything.
            if (!list.Any())
            {
                return true;
            }
            foreach (var client in GetActiveSockets(handle))
            {
                ProcessEntities(client.Key, client.Value, list.Count, size, buffer =>
                {
                    var offset = HeaderSize;
                    foreach (var pair in list)
                    {
                        _write(pair.Key, buffer, ref offset, type);
                    }
                });
            }

            return true;
        }

        /// <summary>
        /// Sends prebuilt packet bytes, header included, to each active socket without serializing.
        /// Timing starts at StartSend because no serialization step is timed.
        /// </summary>
        public bool SendEntity(int entityCount, int packetSize, byte[] buffer, int handle = -1, int offset = 0)
        {
            var clients = GetActiveSockets(handle);
            if (clients == null)
            {
                return false;
            }
            var results = false;
            foreach (var client in clients)
            {
                SendEntityToken args;
                if (!_queue.TryDequeue(out args) || args.SslStream != client.Value)
                {
                    args = new SendEntityToken(client.Key, client.Value);
                }
                args.SetBuffer(packetSize);
                // The copy happens only when buffer holds packetSize bytes from offset.
                if (buffer != null && offset >= 0 && buffer.Length - offset >= packetSize)
                    Buffer.BlockCopy(buffer, offset, args.Buffer, 0, packetSize);
                args.StartSend(entityCount);
                _info(args.Socket,"BeginWrite");
                // Goes through SslStreamSafe, so several sockets or threads may call this while a
                // write is still pending on the same stream.
                args.SslStream.BeginWrite(args.Buffer, 0, packetSize,
                    SendEntity, args);
                results = true;
            }

            return results;
        }

        /// <summary>
        /// Completion for every SSL entity write. EndWrite here also starts the stream's next
        /// queued write. On success the token goes back to the pool; on failure it does not.
        /// </summary>
        private void SendEntity(IAsyncResult ar)
        {
            var args = (SendEntityToken)ar.AsyncState;

            // StopSend runs before EndWrite, so SendTime covers the time until this callback
            // starts, not until EndWrite returns.
            args.StopSend();
            var entity = -1;
            if (args.Buffer.Length > 8 && args.Buffer[3] != 0x80)
            {
                entity = BitConverter.ToUInt16(args.Buffer, 6);
            }
            try
            {
                {
                    _info(args.Socket,"EndWrite");
                    
                    args.SslStream.EndWrite(ar);
                }
            }
            catch (Exception ex)
            {
                var error = OnSendEntityError;
                if(error != null)
                    error(() => args.Socket.Handle.ToInt32(), entity, args.EntityCount, 0, args.Buffer);
                
                // OnSendEntityError gets the buffer before ProcessError disposes the stream and
                // removes the handle.
                ProcessError(args.Socket, "Send entity: " + ex.Message);
                return;
            }

            _info(args.Socket, "Send packet: '{0}'[{1}], Write: '{2:0.####}', Time: '{3:0.####}', First: '{4}'.", args.EntityCount,
                args.Size, TicksInMs * args.WriteTime, TicksInMs * args.SendTime, entity);

            // Ticks are cast to int for NetStat; totals above int.MaxValue ticks would wrap.
            _sendStat.Add(args.EntityCount, 1, args.Size, (int) args.SendTime, (int) args.WriteTime, 0);
            // The token is re-pooled only after EndWrite has finished with its buffer.
            _queue.Enqueue(args);
        }
        #endregion

        #region Receive entity

        /// <summary>
        /// Arguments: handle, decoded entity, log callback and a reply callback bound to the same
        /// stream.
        /// </summary>
        public event Action<int, object, Action<string>, Send<object>> OnReceiveEntity;

        /// <summary>
        /// Synchronous completions are skipped because the caller that saw CompletedSynchronously
        /// handles them, which prevents a second EndRead on the same result.
        /// </summary>
        private void ReceiveEntityCallback(IAsyncResult ar)
        {
            if (ar.CompletedSynchronously)
            {
                return;
            }
            ReceiveEntity(ar);
        }

        /// <summary>
        /// Handles one read completion and then keeps going while the next BeginRead completes
        /// synchronously. Each pass ends the read, decodes every complete entity, moves the
        /// leftover bytes to the start of the buffer and reads again after them.
        /// </summary>
        private void ReceiveEntity(IAsyncResult ar)
        {
            var receiveEntity = OnReceiveEntity;
            if (receiveEntity == null)
            {
                throw new Exception("OnReceiveEntity is null.");
            }
            var receiveEntityToken = (ReceiveEntityToken) ar.AsyncState;
            var socket = receiveEntityToken.Socket;
            // i is the parse position in Buffer; crq counts entities seen in the current packet.
            var i = 0;
            var countPacket = 0;
            var countSize = 0;
            var countEntity = 0;
            long receiveTime = 0;
            long parseTime = 0;
            var crq = 0;
            do
            {
                int offset;
                try
                {
                    _info(socket,"EndRead");
                    // EndRead returns the number of new bytes, stored in offset.
                    offset = receiveEntityToken.SslStream.EndRead(ar);
                }
                catch (Exception ex)
                {
                    ProcessError(socket, ex.Message);
                    return;
                }

                // Zero bytes means the peer closed the stream; ProcessError disposes it and the
                // loop ends.
                if (offset == 0)
                {
                    ProcessError(socket, "Соединение закрыто.");
                    return;
                }

                receiveEntityToken.StopReceive();

                // New bytes land after the Offset carried bytes, so this is the total valid length
                // from position 0.
                var dataCount = offset + receiveEntityToken.Offset;

                // Requires at least 8 bytes from i, enough for a header plus an entity's size and
                // type.
                while (i + 7 < dataCount)
                {
                    // Reaching the end of the current packet means the next 4 bytes are a new
                    // header; the finished packet's statistics are logged and added to the totals
                    // before Restart.
                    if (i == receiveEntityToken.PacketSize)
                    {
                        if (crq > 0)
                        {
                            receiveEntityToken.StartReceive();
                            _info(socket,"Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", crq, receiveEntityToken.StartPacketSize,
                                TicksInMs * receiveEntityToken.ReceiveTime, TicksInMs*receiveEntityToken.ParseTime,
                                receiveEntityToken.FirstEntityType);

                            countPacket++;
                            countSize += receiveEntityToken.StartPacketSize;
                            receiveTime += receiveEntityToken.ReceiveTime;
                            parseTime += receiveEntityToken.ParseTime;
                            receiveEntityToken.ReceiveTime = 0;
                            receiveEntityToken.ParseTime = 0;
                            crq = 0;
                        }

                        // The packet length is at i and the first entity's type at i+6, after the
                        // 4-byte header and the entity's 2-byte size.
                        receiveEntityToken.Restart(BitConverter.ToInt32(receiveEntityToken.Buffer, i),
                            BitConverter.ToUInt16(receiveEntityToken.Buffer, i + 6));
                        i += HeaderSize;
                    }
                    crq++;
                    // Each entity starts with its own 2-byte total size. Zero, or a value larger
                    // than PacketSize, closes the connection.
                    var size = BitConverter.ToUInt16(receiveEntityToken.Buffer, i);
                    if (size > receiveEntityToken.PacketSize 
                        || size == 0)
                    {
                        ProcessError(socket, string.Format("Entity size '{0}' more than packet size '{1}'.", size, receiveEntityToken.PacketSize));
                        return;
                    }
                    // An entity not yet fully received stops the pass so its bytes are carried
                    // over. Only one starting at position 0 and larger than the whole buffer can
                    // never complete, and that case is an error.
                    if (size > dataCount - i)
                    {
                        if (i == 0 && size > receiveEntityToken.Buffer.Length)
                        {
                            ProcessError(socket, string.Format("The buffer({0}) is not big enough for entity: {1}({2}).", receiveEntityToken.Buffer.Length, BitConverter.ToUInt16(receiveEntityToken.Buffer, 2), size));
                            return;
                        }
                        break;
                    }

                    try
                    {
                        // _read moves i past the decoded entity. A decode failure is only logged,
                        // and parsing goes on from wherever i is.
                        var entity = _read(receiveEntityToken.Buffer, ref i);
                        if (entity != null)
                        {
                            receiveEntity(receiveEntityToken.Handle, entity, text => _info(socket, text),
                                (obj, type) => SendEntity(obj, type, socket, receiveEntityToken.SslStream));
                        }
                    }
                    catch (Exception ex)
                    {
                        _info(socket, "Wrong enity. PacketSize: {0}. DataCount: {1}.{2}{3}{4}{5}", receiveEntityToken.PacketSize, offset + receiveEntityToken.Offset, Environment.NewLine, ex.Message, Environment.NewLine, ex.StackTrace);
                    }
                }

                // Leftover bytes are moved to the start of the buffer. A negative remainder means
                // i went past the valid data, and the buffer is logged in Base64 before closing.
                var remainder = dataCount - i;
                if (remainder > 0)
                {
                    Buffer.BlockCopy(receiveEntityToken.Buffer, i, receiveEntityToken.Buffer, 0, remainder);
                } else if (remainder < 0)
                {
                    ProcessError(socket, string.Format("The remainder '{0}' less than 0, Buffer: '{1}', Offset: '{2}', BytesTransferred: '{3}'.", remainder, Convert.ToBase64String(receiveEntityToken.Buffer), receiveEntityToken.Offset, offset));
                    return;
                }
                receiveEntityToken.Offset = remainder;
                // Makes PacketSize relative to the compacted buffer: packet end 180 with i
                // stopping at 150 leaves 30 bytes of the packet still to come.
                receiveEntityToken.PacketSize -= i;
                // Closes the parse span opened by StopReceive above.
                receiveEntityToken.StartReceive();
                i = 0;

                if (crq > 0)
                {
                    _info(socket,"Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", crq, receiveEntityToken.StartPacketSize,
                        TicksInMs*receiveEntityToken.ReceiveTime, TicksInMs*receiveEntityToken.ParseTime,
                        receiveEntityToken.FirstEntityType);

                    countPacket++;
                    countSize += receiveEntityToken.StartPacketSize;
                    receiveTime += receiveEntityToken.ReceiveTime;
                    parseTime += receiveEntityToken.ParseTime;
                    receiveEntityToken.ReceiveTime = 0;
                    receiveEntityToken.ParseTime = 0;
                }

                _info(socket,"BeginRead");

                // Reads into the space after the carried bytes.
                var temp = receiveEntityToken.SslStream.BeginRead(receiveEntityToken.Buffer, receiveEntityToken.Offset,
                    receiveEntityToken.Buffer.Length - receiveEntityToken.Offset, ReceiveEntityCallback, receiveEntityToken);

                // For an asynchronous read, ReceiveEntityCallback will call this method again; for
                // a synchronous one the loop goes on with the new result.
                if (!temp.CompletedSynchronously)
                {
                    break;
                }
                ar = temp;
            }
            while (true);

            // Reached only through the break. Every error path returns earlier, so its statistics
            // are not recorded.
            _receiveStat.Add(crq, countPacket, countSize, (int)receiveTime, (int)parseTime, countEntity);
        }

        /// <summary>
        /// Receive state for a plain-socket read loop: its own 65,535-byte buffer, a
        /// ReceiveEntityToken built from the handle only, and the error callback used if
        /// BeginReceive throws.
        /// </summary>
        private class StateObject
        {
            private readonly Action<int, SocketError, Action<string>> _onError;

            public readonly Socket Socket;
            public readonly int Handle;

            public readonly byte[] Buffer = new byte[ushort.MaxValue];
            public readonly ReceiveEntityToken Token;

            public int Offset;

            public StateObject(Action<int, SocketError, Action<string>> onError, Socket socket)
            {
                _onError = onError;
                Socket = socket;
                Handle = socket.Handle.ToInt32();
                Token = new ReceiveEntityToken(Handle);
            }
        
            /// <summary>
            /// Reads into the buffer after offset carried bytes. A synchronous exception is
            /// reported as SocketError.Fault through the stored callback, with a log callback that
            /// does nothing.
            /// </summary>
            public void BeginReceive(AsyncCallback callback, int offset = 0)
            {
                try
                {
                    Offset = offset;
                    Socket.BeginReceive(Buffer, Offset, Buffer.Length - Offset, SocketFlags.None, callback, this);
                }
                catch (Exception)
                {
                    _onError(Handle, SocketError.Fault, text => { });
                }
            }
        }

        /// <summary>
        /// Same packet and entity parsing as ReceiveEntity, but over Socket.BeginReceive. It
        /// returns without closing or re-arming when an entity size exceeds PacketSize, does not
        /// reject size zero, and re-arms the read itself.
        /// </summary>
        private void EndReceiveEntity(IAsyncResult ar)
        {
            var stateObject = (StateObject) ar.AsyncState;
            int offset;
            try
            {
                offset = stateObject.Socket.EndReceive(ar);
            }
            catch (Exception)
            {
                var error = OnError;

                if(error != null)
                    error(stateObject.Handle, SocketError.Fault, t => _info(stateObject.Socket, t));
                return;
            }

            var receiveEntity = OnReceiveEntity;
            if (receiveEntity == null)
            {
                throw new Exception("OnReceiveEntity is null.");
            }

            var socket = stateObject.Socket;
            var receiveEntityToken = stateObject.Token;
            var handle = socket.Handle.ToInt32();
            receiveEntityToken.StopReceive();

            var dataCount = offset + stateObject.Offset;
            
            var i = 0;
            var countPacket = 0;
            var countSize = 0;
            long receiveTime = 0;
            long parseTime = 0;
            var crq = 0;

            // With no new and no carried bytes, the receive is simply re-armed.
            if (dataCount == 0)
            {
                stateObject.BeginReceive(EndReceiveEntity);
                return;
            }

            while (i + 7 < dataCount)
            {
                if (i == receiveEntityToken.PacketSize)
                {
                    if (crq > 0)
                    {
                        receiveEntityToken.StartReceive();
                        _info(socket,"Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", crq, receiveEntityToken.StartPacketSize,
                            TicksInMs * receiveEntityToken.ReceiveTime, TicksInMs * receiveEntityToken.ParseTime,
                            receiveEntityToken.FirstEntityType);

                        countPacket++;
                        countSize += receiveEntityToken.StartPacketSize;
                        receiveTime += receiveEntityToken.ReceiveTime;
                        parseTime += receiveEntityToken.ParseTime;
                        receiveEntityToken.ReceiveTime = 0;
                        receiveEntityToken.ParseTime = 0;
                        crq = 0;
                    }

                    receiveEntityToken.Restart(BitConverter.ToInt32(stateObject.Buffer, i),
                        BitConverter.ToUInt16(stateObject.Buffer, i + 6));
                    i += HeaderSize;
                }
                crq++;
                var size = BitConverter.ToUInt16(stateObject.Buffer, i);
                if (size > receiveEntityToken.PacketSize)
                {
                    return;
                }
                if (size > dataCount - i)
                {
                    if (i == 0 && size > stateObject.Buffer.Length)
                    {
                        return;
                    }
                    break;
                }

                try
                {
                    var entity = _read(stateObject.Buffer, ref i);
                    if (entity != null)
                    {
                        receiveEntity(handle, entity, t => _info(socket, t),
                            (obj, type) => SendEntity(obj, type, socket, receiveEntityToken.SslStream));
                    }
                }
                catch (Exception ex)
                {
                    _info(socket, "Wrong enity. PacketSize: {0}. DataCount: {1}.{2}{3}{4}{5}", receiveEntityToken.PacketSize, offset + stateObject.Offset, Environment.NewLine, ex.Message, Environment.NewLine, ex.StackTrace);
                }
            }

            var remainder = dataCount - i;
            if (remainder > 0)
            {
                Buffer.BlockCopy(stateObject.Buffer, i, stateObject.Buffer, 0, remainder);
            }

            receiveEntityToken.PacketSize -= i;
            receiveEntityToken.StartReceive();

            if (crq > 0)
            {
                _info(socket,"Receive packet: '{0}'[{1}], Time: '{2:0.####}', Parse: '{3:0.####}', First: '{4}'.", crq, receiveEntityToken.StartPacketSize,
                    TicksInMs * receiveEntityToken.ReceiveTime, TicksInMs * receiveEntityToken.ParseTime,
                    receiveEntityToken.FirstEntityType);

                countPacket++;
                countSize += receiveEntityToken.StartPacketSize;
                receiveTime += receiveEntityToken.ReceiveTime;
                parseTime += receiveEntityToken.ParseTime;
                receiveEntityToken.ReceiveTime = 0;
                receiveEntityToken.ParseTime = 0;
            }

            // The leftover count becomes the offset of the next receive, which matches the bytes
            // moved to the buffer start above.
            stateObject.BeginReceive(EndReceiveEntity, remainder);

            _receiveStat.Add(crq, countPacket, countSize, (int)receiveTime, (int)parseTime, 0);
        }

        private void ReceiveRaw(IAsyncResult ar)
        {
        }

        #endregion

        #region Create packet

        /// <summary>
        /// Builds a framed packet without sending it, for use with the byte-array SendEntity or the
        /// raw send callbacks. No 65,535 limit is applied here.
        /// </summary>
        public byte[] CreatePacket(object entity)
        {
            // ICollection<T> is not covariant, so only collections typed with object, such as
            // List<object>, take the multi-entity path; a List<string> is written as one entity.
            if (entity is ICollection<object>)
            {
                var entities = (ICollection<object>)entity;
                var packetSize = HeaderSize;
                foreach (var type1 in entities)
                {
                    packetSize += _sizeOf(type1, null);
                }
                var buffer = new byte[packetSize];
                // Same little-endian length layout as ProcessEntities: a 300-byte packet is stored
                // as 2C 01 00 00.
                buffer[0] = (byte)packetSize;
                buffer[1] = (byte)(packetSize >> 8);
                buffer[2] = (byte)(packetSize >> 16);
                buffer[3] = (byte)(packetSize >> 24);
                var buffIndex = HeaderSize;
                foreach (var type1 in entities)
                {
                    _write(type1, buffer, ref buffIndex, null);
                }
                return buffer;
            }
            else
            {
                var packetSize = _sizeOf(entity, null) + HeaderSize;
                var buffer = new byte[packetSize];
                buffer[0] = (byte)packetSize;
                buffer[1] = (byte)(packetSize >> 8);
                buffer[2] = (byte)(packetSize >> 16);
                buffer[3] = (byte)(packetSize >> 24);
                int buffIndex = HeaderSize;
                _write(entity, buffer, ref buffIndex, null);
                return buffer;
            }
        }

        #endregion
    }
}
