/*
 * Loads and saves the application's settings as an XML document through one instance created by a
 * static field initializer. The private constructor builds the four static sections and reads the
 * default file and then the user file over them. It then applies upgrade resets and reads the
 * language list. When the assembly version has changed, it clears database files, re-extracts help
 * and saves. LoadProperties and SaveProperties walk public properties by reflection and recurse
 * into ITorlafenConfigSection values, so each section becomes a child element, named after its
 * property, of the Preferences root.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml;


namespace Core
{
    /// <summary>
    /// Позволяет сохранить или загрузить настройки приложения
    /// </summary>
    public class AppConfig
    {
        #region Singleton implementation

        /// <summary>
        /// Атрибут свойства, которое не сохраняется в конфиг
        /// </summary>
        [System.AttributeUsage(System.AttributeTargets.Property)]
        public class HiddenProperty : System.Attribute
        {
            /// <summary>
            /// Значение по-умолчанию
            /// Если свойство имеет это значение, оно не сохраняется в конффиг (для сокращения файла конфига)
            /// </summary>
            public object DefaultValue { get; set; }
        }

        /// <summary>
        /// The initializer runs the constructor, and with it the whole load, once before the
        /// class's static members are first used.
        /// </summary>
        private static readonly AppConfig instance = new AppConfig();

        /// <summary>
        /// Singleton instance of this class
        /// </summary>
        [HiddenProperty]
        public static AppConfig Instance
        {
            get
            {
                // Instance carries HiddenProperty with no DefaultValue, so SaveProperties never
                // writes it.
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Connection object
        /// </summary>
        public static ConnectionConfig Connection { get; private set; }

        /// <summary>
        /// Common object
        /// </summary>
        public static CommonConfig Common { get; private set; }

        /// <summary>
        /// Appearance object
        /// </summary>
        public static AppearanceConfig Appearance { get; private set; }

        /// <summary>
        /// Chat object
        /// </summary>
        public static ChatConfig Chat { get; private set; }

        /// <summary>
        /// Opened relative to the process's current directory; each line is a culture and a display
        /// name separated by a semicolon.
        /// </summary>
        private const string m_LanguagesFileName = "languages.ini";

        /// <summary>
        /// Bare file names that ClearDbCache keeps, compared without regard to case.
        /// </summary>
        private static List<string> _excludedFiles;

        /// <summary>
        /// Загружается ли конфиг
        /// </summary>
        public static bool IsConfigLoading;

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        private AppConfig()
        {
            // Sections get their own initial values before any file is read, so a setting absent
            // from both files keeps the value its section starts with.
            Connection = new ConnectionConfig();
            Common = new CommonConfig();
            Appearance = new AppearanceConfig();
            Chat = new ChatConfig();

            _excludedFiles = new List<string> { "Ideas.db" };

            LogFileManager.AddInfo("Загрузка конфигурации", "_config");
            // Stays true until after ApplicationInfo.Load, including when loading throws, because
            // the outer catch does not rethrow.
            IsConfigLoading = true;

            try
            {
                if (!File.Exists(ApplicationPaths.CurrentConfigFilePath))
                {
                    LogFileManager.AddInfo("Восстановление файла конфигурации пользователя", "_config");
                    // The user file is restored from the default copy so that the merge below and
                    // the later Save have a file to work with (a fresh user folder has no Config yet).
                    Directory.CreateDirectory(ApplicationPaths.Config);
                    File.Copy(ApplicationPaths.DefaultCurrentConfigFilePath, ApplicationPaths.CurrentConfigFilePath);
                }

                var document = new XmlConfig();
                // Order matters: defaults are applied first and the user file second, so user
                // values overwrite defaults while settings missing from the user file keep the
                // default file's values.
                var files = new[] { ApplicationPaths.DefaultCurrentConfigFilePath, ApplicationPaths.CurrentConfigFilePath };

                foreach (string file in files)
                {
                    // A failing file is logged and the loop moves on; properties already assigned
                    // from that file before the failure keep their new values.
                    try
                    {
                        document.Load(file);
                        var node = document.FirstChild as XmlElement;
                        LoadProperties(node, this);                        
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError("Ошибка загрузки конфигурации", ex, "_config");
                    }
                }

                // Runs before the version check below, so upgrade resets are part of what that
                // block saves.
                if (!Common.IsVersionCorrect())
                    UpgradeConfig();

                var languagesString = File.OpenText(m_LanguagesFileName).ReadToEnd();
                // Blank lines are dropped; lines are split on Environment.NewLine, so a file with
                // other line endings stays one item.
                string[] items = languagesString.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in items)
                {
                    var language = item.Split(';');
                    // Lines without exactly one semicolon are skipped. Cultures and LanguageNames
                    // are appended together, so equal indexes describe the same language, e.g.
                    // "en-US;English" adds en-US and English at the same position.
                    if (language.Length == 2)
                    {
                        Appearance.Cultures.Add(language[0]);
                        Appearance.LanguageNames.Add(language[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("Ошибка загрузки конфигурации", ex, "_config");
            }

            // Runs whether or not the loading above failed.
            ApplicationInfo.Load(ApplicationPaths.ApplicationInfoFilePath);

            IsConfigLoading = false;

            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // A stored version that differs from the running assembly's version, as on the first
            // start after an update, triggers the one-time refresh below.
            if (Common.CurrentVersion != version)
            {
                ClearDbCache();
                UnpackHelpFiles();
                // PrevVersion takes the stored value before CurrentVersion is overwritten. Save
                // then persists both, so the next start sees matching versions and skips this
                // block.
                Common.PrevVersion = Common.CurrentVersion;
                Common.CurrentVersion = version;
                Save();
            }
        }

        /// <summary>
        /// Очистить кэш в папке базы данных.
        /// </summary>
        private static void ClearDbCache()
        {
            var terminalbdFolderPath = ApplicationPaths.DataBase;

            // A missing database folder means there is nothing to delete.
            if (!Directory.Exists(terminalbdFolderPath)) return;

            var files = Directory.GetFiles(terminalbdFolderPath, "*.db");
            // Every *.db file is deleted unless the text left after removing the folder path
            // equals an excluded name, ignoring case.
            foreach (var file in files.Where(file => !_excludedFiles.Any(excFile => file.Replace(terminalbdFolderPath, string.Empty).Equals(excFile, StringComparison.OrdinalIgnoreCase))))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Сброс повторяющихся настроек при обновлении
        /// </summary>
        private static void UpgradeConfig()
        {
            // Resets these settings to their defaults whatever the loaded files held.
            Common.CorrectVersion();
            Common.GUIRefreshDelay = CommonConfig.DefaultGuiRefreshInterval;

            Connection.MaximumSilenceTimeOnConnect = ConnectionConfig.DefaultMaximumSilenceTimeOnConnect;

            // On version "2.4", the kill-confirmation flag is copied from the order-confirmation
            // flag.
            if (Common.Version == "2.4")
                Common.DisableKillConfirmation = Common.DisableOrderConfirmation;
        }

        /// <summary>
        /// Loads configuration properties from the document node
        /// </summary>
        /// <param name="node">XmlElement node</param>
        /// <param name="obj">configuration section object</param>
        private void LoadProperties(XmlElement node, object obj)
        {
            // GetProperties returns public static as well as instance properties, so for AppConfig
            // the static sections are reached through this.
            PropertyInfo[] properties = obj.GetType().GetProperties();
            foreach (XmlElement childNode in node.ChildNodes)
            {
                // Elements are matched to properties by exact, case-sensitive name; unmatched
                // elements are ignored.
                var property = properties.FirstOrDefault(x => x.Name == childNode.Name);
                if (property == null) continue;

                var value = property.GetValue(obj, null);

                // The existing section object is filled in place rather than replaced, so values
                // from the first file survive where the second file is silent.
                if (value is ITorlafenConfigSection)
                {
                    LoadProperties(childNode, value);
                    continue;
                }

                // The target type comes from the current value's runtime type, except for enums.
                // When TryParse fails, the current value is written back unchanged.
                var type = value.GetType();
                if (type == typeof(string))
                    value = childNode.InnerText;
                else if (type == typeof(long))
                {
                    long l;
                    if (long.TryParse(childNode.InnerText, out l))
                        value = l;
                }
                else if (type == typeof(int))
                {
                    int n;
                    if (int.TryParse(childNode.InnerText, out n))
                        value = n;
                }
                else if (type == typeof(uint))
                {
                    uint u;
                    if (uint.TryParse(childNode.InnerText, out u))
                        value = u;
                }
                else if (type == typeof(double))
                {
                    double d;
                    // Invariant culture matches what SaveProperties writes, so "1.5" reads as 1.5
                    // under any system locale.
                    if (double.TryParse(childNode.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                        value = d;
                }
                else if (type == typeof(bool))
                {
                    bool b;
                    if (bool.TryParse(childNode.InnerText, out b))
                        value = b;
                }
                else if (property.PropertyType.IsEnum)
                {
                    try
                    {
                        // Enum.Parse accepts member names or numeric text and is case-sensitive; a
                        // failure is logged and the current value kept.
                        value = Enum.Parse(property.PropertyType, childNode.InnerText);
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError($"Error parsing enum {property.Name}. Value = {childNode.InnerText}", ex, "error");
                    }
                }
                else if (type == typeof(Font))
                {
                    try
                    {
                        // Format is family|size|style, e.g. "Arial|9.75|1" gives Arial at 9.75
                        // points, Bold, since FontStyle.Bold is 1. A missing part or bad number
                        // leaves the current font.
                        string[] parts = childNode.InnerText.Split('|');
                        float fontSize = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                        FontStyle fontStyle = (FontStyle)((int.Parse(parts[2])));
                        Font font = new Font(parts[0], fontSize, fontStyle);
                        value = font;
                    }
                    catch
                    {
                    }
                }
                else if (type == typeof(Color))
                {
                    try
                    {
                        // Known color names such as "Red" are used directly. Other text is read as
                        // hex ARGB: "ff336699" gives alpha 255, red 0x33, green 0x66, blue 0x99.
                        Color color = Color.FromName(childNode.InnerText);
                        if (color.IsKnownColor)
                            value = color;
                        else
                        {
                            int i = int.Parse(childNode.InnerText, System.Globalization.NumberStyles.AllowHexSpecifier);
                            value = Color.FromArgb(i);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                    continue;

                // Reached only for the handled types; any other property type was skipped by the
                // continue above.
                property.SetValue(obj, value, null);
            }
        }

        /// <summary>
        /// Saves configuration properties to the document node
        /// </summary>
        /// <param name="document">XmlDocument object</param>
        /// <param name="node">XmlNode object</param>
        /// <param name="obj">configuration section object</param>
        private void SaveProperties(XmlConfig document, XmlElement node, object obj)
        {
            PropertyInfo[] properties = obj.GetType().GetProperties();
            foreach (var property in properties)
            {
                var value = property.GetValue(obj, null);

                // A hidden property is written only when its DefaultValue is set and the current
                // value differs from it, which keeps default values out of the file.
                if (System.Attribute.IsDefined(property, typeof(HiddenProperty)))
                {
                    var att = System.Attribute.GetCustomAttribute(property, typeof(HiddenProperty)) as HiddenProperty;
                    if (att.DefaultValue == null || value.Equals(att.DefaultValue))
                        continue;
                }

                // Section elements are appended even when none of their properties are written.
                if (value is ITorlafenConfigSection)
                {
                    XmlElement childNode = document.CreateElement(property.Name);
                    SaveProperties(document, childNode, value);
                    node.AppendChild(childNode);
                    continue;
                }

                if (value == null)
                    continue;

                string s;

                var type = value.GetType();
                if (type == typeof(string))
                    s = (string)value;
                else if (type == typeof(int) || type == typeof(bool) || type == typeof(uint) || type == typeof(long))
                    s = value.ToString();
                else if (type == typeof(double))
                    s = ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                else if (property.PropertyType.IsEnum)
                    s = value.ToString();
                else if (type == typeof(Font))
                {
                    Font font = (Font)value;
                    // Same family|size|style format that LoadProperties parses back, with the size
                    // in invariant culture.
                    s = $"{font.FontFamily.Name}|{font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture)}|{(int)font.Style}";
                }
                else if (type == typeof(Color))
                {
                    // Name gives the known color name or the hex ARGB text, and both forms load
                    // back through the Color branch.
                    s = ((Color)value).Name;
                }
                else
                    continue;

                document.AppendNode(node, property.Name, s);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AppConfig()
        {
            // The finalizer saves on the garbage collector's schedule. Because the static field
            // keeps the instance alive, this is in practice around process shutdown.
            Save();
        }
        #endregion

        #region Functions

        /// <summary>
        /// Saves preferences
        /// </summary>
        public void Save()
        {
            // The document is rebuilt from current values, and the user file is replaced as a
            // whole rather than merged.
            var document = new XmlConfig();
            XmlElement preferences = document.CreateElement("Preferences");
            SaveProperties(document, preferences, this);
            document.AppendChild(preferences);

            // Nothing is written when ADUtils.CheckDirectory returns false for the config folder.
            if (!ADUtils.CheckDirectory(ApplicationPaths.Config))
            {
                return;
            }

            document.Save(ApplicationPaths.CurrentConfigFilePath);
        }

        /// <summary>
        /// Распаковать архив справки в папку файлов справки
        /// </summary>
        private void UnpackHelpFiles()
        {
            var archPath = ApplicationPaths.HelpArchivePath;
            var folderPath = ApplicationPaths.HelpFilesFolder;

            try
            {
                // Deleting the old folder first keeps files from earlier help versions from
                // lingering next to the new ones.
                if (Directory.Exists(folderPath))
                {
                    Directory.Delete(folderPath, true);
                }

                Directory.CreateDirectory(folderPath);

                if (!File.Exists(folderPath))
                {
                    ZipFile.ExtractToDirectory(archPath, folderPath);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, so the constructor still goes on to update the
                // versions and save.
                LogFileManager.AddError("Ошибка при обновлении справки", ex, "error");
            }
        }

        #endregion
    }
}
