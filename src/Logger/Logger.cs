/*
 * Routes incoming events to named Log instances, keeping one dictionary per level and creating
 * each Log on first use. LoggingLevel decides which events are kept: errors always, info at Info
 * or Trace, and trace only at Trace. Setting FolderPath sets the base folder shared by all Log
 * instances and starts archive maintenance that repeats every fifteen minutes. The flush and stop
 * methods block until every log has written its queue.
 */
using SELRABEX.Common.Helpers;
using SELRABEX.Common.Helpers.Interfaces;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Logger
{
    public class Logger : ILogFileManager, BaseEventManager
    {
        #region Public
        private readonly ShrinkLogConfig _Config = new ShrinkLogConfig();
        private readonly ConcurrentDictionary<string, Log> _InfoLogs = new ConcurrentDictionary<string, Log>();

        private readonly ConcurrentDictionary<string, Log> _ErrorLogs = new ConcurrentDictionary<string, Log>();

        private readonly ConcurrentDictionary<string, Log> _TraceLogs = new ConcurrentDictionary<string, Log>();

        public string FolderPath
        {
            get { return Log.BasePath; }
            set
            {
                Log.BasePath = value;
                this.ManageLogSize();
            }
        }

        public EventsLoggingLevels LoggingLevel { get; set; }

        public uint SizeLimit
        {
            get => (uint)(this._Config.MaximumLogSizeMB * 1024 * 1024);
            // The getter scales megabytes up to bytes. The setter divides by 1048576 with integer
            // division, so 5000000 stores 4 MB and reads back as 4194304.
            set => this._Config.MaximumLogSizeMB = (int)value / (1024 * 1024);
        }

        public bool IsHeaderNeeded { get; set; }

        /// <summary>
        /// Returns false when the event's level is filtered out. If two threads add the same name,
        /// TryAdd fails for one, which then uses the stored Log, so each name maps to one instance.
        /// </summary>
        public bool Add(BaseEvent baseEvent)
        {
            var dict = this.FindLogs(baseEvent.LoggingLevel);
            if (dict == null)
            {
                return false;
            }
            if (!dict.TryGetValue(baseEvent.Name, out Log log))
            {
                if (!dict.TryAdd(baseEvent.Name, log = this.CreateLog(baseEvent.Name)))
                {
                    log = dict[baseEvent.Name];
                }
            }

            if (baseEvent.Exception != null)
            {
                // With an exception, the formatted text becomes the prefix written before the
                // exception.
                var text = baseEvent.Args?.Length > 0 ? string.Format(baseEvent.Text, baseEvent.Args) : baseEvent.Text;
                log.Write(baseEvent.Exception, text);
            }
            else if (baseEvent.Args?.Length > 0)
            {
                log.Write(baseEvent.Text, baseEvent.Args);
            }
            else
            {
                // Without arguments, Log uses the text verbatim, so braces need no escaping.
                log.Write(baseEvent.Text);
            }

            return true;
        }

        public void CutAllStreams()
        {
            // Blocks until the queued entries of every log are written.
            Task.WaitAll(this.AllLogs.Select(l => l.Flush()).ToArray());
        }

        public void WriteAllStream()
        {
            Task.WaitAll(this.AllLogs.Select(l => l.Flush()).ToArray());
        }

        /// <summary>
        /// Flushes first, then clears the maps; a later Add creates fresh Log instances.
        /// </summary>
        public void Stop()
        {
            this.WriteAllStream();
            this._InfoLogs.Clear();
            this._ErrorLogs.Clear();
            this._TraceLogs.Clear();
        }

        #endregion

        #region Private

        /// <summary>
        /// Union compares by reference, so each Log appears once.
        /// </summary>
        private IEnumerable<Log> AllLogs => this._InfoLogs.Values.Union(this._ErrorLogs.Values).Union(this._TraceLogs.Values);

        private ConcurrentDictionary<string, Log> FindLogs(EventsLoggingLevels level)
        {
            return level switch
            {
                EventsLoggingLevels.Error => this._ErrorLogs,
                EventsLoggingLevels.Info => this.LoggingLevel == EventsLoggingLevels.Info || this.LoggingLevel == EventsLoggingLevels.Trace ? this._InfoLogs : null,
                EventsLoggingLevels.Trace => this.LoggingLevel switch
                {
                    EventsLoggingLevels.Trace => this._TraceLogs,
                    _ => null
                },
                _ => null
            };
        }
        /// <summary>
        /// Each log rolls to a new file on a new day or once it holds more than 100000 entries; no
        /// byte limit is set.
        /// </summary>
        private Log CreateLog(string name)
        {
            return new Log(name)
            {
                ExtractExceptions = true,
                ShowMilliseconds = true,
                MaxEntries = 100000,
            };
        }

        private void ManageLogSize()
        {
            // Errors during shrinking or reporting are swallowed so that the schedule below still
            // runs.
            try
            {
                ShrinkLog.ShrinkResult shr = ShrinkLog.Shrink(Log.ArchivePath, this._Config);
                this.Add(BaseEvent.New("shrinklog", $"Выполнено обслуживание журналов. " +
                    $"Сжато файлов: {shr.FilesZipped}, " +
                    $"Удалено сжатых: {shr.ZippedDeleted}, " +
                    $"Размер архива: {shr.LogSizeMB:F1} Мб"));
            }
            catch (Exception exc)
            {
            }

            // Each run schedules the next, so maintenance repeats every 15 minutes, and every
            // FolderPath assignment starts another such chain.
            Task.Delay(TimeSpan.FromMinutes(15)).ContinueWith(_ =>
            {
                this.ManageLogSize();
            });
        }
        #endregion
    }
}
