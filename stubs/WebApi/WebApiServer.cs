// Stand-in for the broker's web APIs (not available), on 127.0.0.1 only, written from the terminal's
// calls: the invest ideas API (InvestIdeaApiService: GET <IdeaApiServer>article/terminal with limit,
// offset, status, days_closed; an idea's page at its url) and the administration API
// (AdminWebApiController: GET <WebAdminConnection><controller>/<command>?..., signed in with the
// forms cookie): phone sessions ("ps"), margin calls ("mc"); and the update address
// (AutomaticUpdater.CheckVersion: GET <WebConnection>version?circuit=..., read by
// ApplicationInfo.AcceptSoftwareInformation): the circuit's version list and the files it names
// (installer, protocol, connection file, version history page). Answers come from what it holds: the
// ideas it is given, the clients it knows, the sessions and passwords it was asked for, the versions
// and files it publishes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebApi
{
    public sealed class WebApiServer : IDisposable
    {
        private const string AuthCookie = ".ASPXAUTH=";
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly object _lock = new object();
        private readonly Random _random = new Random();
        private readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, int> _issued = new Dictionary<string, int>();
        private JObject _phoneSession;
        private bool _marginCall;

        /// <param name="ideas">the ideas as the API gives them (a closed idea's yield_date is its closing day)</param>
        /// <param name="clients">the clients a manager may open a phone session for (system name, full name)</param>
        public WebApiServer(JArray ideas, IDictionary<string, string> clients, params int[] ports)
        {
            Ideas = ideas;
            Clients = clients;
            foreach (var port in ports)
                _listeners.Add(new TcpListener(IPAddress.Loopback, port));
        }

        public JArray Ideas { get; }

        /// <summary>
        /// The published versions per circuit: {"NORMAL": [{"SoftwareType", "Version", "InstallationMode",
        /// "file", "name"}]}; a file is a path from DataFolder (a folder is published as its zip), published
        /// under its name or the given one.
        /// </summary>
        public JObject Versions { get; set; } = new JObject();

        public string DataFolder { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        public IDictionary<string, string> Clients { get; }

        /// <summary>
        /// Whether a signed-in manager may run margin calls (mc/HasAccess).
        /// </summary>
        public bool MarginCallRight { get; set; } = true;

        public int[] Ports => _listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();

        public void Start()
        {
            foreach (var listener in _listeners)
            {
                listener.Start();
                var accepting = listener;
                new Thread(() => Accept(accepting)) { IsBackground = true, Name = "WebApi accept" }.Start();
            }
        }

        public void Dispose()
        {
            foreach (var listener in _listeners)
                listener.Stop();
        }

        private void Accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "WebApi request" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // stopped before the accept began
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var request = ReadLine(stream)?.Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                    {
                        var colon = line.IndexOf(':');
                        if (colon > 0)
                            headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    if (request == null || request.Length < 2 || request[0] != "GET")
                    {
                        Respond(stream, 405, "text/plain", "GET only");
                        return;
                    }
                    var target = request[1];
                    var path = Uri.UnescapeDataString(target.Split('?')[0]);
                    var query = (target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : "")
                        .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(p => p.Split(new[] { '=' }, 2))
                        .GroupBy(p => p[0].ToLowerInvariant())
                        .ToDictionary(g => g.Key, g => g.Last().Length > 1 ? Uri.UnescapeDataString(g.Last()[1]) : "");
                    if (path == "/version" || path.StartsWith("/files/"))
                        Publish(stream, path, query, headers.TryGetValue("Host", out var host) ? host : "127.0.0.1");
                    else
                        Route(stream, path, query, headers.TryGetValue("Cookie", out var cookie) && cookie.Contains(AuthCookie));
                }
                catch (IOException) { }
                catch (Exception e)
                {
                    Console.Error.WriteLine("web API stand-in: " + e);
                }
            }
        }

        private void Route(Stream stream, string path, IDictionary<string, string> query, bool signedIn)
        {
            var parts = path.Trim('/').Split('/');
            if (path.TrimEnd('/').EndsWith("/article/terminal"))
                Respond(stream, 200, "application/json", IdeaList(query).ToString(Formatting.None));
            else if (parts.Length == 2 && parts[0] == "article")
                IdeaPage(stream, parts[1]);
            else if (parts.Length != 2 || (parts[0] != "ps" && parts[0] != "mc"))
                Respond(stream, 404, "text/plain", "not found");
            else if (!signedIn)
                Respond(stream, 401, "text/plain", "sign in first");
            else
            {
                query.TryGetValue("manager", out var client);
                query.TryGetValue("name", out var name);
                JObject answer;
                lock (_lock)
                    answer = parts[0] == "ps" ? PhoneSession(parts[1], client, name) : MarginCall(parts[1]);
                if (answer == null)
                    Respond(stream, 404, "text/plain", "unknown command");
                else
                    Respond(stream, 200, "application/json", answer.ToString(Formatting.None));
            }
        }

        /// <summary>
        /// Ideas of the asked status (closed ones within days_closed days of their closing), newest
        /// first, one page of them with the count of all that match.
        /// </summary>
        private JObject IdeaList(IDictionary<string, string> query)
        {
            IEnumerable<JToken> ideas = Ideas;
            if (query.TryGetValue("status", out var status))
            {
                var closed = status == "closed" || status == "1";
                ideas = ideas.Where(i => ((int?)i["status"] ?? 0) == (closed ? 1 : 0));
            }
            if (query.TryGetValue("days_closed", out var days) && int.TryParse(days, out var dayCount))
                ideas = ideas.Where(i => ((int?)i["status"] ?? 0) == 0 || Day(i["yield_date"]) >= DateTime.Today.AddDays(-dayCount));
            var list = ideas.OrderByDescending(i => Day(i["date"])).ToList();
            var offset = query.TryGetValue("offset", out var o) && int.TryParse(o, out var skip) ? skip : 0;
            var limit = query.TryGetValue("limit", out var l) && int.TryParse(l, out var take) ? take : 50;
            return new JObject { ["articles"] = new JArray(list.Skip(offset).Take(limit)), ["count"] = list.Count };
        }

        private static DateTime Day(JToken value)
        {
            DateTime.TryParseExact(((string)value ?? "").Split(' ')[0], "dd-MM-yyyy", null, System.Globalization.DateTimeStyles.None, out var day);
            return day;
        }

        private void IdeaPage(Stream stream, string id)
        {
            var idea = Ideas.FirstOrDefault(i => (string)i["id"] == id);
            if (idea == null)
                Respond(stream, 404, "text/plain", "no such idea");
            else
                Respond(stream, 200, "text/html; charset=utf-8", $"<html><body><h1>{WebUtility.HtmlEncode((string)idea["isin"])}</h1><p>{WebUtility.HtmlEncode((string)idea["subject"])}</p></body></html>");
        }

        /// <summary>
        /// The version list of the asked circuit (each entry's HTTP is its file here), or one of its
        /// files: an XML file goes out with the version it is listed at (the root's version attribute
        /// and Version element), a folder as a zip of its files.
        /// </summary>
        private void Publish(Stream stream, string path, IDictionary<string, string> query, string host)
        {
            var parts = path.Trim('/').Split('/');
            query.TryGetValue("circuit", out var circuit);
            var entries = Versions[parts[0] == "files" && parts.Length == 4 ? parts[1] : circuit ?? ""] as JArray;
            if (entries == null)
            {
                Respond(stream, 404, "text/plain", "no versions for circuit " + circuit);
                return;
            }
            XNamespace ns = "http://schemas.datacontract.org/2004/07/AdWeb.CommonClasses";
            if (parts[0] == "version")
            {
                var list = new XElement(ns + "VersionList", new XElement(ns + "AllVersions", entries.Select(e => new XElement(ns + "VersionInfo",
                    new XElement(ns + "SoftwareType", (string)e["SoftwareType"]), new XElement(ns + "Version", (string)e["Version"]),
                    new XElement(ns + "HTTP", $"http://{host}/files/{circuit}/{e["SoftwareType"]}/{(string)e["name"] ?? Path.GetFileName((string)e["file"])}"),
                    new XElement(ns + "InstallationMode", (int?)e["InstallationMode"] ?? 0)))));
                Respond(stream, 200, "text/xml; charset=utf-8", list.ToString());
                return;
            }
            var entry = parts.Length == 4 ? entries.FirstOrDefault(e => (string)e["SoftwareType"] == parts[2]) : null;
            var file = entry == null ? "" : Path.Combine(DataFolder, (string)entry["file"]);
            if (Directory.Exists(file))
            {
                using (var zip = new MemoryStream())
                {
                    using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                        foreach (var name in Directory.GetFiles(file, "*", SearchOption.AllDirectories))
                            archive.CreateEntryFromFile(name, name.Substring(file.TrimEnd('/').Length + 1), CompressionLevel.Fastest);
                    Respond(stream, 200, "application/zip", zip.ToArray());
                }
            }
            else if (!File.Exists(file))
                Respond(stream, 404, "text/plain", "not published");
            else if (file.EndsWith(".xml") || file.EndsWith(".cfg"))
            {
                var doc = XDocument.Load(file);
                doc.Root.Attribute("version")?.SetValue((string)entry["Version"]);
                doc.Root.Element("Version")?.SetValue((string)entry["Version"]);
                Respond(stream, 200, "text/xml; charset=utf-8", doc.Declaration + Environment.NewLine + doc);
            }
            else
                Respond(stream, 200, file.EndsWith(".html") ? "text/html; charset=utf-8" : "application/octet-stream", File.ReadAllBytes(file));
        }

        /// <summary>
        /// The manager's phone session with a client: its state, the clients found by name, a
        /// one-time password for a client, the start and the end.
        /// </summary>
        private JObject PhoneSession(string command, string client, string name)
        {
            switch (command)
            {
                case "GetSessionState":
                case "GetSession":
                case "GetPhoneSession":
                    return _phoneSession ?? new JObject { ["Code"] = 0, ["Message"] = "Нет сессии" };
                case "GetManagersNames":
                case "SearchUser":
                    var found = Clients.Where(c => string.IsNullOrEmpty(name) || c.Key.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 || c.Value.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
                    return new JObject { ["Code"] = 0, ["Managers"] = new JArray(found.Select(c => new JObject { ["SystemName"] = c.Key, ["FullName"] = c.Value, ["Type"] = "client" })) };
                case "AskForPassword":
                case "CreateClientAccessPassword":
                case "RandomPassword":
                    if (client == null || !Clients.ContainsKey(client))
                        return new JObject { ["Code"] = 1, ["Message"] = "Клиент не найден: " + client };
                    _passwords[client] = _random.Next(100000, 1000000).ToString();
                    _issued[client] = (_issued.TryGetValue(client, out var issued) ? issued : 0) + 1;
                    return new JObject { ["Code"] = 0, ["RowNumber"] = _issued[client], ["Password"] = _passwords[client], ["Message"] = "Пароль клиента " + client };
                case "BeginClientSession":
                case "StartPhoneSession":
                case "TurnOnClientSession":
                case "Start":
                    if (client == null || !Clients.ContainsKey(client))
                        return new JObject { ["Code"] = 1, ["Message"] = "Клиент не найден: " + client };
                    if (_phoneSession != null)
                        return new JObject { ["Code"] = 2, ["Message"] = "Сессия с клиентом " + _phoneSession["Client"] + " уже идёт" };
                    _phoneSession = new JObject
                    {
                        ["Code"] = 0, ["Message"] = "Сессия с клиентом " + client + " начата", ["Client"] = client,
                        ["ClientInfo"] = new JObject { ["SystemName"] = client, ["FullName"] = Clients[client], ["Type"] = "client" }, ["Started"] = DateTime.Now,
                    };
                    return _phoneSession;
                case "EndClientSession":
                case "TurnOffClientSession":
                case "Stop":
                    if (_phoneSession == null)
                        return new JObject { ["Code"] = 3, ["Message"] = "Нет сессии" };
                    // what is left after it: no running session (nothing started), the client and when it ended
                    var ended = _phoneSession;
                    _phoneSession = null;
                    return new JObject { ["Code"] = 0, ["Message"] = "Сессия с клиентом " + ended["Client"] + " завершена", ["Client"] = ended["Client"], ["Finished"] = DateTime.Now };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The margin-call right and the margin-call session.
        /// </summary>
        private JObject MarginCall(string command)
        {
            switch (command)
            {
                case "HasAccess":
                case "UserHasRights":
                    return new JObject { ["Code"] = 0, ["Success"] = MarginCallRight };
                case "StartMarginCall":
                case "TurnOnClientSession":
                    _marginCall = MarginCallRight;
                    return new JObject { ["Code"] = MarginCallRight ? 0 : 1, ["Success"] = MarginCallRight, ["Message"] = MarginCallRight ? "Режим маржин-коллов включён" : "Нет прав на маржин-коллы" };
                case "StopMarginCall":
                case "TurnOffClientSession":
                    var wasOn = _marginCall;
                    _marginCall = false;
                    return new JObject { ["Code"] = wasOn ? 0 : 1, ["Success"] = wasOn, ["Message"] = wasOn ? "Режим маржин-коллов выключен" : "Режим маржин-коллов не был включён" };
                case "GetMarginCallUser":
                    return new JObject { ["Code"] = _marginCall ? 0 : 1, ["Message"] = _marginCall ? "Маржин-коллы идут" : "Маржин-коллов нет" };
                default:
                    return null;
            }
        }

        private static string ReadLine(Stream stream)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                bytes.Add((byte)b);
            return b < 0 && bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        private static void Respond(Stream stream, int status, string contentType, string body)
        {
            Respond(stream, status, contentType, Encoding.UTF8.GetBytes(body));
        }

        private static void Respond(Stream stream, int status, string contentType, byte[] content)
        {
            var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\nContent-Type: {contentType}\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }
    }
}
