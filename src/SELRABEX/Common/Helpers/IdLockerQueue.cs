/*
 * Blocking queue that hands out an item only while no other taken item shares its IdLock, so items
 * with the same id are processed one at a time. Taking an item records its id in _lockedIds, and
 * the id stays held until Unlock is called. Waiting dequeuers sleep on Locker and rescan the whole
 * list after each pulse. Enqueue pulses only when the new item's id is free, because a held id's
 * items become eligible only through Unlock or Clear. All list and id access happens under the
 * inherited Locker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    public sealed class IdLockerQueue<T> : SingleLockQueue<T> where T : IDLockable
    {
        /// <summary>
        /// Ids of items handed out and not yet unlocked; only the keys are consulted here.
        /// </summary>
        private readonly Dictionary<int, IDLockable> _lockedIds = new Dictionary<int, IDLockable>();
        /// <summary>
        /// Monotonic clock used to compute the deadline in the timed Dequeue.
        /// </summary>
        private readonly Stopwatch _timer = Stopwatch.StartNew();

        public IdLockerQueue(string name)
            : base(name)
        {
        }

        /// <summary>
        /// PulseAll wakes every waiter to rescan, since a queued item with this id may now be
        /// eligible and only a waiter whose condition accepts it takes it.
        /// </summary>
        public void Unlock(int idLock)
        {
            // ReSharper disable InconsistentlySynchronizedField
            lock (Locker)
            // ReSharper restore InconsistentlySynchronizedField
            {
                _lockedIds.Remove(idLock);
                Monitor.PulseAll(Locker);
            }
        }

        /// <summary>
        /// Same as Unlock, and also appends the ids still held: with locked "x" and ids 5 and 7
        /// still held, it becomes "x stilllocked Acc=5 Acc=7", in dictionary order.
        /// </summary>
        public void Unlock(int idLock, ref string locked)
        {
            // ReSharper disable InconsistentlySynchronizedField
            lock (Locker)
            // ReSharper restore InconsistentlySynchronizedField
            {
                _lockedIds.Remove(idLock);
                if (_lockedIds.Count > 0)
                    locked += " stilllocked";
                locked = _lockedIds.Aggregate(locked, (current, item) => current + String.Format(" Acc={0}", item.Key));

                Monitor.PulseAll(Locker);
            }
        }

        /// <summary>
        /// Scans from the head and takes the first item whose id is free, skipping blocked ones. If
        /// none is eligible it waits for a pulse and rescans, so it never returns without an item.
        /// </summary>
        public override T Dequeue()
        {
            lock (Locker)
            {
                while (true)
                {
                    LinkedListNode<T> node = DataContainer.First;
                    while (node != null)
                    {
                        if (!_lockedIds.ContainsKey(node.Value.IdLock))
                        {
                            T q = node.Value;
                            DataContainer.Remove(node);
                            _lockedIds.Add(q.IdLock, q);
                            return q;
                        }
                        node = node.Next;
                    }
                    Monitor.Wait(Locker);
                }
            }
        }

        /// <summary>
        /// Like Dequeue, but the item must also satisfy the condition, and it returns default(T)
        /// once the deadline passes. A timeout of zero or less scans once and then returns.
        /// </summary>
        public T Dequeue(Func<T,bool>  isConditionSatisfied, int timeout)
        {
            // The deadline is fixed before taking the lock, so time spent waiting for the lock
            // counts against the timeout.
            long tick = _timer.ElapsedMilliseconds+timeout;
            lock (Locker)
            {
                for (; ; )
                {
                    LinkedListNode<T> node = DataContainer.First;
                    while (node != null)
                    {
                        T q = node.Value;
                        if (!_lockedIds.ContainsKey(q.IdLock) && isConditionSatisfied(q))
                        {
                            DataContainer.Remove(node);
                            _lockedIds.Add(q.IdLock, q);
                            return q;
                        }
                        node = node.Next;
                    }
                    var waitTime = tick - _timer.ElapsedMilliseconds;
                    // Monitor.Wait returns false on timeout; a pulse only triggers another scan
                    // against the same deadline.
                    if (!(waitTime > 0) || !Monitor.Wait(Locker, (int) waitTime))
                    {
                        return default(T);
                    }
                }
            }
        }
        
        /// <summary>
        /// Takes the first item that matches the condition, whatever its id, without waiting and
        /// without recording the id in _lockedIds; returns default(T) when nothing matches.
        /// </summary>
        public T DequeueIgnoreLocks(Func<T, bool> isConditionSatisfied)
        {
            lock (Locker)
            {
                LinkedListNode<T> node = DataContainer.First;
                while (node != null)
                {
                    T q = node.Value;
                    if (isConditionSatisfied(q))
                    {
                        DataContainer.Remove(node);
                        return q;
                    }
                    node = node.Next;
                }
            }
            return default(T);
        }

        #region Overrides of SingleLockQueue<T>

        public override void Enqueue(T data)
        {
            lock (Locker)
            {
                DataContainer.AddLast(data);
                if (!_lockedIds.ContainsKey(data.IdLock))
                {
                    Monitor.PulseAll(Locker);
                }
            }
        }

        /// <summary>
        /// Puts the item at the head, so the next scan considers it before all others.
        /// </summary>
        public void EnqueueFirst(T data)
        {
            lock (Locker)
            {
                DataContainer.AddFirst(data);
                if (!_lockedIds.ContainsKey(data.IdLock))
                {
                    Monitor.PulseAll(Locker);
                }
            }
        }

        /// <summary>
        /// Also forgets every held id, so items whose ids were taken before the clear become
        /// eligible at once.
        /// </summary>
        public override void Clear()
        {
            lock (Locker)
            {
                DataContainer.Clear();
                _lockedIds.Clear();
                Monitor.PulseAll(Locker);
            }
        }

        #endregion
    }
}
