/*
 * Builds the source and binary folder paths for indicator and strategy scripts under
 * ApplicationPaths.Scripts, once, on the first access to Instance. It creates any of those folders
 * that does not yet exist. The getters then look up a folder or choose a file extension by script
 * kind. The extension fields are public, static and writable, so changing one affects every later
 * lookup.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using SELRABEX.Common.Helpers;

namespace TA.Script
{
    public class ScriptPaths
    {
        /// <summary>
        /// Each kind gets Src\ and Bin\ subfolders, for example Indicators\Src\ and
        /// Indicators\Bin\. These are appended to ApplicationPaths.Scripts by plain string
        /// concatenation, so that value must end with a separator. The folders are created inside
        /// this constructor, so the first Instance access can raise file-system exceptions.
        /// </summary>
        private ScriptPaths()
        {
            path2Src = new ConcurrentDictionary<ScriptedCodeType, string>();
            path2Bin = new ConcurrentDictionary<ScriptedCodeType, string>();

            var categoryFolders = new Dictionary<ScriptedCodeType, string>();
            categoryFolders[ScriptedCodeType.Indicator] = ApplicationPaths.Scripts + @"Indicators\";
            categoryFolders[ScriptedCodeType.Strategy] = ApplicationPaths.Scripts + @"Strategies\";

            foreach (var p in categoryFolders)
            {
                if (!path2Src.ContainsKey(p.Key))
                    path2Src.TryAdd(p.Key, p.Value + @"Src\");
                else
                    path2Src[p.Key] = p.Value + @"Src\";
                if (!Directory.Exists(path2Src[p.Key]))
                    Directory.CreateDirectory(path2Src[p.Key]);

                if (!path2Bin.ContainsKey(p.Key))
                    path2Bin.TryAdd(p.Key, p.Value + @"Bin\");
                else
                    path2Bin[p.Key] = p.Value + @"Bin\";
                if (!Directory.Exists(path2Bin[p.Key]))
                    Directory.CreateDirectory(path2Bin[p.Key]);
            }
        }

        private readonly ConcurrentDictionary<ScriptedCodeType, string> path2Src;
        private readonly ConcurrentDictionary<ScriptedCodeType, string> path2Bin;

        /// <summary>
        /// Checks instance both before and after taking the lock. Callers after construction skip
        /// the lock, and only one constructor run builds the paths.
        /// </summary>
        public static ScriptPaths Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if(instance == null)
                            instance = new ScriptPaths();
                    }
                }
                return instance;
            }
        }

        private static object locker = new object();
        private static ScriptPaths instance;

        public static string IndicatorBinaryExtension = ".torlafen";
        public static string IndicatorSourceExtension = ".script";
        public static string StrategyBinaryExtension = ".adl";
        public static string StrategySourceExtension = ".ads";

        /// <summary>
        /// Only Indicator and Strategy keys are filled, so any other kind throws
        /// KeyNotFoundException here.
        /// </summary>
        public string GetSourcePath(ScriptedCodeType category)
        {
            return path2Src[category];
        }

        /// <summary>
        /// Any kind other than Strategy gets the indicator extension, whereas GetSourcePath throws
        /// for kinds it does not know.
        /// </summary>
        public string GetSourceExtention(ScriptedCodeType category)
        {
            switch (category)
            {
                case ScriptedCodeType.Indicator:
                    return IndicatorSourceExtension;
                case ScriptedCodeType.Strategy:
                    return StrategySourceExtension;
                default:
                    return IndicatorSourceExtension;
            }
        }

        public string GetBinaryPath(ScriptedCodeType category)
        {
            return path2Bin[category];
        }

        /// <summary>
        /// Same fallback as for source files: anything other than Strategy yields the indicator
        /// binary extension.
        /// </summary>
        public string GetBinaryExtention(ScriptedCodeType category)
        {
            switch (category)
            {
                case ScriptedCodeType.Indicator:
                    return IndicatorBinaryExtension;
                case ScriptedCodeType.Strategy:
                    return StrategyBinaryExtension;
                default:
                    return IndicatorBinaryExtension;
            }
        }
    }
}
