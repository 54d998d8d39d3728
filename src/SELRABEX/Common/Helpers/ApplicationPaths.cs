/*
 * Central source of file-system locations. Per-user data folders are subfolders of a named folder
 * under the local application data directory, and each is returned with a trailing separator so
 * that file names can be appended by plain concatenation. Install-time locations come from an
 * installer registry value under the current user, falling back to the folder of the executing
 * assembly. Installed reads the same registry key once and caches the answer. Paths are recomputed
 * on every access, and nothing here creates directories.
 */
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace SELRABEX.Common.Helpers
{
    public class ApplicationPaths
    {
        public const string AppDataFolderName = "Torlafen-Direct";

        /// <summary>
        /// Null until Installed is first read; after that the registry is not checked again for the
        /// life of the process.
        /// </summary>
        static bool? _installed;

        public static bool Installed
        {
            get
            {
                if (!_installed.HasValue)
                {
                    // True only when the key exists and holds the value; OpenSubKey returns null
                    // for a missing key.
                    var key = Registry.CurrentUser.OpenSubKey(@"Software\Torlafen-Direct\Installer");
                    if (key == null)
                    {
                        _installed = false;
                    }
                    else
                    {
                        var folders = key.GetValue("ProgramMenuDirInstalled");
                        _installed = (folders != null);
                    }
                }
                return _installed.Value;
            }
        }

        public static string ElteRexDataFolder
        {
            get
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), AppDataFolderName);
            }
        }

        /// <summary>
        /// Appends the separator, so "DB" gives "&lt;local app
        /// data&gt;\&lt;AppDataFolderName&gt;\DB\". Names such as "DB\MTS" nest folders by using a
        /// backslash.
        /// </summary>
        private static string GetElteRexFolderPath(string folder)
        {
            return Path.Combine(ElteRexDataFolder, $"{folder}{Path.DirectorySeparatorChar}");
        }

        public static string DataBase
        {
            get
            {
                return GetElteRexFolderPath("DB");
            }
        }

        public static string UserConfig
        {
            get
            {
                return GetElteRexFolderPath("UserConfig");
            }
        }

        public static string Templates
        {
            get
            {
                return GetElteRexFolderPath("Templates");
            }
        }

        public static string Reports
        {
            get
            {
                return GetElteRexFolderPath("Reports");
            }
        }

        public static string Optimizations
        {
            get
            {
                return GetElteRexFolderPath("Optimizations");
            }
        }

        public static string Logs
        {
            get
            {
                return GetElteRexFolderPath("Logs");
            }
        }

        public static string MTS
        {
            get
            {
                return GetElteRexFolderPath(@"DB\MTS");
            }
        }

        public static string Signals
        {
            get
            {
                return GetElteRexFolderPath(@"DB\MTS\Signals");
            }
        }

        public static string RobotLog
        {
            get
            {
                return GetElteRexFolderPath(@"DB\MTS\Log");
            }
        }

        public static string Config
        {
            get
            {
                return GetElteRexFolderPath("Config");
            }
        }

        public static string ConnectionInfoFilePath
        {
            get
            {
                // Concatenation works only because Config ends with a separator; the other files
                // use Path.Combine, which works either way.
                return Config + "ConnectionInfo.cfg";
            }
        }

        public static string MainFolder
        {
            get
            {
                // Unlike Installed, this reads the registry on every access; a missing key or a
                // value that is not a string falls back to the assembly folder.
                var key = Registry.CurrentUser.OpenSubKey(@"Software\Torlafen-Direct\Installer");
                if (key != null)
                {
                    var folders = key.GetValue("InstallationPath");
                    if (folders is string)
                        return (string)folders;
                }
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string DefaultConfigFolder
        {
            get
            {
                return Path.Combine(MainFolder, "DefaultConfigs");
            }
        }

        /// <summary>
        /// The shipped default under the install folder; CurrentConfigFilePath is the per-user copy
        /// under Config.
        /// </summary>
        public static string DefaultCurrentConfigFilePath
        {
            get
            {
                return Path.Combine(DefaultConfigFolder, "current.cfg");
            }
        }

        public static string ApplicationInfoFilePath
        {
            get
            {
                return System.IO.Path.Combine(Config, "Application.info");
            }
        }

        /// <summary>
        /// Shipped default under DefaultConfigs; InitialUserConfigFilePath is the file of the same
        /// name under UserConfig.
        /// </summary>
        public static string DefaultUserConfigFilePath
        {
            get
            {
                return Path.Combine(DefaultConfigFolder, "Config.cfg");
            }
        }

        public static string InitialUserConfigFilePath
        {
            get
            {
                return Path.Combine(UserConfig, "Config.cfg");
            }
        }

        public static string CurrentConfigFilePath
        {
            get
            {
                return Config + "current.cfg";
            }
        }

        public static string HotkeysConfig
        {
            get
            {
                return Path.Combine(Config, "hotkeys.cfg");
            }
        }

        public static string StandardSharesConfig
        {
            get
            {
                return Path.Combine(Config, "StandardShares.xml");
            }
        }

        public static string Scripts
        {
            get
            {
                return GetElteRexFolderPath("Scripts");
            }
        }

        public static string Bin
        {
            get
            {
                // Always the assembly's own folder, whatever the registry says, unlike MainFolder.
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string ApplicationDefaultFolders
        {
            get
            {
                return Path.Combine(ApplicationPaths.MainFolder, "DefaultFolders");
            }
        }

        public static string HelpArchivePath
        {
            get
            {
                // The help archive ships in the install folder; HelpFilesFolder is where its
                // per-user copy lives.
                return Path.Combine(ApplicationPaths.MainFolder, "Help.zip");
            }
        }

        public static string HelpFilesFolder
        {
            get
            {
                return GetElteRexFolderPath("HelpFiles");
            }
        }

        public static string HelpIndexFile => System.IO.Path.Combine(HelpFilesFolder, "_Index.html");
    }
}
