/*
 * Ties a STOMP client, a ConnectionService and REST calls into one message flow. Start(user) loads
 * that user's kept messages and starts the connection. Outgoing messages are then kept, delivered,
 * and dropped once a MESSAGE frame carries their id back. Each Authorized status reloads the
 * latest history and resends what is still kept. The sync lock guards the kept list and the set of
 * ids sent on the current connection, and all events are raised outside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LordaRex.Infrastructure.Dto;
using LordaRex.Infrastructure.Websocket;
using Newtonsoft.Json;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// The client's side of the support chat. Messages go out as STOMP SEND frames (JSON body) and
    /// come in as MESSAGE frames on the client's queue; history and pictures go over REST with the
    /// chat token. A message stays in the user's message database until the server sends it back,
    /// so undelivered messages are sent again after a reconnect and come back (MessagesRecovered)
    /// after a restart. Pictures are kept in the image database and shown from there.
    /// </summary>
    public class MessageService : IMessageService
    {
        public const string SendDestination = "/app/chat.send";
        public const string ReadDestination = "/app/chat.read";

        private readonly ConnectionService connection;
        private readonly IStompClient stompClient;
        private readonly IMessageServiceParams parameters;
        private readonly IConnectionManager connectionManager;
        private readonly IMessageDatabase messageDatabase;
        private readonly IImageDatabase imageDatabase;
        private readonly ILog log;
        private readonly HttpClient http = new HttpClient();
        private readonly StompMessageSerializer serializer = new StompMessageSerializer();
        private readonly object sync = new object();
        /// <summary>
        /// Messages sent but not yet echoed by the server. Every change is saved to messageDatabase
        /// under the current user, so the database mirrors this list.
        /// </summary>
        private List<Message> undelivered = new List<Message>();
        /// <summary>
        /// Ids already sent on the current connection. The set is cleared on each Authorized
        /// status, so a new connection may send each kept message once more.
        /// </summary>
        private readonly HashSet<Guid> sentOnConnection = new HashSet<Guid>();
        /// <summary>
        /// Set by Start. Keep and Delivered save under it, so Start must come before any send.
        /// </summary>
        private string user;

        public MessageService(
            ConnectionService connection,
            IStompClient stompClient,
            IMessageServiceParams parameters,
            IConnectionManager connectionManager,
            IMessageDatabase messageDatabase,
            IImageDatabase imageDatabase,
            ILog log)
        {
            this.connection = connection;
            this.stompClient = stompClient;
            this.parameters = parameters;
            this.connectionManager = connectionManager;
            this.messageDatabase = messageDatabase;
            this.imageDatabase = imageDatabase;
            this.log = log;
            stompClient.MessageReceived += StompMessageReceived;
            stompClient.ConnectionStatusChanged += StompStatusChanged;
        }

        public event EventHandler<EventArgs<Message[]>> HistoryReceived;

        public event EventHandler<EventArgs<Message[]>> MessageReceived;

        public event EventHandler<EventArgs<Message[]>> MessagesRecovered;

        public void Start(string user)
        {
            this.user = user;
            Message[] recovered;
            lock (sync)
            {
                // The saved messages replace whatever was kept before.
                undelivered = messageDatabase.Read(user).ToList();
                recovered = undelivered.ToArray();
            }

            if (recovered.Length > 0)
            {
                MessagesRecovered?.Invoke(this, new EventArgs<Message[]>(recovered));
            }

            connection.Start();
        }

        public void Stop()
        {
            connection.Stop();
        }

        public Task SendMessage(Message message)
        {
            // Keeping the message first means one that fails, or finds the chat offline, is
            // already saved for the next connection.
            Keep(message);
            return Deliver(message);
        }

        /// <summary>
        /// The picture (a local file) is copied into the image database first, so the message
        /// keeps it until it is delivered; it is uploaded when the message goes out.
        /// </summary>
        public Task SendImage(Message message)
        {
            foreach (var body in ImageBodies(message))
            {
                // For example, a picture file ending in .png becomes "<message id>.png" in the
                // image database. The body then points at that copy for both the picture and the
                // preview.
                var name = message.MessageId + Path.GetExtension(body.Url);
                imageDatabase.Copy(body.Url, name);
                body.Url = body.PreviewUrl = imageDatabase.GetFilePath(name);
            }

            return SendMessage(message);
        }

        public Task SendConfirmation(ReadingConfirmation message)
        {
            if (stompClient.Status == ConnectionStatus.Authorized)
            {
                // Receipts go out only while authorized and are never kept, so a receipt made
                // offline is lost after the log line.
                stompClient.Send(JsonConvert.SerializeObject(message), Headers(ReadDestination));
            }
            else
            {
                log.Info("chat offline, read receipt for {0} not sent", message.MessageId);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The messages before the one with the given id; with none, the latest ones.
        /// </summary>
        public async Task GetMessageHistory(string id)
        {
            try
            {
                // With an id, the escaped id is added as a messageId query parameter. It is joined
                // by "&" if the address already has a query, and by "?" otherwise.
                var address = string.IsNullOrEmpty(id)
                    ? parameters.HistoryAddress
                    : parameters.HistoryAddress + (parameters.HistoryAddress.Contains("?") ? "&" : "?") + "messageId=" + Uri.EscapeDataString(id);
                Message[] messages;
                using (var response = await ChatRequest.Send(http, connectionManager, () => new HttpRequestMessage(HttpMethod.Get, address)))
                {
                    messages = JsonConvert.DeserializeObject<Message[]>(await response.Content.ReadAsStringAsync());
                }

                // Pictures are swapped for local copies before HistoryReceived is raised, so
                // handlers get file paths wherever the download worked.
                await LoadImages(messages);
                HistoryReceived?.Invoke(this, new EventArgs<Message[]>(messages));
            }
            catch (Exception e)
            {
                // A failure ends here without raising an event, so Connected still goes on to
                // deliver the kept messages.
                log.Error(e, "chat history before {0} not received", id);
            }
        }

        private void Keep(Message message)
        {
            // A message without an id cannot be matched with the server's copy, so it is not kept.
            if (message.MessageId == Guid.Empty)
            {
                return;
            }

            lock (sync)
            {
                // Removing any earlier copy first keeps a single entry per id when the same
                // message is sent again.
                undelivered.RemoveAll(x => x.MessageId == message.MessageId);
                undelivered.Add(message);
                messageDatabase.Save(undelivered, user);
            }
        }

        private void Delivered(IEnumerable<Guid> ids)
        {
            lock (sync)
            {
                // Ids that are not in the list remove nothing and cause no save.
                if (undelivered.RemoveAll(x => ids.Contains(x.MessageId)) > 0)
                {
                    messageDatabase.Save(undelivered, user);
                }
            }
        }

        /// <summary>
        /// Offline, the message waits for the next connection; on one connection it goes out once.
        /// </summary>
        private async Task Deliver(Message message)
        {
            lock (sync)
            {
                // While not authorized this returns at once, and Connected sends the kept copy
                // later. HashSet.Add returns false for an id already sent on this connection. So a
                // message reached by both SendMessage and Connected goes out once. Messages
                // without an id skip this check.
                if (stompClient.Status != ConnectionStatus.Authorized
                    || (message.MessageId != Guid.Empty && !sentOnConnection.Add(message.MessageId)))
                {
                    return;
                }
            }

            try
            {
                // Each local picture is uploaded first, and the body then points at the server's
                // address. The file is also copied under the file name from that address, so
                // LoadImage later finds the echoed picture locally. The body no longer names a
                // local file, so a retry of the same message does not upload it again.
                foreach (var body in ImageBodies(message).Where(x => IsLocalFile(x.Url)))
                {
                    var file = body.Url;
                    var url = await Upload(file);
                    imageDatabase.Copy(file, ImageName(url));
                    body.Url = body.PreviewUrl = url;
                }

                stompClient.Send(JsonConvert.SerializeObject(message), Headers(SendDestination));
            }
            catch (Exception e)
            {
                log.Error(e, "chat message {0} not sent", message.MessageId);
                // Freeing the id lets a later Deliver on the same connection try again. The
                // message itself stays kept.
                lock (sync)
                {
                    sentOnConnection.Remove(message.MessageId);
                }
            }
        }

        private async Task<string> Upload(string file)
        {
            // The file is sent as a multipart field named "file" with its own file name. The
            // reply's Url becomes the picture's server address.
            Func<HttpRequestMessage> request = () => new HttpRequestMessage(HttpMethod.Post, parameters.ImageUploadAddress)
            {
                Content = new MultipartFormDataContent { { new StreamContent(File.OpenRead(file)), "file", Path.GetFileName(file) } }
            };
            using (var response = await ChatRequest.Send(http, connectionManager, request))
            {
                return JsonConvert.DeserializeObject<UploadImageResponse>(await response.Content.ReadAsStringAsync()).Url;
            }
        }

        /// <summary>
        /// Points the messages' pictures at local copies, loading those not yet in the image
        /// database from ImageDownloadAddress.
        /// </summary>
        private async Task LoadImages(IEnumerable<Message> messages)
        {
            foreach (var message in messages)
            {
                foreach (var body in ImageBodies(message))
                {
                    // The preview is loaded first. If there is no preview, the body's preview
                    // takes the picture's own local path.
                    var preview = body.PreviewUrl == null ? null : await LoadImage(body.PreviewUrl);
                    body.Url = await LoadImage(body.Url);
                    body.PreviewUrl = preview ?? body.Url;
                }
            }
        }

        private async Task<string> LoadImage(string url)
        {
            // Empty addresses and existing local files need no loading.
            if (string.IsNullOrEmpty(url) || IsLocalFile(url))
            {
                return url;
            }

            // The name drops the path and any query, so ".../pics/a.png?s=1" is stored as "a.png".
            // This is the same name that Deliver copies uploads under.
            var name = ImageName(url);
            var path = imageDatabase.GetFilePath(name);
            if (path != null)
            {
                return path;
            }

            try
            {
                // A relative address is resolved against ImageDownloadAddress, and an absolute one
                // is used as it is.
                var address = new Uri(new Uri(parameters.ImageDownloadAddress), url);
                using (var response = await ChatRequest.Send(http, connectionManager, () => new HttpRequestMessage(HttpMethod.Get, address)))
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    return imageDatabase.Save(name, stream);
                }
            }
            catch (Exception e)
            {
                log.Error(e, "chat picture {0} not loaded", url);
                // On failure the remote address is returned unchanged, so the body keeps pointing
                // at the server.
                return url;
            }
        }

        private void StompMessageReceived(object sender, EventArgs<string> e)
        {
            _ = Receive(e.Content);
        }

        /// <summary>
        /// A MESSAGE frame's body holds one message or an array of them.
        /// </summary>
        private async Task Receive(string text)
        {
            var frame = serializer.Deserialize(text);
            if (frame.Command != "MESSAGE")
            {
                return;
            }

            try
            {
                var body = frame.Body.TrimStart();
                // After trimming, a leading "[" selects the array form.
                var messages = body.StartsWith("[")
                    ? JsonConvert.DeserializeObject<Message[]>(body)
                    : new[] { JsonConvert.DeserializeObject<Message>(body) };
                // Delivery is recorded before the pictures load, so the kept list shrinks even if
                // a download is slow or fails.
                Delivered(messages.Select(x => x.MessageId).ToArray());
                await LoadImages(messages);
                MessageReceived?.Invoke(this, new EventArgs<Message[]>(messages));
            }
            catch (Exception ex)
            {
                log.Error(ex, "chat frame not read: {0}", text);
            }
        }

        /// <summary>
        /// On each (re)connection: the latest history, then what is still undelivered.
        /// </summary>
        private void StompStatusChanged(object sender, EventArgs<ConnectionStatus> e)
        {
            if (e.Content == ConnectionStatus.Authorized)
            {
                lock (sync)
                {
                    // Clearing this lets the new connection send every kept message once.
                    sentOnConnection.Clear();
                }

                _ = Connected();
            }
        }

        private async Task Connected()
        {
            await GetMessageHistory(null);
            Message[] messages;
            lock (sync)
            {
                // Takes a snapshot, because Keep and Delivered may change the list while the
                // awaits below run.
                messages = undelivered.ToArray();
            }

            foreach (var message in messages)
            {
                // Each message is awaited before the next, so kept messages go out in their saved
                // order.
                await Deliver(message);
            }
        }

        private static Dictionary<string, string> Headers(string destination)
        {
            return new Dictionary<string, string>
            {
                ["destination"] = destination,
                ["content-type"] = "application/json"
            };
        }

        private static IEnumerable<Body> ImageBodies(Message message)
        {
            // Null FeedElements count as none. Only IMAGE elements with a body and a Url are
            // returned, and their Body objects come back so callers can rewrite the addresses in
            // place.
            return (message.FeedElements ?? new FeedElement[0])
                .Where(x => x.Type == FeedElementType.IMAGE && x.Body?.Url != null)
                .Select(x => x.Body);
        }

        private static bool IsLocalFile(string url)
        {
            // True only for an absolute file address naming an existing file. An absolute Windows
            // path parses as a file URI, while a relative name or an http address gives false.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile && File.Exists(url);
        }

        private static string ImageName(string url)
        {
            return Path.GetFileName(url.Split('?')[0]);
        }
    }
}
