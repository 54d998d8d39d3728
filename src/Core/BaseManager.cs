/*
 * Keeps a lock-guarded dictionary of entities of one EntityType, keyed by an id that a subclass
 * extracts. It is fed by the connection manager's UpdatedEvent, which the constructor subscribes
 * to. Each incoming entity is first passed to CheckNeedDelete. It then removes the stored item (on
 * Delete), is merged into the existing item through DoUpdateLocal, or is stored as new. After
 * that, CheckFullItem sees the stored copy outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// Local copy of one stream of server entities (ready robots, site scripts) kept by id.
    /// Headers arrive first; RequestItemById asks for the full item, which CheckFullItem then
    /// reports.
    /// </summary>
    public abstract class BaseManager<T> where T : EntityBase
    {
        /// <summary>
        /// Guarded by locking on itself. GetLocalItems hands out a snapshot list, so callers can
        /// iterate without holding the lock.
        /// </summary>
        private readonly Dictionary<int, T> _items = new Dictionary<int, T>();
        protected readonly IConnectionManagerForEntity manager;
        protected bool isInitFinished;

        protected BaseManager(IConnectionManagerForEntity manager)
        {
            this.manager = manager;
            // Subscribing here means updates can reach OnUpdated as soon as the base constructor
            // finishes, before a derived constructor's body has run.
            manager.UpdatedEvent += OnUpdated;
        }

        protected abstract EntityType EntityType { get; }

        protected abstract void DoUpdateLocal(T local, T update);

        protected abstract void CheckFullItem(T entity);

        protected abstract void CheckNeedDelete(T entity);

        protected abstract int GetIdValue(T entity);

        protected ICollection<T> GetLocalItems()
        {
            lock (_items)
                return _items.Values.ToList();
        }

        /// <summary>
        /// Asks the server once for the full item with this id.
        /// </summary>
        public bool RequestItemById(int id)
        {
            // FlowKeys holds just this id, so each call subscribes to one item. The bool returned
            // is the result of SendPacket.
            return manager.SendPacket(new DataFlowSubscribeEntity
            {
                DataFlowType = EntityType,
                SubscribeType = SubscribeType.Subscribe,
                FlowKeys = new List<int> { id }
            });
        }

        private void OnUpdated(IEnumerable<IADSerializable> entities)
        {
            // Entities of other classes, or with another TypeID, in the same batch are skipped.
            foreach (var entity in entities.OfType<T>().Where(e => e.TypeID == EntityType))
            {
                CheckNeedDelete(entity);
                var id = GetIdValue(entity);
                T local;
                lock (_items)
                {
                    if (entity.Operation == Operation.Delete)
                    {
                        _items.Remove(id);
                        // continue skips CheckFullItem for deleted ids; a Delete for an id not
                        // held changes nothing.
                        continue;
                    }
                    // For a known id the stored object is kept and updated in place, so objects
                    // handed out earlier stay current. For a new id, the incoming object itself is
                    // stored.
                    if (_items.TryGetValue(id, out local))
                        DoUpdateLocal(local, entity);
                    else
                        _items[id] = local = entity;
                }
                // Runs outside the lock, on the stored object rather than the incoming one.
                CheckFullItem(local);
            }
        }
    }
}
