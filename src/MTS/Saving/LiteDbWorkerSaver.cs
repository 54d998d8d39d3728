/*
 * Stores trading robots and their global variables in a single LiteDB file and rebuilds the robots
 * from it on load. Each call opens its own connection inside the static dbLocker, so calls on any
 * instance run one at a time. Robots are saved as WorkerSaveObject records keyed by MTSID, with
 * parameters, inputs and securities flattened into '#'-separated strings by MyBWriter and read
 * back by MyBReader. Most writes run as background tasks that report failures through the logger
 * and OnSeriousError; loading and adding run on the caller's thread. GetAllWorkers rebuilds each
 * robot through GetWorker, which may recompile its strategy and flag the record to be written
 * back.
 */
#region Using directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using LiteDB;

#endregion

namespace MTS.Saving
{
    /// <summary>
    /// Persists robots and their global variables in one LiteDB file; every database touch of all
    /// instances (each GetWorkerSaver is one: a robot's fill and its state change save side by side,
    /// each reading and writing back the whole record) is serialized through dbLocker, and each
    /// operation opens and disposes its own connection.
    /// </summary>
    public class LiteDbWorkerSaver : IWorkerSaver, IBaseSaver<IWorkerSaver>
    {
        #region Константы

        /// <summary>
        /// Название коллекции со сведениями о глобальных переменных
        /// </summary>
        const string CollectionNameGlobalVars = "GlobalVars";

        /// <summary>
        /// Название коллекции о Мишеньках
        /// </summary>
        const string CollectionNameWorkers = "Workers";

        #endregion

        #region Методы

        /// <summary>
        /// Получить соединение
        /// </summary>
        LiteDatabase GetDbConnection()
        {
            // Only the file name is used by the format string; the second argument has no
            // placeholder and is ignored. Shared, as LiteDB 4 opened a file: each GetWorkerSaver
            // is a saver of its own (a robot saves after its signal and after its fill).
            return new LiteDatabase(String.Format(@"filename={0};connection=shared", DbFileName, System.Reflection.Assembly.GetCallingAssembly().ManifestModule.ScopeName));
        }
        #endregion

        #region Конструкторы

        static LiteDbWorkerSaver()
        {
            // The mapping is registered on the process-wide BsonMapper.Global in the static
            // constructor, so it is in place before any instance opens a connection, and it also
            // applies to every other LiteDB use in the process that maps these types.
            var mapper = BsonMapper.Global;
            mapper.RegisterType<TA.Script.AdsPropertyStr>
            (
                serialize: (aps) => new BsonDocument
                {
                    ["MTSID"] = aps.MTSID,
                    ["Name"] = aps.Name,
                    ["Type"] = aps.Type.ToString(),
                    ["ValueStr"] = aps.ValueStr ?? string.Empty
                },
                deserialize: (bson) =>
                {
                    // A stored value that is not a document, such as a BSON null, maps back to a
                    // null item rather than throwing.
                    BsonDocument document = bson as BsonDocument;
                    if (document == null)
                        return null;
                    // The type was stored as Type.ToString(), the full name such as System.Int32,
                    // and is turned back into a Type by Type.GetType. ValueStr is never null in
                    // storage, because serialize writes an empty string in its place.
                    return new TA.Script.AdsPropertyStr(
                        document["MTSID"].AsInt32,
                        document["Name"].AsString,
                        Type.GetType(document["Type"].AsString),
                        document["ValueStr"].AsString);
                }
            );
            /*
             * Поставить индексы, дабы ускорить в будущем.
             */

            mapper.Entity<WorkerSaveObject>()
                .Id(x => x.MTSID, false);
        }

        #endregion

        // Блокировка при операциях с БД
        private static object dbLocker = new object();

        /// <summary>
        /// Used only by RunActionAsyncWithLoggingErrors to report failed background actions.
        /// </summary>
        private ILogger logger;

        /// <summary>
        /// The file always sits under the application's MTS folder, so every instance points at the
        /// same database that dbLocker guards.
        /// </summary>
        public LiteDbWorkerSaver(ILogger logger)
        {
            this.logger = logger;
            dbFileName = System.IO.Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.MTS, "MtsesAtWork.rdb");
        }

        /// <summary>
        /// Tells callers which storage kind this saver is; the value is fixed.
        /// </summary>
        public WorkerSaverType SaverType
        {
            get { return WorkerSaverType.LiteDb; }
        }

