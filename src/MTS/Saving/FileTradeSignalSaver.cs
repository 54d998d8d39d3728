using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace MTS.Saving
{
    /// <summary>
    /// File-backed saver that keeps one folder per strategy under the signals path, with one ".db"
    /// file each for signals, open trades and closed trades.
    /// </summary>
    public class FileTradeSignalSaver : BaseFileSaver, ITradeSignalSaver
    {

        private IWorkerReport workerReport;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workerReport"></param>
        public FileTradeSignalSaver(IWorkerReport workerReport)
        {
            this.workerReport = workerReport;
        }

        /// <summary>
        /// Serious error, which needs to be sent to the global exception system. 
        /// OutOfMemoryException is the main usecase. This is not for warnings!
        /// </summary>
        /// <remarks>Description, Function name, Severity <see cref="GeneralExceptionService.IexceptionService.GlobalExceptionEvent"/></remarks>
        public event Action<Exception, string, int> OnSeriousError;

        /// <summary>
        /// <see cref="ITradeSignalSaver.SaverType"/> that is being used
        /// </summary>
        public SignalSaverType SaverType
        {
            get => SignalSaverType.File;
        }

        /// <summary>
        /// Returns a reader over the content of an existing file
        /// </summary>
        /// <returns></returns>
        private BinaryReaderNullable GetReader(string name)
        {
            // The folder is keyed only by strategy name, so strategies sharing a name share files;
            // GetAllSignalPoints filters by id as well.
            string signalDir = Path.Combine(ApplicationPaths.Signals, workerReport.StrategyName);

            // A missing folder or file yields null rather than an empty reader, and every loader
            // passes that null on to its caller.
            if (Directory.Exists(signalDir))
            {
                string filePath = Path.Combine(signalDir, name + ".db");

                if (File.Exists(filePath))
                {
                    BinaryReaderNullable reader;

                    // The whole file is copied into memory and the file stream is disposed here,
                    // so the returned reader holds no file handle and no lock on the file.
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        byte[] buffer = new byte[fileStream.Length + 3];

                        byte[] lengthArray = BitConverter.GetBytes(buffer.Length);
                        lengthArray.CopyTo(buffer, 0);

                        fileStream.Read(buffer, 0, (int)fileStream.Length);

                        MemoryStream memoryStream = new MemoryStream(buffer);
                        reader = new BinaryReaderNullable(memoryStream);
                    }

                    return reader;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a writer, initializing a new stream
        /// </summary>
        /// <returns></returns>
        private BinaryWriterNullable GetWriter(string name)
        {
            string signalDir = Path.Combine(ApplicationPaths.Signals, workerReport.StrategyName);

            if (!Directory.Exists(signalDir))
            {
                Directory.CreateDirectory(signalDir);
            }

            string filePath = Path.Combine(signalDir, name + ".db");

            // FileMode.Create truncates an existing file, so each save replaces the whole file
            // rather than appending to it.
            FileStream fileStream = File.Open(filePath, FileMode.Create);
            return new BinaryWriterNullable(fileStream);
        }

        /// <summary>
        /// Load signals from DB
        /// </summary>
        /// <returns>List of signals</returns>
        public List<SignalPoint> GetAllSignalPoints()
        {
            // Returns null when no signals file exists, but an empty list when the file exists and
            // no signal matches.
            List<SignalPoint> signals = new List<SignalPoint>();

            using (BinaryReaderNullable reader = GetReader("signals"))
            {
                if (reader == null)
                {
                    return null;
                }

                // The file starts with an Int32 count, followed by that many serialized signals.
                int signalCount = reader.ReadInt32();

                for (int i = 0; i < signalCount; i++)
                {
                    SignalPoint signal = new SignalPoint();
                    signal.Deserialize(reader, signal.TypeID);
                    // Each signal is attached to this worker before the ownership check below
                    // reads its fields.
                    signal.SetMTS(workerReport, "Deserialize");

                    // Only signals whose strategy id and name both match the current worker are
                    // kept, so foreign records in the file are skipped.
                    if (signal._strategyID == workerReport.MTSID && signal._strategyName == workerReport.StrategyName)
                    {
                        signals.Add(signal);
                    }
                }

                reader.Close();
            }

            return signals;
        }

        /// <summary>
        /// Save all signals
        /// </summary>
        /// <param name="items">Signals to save</param>
        public void AddSignalPoints(List<SignalPoint> items)
        {
            using (BinaryWriterNullable writer = GetWriter("signals"))
            {
                // The whole list is serialized in one pass and written as a single block,
                // replacing the previous file content.
                byte[] signalsBytes = SerializeSignals(items);
                writer.Write(signalsBytes);

                writer.Close();
            }
        }

        /// <summary>
        /// Load open trades from DB
        /// </summary>
        /// <param name="signals">Signals that was loaded before</param>
        /// <returns>List of open trades</returns>
        public List<PseudoTrade> GetAllOpenTrades(SortedDictionary<int, SignalPoint> signals)
        {
            using (BinaryReaderNullable reader = GetReader("opens"))
            {
                if (reader == null)
                {
                    return null;
                }

                // Trades are read against the already-loaded signals, so signals must be loaded
                // before open trades are read.
                return DeserializePseudoTrades(reader, signals);
            }
        }

        /// <summary>
        /// Save open trades
        /// </summary>
        /// <param name="items">Open trades</param>
        public void AddOpenTrades(List<PseudoTrade> items)
        {
            using (BinaryWriterNullable writer = GetWriter("opens"))
            {
                byte[] tradesBytes = SerializePseudoTrades(items);
                writer.Write(tradesBytes);

                writer.Close();
            }
        }

        /// <summary>
        /// Load close trades from DB
        /// </summary>
        /// <param name="signals">Signals that was loaded before</param>
        /// <returns>list of close trades</returns>
        public List<PseudoTrade> GetAllCloseTrades(SortedDictionary<int, SignalPoint> signals)
        {
            using (BinaryReaderNullable reader = GetReader("closes"))
            {
                if (reader == null)
                {
                    return null;
                }

                // The closed-trades file uses the same layout as the open-trades file.
                return DeserializePseudoTrades(reader, signals);
            }
        }

        /// <summary>
        /// Save close trades
        /// </summary>
        /// <param name="items">Close trades</param>
        public void AddCloseTrades(List<PseudoTrade> items)
        {
            using (BinaryWriterNullable writer = GetWriter("closes"))
            {
                byte[] tradesBytes = SerializePseudoTrades(items);
                writer.Write(tradesBytes);

                writer.Close();
            }
        }

        /// <summary>
        /// Serialize pseudo trades
        /// </summary>
        /// <param name="trades"></param>
        /// <returns></returns>
        private byte[] SerializePseudoTrades(List<PseudoTrade> trades)
        {
            byte[] tradeBytes = null;

            using (MemoryStream memoryOpens = new MemoryStream())
            {
                var writerOpens = new BinaryWriterNullable(memoryOpens);

                // A zero count is written first as a placeholder, because the real count is known
                // only after the loop.
                int realCount = 0;
                writerOpens.Write(realCount);

                foreach (var item in trades)
                {
                    item.Serialize(writerOpens);
                    realCount++;
                }

                // For an empty list the result is the zero count alone. For three trades, the first
                // four bytes are overwritten with the Int32 value 3.
                tradeBytes = memoryOpens.ToArray();
                if (realCount > 0)
                {
                    byte[] countArray = BitConverter.GetBytes(realCount);
                    countArray.CopyTo(tradeBytes, 0);
                }
            }

            return tradeBytes;
        }

        /// <summary>
        /// Copy the file storage into another saver
        /// </summary>
        /// <param name="newTradeSignalSaver">New type</param>
        /// <returns>True if it is possible to convert</returns>
        public bool ConvertTo(ITradeSignalSaver newTradeSignalSaver)
        {
            // Signals go first, because the dictionary built from them is passed to both trade
            // loaders.
            List<SignalPoint> signals = GetAllSignalPoints();

            if (signals != null)
            {
                // The trades are keyed by SignalID. ToDictionary throws ArgumentException if two
                // loaded signals share an id.
                SortedDictionary<int, SignalPoint> dictionary =
                    new SortedDictionary<int, SignalPoint>(
                    signals.ToDictionary(
                        key => key.Signal.SignalID,
                        val => val));

                // Trades are copied only when signals exist. Without a signals file, nothing is
                // copied, yet the method still returns true.
                newTradeSignalSaver.AddSignalPoints(signals);

                List<PseudoTrade> opens = GetAllOpenTrades(dictionary);

                // A missing trades file is skipped, so the target saver receives no call for that
                // kind of trade.
                if (opens != null)
                {
                    newTradeSignalSaver.AddOpenTrades(opens);
                }

                List<PseudoTrade> closes = GetAllCloseTrades(dictionary);

                if (closes != null)
                {
                    newTradeSignalSaver.AddCloseTrades(closes);
                }
            }

            // This is the only return, so any path that finishes without an exception reports
            // true.
            return true;
        }

        #region Ignore

        /// <summary>
        /// !!!
        /// Ignore
        /// </summary>
        /// <param name="item"></param>
        public void AddSignalPoint(SignalPoint item)
        {
        }

        /// <summary>
        /// !!!
        /// Ignore
        /// </summary>
        /// <param name="item"></param>
        public void UpdateSignalPoint(SignalPoint item)
        {
        }

        /// <summary>
        /// !!!
        /// Ignore
        /// </summary>
        /// <param name="item"></param>
        public void AddOpenTrade(PseudoTrade item)
        {
        }

        /// <summary>
        /// !!!
        /// Ignore
        /// </summary>
        /// <param name="item"></param>
        public void AddCloseTrade(PseudoTrade item)
        {
        }

        /// <summary>
        /// !!!
        /// Ignore
        /// </summary>
        public void ClearAllItems()
        {
        }

        /// <summary>
        /// Always true
        /// </summary>
        public Task WaitSaver(int timeToStart = 0)
        {
            // This saver writes synchronously, so an already completed task is returned and
            // timeToStart is not used.
            var result = new TaskCompletionSource<bool>();

            result.SetResult(true);

            return result.Task;
        }


        #endregion
    }
}
