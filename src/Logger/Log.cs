/*
 * Writes timestamped lines for one named log to a numbered file per day in an archive folder, and
 * batches the writes in the background. Each Write builds a line, adds it to the entry and byte
 * counts, and offers it to a non-greedy BatchBlock. A batch is released one second later, on
 * Flush, or at 1024 entries. DoFlush then appends the batch to the current file, completes each
 * writer's task and may repoint a Name.log link at that file. Before each entry, Archive checks
 * for a new day and for the entry and byte limits, and when one is crossed it moves to the next
 * numbered file. With ExtractExceptions, full exception text goes to a sibling Log named Name_exc.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;


namespace Logger
{
    internal class Log
    {
        #region Public

        /// <summary>
        /// The folder is fixed here, so later changes to BasePath do not move an existing log.
        /// Measure runs before the first Archive check so the day and byte count come from the file
        /// FilePath names when it exists. Wait blocks only when Archive actually started a
        /// roll-over.
        /// </summary>
        public Log(string name)
        {
            this.Name = name;
            this._path = Log.BasePath ?? Path.Combine(Environment.CurrentDirectory, "Log");
            this._day = this.Now.Date;

            // Every batch released by _Entries goes to DoFlush. An ActionBlock runs one batch at a
            // time by default, so appends do not overlap.
            var logFlushAction = new ActionBlock<Entry[]>(DoFlush);
            this._Entries.LinkTo(logFlushAction);

            this.Measure();
            this.Archive(this.Now)?.Wait();
        }

        public static string BasePath { get; set; }

        /// <summary>
        /// Built from BasePath alone, without the current-directory fallback that the constructor
        /// uses for _path.
        /// </summary>
        public static string ArchivePath => Path.Combine(BasePath, "archive");

        public bool DumpExceptionsToOutput { get; set; }

        /// <summary>
        /// This setter and those of MaxEntries, MaxBytes and UseUtc copy the new value to the
        /// exception log if it already exists. If it is created later, it takes the values current
        /// at that moment.
        /// </summary>
        public bool ShowMilliseconds
        {
            get => this._showMilliseconds;
            set
            {
                this._showMilliseconds = value;
                if (this._logExc != null)
                {
                    this._logExc.ShowMilliseconds = value;
                }
            }
        }

        public long? MaxEntries
        {
            get => this._maxEntries;
            set
            {
                this._maxEntries = value;
                if (this._logExc != null)
                {
                    this._logExc.MaxEntries = value;
                }
            }
        }

        public long? MaxBytes
        {
            get => this._maxBytes;
            set
            {
                this._maxBytes = value;
                if (this._logExc != null)
                {
                    this._logExc.MaxBytes = value;
                }
            }
        }

        public bool UseUtc
        {
            get => this._useUtc;
            set
            {
                // On a change, the roll-over check runs with the old clock before the flag flips.
                // Then _day is read again from the new clock, so later Archive checks compare
                // dates taken from one clock.
                if (this._useUtc != value)
                {
                    if (this._logExc != null)
                    {
                        this._logExc.UseUtc = value;
                    }

                    this.Archive(this.Now);
                    this._useUtc = value;
                    this._day = this.Now.Date;
                }
            }
        }

        public bool DumpToOutput { get; set; }

        public bool ExtractExceptions { get; set; }

        public string Name { get; }

        /// <summary>
        /// Computed on first use as the first free numbered archive file for _day. Setting
        /// _dropActive makes the next DoFlush point the active link at it. Archive replaces the
        /// cached value on each roll-over.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (this._filePath != null)
                {
                    return this._filePath;
                }

                this._filePath = string.Format(this.MakeArchivePathFormat(out var startFrom), startFrom);
                Interlocked.Exchange(ref this._dropActive, 1);
                return this._filePath;
            }
        }

        public event Action<string> OnLog;

        public event Action<Exception> OnException;

        /// <summary>
        /// The returned task completes once DoFlush has handled the batch holding this entry, even
        /// if the append failed. It faults only when building the line throws. During a roll-over
        /// the line is built afterwards, but its timestamp is taken before.
        /// </summary>
        public Task Write(string format, params object[] prm)
        {
            var timestamp = this.Now;
            var evt = new TaskCompletionSource<object>();
            this.ArchiveAndLog(timestamp, () =>
            {
                try
                {
                    var text = this.MakeEntry(timestamp, format, prm);
                    // The SendAsync task is not awaited; completion reaches the caller through
                    // evt.
                    this._Entries.SendAsync(new Entry { Text = text, Event = evt });
                    this.TriggerBatch(false);
                    this.OnLog?.Invoke(text);
                }
                catch (Exception exc)
                {
                    evt.SetException(exc);
                }
            });
            return evt.Task;
        }

        /// <summary>
        /// prefix is placed between the [EXC] tag and the exception text. A null exc writes a line
        /// holding only the time and prefix, and raises no OnException.
        /// </summary>
        public Task Write(Exception exc, string prefix = null)
        {
            var timestamp = this.Now;
            var evt = new TaskCompletionSource<object>();
            this.ArchiveAndLog(timestamp, () =>
            {
                try
                {
                    var text = this.MakeEntry(timestamp, null, null, exc, prefix);
                    this._Entries.SendAsync(new Entry { Text = text, Event = evt });
                    this.TriggerBatch(false);
                    if (exc != null)
                    {
                        this.OnException?.Invoke(exc);
                    }
                }
                catch (Exception cexc)
                {
                    evt.SetException(cexc);
                }
            });
            return evt.Task;
        }

        /// <summary>
        /// Releases whatever is queued right away instead of waiting for the one-second timer.
        /// </summary>
        public async Task Flush()
        {
            await this.TriggerBatch(true).ConfigureAwait(false);
        }

        #endregion

        #region Private

        /// <summary>
        /// Shared by every Log instance and incremented before use, so the first id written is 2.
        /// </summary>
        private static long _ExcID = 1;

        /// <summary>
        /// Entries stay postponed until 1024 are offered or TriggerBatch is called, and then move
        /// to DoFlush as one array.
        /// </summary>
        private readonly BatchBlock<Entry> _Entries = new BatchBlock<Entry>(1024, new GroupingDataflowBlockOptions { Greedy = false });

        /// <summary>
        /// Allows only one delayed trigger to be pending at a time.
        /// </summary>
        private readonly SemaphoreSlim _semTrigger = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Held by the Archive task doing a roll-over; other callers wait on it and then skip their
        /// own roll-over.
        /// </summary>
        private readonly SemaphoreSlim _semArchive = new SemaphoreSlim(1, 1);

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool CreateHardLink(string newFileName, string existingFileName, IntPtr securityAttributes);

        /// <summary>
        /// Активный файл, текущие события
        /// </summary>
        private string ActiveFilePath => Path.Combine(this._path, $"{this.Name}.log");

        /// <summary>
        /// Every timestamp, day comparison and file date follows this clock choice.
        /// </summary>
        private DateTime Now => this.UseUtc ? DateTime.UtcNow : DateTime.Now;

        private class Entry
        {
            public string Text { get; set; }

            public TaskCompletionSource<object> Event { get; set; }
        }

        /// <summary>
        /// Returns null when no roll-over is needed, so callers run inline. The limits use lifted
        /// nullable comparisons, so a null MaxEntries or MaxBytes is never exceeded. A set limit
        /// triggers only once the count is above it, e.g. at 100001 for 100000.
        /// </summary>
        private Task Archive(DateTime timestamp)
        {
            if (!(timestamp.Date > this._day) &&
                !(this._entriesCount > this.MaxEntries) &&
                !(this._bytesCount > this.MaxBytes))
            {
                return null;
            }

            return Task.Run(async () =>
            {
                try
                {
                    // A caller that finds the semaphore taken waits for the running roll-over to
                    // end and then returns. Its finally releases the semaphore without having
                    // changed any state.
                    if (!await this._semArchive.WaitAsync(0).ConfigureAwait(false))
                    {
                        await this._semArchive.WaitAsync().ConfigureAwait(false);
                        return;
                    }

                    // Pushes queued entries out, then waits up to one second, or until the block
                    // completes, before the counters and file name change.
                    this._Entries.TriggerBatch();
                    await Task.WhenAny(Task.Delay(1000), this._Entries.Completion).ConfigureAwait(false);

                    this._day = timestamp.Date;
                    Interlocked.Exchange(ref this._entriesCount, 0);
                    Interlocked.Exchange(ref this._bytesCount, 0);

                    // Makes DoFlush repoint Name.log at the new file after its next append.
                    Interlocked.Exchange(ref this._dropActive, 1);
                    this._filePath = string.Format(this.MakeArchivePathFormat(out var startFrom), startFrom);
                }
                finally
                {
                    this._semArchive.Release();
                }
            });
        }

        /// <summary>
        /// When a roll-over starts, the entry is written from a continuation that runs after the
        /// roll-over task ends, whatever its outcome. Otherwise it is written on the calling
        /// thread.
        /// </summary>
        private void ArchiveAndLog(DateTime timestamp, Action logAction)
        {
            var prom = this.Archive(timestamp);
            if (prom == null)
            {
                logAction.Invoke();
                return;
            }

            prom.ContinueWith(_ => logAction.Invoke());
        }

        /// <summary>
        /// Reading FilePath here also fixes the file name and sets the drop flag. Any I/O error
        /// leaves the count at zero and _day unchanged.
        /// </summary>
        private void Measure()
        {
            this._bytesCount = 0;

            try
            {
                var fi = new FileInfo(this.FilePath);
                if (!fi.Exists)
                {
                    return;
                }

                this._bytesCount = fi.Length;
                this._day = (this.UseUtc ? fi.LastWriteTimeUtc : fi.LastWriteTime).Date;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Имя файла в архиве
        /// </summary>
        private string MakeArchivePathFormat(out int number)
        {
            // The name is Name plus yyyyMMdd of _day. Numbers are probed upward from 000, so if
            // #000 and #001 exist, number is 2 and the caller formats the returned pattern into
            // #002.log. The folder is created first so the probe and later appends have a
            // directory.
            var fileNameBase = $"{this.Name}_{this._day.Year:D4}{this._day.Month:D2}{this._day.Day:D2}";
            var archivePath = Path.Combine(this._path, "archive");
            var baseName = Path.Combine(archivePath, fileNameBase);

            Directory.CreateDirectory(archivePath);
            var start = 0;
            while (File.Exists($"{baseName}#{start:D3}.log"))
            {
                start++;
            }

            number = start;
            return baseName + "#{0:D3}.log";
        }

        /// <summary>
        /// Builds the finished line and counts it toward the roll-over limits. Bytes are the line's
        /// UTF-8 size without its newline, e.g. 12:00:00, a tab and ok add 11.
        /// </summary>
        private string MakeEntry(DateTime timestamp, string format, object[] prm, Exception exc = null, string prefix = null)
        {
            string text;
            if (exc != null)
            {
                if (this.ExtractExceptions)
                {
                    // Created lazily on the first exception, copying the current settings.
                    if (this._logExc == null)
                    {
                        this._logExc = new Log(this.Name + "_exc")
                        {
                            ShowMilliseconds = this.ShowMilliseconds,
                            UseUtc = this.UseUtc,
                            MaxBytes = this.MaxBytes,
                            MaxEntries = this.MaxEntries,
                        };
                    }
                    var id = Interlocked.Increment(ref _ExcID);
                    // The main log gets a one-line summary, and the full exception goes to the
                    // exception log under the same E# id so the two can be matched.
                    text = $"{exc.GetType().Name} \"{exc.Message}\" E#{id}";
                    this._logExc.Write($"E#{id}:{Environment.NewLine}{exc}");
                }
                else
                {
                    text = $"{exc}";
                }
            }
            else
            {
                // With no arguments the format is used verbatim, so Write("a{0}") keeps its
                // braces.
                text = prm == null || prm.Length == 0 || format == null ? format : string.Format(format, prm);
            }

            var fmt = this.ShowMilliseconds ? @"HH:mm:ss.fff" : @"HH:mm:ss";

            // Lines carry only the time of day; the date is in the file name.
            text = timestamp.ToString(fmt) + "\t" + (exc == null ? "" : "[EXC]") + prefix + text;
            Interlocked.Add(ref this._bytesCount, Encoding.UTF8.GetByteCount(text));
            Interlocked.Increment(ref this._entriesCount);
            return text;
        }

        private readonly string _path;

        private long? _maxEntries = null;

        private long? _maxBytes;

        private bool _useUtc;

        private string _filePath;

        private long _entriesCount;

        private long _bytesCount;

        private DateTime _day;

        /// <summary>
        /// 1 asks DoFlush to recreate the active link; DoFlush resets it to 0.
        /// </summary>
        private int _dropActive;

        private Log _logExc;

        private bool _showMilliseconds;


        /// <summary>
        /// Записать пачку записей в файл
        /// </summary>
        /// <param name="entries">записи</param>
        private void DoFlush(Entry[] entries)
        {
            // FilePath is read for each batch, so a batch flushed after a roll-over goes to the
            // new file.
            try
            {
                // Упорядочение по дате, если часы были переведены назад не получится
                File.AppendAllLines(this.FilePath, entries.Select(e => e.Text));
            }
            catch
            {
                // В логе проблемы с дисковой
            }

            // Every waiting writer is released after the append attempt, whether or not it
            // succeeded.
            foreach (var entry in entries)
            {
                entry.Event.TrySetResult(null);
            }

            try
            {
                // Если в Archive был Drop - пересоздать выходной файл - в следующий раз будет новый файл и описание
                if (Interlocked.Exchange(ref this._dropActive, 0) != 1 && File.Exists(this.ActiveFilePath))
                {
                    return;
                }

                // Reached when the drop flag was set or Name.log is missing. The old link is
                // removed first so the new one can take its name.
                File.Delete(this.ActiveFilePath);
                // On Windows a hard link makes Name.log share content with the archive file.
                // Elsewhere, ln -sf makes a symbolic link from a separate process that is not
                // awaited.
                if (Environment.OSVersion.Platform != PlatformID.Unix)
                {
                    CreateHardLink(this.ActiveFilePath, this.FilePath, IntPtr.Zero);
                }
                else
                {
                    var info = new ProcessStartInfo
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                        FileName = "/bin/ln",
                        Arguments = "-sf " + QuoteArgument(this.FilePath) + " " + QuoteArgument(this.ActiveFilePath),
                    };
                    Process.Start(info);
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Wraps the value in double quotes and escapes backslashes and quotes with a backslash, so
        /// a"b becomes "a\"b". Null gives an empty quoted string.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// With immediately false, only the caller that wins the semaphore schedules a trigger one
        /// second later. Others return at once, so a burst of writes goes out as one batch per
        /// second.
        /// </summary>
        private async Task TriggerBatch(bool immediately)
        {
            if (immediately)
            {
                this._Entries.TriggerBatch();
            }
            else if (await this._semTrigger.WaitAsync(0).ConfigureAwait(false))
            {
                await Task.Delay(1000).ConfigureAwait(false);
                this._Entries.TriggerBatch();
                this._semTrigger.Release();
            }
        }
        #endregion
    }
}
