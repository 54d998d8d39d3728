using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// Управляет данными об всех котировочных таблицах (ордерах и заявках) в клиенте
    /// Безопасен в использований между потоками.
    /// </summary>
    public class QueueManager : OrderBookManager<OrderBookClient, PacketItem>
    {
        /// <summary>
        /// Дает доступ к единственному экземпляру этого класса
        /// </summary>
        public static QueueManager Instance => _instance ?? (_instance = new QueueManager());

        private static QueueManager _instance = new QueueManager();

        private readonly object _updateLocker = new object();

        /// <summary>
        /// A set, so a book updated many times between polls is reported once.
        /// </summary>
        private HashSet<int> _updatedQueues = new HashSet<int>();

        private readonly List<LocalQueue> _emptyChanges = new List<LocalQueue>(0);

        private QueueManager() : base((m, e, n) => LogFileManager.AddError(m, e, n))
        {
            ConnectionManager.Instance.OnQueue += OnConnectionManagerOnQueue;
        }

        /// <summary>
        /// Генерируется при обновлении данных в котировочной таблице, однако (что важно) компонента "не протолкнет" 
        /// апдейт в UI, если не вызван TryGetChanges()
        /// </summary>
        public event Action<LocalQueue> OnQueueUpdated;

        /// <summary>
        /// Генерируется при обновлении данных в котировочной таблице, и событие протолкнет между компонентами
        /// </summary>
        public event Action<OrderBookClient> OnQueueUpdatedInternal;

        /// <summary>
        /// Возвращает копии всех измененных таблиц данных в этом менеджере
        /// </summary>
        /// <param name="changes">Список котировочных таблиц</param>
        /// <returns>Всегда true</returns>
        public bool TryGetChanges(out IEnumerable<LocalQueue> changes)
        {
            lock (_updateLocker)
            {
                changes = _emptyChanges;
                if (_updatedQueues.Count > 0)
                {
                    // Copies are taken when the changes are read, so they show the latest state
                    // rather than each step in between.
                    changes = _updatedQueues.Select(GetCopy).ToList();
                    _updatedQueues = new HashSet<int>();
                }
                // Returns true even when there are no changes. In that case the result is the
                // shared empty list.
                return true;
            }
        }

        /// <summary>
        /// Этот метод должен использоваться некоторыми UI компонентами (например, 
        /// OrderBook), которым нужен моментальный снимок данных для вычислений/рисования
        /// </summary>
        /// <param name="securityId">Id финансового инструмента</param>
        /// <returns>Сериализованная копия котировочной таблицы</returns>
        public byte[] GetSafeCopy(int securityId)
        {
            var orderBook = this[securityId];
            if (orderBook == null)
            {
                // Null when there is no book for this id.
                return null;
            }
            // copy thread-safe order book contents
            return orderBook.SafeSerialize();
        }

        /// <summary>
        /// Получит копию LocalQueue для инструмента 
        /// </summary>
        /// <param name="securityId">Id финансового инструмента</param>
        /// <returns>таблица</returns>
        public LocalQueue GetCopy(int securityId)
        {
            var orderBook = this[securityId];
            if (orderBook == null)
            {
                // Unknown ids get an empty queue, so callers never receive null.
                return new LocalQueue(securityId);
            }
            return orderBook.GetClientQueue();
        }

        public void ClearOrderBooks(IEnumerable<int> list)
        {
            foreach (var item in list)
            {
                var book = this[item];
                book?.ClearWithLock();
            }
            // Books are cleared under their own locks first. The ids are then marked so the next
            // poll returns the emptied books.
            lock (_updateLocker)
            {
                foreach (var item in list)
                {
                    _updatedQueues.Add(item);
                }
            }
        }

        /// <summary>
        /// Выполняется при получении сообщения с котировочной таблицей из ConnectionManager
        /// </summary>
        /// <param name="queue">Котировочная таблица</param>
        /// <param name="packetTime">Время пакета</param>
        /// <param name="receiveTime">Время получения</param>
        private void OnConnectionManagerOnQueue(OrderBookEntity queue, DateTime packetTime, DateTime receiveTime)
        {
            // Stays at long.MinValue when the message has no levels.
            var maxRevision = long.MinValue;

            if (queue.Data != null)
            {
                foreach (var level in queue.Data)
                {
                    maxRevision = Math.Max(level.Revision, maxRevision);
                }

                if (DataStorageShared.FinInfoExt.ContainsKey(queue.IdFI))
                {
                    var fi = DataStorageShared.FinInfoExt[queue.IdFI];
                    queue.Data = queue.Data.ToArray();
                }
            }

            // A message without an instrument id or without levels is treated as a quote update.
            if (queue.IdFI == 0 || queue.Count == 0)
                queue.Flags = InitFlagType.UpdateQuotes;

            var queueClient = Update(queue);
            if (null != queueClient)
            {
                queueClient.PacketTime = packetTime;
                queueClient.ClientTime = receiveTime;
                queueClient.BaTime = queue.BaTime;

                // If the local clock is behind the packet time, the server time offset is
                // corrected by the difference and the receive time is set to the packet time. For
                // example, a packet at 10:00:02 received at 10:00:01 gives a 1 s correction.
                if (queueClient.ClientTime < queueClient.PacketTime)
                {
                    ConnectionManager.Instance.CorrectServerTime(FrontEndType.Core, queueClient.PacketTime - queueClient.ClientTime);
                    queueClient.ClientTime = packetTime;
                }

                if (OnQueueUpdatedInternal != null)
                {
                    OnQueueUpdatedInternal(queueClient);
                }
            }

            lock (_updateLocker)
            {
                // Id 0 applies to every book, so all known ids are marked as changed.
                if (queue.IdFI == 0)
                {
                    _updatedQueues.UnionWith(Keys);
                }
                else
                {
                    _updatedQueues.Add(queue.IdFI);
                }
            }

            // The event for a single book is raised only for a real instrument id, using a copy
            // taken after the update.
            if (OnQueueUpdated != null && queue.IdFI != 0)
            {
                OnQueueUpdated(GetCopy(queue.IdFI));
            }
        }
    }
}