        // Имя файла с сохраненными мишеньками
        private readonly string dbFileName;
        /// <summary>
        /// Exposes the full path of the database file.
        /// </summary>
        public string FileName
        {
            get { return DbFileName; }
        }

        /// <summary>
        /// Имя файла с сохраненными мишеньками.
        /// </summary>
        private string DbFileName
        {
            get { return dbFileName; }
        }

        #region IWorkerSaver Members

        /// <summary>
        /// Fire-and-forget: returns as soon as the task is queued. The continuation runs only if
        /// the action faults. It logs the inner exception when one exists, otherwise the flattened
        /// AggregateException, and passes that flattened exception, the message and mtsid to
        /// OnSeriousError.
        /// </summary>
        public void RunActionAsyncWithLoggingErrors(System.Action action, string type, int mtsid)
        {
            System.Threading.Tasks.Task.Factory.StartNew(action)
                .ContinueWith((tsk) => 
                    {
                        // Flatten merges nested AggregateExceptions, so InnerException is the
                        // first real failure from the action.
                        var ex = tsk.Exception.Flatten();
                        logger.LogToMessages(string.Format("Ошибка. {0}.", type), mtsid);
                        logger.LogToFile(String.Format("Ошибка. {0}. {1}", type, ex.InnerException != null ? ex.InnerException.ToString() : ex.ToString()), ex.InnerException != null ? ex.InnerException : ex);
                        if (OnSeriousError != null)
                            OnSeriousError(ex, type, mtsid);
                    }, 
                    System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Добавить или обновить глобальные переменные
        /// </summary>
        public void CreateUpdateGlobalVars(List<TA.Script.AdsPropertyStr> globalVars)
        {
            // The owner id comes from the first item only, so all items in one call are expected
            // to share a single MTSID. An empty or null list gives 0.
            int mtsid = 0;
            if (globalVars != null && globalVars.Count > 0)
                mtsid = globalVars[0].MTSID;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код

                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        var gvsItems = db.GetCollection<TA.Script.AdsPropertyStr>(CollectionNameGlobalVars);
                        // Stored rows and new items are both sorted by Name before comparing,
                        // because the order in storage and in the list can differ.
                        List<TA.Script.AdsPropertyStr> gvsDb = gvsItems.Find(Query.EQ("MTSID", mtsid)).OrderBy(s => s.Name).ToList();
                        var ordered = globalVars.OrderBy(s => s.Name).ToList();

                        // Both sides are sorted by Name so Zip pairs items one-to-one; equal count
                        // and equal names and values in order means nothing changed and the write is
                        // skipped. Example: 3 stored, 3 new, one ValueStr differs, so all 3 are
                        // deleted and reinserted.
                        bool isSlyChanges = gvsDb.Count == ordered.Count;
                        if (isSlyChanges)
                        {
                            foreach (var it in gvsDb.Zip(ordered, (first, second) => new { db = first, sav = second }))
                            {
                                if (it.db.Name != it.sav.Name || it.db.ValueStr != it.sav.ValueStr)
                                {
                                    isSlyChanges = false;
                                    break;
                                }
                            }
                        }

                        // The whole set for this MTSID is replaced, so an item missing from the
                        // new list is removed from storage as well.
                        if (!isSlyChanges)
                        {
                            gvsItems.DeleteMany(Query.EQ("MTSID", mtsid));
                            gvsItems.Insert(globalVars);
                        }
                    }
                }
                #endregion
            },"Не удалось сохранить глобальные переменные", mtsid);
        }

        /// <summary>
        /// Вернуть все глобальные переменные
        /// </summary>
        /// <returns></returns>
        public List<TA.Script.AdsPropertyStr> GetGlobalVars(int mtsId)
        {
            // Runs at once on the caller's thread, unlike the queued write in
            // CreateUpdateGlobalVars. A read issued right after a save can still return the old
            // values if that write has not yet taken dbLocker.
            lock (dbLocker)
            {
                #region Код
                CreateDirectory();
                using (var db = GetDbConnection())
                {
                    // Получить коллекцию данных о глобальные переменные
                    var gvsItems = db.GetCollection<TA.Script.AdsPropertyStr>(CollectionNameGlobalVars);

                    /* 
                     * Возвращаем глобальные переменные
                     */
                    return gvsItems.Find(Query.EQ("MTSID", mtsId)).ToList();
                }
                #endregion 
            }
        }

        /// <summary>
        /// Пересоздать коллекции в БД
        /// </summary>
        private void RecreateCollections()
        {
            using (var db = GetDbConnection())
            {
                // Получить коллекцию из данных
                var workerCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                var workersItemsDb = workerCollection.FindAll().ToList();

                var ids = workersItemsDb.Select(wso => wso.MTSID).ToList();

                var gvsItems = db.GetCollection<TA.Script.AdsPropertyStr>(CollectionNameGlobalVars);
                var gvsItemsDb = gvsItems.FindAll().ToList();
                var idsGVs = gvsItemsDb.Select(gv => gv.MTSID).Distinct().ToList();

                var idsForDelete = idsGVs.Except(ids).ToList();

                db.DropCollection(CollectionNameWorkers);
                foreach (var item in workersItemsDb)
                {
                    db.GetCollection<WorkerSaveObject>(CollectionNameWorkers).Insert(item);
                }
                
                db.DropCollection(CollectionNameGlobalVars);
                foreach (var item in gvsItemsDb)
                {
                    if (!idsForDelete.Contains(item.MTSID))
                        db.GetCollection<TA.Script.AdsPropertyStr>(CollectionNameGlobalVars).Insert(item);
                }
            }
        }

        /// <summary>
        /// Loads every stored robot. Records that GetWorker cannot rebuild return a null worker and
        /// are left out, so the result can be shorter than the collection. The order of the result
        /// is not the stored order.
        /// </summary>
        public List<MTSWorker> GetAllWorkers()
        {
            lock (dbLocker)
            {
                // ConcurrentBag is used because the Parallel.ForEach bodies below add to it from
                // several threads at once.
                ConcurrentBag<MTSWorker> res = new ConcurrentBag<MTSWorker>();
                CreateDirectory();
                using (var db = GetDbConnection())
                {
                    // Получить коллекцию из данных
                    var workerCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                    List<WorkerSaveObject> workersItemsDb = workerCollection.FindAll().ToList();

                    var parOptions = new System.Threading.Tasks.ParallelOptions();
                    // Leaves one core free, e.g. 8 cores give 7 workers. The Math.Max keeps it at
                    // least 1 on a single-core machine.
                    parOptions.MaxDegreeOfParallelism = Math.Max(1, Environment.ProcessorCount - 1);

                    System.Threading.Tasks.Parallel.ForEach(
                        workersItemsDb, 
                        parOptions,
                        (item) =>
                        {
                            // Calls GetWorker, which may use the compiler under obtainLock. Only
                            // the construction runs in parallel; the database was fully read into
                            // workersItemsDb before the loop.
                            WorkerNeedUpdate workerNeedUpdate = GetWorker(item);
                            if (workerNeedUpdate.Worker != null)
                            {
                                // UpdateWorker only queues a task that needs dbLocker, which this
                                // method still holds. Such write-backs therefore run after loading
                                // finishes and the lock is released.
                                if (workerNeedUpdate.NeedUpdate)
                                {
                                    // Если была конвертация - записать в БД обратно
                                    UpdateWorker(workerNeedUpdate.Worker);
                                }
                                res.Add(workerNeedUpdate.Worker);
                            }
                        }
                    );

                    return res.ToList();
                }
            }
        }

        /// <summary>
        /// Rebuilds a live robot from a stored record and reports whether InitFromDeserialize
        /// converted it, which tells the caller to write it back. On any failure outside the three
        /// inner try blocks it returns a null worker rather than throwing.
        /// </summary>
        public static WorkerNeedUpdate GetWorker(WorkerSaveObject workerDb)
        {
            MTSWorker worker = null;
            bool isConverted = false;

            try
            {
                WorkerHelper.WorkerConstructorParams workerConParams = new WorkerHelper.WorkerConstructorParams(
                    workerDb.StrategyName,
                    workerDb.SignalsCountDb,
                    (TA.Script.WorkingStates)workerDb.StateOfWork
                    );

                TA.Script.WorkingModes workingMode = (TA.Script.WorkingModes)workerDb.WorkingMode;
                // Auto and Replay build robots from the stored strategy name, signal count and
                // state. Testing and FromFile both get a MTSWorkerTesting built without those
                // values.
                switch (workingMode)
                {
                    case TA.Script.WorkingModes.Auto: worker = new MTSWorkerAdviser(workerConParams); break;
                    case TA.Script.WorkingModes.Replay: worker = new MTSWorkerReal(workerConParams); break;
                    case TA.Script.WorkingModes.Testing:
                    case TA.Script.WorkingModes.FromFile: worker = new MTSWorkerTesting(); break;
                }

                // A stored mode outside the four handled cases leaves worker null. The record is
                // skipped with NeedUpdate false, so nothing is written back.
                if (worker == null)
                    return new WorkerNeedUpdate(null, false);

                // Наследованные
                worker.ID = new Guid(workerDb.GUID);
                worker.StrategyPseudonym = workerDb.StrategyPseudonym;
                worker.PortfolioName = workerDb.PortfolioName;
                worker.MTSID = workerDb.MTSID;
                worker.CountedBars = workerDb.CountedBars;
                worker.LimitType = (TA.Script.LimitsControl)workerDb.LimitType;
                worker.MaxLong = workerDb.MaxLong;
                worker.MinShort = workerDb.MinShort;
                // The stored int goes through sbyte before the enum cast, so only its low 8 bits,
                // read as signed, reach the enum; e.g. 255 becomes -1.
                worker.OrderType = (SELRABEX.Common.DataStructures.OrderType)(sbyte)workerDb.OrderType;
                worker.ReactionMode = (TA.Script.MTSReaction)workerDb.ReactionMode;
                worker.ReportType = (ReportType)workerDb.ReportType;
                worker.CommissionType = (TA.Script.SlippageTypes)workerDb.CommissionType;
                worker.Commission = workerDb.Commission;
                worker.RepoCommission = workerDb.RepoCommission;
                worker.SlippageType = (TA.Script.SlippageTypes)workerDb.SlippageType;
                worker.OrderSlippage = workerDb.OrderSlippage;
                worker.SignalSaverType = (SignalSaverType)workerDb.SignalSaverType;                
                
                // Собственные
                string strategyName = workerDb.ItemName;

                // Parameters, inputs and securities come back in the order they were written by
                // GetObjectForSave, one object per '#'-separated part.
                List<TA.Script.AdsFuncParameter> parameters = GetParameters(workerDb.Parameters);
                foreach (var param in parameters)
                    worker.Parameters.Add(param);

                var inputs = GetInputs(workerDb.Inputs);
                foreach (var inp in inputs)
                    worker.AddInput(inp);

                var securities4Trade = GetSecurities(workerDb.Securities4Trade);
                foreach (var sec in securities4Trade)
                    worker.AddSecurity(sec);

                worker.StartTime = workerDb.StartTime;
                // DateTime.MinValue marks a record with no saved activity, so the worker's own
                // LastActivity is kept in that case.
                if (workerDb.LastActivity != DateTime.MinValue)
                {
                    worker.LastActivity = workerDb.LastActivity;
                }
                int idSubAccount = workerDb.IdSubAccount;
                int cpos = workerDb.CurrentPosition;
                double avgPrice = workerDb.AveragePrice;
                int iLastNativeSignalID = workerDb.LastSignalID;
                // The stored SignalID is the last one used, so the restored robot continues from
                // the next number; e.g. stored 41 gives 42.
                int signalID = workerDb.SignalID + 1;
                double money = workerDb.SystemMoney;

                worker.SetLiveBarTimeout(workerDb.LiveBarTimeout);
                // Its result is the only source of isConverted, and so of the NeedUpdate flag that
                // GetAllWorkers acts on.
                isConverted = worker.InitFromDeserialize(avgPrice, cpos, money, signalID, iLastNativeSignalID,
                                                         idSubAccount);
                worker.OrderDeviation = workerDb.OrderDeviation;
                worker.OrderStopPrice = workerDb.OrderStopPrice;
                worker.NotifyChat = workerDb.NotifyChat;

                // Могло не быть ранее сохранено
                try
                {
                    // Failures here are logged and swallowed, so a robot with unreadable stop
                    // rules still loads, only without them.
                    string srSerialized = workerDb.StopRules;
                    if (!String.IsNullOrWhiteSpace(srSerialized))
                    {
                        worker.SetStopRules(StopRulesList.CreateByDeserialize(srSerialized));
                    }
                }
                catch (Exception ex)
                {
                    SELRABEX.Common.Helpers.LogFileManager.AddError("SetStopRules. Initialization error", ex, "error");
                }

                // Могло не быть ранее сохранено
                try
                {
                    // Same as the stop rules: a bad or empty time-rules string leaves the worker
                    // without a time schedule but still valid.
                    string timerSerialized = workerDb.TimeRules;
                    if (!String.IsNullOrWhiteSpace(timerSerialized))
                    {
                        worker.SetTimeManagementList(TimeManagementRulesList.CreateByDeserialize(timerSerialized), true);
                    }
                }
                catch (Exception ex)
                {
                    SELRABEX.Common.Helpers.LogFileManager.AddError("SetTimeManagement. Initialization error", ex, "error");
                }

                // Перекомпиляция если было прописано
                try
                {
                    // Only records that carry strategy source are recompiled. Records without it
                    // keep the item chosen by the constructor from StrategyName.
                    string strategySrc = workerDb.Src;
                    if (!String.IsNullOrWhiteSpace(strategySrc))
                    {
                        System.Reflection.Assembly strategyAsm = null;
                        TA.Script.MTSItem newCopyMT = null;

                        // obtainLock is static, so across all instances and the parallel load in
                        // GetAllWorkers only one strategy is obtained and built at a time.
                        lock (obtainLock)
                        {
                            newCopyMT = TA.Script.ScriptsManager.Instance.ObtainNewStrategy(strategyName, strategySrc, strategyAsm);
                            var errors = new List<System.CodeDom.Compiler.CompilerError>();
                            // DoBuild signals failure by returning null. Turning that into an
                            // exception carrying all compiler messages sends it to the catch
                            // below.
                            newCopyMT.Binary.Assembly = TA.Script.ScriptCompiler.DoBuild(newCopyMT.Binary, out _, errors, false)
                                ?? throw new InvalidOperationException(string.Join("; ", errors.Select(e => e.ErrorText)));
                            worker.SetItem(newCopyMT, false, true);
                        }

                        // Parameters are reset and rebuilt after SetItem because the newly
                        // compiled item replaces the one they were made for.
                        worker.ResetParameters();
                        worker.InitParameters();
                    }
                }
                catch (Exception ex)
                {
                    // ошибка — сохраняем объект не конвертированным
                    worker.WorkerSaveObject = workerDb;
                    // On a failed compile the robot is still returned, carrying its original
                    // stored record.
                    SELRABEX.Common.Helpers.LogFileManager.AddError("DeserializeMTS. Compilation error", ex, "error");
                }
            }
            catch (Exception ex)
            {
                // Reached on errors such as an unparsable GUID or a malformed parameter, input or
                // security string. The null worker makes GetAllWorkers drop the record.
                worker = null; // Необходимо пометить, что экземпляр невалидный.
                SELRABEX.Common.Helpers.LogFileManager.AddError("DeserializeMTS", ex, "error");
            }

            // NeedUpdate reflects only InitFromDeserialize; a recompile alone does not make
            // GetAllWorkers write the robot back.
            return new WorkerNeedUpdate(worker, isConverted);
        }


        /// <summary>
        /// Turns a timeframe number into a label: negative values count seconds and smaller
        /// positive values count minutes. Examples: -30 gives "30S", 15 gives "15M", 240 gives
        /// "4H", 90 gives "1H" through integer division, and 1440 or more gives an empty string.
        /// </summary>
        public static string GetTFName(int timeFrame)
        {
            if (timeFrame < 0)
                return String.Format("{0}S", Math.Abs(timeFrame));
            if (timeFrame < 60)
                return String.Format("{0}M", timeFrame);
            if (timeFrame < 1440)
                return String.Format("{0}H", (timeFrame / 60));

            return string.Empty;
        }

        #region Конвертация

        /// <summary>
        /// Reverses the '#'-joined format written by GetObjectForSave. A null string gives an empty
        /// list.
        /// </summary>
        public static List<TA.Script.AdsFuncParameter> GetParameters(string parametersStr)
        {
            List<TA.Script.AdsFuncParameter> parameters = new List<TA.Script.AdsFuncParameter>();
            if (parametersStr != null)
            {
                #region Код
                // RemoveEmptyEntries drops empty parts, so an empty string yields no parameters;
                // e.g. "a;1#b;2" yields two parameter objects.
                string[] paramStrs = parametersStr.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < paramStrs.Count(); i++)
                {
                    TA.Script.AdsFuncParameter param = new TA.Script.AdsFuncParameter();
                    // MyBReader splits one object's text on ';' and hands the parts out in order.
                    // Each Read call takes the next part, so Deserialize must read fields in the
                    // order Serialize wrote them.
                    param.Deserialize(new MyBReader(paramStrs[i]));
                    parameters.Add(param);
                }
                #endregion
            }
            return parameters;
        }

        /// <summary>
        /// Same scheme as GetParameters, applied to the securities a robot trades.
        /// </summary>
        public static List<TA.Script.AdsSecurity> GetSecurities(string securitiesStr)
        {
            List<TA.Script.AdsSecurity> securities = new List<TA.Script.AdsSecurity>();
            if (securitiesStr != null)
            {
                #region Код
                string[] securityStr = securitiesStr.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < securityStr.Count(); i++)
                {
                    TA.Script.AdsSecurity security = new TA.Script.AdsSecurity();
                    security.Deserialize(new MyBReader(securityStr[i]));
                    securities.Add(security);
                }
                #endregion
            }
            return securities;
        }

        /// <summary>
        /// Same scheme as GetParameters, applied to the robot's inputs.
        /// </summary>
        public static List<TA.Script.AdsInput> GetInputs(string inputsStr)
        {
            List<TA.Script.AdsInput> inputs = new List<TA.Script.AdsInput>();
            if (inputsStr != null)
            {
                #region Код
                string[] inputStrs = inputsStr.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < inputStrs.Count(); i++)
                {
                    TA.Script.AdsInput input = new TA.Script.AdsInput();
                    input.Deserialize(new MyBReader(inputStrs[i]));
                    inputs.Add(input);
                }
                #endregion
            }
            return inputs;
        }
        #endregion

        /// <summary>
        /// Сохранить список мишенек в БД.
        /// </summary>
        public void AddWorkers(List<MTSWorker> workers)
        {
            // Runs synchronously under dbLocker, so it waits for any queued write that holds the
            // lock. It uses Insert, so an MTSID already stored as the _id makes LiteDB reject that
            // robot with a duplicate-key error.
            lock (dbLocker)
            {
                #region Код
                
                CreateDirectory();
                using (var db = GetDbConnection())
                {
                    // Получить коллекцию из данных
                    foreach (var worker in workers)
                    {
                        // Serialization, including reading the strategy binary from disk, happens
                        // while dbLocker is held.
                        WorkerSaveObject objectForSave = GetObjectForSave(worker);

                        // Getting the collection again on each pass is harmless: it only returns a
                        // handle, and the first insert creates the collection.
                        ILiteCollection<WorkerSaveObject> parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);

                        // Сохранить объекты (будет автоматически создана коллекция)
                        parentCollection.Insert(objectForSave);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Flattens a robot for storage and does not touch the database. Each list becomes one
        /// string: fields joined by ';' and objects joined by '#'.
        /// </summary>
        public static WorkerSaveObject GetObjectForSave(MTSWorker worker)
        {
            /// Сохранение в потоке
            /// https://msdn.microsoft.com/en-us/library/85hb9b2b(v=vs.110).aspx
            ///
            MyBWriter bwParams = new MyBWriter();
            foreach (TA.Script.AdsFuncParameter param in worker.Parameters)
            {
                param.Serialize(bwParams);
                // EndOfObject replaces the last ';' with '#', so two parameters "a" and 1, "b" and
                // 2 become "a;1#b;2" once GetResult strips the final '#'.
                bwParams.EndOfObject();
            }
            MyBWriter bwInputs = new MyBWriter();
            foreach (var input in worker.Inputs)
            {
                input.Serialize(bwInputs);
                bwInputs.EndOfObject();
            }
            MyBWriter bwSecurities = new MyBWriter();
            foreach (var sec_ in worker.GetSecurities4Trade())
            {
                sec_.Serialize(bwSecurities);
                bwSecurities.EndOfObject();
            }

            /// Для запуска требуется библиотека (бинарники)
            byte[] bin = null;
            string src = null;
            // Bin stays null when there is no item, no binary, or its file is missing. Src stays
            // null without an item, and GetWorker then skips recompiling.
            if (worker.Item != null)
            {
                src = worker.Item.Source;
                if (worker.Item.Binary != null)
                {
                    string binPath = worker.Item.Binary.BinaryPath;
                    if (System.IO.File.Exists(binPath))
                    {
                        bin = System.IO.File.ReadAllBytes(binPath);
                    }
                }
            }

            /// <see cref="https://msdn.microsoft.com/en-us/library/vstudio/bb397680%28v=vs.100%29.aspx"/>
            WorkerSaveObject objectForSave = new WorkerSaveObject(worker)
            {
                /// Параметры (умеет записывать в поток)
                Parameters = bwParams.GetResult(),

                /// Ресурсы входа (додовь и выходов) (умеет записывать в поток)
                Inputs = bwInputs.GetResult(),

                /// Ресурсы входа (додовь и выходов) (умеет записывать в поток)
                Securities4Trade = bwSecurities.GetResult(),

                /// Бинарники
                Bin = bin,
                Src = src
            };
            // Field values other than these five come from the WorkerSaveObject constructor.
            return objectForSave;

        }

        /// <summary>
        /// Добавить робота
        /// </summary>
        public void AddWorker(MTSWorker worker)
        {
            // Synchronous like AddWorkers; it wraps the single robot in a list.
            this.AddWorkers(new List<MTSWorker> { worker });
        }

        /// <summary>
        /// Удалить робота из базы.
        /// </summary>
        public void RemoveWorker(MTSWorker worker)
        {
            // A null robot is ignored before any task is queued, because the messages built below
            // read its properties.
            if (worker == null)
                return;

            // Deletes by MTSID, which is the record's _id through the static mapping, and then
            // removes that robot's global variables in the same connection.
            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код

                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection(CollectionNameWorkers);
                        // Удалить робота по ID
                        parentCollection.Delete(worker.MTSID);

                        // Удалить глобальные переменные
                        var gvCollection = db.GetCollection(CollectionNameGlobalVars);
                        gvCollection.DeleteMany(Query.EQ("MTSID", worker.MTSID));
                    }
                }
                #endregion               
            }, string.Format("Не удалось удалить советник/робот {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Обновить робота в базе.
        /// </summary>
        public void UpdateWorker(MTSWorker worker)
        {
            // Refreshes a stored robot's runtime state: position, prices, signal ids, money and
            // times. Robots with no stored record are left unsaved, because the lookup below
            // returns without inserting.
            if (worker == null)
                return;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        // Read-modify-write of the whole record. Running under dbLocker keeps it
                        // from interleaving with the other Update* tasks that touch other fields
                        // of the same record.
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        // A robot disposed between queuing and running is not saved, so its stored
                        // state stays as it was.
                        if (worker == null || worker.IsDisposed)
                            return;

                        // Для завершенность пересохраняем другие параметры
                        // Текущая позиция и пересохранение
                        foundWorkerObject.CurrentPosition = worker.CurrentPosition;
                        foundWorkerObject.AveragePrice = worker.AveragePrice;
                        foundWorkerObject.LastSignalID = worker.LastSignalId;
                        foundWorkerObject.SignalID = worker.SignalID;
                        foundWorkerObject.SystemMoney = worker.SystemMoney;
                        foundWorkerObject.SignalSaverType = (int) worker.SignalSaverType;
                        foundWorkerObject.StartTime = worker.StartTime;
                        foundWorkerObject.LastActivity = worker.LastActivity;

                        int countSignals = worker.GetSignalsCount();
                        // The stored count only grows. If the worker's SignalsCountDb is 10, a
                        // count of 12 is stored, while a count of 8 leaves the stored value
                        // unchanged.
                        if (countSignals > worker.SignalsCountDb)
                        {
                            foundWorkerObject.SignalsCountDb = countSignals;
                        }
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить советник/робот {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Обновить робота в базе.
        /// </summary>
        public void UpdateWorkerStateOfWork(MTSWorker worker)
        {
            // Saves only StateOfWork. GetWorker reads it back into the constructor parameters of
            // Auto and Replay robots.
            if (worker == null)
                return;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        // Missing records are not created here either; only AddWorker or
                        // AddWorkers inserts.
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        // Для завершенность пересохраняем другие параметры
                        // Текущая позиция и пересохранение
                        foundWorkerObject.StateOfWork = (int)worker.StateOfWork;
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить состояние советника/робота {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Обновить робота в базе.
        /// </summary>
        public void UpdateWorkerParameters(MTSWorker worker)
        {
            if (worker == null)
                return;

            // Replaces only the stored parameter string; inputs, securities and the other fields
            // keep their stored values.
            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    // Parameters are serialized inside the task, so the stored string reflects the
                    // worker at the moment the task runs, not at the moment of the call.
                    MyBWriter bwParams = new MyBWriter();
                    foreach (TA.Script.AdsFuncParameter param in worker.Parameters)
                    {
                        param.Serialize(bwParams);
                        bwParams.EndOfObject();
                    }

                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        // Для завершенность пересохраняем другие параметры
                        // Текущая позиция и пересохранение
                        foundWorkerObject.Parameters = bwParams.GetResult();
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить параметры советника/робота {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Saves the long and short limits, the order slippage and the display pseudonym. Like the
        /// other updates, it does nothing when no record has this MTSID.
        /// </summary>
        public void UpdateWorkerLimitParameters(MTSWorker worker)
        {
            if (worker == null)
                return;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        foundWorkerObject.MaxLong = worker.MaxLong;
                        foundWorkerObject.MinShort = worker.MinShort;
                        foundWorkerObject.OrderSlippage = worker.OrderSlippage;
                        foundWorkerObject.StrategyPseudonym = worker.StrategyPseudonym;
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить предельную позицию советника/робота {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Stores the robot's stop rules as a serialized string; GetWorker restores it through
        /// StopRulesList.CreateByDeserialize when the string is not blank.
        /// </summary>
        public void UpdateWorkerStopRules(MTSWorker worker)
        {
            if (worker == null)
                return;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        foundWorkerObject.StopRules = worker.GetStopRulesSerialized();
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить правила остановки советника/робота {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Stores the time-management rules as a string; GetWorker restores it through
        /// TimeManagementRulesList.CreateByDeserialize.
        /// </summary>
        public void UpdateWorkerTimePeriods(MTSWorker worker)
        {
            if (worker == null)
                return;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        foundWorkerObject.TimeRules = worker.GetTimeManagementListSerialized();
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить интервалы работы советника/робота {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Обновить робота в базе.
        /// </summary>
        public void UpdateWorkerReportType(MTSWorker worker)
        {
            // Saves the report type together with the current average price and system money.
            if (worker == null)
                return;

            RunActionAsyncWithLoggingErrors(() => 
            {
                #region Код
                lock (dbLocker)
                {
                    CreateDirectory();
                    using (var db = GetDbConnection())
                    {
                        // Получить коллекцию из данных
                        var parentCollection = db.GetCollection<WorkerSaveObject>(CollectionNameWorkers);
                        WorkerSaveObject foundWorkerObject = parentCollection.FindById(worker.MTSID);
                        if (foundWorkerObject == null)
                            return;

                        foundWorkerObject.AveragePrice = worker.AveragePrice;
                        foundWorkerObject.SystemMoney = worker.SystemMoney;

                        foundWorkerObject.ReportType = (int) worker.ReportType;
                        
                        // Обновить данные для текущего робота
                        parentCollection.Update(foundWorkerObject);
                    }
                }
                #endregion
            }, string.Format("Не удалось обновить тип отчета {0}", worker.StrategyName), worker.MTSID);
        }

        /// <summary>
        /// Raised from the fault continuation of background writes, with the flattened exception,
        /// the failed action's message and the robot's MTSID.
        /// </summary>
        public event Action<Exception, String, int> OnSeriousError;


        public bool ConvertTo(IWorkerSaver workerSaver)
        {
            return false;
        }

        #endregion

        // Создать директорию если такой нет
        private void CreateDirectory()
        {
            // Called before each connection is opened, so the folder that holds the file exists
            // first.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(DbFileName)))
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(DbFileName));
        }
        /// <summary>
        /// Drops both collections under dbLocker; the next insert recreates them.
        /// </summary>
        public void ClearAllItems()
        {
            lock (dbLocker)
            {
                #region Код
                CreateDirectory();
                using (var db = GetDbConnection())
                {
                    // Удаление коллекций в БД
                    db.DropCollection(CollectionNameGlobalVars);
                    db.DropCollection(CollectionNameWorkers);
                }
                #endregion
            }
        }

        /// <summary>
        /// Static, so recompiles from every instance and from the static GetWorker share it.
        /// </summary>
        private static readonly object obtainLock = new object();

        /// <summary>
        /// The returned task completes once it can take dbLocker, which happens after whoever holds
        /// the lock at that moment lets go.
        /// </summary>
        public System.Threading.Tasks.Task WaitSaver(int timeToStart = 0)
        {
            // A positive delay blocks the calling thread before the waiting task is even started.
            if (timeToStart > 0)
                System.Threading.Thread.Sleep(timeToStart);
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // An empty lock body: taking and releasing the lock is the whole point of the
                // wait.
                lock (dbLocker) { }
            });
        }
    }
}
