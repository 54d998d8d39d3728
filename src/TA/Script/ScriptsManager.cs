/*
 * Holds process-wide scripting services behind one instance created in the static constructor.
 * Initialize supplies the editor callbacks and data-storage access. The host sets delegates that
 * return or create strategies and custom indicators, and each Obtain method forwards to one of
 * them, yielding null while it is unset. The manager also reads and writes helper text files on
 * disk and keeps name indexes of script items by group and by developer. GenerateCodeChecksum
 * hashes code text with its whitespace removed, using the hasher made in the static constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SELRABEX.Common.Helpers;
using Core;

namespace TA.Script
{
    public class ScriptsManager : IScriptLibrary
    {

        /// <summary>
        /// The hasher is assigned before the instance is created, so DataHashing is already set
        /// when the instance exists.
        /// </summary>
        static ScriptsManager()
        {
            _dataHashing = new MicrosoftMD5();
            instance = new ScriptsManager();
        }

        private static ScriptsManager instance;

        /// <summary>
        /// Raised by OnManagerInitilized, which hands subscribers the current GetLoadedStrategies
        /// delegate; that delegate may be null.
        /// </summary>
        public event Action<Func<bool,List<MTSItem>>> ManagerInitilized;

        private static IDataHashing _dataHashing;
        public static IDataHashing DataHashing { get { return _dataHashing; } }
        
       
        public GetValueEditorHandler GetValueEditor { get; set; }
        public GetValueEditorValueHandler GetValueEditorValue { get; set; }

        private string path2Helpers;

        private object locker = new object();
        private ConcurrentDictionary<string, IScriptItem> LoadedScripts = new ConcurrentDictionary<string, IScriptItem>();
        /// <summary>
        /// Maps a group name to that group's items, keyed by item name; group names are kept in
        /// sorted order.
        /// </summary>
        private SortedList<string, ConcurrentDictionary<string, IScriptItem>> Groups = new SortedList<string, ConcurrentDictionary<string, IScriptItem>>();
        /// <summary>
        /// Same shape as Groups, keyed by developer name.
        /// </summary>
        private SortedList<string, ConcurrentDictionary<string, IScriptItem>> Developers = new SortedList<string, ConcurrentDictionary<string, IScriptItem>>();
        private DateTime LastCheck = new DateTime(2012, 1, 1);

        /// <summary>
        /// These delegates are set by the host; the Obtain methods and GetIndicator check for null
        /// before calling them.
        /// </summary>
        public GetValueEditorFor GetEditor;
        public GetTimeframeNameDelegate GetTimeFrameName;
        public Func<string, MTSItem> GetLoadedStrategy;
        public Func<bool, List<MTSItem>> GetLoadedStrategies;
        public Func<string, string, Assembly, MTSItem> CreateCustomStrategy;

        public Func<string, TorlafenScript> GetCustomIndicatorByName;
        public Func<List<TorlafenScript>> GetCustomIndicators;

        /// <summary>
        /// Instances made through this public constructor do not share non-static fields with
        /// Instance.
        /// </summary>
        public ScriptsManager()
        {
        }

        public static ScriptsManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Null until Initialize runs. Both initializers' AddInput methods read it through
        /// Instance, so Initialize must come before any script registers inputs.
        /// </summary>
        protected internal IDataStorageAccess DataStorageAccess { get; private set; }

        /// <summary>
        /// Stores the arguments and the helper folder path, then marks the library ready. It
        /// performs no validation or file access and always returns true.
        /// </summary>
        public bool Initialize(GetValueEditorHandler getValueEditor, GetValueEditorValueHandler getValueEditorValue,
            GetValueEditorFor getEditor, IDataStorageAccess dataStorageAccess)
        {
            DataStorageAccess = dataStorageAccess;

            path2Helpers = Path.Combine(ApplicationPaths.Scripts, "Helpers");

            GetValueEditor = getValueEditor;
            GetValueEditorValue = getValueEditorValue;
            GetEditor = getEditor;

            Initialized = true;
            return true;
        }

        public MTSItem ObtainLoadedStrategy(string name)
        {
            MTSItem result = null;

            if (GetLoadedStrategy != null)
            {
                result = GetLoadedStrategy(name);
            }

            return result;
        }

        public List<MTSItem> ObtainLoadedStrategies(bool force)
        {
            List<MTSItem> result = null;

            if (GetLoadedStrategies != null)
            {
                result = GetLoadedStrategies(force);
            }

            return result;
        }

        public MTSItem ObtainNewStrategy(string name, string src, Assembly asm)
        {
            MTSItem result = null;

            if (CreateCustomStrategy != null)
            {
                result = CreateCustomStrategy(name, src, asm);
            }

            return result;
        }

        /// <summary>
        /// Reads each file in the helper folder for name into helpers, one list of lines per file
        /// name, creating missing folders first. Dictionary.Add throws ArgumentException if helpers
        /// already holds one of the file names. path2Helpers is null until Initialize runs.
        /// </summary>
        public void LoadHelpers(string name, Dictionary<string, List<string>> helpers)
        {
            if (!Directory.Exists(path2Helpers))
                Directory.CreateDirectory(path2Helpers);

            var pathName = Path.Combine(path2Helpers, name);
            if (!Directory.Exists(pathName))
                Directory.CreateDirectory(pathName);

            var helperFiles = Directory.GetFiles(pathName);
            if (helperFiles != null)
                foreach (var file in helperFiles)
                {
                    var fileName = Path.GetFileName(file);
                    helpers.Add(fileName, new List<string>());
                    using (StreamReader f = new StreamReader(file))
                    {
                        string line;
                        while ((line = f.ReadLine()) != null)
                        {
                            helpers[fileName].Add(line);
                        }
                    }
                }
        }

        /// <summary>
        /// Overwrites the file, since the second argument is false, writing one line per string.
        /// Missing folders are created first, and an empty list yields an empty file.
        /// </summary>
        public void SaveHelper(string name, string file, List<string> helper)
        {
            if (!Directory.Exists(path2Helpers))
                Directory.CreateDirectory(path2Helpers);

            var pathName = Path.Combine(path2Helpers, name);
            var pathNameFile = Path.Combine(pathName, file);
            if (!Directory.Exists(pathName))
                Directory.CreateDirectory(pathName);

            using (StreamWriter f = new StreamWriter(pathNameFile, false))
            {
                foreach (var s in helper)
                    f.WriteLine(s);
            }
        }

        public void OnManagerInitilized()
        {
            if (ManagerInitilized != null)
            {
                ManagerInitilized(GetLoadedStrategies);
            }

        }

        /// <summary>
        /// Lists developer names, skipping those with no items unless withEmpty is true. The empty
        /// name appears under a fixed label while its value stays "", so callers can map the label
        /// back. Example: keys "" and "A" with 0 and 2 items, and withEmpty false, give only "A" →
        /// "A".
        /// </summary>
        public SortedList<string, object> GetDevelopers(bool withEmpty)
        {
            SortedList<string, object> sortedList = new SortedList<string, object>();
            foreach (KeyValuePair<string, ConcurrentDictionary<string, IScriptItem>> current in Developers)
            {
                if (withEmpty || current.Value.Count > 0)
                {
                    if (current.Key == "")
                        sortedList.Add("Не определено", current.Key);
                    else
                        sortedList.Add(current.Key, current.Key);
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Built the same way as GetDevelopers, from the group index.
        /// </summary>
        public SortedList<string, object> GetGroups(bool withEmpty)
        {
            SortedList<string, object> sortedList = new SortedList<string, object>();
            foreach (KeyValuePair<string, ConcurrentDictionary<string, IScriptItem>> current in Groups)
            {
                if (withEmpty || current.Value.Count > 0)
                {
                    if (current.Key == "")
                        sortedList.Add("Не определено", current.Key);
                    else
                        sortedList.Add(current.Key, current.Key);
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Built-in indicators are tried first through ScriptAnalyzer. Only on a miss, and only
        /// when the custom lookup is set, is every occurrence of the users namespace followed by a
        /// dot removed and the rest looked up by name. For example, "&lt;namespace&gt;.MyInd"
        /// becomes "MyInd". The result is null when both lookups fail.
        /// </summary>
        public IConditionable GetIndicator(string text)
        {
            AdsIndicatorDefinition ind = ScriptAnalyzer.GetIndicator(text);
            if (ind == null && GetCustomIndicatorByName != null)
            {
                var indicatorName = text.Replace(ScriptedCode.UsersNamespace + ".",string.Empty);
                var asIndicator = GetCustomIndicatorByName(indicatorName);
                if (asIndicator != null)
                {
                    ind = new AdsIndicatorDefinition(asIndicator);
                }
            }
            return ind;
        }

        #region IScriptLibrary
        /// <summary>
        /// True if Initialized - ready to work with library
        /// </summary>
        public bool Initialized { get; set; }

        /// <summary>
        /// Null or empty names are skipped. A bucket is removed from the list once its last item is
        /// gone.
        /// </summary>
        private void removeParameterFromSortedList(SortedList<string, ConcurrentDictionary<string, IScriptItem>> list, IScriptItem item, string parameter)
        {
            if (!String.IsNullOrEmpty(parameter))
            {
                if (list.ContainsKey(parameter) && list[parameter].ContainsKey(item.Name))
                    list[parameter].Remove(item.Name);
                if (list.ContainsKey(parameter) && list[parameter].Count == 0)
                    list.Remove(parameter);
            }
        }

        /// <summary>
        /// Creates a bucket on first use of a name. A null name makes the SortedList throw
        /// ArgumentNullException.
        /// </summary>
        private void insertParameterIntoSortedList(SortedList<string, ConcurrentDictionary<string, IScriptItem>> list, IScriptItem item, string parameter)
        {
            if (list == null) throw new ArgumentNullException("Sorted list for insertion does not exist.");
            if (!list.ContainsKey(parameter))
                list.Add(parameter, new ConcurrentDictionary<string, IScriptItem>());
            // Both branches end with the item stored under its name, so a later item with the same
            // name replaces the earlier one.
            if (!list[parameter].ContainsKey(item.Name))
                list[parameter].GetOrAdd(item.Name, item);
            else
                list[parameter][item.Name] = item;
        }

        public void RemoveDeveloper(IScriptItem item, string developer)
        {
            removeParameterFromSortedList(Developers, item, developer);
        }

        public void AddDeveloper(IScriptItem item, string developer)
        {
            insertParameterIntoSortedList(Developers, item, developer);
        }

        public void RemoveGroup(ScriptItem item, string group)
        {
            removeParameterFromSortedList(Groups, item, group);
            return;
        }

        public void AddGroup(ScriptItem item,  string group)
        {
            insertParameterIntoSortedList(Groups, item, group);
            return;
        }

        /// <summary>
        /// Returns 0 for a group that is not indexed; otherwise it returns the number of item names
        /// in that group's bucket.
        /// </summary>
        public int GetCountByGroup(string group)
        {
            if (!Groups.ContainsKey(group))
                return 0;

            return ScriptsManager.Instance.Groups[group].Count;
        }

        public int GetCountByDeveloper(string developer)
        {
            if (!Developers.ContainsKey(developer))
                return 0;
            return ScriptsManager.Instance.Developers[developer].Count;
        }

        public IEnumerable<string> GroupNames
        {
            get
            {
                return Groups.Keys;
            }
        }
        #endregion

        /// <summary>
        /// Removes all whitespace first, so reformatting the code leaves the checksum unchanged.
        /// The remaining text is encoded as UTF-16 (Encoding.Unicode), hashed, and each hash byte
        /// is appended as two upper-case hex digits, for example 0x0A and 0xFF give "0AFF". The
        /// result is appended to target, which is not cleared first.
        /// </summary>
        public static void GenerateCodeChecksum(System.Text.StringBuilder code, System.Text.StringBuilder target)
        {
            var strCode = code.ToString();
            var rgx = new System.Text.RegularExpressions.Regex(@"\s+");
            strCode = rgx.Replace(strCode, string.Empty);
            var bts = System.Text.Encoding.Unicode.GetBytes(strCode);
            foreach (var i in _dataHashing.ComputeHash(bts))
            {
                target.Append(i.ToString("X2"));
            }
        }

    }

    /// <summary>
    /// Carries the outcome of a refresh: a success flag, the assembly involved and an optional
    /// error text, all set once through the constructor.
    /// </summary>
    public class RefreshMTSResult
    {
        public RefreshMTSResult(bool refreshResult, Assembly assembly, string error = null)
        {
            Assembly = assembly;
            RefreshResult = refreshResult;
            Error = error;
        }
        public Assembly Assembly { get; private set; }
        public bool RefreshResult { get; private set; }
        public string Error { get; private set; }
    }
}
