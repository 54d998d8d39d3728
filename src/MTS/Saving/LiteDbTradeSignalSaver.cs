/*
 * Stores trade signals, and the open and close pseudo-trades built on them, in one LiteDB file per
 * strategy and robot, using three collections. Writes share the dbLocker lock. Single-item adds
 * and signal updates run as background tasks, and their failures are logged and raised through
 * OnSeriousError. List inserts run on the caller's thread and throw to the caller. Reads load a
 * whole collection, so callers load signals first and pass them in keyed by id, letting trades be
 * joined to their signal by SID.
 */
using SELRABEX.Common.Helpers;
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MTS.Saving
{
    public class LiteDbTradeSignalSaver : ITradeSignalSaver, IBaseSaver<ITradeSignalSaver>
    {
        /// <summary>
        /// Raised from a failed background write with the flattened exception, the action
        /// description and the robot's MTSID.
        /// </summary>
        public event Action<Exception, string, int> OnSeriousError;

        /// <summary>
        /// All three collections live in the same file, and ClearAllItems drops all of them.
        /// </summary>
        private const string CollectionNameSignals = "Signals";
        private const string CollectionNameOpenTrades = "OpenTrades";
        private const string CollectionNameCloseTrades = "CloseTrades";

        private readonly string dbFileName;
        private IWorkerReport workerReport;
        private ILogger logger;

        private string DbFileName { get { return dbFileName; } }

        private LiteDatabase GetDbConnection()
        {
            // Every call opens a new connection, which callers dispose within a single operation.
            // shared, as LiteDB 4 opened a file
            return new LiteDatabase(string.Format("filename={0};connection=shared", DbFileName));
        }

        /// <summary>
        /// Runs once before the class is first used and configures BsonMapper.Global, which
        /// LiteDatabase uses when no mapper is passed, as in GetDbConnection.
        /// </summary>
        static LiteDbTradeSignalSaver()
        {
            // Mapping.
            BsonMapper mapper = LiteDB.BsonMapper.Global;
            // SignalID becomes the document _id with auto-id off, so callers must set it, and
            // UpdateSignalPoint's lookup depends on it. Ignored members are not stored, so loaded
            // signals keep their defaults for them.
            mapper.Entity<SignalPoint>()
                .Id(sp => sp.SignalID, false)
                .Ignore(s => s.MTS)
                .Ignore(s => s.Signal)
                .Ignore(s => s.Portfolio)
                .Ignore(s => s.SymbolObject)
                .Ignore(s => s.NameMarketBoard)
                .Ignore(s => s.SignalTime)
                .Ignore(s => s.SID)
                .Ignore(s => s.IDFI)
                .Ignore(s => s.OrderTypeName)
                .Ignore(s => s.OperationResult)
                .Ignore(s => s.OperationExecuted)
                .Ignore(s => s.Filled)
                .Ignore(s => s.IsStatusFilled)
                .Ignore(s => s.IsStatusTerminal)
                .Ignore(s => s.Up)
                .Ignore(s => s.PriceAdditional)
                .Ignore(s => s.PriceOfSignal)
                .Ignore(s => s.PriceOfOrder)
                .Ignore(s => s.PriceOfTrade)
                .Ignore(s => s.SizeOfOrder)
                .Ignore(s => s.Text)
                .Ignore(s => s.DrawingPrice)
                .Ignore(s => s.ReservePrice)
                .Ignore(s => s.SignalTextComment)
                .Ignore(s => s.OrderCancelled)
                .Ignore(s => s.OrderCancelledNotified);
            
            // Signal is not stored, so trades rely on the stored SID to be re-linked on load.
            mapper.Entity<PseudoTrade>()
                .Ignore(pt => pt.Signal)
                .Ignore(pt => pt.IsInitial)
                .Ignore(pt => pt.TypeID)
                .Ignore(pt => pt.IsClosed);
        }

        #region ITradeSignalSaver
        public SignalSaverType SaverType { get { return SignalSaverType.LiteDb; } }
        /// <summary>
        /// Serialises writes made through this instance only. WaitSaver also takes it to detect
        /// when a write has finished.
        /// </summary>
        private object dbLocker = new object();

        public LiteDbTradeSignalSaver(IWorkerReport workerReport, ILogger logger)
        {
            this.workerReport = workerReport;
            this.logger = logger;

            // The path depends on StrategyName and MTSID: each robot of a strategy keeps its own
            // file, as its signals are numbered from 1 and its trades refer to them by that number.
            this.dbFileName =
                Path.Combine(
                    ApplicationPaths.Signals,
                    workerReport.StrategyName,
                    workerReport.MTSID.ToString(),
                    "signals_trades.rdb");
        }


        public void RunActionAsyncWithLoggingErrors(Action action, string type, int mtsid)
        {
            // Returns at once and does not hand back the task. The continuation runs only if the
            // action faulted, so a successful write produces no output.
            Task.Factory.StartNew(action).ContinueWith(tsk =>
            {
                // Flatten merges nested AggregateExceptions. The first inner exception is logged
                // in place of the wrapper when there is one.
                AggregateException ae = tsk.Exception.Flatten();
                logger.LogToMessages(string.Format("Ошибка. {0}.", type), mtsid);
                logger.LogToFile(string.Format("Ошибка. {0}. {1}", type, ae.InnerException != null ? ae.InnerException.ToString() : ae.ToString()), ae.InnerException != null ? ae.InnerException : ae);
                if (this.OnSeriousError != null) this.OnSeriousError(ae, type, mtsid);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        #region SignalPoint
        public List<SignalPoint> GetAllSignalPoints()
        {
            // Makes sure the folder from the constructor path exists before the file is opened.
            CreateDirectory();
            using (LiteDatabase db = GetDbConnection())
            {
                // Rows are still filtered by MTSID, so signals saved under another strategy id in
                // the same file are left out.
                List<SignalPoint> items = 
                    db.GetCollection<SignalPoint>(CollectionNameSignals)
                        .FindAll()
                        .Where(s => s._strategyID == workerReport.MTSID)
                        .ToList();
                // MTS is ignored by the mapper, so every loaded signal is pointed back at this
                // robot's report here.
                items.ForEach(r => r.MTS = workerReport);
                return items;
            }
        }

        public void AddSignalPoint(SignalPoint item)
        {
            // The flag only changes the error text, because both paths upsert.
            UpdateSignalPoint(item, true);
        }

        /// <summary>
        /// Runs synchronously, so exceptions reach the caller. A SignalID already stored collides
        /// with the existing _id.
        /// </summary>
        public void AddSignalPoints(List<SignalPoint> items)
        {
            lock (dbLocker)
            {
                CreateDirectory();

                using (LiteDatabase db = GetDbConnection())
                {
                    ILiteCollection<SignalPoint> signals = db.GetCollection<SignalPoint>(CollectionNameSignals);
                    signals.Insert(items);
                };
            }
        }

        public void UpdateSignalPoint(SignalPoint item)
        {
            UpdateSignalPoint(item, false);
        }

        /// <summary>
        /// Reads item.MTS.MTSID on the caller's thread, before the task is queued. The lookup and
        /// the write sit under one lock, so no other write from this instance falls between them.
        /// </summary>
        private void UpdateSignalPoint(SignalPoint item, bool add)
        {
            RunActionAsyncWithLoggingErrors(() =>
            {
                lock (dbLocker)
                {
                    CreateDirectory();

                    using (LiteDatabase db = GetDbConnection())
                    {
                        ILiteCollection<SignalPoint> signals = db.GetCollection<SignalPoint>(CollectionNameSignals);
                        // Example: the first save of signal 5 finds nothing and inserts it, and a
                        // later save of signal 5 finds it and replaces the stored document.
                        if (signals.FindOne(x => x.SignalID == item.SignalID) != null)
                        {
                            signals.Update(item);
                        }
                        else
                        {
                            signals.Insert(item);
                        }
                    };
                }
            }, string.Format("Не удалось {0} сигнал", add ? "добавить" : "обновить"), item.MTS.MTSID);
        }
        #endregion

        #region PseudoTrades
        /// <summary>
        /// Keeps only trades whose SID is a key in the given dictionary. With keys {1, 2}, a stored
        /// trade with SID 3 is left out, so trades of signals filtered out earlier are skipped.
        /// </summary>
        public List<PseudoTrade> GetAllOpenTrades(SortedDictionary<int, SignalPoint> signals)
        {
            CreateDirectory();
            using (LiteDatabase db = GetDbConnection())
            {
                List<PseudoTrade> items = 
                    db.GetCollection<PseudoTrade>(CollectionNameOpenTrades)
                        .FindAll()
                        .Where(t => signals.ContainsKey(t.SID)).ToList();
                foreach (PseudoTrade item in items)
                {
                    // Restores the Signal link that the mapper does not store.
                    item.Signal = signals[item.SID];
                }
                return items;
            }
        }

        /// <summary>
        /// Wraps the trade in a one-item list and inserts it in the background. item.Signal.MTS is
        /// read on the caller's thread.
        /// </summary>
        public void AddOpenTrade(PseudoTrade item)
        {
            RunActionAsyncWithLoggingErrors(() =>
                AddOpenTrades(new List<PseudoTrade> { item }),
                "Не удалось добавить открывающую торговую операцию", item.Signal.MTS.MTSID);
        }

        /// <summary>
        /// Synchronous, unlike AddOpenTrade, so a failed insert throws to the caller.
        /// </summary>
        public void AddOpenTrades(List<PseudoTrade> items)
        {
            lock (dbLocker)
            {
                CreateDirectory();

                using (LiteDatabase db = GetDbConnection())
                {
                    db.GetCollection<PseudoTrade>(CollectionNameOpenTrades).Insert(items);
                };
            }
        }

        /// <summary>
        /// Same join by SID as GetAllOpenTrades, but over the close-trade collection.
        /// </summary>
        public List<PseudoTrade> GetAllCloseTrades(SortedDictionary<int, SignalPoint> signals)
        {
            CreateDirectory();
            using (LiteDatabase db = GetDbConnection())
            {
                List<PseudoTrade> items =
                    db.GetCollection<PseudoTrade>(CollectionNameCloseTrades)
                        .FindAll()
                        .Where(t => signals.ContainsKey(t.SID)).ToList();
                foreach (PseudoTrade item in items)
                {
                    item.Signal = signals[item.SID];
                }
                return items;
            }
        }

        /// <summary>
        /// Background counterpart of AddCloseTrades, with failures logged and raised through
        /// OnSeriousError.
        /// </summary>
        public void AddCloseTrade(PseudoTrade item)
        {
            RunActionAsyncWithLoggingErrors(() =>
                AddCloseTrades(new List<PseudoTrade> { item }),
                "Не удалось добавить закрывающую торговую операцию", item.Signal.MTS.MTSID);
        }

        public void AddCloseTrades(List<PseudoTrade> items)
        {
            lock (dbLocker)
            {
                CreateDirectory();

                using (LiteDatabase db = GetDbConnection())
                {
                    db.GetCollection<PseudoTrade>(CollectionNameCloseTrades).Insert(items);
                };
            }
        }
        #endregion

        public void ClearAllItems()
        {
            lock (dbLocker)
            {
                CreateDirectory();
                using (LiteDatabase db = GetDbConnection())
                {
                    // Any error is swallowed. If one drop throws, the collections after it in this
                    // order are not dropped.
                    try
                    {
                        db.DropCollection(CollectionNameSignals);
                        db.DropCollection(CollectionNameOpenTrades);
                        db.DropCollection(CollectionNameCloseTrades);
                    }
                    catch { }
                }
            }
        }

        private void CreateDirectory()
        {
            // The folder is taken from the full file path, so the strategy and MTSID subfolders
            // are created in one call.
            if (!Directory.Exists(Path.GetDirectoryName(DbFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(DbFileName));
            }
        }

        public bool ConvertTo(ITradeSignalSaver newTradeSignalSaver)
        {
            // Reports that no conversion took place and leaves both savers untouched.
            return false;
        }

        // this method just to wait until an active waiting thread finishes.
        public Task WaitSaver(int timeToStart = 0)
        {
            if (timeToStart > 0)
            {
                // Blocks the calling thread before the waiting task is even created.
                Thread.Sleep(timeToStart);
            }
            return Task.Factory.StartNew(() =>
            {
                // The task completes once it acquires the lock, that is, after a write holding it
                // releases it. Writes that take the lock later are not waited for.
                lock (dbLocker) { }
            });
        }
        #endregion
    }
}
