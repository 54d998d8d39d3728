/*
 * Loads connection settings into one shared instance from two XML config files, read in order:
 * first the defaults folder, then the data folder. Before reading, any default subfolders are
 * copied into the data folder. Each file that loads overwrites the settings it contains, so the
 * data-folder file wins where both set a value. After the loop, the active circuit is applied
 * once. Errors are logged rather than thrown, so properties stay null until Load succeeds.
 */
using SELRABEX.Common.Helpers;
using Core.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Core
{
    public class ConnectionInfo
    {
        private ConnectionInfo() {}

        /// <summary>
        /// Eagerly created, and the constructor is private, so callers reach the settings only
        /// through Instance.
        /// </summary>
        private static readonly ConnectionInfo instance = new ConnectionInfo();

        public static ConnectionInfo Instance => instance;

        public Version Version { get; private set; }
        public string WebConnection { get; private set; }
        public string WebAdminConnection { get; private set; }
        public string HelpAddress { get; private set; }
        public string LkBaseAddress { get; private set; }
        public string LkAddresses { get; private set; }
        public string LkAuthAddress { get; private set; }
        public string LkAuthCodeAddress { get; private set; }
        public string LkUpdateTokenAddress { get; private set; }
        public string LkDividendCalendarAddress { get; private set; }
        public string LkTestingAddress { get; private set; }
        public string ChatTokenLocationAddress { get; private set; }
        public string ChatTokenUpdateAddress { get; private set; }
        public string ChatUnreadAddress  { get; private set; }
        public string ChatHistoryAddress  { get; private set; }
        public string ChatMessageAddress  { get; private set; }
        public string ChatImageUploadAddress  { get; private set; }
        public string ChatImageDownloadAddress  { get; private set; }
        public string MultiMarketsAddress  { get; private set; }
        public string IssuerInfoAdrress  { get; private set; }
        public string IconDownloadAdrress  { get; private set; }
        
        public bool IsRealTime { get; private set; }
        /// <summary>
        /// Maps each front-end type to its addresses in file order, since one type may appear
        /// several times under DataCenter.
        /// </summary>
        public Dictionary<FrontEndType, List<ConnectionIP>> ConnectionIPs = new Dictionary<FrontEndType, List<ConnectionIP>>();
        public void Load()
        {
            try
            {
                // Runs before reading so the data folder's Config subfolder can be filled from the
                // defaults first.
                CheckDefaultFolders();
                // Order matters: each later file overrides the earlier one's values.
                string[] paths = new string[] { Path.Combine( ApplicationPaths.ApplicationDefaultFolders, "Config", "ConnectionInfo.cfg" ), Path.Combine( ApplicationPaths.ElteRexDataFolder, "Config", "ConnectionInfo.cfg" ) };

                foreach (var path in paths)
                {
                    var xmlConfig = new XmlConfig();
                    try
                    {
                        // A file that fails to load is skipped without clearing anything, so
                        // values from an earlier file remain.
                        xmlConfig.Load(path);
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError($"Ошибка загрузки файла конфигурации '{path}'", ex);
                        continue;
                    }

                    // Cleared only after a successful load, so the last loaded file alone defines
                    // the address lists.
                    ConnectionIPs.Clear();

                    var root = xmlConfig.FirstChild;

                    // Null when the root has no circuit attribute; handled after the element loop.
                    var circuit = root.Attributes.GetNamedItem("circuit");

                    foreach (XmlNode node in root.ChildNodes)
                    {
                        switch (node.Name)
                        {

                            case "Version":
                                
                                // Malformed version text throws into the outer catch. That ends
                                // the whole load, including the remaining file and the circuit
                                // call.
                                Version = new Version(node.InnerText);
                                break;

                            case "DataCenter":

                                var items = node.ChildNodes;

                                foreach (XmlNode item in items)
                                {
                                    var name = item.Name;

                                    var address = item.InnerText;

                                    // Element names that do not parse as a FrontEndType are
                                    // ignored. Enum.TryParse is case-sensitive here and also
                                    // accepts numeric names.
                                    if ( Enum.TryParse<FrontEndType>( name, out var cat ) )
                                    {
                                        if (!ConnectionIPs.TryGetValue(cat, out var value))
                                            ConnectionIPs.Add(cat, value = new List<ConnectionIP>());
                                        // Goes through ConnectionIP's implicit string conversion,
                                        // so "host:8080" is stored split into host and port.
                                        value.Add( (ConnectionIP)address );
                                    }
                                }

                                break;

                            case "WebConnection":
                                
                                // Takes the text of only the first child node, so the element is
                                // expected to have at least one child.
                                WebConnection = node.ChildNodes[0].InnerText;
                                break;

                            case "WebAdminConnection":
                                
                                WebAdminConnection = node.ChildNodes[0].InnerText;
                                // Runs once for each loaded file that has this element, so it may
                                // run twice.
                                ApplicationInfo.Initialize(WebAdminConnection);
                                break;

                            case "HelpAddress":
                                // Plain address settings are replaced only when the element is
                                // present; otherwise the earlier file's value stays.
                                HelpAddress = node.InnerText;
                                break;
                            case "LkBaseAddress":
                                LkBaseAddress = node.InnerText;
                                break;
                            case "LkAddresses":
                                LkAddresses = node.InnerText;
                                break;
                            case "LkAuthAddress":
                                LkAuthAddress = node.InnerText;
                                break;
                            case "LkAuthCodeAddress":
                                LkAuthCodeAddress = node.InnerText;
                                break;
                            case "LkUpdateTokenAddress":
                                LkUpdateTokenAddress = node.InnerText;
                                break;
                            case "LkDividendCalendarAddress":
                                LkDividendCalendarAddress = node.InnerText;
                                break;
                            case "LkTestingAddress":
                                LkTestingAddress = node.InnerText;
                                break;
                            case "ChatTokenLocationAddress":
                                ChatTokenLocationAddress = node.InnerText;
                                break;
                            case "ChatTokenUpdateAddress":
                                ChatTokenUpdateAddress = node.InnerText;
                                break;
                            case "ChatUnreadAddress":
                                ChatUnreadAddress = node.InnerText;
                                break;
                            case "ChatHistoryAddress" :
                                ChatHistoryAddress = node.InnerText;
                                break;
                            case "ChatMessageAddress" :
                                ChatMessageAddress = node.InnerText;
                                break;
                            case "ChatImageUploadAddress" :
                                ChatImageUploadAddress = node.InnerText;
                                break;
                            case "ChatImageDownloadAddress" :
                                ChatImageDownloadAddress = node.InnerText;
                                break;
                            case "IssuerInfoAdrress" :
                                IssuerInfoAdrress = node.InnerText;
                                break;
                            case "IconDownloadAdrress":
                                IconDownloadAdrress = node.InnerText;
                                break;
                            case "MultiMarketsAddress":
                                MultiMarketsAddress = node.InnerText;
                                break;
                        }
                    }

                    // Set per loaded file, so it reflects the last loaded file's DataCenter
                    // entries.
                    IsRealTime = ConnectionIPs.ContainsKey(FrontEndType.ElteRex);

                    // A missing or unparseable circuit resets to NORMAL, so a later file without
                    // the attribute undoes an earlier file's choice.
                    if (circuit != null && Enum.TryParse<WorkingCircuit>(circuit.InnerText, out var servername))
                    {
                        AppConfig.Connection.ActiveCircuit = servername;
                    }
                    else
                    {
                        AppConfig.Connection.ActiveCircuit = WorkingCircuit.NORMAL;
                    }
                }
                // The version list is asked once, for the circuit the files leave (a check per file ran
                // two at once, each saving the same downloads).
                ApplicationInfo.SetActiveCircuit(AppConfig.Connection.ActiveCircuit, true);

            }
            catch (Exception ex)
            {
                // Settings read before the failure stay in place, so the instance can be left
                // partly filled.
                LogFileManager.AddError("Ошибка загрузки конфигурации", ex);
            }
        }

        /// <summary>
        /// Copies each subfolder of the defaults folder into a same-named folder under the data
        /// folder. Nothing happens when the defaults folder is absent.
        /// </summary>
        private void CheckDefaultFolders()
        {
            var pathDefaultFolders = ApplicationPaths.ApplicationDefaultFolders;
            if (Directory.Exists(pathDefaultFolders))
            {
                var dirs = Directory.GetDirectories(pathDefaultFolders);
                foreach (var dir in dirs)
                {
                    var dirName = Path.GetFileName(dir);
                    var existDir = Path.Combine(ApplicationPaths.ElteRexDataFolder, dirName);
                    // The name check ignores case. A scripts folder is not copied once its
                    // Strategies\Src already holds files; every other folder is copied on each
                    // Load.
                    if (dirName.ToLower() == "scripts")
                    {
                        var src = Path.Combine(existDir, @"Strategies\Src");
                        if (Directory.Exists(src) && Directory.GetFiles(src).Length > 0)
                        {
                            continue;
                        }
                    }

                    FileHelper.DirectoryCopy(dir, existDir);
                }
            }
        }
    }
}
