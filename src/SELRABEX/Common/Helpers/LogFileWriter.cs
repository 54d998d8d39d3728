/*
 * Writes text to a numbered series of log files for one name, such as info.000.log and
 * info.001.log. Initialize picks the first part number after any parts already on disk. Write
 * opens the file lazily and moves to the next part after local midnight or once the file exceeds
 * SizeLimit. CloseAndRefresh and CutStream close the current file and recompute FilePath so that
 * the next Write reopens it, and the FolderPath and FileName setters do the same.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Text;

#endregion

namespace SELRABEX.Common.Helpers {
    public class LogFileWriter {
        #region Constructors

        /// <summary>
        /// This constructor leaves the writer with no name or folder, so Initialize must run before
        /// the first Write, as LogFileManager does.
        /// </summary>
        public LogFileWriter() {
            IsFlushable = true;
            EventToStringDelegate = EventToStringWithDateTime;
            SetNextTimeCut();
        }

        public LogFileWriter(string fileName, string folderPath, uint sizeLimit, bool isHeaderNeeded) {
            Initialize(fileName, folderPath, sizeLimit, isHeaderNeeded);
            SetNextTimeCut();
        }
        #endregion

        #region Fields

        /// <summary>
        /// 2^30 bytes (1 GiB), which LogFileManager uses as its default SizeLimit.
        /// </summary>
        public static uint MaxFileSize = 1073741824;
        private FileStream _stream;
        private readonly Encoding _encoding = Encoding.UTF8;
        private string _folderPath;
        private string _fileName;
        /// <summary>
        /// Part number of the current file. Only CutStream changes it, by adding one, apart from
        /// Initialize, which sets it from the files on disk.
        /// </summary>
        private uint _part;
        /// <summary>
        /// Local midnight, after which the next Write starts a new part.
        /// </summary>
        protected DateTime NextCutStreamTime;

        #endregion

        public uint SizeLimit { get; set; }

        public string FolderPath {
            get { return _folderPath; }
            set {
                // Заменяем недопустимые символы на '-'
                var split = value.Split(Path.GetInvalidPathChars());
                _folderPath = split[0];
                for (var index = 1; index < split.Length; index++) {
                    _folderPath += "-" + split[index];
                }
                // Closing here makes the next Write open a file under the new folder.
                CloseAndRefresh();
            }
        }

        public string FilePath { get; protected set; }

        /// <remarks>
        ///   Default : null.
        /// </remarks>
        public string FileName {
            get { return _fileName; }
            protected set {
                var split = value.Split(Path.GetInvalidFileNameChars());
                _fileName = split[0];
                for (var index = 1; index < split.Length; index++) {
                    _fileName += "-" + split[index];
                }
                CloseAndRefresh();
            }
        }

        public bool IsHeaderNeeded { get; set; }

        public bool IsDiskSpaceError { get; set; }

        /// <remarks>
        ///   Default : false.
        /// </remarks>
        public bool IsDeletionNeeded { get; set; }
        /// <remarks>
        ///   Default : true.
        /// </remarks>
        public bool IsFlushable { get; set; }

        /// <remarks>
        /// Default : EventToStringWithDateTime.
        /// If event message is needed to add date-time - use EventToStringWithDateTime
        /// </remarks>
        public Func<BaseEvent, string> EventToStringDelegate { get; set; }

        /// <summary>
        /// A rooted file name is used as it is; otherwise it is appended to the folder and made
        /// absolute. The part is zero-padded to three digits, so folder C:\Logs\, name info and
        /// part 7 give C:\Logs\info.007.log, while parts of 1000 and above get four digits.
        /// </summary>
        private string GenerateFilePath(uint part) {
            string filePath;
            if (Path.IsPathRooted(_fileName))
                filePath = _fileName;
            else
                filePath = Path.GetFullPath(_folderPath + _fileName);
            filePath += string.Format(".{0:000}.log", part);
            return filePath;
        }

        public void CloseAndRefresh() {
            // Close - освобождает поток, закрывая файл для записи
            // Refresh - пересчитывает путь к файлу по номеру части
            if (_stream != null) {
                _stream.Close();
                _stream = null;
            }
            FilePath = GenerateFilePath(_part);
        }

        public void CutStream() {
            _part++;
            CloseAndRefresh();
        }

        private void CreateStream() {
            var folder = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder)) Directory.CreateDirectory(folder);
            if (IsDeletionNeeded) {
                // Удаляет все части записи
                for (uint i = 0; i + 1 < _part; i++) {
                    File.Delete(GenerateFilePath(i));
                }
            }
            // Append mode continues an existing part, FileShare.Read lets others read the file
            // while it is open, and the buffer is 256 bytes.
            _stream = new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.Read, 256);
        }

        // для записи строк в файл (то есть добавление в конец файла)
        public void WriteLine(string text, bool needFlush = true) {
            // The timestamp is the time of the call, not an event's Moment.
            Write(_encoding.GetBytes(string.Format("{0:yyyy.MM.dd HH:mm:ss.fff}\t{1}{2}", DateTime.Now, text,
                                                   Environment.NewLine)));
        }

        public void Write(string text) {
            Write(_encoding.GetBytes(text));
        }

        public void Write(byte[] textBytes) {
            // The first Write after midnight starts a new part and sets the next cut to the
            // following midnight. Part numbers carry on rather than restart.
            if (DateTime.Now > NextCutStreamTime) {
                CutStream();
                SetNextTimeCut();
            }
            // Проверка на длину файла
            var isNeedHeader = false;
            // Repeats until a file is open and no larger than SizeLimit: a missing stream is
            // opened, and an oversized one is cut so that the next pass opens the next part. The
            // check runs before writing, so a file can exceed SizeLimit by the last write. For
            // example, with SizeLimit 1000 and length 1200, the file is cut, the next part opens
            // at length 0, and the loop stops.
            while (_stream == null || _stream.Length > SizeLimit) {
                if (_stream == null)
                    CreateStream();
                else
                    CutStream();
                isNeedHeader = true;
            }

            // The separator goes at the start of every file opened by this call, including a
            // reopened existing part.
            if (isNeedHeader && IsHeaderNeeded) {
                // Запись разделителя в начало файла
                var header = _encoding.GetBytes(
                                                "\r\n________________________________________________________________\r\n");
                _stream.Write(header, 0, header.Length);
            }

            _stream.Write(textBytes, 0, textBytes.Length);
            // With IsFlushable set, each write reaches the file at once, at the cost of one flush
            // per call.
            if (IsFlushable)
                _stream.Flush();
        }

        public void Flush() {
            if (_stream != null)
                _stream.Flush();
        }

        public string EventToStringWithDateTime(BaseEvent baseEvent) {
            var text = baseEvent.Text;
            // Formatting only when there are args keeps braces in plain text from being read as
            // format items.
            if (baseEvent.Args != null && baseEvent.Args.Length != 0)
                text = string.Format(text, baseEvent.Args);
            return
                baseEvent.Exception != null
                    ? string.Format("{0:yyyy.MM.dd HH:mm:ss.fff}\t{1}: {2}\r\n", baseEvent.Moment, text,
                                    baseEvent.Exception)
                    : string.Format("{0:yyyy.MM.dd HH:mm:ss.fff}\t{1}\r\n", baseEvent.Moment, text);
        }

        public void Initialize(string fileName, string folderPath, uint sizeLimit, bool isHeaderNeeded) {
            // Папку нужно задать до конкретного имени файла
            _folderPath = folderPath;
            FileName = fileName;
            SizeLimit = sizeLimit;
            IsHeaderNeeded = isHeaderNeeded;
            // Номер части
            _part = 0;
            if (Directory.Exists(folderPath)) {
                // Ищем файл с наибольшим номером части
                var fileNameWithPart = Directory.GetFiles(folderPath, fileName + ".???.log").Max();
                if (fileNameWithPart == null) {
                    // An unnumbered name.log file makes numbering start at 1.
                    if (File.Exists(folderPath + fileName + ".log")) _part++;
                } else {
                    // The three digits follow the folder, the file name and the dot. For example,
                    // C:\Logs\ (8 characters) and info give offset 13 into C:\Logs\info.007.log,
                    // which yields "007", so _part becomes 8 and a restart writes a new part
                    // instead of appending to the last one. If parsing fails, _part ends at 0.
                    fileNameWithPart = fileNameWithPart.Substring(folderPath.Length + fileName.Length + 1, 3);
                    if (uint.TryParse(fileNameWithPart, out _part))
                        _part++;
                }
            }
            FilePath = GenerateFilePath(_part);
        }

        /// <summary>
        /// DateTime.Today is local midnight, so the next cut falls at the start of tomorrow.
        /// </summary>
        public void SetNextTimeCut() {
            // Обновляем логи раз в день
            NextCutStreamTime = DateTime.Today.AddDays(1);
        }
    }
}
