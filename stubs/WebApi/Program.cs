// Stand-in for the broker's web APIs (not available): starts the loopback server.
// Usage: WebApi.exe [admin-port] [ideas-port] [data.json] [web-port]  (8081: ConnectionInfo.cfg WebAdminConnection;
// 8083: the settings' IdeaApiServer; 8080: ConnectionInfo.cfg WebConnection, the version list; data: {"ideas": [...as the
// ideas API gives them], "clients": {"name": "full name"}, "versions": {"circuit": [...published versions]}},
// webapi.json beside the program by default; the versions' files are paths from the data file's folder)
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
            var webPort = args.Length > 3 ? int.Parse(args[3]) : 8080;
            var dataPath = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webapi.json"));
            var data = JObject.Parse(File.ReadAllText(dataPath));
            var clients = data["clients"]?.ToObject<System.Collections.Generic.Dictionary<string, string>>() ?? new System.Collections.Generic.Dictionary<string, string>();
            using (var server = new WebApiServer((JArray)data["ideas"] ?? new JArray(), clients, adminPort, ideasPort, webPort)
                { Versions = (JObject)data["versions"] ?? new JObject(), DataFolder = Path.GetDirectoryName(dataPath) })
            {
                server.Start();
                Console.WriteLine($"web API stand-in on 127.0.0.1: admin {adminPort}, ideas {ideasPort}, versions {webPort}; Enter stops it");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
