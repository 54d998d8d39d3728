/*
 * Caches an order book per instrument and turns it into client views. OrderBook keeps levels in
 * two places: fixed slots in Data, with free slot indices on a stack, and a price-keyed QueueLines
 * list. It applies incoming entities according to their init flag, buffering increments between
 * StartInit and IsInit and replaying them after the snapshot, and it can compute a per-slot diff
 * against a fresh full book. OrderBookClient copies the book into a LocalQueue with best prices,
 * timing deltas and cumulative depth. OrderBookManager routes entities to books by IdFI and
 * answers init requests with packets, taking each book's CacheLock around reads and writes of its
 * levels.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{

    public class OrderBook : OrderBookEntity
    {
        /// <summary>
        /// Clear pushes indices from Size-1 down to 0, so after a clear AcquireIndex hands out 0,
        /// then 1, and so on.
        /// </summary>
        private readonly Stack<int> _free;

        public OrderBook ()
            : this(40)
        {
        }
        /// <summary>
        /// Increments that arrive between StartInit and IsInit; Update replays them against the
        /// snapshot and then empties the list.
        /// </summary>
        private readonly List<OrderBookLevelEntity> _updates = new List<OrderBookLevelEntity>();
        /// <summary>
        /// Set by StartInit and cleared by IsInit or by the manager's Delete handling; while it is
        /// set, unindexed levels are only buffered, not merged.
        /// </summary>
        internal bool WaitingInit;

        public readonly object CacheLock = new object();

        private OrderBook (int size)
            : base(size)
        {
            _free = new Stack<int>(size);

            Clear();

            // A fresh book is flagged IsInit with Count equal to Size; ZeroSendingCount sets Count
            // to 0 where an empty payload is sent.
            Count = size;
            Flags = InitFlagType.IsInit;
            WaitingInit = false;
        }

        /// <summary>
        /// Resets every slot and the price list and refills the free stack; apart from the
        /// constructor, callers hold CacheLock (Update, ClearWithLock).
        /// </summary>
        private void Clear()
        {
            _free.Clear();
            QueueLines.Clear();
            for (var i = Size - 1; i >= 0; --i)
            {
                Data[i].Clear();
                _free.Push(i);
            }
        }

        public void ZeroSendingCount()
        {
            Count = 0;
        }

        public void ClearWithLock()
        {
            lock (CacheLock)
            {
                Clear();
            }
        }

        /// <summary>
        /// Stack.Pop throws InvalidOperationException once all Size slots are taken, so a diff with
        /// more non-empty prices than slots fails here.
        /// </summary>
        public int AcquireIndex()
        {
            return _free.Pop();
        }
        /// <summary>
        /// No duplicate check: each acquired index must be released once, or the same slot can be
        /// handed out twice.
        /// </summary>
        public void ReleaseIndex(int index)
        {
            _free.Push(index);
        }
        public void Update(OrderBookEntity orderBookEntity)
        {
            // An entity with IdFI 0 is applied to this book only if the book has a gate and
            // GroupCheck accepts it.
            if (orderBookEntity.IdFI == 0)
            {
                if (IdGate == Gate.None || !GroupCheck(this, orderBookEntity))
                    return;
            }

            lock (CacheLock)
            {
                // Flag values other than the three cases below leave the book unchanged.
                switch (orderBookEntity.Flags)
                {
                // Indexed levels overwrite their slot only when newer; unindexed levels are merged
                // by price, or only buffered while a snapshot is pending.
                case InitFlagType.NoInit:
                    for (int i = 0; i < orderBookEntity.Count; ++i)
                    {
                        OrderBookLevelEntity item = orderBookEntity.Data[i];
                        if (item.LineId == -1) // без индекса  (найти совпадения)
                        {
                            if(WaitingInit) // дополнительно складывать в массив до окончания инициализации
                                _updates.Add(item);
                            else
                                Merge(item);
                        }
                        else if (Data[item.LineId].Revision < item.Revision)
                        {
                            Data[item.LineId].Copy(item);
                            if (WaitingInit) // дополнительно складывать в массив до окончания инициализации
                                _updates.Add(item);
                        }
                    }
                    break;

                // The book is emptied, and increments collect in _updates until IsInit arrives.
                case InitFlagType.StartInit:
                    Clear();
                    _updates.Clear();
                    WaitingInit = true;
                    break;

                // The snapshot is applied without revision checks, since the book was just
                // cleared; the highest revision seen is kept for the replay below.
                case InitFlagType.IsInit:
                    Clear();
                    WaitingInit = false;
                    long snapshotRevision = 0;
                    for (int i = 0; i < orderBookEntity.Count; ++i)
                    {
                        OrderBookLevelEntity item = orderBookEntity.Data[i];
                        snapshotRevision = Math.Max(snapshotRevision, item.Revision);
                        if (item.LineId == -1)
                        {
                            Merge(item);
                        }
                        else
                        {
                            Data[item.LineId].Copy(item);
                        }
                    }
                    // применить изменения с фоном - обработка примерно как в начале
                    foreach (OrderBookLevelEntity item in _updates)
                    {
                        // A buffered unindexed level is replayed only if it is newer than the
                        // whole snapshot or sits at a price the snapshot already holds. With a
                        // snapshot maximum of 100, a revision 95 level at a new price is dropped,
                        // while at an existing price Merge still compares it with that level's
                        // revision.
                        if (item.LineId == -1)
                        {
                            if (item.Revision > snapshotRevision || QueueLines.ContainsKey(item.Price))
                                Merge(item);
                        }
                        else if (Data[item.LineId].Revision < item.Revision) // только если ревизия больше
                        {
                            Data[item.LineId].Copy(item);
                        }
                    }
                    // Emptied so that a later snapshot does not replay these levels again.
                    _updates.Clear();
                    break;
                }
            }
        }
        /// <summary>
        /// Changes QueueLines only for newer items. A new price is stored as a separate copy only
        /// if some quantity is nonzero; a known price is updated, or removed when both quantities
        /// are zero. If OldPrice is set and differs from Price, an older level at OldPrice is
        /// dropped. For example, an item at 10.5 with OldPrice 10.0 and revision 7 removes a
        /// revision 5 level at 10.0.
        /// </summary>
        void Merge (OrderBookLevelEntity item)
        {
            int index = QueueLines.IndexOfKey(item.Price);
            if (index < 0)
            {
                if (item.BuyQty != 0 || item.SellQty != 0)
                {
                    var levelEntity = new OrderBookLevelEntity();
                    levelEntity.Copy(item);
                    QueueLines.Add(item.Price, levelEntity);
                }
            }
            else
            {
                OrderBookLevelEntity level = QueueLines.Values[index];
                if (level.Revision < item.Revision)
                {
                    if (item.BuyQty == 0 && item.SellQty == 0)
                    {
                        QueueLines.RemoveAt(index);
                    }
                    else
                    {
                        level.Copy(item);
                    }
                }
            }

            if (item.OldPrice != 0 && item.Price != item.OldPrice)
            {
                index = QueueLines.IndexOfKey(item.OldPrice);
                if (index >= 0)
                {
                    OrderBookLevelEntity level = QueueLines.Values[index];
                    if (level.Revision < item.Revision)
                    {
                        QueueLines.RemoveAt(index);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the slots that changed against a new full book, ordered by LineId, or null if
        /// none changed. Each non-empty incoming level takes the next revision, and each vanished
        /// price takes one more. Trace, revision 100, slots 0:10.0 qty 5 and 1:10.5 qty 3, incoming
        /// 10.5 qty 3 then 11.0 qty 2: 10.5 gets 101, 11.0 gets 102, 10.0 is zeroed at 103 and slot
        /// 0 is freed. Unchanged 10.5 is skipped, and 11.0 pops slot 0, so the diff holds one
        /// entry, slot 0 at 11.0.
        /// </summary>
        public OrderBookEntity UpdateDiff (OrderBookEntity orderBookEntity, ref long revision)
        {
            lock (CacheLock)
            {
                // SortedList.Add throws ArgumentException on a duplicate key, so non-empty levels
                // must have distinct prices on both the old and the new side.
                var oldSorted = new SortedList<double, OrderBookLevelEntity>(Size);
                foreach (OrderBookLevelEntity item in Data.Where(item => item.BuyQty + item.SellQty > 0))
                {
                    oldSorted.Add(item.Price, item);
                }

                var newSorted = new SortedList<double, OrderBookLevelEntity>(Size);
                foreach (OrderBookLevelEntity item in orderBookEntity.Data.Where(item => item.BuyQty + item.SellQty > 0))
                {
                    item.Revision = ++revision;
                    newSorted.Add(item.Price, item);
                }

                var removed = new SortedList<int, OrderBookLevelEntity>(Size);
                foreach (var item in oldSorted.Where(item => !newSorted.ContainsKey(item.Key)))
                {
                    // These are the Data slot objects themselves, so the slot is zeroed in place
                    // before its index is freed.
                    item.Value.BuyQty = 0;
                    item.Value.SellQty = 0;
                    item.Value.Revision = ++revision;
                    ReleaseIndex(item.Value.LineId);
                    removed.Add(item.Value.LineId, item.Value);
                }

                foreach (KeyValuePair<double, OrderBookLevelEntity> item in newSorted)
                {
                    if (!oldSorted.ContainsKey(item.Key))
                    {
                        item.Value.LineId = AcquireIndex();
                    }
                    else
                    {
                        item.Value.LineId = oldSorted[item.Key].LineId;
                        if (Data[item.Value.LineId].BuyQty == item.Value.BuyQty &&
                            Data[item.Value.LineId].SellQty == item.Value.SellQty)
                        {
                            continue;
                        }
                    }

                    Data[item.Value.LineId].Copy(item.Value);

                    // A slot freed above and reused here is already in the diff as the zeroed
                    // level; overwriting it with the new content keeps that slot in the diff once.
                    if (removed.ContainsKey(item.Value.LineId))
                        removed[item.Value.LineId].Copy(item.Value);
                    else
                    {
                        // The diff stores the incoming object, not the Data slot.
                        removed.Add(item.Value.LineId, item.Value);
                    }
                }

                if (removed.Count == 0)
                    return null;

                var entity = new OrderBookEntity(Size);
                foreach (KeyValuePair<int, OrderBookLevelEntity> item in removed)
                {
                    entity.Add(item.Value);
                }
                return entity;
            }
        }

        /// <summary>
        /// Returns null when there is nothing to send: no price-list levels and no slot with both a
        /// price and a quantity. Otherwise it packs the whole book under the lock.
        /// </summary>
        public byte[] SafeSerialize ()
        {
            lock (CacheLock)
            {
                if (QueueLines.Count == 0 &&
                    !Data.Any(
                        item => item.Price != 0 && (item.BuyQty != 0 || item.SellQty != 0)))
                    return null;

                return Packer.CreatePacket(this);
            }
        }
    }

    public sealed class OrderBookClient : OrderBook
	{
        /// <summary>
        /// Inputs for TimeDif2 and TimeDif3; a default value with zero ticks turns off each delta
        /// that uses it.
        /// </summary>
        public DateTime PacketTime;
        public DateTime ClientTime;

        public LocalQueue GetClientQueue ()
        {
            // bAskDetected stops LocalBestBuy from moving once any sell level is seen. Every buy
            // level resets bBidPositionSet, so LocalBestSell is the first sell level above the
            // last buy level.
            bool bAskDetected = false, bBidPositionSet = false;
        
            var orderBook = new LocalQueue();
            lock (CacheLock)
            {
                DateTime exchTime = BaTime;
                DateTime flushTime;
                flushTime = exchTime;
                DateTime packetTime = PacketTime;
                DateTime clientTime = ClientTime;

                orderBook.Revision = Revision;
                orderBook.BaTime = exchTime;
                orderBook.IdFi = IdFI;
        
                SortedList<double, OrderBookLevelEntity> target;
                // Prefers the price list. When it is empty, non-empty slots are keyed by price,
                // and the indexer lets a later slot with the same price replace an earlier one.
                if (QueueLines.Count > 0)
                {
                    target = new SortedList<double, OrderBookLevelEntity>(QueueLines);
                }
                else
                {
                    target = new SortedList<double, OrderBookLevelEntity>(Size);
                    foreach (OrderBookLevelEntity item in Data.Where(item => item.BuyQty + item.SellQty > 0))
                    {
                        target[item.Price] = item;
                    }
                }

                int count = 0;
                foreach (var item in target)
                {
                    OrderBookLevelEntity levelEntity = item.Value;
                    LocalOrderBookLevel level;
                    {
                        level = levelEntity.GetCopy();
                        // ExchangeTime and BaTime both come from the book's BaTime. Each delta is
                        // computed only when both of its times have nonzero ticks, and it is
                        // truncated to whole milliseconds in an int.
                        level.ExchangeTime = flushTime;
                        level.BaTime = orderBook.BaTime;
                        if (packetTime.Ticks != 0 && level.BaTime.Ticks != 0)
                            level.TimeDif2 = (int)(packetTime - level.BaTime).TotalMilliseconds;
                        if (level.BaTime.Ticks != 0 && level.ExchangeTime.Ticks != 0)
                            level.TimeDif1 = (int)(level.BaTime - level.ExchangeTime).TotalMilliseconds;
                        if (clientTime.Ticks != 0 && packetTime.Ticks != 0)
                            level.TimeDif3 = (int)(clientTime - packetTime).TotalMilliseconds;
                    }
                    orderBook.QueueLines.Add(levelEntity.Price, level);

                    orderBook.SumBuy += level.BuyQty;
                    orderBook.SumSell += level.SellQty;

                    // Prices run ascending. Buy 10, buy 11, sell 12, sell 13 gives LocalBestBuy 11
                    // and LocalBestSell 12; buy 10, sell 11, buy 12, sell 13 gives 10 and 13.
                    if (level.BuyQty != 0)
                    {
                        if (!bAskDetected)
                        {
                            orderBook.LocalBestBuy = level.Price;
                        }
                        bBidPositionSet = false;
                    }
                    if (level.SellQty != 0)
                    {
                        bAskDetected = true;
                        if (!bBidPositionSet)
                        {
                            bBidPositionSet = true;
                            orderBook.LocalBestSell = level.Price;
                        }
                    }

                    ++count;
                }
                // With no sell level after the last buy level, LocalBestSell is Double.MaxValue,
                // which also skips the sell-side totals below.
                if (!bBidPositionSet)
                {
                    orderBook.LocalBestSell = Double.MaxValue;
                }
                if (orderBook.QueueLines.Count > 0)
                {
                    // Buy depth runs from the highest price down. Bids 11 qty 2 and 10 qty 3 give
                    // sums 2 and 5, with average prices 11 and (22+30)/5 = 10.4.
                    if (orderBook.LocalBestBuy != Double.MinValue)
                    {
                        int sumQuantity = 0;
                        double priceSumQuantity = 0;
                        for (count = orderBook.QueueLines.Keys.Count - 1; count >= 0; count--)
                        {
                            LocalOrderBookLevel line = orderBook.QueueLines[orderBook.QueueLines.Keys[count]];
                            if (line.BuyQty > 0)
                            {
                                sumQuantity += line.BuyQty;
                                priceSumQuantity += (line.Price*line.BuyQty);
                                line.SumQuantity = sumQuantity;
                                line.SumBuyQuantity = sumQuantity;
                                line.PriceAverage = priceSumQuantity/sumQuantity;
                            }
                        }
                    }
                    // Sell depth runs upward. Asks 12 qty 1 and 13 qty 3 give sums 1 and 4, with
                    // averages 12 and 12.75. On a level with both sides, these SumQuantity and
                    // PriceAverage values replace the buy-side ones.
                    if (orderBook.LocalBestSell != Double.MaxValue)
                    {
                        int sumQuantity = 0;
                        double priceSumQuantity = 0;
                        foreach (KeyValuePair<float, LocalOrderBookLevel> line in orderBook.QueueLines)
                        {
                            LocalOrderBookLevel localOrderBook = line.Value;
                            if (localOrderBook.SellQty > 0)
                            {
                                sumQuantity += localOrderBook.SellQty;
                                priceSumQuantity += (localOrderBook.Price*localOrderBook.SellQty);
                                localOrderBook.SumQuantity = sumQuantity;
                                localOrderBook.SumSellQuantity = sumQuantity;
                                localOrderBook.PriceAverage = priceSumQuantity/sumQuantity;
                            }
                        }
                    }
                }
            }
            return orderBook;
        }
    }

    /// <summary>
    /// Routes order book entities to per-instrument books of type T. An init request gets the
    /// current book, or an empty IsInit book when IdFI is zero or unknown.
    /// </summary>
    public class OrderBookManager<T, TPacket> : BaseInitManager<T, TPacket>, IFinInfoManager
        where T : OrderBook, new()
        where TPacket : PacketItem, new()
    {
        private OrderBookEntity[] _orderBookCache;
        
        void InitializeOrderBookCache ()
        {
            _orderBookCache = new OrderBookEntity[PacketOperationQueue.DataOutCount];
            for (int i = 0; i < PacketOperationQueue.DataOutCount; i++)
			{
			    _orderBookCache[i] = new OrderBookEntity(0);
			}
        }
        protected OrderBookManager (ExceptionHandlerDelegate handlerDelegate)
            : base("OrderBookInquiry", handlerDelegate)
        {
            Initialize(SendInitEntity);
            InitializeOrderBookCache();
        }
        public override QueueOperationResult PacketOperationHandler (TPacket item)
        {
            switch (item.Operation)
            {
            // Clearing WaitingInit first makes unindexed levels merge at once; levels already
            // buffered stay in _updates until the next StartInit or IsInit.
            case PacketOperation.Delete:
                {
                    T orderBook = Get(item.Entity);
                    orderBook.WaitingInit = false;
                    orderBook.Update(item.Entity as OrderBookEntity);
                }
                break;

            case PacketOperation.Update:
                {
                    bool returnNull = false;
                    T orderBook = null;
                    if (item.IdFI == 0)
                    {
                        returnNull = true;
                    }
                    else
                    {
                        orderBook = this[item.IdFI];
                        if (orderBook == null)
                        {
                            returnNull = true;
                        }
                    }

                    // The empty T starts with the Count its constructor set (40 through
                    // OrderBook), and ZeroSendingCount lowers it to 0 before sending.
                    if (returnNull)
                    {
                        var entity = new T();
                        entity.IdFI = item.IdFI;
                        entity.Flags = InitFlagType.IsInit;
                        T ob = entity;
                        ob.ZeroSendingCount();
                        SendInitEntityDelegate.Invoke(item, ob);
                    }
                    else
                    {
                        // Sending while holding CacheLock keeps Update and UpdateDiff from
                        // changing the book in the middle of the send.
                        lock (orderBook.CacheLock)
                        {
                            SendInitEntityDelegate.Invoke(item, orderBook);
                        }
                    }
                }
                break;
            default:
                PacketOperationQueue.ExceptionHandler("Unknown operation", null, PacketOperationQueue.Name);
                break;
            }
            // Unknown operations are reported through the queue's exception handler but still
            // return Processed.
            return QueueOperationResult.Processed;
        }

        public T Update (OrderBookEntity orderBookEntity)
        {
            T model;
            if (orderBookEntity.IdFI == 0)
            {
                // With IdFI 0, an IsInit entity clears the group. Any other flag goes to every
                // book, and each book applies its own gate and group check; the method returns
                // null.
                if (orderBookEntity.Flags == InitFlagType.IsInit)
                    GroupClear(orderBookEntity);
                else
                    foreach (var item in (ConcurrentDictionary<int, T>) this)
                    {
                        item.Value.Update(orderBookEntity);
                    }
                return null;
            }
            model = Get(orderBookEntity);
            model.Update(orderBookEntity);

            // Copies levels in ascending price order into Lines up to its length. Levels beyond
            // Lines.Length are skipped, and Lines entries past the level count keep their previous
            // values.
            int i = 0;
            lock (model.CacheLock)
            {
                foreach (var bat in model.QueueLines.Values)
                {
                    if (model.Lines != null && i < model.Lines.Length)
                        model.Lines[i++] = bat;
                }
            }

            return model;
        }

        public byte[] GetInitById(int idFi)
        {
            bool returnNull = false;
            T orderBook = null;
            if (idFi == 0)
            {
                returnNull = true;
            }
            else
            {
                orderBook = this[idFi];
                if (orderBook == null)
                {
                    returnNull = true;
                }
            }

            // Same fallback as the Update branch of PacketOperationHandler, except that Count is
            // not zeroed, so the empty book keeps its constructor's Count.
            if (returnNull)
            {
                T entity = new T();
                entity.IdFI = idFi;
                entity.Flags = InitFlagType.IsInit;
                return Packer.CreatePacket(entity);
            }
            else
            {
                lock (orderBook.CacheLock)
                {
                    return Packer.CreatePacket(orderBook);
                }
            }
        }
    }
}
