// Stand-in for the broker's trading front end (not available): starts the loopback server.
// Usage: FrontEnd.exe <login> <password> [port]  (port: the terminal's ConnectionConfig.DefaultTcpPort, 448 by default)
using System;
using System.IO;
using SELRABEX.Common.Helpers;

namespace FrontEnd
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: FrontEnd.exe <login> <password> [port]");
                return 2;
            }
            Packer.ADFactory = new ClientADFactoryWithSDK();
            Packer.Initialize(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ad.xml"));
            var port = args.Length > 2 ? int.Parse(args[2]) : 448;
            using (var server = new FrontEndServer(args[0], args[1], port))
            {
                server.Start();
                Console.WriteLine($"front end stand-in on 127.0.0.1:{server.Port}; each line typed is a new news item (its headline), an empty one stops it");
                string line;
                while (!string.IsNullOrEmpty(line = Console.ReadLine()))
                    server.Market.AddNews(line);
            }
            return 0;
        }
    }
}
