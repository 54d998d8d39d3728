/*
 * Queues log events and writes them to rolling files, one LogFileWriter per event name. Add
 * filters events by LoggingLevel, drops them once the queue holds 100,000, and starts a background
 * task the first time a queue is created. That task drains the queue, groups events by name and
 * writes each group through WriteFromLogQueue_Flush. Writing pauses while the last measured free
 * disk space is below the configured minimum; CheckForDiscSpace is what refreshes that
 * measurement. Stop cancels the background tasks, which close every writer as they exit, and
 * FolderPath, SizeLimit and IsHeaderNeeded are copied to existing writers and handed to new ones.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SELRABEX.Common.Helpers.Interfaces;

#endregion

namespace SELRABEX.Common.Helpers {
    public sealed class LogFileManager : ILogFileManager, BaseEventManager {
        #region Constructors

        public LogFileManager() {
            // Without a LogPath setting, logs go to a Logs folder beside the executing assembly.
            // The trailing backslash matters because LogFileWriter joins the folder and the file
            // name with no separator.
            _folderPath = System.Configuration.ConfigurationManager.AppSettings["LogPath"] ??
                          Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Logs\";
            // The level is parsed case-insensitively. If parsing fails, _loggingLevel keeps the
            // enum's default value.
            Enum.TryParse(System.Configuration.ConfigurationManager.AppSettings["LoggingLevel"] ?? "All", true,
                          out _loggingLevel);
            // The minimum is compared with DriveInfo.TotalFreeSpace, so it is in bytes. A missing
            // or unparsable setting falls back to 1,000,000,000.
            if (!long.TryParse(System.Configuration.ConfigurationManager.AppSettings["LogDiscSpaceLeftMinimum"],
                               out _minimunFreeDiscSpaceLeft)) {
                _minimunFreeDiscSpaceLeft = 1000000000;
            }
            // Starting the measured free space at the minimum makes the below-minimum test false,
            // so writing is allowed until CheckForDiscSpace stores a real value.
            _currentFreeDiscSpaceLeft = _minimunFreeDiscSpaceLeft;
            // New writers take LogFileWriter.MaxFileSize as their size limit until SizeLimit is
            // set.
            _sizeLimit = LogFileWriter.MaxFileSize;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Event queues keyed by stream name, compared case-insensitively. Each queue gets its own
        /// worker task, started in Add.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentQueue<BaseEvent>> _events =
            new ConcurrentDictionary<string, ConcurrentQueue<BaseEvent>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// One writer per event name, created on demand by LogWriter. Keys are compared
        /// case-sensitively, so "Error" and "error" get separate writers and files.
        /// </summary>
        private readonly ConcurrentDictionary<string, LogFileWriter> _logWriters =
            new ConcurrentDictionary<string, LogFileWriter>();

        private readonly long _minimunFreeDiscSpaceLeft;
        private string _folderPath;
        private bool _isHeaderNeeded;
        private EventsLoggingLevels _loggingLevel;
        private uint _sizeLimit;
        public static bool MemorySavingsIsNotImportant = false;
        /// <summary>
        /// The shared instance is built when the type is first used, so its constructor reads the
        /// configuration at that point.
        /// </summary>
        public static ILogFileManager Instance = new LogFileManager();

        /// <summary>
        /// Optional callback that receives the low-disk notice and the disk-space thread's errors.
        /// Each call site checks it for null first.
        /// </summary>
        public Func<BaseEvent, EventDestination, bool> EventHandler;
        private long _currentFreeDiscSpaceLeft;
        /// <summary>
        /// MinValue lets the first low-space alert be raised at once.
        /// </summary>
        private DateTime _lastLowDiscSpaceAlert = DateTime.MinValue;
        private DateTime _lastOverHeadQueueAlert = DateTime.MinValue;
        /// <summary>
        /// Holds one CancellationTokenSource per worker task started by Add, so that Stop can
        /// cancel them all.
        /// </summary>
        private readonly ConcurrentQueue<CancellationTokenSource> _stopQueue = new ConcurrentQueue<CancellationTokenSource>();


        #endregion

        public EventsLoggingLevels LoggingLevel {
            get { return _loggingLevel; }
            set { _loggingLevel = value; }
        }

        /// <summary>
        /// Each existing writer's FolderPath setter closes its current file, so its next write
        /// opens a file in the new folder.
        /// </summary>
        public string FolderPath {
            get { return _folderPath; }
            set {
                _folderPath = value;
                foreach (var writer in _logWriters) {
                    writer.Value.FolderPath = value;
                }
            }
        }

        public bool IsHeaderNeeded {
            get { return _isHeaderNeeded; }
            set {
                _isHeaderNeeded = value;
                foreach (var writer in _logWriters) {
                    writer.Value.IsHeaderNeeded = value;
                }
            }
        }

        public uint SizeLimit {
            get { return _sizeLimit; }
            set {
                _sizeLimit = value;
                foreach (var writer in _logWriters) {
                    writer.Value.SizeLimit = value;
                }
            }
        }

        #region Implementation of IEventManager

        /// <summary>
        /// The factory initializes each new writer with the current FolderPath, SizeLimit and
        /// IsHeaderNeeded, and the event name becomes the file name.
        /// </summary>
        public LogFileWriter LogWriter(string name) {
            return _logWriters.GetOrAdd(name, o => {
                                                  var res = new LogFileWriter();
                                                  res.Initialize(o, FolderPath, SizeLimit, IsHeaderNeeded);
                                                  return res;
                                              });
        }

        public bool Add(BaseEvent baseEvent) {
            // Under ErrorsOnly, only events whose Name is exactly "error" (case-sensitive) are
            // kept. False is returned for filtered or dropped events.
            if (LoggingLevel == EventsLoggingLevels.Nothing ||
                (LoggingLevel == EventsLoggingLevels.ErrorsOnly && baseEvent.Name != "error"))
                return false;
            try {
                // The stream name is always empty, so every event shares one queue and one worker
                // task. Events are still split into files by name when written.
                string streamName = string.Empty;
                // Если указанной очереди нет, создаем и загружаем задачу обработки
                var queue = _events.GetOrAdd(streamName,
                                             key => {
                                                        var res = new ConcurrentQueue<BaseEvent>();
                                                        // CancellationTokenSource - выдается по одной на каждую очередь, через нее задача обработки останавливается
                                                        var tokenSource = new CancellationTokenSource();
                                                        // Поставим задачу в очередь
                                                        Task.Factory.StartNew(
                                                            () => WriteFromLogQueue_ToRunInSeparatedThread(tokenSource.Token, res),
                                                            tokenSource.Token);
                                                        _stopQueue.Enqueue(tokenSource);
                                                        return res;
                                                    });
                // At 100,000 queued events the new event is dropped. At most once every 5 seconds,
                // an alert naming the event, the queue length and the oldest queued event's time
                // is written straight to the ErrorQueue file on the caller's thread, bypassing the
                // queue.
                if (queue.Count >= 100000) {
                    // начинаем проверять сколько в ней элементов, если очень много добавляем в лог предупреждение
                    if ((DateTime.Now - _lastOverHeadQueueAlert).TotalSeconds > 5) {
                        // Предупреждаем, не чаще одного раза в 5 секунд
                        _lastOverHeadQueueAlert = DateTime.Now;
                        // формируем сообщение и сразу пишем его в отдельный файл
                        var logWriter = LogWriter("ErrorQueue");
                        var oldestEvent = queue.FirstOrDefault();
                        var alert = BaseEvent.New("info",
                                                  "Количество сообщений в очереди {0} привысило лимит {1}({2:yyyy.MM.dd HH:mm:ss.fff}).",
                                                  args: new object[] {
                                                                         baseEvent.Name, queue.Count,
                                                                         oldestEvent != null ? oldestEvent.Moment : DateTime.MinValue
                                                                     });
                        logWriter.Write(logWriter.EventToStringDelegate(alert));
                    }
                    return false;
                    }
                // Если все нормально - просто добавдляем событие в очередь
                queue.Enqueue(baseEvent);
            } catch (Exception e) {
                // Failures in Add are appended to log.log in the log folder and swallowed, and Add
                // still returns true.
                try {
                    File.AppendAllText(Path.Combine(_folderPath, @"log.log"), e.Message);
                    File.AppendAllText(Path.Combine(_folderPath, @"log.log"), e.StackTrace);
                } catch {
                }
            }
            return true;
        }

        public void CutStream(string streamName) {
            var writer = LogWriter(streamName);
            if (writer != null)
                writer.CutStream();
        }

        public void CutAllStreams() {
            foreach (var log in _logWriters) {
                log.Value.CutStream();
            }
        }

        /// <summary>
        /// Cancelling only requests a stop: each worker finishes its current pass, sees the token
        /// at the top of its loop and then closes all writers. Because the sources are dequeued,
        /// each one is cancelled once even if Stop runs again.
        /// </summary>
        public void Stop() {
            try {
                CancellationTokenSource cancellationTokenSource;
                while (_stopQueue.TryDequeue(out cancellationTokenSource)) {
                    // Отправляем команду на остановку задач обработки очередей
                    cancellationTokenSource.Cancel();
                }
            } catch (Exception ex) {
                try {
                    File.AppendAllText(Path.Combine(_folderPath, @"log.log"), ex.Message);
                    File.AppendAllText(Path.Combine(_folderPath, @"log.log"), ex.StackTrace);
                } catch {
                }
            }
        }

        /// <summary>
        /// Records an exception with a timestamp in log.log, but only if the log folder exists. Any
        /// failure while doing so is ignored, so error reporting itself cannot throw.
        /// </summary>
        private void SafeSaveException(Exception exception) {
            try {
                if (!Directory.Exists(_folderPath)) return;
                var fileName = Path.Combine(_folderPath, "log.log");
                File.AppendAllText(fileName, string.Format("\r\n{0:HH:mm:ss.ffff}", DateTime.Now));
                File.AppendAllText(fileName, exception.ToString());
            } catch {
            }
        }

        /// <summary>
        /// Drains every queue on the caller's thread and flushes each event separately; unlike the
        /// worker, it appends no exception text. Because sb is cleared before each event, text held
        /// back by a low-disk flush is discarded.
        /// </summary>
        public void WriteAllStream() {
            try {
                var sb = new StringBuilder();
                foreach (var queue in _events) {
                    BaseEvent baseEvent;
                    while (queue.Value.TryDequeue(out baseEvent)) {
                        var logWriter = LogWriter(baseEvent.Name);
                        sb.Clear();
                        sb.AppendFormat("\r\n{0:yyyy.MM.dd HH:mm:ss.fff}\t", baseEvent.Moment);
                        if (baseEvent.Args != null && baseEvent.Args.Length != 0)
                            sb.AppendFormat(baseEvent.Text, baseEvent.Args);
                        else
                            sb.Append(baseEvent.Text);
                        WriteFromLogQueue_Flush(logWriter, sb);
                    }
                }
            } catch (Exception ex) {
                SafeSaveException(ex);
            }
        }

        /// <summary>Пишет из очереди в файлы. Только из одного треда.</summary>
        /// <remarks>Требуется отдельный таск на каждый файл так как иначе случайная запись может создать два файла с одинаковым именем.</remarks>
        public void WriteFromLogQueue_ToRunInSeparatedThread(CancellationToken cancellationToken, ConcurrentQueue<BaseEvent> concurrentQueue) {
            // The builder is reused across passes and cleared before each group.
            var sb = new StringBuilder();
            while (!cancellationToken.IsCancellationRequested) {
                LogFileWriter logWriter = null;
                try {
                    // Если нет событий нет смысла прдолжать
                    if (concurrentQueue.IsEmpty || _currentFreeDiscSpaceLeft < _minimunFreeDiscSpaceLeft) {
                        Thread.Sleep(1);
                        continue;
                    }

                    // Обработаем то что есть, запишем сразу после пачке (или просто при окончании цикла - не важно)


                    // На данный момент такое решение - переписывать события в отдельную очередь, так как TryPeek либо TryDequeue возможно брать за раз только одно событие (не блокируя все для других потоков читателей), а так очередь освобождается

                    // Чтобы не мучиться, сделаем простую группировку, словарь
                    var writes = new Dictionary<string, List<BaseEvent>>();
                    BaseEvent baseEvent;

                    // Переносим в послдеовательной структуру. Это по сути удаляет его из очереди.
                    while (concurrentQueue.TryDequeue(out baseEvent)) {
                        // Достаем список событий для этого файла
                        List<BaseEvent> events;
                        // Grouping by name lets each file's events be written in one batch through
                        // a single writer. Within a name, events keep their queue order.
                        if (!writes.TryGetValue(baseEvent.Name, out events)) {
                            events = new List<BaseEvent>();
                            writes.Add(baseEvent.Name, events);
                        }

                        events.Add(baseEvent);
                    }

                    // Записываем события по файлам
                    foreach (var write in writes) {
                        // очищаем перед записью в файл
                        sb.Clear();
                        // Найдем через словарь
                        logWriter = LogWriter(write.Key);
                        var key = write.Key;
                        foreach (var logEvent in write.Value.Where(o => o.Name == key)) {
                            // Пишего единичное лог событие
                            sb.AppendFormat("\r\n{0:yyyy.MM.dd HH:mm:ss.fff}\t", logEvent.Moment);
                            if (logEvent.Args != null && logEvent.Args.Length != 0)
                                sb.AppendFormat(logEvent.Text, logEvent.Args);
                            else
                                sb.Append(logEvent.Text);
                            // Each exception in the InnerException chain is appended in turn after
                            // the message.
                            if (logEvent.Exception != null)
                                for (var exception = logEvent.Exception;
                                     exception != null;
                                     exception = exception.InnerException) {
                                    sb.AppendFormat(" {0}", exception);
                                }
                            // Free is called only after all of the event's fields have been copied
                            // into sb, so nothing reads them afterwards.
                            logEvent.Free();
                            // Flushing once the builder passes 65,536 characters keeps its size
                            // bounded while still batching writes.
                            if (sb.Length > 65536) // Пишем по мере наполнения, что б не переполнялся Stringbuilder
                                WriteFromLogQueue_Flush(logWriter, sb);
                        }
                        // Выгружаем остаток
                        WriteFromLogQueue_Flush(logWriter, sb);
                    }
                } catch (Exception exception) {
                    // Если все так плохо что исключения проскакивают - оставим его в сборщике следа
                    SafeSaveException(exception);
                    // Closing the writer that was in use makes its next write reopen its file.
                    try {
                        if (logWriter != null)
                            logWriter.CloseAndRefresh();
                    } catch (Exception e) {
                        SafeSaveException(e);
                    }

                    // The short sleep keeps a repeating failure from spinning the loop.
                    Thread.Sleep(5);
                }
            }
            // Закрываем всех писателей лога
            foreach (var logWriter in _logWriters) {
                logWriter.Value.CloseAndRefresh();
            }
        }


        public void WriteFromLogQueue_Flush(LogFileWriter logWriter, StringBuilder str) {
            // Text is written only when the last measured free space is at or above the minimum.
            // Otherwise str is left as it is and nothing from it is written.
            if (_currentFreeDiscSpaceLeft >= _minimunFreeDiscSpaceLeft) {
                // Если закончилась ошибка записи на диск - сделаем предупреждение
                if (logWriter.IsDiskSpaceError) {
                    logWriter.IsDiskSpaceError = false;
                    var notice = BaseEvent.New("info",
                                               "На диске освободилось место для записи логов!!! CurrentFreeDiscSpaceLeft={0}",
                                               null, _currentFreeDiscSpaceLeft);
                    logWriter.Write(logWriter.EventToStringDelegate(notice));
                }
                // Если есть место на диске, пишем
                logWriter.Write(str.ToString());
                str.Clear();
            } else {
                // обработаем ошибку записи на диск
                if ((DateTime.Now - _lastLowDiscSpaceAlert).TotalMilliseconds > 5000) {
                    _lastLowDiscSpaceAlert = DateTime.Now;
                    // уведомим один раз, что на диске не достаточно места
                    var notice = BaseEvent.New("Error",
                                               "На диске закончилось место для записи логов!!! CurrentFreeDiscSpaceLeft={0}",
                                               null, _currentFreeDiscSpaceLeft);
                    foreach (var writer in _logWriters.Where(o => !o.Value.IsDiskSpaceError)) {
                        writer.Value.IsDiskSpaceError = true;
                        writer.Value.Write(writer.Value.EventToStringDelegate(notice));
                        writer.Value.CloseAndRefresh();
                    }

                    if (EventHandler != null)
                        EventHandler(
                            notice
                            , EventDestination.Console | EventDestination.Log);
                }
            }
        }

        #region Static Helpers

        /// <summary>
        /// The file name becomes the event name, which selects the writer and the file. format and
        /// args are applied only when the event is written.
        /// </summary>
        public static bool AddInfoFormat(string fileName, string format, params object[] args) {
            return Instance.Add(BaseEvent.New(fileName, format, args: args));
        }

        /// <summary>
        /// Informational message
        /// </summary>
        public static bool AddInfo(string eventText, string fileName = "info") {
            return Instance.Add(BaseEvent.New(fileName, eventText));
        }

        /// <summary>
        /// Trace message (the connection layer's send/receive trail)
        /// </summary>
        public static bool AddTrace(string eventText, string fileName = "trace") {
            return Instance.Add(BaseEvent.New(fileName, eventText));
        }

        public static bool AddError(string eventText) {
            return Instance.Add(BaseEvent.New("error", eventText));
        }

        /// <summary>
        /// Under ErrorsOnly, this event is kept only while fileName stays "error".
        /// </summary>
        public static bool AddError(string eventText, Exception innerException, string fileName = "error") {
            return Instance.Add(BaseEvent.New(fileName, eventText, innerException));
        }

        public static bool AddError(string fileName, Exception innerException, string eventText, params object[] args) {
            return Instance.Add(BaseEvent.New(fileName, eventText, innerException, args));
        }

        #endregion

        #endregion

        /// <summary>
        /// Once a drive is found the method loops forever, so it needs a thread of its own. A drive
        /// matches if its name starts with the letter as given, or with that letter after the
        /// drive's own letter is lower-cased; for example, 'c' matches "C:\". If no drive matches,
        /// an error goes to EventHandler and the method returns without ever updating the
        /// free-space value.
        /// </summary>
        private void CheckForDiscSpace(char driveLetter) {
            var freeSpaces = DriveInfo.GetDrives();
            var freeSpace =
                freeSpaces.FirstOrDefault(
                                          drive =>
                                          driveLetter.Equals(drive.Name[0]) ||
                                          driveLetter.Equals(char.ToLower(drive.Name[0], CultureInfo.CurrentCulture)));
            if (freeSpace == null) {
                if (EventHandler != null)
                    EventHandler(BaseEvent.New("error", "Failure in the thread is determined by the remaining free disk space. ",
                       new Exception("Main driver is wrong.")),
                       EventDestination.Queue);
                return;
            }
            Thread.CurrentThread.Name = "CheckForDiscSpace";
            while (true)
                try {
                    // Every 10 seconds, the drive's free space is stored for the write path to
                    // compare with the minimum. A failure is reported through EventHandler and the
                    // loop keeps going.
                    Thread.Sleep(10000);
                    _currentFreeDiscSpaceLeft = freeSpace.TotalFreeSpace;
                } catch (Exception exception) {
                    if (EventHandler != null)
                        EventHandler(BaseEvent.New("error", "Failure in the thread is determined by the remaining free disk space. ",
                           exception),
                           EventDestination.Queue);
                }
        }
    }
}
