// Stand-in for the support chat server (the real one can't be had): listens on 127.0.0.1 only and
// answers what the chat client (LordaRex.Infrastructure.MessageService, StompClient, MessageCheckService) calls:
// STOMP 1.2 over WebSocket at /ws (CONNECT, SUBSCRIBE, SEND; a sent chat message comes back on
// the subscription), GET /history[?messageId=], GET /unread, POST /upload (multipart) and
// GET /images/<name>. Every call needs "Authorization: Bearer <Token>"; the token itself is bought
// at GET /token (or a new one at /token/update) with the terminal's access token as the bearer.
// Used by the tests, and run as a program by Program.cs (ChatServer.csproj).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DormeVio.Stubs.ChatServer
{
    public class ChatServerStandIn : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<WebSocketConnection> connections = new List<WebSocketConnection>();
        private int messageNumber;

        public ChatServerStandIn(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            _ = Accept();
        }

        public int Port { get; }

        public string HttpAddress => $"http://127.0.0.1:{Port}/";

        public string WebSocketAddress => $"ws://127.0.0.1:{Port}/ws";

        public string Token { get; set; } = "chat-token";

        /// <summary>
        /// JSON objects of the messages /history returns, oldest first.
        /// </summary>
        public List<string> History { get; } = new List<string>();

        public int Unread { get; set; }

        /// <summary>
        /// Request lines of the REST calls, e.g. "GET /history?messageId=...".
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// STOMP frames the clients sent, as received.
        /// </summary>
        public ConcurrentQueue<string> Frames { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Uploaded pictures by the name /upload gave them.
        /// </summary>
        public ConcurrentDictionary<string, byte[]> Images { get; } = new ConcurrentDictionary<string, byte[]>();

        /// <summary>
        /// Sends a MESSAGE frame with the given JSON body to every subscribed client.
        /// </summary>
        public void Push(string json)
        {
            WebSocketConnection[] subscribed;
            lock (connections)
            {
                // Every subscribed connection gets the message under its own destination and
                // subscription, whatever it subscribed to. A STOMP broker, by contrast, delivers a
                // message only to subscriptions on the destination it was sent to.
                subscribed = connections.Where(x => x.Subscription != null).ToArray();
            }

            foreach (var connection in subscribed)
            {
                var number = Interlocked.Increment(ref messageNumber);
                connection.Send($"MESSAGE\ndestination:{connection.Destination}\nsubscription:{connection.Subscription}\nmessage-id:{number}\ncontent-type:application/json\n\n{json}\0");
            }
        }

        /// <summary>
        /// Drops the WebSocket connections, as a server going away would.
        /// </summary>
        public void DropConnections()
        {
            lock (connections)
            {
                foreach (var connection in connections)
                {
                    connection.Client.Close();
                }

                connections.Clear();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            DropConnections();
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var requestLine = ReadLine(stream);
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string line;
                while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                {
                    var colon = line.IndexOf(':');
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }

                var parts = requestLine.Split(' ');
                var method = parts[0];
                var path = parts[1];
                if (headers.TryGetValue("Upgrade", out var upgrade) && upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                {
                    AcceptWebSocket(client, stream, headers);
                    return;
                }

                if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                }

                // Only a Content-Length body is read, so a chunked body is taken as empty. Under
                // HTTP/1.1, by contrast, a server must accept chunked transfer coding.
                var body = new byte[headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0];
                for (var read = 0; read < body.Length;)
                {
                    read += stream.Read(body, read, body.Length - read);
                }

                Requests.Enqueue(method + " " + path);
                headers.TryGetValue("Authorization", out var authorization);
                if (method == "GET" && (path == "/token" || path == "/token/update") && authorization?.StartsWith("Bearer ") == true && authorization.Length > 7)
                {
                    if (path == "/token/update")
                    {
                        Token = Guid.NewGuid().ToString("N");
                    }

                    Json(stream, "\"" + Token + "\"");
                }
                else if (authorization != "Bearer " + Token)
                {
                    Respond(stream, 401, "text/plain", new byte[0]);
                }
                else
                {
                    Route(stream, method, path, headers, body);
                }

                // Each connection carries one request and is then closed, and every response says
                // Connection: close. HTTP/1.1, by contrast, keeps connections open by default.
                client.Close();
            }
            catch (Exception)
            {
                client.Close();
            }
        }

        private void Route(Stream stream, string method, string path, Dictionary<string, string> headers, byte[] body)
        {
            var query = path.Contains("?") ? path.Substring(path.IndexOf('?') + 1) : string.Empty;
            path = path.Split('?')[0];
            if (method == "GET" && path == "/history")
            {
                var before = query.StartsWith("messageId=") ? Uri.UnescapeDataString(query.Substring("messageId=".Length)) : null;
                var messages = History.ToList();
                var index = before == null ? -1 : messages.FindIndex(x => x.Contains(before));
                Json(stream, "[" + string.Join(",", index < 0 ? messages : messages.Take(index)) + "]");
            }
            else if (method == "GET" && path == "/unread")
            {
                Json(stream, "{\"count\":" + Unread + "}");
            }
            else if (method == "POST" && path == "/upload")
            {
                var name = Guid.NewGuid().ToString("N") + Path.GetExtension(FilePart(headers["Content-Type"], body, out var content));
                Images[name] = content;
                Json(stream, "{\"url\":\"/images/" + name + "\"}");
            }
            else if (method == "GET" && path.StartsWith("/images/") && Images.TryGetValue(path.Substring("/images/".Length), out var image))
            {
                Respond(stream, 200, "application/octet-stream", image);
            }
            else
            {
                Respond(stream, 404, "text/plain", new byte[0]);
            }
        }

        /// <summary>
        /// The file name and bytes of the first part of a multipart/form-data body.
        /// </summary>
        private static string FilePart(string contentType, byte[] body, out byte[] content)
        {
            var boundary = contentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
            var start = text.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
            var end = text.IndexOf("\r\n--" + boundary, start, StringComparison.Ordinal);
            content = body.Skip(start).Take(end - start).ToArray();
            var partHeaders = text.Substring(0, start);
            var fileName = partHeaders.Split(new[] { "filename=" }, StringSplitOptions.None)[1];
            return fileName.Split(';', '\r')[0].Trim('"');
        }

        private static void Json(Stream stream, string json)
        {
            Respond(stream, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        private static void Respond(Stream stream, int status, string contentType, byte[] body)
        {
            var head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\nContent-Type: {contentType}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            Write(stream, Encoding.ASCII.GetBytes(head).Concat(body).ToArray());
        }

        private void AcceptWebSocket(TcpClient client, NetworkStream stream, Dictionary<string, string> headers)
        {
            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(headers["Sec-WebSocket-Key"] + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            }

            Write(stream, Encoding.ASCII.GetBytes($"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n"));
            var connection = new WebSocketConnection(client);
            lock (connections)
            {
                connections.Add(connection);
            }

            try
            {
                string text;
                while ((text = connection.Receive()) != null)
                {
                    foreach (var frame in text.Split('\0').Where(x => x.Trim('\r', '\n').Length > 0))
                    {
                        Frames.Enqueue(frame);
                        OnStompFrame(connection, frame.TrimStart('\r', '\n'));
                    }
                }
            }
            catch (Exception)
            {
            }

            lock (connections)
            {
                connections.Remove(connection);
            }

            client.Close();
        }

        private void OnStompFrame(WebSocketConnection connection, string frame)
        {
            var lines = frame.Split('\n');
            var headers = new Dictionary<string, string>();
            var i = 1;
            for (; i < lines.Length && lines[i].Length > 0; i++)
            {
                var colon = lines[i].IndexOf(':');
                headers[lines[i].Substring(0, colon)] = lines[i].Substring(colon + 1);
            }

            var body = string.Join("\n", lines.Skip(i + 1));
            // Only CONNECT, SUBSCRIBE and SEND are handled. UNSUBSCRIBE and DISCONNECT change
            // nothing and no RECEIPT frame is ever sent. A STOMP 1.2 server, by contrast, ends a
            // subscription on UNSUBSCRIBE and answers a frame carrying a receipt header with
            // RECEIPT.
            switch (lines[0])
            {
                case "CONNECT":
                    headers.TryGetValue("Authorization", out var authorization);
                    if (authorization == "Bearer " + Token)
                    {
                        connection.Send("CONNECTED\nversion:1.2\n\n\0");
                    }
                    else
                    {
                        connection.Send("ERROR\nmessage:unauthorized\n\n\0");
                        connection.Client.Close();
                    }

                    break;
                case "SUBSCRIBE":
                    // A connection holds one subscription, and a later SUBSCRIBE replaces it.
                    // STOMP, by contrast, lets a connection hold several, told apart by their id.
                    connection.Destination = headers["destination"];
                    connection.Subscription = headers["id"];
                    break;
                case "SEND":
                    // A chat message comes back to the client, as the real server confirms delivery.
                    if (headers["destination"] == "/app/chat.send")
                    {
                        Push(body);
                    }

                    break;
            }
        }

        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                bytes.Add((byte)b);
            }

            return b < 0 && bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        private static void Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        /// <summary>
        /// The server side of one WebSocket (RFC 6455): text frames, unmasked out, masked in.
        /// </summary>
        private class WebSocketConnection
        {
            private readonly object sendLock = new object();

            public WebSocketConnection(TcpClient client)
            {
                Client = client;
            }

            public TcpClient Client { get; }

            public string Subscription { get; set; }

            public string Destination { get; set; }

            public void Send(string text)
            {
                var payload = Encoding.UTF8.GetBytes(text);
                var frame = new List<byte> { 0x81 };
                if (payload.Length < 126)
                {
                    frame.Add((byte)payload.Length);
                }
                else if (payload.Length <= ushort.MaxValue)
                {
                    frame.Add(126);
                    frame.Add((byte)(payload.Length >> 8));
                    frame.Add((byte)payload.Length);
                }
                else
                {
                    frame.Add(127);
                    frame.AddRange(BitConverter.GetBytes((ulong)payload.Length).Reverse());
                }

                frame.AddRange(payload);
                lock (sendLock)
                {
                    Write(Client.GetStream(), frame.ToArray());
                }
            }

            /// <summary>
            /// The next text message, or null when the client closes.
            /// </summary>
            public string Receive()
            {
                var stream = Client.GetStream();
                var message = new List<byte>();
                while (true)
                {
                    var head = ReadExactly(stream, 2);
                    var opcode = head[0] & 0x0F;
                    var fin = (head[0] & 0x80) != 0;
                    long length = head[1] & 0x7F;
                    if (length == 126)
                    {
                        var ext = ReadExactly(stream, 2);
                        length = (ext[0] << 8) | ext[1];
                    }
                    else if (length == 127)
                    {
                        length = (long)BitConverter.ToUInt64(ReadExactly(stream, 8).Reverse().ToArray(), 0);
                    }

                    // Unmasked client frames are accepted here. Under RFC 6455, by contrast, a
                    // server must close the connection when a client frame arrives unmasked.
                    var mask = (head[1] & 0x80) != 0 ? ReadExactly(stream, 4) : null;
                    var payload = ReadExactly(stream, (int)length);
                    for (var i = 0; mask != null && i < payload.Length; i++)
                    {
                        payload[i] ^= mask[i % 4];
                    }

                    if (opcode == 8)
                    {
                        lock (sendLock)
                        {
                            Write(stream, new byte[] { 0x88, 0 });
                        }

                        return null;
                    }

                    if (opcode == 9)
                    {
                        lock (sendLock)
                        {
                            Write(stream, new byte[] { 0x8A, (byte)payload.Length }.Concat(payload).ToArray());
                        }

                        continue;
                    }

                    message.AddRange(payload);
                    if (fin)
                    {
                        return Encoding.UTF8.GetString(message.ToArray());
                    }
                }
            }

            private static byte[] ReadExactly(Stream stream, int count)
            {
                var buffer = new byte[count];
                for (var read = 0; read < count;)
                {
                    var n = stream.Read(buffer, read, count - read);
                    if (n <= 0)
                    {
                        throw new EndOfStreamException();
                    }

                    read += n;
                }

                return buffer;
            }
        }
    }
}
