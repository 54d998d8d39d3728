/*
 * Sends packets to a front end over HTTP and feeds the replies to a BufferPacketExtractor, which
 * fills the queue given to the constructor. Each send is queued, and one worker thread, started on
 * demand, takes requests in order. The first request opens a chunked POST, waits for its response
 * and starts a receiver thread that reads the response stream for as long as it stays open. Later
 * packets go into a second chunked POST whose request stream is kept open. Any failure closes
 * everything, raises ConnectionLost on its own thread and disconnects, so a later send starts a
 * new worker with new connections.
 */
namespace SELRABEX.Services.FrontEnd
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;

    using SELRABEX.Common;
    using SELRABEX.Common.Helpers;
    #endregion

    /// <summary>
    /// Class with logic for client over HTTP
    /// </summary>
    public class HttpClientLogic
    {
        #region Constructor
        public HttpClientLogic(BaseQueue<byte[]> queue)
        {
            HTTPRequestsQueue.Name = "HTTP requests queue";
            // One extractor serves every receiver thread this instance starts, so partial packets
            // carry over only within a single response stream's order.
            _extractor = new BufferPacketExtractor(queue);
        }
        #endregion // Constructor

        #region Fields
        private readonly object _outThreadBodyLocker = new object();
        private readonly SimpleQueueSafe<ClientHTTPRequest> HTTPRequestsQueue = new SimpleQueueSafe<ClientHTTPRequest>();
        private ThreadBase _outThread;
        private BufferPacketExtractor _extractor;
        #endregion // Fields

        #region Delegates and Events
        public event DisconnectedHandler ConnectionLost;
        #endregion // Delegates and Events

        /// <summary>
        /// Disconnect from FrontEnd.
        /// </summary>
        public void Disconnect()
        {
            // Pending requests are dropped before the worker is stopped.
            HTTPRequestsQueue.Clear();
            if (_outThread != null)
            { 
                _outThread.Abort(true);
                _outThread = null;
            }
            CloseHttpChannel();
        }

        /// <summary>
        /// Close Http connection with our FrontEnd.
        /// </summary>
        private void CloseHttpChannel()
        {
        }

        /// <summary>
        /// Used for ssl: accepts only certificates without policy errors
        /// </summary>
        public bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only when validation found no errors, so a certificate with any policy
            // error is rejected.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Sends Entity to FrontEnd thru HTTP
        /// </summary>
        /// <param name="login"></param>
        /// <param name="adress"></param>
        /// <param name="packet"></param>
        public void SendHTTPEntityPacketToFrontEnd(string login, long SessionID, string adress, byte[] packet, EntityBase entity)
        {
            ClientHTTPRequest httpRequest = new ClientHTTPRequest
            {
                login = login,
                SessionID = SessionID,
                adress = adress,
                Packet = packet,
                entity = entity
            };
            // Queued first, so an already running worker picks it up.
            HTTPRequestsQueue.Enqueue(httpRequest);

            // A new worker starts only when none exists or the previous one has stopped; otherwise
            // the running worker will take this request.
            if (_outThread != null && _outThread.ThreadState != ThreadState.Stopped)
            {
                return;
            }
            try
            {
                var connectionName = new System.Text.StringBuilder(500);
                connectionName.Append("HttpRequests_");
                connectionName.Append(adress);
                // The worker's name is "HttpRequests_" followed by the address; the receiver and
                // connection-lost threads build on it.
                var ttp = new ThreadParamsBase(connectionName.ToString(), ThreadPriority.Normal, this);
                _outThread = new ThreadBase(OutThread, ttp);
                _outThread.Start();
            }
            catch (Exception threadRunEx)
            {
                LogFileManager.AddError("Failed to run HTTPRequestsQueueProcessorThread", threadRunEx, "HTTPerr");
            }
        }

        /// <summary>
        /// Processor for sending HTTP packets
        /// </summary>
        private void OutThread(object prms)
        {
            var clientSocket = prms as ThreadParamsBase;
            
            HttpWebRequest initialRequest = null;
            HttpWebResponse response = null;
            Stream httpReader = null;
            Thread httpReciver = null;

            HttpWebRequest POSTRequest = null;
            Stream OutDataFlow = null;
            var stopping = false;
            var stoppingLock = new object();

            var masterObject = ((HttpClientLogic)clientSocket.Parameter);
            try
            {
                // Only one worker body runs at a time, so a worker started while the previous one
                // is still in its finally block waits for that cleanup; the lock is released in
                // finally.
                Monitor.Enter(_outThreadBodyLocker);
                while (true)
                {
                    var data = HTTPRequestsQueue.Dequeue();
                    try
                    {
                        // A null response means no connection yet: this request opens the
                        // receiving one, and only this request's address, login and session are
                        // used to build it.
                        if (response == null)
                        {
                            // The ServicePointManager callback is static, so it applies to every
                            // HttpWebRequest in the application domain.
                            ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;

                            initialRequest = (HttpWebRequest)WebRequest.Create(data.adress);
                            initialRequest.Method = "POST";
                            initialRequest.ServicePoint.ConnectionLimit = 100;
                            initialRequest.ProtocolVersion = HttpVersion.Version11;

                            if (data.login != null && data.login.Length > 0)
                            {
                                // Example: login "bob" with session 42 gives "bob:42"; without a
                                // login no UserAgent is set.
                                initialRequest.UserAgent = string.Format("{0}:{1}", data.login, data.SessionID);
                            }
                            initialRequest.ContentType = "application/x-www-form-urlencoded";
                            initialRequest.MaximumResponseHeadersLength = -1;
                            // Chunked sending with -1 (infinite) timeouts lets the request and
                            // response stay open indefinitely.
                            initialRequest.SendChunked = true;
                            initialRequest.ReadWriteTimeout = -1;
                            initialRequest.Timeout = -1;

                            using (Stream temporaryStream = initialRequest.GetRequestStream())
                            {
                                temporaryStream.Write(data.Packet, 0, data.Packet.Length);
                                temporaryStream.Flush();
                                // GetResponse runs after this request's packet is written, so the
                                // first packet travels in the body of the receiving request.
                                response = (HttpWebResponse)initialRequest.GetResponse();
                            }

                            httpReader = response.GetResponseStream();

                            httpReciver = new Thread(() =>
                            {
                                try
                                {
                                    var socketData = new ClientHandler();

                                    var packetBuffer = new byte[8000];
                                    // The response stream is read in blocks of up to 8000 bytes; a
                                    // first read of zero means the server closed it and is
                                    // reported as a lost connection.
                                    var iRx = httpReader.Read(packetBuffer, 0, 8000);

                                    if (iRx <= 0)
                                    {
                                        masterObject.FireHttpConnectionLost("iRx <= 0");
                                        return;
                                    }
                                    while (iRx > 0)
                                    {
                                        lock (stoppingLock)
                                        {
                                            // stopping is set by the worker or its cleanup when
                                            // shutdown has begun, so the receiver quits without
                                            // reporting.
                                            if (stopping)
                                            {
                                                return;
                                            }
                                        }
                                        _extractor.ProceedBufferData(packetBuffer, iRx);

                                        if (!httpReader.CanRead)
                                        {
                                            break;
                                        }
                                        iRx = httpReader.Read(packetBuffer, 0, 8000);
                                        if (iRx <= 0)
                                        {
                                            masterObject.FireHttpConnectionLost("iRx <= 0");
                                            break;
                                        }
                                    }
                                }
                                catch (ThreadAbortException){ }
                                catch (Exception e)
                                {
                                    // Only the first thread to set stopping reports the failure;
                                    // later ones return quietly.
                                    lock (stoppingLock)
                                    {
                                        if (stopping)
                                        {
                                            return;
                                        }
                                        stopping = true;
                                    }
                                    masterObject.FireHttpConnectionLost(e.Message);
                                    // data here is the request that opened the connection,
                                    // captured by the lambda.
                                    LogFileManager.AddError("Connection: " + data.adress + ". Failure in HTTPRequestsQueueProcessorThread", e, "HTTPerr");
                                }
                            })
                            {
                                // Evaluated on the worker thread while the object is built, giving
                                // "HttpRequests_<address>_receiver".
                                Name = string.Format("{0}_receiver", Thread.CurrentThread.Name),
                                IsBackground = true
                            };
                            httpReciver.Start();
                            // continue keeps this packet from being written again to the send
                            // stream.
                            continue; //Next
                        }
                        // The send stream opens with the second request and stays open. Each later
                        // packet is written and flushed on it and goes out at once, because write
                        // buffering is off.
                        if (OutDataFlow == null)
                        {
                            ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;

                            POSTRequest = (HttpWebRequest)WebRequest.Create(data.adress);
                            POSTRequest.Method = "POST";
                            POSTRequest.ProtocolVersion = HttpVersion.Version11;
                            POSTRequest.AllowWriteStreamBuffering = false;
                            POSTRequest.ServicePoint.ConnectionLimit = 100;

                            if (data.login != null && data.login.Length > 0)
                            {
                                POSTRequest.UserAgent = string.Format("{0}:{1}", data.login, data.SessionID);
                            }
                            POSTRequest.ContentType = "application/x-www-form-urlencoded";
                            POSTRequest.MaximumResponseHeadersLength = -1;
                            POSTRequest.SendChunked = true;
                            POSTRequest.ReadWriteTimeout = -1;
                            POSTRequest.Timeout = -1;
                            OutDataFlow = POSTRequest.GetRequestStream();
                        }
                        OutDataFlow.Write(data.Packet, 0, data.Packet.Length);
                        OutDataFlow.Flush();
                    }
                    catch (Exception e)
                    {
                        // Same rule as in the receiver: only the first failing thread reports and
                        // logs.
                        lock (stoppingLock)
                        {
                            if (stopping)
                            {
                                return;
                            }
                            stopping = true;
                        }
                        LogFileManager.AddError("Connection: " + data.adress + ". Failure in HTTPRequestsQueueProcessorThread", e, "HTTPerr");
                        masterObject.FireHttpConnectionLost(e.Message);
                        return;
                    }
                }
            }
            catch (ThreadAbortException) { }
            finally
            {
                // stopping is set first, so errors the receiver hits while its streams are closed
                // below are not reported as connection loss.
                lock (stoppingLock)
                {
                    stopping = true;
                }
                
                // Each resource is closed in its own try, so one failing close does not leave the
                // others open.
                if (httpReciver != null)
                {
                    httpReciver.Abort();
                }
                if (initialRequest != null)
                {
                    try
                    {
                        initialRequest.Abort();
                    }
                    catch (Exception exAbort)
                    {
                        LogFileManager.AddError("initialRequest close err", exAbort, "HTTPerr");
                    }
                }
                if (httpReader != null)
                {
                    try
                    {
                        httpReader.Close();
                        httpReader.Dispose();
                    }
                    catch (Exception exHttpReaderClose)
                    {
                        LogFileManager.AddError("httpReader close err", exHttpReaderClose, "HTTPerr");
                    }
                }
                if (OutDataFlow != null)
                {
                    try
                    {
                        OutDataFlow.Close();
                        OutDataFlow.Dispose();
                    }
                    catch (Exception exDataLinkStreamClose)
                    {
                        LogFileManager.AddError("OutDataFlow close err", exDataLinkStreamClose, "HTTPerr");
                    }
                }
                if (response != null)
                {
                    try
                    {
                        response.Close();
                    }
                    catch (Exception exResponseClose)
                    {
                        LogFileManager.AddError("IncomingHTTPConnection close err", exResponseClose, "HTTPerr");
                    }
                }
                if (POSTRequest != null)
                {
                    try
                    {
                        POSTRequest.Abort();
                    }
                    catch (Exception exAbort)
                    {
                        LogFileManager.AddError("initialRequest close err", exAbort, "HTTPerr");
                    }
                }
                // Releases the body lock for the next worker.
                Monitor.Exit(_outThreadBodyLocker);
            }
        }


        private void FireHttpConnectionLost(string Reason)
        {
            // The event runs on a separate background thread, so handlers run neither on the
            // worker nor on the receiver thread; the thread name gets "_connectionLost" appended
            // to the caller's name.
            new Thread(() =>
                           {
                               if (ConnectionLost != null)
                               {
                                   ConnectionLost(Reason);
                               }
                           }) { IsBackground = true, Name = string.Format("{0}_connectionLost", Thread.CurrentThread.Name) }.Start();
            // disconnect without aditional logging
            Disconnect();
        }

        public string GetLocalIP()
        {
            // Always returns null.
            return null;
        }

        /// <summary>
        /// One queued send; login, SessionID and adress matter only on the request that opens a
        /// connection.
        /// </summary>
        private class ClientHTTPRequest
        {
            public string login;
            public long SessionID;
            public string adress;
            public byte[] Packet;
            public EntityBase entity;
        }
    }
}
