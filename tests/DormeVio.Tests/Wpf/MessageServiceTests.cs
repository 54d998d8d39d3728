/*
 * Integration tests that run MessageService, ConnectionService and StompClient against a
 * ChatServerStandIn started per test, with private Settings, Credentials and Log types supplying
 * addresses, tokens and logging. StartService wires the services and copies every history,
 * received and recovered message into concurrent queues, and the tests poll those queues or the
 * connection status through WaitFor. Each test gets its own temporary folder for the message and
 * image databases, and Dispose stops the service, disposes the server and deletes that folder.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DormeVio.Stubs.ChatServer;
using LordaRex.Infrastructure;
using LordaRex.Infrastructure.Dto;
using LordaRex.Infrastructure.Websocket;
using Xunit;

namespace DormeVio.Tests.Wpf
{
    /// <summary>
    /// The chat client against the loopback chat-server stand-in (stubs/ChatServer).
    /// </summary>
    public class MessageServiceTests : IDisposable
    {
        private const string User = "123";
        private const string Operator = @"{""messageId"":""44444444-4444-4444-4444-444444444444"",""created"":""2021-05-12T15:50:00Z"",
            ""sender"":{""id"":""7"",""name"":""Мария"",""type"":""SUPPORT""},""isRead"":false,
            ""feedElements"":[{""type"":""message"",""body"":{""text"":""Добрый день""}}]}";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "DormeVioChat" + Guid.NewGuid().ToString("N"));
        private readonly ChatServerStandIn server = new ChatServerStandIn();
        private readonly Settings settings;
        private readonly Credentials credentials = new Credentials();
        private readonly Log log = new Log();
        private readonly ConcurrentQueue<Message> history = new ConcurrentQueue<Message>();
        private readonly ConcurrentQueue<Message> received = new ConcurrentQueue<Message>();
        private readonly ConcurrentQueue<Message> recovered = new ConcurrentQueue<Message>();
        private ConnectionService connection;
        private MessageService service;

        public MessageServiceTests()
        {
            settings = new Settings(server);
            // Seeds one history entry by copying Operator with a new id and an earlier time:
            // Replace hits only the leading "44444444-4444", giving
            // 55555555-5555-4444-4444-444444444444, and 15:50 becomes 15:40.
            server.History.Add(Operator.Replace("44444444-4444", "55555555-5555").Replace("15:50", "15:40"));
        }

        public void Dispose()
        {
            service?.Stop();
            server.Dispose();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// A new MessageDatabase is built on every read over the same folder, so assertions see
        /// whatever the service saved there.
        /// </summary>
        private MessageDatabase Database => new MessageDatabase(Path.Combine(folder, "Messages"));

        private void StartService()
        {
            var client = new StompClient(settings, credentials, log);
            connection = new ConnectionService(client, settings, log);
            service = new MessageService(connection, client, settings, credentials, Database, new ImageDatabase(Path.Combine(folder, "Images")), log);
            // All three handlers are attached before Start, so events raised once the service runs
            // reach the queues.
            service.HistoryReceived += (s, e) => e.Content.ToList().ForEach(history.Enqueue);
            service.MessageReceived += (s, e) => e.Content.ToList().ForEach(received.Enqueue);
            service.MessagesRecovered += (s, e) => e.Content.ToList().ForEach(recovered.Enqueue);
            service.Start(User);
        }

        [Fact]
        public async Task SendsAndReceivesMessages()
        {
            StartService();
            // One history item means the seeded message from the constructor has arrived.
            WaitFor(() => connection.Status == ServiceConnectionStatus.Connected && history.Count == 1);

            var message = ClientMessage(FeedElementType.MESSAGE, new Body { Text = "У меня вопрос" });
            await service.SendMessage(message);
            server.Push(Operator);

            // Two messages arrive: the server's echo of the client message and the pushed operator
            // message.
            WaitFor(() => received.Count == 2);
            Assert.Contains(server.Frames, x => x.StartsWith("SEND\ndestination:/app/chat.send\n") && x.Contains(message.MessageId.ToString()));
            var echo = received.Single(x => x.MessageId == message.MessageId);
            Assert.Equal("У меня вопрос", echo.FeedElements[0].Body.Text);
            Assert.Equal(SenderType.CLIENT, echo.Sender.Type);
            Assert.Equal(SenderType.SUPPORT, received.Single(x => x.MessageId != message.MessageId).Sender.Type);
            // A delivered message leaves no offline copy behind in the database.
            Assert.Empty(Database.Read(User));
            Assert.Equal(new Guid("55555555-5555-4444-4444-444444444444"), history.Single().MessageId);
        }

        [Fact]
        public async Task SendsPictureUploadedFirstAndShowsItFromTheImageDatabase()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4 });
            StartService();
            WaitFor(() => connection.Status == ServiceConnectionStatus.Connected);

            var message = ClientMessage(FeedElementType.IMAGE, new Body { Url = file, PreviewUrl = file });
            await service.SendImage(message);

            WaitFor(() => received.Count == 1);
            // The source file is deleted before the assertions, so the bytes read below cannot
            // come from it.
            File.Delete(file);
            var uploaded = server.Images.Single();
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, uploaded.Value);
            // The SEND frame must reference the upload by the key the server stored the bytes
            // under.
            Assert.Contains(server.Frames, x => x.Contains("\"url\":\"/images/" + uploaded.Key + "\""));
            var body = received.Single().FeedElements[0].Body;
            // The received image URL points into this test's Images folder.
            Assert.StartsWith(Path.Combine(folder, "Images"), body.Url);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(body.Url));
        }

        [Fact]
        public async Task AsksHistoryBeforeMessageAndUnreadCount()
        {
            // The server now holds two history entries, the seeded copy and Operator itself, so
            // startup yields two.
            server.History.Add(Operator);
            server.Unread = 2;
            StartService();
            WaitFor(() => history.Count == 2);

            // Asking for history before Operator's id adds a third item and sends that id as a
            // query parameter.
            await service.GetMessageHistory("44444444-4444-4444-4444-444444444444");
            var unread = await new MessageCheckService(settings, credentials, log).CheckUnreadMessages();

            Assert.Equal(3, history.Count);
            Assert.Contains("GET /history?messageId=44444444-4444-4444-4444-444444444444", server.Requests);
            Assert.Equal(2, unread);
        }

        [Fact]
        public async Task KeepsOfflineMessageAndDeliversItAfterRestart()
        {
            // With the server disposed, MessageAddress points at a closed port, so the send cannot
            // be delivered and the message is kept in the database.
            server.Dispose();
            settings.MessageAddress = "ws://127.0.0.1:" + server.Port + "/ws";
            StartService();
            var message = ClientMessage(FeedElementType.MESSAGE, new Body { Text = "Где можно снимать деньги?" });
            await service.SendMessage(message);
            service.Stop();
            Assert.Equal(message.MessageId, Database.Read(User).Single().MessageId);

            using (var restarted = new ChatServerStandIn())
            {
                // Use repoints every address at the new server before the second start.
                settings.Use(restarted);
                StartService();
                // After restart the saved message is reported as recovered, delivered as received,
                // and removed from the database.
                WaitFor(() => received.Count == 1);

                Assert.Equal(message.MessageId, recovered.Single().MessageId);
                Assert.Equal(message.MessageId, received.Single().MessageId);
                Assert.Empty(Database.Read(User));
            }
        }

        [Fact]
        public void RefreshesRejectedChatToken()
        {
            // The server accepts only "fresh", while a call without update returns "stale", so
            // connecting needs a refreshing token request.
            server.Token = "fresh";
            credentials.Token = "stale";
            credentials.FreshToken = "fresh";

            StartService();

            WaitFor(() => connection.Status == ServiceConnectionStatus.Connected && history.Count == 1);
            // Each GetCrossAuthChatAccessToken(true) call adds one to Updates; the test needs at
            // least two.
            Assert.True(credentials.Updates >= 2);
        }

        [Fact]
        public void GivesUpAfterReconnectTimeout()
        {
            server.Dispose();
            // 300 ms instead of the 60000 ms default lets CriticalError appear well within
            // WaitFor's 10-second limit.
            settings.ReconnectTimeout = 300;

            StartService();

            WaitFor(() => connection.Status == ServiceConnectionStatus.CriticalError);
        }

        [Fact]
        public void ConnectionIndicatorFollowsConnection()
        {
            StartService();
            var indicator = new LordaRex.ChatSupportViewModel(connection);
            WaitFor(() => indicator.IsConnected);

            server.Dispose();
            WaitFor(() => !indicator.IsConnected);
            // IgnoreConnectionStatus makes IsConnected report true while ConnectionStatus still
            // shows Disconnected.
            indicator.IgnoreConnectionStatus = true;

            Assert.True(indicator.IsConnected);
            Assert.Equal(ServiceConnectionStatus.Disconnected, indicator.ConnectionStatus);
        }

        /// <summary>
        /// Each call makes a new MessageId, so a test can match the server's echo against the
        /// message it sent.
        /// </summary>
        private static Message ClientMessage(string type, Body body)
        {
            return new Message
            {
                MessageId = Guid.NewGuid(),
                Created = DateTime.UtcNow,
                SourceChannelId = "AD_CHAT",
                ChannelApp = "AD",
                Sender = new Sender { Id = User, Name = "Иван", Type = SenderType.CLIENT },
                IsRead = true,
                FeedElements = new[] { new FeedElement { Type = type, Body = body } }
            };
        }

        /// <summary>
        /// Polls every 20 ms and fails the test with "timed out" once 10 seconds have passed
        /// without the condition holding.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Short intervals (50 ms waits, 1000 ms unread checks) keep the tests fast; MessageAddress
        /// and ReconnectTimeout are settable so tests can break the connection or shorten the
        /// timeout.
        /// </summary>
        private class Settings : IMessageServiceParams
        {
            public Settings(ChatServerStandIn server)
            {
                Use(server);
            }

            public int WaitInterval => 50;

            public int ReconnectTimeout { get; set; } = 60000;

            public int MessageCheckInterval => 1000;

            public string HistoryAddress { get; private set; }

            public string UnreadAddress { get; private set; }

            public string MessageAddress { get; set; }

            public string ImageUploadAddress { get; private set; }

            public string ImageDownloadAddress { get; private set; }

            /// <summary>
            /// Derives every HTTP address from the server's base address, for example HttpAddress
            /// plus "history", and takes the WebSocket address as given.
            /// </summary>
            public void Use(ChatServerStandIn server)
            {
                HistoryAddress = server.HttpAddress + "history";
                UnreadAddress = server.HttpAddress + "unread";
                MessageAddress = server.WebSocketAddress;
                ImageUploadAddress = server.HttpAddress + "upload";
                ImageDownloadAddress = server.HttpAddress;
            }
        }

        /// <summary>
        /// Returns Token normally and FreshToken when an update is requested, counting those update
        /// requests.
        /// </summary>
        private class Credentials : IConnectionManager
        {
            public string Token { get; set; } = "chat-token";

            public string FreshToken { get; set; } = "chat-token";

            /// <summary>
            /// A field and not a property, so Interlocked.Increment can take it by ref.
            /// </summary>
            public int Updates;

            public string UserPin => User;

            public string UserName => "Иван";

            public Task<string> GetApplicationAccessToken()
            {
                return Task.FromResult("app-token");
            }

            public Task<string> GetCrossAuthChatAccessToken(bool update = false)
            {
                if (update)
                {
                    Interlocked.Increment(ref Updates);
                }

                return Task.FromResult(update ? FreshToken : Token);
            }
        }

        /// <summary>
        /// Collects every log call as one text line, appending the exception text to error lines.
        /// </summary>
        private class Log : ILog
        {
            public ConcurrentQueue<string> Lines { get; } = new ConcurrentQueue<string>();

            public void Info(string info) => Lines.Enqueue(info);

            public void Info(string format, params object[] args) => Lines.Enqueue(string.Format(format, args));

            public void Error(string error, Exception exception) => Lines.Enqueue(error + " " + exception);

            public void Error(Exception exception, string format, params object[] args) => Lines.Enqueue(string.Format(format, args) + " " + exception);

            public void Error(Exception e) => Lines.Enqueue(e.ToString());
        }
    }
}
