// Stand-in for the support chat server (not available): runs ChatServerStandIn as a program.
// Usage: ChatServer.exe [port]  (8082: the port of the Chat*Address entries of ConnectionInfo.cfg).
// Each line typed on its input is an operator's message: it is kept for the history, counted as
// unread and sent to the connected chat windows.
using System;

namespace DormeVio.Stubs.ChatServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            using (var server = new ChatServerStandIn(args.Length > 0 ? int.Parse(args[0]) : 8082))
            {
                Console.WriteLine($"chat stand-in on 127.0.0.1:{server.Port}; each line typed is an operator's message, an empty one stops it");
                string line;
                while (!string.IsNullOrEmpty(line = Console.ReadLine()))
                {
                    var text = line.Replace("\\", "\\\\").Replace("\"", "\\\"");
                    var json = "{\"messageId\":\"" + Guid.NewGuid() + "\",\"created\":\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")
                        + "\",\"sender\":{\"id\":\"1\",\"name\":\"Оператор\",\"type\":\"SUPPORT\"},\"isRead\":false,\"feedElements\":[{\"type\":\"message\",\"body\":{\"text\":\"" + text + "\"}}]}";
                    lock (server.History)
                    {
                        server.History.Add(json);
                        server.Unread++;
                    }

                    server.Push(json);
                }
            }

            return 0;
        }
    }
}
