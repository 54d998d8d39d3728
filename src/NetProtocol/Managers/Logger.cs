/*
 * Collects log text, formatted objects and raw packet bytes from any thread into concurrent
 * queues, and background tasks write them into per-day files under LogPath. Callers enqueue
 * through AddInfo, AddObject and AddPacket. Depending on app settings, the constructor starts
 * MainThread, which drains events into text files, and a second loop, which drains packets into
 * binary files. Each loop caches one writer per file name, closes writers that have stopped
 * growing, and renames and gzips a file once it passes MaxFileSize. Written event and packet
 * objects go back into bounded pools for reuse, and loop exceptions are caught by SafeCall and
 * appended to separate exception files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NetProtocol.Delegates;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

using IO = System.IO;

namespace NetProtocol.Managers
{
    public sealed class Logger : ILogger
    {
        /// <summary>
        /// AddInfo and AddObject drop an event, counting it in _lostEvents, once more than this
        /// many are waiting.
        /// </summary>
        private const int EventMaxCount = 10000000;
        /// <summary>
        /// Used as the FileStream and StreamWriter buffer size and also as the cap on queued
        /// packets in AddPacket.
        /// </summary>
        private const int PortionWriteSize = 100000;
        /// <summary>
        /// Created by the static field initializer, so the constructor's background tasks may start
        /// before _text and _toString are assigned; LogEvents copes with null delegates by falling
        /// back to ToString.
        /// </summary>
        private static ILogger _instance = new Logger();
        /// <summary>
        /// The static constructor and HeatLogTypes assign _text and _toString from this builder,
        /// both from the return value and from the callback they pass, which overwrites the field
        /// with whatever delegate it receives.
        /// </summary>
        private static readonly ConvertBuilder<object> ConvertBuilder = new ConvertBuilder<object>("2.0 Logs");
        private static Text<object> _text;
        private static ToString<object> _toString;

        private readonly ConcurrentQueue<LogEvent> _events = new ConcurrentQueue<LogEvent>();
        /// <summary>
        /// The event being written, kept in a field so MainThread's exception handler can put its
        /// Text and Object into the exception log.
        /// </summary>
        private LogEvent _logEvent;
        /// <summary>
        /// Pool of written LogEvent objects; LogEvents adds to it only while it holds fewer than
        /// 1000, and CreateLogEvent takes from it.
        /// </summary>
        private readonly ConcurrentQueue<LogEvent> _queue = new ConcurrentQueue<LogEvent>();
        private readonly ConcurrentQueue<LogPacket> _packets = new ConcurrentQueue<LogPacket>();
        /// <summary>
        /// Pool of written LogPacket objects, capped near 1024, so their byte arrays can be reused
        /// by AddPacket.
        /// </summary>
        private readonly ConcurrentQueue<LogPacket> _packetCache = new ConcurrentQueue<LogPacket>();
        /// <summary>
        /// 1048576000 bytes (1000 MiB); a log or packet file whose position passes this is closed,
        /// renamed and compressed.
        /// </summary>
        private const long MaxFileSize = 1048576000L;
        /// <summary>
        /// Incremented with Interlocked by the producers and reported in the LogStopWatch lines.
        /// </summary>
        private int _lostEvents;

        #region Properties

        /// <summary>
        /// Never ends with a backslash, because every path built from it inserts its own separator.
        /// </summary>
        public string LogPath { get; private set; }

        public static ILogger Instace { get { return _instance; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the default formatting delegates once; HeatLogTypes can later rebuild them for
        /// specific types.
        /// </summary>
        static Logger()
        {
            _text = ConvertBuilder.GetText(o =>
                                           {
                                               _text = o;
                                           });
            _toString = ConvertBuilder.GetToString(o =>
                                                   {
                                                       _toString = o;
                                                   });
        }

        private Logger()
        {
            // The LogPath app setting wins; otherwise a folder under local application data is
            // used.
            LogPath = (ConfigurationManager.AppSettings["LogPath"]
                       ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\ElteRex\Logs\")
                .TrimEnd('\\');

            // Creation and the fallback check are separate SafeCalls, so a failed create still
            // reaches the fallback to the assembly's folder.
            SafeCall(() =>
                     {
                         if(!Directory.Exists(LogPath))
                             Directory.CreateDirectory(LogPath);
                     });

            SafeCall(() =>
                     {
                         if(!Directory.Exists(LogPath))
                             LogPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                     });

            int value;
            // Only the value 1 for NetProtocol.LogClear deletes today's folder, and it does so
            // before anything is written.
            if(int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogClear"], out value) && value == 1)
            {
                var path = string.Format(@"{0}\NetProtocol 2.0\{1:yyyyMMdd}", LogPath, DateTime.Now);
                SafeCall(() =>
                         {
                             if(Directory.Exists(path))
                                 Directory.Delete(path, true);
                         });
            }

            // An unparsable or absent setting becomes -1, so it counts as off in the check below.
            if(!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogEvent"], out value))
                value = -1;

            var statValue = -1;
            if(!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogStat"], out statValue))
                statValue = -1;

            var dataValue = -1;
            if(!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogData"], out dataValue))
                dataValue = -1;

            var scriptsValue = -1;
            if(!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogScripts"], out scriptsValue))
                scriptsValue = -1;

            var socketManager = -1;
            if(!int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogSocketManager"], out socketManager))
                socketManager = -1;

            // Any positive logging setting starts the event loop; here only the sign of these
            // values matters.
            if(value > 0 || statValue > 0 || dataValue > 0 || scriptsValue > 0 || socketManager > 0)
                Task.Factory.StartNew(MainThread);

            int packetValue, contextValue;
            // The packet loop runs when either LogPackets or LogContext is positive.
            if((int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogPackets"], out packetValue)
                && packetValue > 0)
               || (int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogContext"], out contextValue)
                   && contextValue > 0))
                Task.Factory.StartNew(() =>
                                      {
                                          Thread.CurrentThread.Name = "NetProtocol 2.0: Logger packets.";
                                          // Counts only idle passes, so CloseEventsStreams'
                                          // every-100 check is paced by idleness, not by how many
                                          // packets were written.
                                          var cycle = 0;
                                          var binaryWriters = new Dictionary<string, BinaryWriter>();
                                          var sizes = new Dictionary<string, long>();
                                          while(true)
                                          {
                                              if(_packets.IsEmpty)
                                              {
                                                  Thread.Sleep(1);
                                                  cycle++;
                                              }
                                              SafeCall(() =>
                                                       {
                                                           LogPackets(binaryWriters);
                                                           CloseEventsStreams(binaryWriters, cycle, sizes);
                                                       },
                                                       exception =>
                                                       {
                                                           // On failure each binary file gets its length
                                                           // patched into its first four bytes and is closed;
                                                           // entries left null by rotation make the inner
                                                           // SafeCall throw and are skipped.
                                                           foreach(var writer in binaryWriters)
                                                           {
                                                               SafeCall(() =>
                                                                        {
                                                                            var stream = writer.Value;
                                                                            stream.Seek(0, SeekOrigin.Begin);
                                                                            stream.Write((int) stream.BaseStream.Length);
                                                                        });
                                                               if(writer.Value != null)
                                                                   writer.Value.Dispose();
                                                           }
                                                           // Clearing the cache makes GetWriter reopen each
                                                           // file at its end on the next pass.
                                                           binaryWriters.Clear();
                                                           var fileName = GetFileName(DateTime.Now, "ExceptionPacket");
                                                           File.AppendAllText(fileName,
                                                                              string.Format("\r\n{0:HH:mm:ss.ffff}\t",
                                                                                            DateTime.Now));
                                                           File.AppendAllText(fileName, exception.ToString());
                                                           Thread.Sleep(5);
                                                       });
                                          }
                                      });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds both formatting delegates, optionally for the given types, through the same
        /// callback pattern as the static constructor.
        /// </summary>
        public void HeatLogTypes(ICollection<Type> types = null)
        {
            _text = ConvertBuilder.GetText(o =>
                                           {
                                               _text = o;
                                           }, types);
            _toString = ConvertBuilder.GetToString(o =>
                                                   {
                                                       _toString = o;
                                                   },types);
        }

        /// <summary>
        /// Runs forever on a pool task, draining _events and checking idle writers; it sleeps 1 ms
        /// only when the queue is empty.
        /// </summary>
        private void MainThread()
        {
            Thread.CurrentThread.Name = "NetProtocol 2.0: Logger.";
            var streamWriters = new Dictionary<string, StreamWriter>();
            var positions = new Dictionary<string, long>();
            var cycle = 0;
            var stopWatch = Stopwatch.StartNew();
            while(true)
            {
                SafeCall(() =>
                         {
                             stopWatch.Restart();
                             // The delegates are passed by ref so each write uses the current
                             // field values, including any replaced by HeatLogTypes.
                             var count = LogEvents(streamWriters, ref _text, ref _toString);
                             stopWatch.Stop();
                             // Any drain slower than 100 ms is reported with its event count,
                             // elapsed milliseconds and running lost-event count.
                             if(stopWatch.ElapsedMilliseconds > 100)
                                 File.AppendAllText(GetFileName(DateTime.Now, "LogStopWatch"),
                                                    string.Format("\r\n{0:HH:mm:ss.ffff}\tCount: {1}, Time: {2}, LostEvents: {3}.",
                                                                  DateTime.Now,
                                                                  count,
                                                                  stopWatch.Elapsed.TotalMilliseconds,
                                                                  _lostEvents));
                             CloseEventsStreams(streamWriters, cycle, positions);
                         },
                         exception =>
                         {
                             // Disposing flushes what each StreamWriter still buffers where
                             // possible, and the cleared cache forces fresh writers.
                             foreach(var writer in streamWriters)
                             {
                                 SafeCall(() => writer.Value.Dispose());
                             }
                             streamWriters.Clear();
                             File.AppendAllText(GetFileName(DateTime.Now, "ExceptionLogEvents"),
                                                string.Format("\r\n{0:HH:mm:ss.ffff}\t{1}\r\n{2}\r\n{3}",
                                                              DateTime.Now,
                                                              exception.ToString(),
                                                              _logEvent != null && _logEvent.Text != null ? _logEvent.Text : "",
                                                              _logEvent != null && _logEvent.Object != null ? _logEvent.Object : ""));
                         });
                if(_events.IsEmpty)
                {
                    Thread.Sleep(1);
                    cycle++;
                }
            }
        }

        /// <summary>
        /// Drains every queued event, writing each one as a newline and time prefix followed by its
        /// content, and returns how many were written.
        /// </summary>
        private int LogEvents(IDictionary<string, StreamWriter> texts, ref Text<object> text,ref ToString<object> toString)
        {
            var count = 0;
            string currentFile = null;
            var eventTime = "";
            var timeStamp = DateTime.MinValue;
            var eventString = new StringBuilder();
            StreamWriter writer = null;
            while(_events.TryDequeue(out _logEvent))
            {
                count++;
                // The prefix string is rebuilt only when the timestamp changes; consecutive events
                // with the same timestamp reuse the cached one.
                if(_logEvent.Timestamp != timeStamp)
                    eventTime = string.Format("{0}{1:HH:mm:ss.ffff}\t", Environment.NewLine, timeStamp = _logEvent.Timestamp);
                // A writer lookup happens only when the target file changes; a null currentFile
                // after rotation forces a new lookup.
                if(_logEvent.File != currentFile || currentFile == null)
                {
                    writer = GetWriter(texts, _logEvent.Timestamp, _logEvent.File);
                    currentFile = _logEvent.File;
                }
                writer.Write(eventTime);
                // Object wins over Objects, which wins over Text; Table picks the delegate that
                // writes straight to the stream, and the other path formats into a reused
                // StringBuilder first.
                if(_logEvent.Object != null)
                {
                    if(_logEvent.Table)
                    {
                        if(text != null)
                            text(writer, _logEvent.Object, _logEvent.Type);
                        else
                            writer.Write(_logEvent.Object.ToString());
                    }
                    else
                    {
                        if (toString != null)
                        {
                            eventString.Clear();
                            toString(eventString, _logEvent.Object, _logEvent.Type);
                            writer.Write(eventString.ToString());
                        }
                        else writer.Write(_logEvent.Object.ToString());
                    }
                    // The content fields are cleared so the pooled event keeps no references and a
                    // later reuse starts with them null.
                    _logEvent.Object = null;
                }
                else if(_logEvent.Objects != null)
                {
                    // Text is used as a composite format string with Objects as its arguments.
                    writer.Write(_logEvent.Text, _logEvent.Objects);
                    _logEvent.Text = null;
                    _logEvent.Objects = null;
                }
                else if(_logEvent.Text != null)
                {
                    writer.Write(_logEvent.Text);
                    _logEvent.Text = null;
                }
                if(_queue.Count < 1000)
                    _queue.Enqueue(_logEvent);
                // A null entry stays in the cache after rotation; GetWriter treats it as missing
                // and opens a new file.
                if(writer.BaseStream.Position > MaxFileSize
                   && currentFile != null)
                {
                    writer.Dispose();
                    texts[currentFile] = null;
                    MoveAndCompressFile(_logEvent.Timestamp, currentFile);
                    currentFile = null;
                }
            }
            return count;
        }

        private string GetFileName(DateTime timestamp, string fileName)
        {
            // Produces LogPath\NetProtocol 2.0\yyyyMMdd\fileName.log, so each day gets its own
            // folder.
            return string.Format(@"{0}\NetProtocol 2.0\{1:yyyyMMdd}\{2}.log", LogPath, timestamp, fileName);
        }

        /// <summary>
        /// Returns the cached writer for fileName or opens one, appending to any existing file;
        /// only BinaryWriter and StreamWriter get a writer.
        /// </summary>
        private T GetWriter<T>(IDictionary<string, T> writers, DateTime timeStamp, string fileName) where T : class
        {
            T writer;
            var getValue = writers.TryGetValue(fileName, out writer);
            if(getValue && writer != null) return writer;

            var filePath = GetFileName(timeStamp, fileName);
            var folder = Path.GetDirectoryName(filePath);
            if(!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);

            // Opened for asynchronous writing with a 100000-byte buffer and ReadWrite sharing, so
            // the file can be read while it is being written.
            var file = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite, PortionWriteSize, true);
            file.Position = file.Length;
            if(typeof(T) == typeof(BinaryWriter))
                writer = new BinaryWriter(file, System.Text.Encoding.UTF8) as T;
            if(typeof(T) == typeof(StreamWriter))
                writer = new StreamWriter(file, System.Text.Encoding.UTF8, PortionWriteSize) {AutoFlush = false} as T;
            // An existing null entry, left by rotation, is overwritten, because Add would throw on
            // the duplicate key.
            if(getValue)
                writers[fileName] = writer;
            else writers.Add(fileName, writer);
            return writer;
        }

        /// <summary>
        /// Only when cycle is a multiple of 100, a writer whose stream position has not changed
        /// since the previous check is closed and removed. For example, a position of 500 recorded
        /// at cycle 100 and still 500 at cycle 200 closes that file.
        /// </summary>
        private static void CloseEventsStreams<T>(IDictionary<string, T> texts,
                                                  int cycle,
                                                  IDictionary<string, long> positions)
        {
            if(cycle%100 != 0)
                return;
            // Iterates a snapshot so entries can be removed inside the loop; null entries read as
            // position 0 and are eventually removed.
            foreach(var text in texts.ToArray())
            {
                long position = 0;
                var streamWriter = text.Value as StreamWriter;
                if(streamWriter != null) position = streamWriter.BaseStream.Position;
                var binaryWriter = text.Value as BinaryWriter;
                if(binaryWriter != null) position = binaryWriter.BaseStream.Position;

                long oldPosition;
                if(!positions.TryGetValue(text.Key, out oldPosition))
                    positions.Add(text.Key, position);
                else
                if(position != oldPosition)
                    positions[text.Key] = position;
                else
                {
                    if(streamWriter != null)
                        streamWriter.Dispose();
                    if(binaryWriter != null)
                    {
                        // Before a binary file is closed, its placeholder header is replaced with
                        // the stream position, which is also its length.
                        binaryWriter.Seek(0, SeekOrigin.Begin);
                        binaryWriter.Write((int)position);
                        binaryWriter.Dispose();
                    }
                    texts.Remove(text.Key);
                    positions.Remove(text.Key);
                }
            }
        }

        /// <summary>
        /// Appends each queued packet's valid bytes to its file, starting a new file with an
        /// int.MaxValue header that is overwritten with the real length when the file is closed or
        /// rotated.
        /// </summary>
        private void LogPackets(IDictionary<string, BinaryWriter> binaryWriters)
        {
            BinaryWriter writer = null;
            string currentFile = null;
            LogPacket logPacket;

            while(_packets.TryDequeue(out logPacket))
            {
                if(logPacket.File != currentFile || currentFile == null)
                {
                    writer = GetWriter(binaryWriters, logPacket.Timestamp, logPacket.File);
                    // Length 0 means a new file, because GetWriter positions existing files at
                    // their end.
                    if(writer.BaseStream.Length == 0)
                        writer.Write(int.MaxValue);
                    currentFile = logPacket.File;
                }
                writer.Write(logPacket.Packet, 0, logPacket.Size);
                if(_packetCache.Count < 1024)
                    _packetCache.Enqueue(logPacket);

                if(writer.BaseStream.Position > MaxFileSize
                   && currentFile != null)
                {
                    writer.Seek(0, SeekOrigin.Begin);
                    writer.Write((int) writer.BaseStream.Length);

                    writer.Dispose();
                    binaryWriters[currentFile] = null;

                    MoveAndCompressFile(logPacket.Timestamp, currentFile);
                    currentFile = null;
                }
            }
        }

        /// <summary>
        /// The new number is the count of distinct names matching file*.zi*, so a .zi_ and its .zip
        /// count once; with info_000.zip present, the next file becomes info_001.zi_.
        /// </summary>
        private void MoveAndCompressFile(DateTime timeStamp, string fileName)
        {
            var path = GetFileName(timeStamp, fileName);
            var folder = Path.GetDirectoryName(path) ?? "";
            var file = Path.GetFileNameWithoutExtension(path) ?? "";
            var count = Directory.GetFiles(folder, file + "*.zi*").Select(Path.GetFileNameWithoutExtension).Distinct().Count();
            var newFilePath = string.Format(@"{0}\{1}_{2:D3}.{3}", folder, file, count, "zi_");
            var zipFilePath = string.Format(@"{0}\{1}_{2:D3}.{3}", folder, file, count, "zip");
            // The file is renamed synchronously so the next write opens a fresh .log at once, and
            // compression runs on another task.
            File.Move(path, newFilePath);
            Task.Factory.StartNew(() => SafeCall(() => FileMoveToZip(newFilePath, zipFilePath)));
        }

        /// <summary>
        /// Writes a GZip-compressed copy of the source to destFileName and then deletes the source;
        /// if compression throws, the deletion is skipped.
        /// </summary>
        public static void FileMoveToZip(string sourceFileName, string destFileName)
        {
            using(var fileStream = File.Create(destFileName))
            using(var gzipStream = new GZipStream(fileStream, CompressionMode.Compress))
            using(var file = File.OpenRead(sourceFileName))
            {
                file.CopyTo(gzipStream);
            }
            File.Delete(sourceFileName);
        }

        /// <summary>
        /// Runs call and passes any exception to catchException, if given; exceptions from the
        /// handler itself are swallowed.
        /// </summary>
        private static void SafeCall(Action call, Action<Exception> catchException = null)
        {
            try
            {
                call();
            }
            catch(Exception exception)
            {
                if(catchException != null)
                    try
                    {
                        catchException(exception);
                    }
// ReSharper disable EmptyGeneralCatchClause
                    catch
                    {
                    }
// ReSharper restore EmptyGeneralCatchClause
            }
        }

        public void AddInfo(string info, string file = "info")
        {
            // Passes a null array, so the event carries only Text and LogEvents writes it as plain
            // text.
            AddInfo(info, file, null);
        }

        /// <summary>
        /// Reuses a pooled event when one is available; LogEvents has already cleared its content
        /// fields, and only File and Timestamp are set here.
        /// </summary>
        private LogEvent CreateLogEvent(string file)
        {
            LogEvent @event;
            if(!_queue.TryDequeue(out @event))
                @event = new LogEvent();
            @event.File = file;
            @event.Timestamp = DateTime.Now;
            return @event;
        }

        public void AddInfo(string info, string file = "info", params object[] objects)
        {
            if(_events.Count > EventMaxCount)
            {
                Interlocked.Increment(ref _lostEvents);
                return;
            }
            var @event = CreateLogEvent(file);
            @event.Text = info;
            // Non-null Objects makes LogEvents treat info as a format string.
            @event.Objects = objects;
            _events.Enqueue(@event);
        }

        public void AddObject<T>(bool table, T obj, string file = "info")
        {
            if(_events.Count > EventMaxCount)
            {
                Interlocked.Increment(ref _lostEvents);
                return;
            }
            var @event = CreateLogEvent(file);
            @event.Table = table;
            // The static type T, not the runtime type, is handed to the formatting delegates.
            @event.Type = typeof (T);
            @event.Object = obj;
            _events.Enqueue(@event);
        }

        public void AddPacket(byte[] packet, int startPosition, int size, string file = "packets")
        {
            // Packets beyond this cap are dropped without being counted.
            if(_packets.Count > PortionWriteSize)
                return;
            // An out-of-range slice is reported to WrongPacketSize, and the whole array is logged
            // instead into a file whose name is prefixed with Wrong.
            if (startPosition + size > packet.Length)
            {
                AddInfo(string.Format("Start: {0}, Size: {1}.", startPosition, size), "WrongPacketSize");
                startPosition = 0;
                size = packet.Length;
                file = "Wrong" + file;
            }
            LogPacket logPacket;
            if(!_packetCache.TryDequeue(out logPacket))
                logPacket = new LogPacket();
            logPacket.Timestamp = DateTime.Now;
            logPacket.File = file;
            // A pooled buffer is kept when it is large enough, so Packet may be longer than Size,
            // which marks the valid bytes.
            if(logPacket.Packet == null || logPacket.Packet.Length < size)
                logPacket.Packet = new byte[size];
            // The bytes are copied, so the caller may reuse its array as soon as this returns.
            Buffer.BlockCopy(packet, startPosition, logPacket.Packet, 0, size);
            logPacket.Size = size;
            _packets.Enqueue(logPacket);
        }

        internal delegate void InfoFormat(string format, params object[] args);
        #endregion
    }
}
