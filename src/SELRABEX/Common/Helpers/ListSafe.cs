/*
 * List<T> whose Add, AddRange, Remove, Clear and Contains each lock a private object, with
 * SafeExecute and Locker for compound operations under that same lock. Members not hidden here,
 * such as the indexer and enumeration, and any call made through a List<T> reference, run without
 * the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELRABEX.Common.Helpers
{
    public sealed class ListSafe<T>: List<T> 
    {
        private readonly object _lock=new object();

        public object Locker { get { return _lock; } }

        public new bool Contains(T item)
        {
            lock(_lock)
            {
                return base.Contains(item);
            }
        }

        public new void Add(T item)
        {
            lock (_lock)
            {
                base.Add(item);
            }
        }

        public new void Remove(T item)
        {
            lock (_lock)
            {
                base.Remove(item);
            }
        }

        public new void Clear()
        {
            lock (_lock)
            {
                base.Clear();
            }
        }

        public new void AddRange(IEnumerable<T> collection)
        {
            lock (_lock)
            {
                base.AddRange(collection);
            }
        }
        
        /// <summary>
        /// Runs the action while holding the lock, so a check-then-act sequence on the list is
        /// atomic with respect to the locked members.
        /// </summary>
        public void SafeExecute(Action<ListSafe<T>> do_something)
        {
            lock (_lock)
            {
                do_something(this);
            }
        }
    }
}
