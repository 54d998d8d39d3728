/*
 * Manages one outgoing TCP connection, optionally wrapped in TLS, that writes outgoing bytes
 * directly and passes incoming bytes to a BufferPacketExtractor built over the queue given to the
 * constructor. Connect starts an asynchronous connect and blocks until ConnectionComplete signals
 * an event or the timeout passes. On success the callback opens the stream, creates the
 * ClientHandler and starts a receive thread running OnDataReceived. The receive thread,
 * SendDataToServer and Disconnect share _tcpClient and _streamOut. Closing goes through
 * CloseIfConnectWithMessage or Disconnect, and both report it through SetConnected, which raises
 * events only when the state changes to disconnected. When WriteLog is set, raw sent and received
 * bytes are also appended to numbered files.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    // Объект клиентского соединения
    public class TCPSocketClient : IDisposable
    {
        /// <summary>
        /// Host name passed to AuthenticateAsClient; a certificate issued to another name yields
        /// RemoteCertificateNameMismatch in ValidateServerCertificate.
        /// </summary>
        private const string CLIENT_NAME = "www.trading-server.example";

        // If SSLPolicy errors was occured during connection - handle it there
        private static SslPolicyErrors _lastSslPolicyErrors;
        /// <summary>
        /// Common name taken from the subject of a certificate rejected for a name mismatch, or
        /// null when the subject holds no CN=; also static and shared.
        /// </summary>
        private static string _authenticatiedCertificate;

        /// <summary>Таймаут подключения к серверу</summary>
        public int ConnectionTimeout { get; set; } = 60 * 1000; // 60 sec

        /// <summary>Обработчик, который вызывается при потере связи (не произвольное закрытие соединения)</summary>
        public event DisconnectedHandler ConnectionLost;

        /// <summary>Обработчик, который вызывается при обрыве соединения (в любом случае)</summary>
        public event DisconnectedHandler Disconnected;

        /// <summary>
        /// Only Disconnect takes this lock; the other close paths do not.
        /// </summary>
        private readonly object _locker = new object();
        private TcpClient _tcpClient;
        private ClientHandler _clientHandler;
        private string _address;
        private int _port;
        private ThreadBase _dataReceiveThread;
        /// <summary>
        /// Last state given to SetConnected; it lets repeated close calls raise events only on the
        /// first change to false.
        /// </summary>
        private bool _connected;

        public TCPSocketClient(BaseQueue<byte[]> queue)
        {
            // Built once per instance and reset at the start of each receive thread, so one
            // extractor serves every reconnect.
            extractor = new BufferPacketExtractor(queue);
        }

        /// <summary>
        /// Used for both reading and writing: the NetworkStream, or the SslStream over it when TLS
        /// is on; null until the stream is ready.
        /// </summary>
        private Stream _streamOut;
        /// <summary>
        /// The counters advance each time a new debug file name is made; closes clear the names, so
        /// the next connection gets a new numbered file.
        /// </summary>
        private int debugFileNameCntSend;
        private int debugFileNameCntRecv;
        private string debugFileNameSend;
        private string debugFileNameRecv;
        private readonly BufferPacketExtractor extractor;
        /// <summary>
        /// Static switch shared by all instances; when true, raw bytes are dumped through
        /// WriteDebugSend and WriteDebugRecv.
        /// </summary>
        public static bool WriteLog = false;

        /// <summary>
        /// Blocks the caller for up to ConnectionTimeout milliseconds. Any failure (timeout,
        /// refused connect, rejected certificate) is logged unless it wraps a ThreadAbortException,
        /// closes the client through CloseIfConnectWithMessage and is rethrown.
        /// </summary>
        public void Connect(string address, int port, bool UseSSL)
        {
            _address = address;
            _port = port;

            _tcpClient = new TcpClient();
            _streamOut = null;
            // Cleared so the null check after the wait reflects only this attempt.
            _clientHandler = null;
            try
            {
                // Auto-reset event that ConnectionComplete sets in every outcome, so the wait ends
                // early on failure as well as on success.
                var connectDone = new EventWaitHandle(false, EventResetMode.AutoReset);
                _tcpClient.NoDelay = true;
                _tcpClient.BeginConnect(address, port, ar => ConnectionComplete(ar, UseSSL, connectDone), _tcpClient);
                // With the default 60000 ms, a server that never answers makes WaitOne return
                // false after 60 seconds. The close then runs again in the catch below, but it
                // finds _tcpClient null and _connected already false, so no event is raised twice.
                if (!connectDone.WaitOne(ConnectionTimeout))
                {
                    const string msg = "Истекло время ожидания подключения";
                    CloseIfConnectWithMessage(msg);
                    throw new Exception(msg);
                }
                // The callback also signals a failed connect or a rejected certificate; only a
                // success started the receive thread's handler.
                if (_clientHandler == null)
                    throw new Exception("Не удалось подключиться к " + address + ":" + port);
            }
            catch (Exception exception)
            {
                if (exception.InnerException == null || exception.InnerException.GetType() != typeof(ThreadAbortException))
                    LogFileManager.AddError("Connect", exception, "error");
                CloseIfConnectWithMessage(exception.Message);
                throw;
            }
        }

        public void Disconnect()
        {
            // The receive thread is stopped first; its ThreadAbortException handler calls
            // CloseIfConnectWithMessage, which may clear _tcpClient at any point here, so it is
            // checked again where it is used. It is awaited at the end, so its close cannot reach
            // the client of a Connect that follows.
            var receiveThread = _dataReceiveThread;
            receiveThread?.Abort(false);

            if (_tcpClient != null)
            lock (_locker)
            {
                // Passing userDisconnected as true raises Disconnected but not ConnectionLost, and
                // only if the state is still connected.
                SetConnected(false, "Принудительно", true);

                if (_tcpClient?.Connected == true)
                {
                    // The stream is closed before the socket beneath it, so the SslStream layer is
                    // shut down first.
                    _streamOut?.Close();
                    _streamOut = null;
                    _tcpClient?.Close();
                    _tcpClient = null;
                }
            }
            receiveThread?.Join(1000);
        }

        // Закрытие соединения по ошибке на стороне клиента
        private void CloseIfConnectWithMessage(string message)
        {
            // Disconnect may clear the client between the check and the close.
            if (_tcpClient != null)
            {
                _tcpClient?.Close();
                _tcpClient = null;
            }

            // Reported as a loss, not a user disconnect, so the first call after a connect raises
            // ConnectionLost and then Disconnected; later calls raise nothing.
            SetConnected(false, message, false);
            // Clearing the names makes the next connection's dumps start new numbered files.
            if (WriteLog)
            {
                debugFileNameRecv = null;
                debugFileNameSend = null;
            }
        }

        /// <summary>
        /// Отправка данных на сервер
        /// </summary>
        /// <param name="data">Данные</param>
        public void SendDataToServer(byte[] data)
        {
            try
            {
                // Data is dropped silently when there is no connected client or no stream, and
                // also when the array is empty.
                if (_tcpClient == null || _streamOut == null || !_tcpClient.Connected)
                    return;

                if (_streamOut.CanWrite)
                {
                    if (data.Length == 0)
                        return;

                    // Locking on the stream object keeps concurrent senders from interleaving
                    // their bytes.
                    lock (_streamOut)
                    {
                        _streamOut.Write(data, 0, data.Length);                     
                        if (WriteLog)
                            WriteDebugSend(data, data.Length);
                    }
                }
                else
                {
                    // A stream that can no longer write is closed here together with the client.
                    // CloseIfConnectWithMessage then finds _tcpClient already null and only
                    // reports the state change.
                    _streamOut.Close();
                    _streamOut = null;
                    _tcpClient.Close();
                    _tcpClient = null;
                    CloseIfConnectWithMessage("Ошибка при отправке данных. CanWrite = false");
                }
            }
            catch (SocketException exc)
            {
                // Socket and I/O failures during a write are treated as a lost connection.
                LogFileManager.AddError("SendDataToServer", exc, "error");
                CloseIfConnectWithMessage(exc.Message);
            }
            catch (IOException exc)
            {
                LogFileManager.AddError("SendDataToServer", exc, "error");
                CloseIfConnectWithMessage(exc.Message);
            }
            catch (Exception exc)
            {
                // Other exceptions that wrap a ThreadAbortException are ignored; any other
                // exception is logged and closes the connection.
                if (exc.InnerException == null || exc.InnerException.GetType() != typeof(ThreadAbortException))
                {
                    LogFileManager.AddError("SendDataToServer", exc, "error");
                    CloseIfConnectWithMessage(exc.Message);
                }
            }
        }       

        // Завершение асинхронного подключения
        private void ConnectionComplete(IAsyncResult ar, bool useSsl, EventWaitHandle connectDone)
        {
            // Runs on an I/O callback thread. If Connect has already cleared _tcpClient after a
            // timeout, the callback does nothing but signal.
            if (_tcpClient != null)
            {
                try
                {
                    // EndConnect throws on a failed connect. The outer catch logs it and
                    // _clientHandler stays null, which Connect turns into its own failure.
                    _tcpClient.EndConnect(ar);
                    if (_tcpClient.Connected)
                    {
                        // The state is marked connected before the handshake, so after a failed
                        // handshake the close in Connect's catch is a real change and raises
                        // ConnectionLost and Disconnected.
                        SetConnected(true, "", false);

                        // Reset before each handshake so that errors left from an earlier attempt
                        // cannot shape this attempt's message.
                        _lastSslPolicyErrors = SslPolicyErrors.None;

                        try
                        {
                            if (useSsl)
                            {
                                // leaveInnerStreamOpen is true, so disposing the SslStream leaves
                                // the NetworkStream open; ValidateServerCertificate decides
                                // whether the certificate is accepted.
                                var sslStream = new SslStream(_tcpClient.GetStream(), true, ValidateServerCertificate, null);
                                // The server name must match the name on the server certificate.
                                sslStream.AuthenticateAsClient(CLIENT_NAME);
                                _streamOut = sslStream;
                            }
                            else
                            {
                                _streamOut = _tcpClient.GetStream();
                            }
                        }
                        catch (AuthenticationException exc)
                        {
                            var message = exc.Message;
                            LogFileManager.AddError("Authentication Exception: " + exc.Message, exc, "error");
                            if (exc.InnerException != null)
                            {
                                LogFileManager.AddError("Authentication inner exception: " + exc.InnerException.Message, exc, "error");
                                // The text of the inner exception is added to the message that
                                // Connect finally throws.
                                message += "\nInnerException: " + exc.InnerException.Message;
                            }

                            // The client is closed here, so Connect's later close sees null and
                            // only reports the state change.
                            if (_tcpClient != null)
                            {
                                _tcpClient.Close();
                                _tcpClient = null;
                            }

                            // The message is replaced only when the stored flags are exactly
                            // RemoteCertificateNameMismatch; combined errors keep the exception
                            // text.
                            if (_lastSslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
                                message = _authenticatiedCertificate == null ? "Удаленный сервер имеет сертификат отличный от www.trading-server.example" : $"Сертификат удаленного сервера выдан на имя {_authenticatiedCertificate}. Ожидался сертификат, выданый на имя www.trading-server.example";

                            _streamOut = null;
                            throw new Exception(message);
                        }
                        catch (Exception)
                        {
                            // Any other handshake failure also leaves _streamOut null and passes
                            // on to the outer catch.
                            _streamOut = null;
                            throw;
                        }

                        // Yields with Sleep(0) until the stream is set and can both read and
                        // write, the same condition the receive loop checks.
                        while ((_streamOut == null || (!_streamOut.CanRead || !_streamOut.CanWrite)))
                        {
                            Thread.Sleep(0);
                        }

                        // Created only after the stream is ready; its non-null value is what tells
                        // Connect that the attempt succeeded.
                        _clientHandler = new ClientHandler(_tcpClient) { ClientSocket = _tcpClient, UseSSL = useSsl };

                        // The thread name carries the address and port so receive threads can be
                        // told apart.
                        _dataReceiveThread = new ThreadBase(OnDataReceived, $"TCPSocketClient.{nameof(OnDataReceived)} {_address}:{_port}");
                        _dataReceiveThread.Start();
                    }
                }
                catch (Exception exc)
                {
                    // Failures are logged and not rethrown, because this runs on a callback
                    // thread; Connect learns of them when _clientHandler stays null.
                    if (exc.InnerException == null || exc.InnerException.GetType() != typeof(ThreadAbortException))
                        LogFileManager.AddError("ConnectionComplete", exc, "error");
                }
            }
            // Signals the waiting Connect on success and on failure alike.
            connectDone.Set();
        }

        // Выставление флага состояния подключен или нет
        private void SetConnected(bool newConnected, string Reason, bool userDisconnected)
        {
            // Calls with an unchanged state return early, and becoming connected raises nothing.
            // For example, a server close calls this with false and userDisconnected false, which
            // raises ConnectionLost and then Disconnected with the same reason.
            if (_connected == newConnected)
                return;

            _connected = newConnected;
            if (!_connected)
            {
                if (!userDisconnected)
                    ConnectionLost?.Invoke(Reason);
                Disconnected?.Invoke(Reason);
            }
        }

        // Проверка серверного сертификата
        private static bool ValidateServerCertificate(
            object sender, X509Certificate certificate
            , X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Any policy error rejects the certificate, which makes AuthenticateAsClient throw an
            // AuthenticationException.
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            _lastSslPolicyErrors = sslPolicyErrors;
            if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch)
            {
                _authenticatiedCertificate = null;
                // Takes the text after the first "CN=" up to the next comma. For example, the
                // subject "CN=alpha, O=beta" yields "alpha", and a subject with no CN= leaves
                // null.
                var pos = certificate.Subject.IndexOf("CN=", StringComparison.Ordinal);
                if (pos >= 0)
                {
                    _authenticatiedCertificate = certificate.Subject.Substring(pos + 3);
                    pos = _authenticatiedCertificate.IndexOf(",", StringComparison.Ordinal);
                    if (pos >= 0)
                        _authenticatiedCertificate = _authenticatiedCertificate.Substring(0, pos);
                }
            }
            return false;
        }

        private void WriteDebugSend(byte[] data, int length)
        {
            if (debugFileNameSend == null)
            {
                // The file sits in the log folder and is named from the address with its dots
                // removed plus a counter; it is created if absent and then appended to.
                debugFileNameSend = LogFileManager.Instance.FolderPath + @"\Send_" + _address.Replace(".", "") + "_" + debugFileNameCntSend.ToString() + ".log";
                debugFileNameCntSend++;
            }

            if (!File.Exists(debugFileNameSend))
                File.Create(debugFileNameSend).Dispose();

            using (var fs = new FileStream(debugFileNameSend, FileMode.Append))
                fs.Write(data, 0, length);
        }
        private void WriteDebugRecv(byte[] data, int length)
        {
            if (debugFileNameRecv == null)
            {
                // Unlike the send dump, a newly named file is created or truncated once before
                // appending.
                debugFileNameRecv = LogFileManager.Instance.FolderPath + @"\Recv_" + _address.Replace(".", "") + "_" + debugFileNameCntRecv.ToString() + ".log";
                debugFileNameCntRecv++;

                using (var fs = new FileStream(debugFileNameRecv, FileMode.Create)) {  }
            }

            using (Stream wr = new FileStream(debugFileNameRecv, FileMode.Append))
                wr.Write(data, 0, length);
        }

        // Обработка входящих данных
        private void OnDataReceived(object obj)
        {
            try
            {
                // Reads at most 8192 bytes at a time and hands each chunk to the extractor.
                var buffer = new byte[8192];
                extractor.Reset();
                // The loop also ends when another path nulls the stream or makes it unreadable,
                // and that end is reported as a normal finish.
                while (_streamOut != null && _streamOut.CanRead && _streamOut.CanWrite)
                {
                    var len = _streamOut.Read(buffer, 0, buffer.Length);

                    // A zero-length read means the server closed the connection. The thread ends
                    // here: the close's ConnectionLost may already have begun a new Connect, whose
                    // client a second close below would shut.
                    if (len == 0)
                    {
                        CloseIfConnectWithMessage("Соединение закрыто");
                        return;
                    }

                    if (WriteLog)
                        WriteDebugRecv(buffer, len);

                    extractor.ProceedBufferData(buffer, len);
                }

                if (WriteLog)
                {
                    debugFileNameRecv = null;
                    debugFileNameSend = null;
                }
                CloseIfConnectWithMessage("Соединение завершено");
            }
            catch (ObjectDisposedException exc)
            {
                // Raised when another path disposes the stream during a blocked Read; it is logged
                // and reported as a close.
                LogFileManager.AddError("OnDataReceived", exc, "error");
                CloseIfConnectWithMessage(exc.Message);
                return;
            }
            catch (ThreadAbortException)
            {
                // Reached when the thread is aborted, as Disconnect does; the close runs here on
                // the receive thread.
                CloseIfConnectWithMessage("Соединение завершено принудительно");
                return;
            }
            catch (Exception exc)
            {
                if (exc.InnerException == null || exc.InnerException.GetType() != typeof(ThreadAbortException))
                    LogFileManager.AddError("OnDataReceived", exc, "error");
                CloseIfConnectWithMessage(exc.Message);
                return;
            }
        }

        public void Dispose()
        {
            // Releases the client and stream directly without going through SetConnected, so no
            // events are raised.
            _tcpClient?.Dispose();
            _streamOut?.Dispose();
        }
    }
}
