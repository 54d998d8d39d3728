/*
 * Keeps a client-side store of account operations, indexed three ways, fed from connection
 * messages and enriched with order, sub-account, currency and extended instrument data. Incoming
 * operations are first buffered as a full load until a Full marker arrives; the buffer is then
 * applied in one pass and the connection handler is switched to per-update processing, which Clear
 * switches back. Every applied, removed or re-enriched operation is queued as an (IdOperation,
 * operation) pair, with null for removals, which TryGetChanges hands over and resets.
 * Operations.Locker is always taken before _changesLocker, so nested locking keeps one order.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Core
{
    public class OperationsManager
    {
        #region Fields
        /// <summary>
        /// Values are positions in the index list built in the constructor (Primary 0, NumEDocument
        /// 1, IdObject 2), so the two must stay in the same order.
        /// </summary>
        public enum OperationsIndexNumber
        {
            Primary,
            NumEDocument,
            IdObject
        }

        private static OperationsManager _instance;

        public IndexedListManager<int, OperationEntityClient> Operations;

        /// <summary>
        /// Last known extended instrument data keyed by IdFI; a null value means the instrument was
        /// subscribed but its data was not yet loaded, which ADCoreOnTableLoaded treats as
        /// outdated.
        /// </summary>
        private readonly Dictionary<int, FinInfoExtEntity> _fininfoExt = new Dictionary<int, FinInfoExtEntity>();

        /// <summary>
        /// Pending changes for TryGetChanges, guarded by _changesLocker; a null value marks a
        /// removed operation.
        /// </summary>
        private List<KeyValuePair<int, OperationEntityClient>> _changes = new List<KeyValuePair<int, OperationEntityClient>>();

        /// <summary>
        /// Buffer for the full load, filled until the Full marker arrives and replaced with a fresh
        /// list once ProcessInit has applied it.
        /// </summary>
        private List<OperationEntityClient> _listInit = new List<OperationEntityClient>();

        /// <summary>
        /// Shared empty result returned by TryGetChanges when nothing changed, so no list is
        /// allocated per call.
        /// </summary>
        private readonly List<KeyValuePair<int, OperationEntityClient>> _emptyUpdates = new List<KeyValuePair<int, OperationEntityClient>>(0);

        private readonly object _changesLocker = new object();
        #endregion Fields

        #region Properties
        /// <summary>
        /// Получує доступ до єдиного екземпляру класу
        /// </summary>
        public static OperationsManager Instance => _instance ?? (_instance = new OperationsManager());

        #endregion Properties

        #region Function

        /// <summary>
        /// Конструктор
        /// </summary>
        private OperationsManager()
        {
            // Index order here defines the positions named by OperationsIndexNumber; the primary
            // index is unique per IdOperation, the other two may hold several operations per key.
            Operations = new IndexedListManager<int, OperationEntityClient>(new List<OperationEntityClient>(), new List<IIndex<OperationEntityClient>>()
                                                                               {
                                                                                   new UniqueIndexedList<int, OperationEntityClient>("Primary key", oper => oper.IdOperation),
                                                                                   new IndexedList<long, OperationEntityClient>("NumEDocument key", oper => oper.NumEDocument),
                                                                                   new IndexedList<int, OperationEntityClient>("IdObject key", oper => oper.IdObject),
                                                                               });
            // Starts in initial-load mode; OnConnectionManagerOperationsInit later replaces itself
            // with OnInstanceOperations.
            ConnectionManager.Instance.OnOperations += OnConnectionManagerOperationsInit;
            ADCore.Instance.OnTableLoadedDelayed += ADCoreOnTableLoaded;
        }

        /// <summary>
        /// Событие, если пришли новые/измененные операции.
        /// Если isInitOperationData истина, то это полный список операций(IdOper > 0), если ложь, то это измения, которые
        /// Могут содержать старые операции(IdOper = 0)
        /// </summary>
        public event Action<List<OperationEntityClient>, bool> OnOperations;

        /// <summary>
        /// Событие, если операции очищают
        /// </summary>
        public event EventHandler OnOperationsClear;

        /// <summary>
        /// Отработка пришедших данных. Анализирует, была ли отправлена полная выборка(если первый раз) или только изменения(если потеряли соединение и подключились)
        /// </summary>
        /// <param name="operationsData">Входящий список операций</param>
        private void OnConnectionManagerOperationsInit(IEnumerable<IADSerializable> operationsData)
        {
            // Counts items consumed before the Full marker, including the marker itself, so the
            // tail after it can be skipped to later.
            var i = 0; // Количество обработанных операций
            // Отбрасываем операции с неизвестных счетов
            operationsData = operationsData.Where(AccountHelper.IsAccountAllowed);
            foreach (ClientOperationEntity op in operationsData)
            {
                i++;
                // The Full item is a marker only: it is not copied into _listInit, and everything
                // buffered before it is applied as the complete set.
                if (op.Operation == Operation.Full) // Если выборка, то нужно ее накопить и потом отправить уже списком
                {
                    lock (Operations.Locker)
                    {
                        lock (_changesLocker)
                        {
                            ProcessInit();
                        }

                        // Swapping handlers means later batches go straight to
                        // OnInstanceOperations until Clear restores initial-load mode.
                        ConnectionManager.Instance.OnOperations -= OnConnectionManagerOperationsInit;
                        ConnectionManager.Instance.OnOperations += OnInstanceOperations;
                        break;
                    }
                }

                var tick = new OperationEntityClient();
                tick.Copy(op);

                if (!string.IsNullOrWhiteSpace(op.Description))
                {
                    op.Description.Replace(Environment.NewLine, "; ");
                }

                LogFileManager.AddInfo(op.ToString(), "Operations");

                _listInit.Add(tick);
            }

            // Re-enumerates the filtered batch and passes only items after the marker as ordinary
            // updates; with no marker i equals the count, the tail is empty and the buffered items
            // wait for a later batch.
            OnInstanceOperations(operationsData.Skip(i));
        }

        /// <summary>
        /// Отработка обновлений операций
        /// </summary>
        /// <param name="operationsData">Пришедшие данные</param>
        private void OnInstanceOperations(IEnumerable<IADSerializable> operationsData)
        {
            // An empty batch returns here without raising OnOperations.
            if (!operationsData.Any()) return;

            // Отбрасываем операции с неизвестных счетов
            operationsData = operationsData.Where(AccountHelper.IsAccountAllowed);

            // Entities are copied into client objects first so the index is only touched inside
            // the locks below.
            var updates = new List<OperationEntityClient>();

            lock (Operations.Locker)
            {
                foreach (ClientOperationEntity op in operationsData)
                {
                    var tick = new OperationEntityClient();
                    tick.Copy(op);

                    LogFileManager.AddInfo(op.ToString(), "Operations");
                    updates.Add(tick);
                }

                lock (_changesLocker)
                {
                    foreach (var update in updates)
                    {
                        // Each update is applied in its own try so one failing operation is logged
                        // and the rest of the batch is still applied.
                        try
                        {
                            OperationUpdated(update);
                        }
                        catch (Exception e)
                        {
                            // ExtOperNo is logged as -1 when the update is null.
                            LogFileManager.AddError($"Error in OnOperations handler ExtOperNo={update?.ExtOperNo ?? -1}", e,
                                                    "error");
                        }
                    }
                }
            }

            // Raised outside both locks with isInit false, carrying every copied update including
            // removals.
            if (OnOperations != null)
            {
                try
                {
                    OnOperations(updates, false);
                }
                catch (Exception e)
                {
                    LogFileManager.AddError("Error in OnOperations handler", e, "error");
                }
            }
        }

        /// <summary>
        /// Очищает изменения операций
        /// </summary>
        public void Clear()
        {
            // Clears pending changes and stored operations, then restores initial-load mode;
            // removing both handlers before adding one keeps the init handler from being
            // subscribed twice.
            lock (Operations.Locker)
            {
                lock (_changesLocker)
                {
                    _changes.Clear();
                }

                Operations.Values.Clear();
                ConnectionManager.Instance.OnOperations -= OnInstanceOperations;
                ConnectionManager.Instance.OnOperations -= OnConnectionManagerOperationsInit;
                ConnectionManager.Instance.OnOperations += OnConnectionManagerOperationsInit;
            }

            // Raised after the locks are released.
            if (OnOperationsClear != null)
                OnOperationsClear(this, EventArgs.Empty);
        }

        /// <summary>
        /// Вернет изменения
        /// </summary>
        /// <param name="updates"></param>
        /// <returns></returns>
        public bool TryGetChanges(out IEnumerable<KeyValuePair<int, OperationEntityClient>> updates)
        {

            // Swaps the list instead of copying: the caller receives the accumulated list and owns
            // it, and new changes go into a fresh list; returns false with the shared empty list
            // when nothing is pending.
            lock (_changesLocker)
            {
                updates = _emptyUpdates;
                if (_changes.Count > 0)
                {
                    updates = _changes;
                    _changes = new List<KeyValuePair<int, OperationEntityClient>>();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Вернет все записи
        /// </summary>
        public IEnumerable<OperationEntityClient> GetOperations()
        {
            IEnumerable<OperationEntityClient> operations;
            lock (Operations.Locker)
            {
                // Snapshot taken under the lock so callers can enumerate it without holding
                // Operations.Locker.
                operations = Operations.Values.OfType<OperationEntityClient>().ToList();
            }

            return operations;
        }

        /// <summary>
        /// Вернет изменения по операциям по IdObejct
        /// </summary>
        public IEnumerable<OperationEntityClient> GetOperationsByObject(int idObject)
        {
            IEnumerable<OperationEntityClient> operations;
            lock (Operations.Locker)
            {
                // The cast key type must match the index's key type, int for IdObject; the result
                // is copied before the lock is released.
                operations = ((IIndexedEnumerable<int, OperationEntityClient>)Operations[(int)OperationsIndexNumber.IdObject])[idObject].OfType<OperationEntityClient>().ToList();
            }

            return operations;
        }

        /// <summary>
        /// Вернет изменения по операциям по NumEDocument
        /// </summary>
        public IEnumerable<OperationEntityClient> GetOperationsByNumEDocument(long numEDocument)
        {
            lock (Operations.Locker)
            {
                // NumEDocument index is keyed by long, so it is cast with a long key.
                return ((IIndexedEnumerable<long, OperationEntityClient>)Operations[(int)OperationsIndexNumber.NumEDocument])[numEDocument].ToList();
            }
        }

        /// <summary>
        /// Вернет изменения по операциям по имени индекса и ключу
        /// </summary>
        public IEnumerable<OperationEntityClient> GetOperations(string indexName, int key)
        {
            lock (Operations.Locker)
            {
                // Caller supplies an index name given in the constructor; the cast assumes that
                // index has int keys.
                return ((IIndexedEnumerable<int, OperationEntityClient>)Operations[indexName])[key].OfType<OperationEntityClient>().ToList();
            }
        }

        /// <summary>
        /// Надо обновить операции из измененного НП
        /// </summary>
        /// <param name="orderEntity"></param>
        public void OnOrderUpdated(OrderEntityEx orderEntity)
        {
            lock (Operations.Locker)
            {
                // Finds every operation linked to the order by NumEDocument, copies the order's
                // login, comment and document id into each, and queues each as a change.
                var operations = ((IIndexedEnumerable<long, OperationEntityClient>)Operations[(int)OperationsIndexNumber.NumEDocument])[orderEntity.NumEDocument].ToList();
                lock (_changesLocker)
                {
                    foreach (var op in operations)
                    {
                        ApplyOrder(orderEntity, op);
                        _changes.Add(new KeyValuePair<int, OperationEntityClient>(op.IdOperation, op));
                    }
                }
            }
        }

        /// <summary>
        /// Метод выполняется по событию загрузки данных в сервер данных
        /// </summary>
        /// <param name="entityType">Какой тип данных загружен</param>
        private void ADCoreOnTableLoaded(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.FinInfoExt:
                    var stopWatch = new Stopwatch();
                    var flag = false;
                    lock (Operations.Locker)
                    {
                        var updatedFiList = new List<FinInfoExtEntity>();
                        // Updated entries are collected and written back after the loop so the
                        // dictionary is not changed while it is being enumerated.
                        foreach (var pair in _fininfoExt)
                        {
                            var fini = DataStorageShared.FinInfoExt[pair.Key];
                            if (fini == null) continue; // Просто не загружен еще инструмент
                            // A stored null or a lower version counts as outdated; for example
                            // stored Version 3 with loaded Version 4 is propagated, while equal
                            // versions are skipped.
                            if (pair.Value == null || pair.Value.Version < fini.Version) // Данные обновлены
                            {
                                updatedFiList.Add(fini);
                                var instr = DataStorageShared.FinInstruments[fini.IdFI];
                                if (instr == null) continue;

                                stopWatch.Start();

                                // Operations are found by the instrument's object and then
                                // narrowed to the same market board, so only operations on that
                                // instrument get the new data.
                                var operations = ((IIndexedEnumerable<int, OperationEntityClient>)Operations[(int)OperationsIndexNumber.IdObject])[instr.IdObject];

                                lock (_changesLocker)
                                {
                                    foreach (var operation in operations.Where(o => o.IdMarketBoard == instr.IdMarketBoard))
                                    {
                                        operation.finInfoExt = fini;
                                        _changes.Add(new KeyValuePair<int, OperationEntityClient>(operation.IdOperation, operation));
                                    }
                                }
                            }
                        }

                        foreach (var fininfo in updatedFiList)
                        {
                            flag = true;
                            _fininfoExt[fininfo.IdFI] = fininfo;
                        }
                    }
                    break;
                case EntityType.SubAccountRazdel:
                    lock (Operations.Locker)
                    {
                        var list = new List<OperationEntityClient>();
                        // Re-assigns the sub-account section to every stored operation whose
                        // IdRazdel is now found and queues all of them as changes.
                        foreach (var operation in Operations.Values)
                        {
                            var razdel = DataStorageShared.SubAccountRazdels.Primary[operation.IdRazdel];
                            if (razdel != null)
                            {
                                operation.AssignSubAccount(razdel);
                                list.Add(operation);
                            }
                        }

                        lock (_changesLocker)
                        {
                            _changes.AddRange(list.Select(o => new KeyValuePair<int, OperationEntityClient>(o.IdOperation, o)));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Отработка начальной инициализации
        /// </summary>
        private void ProcessInit()
        {
            // Sorted before applying so the helper sees the buffered load in the order defined by
            // OperationEntityClient's comparison.
            _listInit.Sort();
            // ProcessNewOperation is passed as the helper's callback, so currency and extended
            // instrument data are filled through it.
            var operationsUpdateHelper = new IndexedUpdateActionHelper<int, OperationEntityClient>(Operations, ProcessNewOperation, -1);
            foreach (var operation in _listInit)
            {
                // Removals in the full load are applied as index removals and queued with a null
                // value; all other items are enriched, applied and queued.
                if (operation.Operation != Operation.Remove)
                {
                    var razdel = DataStorageShared.SubAccountRazdels.Primary[operation.IdRazdel];
                    if (razdel != null)
                    {
                        operation.AssignSubAccount(razdel);
                    }

                    operationsUpdateHelper.ApplyValue(operation);
                    ProcessOperationForOrders(operation);
                    _changes.Add(new KeyValuePair<int, OperationEntityClient>(operation.IdOperation, operation));
                }
                else
                {
                    operationsUpdateHelper.RemoveValue(operation);
                    _changes.Add(new KeyValuePair<int, OperationEntityClient>(operation.IdOperation, null));
                }
            }
            if (OnOperations != null)
            {
                try
                {
                    // Subscribers receive the buffered list with isInit true before the buffer is
                    // replaced below.
                    OnOperations(_listInit, true);
                }
                catch (Exception e)
                {
                    LogFileManager.AddError("Error in OnOperations handler", e, "error");
                }
            }
            _listInit = new List<OperationEntityClient>();
        }

        /// <summary>
        /// Для корректной работы надо запросить инфу по инструменту и второй валюте
        /// </summary>
        private void ProcessNewOperation(OperationEntityClient operation)
        {
            // Attaches cached extended instrument data and subscribes to it on first sight, then
            // resolves the currency symbol from IdObjectCurrency.
            ApplyFininfoExt(operation);
            var sa = DataStorageShared.GetObjectsByIdObject(operation.IdObjectCurrency);

            if (sa != null)
                operation.Currency = sa.SymbolObject;
            else
            {
                // A missing currency object leaves Currency unset and is only logged.
                LogFileManager.AddInfo("Не найдена валюта " + operation.IdObjectCurrency.ToString() + " для операции " + operation.IdOperation.ToString(), "error");
            }
        }

        /// <summary>
        /// Подпишемся, если надо
        /// </summary>
        /// <param name="operations"></param>
        private void ApplyFininfoExt(OperationEntityClient operations)
        {
            // A negative id means the operation has no instrument to track.
            var idFi = DataStorageShared.GetIdFI(operations);
            if (idFi < 0) return;
            // First sight of an instrument caches whatever is loaded now, possibly null, and
            // subscribes so a later FinInfoExt load can fill it through ADCoreOnTableLoaded.
            if (!_fininfoExt.ContainsKey(idFi))
            {
                var fininfo = DataStorageShared.FinInfoExt[idFi];
                _fininfoExt[idFi] = fininfo;
                SubscriptionManager.Instance.Subscribe(EntityType.FinInfoExt, idFi);
                if (fininfo != null)
                    operations.finInfoExt = fininfo;
            }
            else
            {
                var fininfo = _fininfoExt[idFi];
                if (fininfo != null)
                    operations.finInfoExt = fininfo;
            }
        }

        /// <summary>
        /// Отработка обновление операции (не инициализации!)
        /// </summary>
        /// <param name="operation"></param>
        private void OperationUpdated(OperationEntityClient operation)
        {
            // Built per update without the extra argument used in ProcessInit, and applied with
            // replace so an existing operation with the same key is overwritten.
            var operationsUpdateHelper = new IndexedUpdateActionHelper<int, OperationEntityClient>(Operations, ProcessNewOperation);

            if (operation.Operation == Operation.Remove)
            {
                // The null change is queued even when the operation was not stored, so consumers
                // still see the removal.
                if (operationsUpdateHelper.FindValue(operation))
                    operationsUpdateHelper.RemoveValue();
                _changes.Add(new KeyValuePair<int, OperationEntityClient>(operation.IdOperation, null));
            }
            else
            {
                var razdel = DataStorageShared.SubAccountRazdels.Primary[operation.IdRazdel];
                if (razdel != null)
                {
                    operation.AssignSubAccount(razdel);
                }
                operationsUpdateHelper.ApplyValueWithReplace(operation);
                ProcessOperationForOrders(operation);
                _changes.Add(new KeyValuePair<int, OperationEntityClient>(operation.IdOperation, operation));
            }
        }

        /// <summary>
        /// Имя счёта и комментарии надо перенести из НП в операции
        /// </summary>
        /// <param name="orderEntity"></param>
        /// <param name="operationEntity"></param>
        private void ApplyOrder(OrderEntity orderEntity, OperationEntityClient operationEntity)
        {
            operationEntity.Login = orderEntity.Login;
            // Line breaks are stripped so the comment stays on one line, e.g. "a\r\nb" becomes
            // "ab"; a null comment becomes an empty string.
            operationEntity.OrderComment = orderEntity.Comment != null ? orderEntity.Comment.Replace("\n", string.Empty).Replace("\r", string.Empty) : string.Empty;
            operationEntity.OrderGUID = orderEntity.ClientNumEDocument;
        }

        /// <summary>
        /// Обработка для операций, связанных с ордерами
        /// </summary>
        /// <param name="operationEntity"></param>
        private void ProcessOperationForOrders(OperationEntityClient operationEntity)
        {
            // Only operations with a positive document number are looked up in OrdersManager;
            // unknown orders leave the operation unchanged.
            if (operationEntity.Operation != Operation.Remove && operationEntity.NumEDocument > 0)
            {
                var orderEntity = OrdersManager.Instance[operationEntity.NumEDocument];
                if (orderEntity != null)
                {
                    ApplyOrder(orderEntity, operationEntity);
                }
            }
        }

        #endregion Function

    }
}
