/*
 * Holds one ClientWebSocket at a time in socket. Start stores it and starts Receive without
 * awaiting it, Receive hands each complete frame to OnFrame, and OnFrame answers CONNECTED,
 * handles ERROR or passes the frame on. Close is the only place that clears socket, and it acts
 * only on the exact socket it was given, so a finished loop or a repeated Stop never tears down a
 * newer connection. Every outgoing frame goes through SendFrame and its sendLock, and
 * tokenRejected carries an ERROR over to the next Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LordaRex.Infrastructure.Websocket
{
    /// <summary>
    /// STOMP 1.2 client over a WebSocket to the chat server's message address. Start opens the
    /// socket (Connected) and sends CONNECT with the cross-auth chat token; on CONNECTED it
    /// subscribes to the client's message queue (Authorized). Every other frame the server sends
    /// comes out raw through MessageReceived. An ERROR frame closes the connection, and the next
    /// Start asks for a fresh token.
    /// </summary>
    public class StompClient : IStompClient
    {
        public const string SubscriptionDestination = "/user/queue/messages";

        private readonly IMessageServiceParams parameters;
        private readonly IConnectionManager connectionManager;
        private readonly ILog log;
        private readonly StompMessageSerializer serializer = new StompMessageSerializer();
        /// <summary>
        /// One permit, so only one SendAsync is in flight at a time; a ClientWebSocket does not
        /// allow concurrent sends.
        /// </summary>
        private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Null means no connection. Start skips its work while it is set, and only Close sets it
        /// back to null.
        /// </summary>
        private ClientWebSocket socket;
        private ConnectionStatus status;
        private bool tokenRejected;

        public StompClient(IMessageServiceParams parameters, IConnectionManager connectionManager, ILog log)
        {
            this.parameters = parameters;
            this.connectionManager = connectionManager;
            this.log = log;
        }

        public event EventHandler<EventArgs<string>> MessageReceived;

        public event EventHandler<EventArgs<string>> MessageSent;

        public event EventHandler<EventArgs<ConnectionStatus>> ConnectionStatusChanged;

        public string Address => parameters.MessageAddress;

        public ConnectionStatus Status => status;

        public async Task Start()
        {
            if (socket != null)
            {
                return;
            }

            var token = await connectionManager.GetCrossAuthChatAccessToken(tokenRejected);
            // Cleared right after use, so a failed ConnectAsync does not make the following Start
            // ask for a fresh token again.
            tokenRejected = false;
            var address = new Uri(Address);
            var ws = new ClientWebSocket();
            try
            {
                await ws.ConnectAsync(address, CancellationToken.None);
            }
            catch
            {
                ws.Dispose();
                throw;
            }

            socket = ws;
            log.Info("chat connected to {0}", Address);
            SetStatus(ConnectionStatus.Connected);
            // Started before CONNECT goes out so that the CONNECTED reply is read. The task is not
            // awaited, and it closes and disposes ws itself when it ends.
            _ = Receive(ws);
            // heart-beat 0,0 asks for no heart-beats in either direction, and the token travels as
            // a bearer Authorization header.
            await SendFrame(ws, new StompMessage("CONNECT", string.Empty, new Dictionary<string, string>
            {
                ["accept-version"] = "1.2",
                ["host"] = address.Host,
                ["heart-beat"] = "0,0",
                ["Authorization"] = "Bearer " + token
            }));
        }

        public async Task Stop()
        {
            var ws = socket;
            if (ws == null)
            {
                return;
            }

            try
            {
                // Only the output side is closed. Close below then aborts the socket, the pending
                // receive throws, and Receive logs nothing because socket no longer holds ws.
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
            }
            catch (Exception e)
            {
                log.Error(e, "chat connection to {0} closed with an error", Address);
            }

            Close(ws);
        }

        /// <summary>
        /// Sends a SEND frame with the given headers (the destination among them) and the content
        /// as its body.
        /// </summary>
        public void Send(string content, Dictionary<string, string> headers)
        {
            var ws = socket;
            // SEND also fails between Connected and Authorized, that is, until the SUBSCRIBE frame
            // has gone out.
            if (ws == null || status != ConnectionStatus.Authorized)
            {
                throw new InvalidOperationException("The chat connection is not authorized.");
            }

            var frame = new StompMessage("SEND", content, new Dictionary<string, string>(headers));
            // Not awaited: Send returns before the bytes are written, and a failed send shows up
            // only in the log.
            SendFrame(ws, frame).ContinueWith(
                t => log.Error(t.Exception, "chat frame to {0} not sent", Address),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task SendFrame(ClientWebSocket ws, StompMessage frame)
        {
            var text = serializer.Serialize(frame);
            var bytes = Encoding.UTF8.GetBytes(text);
            await sendLock.WaitAsync();
            try
            {
                await ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally
            {
                sendLock.Release();
            }

            MessageSent?.Invoke(this, new EventArgs<string>(text));
        }

        private async Task Receive(ClientWebSocket ws)
        {
            var buffer = new byte[8192];
            var data = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    var result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    data.Write(buffer, 0, result.Count);
                    // Chunks are gathered until EndOfMessage before decoding, so a message longer
                    // than the buffer, or a UTF-8 character split across chunks, decodes whole.
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }

                    var text = Encoding.UTF8.GetString(data.ToArray());
                    data.SetLength(0);
                    // One WebSocket message may hold several frames, each ended by a NUL; bare line
                    // breaks are heart-beats.
                    foreach (var part in text.Split('\0'))
                    {
                        // For a message FRAME1 NUL LF FRAME2 NUL, Split gives FRAME1, LF FRAME2
                        // and an empty part. The empty part is skipped, the LF is trimmed off, and
                        // each frame gets back the NUL that Split removed.
                        if (part.Trim('\r', '\n').Length > 0)
                        {
                            await OnFrame(ws, part.TrimStart('\r', '\n') + '\0');
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A socket this client dropped itself is no loss.
                if (socket == ws)
                {
                    log.Error(e, "chat connection to {0} lost", Address);
                }
            }

            Close(ws);
            ws.Dispose();
        }

        private async Task OnFrame(ClientWebSocket ws, string text)
        {
            var frame = serializer.Deserialize(text);
            switch (frame.Command)
            {
                case "CONNECTED":
                    // SUBSCRIBE is awaited before Authorized is set, so anyone who reacts to
                    // Authorized by calling Send finds the subscription already sent.
                    await SendFrame(ws, new StompMessage("SUBSCRIBE", string.Empty, new Dictionary<string, string>
                    {
                        ["id"] = "sub-0",
                        ["destination"] = SubscriptionDestination
                    }));
                    SetStatus(ConnectionStatus.Authorized);
                    break;
                case "ERROR":
                    log.Info("chat server {0} refused: {1} {2}", Address, frame["message"], frame.Body);
                    tokenRejected = true;
                    Close(ws);
                    break;
                default:
                    // Listeners get the raw text with its NUL terminator, not the parsed frame.
                    MessageReceived?.Invoke(this, new EventArgs<string>(text));
                    break;
            }
        }

        /// <summary>
        /// Drops the socket (once) and reports Disconnected.
        /// </summary>
        private void Close(ClientWebSocket ws)
        {
            // Atomically clears socket only if it still holds ws. A second Close for the same
            // socket, or one for an old socket after a new Start, returns here without aborting or
            // reporting.
            if (Interlocked.CompareExchange(ref socket, null, ws) != ws)
            {
                return;
            }

            ws.Abort();
            SetStatus(ConnectionStatus.Disconnected);
        }

        private void SetStatus(ConnectionStatus value)
        {
            // Repeated values raise nothing, so the several paths that report Disconnected produce
            // a single event.
            if (status == value)
            {
                return;
            }

            status = value;
            ConnectionStatusChanged?.Invoke(this, new EventArgs<ConnectionStatus>(value));
        }
    }
}
