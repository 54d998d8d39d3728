/*
 * Keeps in-memory caches of compiled indicator and strategy scripts in step with their source and
 * binary files on disk, and offers helpers to read, write, rename, remove and scaffold those
 * scripts. Four file watchers are armed by the static constructor, and each change they see reruns
 * LoadAllIndicators or LoadAllStrategies. Each load pairs every source file with its same-named
 * binary, drops cache entries whose source is gone, and reloads only pairs whose file times differ
 * from the cached ones. Scripts pushed from the site are written to a temporary source, compiled,
 * then moved into place. Each kind of load is serialized by its own lock object. Strategy file
 * events also bump a counter that TryGetLoadedStrategiesWhenUpdate drains, and a flag decides when
 * the cached MTSItem list is rebuilt.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Core;
using TA;
using TA.Script;
using ChartEngines.Interfaces;
using System.Threading;
using GUI.Charting;
using System.CodeDom.Compiler;
using MTS;

namespace GUI
{
    public class ScriptLibrary
    {
        #region base initlasization

        /// <summary>
        /// Serializes the two site handlers, so two pushed scripts never write or compile their
        /// temporary files at the same time.
        /// </summary>
        static object updateLocker = new object();
        /// <summary>
        /// Strategy watchers; their Changed, Created, Deleted and Renamed handlers all end in
        /// LoadAllStrategies(true) and raise _updateCount.
        /// </summary>
        private static readonly FileSystemWatcher MtsBinWatcher = new FileSystemWatcher();
        private static readonly FileSystemWatcher MtsSrcWatcher = new FileSystemWatcher();

        /// <summary>
        /// Indicator watchers; their handlers end in LoadAllIndicators, which takes no update flag
        /// and leaves _updateCount alone.
        /// </summary>
        private static readonly FileSystemWatcher IndBinWatcher = new FileSystemWatcher();
        private static readonly FileSystemWatcher IndSrcWatcher = new FileSystemWatcher();
        
        /// <summary>
        /// Caches keyed by script name, which loaders take from the file name without extension.
        /// ConcurrentDictionary is used because watcher handlers run on thread pool threads while
        /// other code reads the lists; whole reloads are still serialized by indicators_locker and
        /// strategy_locker.
        /// </summary>
        private static ConcurrentDictionary<string, TorlafenScript> Indicators = new ConcurrentDictionary<string, TorlafenScript>();
        private static ConcurrentDictionary<string, TorlafenScript> Strategies = new ConcurrentDictionary<string, TorlafenScript>();

        /// <summary>
        /// Count of strategy file events since the last TryGetLoadedStrategiesWhenUpdate, only
        /// changed through Interlocked so watcher threads and the poller lose no increment. Three
        /// quick events give 3; the next poll reads 3, resets to 0 and rebuilds the list once.
        /// </summary>
        private static int _updateCount = 0;

        /// <summary>
        /// Generates a ChangedIndicator event
        /// </summary>
        public static event Action<TorlafenScript> IndicatorChanged;
        /// <summary>
        /// Generates a StrategyChanged event
        /// </summary>
        public static event Action<TorlafenScript> StrategyChanged;

        /// <summary>
        /// Raised at the end of a load pass that threw nothing, while that load's lock is still
        /// held, so a handler calling back into the same load on this thread re-enters the lock
        /// instead of waiting.
        /// </summary>
        public static event Action IndicatorsLoadedEvent;
        public static event Action StrategiesLoadedEvent;
        /// <summary>
        /// Carry the text to show and the script name. For compile failures the text has one
        /// "message в строке line" entry per compiler error; for other failures it is the exception
        /// text.
        /// </summary>
        public static event Action<string, string> IndicatorErrorCompilationEvent;
        public static event Action<string, string> StrategyErrorCompilationEvent;

        public static DateTime Standard2010 = new DateTime(2010, 1, 1);

        /// <summary>
        /// Held for a whole strategy or indicator reload. Being public, other code can take the
        /// same lock around work that must not meet a half-finished reload.
        /// </summary>
        public static object strategy_locker = new object();
        public static object indicators_locker = new object();

        /// <summary>
        /// Static ctor: Configures all paths, starts model and setups FileWatchers
        /// </summary>
        static ScriptLibrary()
        {            
            // Runs once, before first use of the class. An exception here, such as a missing
            // strategy folder, surfaces as a TypeInitializationException and leaves the class
            // unusable for the rest of the process.
            Initialize();
            // Subscribes after the watchers are armed; from then on both site pushes and file
            // events can trigger reloads.
            InitializeUpdater();
        }

        private static void InitializeUpdater()
        {
            // The handlers run on whatever thread the site manager raises these events on, and
            // serialize themselves on updateLocker.
            Core.SiteTorlafenScriptManager.Instance.FullSiteIndicatorReceived += new Action<SELRABEX.Common.DataStructures.TorlafenScriptEntity>(Instance_FullSiteIndicatorReceived);
            Core.SiteTorlafenScriptManager.Instance.FullSiteStrategyReceived += new Action<SELRABEX.Common.DataStructures.TorlafenScriptEntity>(Instance_FullSiteStrategyReceived);
        }

        /// <summary>
        /// пришел индикатор с сайта
        /// </summary>
        /// <param name="siteIndicator">индикатор с сайта</param>
        private static void Instance_FullSiteIndicatorReceived(SELRABEX.Common.DataStructures.TorlafenScriptEntity siteIndicator)
        {
            lock (updateLocker)
            {
                // Folders come from ApplicationPaths.Scripts plus fixed Indicators/Src and
                // Indicators/Bin parts, not from ScriptPaths as LoadIndicator uses.
                var indSrcDir = Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Scripts, "Indicators", "Src");
                var indBinDir = Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Scripts, "Indicators", "Bin");
                var indSrcFile = string.Format("{0}{1}", siteIndicator.ShortName, ScriptPaths.IndicatorSourceExtension);
                var indBinFile = string.Format("{0}{1}", siteIndicator.ShortName, ScriptPaths.IndicatorBinaryExtension);                

                var srcFileFull = Path.Combine(indSrcDir, indSrcFile);
                // Sibling of the real source with the source extension swapped for .tmp. The
                // source watcher filters on the source extension, so writing this file does not by
                // itself start a reload.
                var srcFileFullTmp = srcFileFull.Replace(ScriptPaths.IndicatorSourceExtension, ".tmp");
                var binFileFull = Path.Combine(indBinDir, indBinFile);                

                try
                {
                    // A name with separators or .. segments that resolves outside its folder makes
                    // CheckInsideFolder throw; the outer catch then reports it through
                    // IndicatorErrorCompilationEvent and the log, and nothing is written.
                    CheckInsideFolder(indSrcDir, srcFileFull);
                    CheckInsideFolder(indSrcDir, srcFileFullTmp);
                    CheckInsideFolder(indBinDir, binFileFull);

                    // SaveScript logs and swallows its own write errors, so a failed write is not
                    // reported at this point.
                    SaveScript(srcFileFullTmp, siteIndicator.Script);

                    // The script points at the temporary source, so the build compiles exactly
                    // what was pushed, while BinaryPath is the final binary name in the Bin
                    // folder.
                    var indScript = new TorlafenScriptIndicator()
                        {
                            Name = siteIndicator.ShortName,
                            SourcePath = srcFileFullTmp,
                            BinaryPath = binFileFull,
                            TemporaryPath = binFileFull.Replace(ScriptPaths.IndicatorBinaryExtension, ".tmp")
                        };

                    // читаем тело скрипта из файла
                    indScript.LoadSource(srcFileFullTmp);

                    List<CompilerError> error = new List<CompilerError>();

                    // BuildAndSave takes a success callback and an error callback. On success the
                    // temporary source replaces the real one; the existing file is deleted first
                    // because File.Move does not overwrite. On failure the errors are joined into
                    // one message and the real source is left as it was.
                    ScriptCompiler.BuildAndSave(indScript,
                                                (ind) =>
                                                    {
                                                        if (File.Exists(srcFileFull))
                                                        {
                                                            File.Delete(srcFileFull);
                                                        }
                                                        File.Move(srcFileFullTmp, srcFileFull);
                                                    },
                                                (compileErrors) =>
                                                    {
                                                        var compileMessage = new System.Text.StringBuilder();

                                                        if (compileErrors.Count > 0)
                                                        {
                                                            foreach (CompilerError compError in compileErrors)
                                                                compileMessage.AppendFormat("{0} в строке {1}\n", compError.ErrorText, compError.Line);
                                                        }

                                                        // With no subscriber the compile errors go nowhere;
                                                        // this handler logs nothing for a compile failure.
                                                        if (IndicatorErrorCompilationEvent != null)
                                                            IndicatorErrorCompilationEvent(compileMessage.ToString(), indScript.Name);
                                                    });

                    try
                    {

                        // After a successful build the temporary file has already been moved, and
                        // File.Delete on a missing file does nothing; after a failed build this
                        // removes it. Errors are ignored, so a locked leftover does not reach the
                        // outer catch.
                        File.Delete(srcFileFullTmp);
                    }
                    catch { }
                }
                catch (Exception ex)
                {
                    // Covers folder-check failures and exceptions from saving, loading or
                    // building; compile errors come through the error callback instead.
                    if (IndicatorErrorCompilationEvent != null)
                        IndicatorErrorCompilationEvent(ex.ToString(), siteIndicator.ShortName);
                    SELRABEX.Common.Helpers.LogFileManager.AddError("Save site indicator error " + ex.ToString(), null);
                }
            }
        }

        /// <summary>
        /// пришел МТС с сайта
        /// </summary>
        /// <param name="siteStrategy">МТС с сайта</param>
        private static void Instance_FullSiteStrategyReceived(SELRABEX.Common.DataStructures.TorlafenScriptEntity siteStrategy)
        {
            lock (updateLocker)
            {
                // Same flow as the indicator handler, but with the Strategies folders, the
                // strategy extensions and the entity's Name for the file names.
                var indSrcDir = Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Scripts, "Strategies", "Src");
                var indBinDir = Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.Scripts, "Strategies", "Bin");
                var indSrcFile = string.Format("{0}{1}", siteStrategy.Name, ScriptPaths.StrategySourceExtension);
                var indBinFile = string.Format("{0}{1}", siteStrategy.Name, ScriptPaths.StrategyBinaryExtension);

                var srcFileFull = Path.Combine(indSrcDir, indSrcFile);
                var srcFileFullTmp = srcFileFull.Replace(ScriptPaths.StrategySourceExtension, ".tmp");
                var binFileFull = Path.Combine(indBinDir, indBinFile);

                try
                {
                    CheckInsideFolder(indSrcDir, srcFileFull);
                    CheckInsideFolder(indSrcDir, srcFileFullTmp);
                    CheckInsideFolder(indBinDir, binFileFull);

                    SaveScript(srcFileFullTmp, siteStrategy.Script);

                    var stScript = new TorlafenScriptStrategy()
                    {
                        Name = siteStrategy.Name,
                        SourcePath = srcFileFullTmp,
                        BinaryPath = binFileFull,
                        TemporaryPath = binFileFull.Replace(ScriptPaths.StrategyBinaryExtension, ".tmp")
                    };

                    // читаем тело скрипта из файла
                    stScript.LoadSource(srcFileFullTmp);

                    List<CompilerError> error = new List<CompilerError>();

                    ScriptCompiler.BuildAndSave(stScript,
                        (ind) =>
                        {
                            if (File.Exists(srcFileFull))
                            {
                                File.Delete(srcFileFull);
                            }
                            File.Move(srcFileFullTmp, srcFileFull);
                        },
                        (compileErrors) =>
                        {
                            var compileMessage = new System.Text.StringBuilder();

                            if (compileErrors.Count > 0)
                            {
                                foreach (var compError in compileErrors)
                                    compileMessage.AppendFormat("{0} в строке {1}\n", compError.ErrorText, compError.Line);
                            }

                            if (StrategyErrorCompilationEvent != null)
                                StrategyErrorCompilationEvent(compileMessage.ToString(), stScript.Name);
                        });
                    try
                    {
                        // Drops any template MTSManager holds under this name, whether the build
                        // succeeded or failed. It shares one block, whose exceptions are ignored,
                        // with the temporary delete, so a throw here also skips that delete.
                        MTSManager.Instance.RemoveTemplateByName(siteStrategy.Name);
                        File.Delete(srcFileFullTmp);
                    }
                    catch
                    {                        
                    }
                }
                catch (Exception ex)
                {
                    // Covers folder checks and exceptions from saving, loading or building;
                    // compile errors arrive through the callback.
                    if (StrategyErrorCompilationEvent != null)
                        StrategyErrorCompilationEvent(ex.ToString(), siteStrategy.ShortName);
                    SELRABEX.Common.Helpers.LogFileManager.AddError("Save site strategy error " + ex.ToString(), null);
                }
            }
        }

        /// <summary>
        /// Проверяет, что путь находится внутри папки
        /// </summary>
        private static void CheckInsideFolder(string folder, string path)
        {
            // Both sides are made absolute so .. segments are resolved before the prefix test. The
            // trailing separator keeps a sibling sharing the prefix out: with folder /s/Src, the
            // path /s/SrcX/a fails against /s/Src/. Likewise /s/Src/../Bin/a resolves to /s/Bin/a
            // and throws.
            var root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            // Letter case is ignored, so a path that differs from the folder only in case still
            // passes.
            if (!Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Script path is outside of the scripts folder: " + path);
        }

        /// <summary>
        /// Starts model and setups FileWatchers
        /// </summary>
        private static bool Initialize()
        {                              
            // Setting FileSystemWatcher.Path throws if the folder does not exist. The strategy
            // folders must therefore already exist here, unlike the indicator folders created
            // below.
            // The watchers take the folders in the system's own separators: Mono's watcher given the
            // backslash form reports no change, so a library never learnt of a saved strategy.
            MtsSrcWatcher.Path = ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Strategy).Replace('\\', Path.DirectorySeparatorChar);
            // FileName covers creates, deletes and renames, LastWrite covers rewrites. Each
            // handler reloads the whole folder, not only the named file.
            MtsSrcWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            // The filter keeps the .tmp files written beside real sources and binaries out of the
            // events.
            MtsSrcWatcher.Filter = "*" + ScriptPaths.StrategySourceExtension;
            MtsSrcWatcher.Changed += MtsSrcWatcher_Changed;
            MtsSrcWatcher.Created += MtsSrcWatcher_Changed;
            MtsSrcWatcher.Deleted += MtsSrcWatcher_Changed;
            // Source renames are all forwarded, while the binary watcher's rename handler first
            // checks that the new name carries the binary extension.
            MtsSrcWatcher.Renamed += MtsSrcWatcher_Renamed;

            MtsBinWatcher.Path = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy).Replace('\\', Path.DirectorySeparatorChar);
            MtsBinWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            MtsBinWatcher.Filter = "*" + ScriptPaths.StrategyBinaryExtension;
            MtsBinWatcher.Changed += MtsBinWatcher_Changed;
            MtsBinWatcher.Created += MtsBinWatcher_Changed;
            MtsBinWatcher.Deleted += MtsBinWatcher_Changed;
            MtsBinWatcher.Renamed += MtsBinWatcher_Renamed;


            IndSrcWatcher.Path = ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Indicator).Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(IndSrcWatcher.Path))
                Directory.CreateDirectory(IndSrcWatcher.Path);
            IndSrcWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            IndSrcWatcher.Filter = "*" + ScriptPaths.IndicatorSourceExtension;
            IndSrcWatcher.Changed += IndSrcWatcher_Changed;
            IndSrcWatcher.Created += IndSrcWatcher_Changed;
            IndSrcWatcher.Deleted += IndSrcWatcher_Changed;
            IndSrcWatcher.Renamed += IndSrcWatcher_Renamed;

            IndBinWatcher.Path = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Indicator).Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(IndBinWatcher.Path))
                Directory.CreateDirectory(IndBinWatcher.Path);
            IndBinWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite;
            IndBinWatcher.Filter = "*" + ScriptPaths.IndicatorBinaryExtension;
            IndBinWatcher.Changed += IndBinWatcher_Changed;
            IndBinWatcher.Created += IndBinWatcher_Changed;
            IndBinWatcher.Deleted += IndBinWatcher_Changed;
            IndBinWatcher.Renamed += IndBinWatcher_Renamed;


            // Events are enabled only after every watcher has its path, filter and handlers, so no
            // event arrives on a half-configured watcher.
            MtsSrcWatcher.EnableRaisingEvents = true;
            MtsBinWatcher.EnableRaisingEvents = true;

            IndSrcWatcher.EnableRaisingEvents = true;
            IndBinWatcher.EnableRaisingEvents = true;

            // Always true; the static constructor does not use the value.
            return true;
        }

        /// <summary>
        /// Возвращает номер строки по позиции
        /// </summary>
        /// <param name="text">Текст</param>
        /// <param name="position">Позиция</param>
        protected static int GetLine(string text, int position)
        {
            // Counts the newlines before position, so the result is 1-based. For the text a,
            // newline, b, newline, c, position 4 (the c) passes two newlines and gives 3; position
            // 0 gives 1. position must not exceed text.Length, or the indexer throws.
            var lineBreaks = 0;
            for (var i = 0; i < position; i++)
            {
                if (text[i] == '\n')
                {
                    lineBreaks++;
                }
            }
            return lineBreaks + 1;
        }

        /// <summary>
        /// Возвращает имя класса в строке
        /// </summary>
        /// <param name="src">Текст</param>
        /// <returns>Имя класса в тексте</returns>
        protected static string ExtractClassName(string src)
        {
            var className = string.Empty;
            // Finds the first whole word ScriptedIndicator; with none, the result stays the empty
            // string.
            var regexCls = new System.Text.RegularExpressions.Regex("\\bScriptedIndicator\\b");
            var mathCls = regexCls.Match(src);
            if (mathCls.Groups.Count > 0 && mathCls.Groups[0].Success)
            {
                // RightToLeft with the match index as start scans backwards for the nearest whole
                // word class before it.
                var regBackClass = new System.Text.RegularExpressions.Regex(@"\bclass\b", System.Text.RegularExpressions.RegexOptions.RightToLeft);
                var matchBackClass = regBackClass.Match(src, mathCls.Groups[0].Index);

                if (matchBackClass.Groups.Count > 0 && matchBackClass.Groups[0].Success)
                {
                    var startPos = matchBackClass.Groups[0].Index;
                    // Starts just after class and takes as many characters as lie between the two
                    // matches, so it runs a few characters past the start of ScriptedIndicator.
                    // For class Foo : ScriptedIndicator, class is at 0 and ScriptedIndicator at
                    // 12, giving Substring(5, 12) = " Foo : Scrip", and the trimmed text before
                    // the first colon is Foo.
                    var fullString = src.Substring(startPos + "class".Length, mathCls.Groups[0].Index - matchBackClass.Groups[0].Index);
                    var parts = fullString.Split(':');
                    className = parts[0].Trim();
                }
            }

            return className;
        }

        #endregion

        #region ReadLibrary

        /// <summary>
        /// Возвращает список индикаторов
        /// </summary>
        /// <returns>Список индикаторов</returns>
        public static ReadOnlyCollection<TorlafenScript> GetIndicatorsList()
        {
            // ToList makes a snapshot, so later reloads do not change the returned collection,
            // though the script objects in it are the cached ones.
            return Indicators.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// Возвращает список МТС
        /// </summary>
        /// <returns>Список МТС</returns>
        public static ReadOnlyCollection<TorlafenScript> GetStrategiesList()
        {
            return Strategies.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// Возвращает значения контрольной суммы для индикатора или стратегии
        /// </summary>
        /// <param name="file">имя индикатора или МТС</param>
        /// <returns>контрольная сумма</returns>
        public static byte[] GetFileCheckSumm(string file, bool copy, out string text, IDataHashing dataHashing)
        {
            // Reads through LoadScript, so a missing or unreadable file hashes the empty string
            // instead of failing; the hashed text is returned in text.
            text = LoadScript(file);
            return dataHashing.ComputeHash(text);
        }

        /// <summary>
        /// Возвращает код скрипта для индикатора или МТС
        /// </summary>
        /// <param name="file">имя индикатора или МТС</param>
        /// <returns>код скрипта</returns>
        public static string LoadScript(string file)
        {
            // Returns "" for a missing file and for any read error, which is logged. LoadIndicator
            // and LoadStrategy treat that empty source as unwritten and give it DateTime.MinValue.
            var text = "";
            try
            {
                if (File.Exists(file))
                {
                    // FileShare.Read lets other readers open the file meanwhile, but a writer
                    // holding it open makes this open fail, which ends as the empty result.
                    using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (var reader = new StreamReader(fs, System.Text.Encoding.UTF8))
                        {
                            text = reader.ReadToEnd();
                            reader.Close();
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("LoadScript", ex);
            }
            return text;
        }

        /// <summary>
        /// сохранение скрипта
        /// </summary>
        /// <param name="confirm">спрашивать о подтверждении сохранения</param>
        public static void TrySaveScript(bool confirm)
        {
            // Holds indicators_locker while the editor saves, so a LoadAllIndicators started by a
            // watcher on another thread waits until the save is done; on this thread the lock is
            // re-entrant. The catch swallows exceptions from the save, so Exit is reached.
            System.Threading.Monitor.Enter(indicators_locker);
                try
                {
                    ChartManager.Instance.ScriptEditor.TrySaveScript(confirm);
                }
                catch (Exception ex)
                {
                    SELRABEX.Common.Helpers.LogFileManager.AddError("TrySaveScript", ex);
                }
            System.Threading.Monitor.Exit(indicators_locker);
        }

        public static void SaveScript(TorlafenScript script)
        {
            // Writes the script's Source to its own SourcePath.
            SaveScript(script.SourcePath, script.Source);
        }

        public static void SaveScript(string path, string script)
        {
            try
            {
                // The old file is deleted first. Any error, including a missing folder, is logged
                // and swallowed, so callers cannot tell that a write failed.
                if (File.Exists(path))
                    File.Delete(path);

                // Encoding.UTF8 writes a byte order mark, which the UTF-8 reader in LoadScript
                // skips.
                using (var sw = new StreamWriter(path, false, System.Text.Encoding.UTF8))
                {
                    sw.Write(script);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("SaveScript", ex);

            }
        }

        /// <summary>
        /// Saves the given script to source files
        /// </summary>
        /// <param name="category">script category</param>
        /// <param name="name">script name</param>
        /// <param name="script">script text</param>
        public static bool SaveScript(ScriptedCodeType category, string name, string script, MTSItem item)
        {
            // Folder string, name and extension are joined by plain concatenation, the same way
            // LoadIndicator and LoadStrategy build the path they later read.
            string path = ScriptPaths.Instance.GetSourcePath(category) + name + ScriptPaths.Instance.GetSourceExtention(category);                       
            SaveScript(path, script);
            // With the binary gone, the next load sees the pair without a binary, and the binary
            // watcher reacts to the delete with a full reload.
            RemoveBin(category, name);
            // Always true; write errors are only logged inside SaveScript.
            return true;
        }

        public static void RemoveBin(ScriptedCodeType category, string name)
        {
            // удаляем бинарный файл
            string binFile = Path.Combine(ScriptPaths.Instance.GetBinaryPath(category), name + ScriptPaths.Instance.GetBinaryExtention(category));
            // A missing binary is not an error; a delete that fails throws out of this method,
            // unlike RemoveScript, which logs.
            if (File.Exists(binFile))
                File.Delete(binFile);
        }

        #endregion

        #region Indicators

        

        /// <summary>
        /// Загружает все индикаторы
        /// </summary>
        public static int LoadAllIndicators()
        {
            // Held for the whole pass, so watcher events arriving together run their reloads one
            // after another. The catch swallows every exception, so the Exit after it is reached.
            System.Threading.Monitor.Enter(indicators_locker);
            try
            {
                string[] srcFiles = Directory.GetFiles(ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Indicator), "*" + ScriptPaths.IndicatorSourceExtension);
                string[] binFiles = Directory.GetFiles(ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Indicator), "*" + ScriptPaths.IndicatorBinaryExtension);

                // Left outer join of sources to binaries by file name without extension. Each
                // source yields one pair, with a null binary when none matches; binaries without a
                // source are ignored. Sources A and B with binaries A and C give (A, A) and (B,
                // null).
                var graph = srcFiles.GroupJoin(binFiles, s => Path.GetFileNameWithoutExtension(s), b => Path.GetFileNameWithoutExtension(b), (s, comm) => new { s, comm })
                                    .SelectMany(a => a.comm.DefaultIfEmpty(), (a, x) => new SourceBinaryPair(a.s, x)).ToList();
                
                // Cache keys that match no source are removed, so deleting a source file drops its
                // indicator. With cached A and D and the pairs above, D is removed.
                var removeKeys = Indicators.Keys.GroupJoin(graph, s => s, p => Path.GetFileNameWithoutExtension(p.Source), (s, gr) => new { s, gr }).SelectMany(a => a.gr.DefaultIfEmpty(), (a, x) => new { a, x })
                                                                 .Where(a => a.x == null).Select(a => a.a.s).ToList();
                TorlafenScript ind = null;
                foreach (var key in removeKeys) Indicators.TryRemove(key, out ind);

                // уберем из общей картины все где исходник старше бинарника
                Dictionary<SourceBinaryPair, int > reloadList = new Dictionary<SourceBinaryPair, int>();

                // Every pair starts with a failure count of 0.
                foreach (var pair in graph) reloadList.Add(pair, 0);
                // Repeats until every pair has left reloadList. A pair leaves when its cached
                // entry has the same source and binary times, when it loads with no error, or when
                // it has failed. A failure counts once it has happened twice, or at once for
                // VersionNotFoundException. Its binary is then deleted, so a later load does not
                // meet the same broken assembly again. A pair that cannot be loaded at all (null)
                // leaves at once and keeps its binary.
                while (reloadList.Count > 0)
                {
                    foreach(var pair in graph)
                    {
                        var filename = Path.GetFileNameWithoutExtension(pair.Source);
                        TorlafenScript old;
                        // Equal source and binary times mean the cached entry already reflects
                        // these files. After a successful load, this check is also what skips the
                        // pair on later outer passes.
                        if (Indicators.TryGetValue(filename, out old) && old.SourceChanged == pair.SourceChanged && old.AssemblyChanged == pair.BinaryChanged)
                        {// индикатор обновлять не надо
                            reloadList.Remove(pair);
                            continue;
                        }
                        Exception exc;
                        // build is false, so the indicator is only loaded from its existing binary
                        // here and never compiled.
                        var loadind = LoadIndicator(filename, false, out exc);

                        // LoadIndicator returns null only when setting up the object itself
                        // failed; an error loading the assembly comes back in exc with a non-null
                        // script.
                        if (loadind != null)
                        {
                            if (exc != null)
                            {
                                // First ordinary failure: the count becomes 1 and the pair waits
                                // for the next outer pass. A second failure makes it 2, which
                                // passes the check below.
                                reloadList[pair]++;

                                // System.Data.VersionNotFoundException
                                if (exc is System.Data.VersionNotFoundException || reloadList[pair] > 1)
                                {
                                    reloadList.Remove(pair);
                                    if (File.Exists(pair.Binary))
                                        File.Delete(pair.Binary);
                                }
                            }
                            else
                            {
                                // Stores the fresh script and raises IndicatorChanged when an
                                // older entry had a different assembly time.
                                UpdateIndicator(loadind);
                                reloadList.Remove(pair);
                            }
                        }
                        else
                        {
                            reloadList.Remove(pair);
                        }
                    }
                }
                
                // Raised inside the lock after the cache has settled, also when nothing changed.
                IndicatorsLoadedEvent?.Invoke();
            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("LoadAllIndicators", ex);
            }
            System.Threading.Monitor.Exit(indicators_locker);
            // Read after the lock is released, so a concurrent reload may already have changed it.
            return Indicators.Count;
        }


        public static TorlafenScript LoadIndicator(string name, bool build, out Exception error)
        {
            error = null;
            TorlafenScriptIndicator torlafen;
            try
            {
                // Folder, name and extension are concatenated. TemporaryPath sits in the binary
                // folder with a .tmp extension, which the binary watcher's filter skips.
                torlafen = new TorlafenScriptIndicator()
                {
                    Name = name,
                    SourcePath = ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Indicator) + name + ScriptPaths.IndicatorSourceExtension,
                    BinaryPath = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Indicator) + name + ScriptPaths.IndicatorBinaryExtension,
                    TemporaryPath = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Indicator) + name + ".tmp",
                };

                // читаем тело скрипта из файла
                torlafen.Source = LoadScript(torlafen.SourcePath);

                // запомним время модификации
                if (!torlafen.Source.Equals(String.Empty))
                    torlafen.SourceChanged = File.GetLastWriteTime(torlafen.SourcePath);
                else
                    torlafen.SourceChanged = DateTime.MinValue;

                // поищем наш ассембли              
                LoadAssembly(torlafen, out error);             

                // Only callers that pass build get a compiled script; an exception from Build
                // makes the method return null.
                if (build)
                    torlafen.Build();

            }
            catch (Exception ex)
            {
                // Any exception from path building, reading or Build yields null and a log entry,
                // with error left as LoadAssembly set it.
                torlafen = null;
                SELRABEX.Common.Helpers.LogFileManager.AddError("LoadIndicator", ex);
            }
            return torlafen;
        }

        private static TorlafenScript UpdateIndicator(TorlafenScript script)
        {
            TorlafenScript old;
            // IndicatorChanged fires only when an existing entry is replaced by one with a
            // different assembly time; a first-time name or an unchanged binary raises nothing.
            bool raiseEvent = Indicators.TryGetValue(script.Name, out old) &&
                (old.AssemblyChanged != script.AssemblyChanged);
            // Always stores the new object, whether or not an entry existed.
            Indicators.AddOrUpdate(script.Name, script, (key, oldValue) => script);
            if (raiseEvent && IndicatorChanged != null) IndicatorChanged(script);
            return script;
        }

        /// <summary>
        /// Renames script
        /// </summary>
        /// <param name="Selected">Script to be renamed</param>
        /// <param name="name">New name</param>
        public static TorlafenScript RenameScript(TorlafenScript Selected, string name)
        {
            var oldName = Selected.Name;
            // Nothing happens when the name is unchanged or already used by another indicator;
            // Selected is returned either way.
            if (oldName != name && !Indicators.ContainsKey(name))
            {
                // The old file paths are taken before Rename so the old files can still be found
                // afterwards.
                var srcIndFile = Selected.SourcePath;
                var binIndFile = Selected.BinaryPath;
                Selected.Rename(name);
                // The new key is added before the old one is removed, so a reader always finds the
                // script under one of the two names.
                UpdateIndicator(Selected);
                TorlafenScript old;
                Indicators.TryRemove(oldName, out old);

                // Only the old-name files are deleted; this method writes no file under the new
                // name itself.
                if (File.Exists(srcIndFile))
                    File.Delete(srcIndFile);

                if (File.Exists(binIndFile))
                    File.Delete(binIndFile);
            }
            return Selected;
        }

        /// <summary>
        /// Добавление нового индикатора
        /// </summary>
        public static TorlafenScript AddScript(ScriptedCodeType codeType, string name, string src, Assembly assembly)
        {
            // Duplicates are checked against Indicators even for a strategy, and a duplicate name
            // returns null without building.
            if (Indicators.ContainsKey(name)) return null;

            TorlafenScript script;
            if (codeType == ScriptedCodeType.Indicator)
                script = new TorlafenScriptIndicator(name, src, assembly);
            else
                script = new TorlafenScriptStrategy(name, src, assembly);

            // Build runs before storing; if it throws, the exception reaches the caller and
            // nothing is cached.
            script.Build();
            // Both kinds are stored in Indicators through UpdateIndicator, and the stored object
            // is returned.
            return UpdateIndicator(script);
        }


        /// <summary>
        /// Loads assembly to given script class
        /// </summary>
        /// <param name="script">script to load assembly to</param>
        public static void LoadAssembly(TorlafenScript script, out Exception error)
        {
            // error is cleared first; a null script throws instead of being reported through
            // error.
            error = null;
            if (script == null)
                throw new ArgumentNullException();

            // Reset before any check, so a missing binary or a failed load leaves the script with
            // no assembly and AssemblyChanged at MinValue, the value the loaders compare with file
            // times.
            script.Assembly = null;
            script.AssemblyChanged = DateTime.MinValue;

            try
            {
                if (!File.Exists(script.BinaryPath)) return;

                Assembly assembly;

                // FileShare.ReadWrite lets the file open even while another writer holds it.
                // Loading from the bytes in memory keeps the binary file itself unlocked, so it
                // can later be deleted or rewritten.
                using (FileStream stream = new FileStream(script.BinaryPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        // The length is cast to int and the whole file is read in one call.
                        var rawAssembly = reader.ReadBytes((int)stream.Length);
                        assembly = Assembly.Load(rawAssembly);
                        reader.Close();
                    }
                    stream.Close();
                }

                if (assembly == null) return;

                // Creating an instance with mock sound and message managers checks that the
                // assembly holds a usable script type; if this throws, Assembly stays null and the
                // exception is returned through error.
                ScriptCompiler.CreateInstance(script, assembly, new MockSoundManager(), new MockMessagesManager());

                //script type is correct - assign it
                script.Assembly = assembly;
                // The stored time is the binary's last write time, read after the load.
                script.AssemblyChanged = File.GetLastWriteTime(script.BinaryPath);
                
            }
            catch (Exception ex)
            {
                error = ex;
                SELRABEX.Common.Helpers.LogFileManager.AddError("LoadAssembly", ex);
            }
        }

        #endregion

        #region Strategy

        private static void UpdateStrategy(TorlafenScript script)
        {
            TorlafenScript old;
            // Same rule as UpdateIndicator: StrategyChanged fires only when an existing entry is
            // replaced by one with a different assembly time.
            bool raiseEvent = Strategies.TryGetValue(script.Name, out old) &&
                (old.AssemblyChanged != script.AssemblyChanged);

            Strategies.AddOrUpdate(script.Name, script, (key, oldValue) => script);
            if (raiseEvent && StrategyChanged != null) StrategyChanged(script);
        }

        public static MTSWorker CreateMTS(MTSWorker template)
        {           
            MTSWorker workerObject = null;

            // Sets the signal saver type on the passed template itself, so the caller's object is
            // changed even when no worker is created.
            template.SignalSaverType = MTS.MtsObjectsFactory.Instance.DefaultSignalSaverType;

            // Создаем инстанс объекта воркера - в зависимости от его типа
            switch (template.WorkingMode)
            {
                case WorkingModes.Adviser:                    
                        workerObject = new MTS.MTSWorkerAdviser(MTS.WorkerHelper.WorkerConstructorParams.Empty, template);
                    break;


                case WorkingModes.Real:
                    workerObject = new MTS.MTSWorkerReal(MTS.WorkerHelper.WorkerConstructorParams.Empty, null, template);
                    break;
            }

            // setup position access to strategy
            if (workerObject != null && workerObject.TradingSecurity != null && workerObject.IdSubAccount != 0)
            {
                var posDataAccess = MtsObjectsFactory.Instance.GetPositionDataAccess(workerObject.TradingSecurity.IdFI, workerObject.IdSubAccount);
                workerObject.Strategy.Setup(posDataAccess);
            }


            return workerObject;
        }

        public static string GenerateMTS(out string name)
        {
            // Picks the first free MyMTS name from the files on disk, for example MyMTS1 when only
            // MyMTS exists, and writes it into the template's StrategyName.
            name = GetIndexForName(ScriptedCodeType.Strategy, "MyMTS");
            var tex = new System.Text.StringBuilder();
            tex.AppendLine("/**");
            tex.AppendLine("Описание: МТС");
            tex.AppendLine("**/");
            tex.AppendLine("function Initialize()");
            tex.AppendLine("{");
            tex.AppendFormat("\tStrategyName = \"{0}\";\n", name);
            tex.AppendLine("\tAddInput(\"Input1\", Inputs.Candle, 1);");
            tex.AppendLine("\tAddParameter(\"P1\", 0, 1);");
            tex.AppendLine("\tLongLimit = 1;");
            tex.AppendLine("\tShortLimit = -1;");
            tex.AppendLine("}");
            tex.AppendLine("function OnUpdate()");
            tex.AppendLine("{");
            tex.AppendLine("}");
            return tex.ToString();
        }

        private static void MtsBinWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // The counter is raised before the reload, so TryGetLoadedStrategiesWhenUpdate learns
            // of the change; the reload itself runs synchronously on the watcher thread and waits
            // for strategy_locker.
            System.Threading.Interlocked.Increment(ref _updateCount);
            // true marks the cached item list for rebuild on its next read.
            LoadAllStrategies(true);
        }

        private static void MtsBinWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Only renames whose new name contains the binary extension, such as a .tmp moved into
            // place, reload; the handler does not read the synthetic event's arguments.
            if (e.Name.Contains(ScriptPaths.StrategyBinaryExtension))
            {
                MtsBinWatcher_Changed(sender, new FileSystemEventArgs(WatcherChangeTypes.Created, MtsBinWatcher.Path, e.Name));
            }

        }

        private static void MtsSrcWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            System.Threading.Interlocked.Increment(ref _updateCount);
            LoadAllStrategies(true);
        }

        private static void MtsSrcWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Every source rename reloads, whatever the new name.
            MtsSrcWatcher_Changed(sender, new FileSystemEventArgs(WatcherChangeTypes.Created, MtsSrcWatcher.Path, e.Name));
        }

        private static void IndBinWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            LoadAllIndicators();
        }

        private static void IndBinWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Same extension check as the strategy binary rename.
            if (e.Name.Contains(ScriptPaths.IndicatorBinaryExtension))
            {
                IndBinWatcher_Changed(sender, new FileSystemEventArgs(WatcherChangeTypes.Created, IndBinWatcher.Path, e.Name));
            }

        }

        private static void IndSrcWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            if (e.Name.Contains(ScriptPaths.IndicatorSourceExtension))
            {
                // A source rename is passed to the binary handler, which only calls
                // LoadAllIndicators, so the binary watcher path in the synthetic event is not
                // used.
                IndBinWatcher_Changed(sender, new FileSystemEventArgs(WatcherChangeTypes.Created, IndBinWatcher.Path, e.Name));
            }
        }

        private static void IndSrcWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Indicator events leave _updateCount alone, so TryGetLoadedStrategiesWhenUpdate does
            // not see them.
            LoadAllIndicators();
        }

        #endregion
        #region reflector

        /// <summary>
        /// Возвращает тип скрипта
        /// </summary>
        /// <param name="script">скрипт</param>
        /// <returns>тип скрипта</returns>
        public static Type GetTypeOfScript(TorlafenScript script)
        {
            // получим его тип
            string userTypeQualifiedName = script.CodeType == ScriptedCodeType.Indicator
                                               ? ScriptCompiler.GetUserIndicatorQualifiedName(script.Name)
                                               : ScriptCompiler.GetUserStrategyQualifiedName(script.Name);

            // Needs script.Assembly to be loaded. Assembly.GetType returns null when the qualified
            // name the compiler derives from the script name is not in the assembly.
            return script.Assembly.GetType(userTypeQualifiedName);
        }

        public static string GetIndexForName(ScriptedCodeType category, string baseName)
        {
            // Starts below 0 so that, with no matching file, the increment gives 0 and the bare
            // base name is returned.
            int maxIndex = -1;
            // The pattern also matches names that continue with letters, such as MyMTSX; the
            // base-name comparison below filters those out.
            string searchPattern = string.Format("{0}*{1}", baseName, ScriptPaths.Instance.GetSourceExtention(category));
            string directoryPath = ScriptPaths.Instance.GetSourcePath(category);
            var scriptsWithPrefix = Directory.Exists(directoryPath)
                ? Directory.EnumerateFiles(directoryPath, searchPattern).ToList()
                : Enumerable.Empty<string>();
            foreach (var script in scriptsWithPrefix)
            {
                string testClassName = Path.GetFileNameWithoutExtension(script);
                // Takes the trailing run of digits: MyMTS12 gives 12, MyMTS gives the empty
                // string.
                string nameIndex = new string(testClassName.Reverse().TakeWhile(x => Char.IsDigit(x)).Reverse().ToArray());
                string nameWithoutIndex = testClassName.Substring(0, testClassName.Length - nameIndex.Length);
                if (baseName == nameWithoutIndex)
                {
                    // A bare base name counts as index 0. With MyMTS and MyMTS2 present, the
                    // maximum is 2 and the result is MyMTS3; with only MyMTS it is MyMTS1.
                    maxIndex = int.TryParse(nameIndex, out var curIndex) ? Math.Max(maxIndex, curIndex) : Math.Max(maxIndex, 0);
                }
            }
            ++maxIndex;
            return maxIndex > 0 ? baseName + maxIndex.ToString() : baseName;
        }

        /// <summary>
        /// Генерирует тело скрипта для индикатора
        /// </summary>
        /// <param name="name">имя индикатора</param>
        /// <returns>тело скрипта</returns>
        public static string NewScript(out string name)
        {
            // Names start from A: with no A file the name is A, otherwise the next index past the
            // highest found, such as A1 or A2.
            name = GetIndexForName(ScriptedCodeType.Indicator, "A");

            // удалим если есть индикатор с  таким именем
            TorlafenScript old;

            // The name is chosen from files only; any cached indicator under it is removed so the
            // new script does not meet an older entry.
            Indicators.TryRemove(name, out old);

            var tex = new System.Text.StringBuilder();
            tex.AppendLine("function Initialize()");
            tex.AppendLine("{");
            tex.AppendLine("// Область определения параметров индикатора");
            tex.AppendLine("\n// Обязательные параметры:");
            tex.AppendLine(string.Format("\tIndicatorName = \"{0}\";\t// Задайте название индикатора и сохраните с данным именем", name));
            tex.AppendLine("\tPriceStudy = false;\t// Рисовать в области цены (true – да, false – нет)");
            tex.AppendLine("\tAddInput(\"Input\", Inputs.Price);\t// Input - входной ряд (Inputs.Price) или свечи (Inputs.Candle)");
            tex.AppendLine(" AddSeries(\"A\", DrawAs.Line, Color.Red);\t// Задаем вид линии индикатора A");
            tex.AppendLine("\n// Дополнительные параметры:");
            tex.AppendLine(" AddParameter(\"Period\", 20);\t// Задаем имя изменяемого параметра и его значение");
            tex.AppendLine(" AddVariable(\"Z\", 0);\t// Задаем имя глобальной переменной и её значение");
            tex.AppendLine("}");
            tex.AppendLine("\nfunction Evaluate()");
            tex.AppendLine("{");
            tex.AppendLine("// Область расчета значения индикатора\n");
            tex.AppendLine(" A = 0.0;\t// Присваиваем значение = 0.0");
            tex.AppendLine("}");
            return tex.ToString();
        }

        

        #endregion

        #region MTS

        /// <summary>
        /// Загружает и компилирует все МТС
        /// </summary>
        public static void LoadAllStrategies(bool update = false)
        {
            // Same per-kind lock as the indicator pass, released in the finally below.
            System.Threading.Monitor.Enter(strategy_locker);
            try
            {
                string[] srcFiles = Directory.GetFiles(ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Strategy), "*" + ScriptPaths.StrategySourceExtension);
                string[] binFiles = Directory.GetFiles(ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy), "*" + ScriptPaths.StrategyBinaryExtension);
                
                // Same outer join as for indicators, but not materialized: it is enumerated twice,
                // once for removals and once for loading, building fresh pairs each time.
                var graph = srcFiles.GroupJoin(binFiles, s => Path.GetFileNameWithoutExtension(s), b => Path.GetFileNameWithoutExtension(b), (s, comm) => new { s, comm })
                                    .SelectMany(a => a.comm.DefaultIfEmpty(), (a, x) => new SourceBinaryPair(a.s, x));
                                    
                var removeKeys = Strategies.Keys.GroupJoin(graph, s => s, p => Path.GetFileNameWithoutExtension(p.Source), (s, gr)=>new { s, gr }).SelectMany(a=>a.gr.DefaultIfEmpty(), (a, x)=> new { a, x })
                                                                 .Where(a => a.x == null).Select(a => a.a.s).ToList();

                TorlafenScript ind = null;
                // Strategies whose source file is gone leave the cache.
                foreach (var key in removeKeys) Strategies.TryRemove(key, out ind);                

                foreach (var pair in graph)
                {
                    // попробуем обновить все стартегии и сбросить все состояния
                    string name = Path.GetFileNameWithoutExtension(pair.Source);
                    TorlafenScript torlafen;
                    // There is no retry here: each changed pair is loaded once, and a null result
                    // leaves any old entry in place.
                    if (Strategies.TryGetValue(name, out torlafen) && torlafen.SourceChanged == pair.SourceChanged && torlafen.AssemblyChanged == pair.BinaryChanged) continue;

                    torlafen = LoadStrategy(name);
                    if (torlafen != null)
                        UpdateStrategy(torlafen);
                }

                // Raised while strategy_locker is held.
                if (StrategiesLoadedEvent != null)
                    StrategiesLoadedEvent();

            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("LoadAllStrategies", ex);
            }
            finally
            {
                System.Threading.Monitor.Exit(strategy_locker);
            }
            // Set after the lock is released; a plain load without update leaves the cached item
            // list as it was.
            if (update)
                StrategiesUpdated = true;
                        
        }

        /// <summary>
        /// загружает стретегию
        /// </summary>
        /// <param name="name">имя стратегии</param>
        /// <returns>стратегия или Null - если не загружено</returns>
        private static TorlafenScript LoadStrategy(string name)
        {
            TorlafenScriptStrategy torlafen;
            try
            {
                torlafen = new TorlafenScriptStrategy()
                {
                    Name = name,
                    SourcePath = ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Strategy) + name + ScriptPaths.StrategySourceExtension,
                    BinaryPath = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy) + name + ScriptPaths.StrategyBinaryExtension,
                    TemporaryPath = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy) + name + ".tmp",
                };

                // читаем тело скрипта из файла
                torlafen.Source = LoadScript(torlafen.SourcePath);

                // запомним время модификации
                torlafen.SourceChanged = !string.IsNullOrEmpty(torlafen.Source) ? File.GetLastWriteTime(torlafen.SourcePath) : DateTime.MinValue;

                // поищем наш ассембли
                Exception error;
                LoadAssembly(torlafen, out error);
                // An assembly that fails to load has its binary deleted at once, so the next pass
                // sees no binary instead of the broken one.
                if (error != null && File.Exists(torlafen.BinaryPath)) File.Delete(torlafen.BinaryPath); 
                
                // Build runs for every loaded strategy, with or without a usable binary; if it
                // throws, null is returned and the cache keeps its old entry.
                torlafen.Build();

                               
            }
            catch (Exception ex)
            {
                torlafen = null;
                SELRABEX.Common.Helpers.LogFileManager.AddError("LoadStrategy", ex);
            }
            return torlafen;
        }

        /// <summary>
        /// Gets strategies' statuses       
        /// </summary>
        /// <returns>list of strategies with status data</returns>
        public static List<TA.Script.MTSItem> GetLoadedStrategies(bool force = false)
        {
            // force reloads all strategies from disk first and marks the list for rebuild.
            return GetStrategyItems(force);
        }

        public static bool TryGetLoadedStrategiesWhenUpdate(out IEnumerable<MTSItem> changes)
        {
            // Exchange reads and clears the counter in one step; zero means no strategy file event
            // since the last call, and nothing more is done.
            if (Interlocked.Exchange(ref _updateCount, 0) == 0)
            {
                changes = null;
                return false;
            }
            // Taken so the list is not rebuilt while a reload is changing Strategies.
            Monitor.Enter(strategy_locker);
            try
            {
                var result = GetStrategyItems(false);
                changes = result;
                // changes is the whole current list, not only what changed; false also results
                // when no strategy is loaded.
                return result.Count > 0;
            }
            finally
            {
                Monitor.Exit(strategy_locker);
            }
        }

        /// <summary>
        /// Проверяет имя на попадание в список загруженных стратегий
        /// </summary>
        public static MTSItem GetLoadedStrategy(string name)
        {
            // the list as the last load left it (it is built on the first read after a load)
            return GetStrategyItems(false).FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Cached items, rebuilt from Strategies only when StrategiesUpdated is set; callers
        /// receive this same list object.
        /// </summary>
        private static List<MTSItem> ListOfStrategies = new List<MTSItem>();
        /// <summary>
        /// Starts true so the first read builds the list.
        /// </summary>
        private static bool StrategiesUpdated = true;
        public static List<MTSItem> GetStrategyItems(bool force)
        {
            if (force)
                LoadAllStrategies(true);

            if (StrategiesUpdated)
            {
                // Each rebuild makes new MTSItem objects for every cached strategy rather than
                // reusing earlier items.
                ListOfStrategies = Strategies.Select(s => new MTSItem(s.Value, 
                    ChartManager.Instance.GetValueEditor, 
                    ChartManager.Instance.GetValueEditorValue, 
                    ScriptsManager.Instance)).ToList();
                StrategiesUpdated = false;
            }
            return ListOfStrategies;
        }

        #endregion

        /// <summary>
        /// Removes script
        /// </summary>
        /// <param name="name">Name of script</param>
        public static void RemoveScript(ScriptedCodeType category, string name, bool onlyBinary = false)
        {
            try
            {
                // Builds the same paths as LoadIndicator and LoadStrategy. The binary goes first;
                // with onlyBinary set the source stays, and the next load sees the pair without a
                // binary. Errors are logged, not thrown.
                string binFile = ScriptPaths.Instance.GetBinaryPath(category) + name + ScriptPaths.Instance.GetBinaryExtention(category);
                if (File.Exists(binFile))
                    File.Delete(binFile);

                if (!onlyBinary)
                {
                    string srcIndFile = ScriptPaths.Instance.GetSourcePath(category) + name + ScriptPaths.Instance.GetSourceExtention(category);
                    if (File.Exists(srcIndFile))
                        File.Delete(srcIndFile);
                }

            }
            catch (Exception ex)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("RemoveScript", ex);
            }
        }

        public static TA.Script.MTSItem GenerateFromString(string script, List<CompilerError> errors, bool asIs)
        {
            // BuildInitializer supplies the strategy name from the script text; a null result
            // returns null, with errors as the compiler left them.
            var tempCode = ScriptCompiler.BuildInitializer(ScriptedCodeType.Strategy, script, errors);
            if (tempCode == null) return null;

            // Nothing is written to disk here; the paths only name where this strategy's files
            // would live.
            var torlafen = new TorlafenScriptStrategy()
            {
                Name = tempCode.Name,
                Source = script,
                SourcePath = ScriptPaths.Instance.GetSourcePath(ScriptedCodeType.Strategy) + tempCode.Name + ScriptPaths.StrategySourceExtension,
                BinaryPath = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy) + tempCode.Name + ScriptPaths.StrategyBinaryExtension,
                TemporaryPath = ScriptPaths.Instance.GetBinaryPath(ScriptedCodeType.Strategy) + tempCode.Name + ".tmp",
            };

            var item = new TA.Script.MTSItem(torlafen.Name, script, torlafen, ScriptCategory.Strategy, ChartManager.Instance.GetValueEditor, ChartManager.Instance.GetValueEditorValue, ScriptsManager.Instance);

            // The item goes through RefreshMTS before it is returned; the library caches are not
            // touched.
            ScriptCompiler.RefreshMTS(item);

            return item;
        }

        /// <summary>
        /// Исключает все недесские строки из исходника
        /// </summary>
        public static string CutOffAllTheGarbage(string source, string[] methods)
        {
            int startId = 0, endId = 0;
            // result starts as the full source and each kept block is cut out of it, so what
            // remains at the end is code outside the header and the methods.
            string temp, result = string.Copy(source);
            string comment = TA.Script.ScriptAnalyzer.ExtractBlock(source, "/**", "**/");
            string keptSource = "";
            if (comment != "")
            {
                keptSource = String.Concat(keptSource, "/**", comment, "**/\n\n");
                // Trailing newlines are trimmed before Replace so the match does not depend on the
                // blank lines that follow the header in the source.
                result = result.Replace(keptSource.TrimEnd(new[] { '\r', '\n' }), string.Empty);
            }

            foreach (string method in methods)
            {
                temp = TA.Script.ScriptAnalyzer.ExtractMethod(source, method, out startId, out endId);
                // A missing method makes the kept text the whole source and stops the loop, so
                // later methods are not extracted; result keeps whatever had not yet been cut.
                if (temp == "")
                {
                    // функция не написана
                    keptSource = source;
                    break;
                }
                // Methods are kept in the order given in methods, each followed by a blank line,
                // not in their order in the source.
                keptSource = String.Concat(keptSource, temp, "\n\n");
                result = result.Replace(temp.TrimEnd(new[] { '\r', '\n' }), string.Empty);
            }

            var resultSource = new System.Text.StringBuilder(keptSource);
            // Only leftovers with more than whitespace are appended.
            if (result.Trim(new[] {'\n', '\r', ' ', '\t'}).Length > 0)
            {
                const string outsideMethodsHeader = "\n//----------- Код, оказавшийся вне методов -----------//";
                // A header left by an earlier run is removed from the leftovers so it is not
                // repeated.
                if (result.Contains(outsideMethodsHeader))
                {
                    result = result.Replace(outsideMethodsHeader, string.Empty);
                }
                resultSource.AppendLine(outsideMethodsHeader);
                using (var str = new StringReader(result.Trim(new[] { '\n', '\r', ' ', '\t' })))
                {
                    string line = null;
                    while ((line = str.ReadLine()) != null)
                    {
                        var pass = line.TrimStart(new char[]{'\n','\r'});
                        if (pass.Length > 0)
                        {
                            // Each non-empty leftover line is commented out: x = 1; becomes //x =
                            // 1;, while a line already starting with // is kept as it is.
                            resultSource.AppendFormat("{0}{1}\n", line.StartsWith("//")? "" : "//", pass);
                        }
                    }
                }
            }
            return resultSource.ToString();
        }

        public static string ChangeIndicatorName(string src, string newName)
        {
            // (.*) is greedy within one line, so it runs to the last "; on that line. In the
            // NewScript template, IndicatorName = "A"; followed by a tab and a comment becomes
            // IndicatorName = "B"; with the leading tab and the trailing comment kept. Every
            // matching line is replaced.
            var refex = new System.Text.RegularExpressions.Regex("IndicatorName[ \t]*=[ \t]*\"(.*)\";");
            return refex.Replace(src, "IndicatorName = \"" + newName + "\";");
        }

        public static bool CreateIndicator(ciScriptIndicator subject, string name, PointTypes type)
        {
            // The lookup writes straight into subject.Script, so a failed lookup leaves it null;
            // an indicator whose assembly did not load is refused.
            if (!Indicators.TryGetValue(name, out subject.Script) || subject.Script.Assembly == null)
                return false;

            // Unlike the check in LoadAssembly, this instance gets the real sound and message
            // managers; a null from CreateInstance returns false with Script already set.
            subject.Indicator = (ScriptedIndicator)ScriptCompiler.CreateInstance(subject.Script, null, SoundManager.Instance, LazyMessagesManager.Instance);

            if (subject.Indicator == null)
                return false;

            subject.NameOfIndicator = name;

            // BestSellBid and DealVolume inputs pick the matching stream; any other input type
            // follows the point type, Volume giving DealVolume and anything else Close.
            switch (subject.Indicator.Input.Type)
            {
                case SELRABEX.Common.DataStructures.DataPointsEnum.BestSellBid:
                    subject.Stream = SELRABEX.Common.DataStructures.OhlcStreams.BestSellBid;
                    break;
                case SELRABEX.Common.DataStructures.DataPointsEnum.DealVolume:
                    subject.Stream = SELRABEX.Common.DataStructures.OhlcStreams.DealVolume;
                    break;
                default:
                    subject.Stream = type == PointTypes.Volume
                        ? SELRABEX.Common.DataStructures.OhlcStreams.DealVolume
                        : SELRABEX.Common.DataStructures.OhlcStreams.Close;
                    break;
            }

            // Registered under the indicator name.
            subject.Functions.Add(name, new IndFromScript(subject.Indicator));
            // PriceStudy true draws on the parent price axis.
            subject.IsOnParentAxis = subject.Indicator.PriceStudy;
            subject.ZeroBased = subject.Indicator.ZeroBased;
            return true;
        }

        public static TorlafenScript TryAddScript(string name, string filename)
        {
            TorlafenScript script;
            // An already cached indicator is returned as it is, without reading filename.
            // Otherwise the file is read, giving an empty string if missing, and added as a built
            // indicator without an assembly.
            if (!Indicators.TryGetValue(name, out script))
            {
                string src = LoadScript(filename);
                script = AddScript(ScriptedCodeType.Indicator, name, src, null);
            }
            return script;
        }

        public static TorlafenScript GetIndicatorByName(string indName)
        {
            TorlafenScript selectedScript;
            // Matches ignoring case by upper-casing both sides; if keys differ only in case,
            // whichever the dictionary enumerates first is chosen. The key is then looked up
            // again, so a removal in between gives null.
            var selectedName = Indicators.Keys.FirstOrDefault(k => k.ToUpper() == indName.ToUpper());
            if (selectedName != null && Indicators.TryGetValue(selectedName, out selectedScript))
                return selectedScript;
            return null;
        }

        public static TorlafenScript GetLastIndicator()
        {
            // Newest by SourceChanged; loaded indicators with an empty source have MinValue and
            // sort first. An empty cache gives null.
            return Indicators.Select(z => z.Value).OrderBy(z => z.SourceChanged).LastOrDefault();
        }
    }
}
