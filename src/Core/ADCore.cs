/*
 * Runs a lazily created singleton whose constructor starts three background loops: one writes
 * shared storage to the database after table loads or explicit requests, one passes table-loaded
 * notifications to subscribers in batches, and one saves aggregated chart data on a timer. Table
 * loads arrive through DataStorageShared.OnTableLoaded. Some entity types also ask for a database
 * write, and every type is queued for the delayed notification. A client disconnect or Exit wakes
 * the chart loop early, and Exit stops it after one more save. ClearDictionaries empties shared
 * storage under its lock, saves, then raises DictionariesCleared on a pool task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using SELRABEX.Common.Helpers;
using Core.Classes;
using Core.DataAggregation;
using Templates;
using SELRABEX.Common.DataStructures;
namespace Core
{
    public class ADCore
    {
        /// <summary>
        /// The instance is built on first access, so that first read also starts the worker threads
        /// and subscribes to storage and connection events.
        /// </summary>
        public static ADCore Instance
        {
            get { return instance ?? (instance = new ADCore()); }
        }
        public event EventHandler UserConfigLoaded;
        public event EventHandler UserConfigSaved;
        private ADCore()
        {
            // A new Guid is appended to the save thread's name, so each started save thread gets a
            // distinct name.
            var Thread = CoreHelper.GetThread(SaveDataThread, true, "SaveDataThread_" + Guid.NewGuid().ToString());
            Thread.Start();
            var raiseEventThread = CoreHelper.GetThread(RaiseDelaiedEventThread, true, "ADCoreRaiseDelaiedEventThread");
            raiseEventThread.Start();
            var chartThread = CoreHelper.GetThread(ChartSavingThread, true, "ADCoreChartSavingThread");
            chartThread.Start();
            DataStorageShared.OnTableLoaded += Dictionaries_OnTableLoaded;
            ConnectionManager.Instance.SocketDisconnected += Instance_SocketDisconnected;
            TextOrder.DataStorage = new DataStorageImplementation();
            CertificateTemplates.DataStorage = new DataStorageCertificatesImplementation();
            ClientSdkListener.Instance.Start();
       }

        /// <summary>
        /// Only btsc_client disconnects wake the chart loop, which then saves chart data at once
        /// instead of waiting out ChartSaveDelay.
        /// </summary>
        private void Instance_SocketDisconnected(SELRABEX.Common.Helpers.FrontEndType type, string Reason)
        {
            if (type != FrontEndType.btsc_client)
                return;

            disconnected.Set();
        }

        /// <summary>
        /// This reads the static field directly, so Instance must have been read first.
        /// </summary>
        public static Action<SELRABEX.Common.Helpers.EntityType> OnTableLoaded
        {
            get
            {
#pragma warning disable 618
                return instance.Dictionaries_OnTableLoaded;
#pragma warning restore 618
            }
        }

        public event Action<SELRABEX.Common.Helpers.EntityType> OnTableLoadedDelayed;

        /// <summary>
        /// Only the listed types ask for a database write, but every type, listed or not, is queued
        /// for OnTableLoadedDelayed.
        /// </summary>
        private void Dictionaries_OnTableLoaded(SELRABEX.Common.Helpers.EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.OrderView:
                case EntityType.ActiveOrders:
                case EntityType.HistoryOrders:
                case EntityType.ColocatedOrders:
                case EntityType.ChartTableData:
                case EntityType.ChartData:
                case EntityType.Alerts:
                case EntityType.Accounts:
                case EntityType.FinInstruments:
                case EntityType.Trades:
                case EntityType.OrderBook:
                case EntityType.ClosedPositions:
                case EntityType.OpenPositions:
                case EntityType.SettleCodeEntity:
                case EntityType.TradePeriodStatusEntity:
                case EntityType.AllowOrderStatusEntity:
                case EntityType.ContragentEntity:
                    saveDataEvent.Set();
                    break;
            }

            NotifyOnTableLoaded(entityType);
        }

        /// <summary>
        /// These handles are auto-reset, so several Set calls before a wait act as one wake-up, and
        /// a burst of loads collapses into a single save or notification.
        /// </summary>
        private readonly EventWaitHandle saveDataEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
        private readonly EventWaitHandle tableLoadedEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
        private readonly EventWaitHandle disconnected = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// This set is guarded by locking on itself, and a type loaded twice within one batch is
        /// notified only once.
        /// </summary>
        private readonly HashSet<EntityType> UpdatedTables = new HashSet<EntityType>();

        public void NotifyOnTableLoaded(EntityType entityType)
        {
            lock (UpdatedTables)
            {
                UpdatedTables.Add(entityType);
            }
            tableLoadedEvent.Set();
        }

        private void RaiseDelaiedEventThread()
        {
            try
            {
                while (true)
                {
                    tableLoadedEvent.WaitOne();
                    // задержка на принятие ответа от сервера
                    Thread.Sleep(100);
                    // The reset comes after the 100 ms pause, so it drops signals whose types are
                    // already in UpdatedTables and will be sent in this batch. A Set after the
                    // snapshot below leaves the handle signalled for the next round.
                    tableLoadedEvent.Reset();

                    // With no subscribers the set is left untouched, so queued types build up and
                    // are delivered together once a handler is attached.
                    if (OnTableLoadedDelayed != null)
                    {
                        List<EntityType> type;
                        lock (UpdatedTables)
                        {
                            type = new List<EntityType>(UpdatedTables);
                            UpdatedTables.Clear();
                        }

                        string methodOwner = string.Empty;
                        foreach (var entityType in type)
                        {
                            // The try covers the whole invocation list for one type, so a handler
                            // that throws skips the remaining handlers for that type, while the
                            // next type still runs. methodOwner names the handler that threw.
                            try
                            {
                                foreach (Action<EntityType> action in OnTableLoadedDelayed.GetInvocationList())
                                {
                                    // A static handler has no target: its declaring class is logged.
                                    methodOwner = (action.Target?.GetType() ?? action.Method.DeclaringType).ToString();
                                    action.Invoke(entityType);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogFileManager.AddError(string.Format("OnTableLoadedDelayed exception, class: {0} ", methodOwner), ex, "error");
                            }
                        }
                    }

                    // This pause limits the rate of batches. Types loaded during it stay queued
                    // with the handle signalled, so they go out together in the next batch.
                    Thread.Sleep(AppConfig.Common.GUIDictionaryRefreshDelay);
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception ex)
            {
                // Any exception other than a thread abort ends this loop for good, and no further
                // delayed notifications are raised.
                LogFileManager.AddError("RaiseDelaiedEventThread exception", ex, "error");
            }
        }

        private void ChartSavingThread()
        {
            try
            {
                while (true)
                {
                    // The wait ends either on timeout or on a disconnect or Exit signal, and in
                    // both cases a save follows.
                    disconnected.WaitOne(AppConfig.Common.ChartSaveDelay);
                    try
                    {
                        SaveChartData();
                        // The exit flag is checked after the save, so Exit causes one final chart
                        // save before the thread returns.
                        if (_exitCommand)
                            return;
                    }
                    catch (Exception exception)
                    {
                        LogFileManager.AddError("SaveDataThread exception", exception, "error");
                    }
                }
            }
            catch (ThreadAbortException exception)
            {
                LogFileManager.AddError("ChartSavingThread", exception, "error");
            }
        }

        /// <summary>
        /// This only signals the save loop, which then waits DataBaseWriteDelay before writing.
        /// </summary>
        public void SaveDataAsync()
        {
            saveDataEvent.Set();
        }

        private void SaveDataThread()
        {
            try
            {
                while (true)
                {
                    saveDataEvent.WaitOne();
                    // задержка накопления обновлений
                    Thread.Sleep(AppConfig.Common.DataBaseWriteDelay);
                    // The reset drops requests made during the delay. For example, three table
                    // loads within one window produce a single SaveDBData call.
                    saveDataEvent.Reset();
                    DataStorageShared.SaveDBData();
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception exception)
            {
                // An exception from SaveDBData lands here and ends the save loop permanently.
                LogFileManager.AddError("SaveDataThread exception", exception, "error");
            }
        }

        private void SaveChartData()
        {
            // Locking the instance keeps chart saves from overlapping with any other code that
            // locks this object.
            lock (this)
            {
                // ReSharper disable once TooWideLocalVariableScope
                List<DataForSave> items;

                // Returns without saving when the aggregator reports no data or hands back a null
                // list.
                if (DataAggregator.Instance.TryGetData4Saving(out items) == false)
                    return;

                if (items == null)
                    return;

                // Items with empty lists are skipped. Each item is saved in its own try, so one
                // failure does not stop the rest, and there is a 10 ms pause between saves.
                foreach (var item in items.Where(sv => sv.List.Count > 0))
                {
                    try
                    {
                        ChartHistoryManager.SaveData(item);
                        Thread.Sleep(10);
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError("Error saving calculated chart data", ex, "error");
                    }
                }
            }
        }

        public event EventHandler DictionariesCleared;

        public void ClearDictionaries()
        {
#pragma warning disable CD001 // Combine nested 'lock' blocks
            // Holding DataStorageShared.Locker keeps other storage users from seeing a partly
            // cleared state.
            lock (DataStorageShared.Locker)
#pragma warning restore CD001 // Combine nested 'lock' blocks
            {
                #region DataStorage
                DataStorageShared.ObjectTypes.Clear();
                DataStorageShared.ClearObjects();
                DataStorageShared.ObjectGroups.Clear();
                DataStorageShared.Markets.Clear();
                DataStorageShared.MarketBoards.Clear();
                DataStorageShared.Exchanges.Clear();
                DataStorageShared.FinInstruments.Clear();
                DataStorageShared.TradePeriodStatuses.Clear();
                DataStorageShared.SettleCodes.Clear();
                DataStorageShared.AllowOrderStatuses.Clear();
                DataStorageShared.NewsFlows.Clear();
                DataStorageShared.Contragents.Clear();
                DataStorageShared.AllowedDiscountTypes.Clear();
                DataStorageShared.AllowedPriceControlTypes.Values.Clear();
                DataStorageShared.AllowedPenaltyTypes.Clear();
                DataStorageShared.AllowedSettleTypes.Clear();
                DataStorageShared.DelayedTableParamsDictionary.Clear();
                // Only tables marked LoadFromServer are emptied, and locally held table parameters
                // are kept.
                foreach (var tableParams in DataStorageShared.TableParamsDictionary.Where(tableParams => tableParams.Value.LoadFromServer))
                {
                    tableParams.Value.Clear();
                }
                // Saving inside the lock persists the emptied state before any other storage user
                // can change it.
                DataStorageShared.SaveDBData();
                #endregion
            }
            // вызываем асинхронно события единоразово, чтобы последующие запросы с сервера не дожидались окончания обработки
            System.Threading.Tasks.Task.Run(() => DictionariesCleared?.Invoke(this, EventArgs.Empty));
        } // ClearDictionaries()

        /// <summary>
        /// Raised synchronously on the caller's thread with null event args.
        /// </summary>
        public void ConfigLoaded()
        {
            // ReSharper disable once UseNullPropagation
            if (UserConfigLoaded != null)
                UserConfigLoaded(this, null);
        }

        public void ConfigSaved()
        {
            // ReSharper disable once UseNullPropagation
            if (UserConfigSaved != null)
                UserConfigSaved(this, null);
        }

        /// <summary>
        /// In the code here only the chart loop reads _exitCommand, so the save and notification
        /// loops keep running after Exit.
        /// </summary>
        public void Exit()
        {
            _exitCommand = true;
            disconnected.Set();
        }

        #region private members

        private static ADCore instance;

        /// <summary>
        /// Set by Exit and read by the chart loop after each save.
        /// </summary>
        private bool _exitCommand;

        #endregion
    }
} // Core
