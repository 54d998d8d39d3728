// Stand-in for the broker's web APIs (not available): starts the loopback server.
// Usage: WebApi.exe [admin-port] [ideas-port] [data.json]  (8081: ConnectionInfo.cfg WebAdminConnection;
// 8083: the settings' IdeaApiServer; data: {"ideas": [...as the ideas API gives them], "clients": {"name": "full name"}},
// webapi.json beside the program by default)
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace WebApi
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var adminPort = args.Length > 0 ? int.Parse(args[0]) : 8081;
            var ideasPort = args.Length > 1 ? int.Parse(args[1]) : 8083;
            var data = JObject.Parse(File.ReadAllText(args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webapi.json")));
            var clients = data["clients"]?.ToObject<System.Collections.Generic.Dictionary<string, string>>() ?? new System.Collections.Generic.Dictionary<string, string>();
            using (var server = new WebApiServer((JArray)data["ideas"] ?? new JArray(), clients, adminPort, ideasPort))
            {
                server.Start();
                Console.WriteLine($"web API stand-in on 127.0.0.1: admin {adminPort}, ideas {ideasPort}; Enter stops it");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
