/*
 * Keeps one entity per IdFI in a concurrent dictionary and feeds init and update requests through
 * a SelectorQueue to two worker threads. InquireFullInit and InquireGroupInit enqueue one
 * subscriber request per stored entity, while InquireInit and EnqueueUpdate enqueue a given item.
 * Each queued item goes to PacketOperationHandler, which derived classes override; SyncInit calls
 * it on the caller's thread instead. SendInitEntity packs an entity into the item's Packet before
 * passing the item on.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SELRABEX.Common.Helpers
{
    public abstract class BaseInitManager<T,TPacket> : ConcurrentDictionary<int, T>
        where TPacket : PacketItem, new ()
        where T : IdentifiableEntity, IADSerializable, new()
    {
        public delegate void SendInitEntityDelegateType(TPacket initItem, T entity);

        private delegate void SendInitDelegateType(TPacket initItem);

        protected SelectorQueue<TPacket> PacketOperationQueue { get; private set; }

        public SendInitEntityDelegateType SendInitEntityDelegate { protected get; set; }

        private SendInitDelegateType SendInitDelegate { get; set; }

        protected void SendInitEntity(TPacket initItem, T entity)
        {
            initItem.Packet = Packer.CreatePacket(entity);
            SendInitDelegate(initItem);
        }

        /// <summary>
        /// Matches are gathered first and then removed by IdFI; a group with IdGate and IdBoard
        /// both 0 matches every entry.
        /// </summary>
        protected void GroupClear(Identifiable group)
        {
            var removeList = new LinkedList<T>();
            foreach (var td in this.Values.Where(item => IdentifiableEntity.GroupCheck(item, group)))
            {
                removeList.AddLast(td);
            }
            foreach (var item in removeList)
            {
                T value;
                TryRemove(item.IdFI, out value);
            }
        }

        /// <summary>
        /// Hides the dictionary indexer so that a missing key returns null instead of throwing.
        /// </summary>
        new public T this[int key]
        { get { T value; return TryGetValue(key, out value) ? value : null; } }

        /// <summary>
        /// IdFI 0 is never stored and returns null; any other id returns the stored entity or adds
        /// a new one copying the item's IdFI, IdGate and IdBoard.
        /// </summary>
        public T Get(Identifiable item)
        {
            if (item.IdFI == 0)
                return null;

            return GetOrAdd(item.IdFI, key => new T
                {
                    IdFI = item.IdFI,
                    IdGate = item.IdGate,
                    IdBoard = item.IdBoard
                });
        }

        public void InquireInit(TPacket initItem)
        {
            PacketOperationQueue.Enqueue(initItem);
        }

        public void InquireFullInit(object subscriber)
        {
            foreach (var td in this)
            {
                var packetItem = new TPacket();
                packetItem.InitializeSubscriber(td.Key, subscriber);
                PacketOperationQueue.Enqueue(packetItem);
            }
        }

        public void InquireGroupInit(Identifiable group, object subscriber)
        {
            foreach (var td in this)
            {
                if (!IdentifiableEntity.GroupCheck(td.Value, group))
                    continue;

                var packetItem = new TPacket();
                packetItem.InitializeSubscriber(td.Key, subscriber);
                PacketOperationQueue.Enqueue(packetItem);
            }
        }

        /// <summary>
        /// The default handler reports Error; the queue calls the derived override because the
        /// delegate is bound to this virtual method.
        /// </summary>
        public virtual QueueOperationResult PacketOperationHandler(TPacket initInquiry)
        {
            return QueueOperationResult.Error;
        }

        public void SyncInit(TPacket initStartItem)
        {
            PacketOperationHandler(initStartItem);
        }

        public void EnqueueUpdate(TPacket updateItem)
        {
            PacketOperationQueue.Enqueue(updateItem);
        }

        /// <summary>
        /// Picks the thread index IdFI % count, so with 2 threads IdFI 7 goes to 1 and IdFI 10 goes
        /// to 0.
        /// </summary>
        protected int ThreadSelector(PacketItem data, int count)
        {
            return data.IdFI % count;
        }

        protected void Initialize(SendInitEntityDelegateType defaultSendEntity)
        {
            SendInitEntityDelegate = defaultSendEntity;
        }

        protected BaseInitManager(string name, ExceptionHandlerDelegate handlerDelegate)
        {
            PacketOperationQueue = new SelectorQueue<TPacket>(name, handlerDelegate);
            PacketOperationQueue.SetDataOutThreads(PacketOperationHandler, 2, ThreadSelector);
        }
    }
}
