/*
 * Keeps the user's orders in one list with five indexes and turns each batch of
 * ConnectionManager.OnOrders into merged orders and events. OnOrders walks a batch and hands each
 * order update to Apply, which adds, merges or removes the held order under AllOrders.Locker and
 * returns it. Once the whole batch is applied, OnOrders raises LocalOrdersUpdated for the batch
 * and then Notify for each order, outside the lock. The lookups take the same lock and turn their
 * results into lists before releasing it. IsInitFinished is set by the marker that ends the orders
 * snapshot and reset by Clear, which LoginChanged calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Managers;

namespace Core
{
    /// <summary>
    /// All orders of the user as OrderEntityEx, filled from the order stream of the trading front
    /// end (ConnectionManager.OnOrders). An update is merged into the held order; the events tell
    /// the screens and managers what happened to it. Lock AllOrders.Locker around reads.
    /// </summary>
    public class OrdersManager
    {
        private static readonly OrdersManager _instance = new OrdersManager();

        /// <summary>
        /// Index numbers of AllOrders.
        /// </summary>
        private enum OrdersIndexNumber
        {
            /// <summary>
            /// Each value must equal the position of its index in the list the constructor passes,
            /// because the lookups cast AllOrders[n] to the index type they expect; reordering
            /// either side breaks those casts.
            /// </summary>
            NumEDocument = 0,
            IsActive = 1,
            IdSubAccount = 2,
            Position = 3,
            ClientNumEDocument = 4
        }

        private OrdersManager()
        {
            // The index keys are computed from the order's own fields (IsActive(), IdSubAccount,
            // the PositionKey conversion), which is why Apply takes an order out before merging an
            // update and adds it back afterwards; the two unique indexes make the document number
            // and ClientNumEDocument each name one order.
            AllOrders = new IndexedListManager<long, OrderEntityEx>(new List<OrderEntityEx>(), new List<IIndex<OrderEntityEx>>
            {
                new UniqueIndexedList<long, OrderEntityEx>("Primary key", o => o.NumEDocument),
                new IndexedList<bool, OrderEntityEx>("IsActive key", o => o.IsActive()),
                new IndexedList<int, OrderEntityEx>("IdSubAccount key", o => o.IdSubAccount),
                new IndexedList<PositionManager.PositionKey, OrderEntityEx>("Position key", o => o),
                new UniqueIndexedList<string, OrderEntityEx>("ClientNumEDocument key", o => o.ClientNumEDocument),
            });
            ConnectionManager.Instance.OnOrders += OnOrders;
        }

        public static OrdersManager Instance
        {
            get { return _instance; }
        }

        public IndexedListManager<long, OrderEntityEx> AllOrders { get; private set; }

        public UserCredentialsEntity Credentials { get; set; }

        public bool IsInitFinished { get; private set; }

        public event Action<OrderEntityEx> OrderAccepted;
        public event Action<OrderEntityEx> OrderRejected;
        public event Action<OrderEntityEx> OrderCanceled;
        public event Action<OrderEntityEx> OrderDeleted;
        public event Action<int, string, OrderEntityEx> OrderUpdatedByIdFI;
        /// <summary>
        /// The orders of one batch; the flag is set while the initial snapshot is loading.
        /// </summary>
        public event Action<IEnumerable<OrderEntityEx>, bool> LocalOrdersUpdated;

        public OrderEntityEx this[long numEDocument]
        {
            get
            {
                lock (AllOrders.Locker)
                    return AllOrders.Primary[numEDocument];
            }
        }

        /// <summary>
        /// The order by the client's document id (string form of the Guid the order was sent with).
        /// </summary>
        public OrderEntityEx this[Guid clientNumEDocument]
        {
            // Guid.ToString() gives the lowercase hyphenated form, so only an order whose
            // ClientNumEDocument was stored in exactly that form is found.
            get { return GetOrderByClientNumEDocument(clientNumEDocument.ToString()); }
        }

        public OrderEntityEx GetOrderByClientNumEDocument(string clientNumEDocument)
        {
            lock (AllOrders.Locker)
                return AllOrders.GetSingle(clientNumEDocument, (int)OrdersIndexNumber.ClientNumEDocument);
        }

        public IEnumerable<PositionManager.PositionKey> PositionKeys
        {
            get
            {
                // ToList runs inside the lock; returning the lazy Distinct query would enumerate
                // the index after the lock is released. Distinct relies on PositionKey equality,
                // so several orders of one position yield one key.
                lock (AllOrders.Locker)
                    return ActiveOrders().Select(o => (PositionManager.PositionKey)o).Distinct().ToList();
            }
        }

        private IEnumerable<OrderEntityEx> ActiveOrders()
        {
            // Takes no lock of its own; every caller holds AllOrders.Locker while enumerating the
            // result.
            return ((IIndexedEnumerable<bool, OrderEntityEx>)AllOrders[(int)OrdersIndexNumber.IsActive])[true];
        }

        public IList<OrderEntityEx> GetPositionActiveOrders(PositionManager.PositionKey key)
        {
            // The Position bucket holds active and inactive orders alike, so IsActive() is checked
            // on each.
            lock (AllOrders.Locker)
                return ((IIndexedEnumerable<PositionManager.PositionKey, OrderEntityEx>)AllOrders[(int)OrdersIndexNumber.Position])[key]
                    .Where(o => o.IsActive()).ToList();
        }

        public static int GetIdFI(OrderEntity order)
        {
            int idFi;
            // Orders absent from DataStorageShared.IdFIs give 0, the same value that means every
            // instrument in GetSubAccountActiveOrders.
            return DataStorageShared.IdFIs.TryGetValue(order, out idFi) ? idFi : 0;
        }

        /// <summary>
        /// Active orders of a sub-account; idFi 0 takes every instrument.
        /// </summary>
        public IList<OrderEntityEx> GetSubAccountActiveOrders(int idFi, int idSubAccount)
        {
            // For idFi 0 every active order of the sub-account is returned; for idFi 5 only those
            // whose GetIdFI is 5, so orders with no known instrument (0) drop out.
            lock (AllOrders.Locker)
                return ((IIndexedEnumerable<int, OrderEntityEx>)AllOrders[(int)OrdersIndexNumber.IdSubAccount])[idSubAccount]
                    .Where(o => o.IsActive() && (idFi == 0 || GetIdFI(o) == idFi)).ToList();
        }

        /// <summary>
        /// ClientOrderNum -> NumEDocument of a sub-account's orders.
        /// </summary>
        public Dictionary<uint, long> GetOrderNumbersBySubAccount(int idSubAccount)
        {
            // Orders sharing a ClientOrderNum collapse into one entry that holds the NumEDocument
            // of the last of them in the index's order: two orders numbered 7 with documents 100
            // and then 105 give 7 -> 105.
            lock (AllOrders.Locker)
                return ((IIndexedEnumerable<int, OrderEntityEx>)AllOrders[(int)OrdersIndexNumber.IdSubAccount])[idSubAccount]
                    .GroupBy(o => o.ClientOrderNum).ToDictionary(g => g.Key, g => g.Last().NumEDocument);
        }

        /// <summary>
        /// Cancels the active orders a strategy placed, except one; returns the numbers cancelled.
        /// </summary>
        public List<long> KillOrderByClientNumStrategy(int clientNumStrategy, long exceptNumEDocument = -1)
        {
            List<OrderEntityEx> orders;
            // The matching orders are copied under the lock and cancelled after it is released, so
            // CancelOrder never runs with AllOrders.Locker held. With the default -1, an order is
            // held back only if it carries that number.
            lock (AllOrders.Locker)
                orders = ActiveOrders().Where(o => o.ClientNumStrategy == clientNumStrategy && o.NumEDocument != exceptNumEDocument).ToList();
            foreach (var order in orders)
                OrderSendManager.CancelOrder(order.NumEDocument, false, "KillOrderByClientNumStrategy");
            // Returns every number a cancel was requested for, not the ones the server confirmed.
            return orders.Select(o => o.NumEDocument).ToList();
        }

        public void Clear()
        {
            lock (AllOrders.Locker)
                AllOrders.Values.Clear();
            // Reset after the clear, so the next snapshot batches are again flagged as loading in
            // LocalOrdersUpdated.
            IsInitFinished = false;
        }

        /// <summary>
        /// Another user logged in: the orders of the previous one are dropped.
        /// </summary>
        public void LoginChanged()
        {
            Clear();
        }

        private void OnOrders(IEnumerable<IADSerializable> entities, bool init)
        {
            // Collects the held orders this batch touched, so that the events go out only after
            // the whole batch is applied.
            var changed = new List<OrderEntityEx>();
            foreach (var entity in entities)
            {
                var initFinished = entity as InitFinishedEntity;
                if (initFinished != null)
                {
                    // Only the marker of the orders table ends the snapshot; markers of other
                    // tables, and entities of any other type, are skipped.
                    if (initFinished.Command == EntityType.OrdersTablePart)
                        IsInitFinished = true;
                    continue;
                }
                var update = entity as OrderEntity;
                if (update == null)
                    continue;
                // Apply returns null only for a delete of an order that is not held, and such an
                // order is left out of the events.
                var order = Apply(update);
                if (order != null)
                    changed.Add(order);
            }
            // The flag is true only for an init batch read before the orders-table marker. A batch
            // that itself carries the marker reports false, because IsInitFinished is set during
            // the loop above.
            if (changed.Count > 0)
                LocalOrdersUpdated?.Invoke(changed, init && !IsInitFinished);
            // The per-order events follow the batch event and are raised on the thread that
            // delivered the batch, without AllOrders.Locker held.
            foreach (var order in changed)
                Notify(order);
        }

        private OrderEntityEx Apply(OrderEntity update)
        {
            lock (AllOrders.Locker)
            {
                // Lookup and change run under one lock, so a reader never sees the order missing
                // from the list between the Remove and the Add below.
                var held = AllOrders.Primary[update.NumEDocument];
                if (update.Operation == Operation.Delete)
                {
                    if (held != null)
                        AllOrders.Remove(held);
                    return held;
                }
                if (held == null)
                {
                    // A new order is stored as the update object itself when that already is an
                    // OrderEntityEx; otherwise a fresh OrderEntityEx takes the update's fields
                    // through CopyWithMask.
                    held = update as OrderEntityEx ?? new OrderEntityEx();
                    if (!ReferenceEquals(held, update))
                        held.CopyWithMask(update);
                    AllOrders.Add(held);
                    return held;
                }
                // Removed before the merge and re-added after it, so that each index files the
                // order under its new field values.
                AllOrders.Remove(held);
                string log;
                held.MergeOrder(update, out log);
                AllOrders.Add(held);
                return held;
            }
        }

        private void Notify(OrderEntityEx order)
        {
            // The first matching case wins: a delete, then a rejected status, then a cancelled
            // status, then an active order. An order that fits none raises no status event but
            // still raises OrderUpdatedByIdFI.
            if (order.Operation == Operation.Delete)
                OrderDeleted?.Invoke(order);
            else if (order.IdOrderStatus == OrderStatus.Rejected)
                OrderRejected?.Invoke(order);
            else if (order.IdOrderStatus == OrderStatus.Cancelled)
                OrderCanceled?.Invoke(order);
            else if (order.IsActive())
                OrderAccepted?.Invoke(order);
            // When the lookup of the order's IdRazdel gives null, the sub-account code is passed
            // as null.
            var razdel = DataStorageShared.SubAccountRazdels.Primary[order.IdRazdel];
            OrderUpdatedByIdFI?.Invoke(GetIdFI(order), razdel == null ? null : razdel.CodeSubAccount, order);
        }
    }
}
