/*
 * Writes extended strategy logs into one size-bounded text file per strategy name. StrategyLogger
 * builds timestamped blocks (state before or after a step, exceptions, signals, active orders) and
 * hands them to CyclicFileLogger. That class appends under a lock and then, on a background task,
 * trims the file to its newest part once it grows past its limit. Every write first checks the
 * configuration: with extended logging off nothing is written, and otherwise the size limit is
 * refreshed and the folder created. Write errors are swallowed, so logging never breaks the
 * caller.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.DataAggregation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// Класс, циклически пишущий в файл в указанной директории. Файл будет иметь размер не более size
    /// </summary>
    public class CyclicFileLogger
    {
        private string fileName;
        /// <summary>
        /// Limit in megabytes; ProcessClear multiplies it by multiplier to get bytes.
        /// </summary>
        private int size;
        private const int multiplier = 1024 * 1024;

        private readonly object lockObject = new object();

        public CyclicFileLogger(string fileName, int size = multiplier)
        {
            this.fileName = fileName;
            this.size = size;
        }

        public void SetSize(int newSize)
        {
            size = newSize;
        }

        /// <summary>
        /// Записать текст в файл
        /// </summary>
        /// <param name="text"></param>
        public void Write(string text)
        {
            // The lock serialises appends with each other and with trimming, which takes the same
            // lock.
            lock (lockObject)
                {
                File.AppendAllText(fileName, text);
            }

            // Trimming runs on a pool task after every append, so Write returns without waiting
            // for it.
            Task.Factory.StartNew(() => ProcessClear());
        }

        /// <summary>
        /// Очистить файл, оставив в нем самую свежую часть
        /// </summary>
        private void ProcessClear()
        {
            // If an append or another trim holds the lock for over 100 ms this round is skipped,
            // and a later write tries again.
            if (!Monitor.TryEnter(lockObject, 100))
            {
                return;
            }

            try
            {
                FileInfo fi = new FileInfo(this.fileName);
                // Trims only past 5% over the limit and keeps 95%, so not every write trims.
                // Example: size 10 trims at 11010048 bytes and keeps the last 9961472.
                if (fi.Length < 1.05 * this.size * multiplier)
                {
                    return;
                }

                int keep = (int)(0.95 * this.size * multiplier);

                using (var ms = new MemoryStream(keep))
                {
                    using (var fs = new FileStream(this.fileName, FileMode.Open, FileAccess.ReadWrite))
                    {
                        // The newest keep bytes are copied out, the file is cut to keep bytes, and
                        // the copy is written over it from the start.
                        fs.Seek(-keep, SeekOrigin.End);
                        fs.CopyTo(ms);
                        fs.SetLength(keep);
                        fs.Position = 0;
                        ms.Position = 0;
                        ms.CopyTo(fs);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // The lock taken by TryEnter is released on every path, including the early return
                // and swallowed errors.
                Monitor.Exit(lockObject);
            }
        }


    }

    public class StrategyLogger : IStrategyLogger
    {
        public const string FullLogPath = "fullLog.txt";

        /// <summary>
        /// Folder named after the worker's strategy under ApplicationPaths.Signals, resolved at
        /// first use; the log file inside it is fullLog.txt.
        /// </summary>
        private Lazy<string> path;
        private Lazy<CyclicFileLogger> cyclicFile;
        private IWorkerReport worker;

        public StrategyLogger(IWorkerReport worker)
        {
            this.worker = worker;
            this.path = new Lazy<string>(() => System.IO.Path.Combine(ApplicationPaths.Signals, this.worker.StrategyName));
            this.cyclicFile = new Lazy<CyclicFileLogger>(() => new CyclicFileLogger(System.IO.Path.Combine(this.path.Value, FullLogPath)), isThreadSafe: true);
        }

        /// <summary>
        /// очищает все файлы
        /// </summary>
        public static bool ClearFullLogs()
        {
            // Deletes every fullLog.txt under Signals and its subfolders. A file that can't be
            // deleted is left, the rest are still tried, and the result is false.
            bool isOk = true;
            foreach (var file in Directory.GetFiles(ApplicationPaths.Signals, FullLogPath, SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                    isOk = false;
                }
            }

            return isOk;
        }

        /// <summary>
        /// Проверяет, можно ли логгировать, и устанавливает актуальные параметры логгирования
        /// </summary>
        private bool CheckActual()
        {
            if (!AppConfig.Common.RobotEnableExtendedLog)
            {
                return false;
            }

            // The size is taken from the configuration on every write, so a changed setting
            // applies to the next trim.
            this.cyclicFile.Value.SetSize(AppConfig.Common.RobotExtendedLogMb);
            
            if (!Directory.Exists(this.path.Value))
            {
                Directory.CreateDirectory(this.path.Value);
            }

            return true;
        }

        /// <summary>
        /// Записать всю информацию об ордерах, глобальных переменных и точках
        /// </summary>
        public void WriteAll(MTSWorker worker, bool before, IDictionary<string, List<DataPoint>> points = null)
        {
            if (!this.CheckActual())
            {
                return;
            }

            try
            {
                var globalVars = worker.GetGlobalVars();

                StringBuilder sb = new StringBuilder();

                // The marker tells whether the block was taken before or after the step the caller
                // logs.
                if (before)
                {
                    sb.Append("\n---BEFORE---\n");
                }
                else
                {
                    sb.Append("\n---AFTER---\n");
                }

                sb.Append($"Current Position={worker.CurrentPosition} LastSignal={worker.LastSignal} {worker.LastSignalTime}\n");

                sb.Append("---Global Variables---" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "---\n");
                foreach (var prop in globalVars)
                {
                    sb.Append(prop.Name + ":" + prop.ValueStr + "\n");
                }

                sb.Append("---Active Orders---" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "---\n");

                sb.Append(worker.LogActivaOrders());

                if (points != null)
                {
                    sb.Append("\n---Points---" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "---\n");
                    foreach (var key in points.Keys)
                    {
                        // Only the last point of each input is written, as key and close. A
                        // non-OHLCV point is skipped, and an empty list throws, which the catch
                        // turns into no write for the whole block.
                        OhlcvDataPointEntity data = points[key].Last() as OhlcvDataPointEntity;

                        if (data != null)
                        {
                            sb.Append($"{key},{data.Close}\n");
                        }
                    }
                }

                this.cyclicFile.Value.Write(sb.ToString());
            }
            catch
            {

            }
        }

        /// <summary>
        /// записать ошибку во время выполнения скрипта
        /// </summary>
        /// <param name="ex"></param>
        public void WriteException(Exception ex)
        {
            if (!this.CheckActual())
            {
                return;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("\n---Exception---" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "---\n");

                sb.Append(ex.ToString());

                this.cyclicFile.Value.Write(sb.ToString());

            }
            catch
            {

            }
        }

        /// <summary>
        ///  записать сигнал
        /// </summary>
        /// <param name="price"></param>
        /// <param name="action"></param>
        /// <param name="quantity"></param>
        public void WriteSignal(double price, AvailableActions action, int quantity)
        {
            if (!this.CheckActual())
            {
                return;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("\n---Signal---" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "---\n");

                // No trailing newline is added; the next block starts with its own newline.
                sb.Append($"price={price} action={action} quantity={quantity}");

                this.cyclicFile.Value.Write(sb.ToString());
            }
            catch
            {

            }
        }

        /// <summary>
        /// записать в лог информацию по активным ордерам
        /// </summary>
        /// <param name="log"></param>
        /// <param name="prefix"></param>
        public void WriteActiveOrders(string log, string prefix = null)
        {
            if (!this.CheckActual())
            {
                return;
            }

            try
            {
                StringBuilder sb = new StringBuilder();

                // A prefix adds its own header only when it isn't blank.
                if (!string.IsNullOrWhiteSpace(prefix))
                {
                    sb.Append("\n---" + prefix + "---");
                }

                sb.Append("\n---Active Orders---" + DateTime.Now.ToString("dd.MM HH:mm:ss.fff") + "---\n");

                sb.Append(log);
                
                this.cyclicFile.Value.Write(sb.ToString());
            }
            catch
            {

            }
        }
    }
}
