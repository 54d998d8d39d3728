/*
 * Implements ITradeSignalSaver as an in-memory holder of signals, trades, global variables and
 * messages for XML report files. It is built either as a snapshot of a live worker or from an XML
 * file or string. When loaded from XML, it deserializes the data and rebuilds the worker through
 * LiteDbWorkerSaver. It then fills its lists and passes itself to the worker's LoadSignals and
 * LoadTrades. The add, update and clear methods do nothing and WaitSaver completes at once, so the
 * lists change only during construction; SaveToFile and GetObjectForSave turn them back into a
 * ReportSaveClass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;
using TA.Script;
using System.Xml.Serialization;
using System.Xml;
using Core;
using MTS.Saving;

namespace MTS.Saving.Reports
{
    public class ReportSignalsSaver : ITradeSignalSaver
    {
        public MTSWorker Mts { get; private set; }

        private List<SignalPoint> signals = new List<SignalPoint>();

        private List<PseudoTrade> openTrades = new List<PseudoTrade>();

        private List<PseudoTrade> closeTrades = new List<PseudoTrade>();

        private List<AdsPropertyStr> globalVars = new List<AdsPropertyStr>();

        private List<ReportMessage> messages = new List<ReportMessage>();
#region constructor
        /// <summary>
        /// Takes a snapshot when constructed: signals or trades the worker records later are not
        /// added, because the Add methods are empty. Trade dictionaries are flattened into single
        /// lists.
        /// </summary>
        public ReportSignalsSaver(MTSWorker mts)
        {
            Mts = mts;

            signals = mts.GetSignals().ToList();
            openTrades = mts.OpenTrades.Values.SelectMany(v => v).ToList();
            closeTrades = mts.CloseTrades.Values.SelectMany(v => v).ToList();

            globalVars = mts.GetGlobalVars();

            // Keeps only notifications whose MTSID matches this worker.
            messages = RobotsNotifications.Instance.GetAllMessages()
                .Where(m => m.MTSID == mts.MTSID)
                .Select(m => new ReportMessage {DateTime = m.DtPersonalMessage, Message = m.Text}).ToList();
        }

        /// <summary>
        /// Overrides WorkingMode before the worker is rebuilt, so the rebuilt worker runs in the
        /// requested mode. StartCapital comes from SystemMoney, which SaveToFile fills with the
        /// start capital. Items are appended to the existing lists.
        /// </summary>
        private void LoadSaveClass(ReportSaveClass reportSaveClass, WorkingModes mode)
        {
            reportSaveClass.Worker.WorkingMode = (int)mode;
            Mts = LiteDbWorkerSaver.GetWorker(reportSaveClass.Worker).Worker;
            Mts.StartCapital = reportSaveClass.Worker.SystemMoney;

            Mts.InitParameters();

            foreach (SignalSaveClass sig in reportSaveClass.Signals)
            {
                signals.Add(sig.GetSignalPoint());
            }

            foreach (TradeSaveClass t in reportSaveClass.OpenTrades)
            {
                openTrades.Add(t.GetPseudoTrade());
            }

            foreach (TradeSaveClass t in reportSaveClass.CloseTrades)
            {
                closeTrades.Add(t.GetPseudoTrade());
            }

            foreach (ReportAdsPropertyStr p in reportSaveClass.GlobalVars)
            {
                globalVars.Add(p.GetGlobalVar());
            }

            // Messages can be absent from the XML, which leaves the property null, so it alone is
            // checked.
            if (reportSaveClass.Messages != null)
            {
                messages.AddRange(reportSaveClass.Messages);
            }
        }

        public event Action<Exception, string, int> OnSeriousError;

        public ReportSignalsSaver(string fileName, WorkingModes mode = WorkingModes.FromFile)
        {
            // FileShare.ReadWrite allows the report to be read while another process still has it
            // open for writing.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Create(fs, mode);
            }
        }

        public ReportSaveClass ReportSaveClass { get; private set; }

        /// <summary>
        /// Order matters: LoadSaveClass assigns Mts and fills the lists before the worker's
        /// LoadSignals, LoadTrades and SetGlobalVars receive them.
        /// </summary>
        private void Create(Stream stream, WorkingModes mode)
        {
            var xmlSerializer = new XmlSerializer(typeof(ReportSaveClass));
            // DTD processing is refused and no resolver is set, so the reader fetches no external
            // entities.
            using (var textReader = new XmlTextReader(stream) { Normalization = false, DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
            {
                ReportSaveClass = (ReportSaveClass)xmlSerializer.Deserialize(textReader);
            }

            LoadSaveClass(ReportSaveClass, mode);

            Mts.LoadSignals(this);
            Mts.LoadTrades(this);

            Mts.SetGlobalVars(globalVars);

            // Position, money and signal counters are restored only when the saved real mode was
            // Auto or OnlySgl.
            if (ReportSaveClass.Worker.RealWorkingMode == (int)WorkingModes.Auto ||
                ReportSaveClass.Worker.RealWorkingMode == (int)WorkingModes.OnlySgl)
            {
                Mts.
                    InitFromDeserialize(
                        ReportSaveClass.Worker.AveragePrice,
                        ReportSaveClass.Worker.CurrentPosition,
                        ReportSaveClass.Worker.SystemMoney,
                        ReportSaveClass.Worker.SignalID,
                        ReportSaveClass.Worker.LastSignalID, 
                        Mts.IdSubAccount);
            }
        }


        /// <summary>
        /// The unused int gives this overload a signature distinct from the file-name constructor,
        /// which also takes a string and a mode. The writer uses the default UTF-8 encoding and is
        /// flushed before the stream is rewound to the start for reading.
        /// </summary>
        public ReportSignalsSaver(string xml, WorkingModes mode, int dummy)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(xml);
                writer.Flush();
                stream.Position = 0;
                Create(stream, mode);
            }
        }
        #endregion
       


        public void SaveToFile(string fileName)
        {
            ReportSaveClass objectForSave = GetObjectForSave();
            // Writes StartCapital as SystemMoney, which the loader reads back into StartCapital.
            objectForSave.Worker.SystemMoney = Mts.StartCapital;

            if (File.Exists(fileName))
            {
                // The file is deleted first because FileMode.CreateNew fails if it exists.
                File.Delete(fileName);
            }

            using (FileStream fileStream = new FileStream(fileName, FileMode.CreateNew))
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                XmlSerializer Serializer = new XmlSerializer(typeof(ReportSaveClass));
                XmlWriter Writer = XmlWriter.Create(fileStream, settings);
                Serializer.Serialize(Writer, objectForSave);
            }
        }


        public ReportSaveClass GetObjectForSave()
        {
            var worker = LiteDbWorkerSaver.GetObjectForSave(Mts);

            // Saved files always load as FromFile. The worker's actual mode is kept in
            // RealWorkingMode, and Create checks it to decide whether to restore state.
            worker.WorkingMode = (int)WorkingModes.FromFile;
            worker.RealWorkingMode = (int)Mts.WorkingMode;
            // Bin is cleared, so the report does not carry it.
            worker.Bin = null;

            var points = new List<SignalSaveClass>();
            foreach (var point in signals)
            {
                var save = new SignalSaveClass(point);
                points.Add(save);
            }

            var opentrades = new List<TradeSaveClass>();
            foreach (var trade in openTrades)
            {
                opentrades.Add(new TradeSaveClass(trade));
            }

            var closetrades = new List<TradeSaveClass>();
            foreach (var trade in closeTrades)
            {
                closetrades.Add(new TradeSaveClass(trade));
            }

            var globals = new List<ReportAdsPropertyStr>();
            foreach (var global in globalVars)
            {
                globals.Add(new ReportAdsPropertyStr(global));
            }

            var reportSaveClass = new ReportSaveClass
            {
                Worker = worker,
                Signals = points,
                OpenTrades = opentrades,
                CloseTrades = closetrades,
                GlobalVars = globals,
                Messages = messages
            };

            return reportSaveClass;
        }

        public SignalSaverType SaverType
        {
            get { return SignalSaverType.Fake; }
        }

        /// <summary>
        /// Attaches the current worker to every stored signal before returning the list itself.
        /// </summary>
        public List<SignalPoint> GetAllSignalPoints()
        {
            foreach (var signal in signals)
            {
                signal.MTS = Mts;
            }
            return signals;
        }

        public void AddSignalPoint(SignalPoint item)
        {

        }

        public void AddSignalPoints(List<SignalPoint> items)
        {
        }

        public void UpdateSignalPoint(SignalPoint item)
        {
        }

        /// <summary>
        /// Keeps only trades whose SID is a key in signals and links each to its signal. The stored
        /// trade objects themselves are changed and returned.
        /// </summary>
        public List<PseudoTrade> GetAllOpenTrades(SortedDictionary<int, SignalPoint> signals)
        {
            var trades = openTrades.Where(t => signals.ContainsKey(t.SID)).ToList();

            foreach (var trade in trades)
            {
                trade.Signal = signals[trade.SID];
            }

            return trades;
        }

        public void AddOpenTrade(PseudoTrade item)
        {

        }

        public void AddOpenTrades(List<PseudoTrade> items)
        {
        }

        public List<PseudoTrade> GetAllCloseTrades(SortedDictionary<int, SignalPoint> signals)
        {
            var trades = closeTrades.Where(t => signals.ContainsKey(t.SID)).ToList();

            foreach (var trade in trades)
            {
                trade.Signal = signals[trade.SID];
            }

            return trades;
        }

        public void AddCloseTrade(PseudoTrade item)
        {

        }

        public void AddCloseTrades(List<PseudoTrade> items)
        {
        }

        public void ClearAllItems()
        {
        }

        /// <summary>
        /// Returns a task that has already completed, since nothing is ever queued.
        /// </summary>
        public Task WaitSaver(int timeToStart = 0)
        {
            TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
            tcs.SetResult(0);
            return tcs.Task;
        }

        /// <summary>
        /// Conversion to another saver is not supported and always reports false.
        /// </summary>
        public bool ConvertTo(ITradeSignalSaver workerSaver)
        {
            return false;
        }
    }
}
