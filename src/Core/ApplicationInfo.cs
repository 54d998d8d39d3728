/*
 * Holds process-wide application state: a key read from an Application.info file, software version
 * entries received from a server, the active working circuit and an optional administration
 * controller. Version entries arrive through AcceptSoftwareInformation into a pending set.
 * Changing the circuit asks AutomaticUpdater to check versions. On success, LoadUrls downloads
 * newer protocol and connection files, and ApplySoftwareSettings then makes the pending set
 * current and records the circuit. Outcomes are reported through OnCircuitSelected and
 * OnCircuitCancelled, and administration members forward to the controller when one exists,
 * otherwise returning false or null or doing nothing.
 */
using SELRABEX.Common.DataStructures.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using System.Collections.Concurrent;
using SELRABEX.Common.DataStructures.Admin;
using Core.Admin;

namespace Core
{
    public static class ApplicationInfo
    {
        public static readonly Guid LocalBankKey = new Guid("721D25C1-91EE-4C90-9285-6DDF20F20B9B");
        private static Guid _localKey;
        /// <summary>
        /// Is true only once LoadAppInfoFile has read a LocalKey value equal to LocalBankKey.
        /// </summary>
        public static bool IsInternal { get { return _localKey == LocalBankKey; } }

        /// <summary>
        /// Runs before any member is used. It first sets up Packer from the protocol file at
        /// ProtocolPath, which LoadUrls repeats whenever a new protocol file is saved.
        /// </summary>
        static ApplicationInfo()
        {
            SELRABEX.Common.Helpers.Packer.ADFactory = new SELRABEX.Common.Helpers.ClientADFactoryWithSDK();
            SELRABEX.Common.Helpers.Packer.Initialize(ApplicationInfo.ProtocolPath);

            try
            {
                const string assemblyName = "Administration, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                // The controller is created only if the Administration assembly is already loaded
                // in the domain or Administration.dll sits beside the executing assembly;
                // otherwise ApiController stays null and every admin member below falls back to
                // its no-controller result.
                if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName == assemblyName) || File.Exists($"{Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)}\\Administration.dll"))
                    ApiController = new AdministrationController();
            }
            catch (Exception ex)
            {
                // A failure here is logged and swallowed, leaving ApiController null rather than
                // failing type initialization.
                SELRABEX.Common.Helpers.LogFileManager.AddError(nameof(ApplicationInfo), ex, "error");
            }
        }

        /// <summary>
        /// If the file is missing, this makes sure the config folder exists and waits for the file
        /// to be created there; if the folder cannot be created, it returns quietly and the key
        /// stays unread.
        /// </summary>
        public static void Load(string path)
        {
            if (!File.Exists(path))
            {
                try { Directory.CreateDirectory(SELRABEX.Common.Helpers.ApplicationPaths.Config); } catch { }
                if (!Directory.Exists(SELRABEX.Common.Helpers.ApplicationPaths.Config))
                    return;

                _watcher = new System.IO.FileSystemWatcher(SELRABEX.Common.Helpers.ApplicationPaths.Config);
                _watcher.Created += new System.IO.FileSystemEventHandler(OnApplicationInfoFileCreated);
                // The watcher reacts only to a file named exactly Application.info in the config
                // folder.
                _watcher.Filter = "Application.info";
                _watcher.EnableRaisingEvents = true;
            }
            else
                LoadAppInfoFile(path);
        }

        private static System.IO.FileSystemWatcher _watcher;

        /// <summary>
        /// Unsubscribes itself first, so only the first creation is handled. The handler reads
        /// ApplicationPaths.ApplicationInfoFilePath, not the path given to Load.
        /// </summary>
        private static void OnApplicationInfoFileCreated(object sender, System.IO.FileSystemEventArgs e)
        {
            _watcher.Created -= new System.IO.FileSystemEventHandler(OnApplicationInfoFileCreated);
            LoadAppInfoFile(SELRABEX.Common.Helpers.ApplicationPaths.ApplicationInfoFilePath);
        }

        private static void LoadAppInfoFile(string path)
        {
            // The reader is created outside the try, so a missing or unreadable file throws to the
            // caller; only errors while reading the content are swallowed.
            using (var stream = System.Xml.XmlReader.Create(path))
            {
                try
                {
                    // Takes the first LocalKey element anywhere in the document, at any depth.
                    if (stream.ReadToFollowing("LocalKey"))
                    {
                        Guid.TryParse(stream.ReadElementContentAsString(), out _localKey);
                    }
                }
                catch { }
            }
        }

        private static readonly string InstalliationName = "Installiation", AdministrationName = "Administration", ConnectionName = "Connection", ProtocolName = "Protocol", AboutVersionName = "AboutVersion";
        /// <summary>
        /// Current set, exposed through the properties below; it is replaced only by
        /// ApplySoftwareSettings, which swaps in NewSoftware.
        /// </summary>
        private static Dictionary<string, SoftwareInfo> Software = new Dictionary<string, SoftwareInfo>();

        /// <summary>
        /// Each of these properties returns SoftwareInfo.Null rather than throwing when the current
        /// set has no entry of that name.
        /// </summary>
        public static SoftwareInfo Installiation { get { return !Software.ContainsKey(InstalliationName) ? SoftwareInfo.Null : Software[InstalliationName]; } }
        public static SoftwareInfo Administration { get { return !Software.ContainsKey(AdministrationName) ? SoftwareInfo.Null : Software[AdministrationName]; } }

        public static SoftwareInfo Connection { get { return !Software.ContainsKey(ConnectionName) ? SoftwareInfo.Null : Software[ConnectionName]; } }
        public static string ConnectionPath { get { return Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Config, "ConnectionInfo.cfg"); } }

        public static SoftwareInfo Protocol { get { return !Software.ContainsKey(ProtocolName) ? SoftwareInfo.Null : Software[ProtocolName]; } }
        public static SoftwareInfo AboutVersion { get { return !Software.ContainsKey(AboutVersionName) ? SoftwareInfo.Null : Software[AboutVersionName]; } }

        /// <summary>
        /// Names with a local file target; only these entries are ever downloaded and saved by
        /// LoadUrls.
        /// </summary>
        private static readonly Dictionary<string, string> LocalPaths = new Dictionary<string, string>()
        {
            { ConnectionName, ConnectionPath },
            { ProtocolName, ProtocolPath }
        };

        public static string ProtocolPath { get { return Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Bin, "ad.xml"); } }

        /// <summary>
        /// Pending set filled by AcceptSoftwareInformation and read by OnSuccess; it becomes
        /// current only after a successful download.
        /// </summary>
        private static Dictionary<string, SoftwareInfo> NewSoftware = new Dictionary<string, SoftwareInfo>();

        public static readonly System.Xml.Linq.XNamespace XmlNamespace = "http://schemas.datacontract.org/2004/07/AdWeb.CommonClasses";
        public static void AcceptSoftwareInformation(string xml)
        {
            try
            {
                var doc = System.Xml.Linq.XDocument.Parse(xml);
                // This is replaced only after the parse succeeds, by the whole new set (a check
                // running beside this one never reads a set being filled). Malformed XML keeps the
                // previous set and rethrows.
                var software = new Dictionary<string, SoftwareInfo>();
                // Expects Root/AllVersions/VersionInfo in XmlNamespace. If either level is
                // missing, the sequence is empty and the pending set becomes empty.
                var versionInfos = doc.Root?.Element(XmlNamespace + "AllVersions")?.Elements(XmlNamespace + "VersionInfo") ?? Enumerable.Empty<System.Xml.Linq.XElement>();
                // VersionInfo elements without child elements, and entries whose converted form is
                // empty, are dropped.
                var result = versionInfos.Where(e => e.HasElements).Select(element => element.ToSoftwareInfo()).Where(si => !si.IsEmpty);
                foreach (var si in result) AddSoftware(software, si);
                NewSoftware = software;
            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError(nameof(AcceptSoftwareInformation), ex, "error");
                throw;
            }
        }

        /// <summary>
        /// Insert-or-replace by Name, so when two entries share a name the later one wins.
        /// </summary>
        public static void AddSoftware(Dictionary<string, SoftwareInfo> soft, SoftwareInfo info)
        {
            if (soft.ContainsKey(info.Name))
                soft[info.Name] = info;
            else
                soft.Add(info.Name, info);
        }

        private static WorkingCircuit _ActiveCircuit = WorkingCircuit.Unknown;
        public static WorkingCircuit ActiveCircuit
        {
            get { return _ActiveCircuit; }
            set { SetActiveCircuit(value, true); }
        }

        public static Action<WorkingCircuit> OnCircuitCancelled;

        public static Action<WorkingCircuit> OnCircuitSelected;

        public static void SetActiveCircuit(WorkingCircuit value, bool ask)
        {
            // Reselecting the current circuit does nothing, except for Unknown, which always goes
            // on.
            if (_ActiveCircuit == value && value != WorkingCircuit.Unknown) return;
            if (ask)
            {
                // Here the circuit changes only later, inside OnSuccess; OnFailure leaves it
                // unchanged.
                AutomaticUpdater.Instance.CheckVersion(AllTypes, value, true, OnSuccess, OnFailure);
            }
            else
            {
                // This branch skips the version check, downloads, AppConfig and the Software swap,
                // and only records the circuit and raises the callback.
                _ActiveCircuit = value;
                
                if (OnCircuitSelected != null)
                {
                    OnCircuitSelected(_ActiveCircuit);
                }
            }
        }

        /// <summary>
        /// Unlike SetActiveCircuit, this has no early return for an unchanged circuit and passes
        /// false as CheckVersion's third argument.
        /// </summary>
        public static void SetInternalActiveCircuit(WorkingCircuit value)
        {
            AutomaticUpdater.Instance.CheckVersion(AllTypes, value, false, OnSuccess, OnFailure);
        }

        /// <summary>
        /// Reports the circuit that is still active, since nothing was changed; the bind is not
        /// inspected.
        /// </summary>
        private static void OnFailure(RequestBind bind)
        {
            if (OnCircuitCancelled != null)
            {
                OnCircuitCancelled(_ActiveCircuit);
            }
        }

        /// <summary>
        /// The software argument is ignored. Only the pending Protocol and Connection entries are
        /// offered for download, whatever the check covered.
        /// </summary>
        private static void OnSuccess(SoftwareTypes software, WorkingCircuit circuit)
        {
            var toDownload = new List<SoftwareInfo>();
            SoftwareInfo si;
            if (NewSoftware.TryGetValue(ProtocolName, out si) && !si.IsEmpty) toDownload.Add(si);
            if (NewSoftware.TryGetValue(ConnectionName, out si) && !si.IsEmpty) toDownload.Add(si);
            // The new circuit and pending set are applied only if every download task completed;
            // otherwise the previous circuit is reported as cancelled and Software stays as it
            // was.
            if (LoadUrls(toDownload))
            {
                ApplySoftwareSettings(circuit);
                OnCircuitSelected?.Invoke(_ActiveCircuit);
            }
            else
                OnCircuitCancelled?.Invoke(_ActiveCircuit);
        }

        /// <summary>
        /// Order matters: OnSuccess raises OnCircuitSelected right after this with _ActiveCircuit,
        /// which must already hold the new circuit.
        /// </summary>
        public static void ApplySoftwareSettings(WorkingCircuit circuit)
        {
            _ActiveCircuit = circuit;
            AppConfig.Connection.ActiveCircuit = circuit;
            Software = NewSoftware;
        }

        /// <summary>
        /// Passing correct as true saves every listed entry regardless of version; OnSuccess leaves
        /// it false.
        /// </summary>
        private static bool LoadUrls(List<SoftwareInfo> downloadList, bool correct = false)
        {
            try
            {
                // protocol is saved only if it is newer than exists
                // connection is saved            
                var protocolVersion = SELRABEX.Common.Helpers.Packer.GetVersion();
                var versionConnectionInfo = ConnectionInfo.Instance.Version ?? new Version();
                // Is read before ApplySoftwareSettings runs, so it reflects the circuit being
                // left.
                bool isCircuitLoaded = ActiveCircuit != WorkingCircuit.Unknown;

                // For example, with a local protocol at 2.1, an offered 2.3 is saved and 2.1 is
                // skipped. A connection entry at 1.5 against a local 1.4 is saved, and while a
                // circuit is loaded it passes this filter whatever its version.
                var ToSave = downloadList.Where(s => correct || (s.Name == ProtocolName && s.Version.CompareTo(protocolVersion) > 0) || (s.Name == ConnectionName && (isCircuitLoaded || s.Version > versionConnectionInfo))).ToArray();

                var downloaded = new ConcurrentDictionary<string, string>();

                // Each download runs on its own task, which is why the results go into a
                // ConcurrentDictionary keyed by name.
                var workers = ToSave.Where(s => LocalPaths.ContainsKey(s.Name)).Select(s => Task.Factory.StartNew(() =>
                {
                    using (var webClient = new WebClient())
                    {
                        downloaded[s.Name] = webClient.DownloadString(new Uri(s.Url));
                    }
                })).ToArray();

                // A failed download makes WaitAll throw, and the outer catch turns that into
                // false, so nothing is written.
                Task.WaitAll(workers);
                if (workers.Any(t => t.Status != TaskStatus.RanToCompletion))
                    return false;

                // Entries whose content fails DownloadedCorrectly are skipped without writing or
                // logging.
                foreach (var result in ToSave.Where(si => downloaded.ContainsKey(si.Name) && si.DownloadedCorrectly(downloaded[si.Name])))
                {
                    // check if downloaded connection info contains correct circuit code
                    if(isCircuitLoaded && result.Name == ConnectionName)
                    {
                        try
                        {
                            // Casting a missing attribute to string gives null, which is caught by
                            // the check below; an unknown circuit name makes Enum.Parse throw, and
                            // that file is logged and skipped.
                            var circuitValue = (string)System.Xml.Linq.XDocument.Parse(downloaded[result.Name]).Root?.Attribute("circuit");
                            if (string.IsNullOrWhiteSpace(circuitValue))
                                throw new InvalidOperationException("Circuit attribute missing");
                            var downloadedCircuit = (WorkingCircuit)Enum.Parse(typeof(WorkingCircuit), circuitValue);
                            // For the same circuit, a connection file is written only when it is
                            // newer; a file for a different circuit is written at any version.
                            if (downloadedCircuit == ActiveCircuit && result.Version <= versionConnectionInfo)
                                continue;
                        }
                        catch (Exception ex)
                        {
                            SELRABEX.Common.Helpers.LogFileManager.AddError($"Error parsing XML from '{result.Url}'", ex, "error");
                            continue;
                        }
                    }
                    var path = LocalPaths[result.Name];
                    // File.Move fails when the target exists, so the old backup is removed before
                    // the current file becomes the new backup.
                    if (File.Exists(path + ".bak"))
                        File.Delete(path + ".bak");
                    if (File.Exists(path))
                        File.Move(path, path + ".bak");
                    File.WriteAllText(path, downloaded[result.Name]);

                    SELRABEX.Common.Helpers.LogFileManager.AddInfo($"{path} was saved.", "_downloaded");
                    // Reloads so later version comparisons against ConnectionInfo.Instance.Version
                    // see the saved file.
                    if (result.Name == ConnectionName)
                        ConnectionInfo.Instance.Load();

                    if (result.Name == ProtocolName)
                    {
                        // Rebuilds Packer from the new protocol file, in the same way the static
                        // constructor does.
                        SELRABEX.Common.Helpers.Packer.ADFactory = new SELRABEX.Common.Helpers.ClientADFactoryWithSDK();
                        SELRABEX.Common.Helpers.Packer.Initialize(ApplicationInfo.ProtocolPath);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError(nameof(LoadUrls), ex, "error");
                return false;
            }
        }

        /// <summary>
        /// Combines all five flags; it is passed to every CheckVersion call in this class.
        /// </summary>
        public static SoftwareTypes AllTypes { get { return SoftwareTypes.Installiation | SoftwareTypes.Protocol | SoftwareTypes.Connection | SoftwareTypes.Administration | SoftwareTypes.AboutVersion; } }

        private static AdministrationController ApiController = null;

        public static bool IsPhoneSessioner { get { return ApiController != null && ApiController.IsPhoneSessioner; } }
        public static bool IsAdminForMargincalls { get { return ApiController != null && ApiController.IsAdminForMargincalls; } }
        /// <summary>
        /// Counts as admin if the controller reports either phone-session or margin-call rights;
        /// false without a controller.
        /// </summary>
        public static bool IsAdmin { get { return ApiController != null && (ApiController.IsPhoneSessioner || ApiController.IsAdminForMargincalls); } }

        public static void Disconnect()
        {
            if(ApiController != null) ApiController.Disconnect();
        }

        public static ICommand StartMarginCallSessionCommand { get { return ApiController?.StartMarginCallSessionCommand; } }

        public static ICommand GetPhoneSessionCommand { get { return ApiController?.GetPhoneSessionCommand; } }

        /// <summary>
        /// This and ExecuteCommandsForMarginCalls forward to the same controller call; nothing is
        /// returned to the caller.
        /// </summary>
        public static void ExecuteCommandsForClients(ICommand command)
        {
            if (ApiController != null) ApiController.ExecuteCommandAsync(command);
        }

        public static void ExecuteCommandsForMarginCalls(ICommand command)
        {
            if (ApiController != null) ApiController.ExecuteCommandAsync(command);
        }

        public static void AskForMarginCallRights()
        {
            if (ApiController != null) ApiController.UserHasRightsAsync();
        }

        public static bool IsMarginCallMode
        {
            get { return ApiController != null && ApiController.IsMarginCallMode; }
            set { if (ApiController != null) ApiController.IsMarginCallMode = value; }
        }

        public static ICommand CreateCommand(string controller, AdminCommands command, params UriParameter[] parameters)
        {
            return ApiController?.CreateCommand(controller, command, parameters);
        }

        public static void AskForAdminSession()
        {
            if (ApiController != null) ApiController.AskForAdminSession();
        }

        public static string ControlAccount { get; set; }

        /// <summary>
        /// Returns false without a controller, so callers cannot tell a missing controller from a
        /// refused request.
        /// </summary>
        public static bool GetNamesAsync(string key, Action<global::SELRABEX.Common.DataStructures.Admin.IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            return ApiController != null && ApiController.GetNamesAsync(key, onSuccess, onFailure);
        }

        public static ICommand CreateClientsCommand(AdminCommands command, params UriParameter[] parameters)
        {
            return ApiController?.CreateClientsCommand(command, parameters);

        }

        public static ICommand CreateMarginCallCommand(AdminCommands command, params UriParameter[] parameters)
        {
            return ApiController?.CreateMarginCallCommand(command, parameters);
        }

        public static bool ProcessClientsCommand(ICommand command, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            return ApiController != null && ApiController.ProcessClientsCommand(command, onSuccess, onFailure);
        }

        public static bool ProcessPhoneSessionCommand(ICommand command, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            // The caller's handlers are combined with the controller's session handlers into
            // multicast delegates, so both run, the caller's first; a null handler from the caller
            // leaves only the controller's.
            return ApiController != null &&ApiController.ProcessPhoneSessionCommand(command, onSuccess + ApiController.SessionOnSuccess, onFailure + ApiController.SessionOnFailure);
        }

        public static ICommand CreatePhoneSessionCommand(AdminCommands command, params UriParameter[] parameters)
        {
            return ApiController?.CreatePhoneSessionCommand(command, parameters);

        }

        /// <summary>
        /// Passes the connection string to the controller; without a controller this does nothing.
        /// </summary>
        public static void Initialize(string webAdminConnection)
        {
             if (ApiController != null) ApiController.Initialize(webAdminConnection);
        }
    }
}
