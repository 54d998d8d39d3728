/*
 * Every operation reads the whole XML list from disk, changes it in memory and writes the whole
 * list back, all under fileLocker, so no record is kept between calls. Updates go through Change,
 * which finds the record by MTSID. The conversion between MTSWorker and WorkerSaveObject comes
 * from LiteDbWorkerSaver's static helpers. ConvertTo copies the workers into another saver and
 * then moves the file aside, after which Read finds no file and returns an empty list.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using TA.Script;

namespace MTS.Saving
{
    /// <summary>
    /// The old store of the robots at work: MtsesAtWork.DB, the list of WorkerSaveObject records
    /// as XML. It is kept only to be converted into LiteDB; after the conversion the file is
    /// renamed to .bak so it is not converted twice. Global variables were never kept in it.
    /// </summary>
    public class FileWorkerSaver : IWorkerSaver
    {
        public event Action<Exception, string, int> OnSeriousError;

        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<WorkerSaveObject>));
        /// <summary>
        /// Guards each read-modify-write so that two calls on this instance cannot overwrite each
        /// other's changes.
        /// </summary>
        private readonly object fileLocker = new object();
        private readonly string fileName;

        public FileWorkerSaver()
        {
            fileName = ApplicationPaths.MTS + "MtsesAtWork.DB";
        }

        public string FileName => fileName;

        public WorkerSaverType SaverType => WorkerSaverType.File;

        private List<WorkerSaveObject> Read()
        {
            // A missing file counts as an empty store, which is also the state after ClearAllItems
            // or a successful ConvertTo.
            if (!File.Exists(fileName))
                return new List<WorkerSaveObject>();

            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return (List<WorkerSaveObject>)serializer.Deserialize(stream);
            }
        }

        private void Write(List<WorkerSaveObject> items)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            // FileMode.Create truncates, so the file holds exactly the given list and nothing left
            // over from a longer older version.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, items);
            }
        }

        /// <summary>
        /// Rewrites the record of the worker with change applied; a worker not in the file is
        /// skipped.
        /// </summary>
        private void Change(MTSWorker worker, Action<WorkerSaveObject> change)
        {
            lock (fileLocker)
            {
                var items = Read();
                // Only the first record with this MTSID is changed, whereas RemoveWorker removes
                // every record that matches.
                var item = items.FirstOrDefault(i => i.MTSID == worker.MTSID);
                if (item == null)
                    return;
                change(item);
                Write(items);
            }
        }

        public List<MTSWorker> GetAllWorkers()
        {
            List<WorkerSaveObject> items;
            lock (fileLocker)
            {
                items = Read();
            }

            // Records whose conversion yields no Worker are dropped, so fewer workers can come
            // back than records are stored.
            return items.Select(LiteDbWorkerSaver.GetWorker).Where(w => w.Worker != null).Select(w => w.Worker).ToList();
        }

        public void AddWorkers(List<MTSWorker> workers)
        {
            lock (fileLocker)
            {
                var items = Read();
                // Appended without checking MTSID, so adding the same worker twice leaves two
                // records with that id.
                items.AddRange(workers.Select(LiteDbWorkerSaver.GetObjectForSave));
                Write(items);
            }
        }

        public void AddWorker(MTSWorker worker)
        {
            AddWorkers(new List<MTSWorker> { worker });
        }

        public void RemoveWorker(MTSWorker worker)
        {
            lock (fileLocker)
            {
                var items = Read();
                items.RemoveAll(i => i.MTSID == worker.MTSID);
                Write(items);
            }
        }

        public void UpdateWorker(MTSWorker worker)
        {
            // Converted once; the lambda copies only the run-state fields, leaving parameters,
            // limits, rules and report type as stored.
            var saved = LiteDbWorkerSaver.GetObjectForSave(worker);
            Change(worker, item =>
            {
                item.CurrentPosition = saved.CurrentPosition;
                item.AveragePrice = saved.AveragePrice;
                item.LastSignalID = saved.LastSignalID;
                item.SignalID = saved.SignalID;
                item.SystemMoney = saved.SystemMoney;
                item.SignalSaverType = saved.SignalSaverType;
                item.StartTime = saved.StartTime;
                item.LastActivity = worker.LastActivity;
            });
        }

        public void UpdateWorkerStateOfWork(MTSWorker worker)
        {
            Change(worker, item => item.StateOfWork = (int)worker.StateOfWork);
        }

        public void UpdateWorkerParameters(MTSWorker worker)
        {
            var saved = LiteDbWorkerSaver.GetObjectForSave(worker);
            Change(worker, item => item.Parameters = saved.Parameters);
        }

        public void UpdateWorkerLimitParameters(MTSWorker worker)
        {
            Change(worker, item =>
            {
                item.MaxLong = worker.MaxLong;
                item.MinShort = worker.MinShort;
                item.OrderSlippage = worker.OrderSlippage;
                item.StrategyPseudonym = worker.StrategyPseudonym;
            });
        }

        public void UpdateWorkerStopRules(MTSWorker worker)
        {
            Change(worker, item => item.StopRules = worker.GetStopRulesSerialized());
        }

        public void UpdateWorkerReportType(MTSWorker worker)
        {
            Change(worker, item => item.ReportType = (int)worker.ReportType);
        }

        public void UpdateWorkerTimePeriods(MTSWorker mTSWorker)
        {
            Change(mTSWorker, item => item.TimeRules = mTSWorker.GetTimeManagementListSerialized());
        }

        /// <summary>
        /// Accepts the values and drops them; GetGlobalVars answers with an empty list for any id.
        /// </summary>
        public void CreateUpdateGlobalVars(List<AdsPropertyStr> globalVars)
        {
        }

        public List<AdsPropertyStr> GetGlobalVars(int mtsId)
        {
            return new List<AdsPropertyStr>();
        }

        public void ClearAllItems()
        {
            lock (fileLocker)
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
        }

        /// <summary>
        /// Completes at once whatever timeToStart is, with nothing to wait for.
        /// </summary>
        public Task WaitSaver(int timeToStart = 0)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Moves the robots of the old file into workerSaver and renames the file to .bak.
        /// </summary>
        public bool ConvertTo(IWorkerSaver workerSaver)
        {
            try
            {
                var workers = GetAllWorkers();
                workerSaver.AddWorkers(workers);
                lock (fileLocker)
                {
                    string backup = fileName + ".bak";
                    // Any older backup is deleted first, because File.Move fails when the target
                    // already exists.
                    if (File.Exists(backup))
                        File.Delete(backup);
                    // The move happens only after AddWorkers has returned, so a failure while
                    // adding leaves the file in place for the next attempt.
                    File.Move(fileName, backup);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every failure is logged and reported through OnSeriousError with the exception,
                // a user-facing message and 0, and the method then returns false instead of
                // throwing.
                LogFileManager.AddError("FileWorkerSaver.ConvertTo", ex, "error");
                OnSeriousError?.Invoke(ex, "Не удалось перенести сохраненных роботов", 0);
                return false;
            }
        }
    }
}
