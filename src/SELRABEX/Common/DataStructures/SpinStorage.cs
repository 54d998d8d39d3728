using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// A storage that hands out a read lock and a write lock, each released by Dispose.
    /// </summary>
    public interface IReaderWriterStorage
    {
        IDisposable ReadLocker { get; }
        IDisposable WriteLocker { get; }
    }

    /// <summary>
    /// A dictionary guarded by a spin lock. Reading a missing key gives the default value;
    /// enumeration runs over a snapshot of the values.
    /// </summary>
    public class SpinDictionaryStorage<TKey, TValue> : IEnumerable<TValue>
    {
        private readonly IDictionary<TKey, TValue> _store;
        private SpinLock _lock = new SpinLock(false);

        public SpinDictionaryStorage(IDictionary<TKey, TValue> store)
        {
            _store = store;
        }

        private T Locked<T>(Func<T> action)
        {
            var taken = false;
            try
            {
                _lock.Enter(ref taken);
                return action();
            }
            finally
            {
                if (taken) _lock.Exit(false);
            }
        }

        public TValue this[TKey key]
        {
            get { return Locked(() => { TValue value; return _store.TryGetValue(key, out value) ? value : default(TValue); }); }
            set { Locked(() => _store[key] = value); }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            var result = default(TValue);
            var found = Locked(() => _store.TryGetValue(key, out result));
            value = result;
            return found;
        }

        public bool Remove(TKey key)
        {
            return Locked(() => _store.Remove(key));
        }

        public void Remove(IEnumerable<TKey> keys)
        {
            Locked(() => { foreach (var key in keys) _store.Remove(key); return 0; });
        }

        /// <summary>
        /// Keeps the last maxCount entries (in the store's key order) and returns the keys dropped,
        /// or null when nothing was dropped.
        /// </summary>
        public IList<TKey> Shrink(long maxCount)
        {
            return Locked(() =>
            {
                if (_store.Count <= maxCount)
                    return null;
                var dropped = _store.Keys.Take(_store.Count - (int)Math.Max(maxCount, 0)).ToList();
                foreach (var key in dropped)
                    _store.Remove(key);
                return (IList<TKey>)dropped;
            });
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return Locked(() => _store.Values.ToList()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A list guarded by a spin lock; callers work on it only inside the lock.
    /// </summary>
    public class SpinListStorage<T>
    {
        private readonly IList<T> _store;
        private SpinLock _lock = new SpinLock(false);

        public SpinListStorage(IList<T> store)
        {
            _store = store;
        }

        /// <summary>
        /// A storage that takes over the items still held by a previous one.
        /// </summary>
        public SpinListStorage(IList<T> store, SpinListStorage<T> previous)
            : this(store)
        {
            if (previous != null)
                previous.ExecuteWithLock(old => { foreach (var item in old) _store.Add(item); });
        }

        public void ExecuteWithLock(Action<IList<T>> action)
        {
            var taken = false;
            try
            {
                _lock.Enter(ref taken);
                action(_store);
            }
            finally
            {
                if (taken) _lock.Exit(false);
            }
        }

        /// <summary>
        /// Runs the action on the list when it holds anything; false when it is empty.
        /// </summary>
        public bool TryChangeList(Action<IList<T>> action)
        {
            var changed = false;
            ExecuteWithLock(store =>
            {
                if (store.Count == 0) return;
                action(store);
                changed = true;
            });
            return changed;
        }
    }
}
