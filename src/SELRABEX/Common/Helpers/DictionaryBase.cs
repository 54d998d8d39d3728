/*
 * A Dictionary subclass whose hiding members send reads and writes through one recursive
 * ReaderWriterLockSlim. Lookups use a reader scope and plain changes a writer scope.
 * Check-then-act methods start under an upgradeable read and take the write side only when
 * something must change. The members hide the base ones rather than override them, so calls made
 * through a Dictionary or interface reference bypass this locking. Derived classes that already
 * hold CacheLock read through GetValueWithOutLock, and every change to the contents ends by
 * resetting the registered safe enumerators.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Locks = SELRABEX.Common.Helpers.CacheLock;

namespace SELRABEX.Common.Helpers
{
    public class DictionaryBase<TKey1, TValue> : Dictionary<TKey1, TValue>
    {
        /// <summary>
        /// SafeEnumeratorsClear resets and drops the entries in this map after every change to the
        /// contents.
        /// </summary>
        private readonly Dictionary<string, SafeEnumerator<KeyValuePair<TKey1, TValue>>> _safeEnumerators =
            new Dictionary<string, SafeEnumerator<KeyValuePair<TKey1, TValue>>>();

        /// <summary>
        /// SupportsRecursion lets a thread re-enter the lock it already holds, for example when
        /// TryCreateNewValueByKey calls Add or the indexer from inside its own lock.
        /// </summary>
        protected readonly ReaderWriterLockSlim CacheLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        protected DictionaryBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Hides the base indexer: reading a missing key returns default(TValue) instead of
        /// throwing, and writing adds or overwrites under the write lock.
        /// </summary>
        public new TValue this[TKey1 key1]
        {
            get { return GetValue(key1); }
            set{ AddOrUpdateValue(key1,value); }
        }


        private TValue GetValue(TKey1 key1)
        {
            using (var l = new Locks.ReaderLock(CacheLock))
            {
                TValue result;
                TryGetValue(key1, out result);
                return result;
            }
        }

        /// <summary>
        /// For derived classes that already hold CacheLock; returns default(TValue) for a missing
        /// key.
        /// </summary>
        protected TValue GetValueWithOutLock(TKey1 key1)
        {
            TValue result;
            TryGetValue(key1, out result);
            return result;
        }


        /// <summary>
        /// no need to create new value if the required one is created already by another thread.
        /// </summary>
        /// <param name="key1"></param>
        /// <returns></returns>
        public TValue TryCreateNewValueByKey(TKey1 key1)
        {
            // The upgradeable read lock does not block plain readers, but only one thread at a
            // time can hold it, so two callers cannot both decide to create the value.
            CacheLock.EnterUpgradeableReadLock();
            try
            {
                if (!ContainsKey(key1))
                    using (var l = new Locks.WriterLock(CacheLock))
                    {
                        if (!ContainsKey(key1))
                        {
                            var type = typeof (TValue);
                            // GetConstructors returns public instance constructors, and the first
                            // one with zero parameters is used.
                            var types = Array.FindAll(type.GetConstructors(), c => c.GetParameters().Length == 0);
                            // Only a public parameterless constructor is used, invoked with no
                            // arguments. A type with no public parameterless constructor creates
                            // nothing and falls through to the lookup below.
                            if (types.Length > 0)
                            {
                                var result = (TValue) types[0].Invoke(null);
                                Add(key1, result);
                                SafeEnumeratorsClear();
                                return result;
                            }
                        }
                    }
                // For an existing key this returns the stored value; when the key is missing and
                // no constructor was usable, the indexer yields default(TValue), for example null
                // for a class.
                return this[key1];
            }
            finally
            {
                CacheLock.ExitUpgradeableReadLock();   
            }
        }

        /// <summary>
        /// Follows the same flow as the overload above, but the result tells whether this call
        /// created the value: true only after a new instance was added, and false for an existing
        /// key or when TValue has no public parameterless constructor.
        /// </summary>
        public bool TryCreateNewValueByKey(TKey1 key1, out TValue value)
        {
            CacheLock.EnterUpgradeableReadLock();
            try
            {
                if(!ContainsKey(key1))
                    using (var l = new Locks.WriterLock(CacheLock))
                    {
                        if (!ContainsKey(key1))
                        {
                            var type = typeof(TValue);
                            var types = Array.FindAll(type.GetConstructors(), c => c.GetParameters().Length == 0);
                            if (types.Length > 0)
                            {
                                value = (TValue)types[0].Invoke(null);
                                Add(key1, value);
                                SafeEnumeratorsClear();
                                return true;
                            }
                        }
                    }
                value = this[key1];
                return false;
            }
            finally
            {
                CacheLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Unlike Dictionary.Add, a duplicate key is ignored instead of throwing, and the existing
        /// value is kept.
        /// </summary>
        public new void Add(TKey1 key1, TValue value)
        {
            using (var l = new Locks.WriterLock(CacheLock))
            {
                if (ContainsKey(key1))
                    return;
                base.Add(key1, value);
                SafeEnumeratorsClear();
            }
        }

        /// <summary>
        /// Returns true only when the key was present on both checks and was removed.
        /// </summary>
        public new bool Remove(TKey1 key1)
        {
            CacheLock.EnterUpgradeableReadLock();
            try
            {
                if (ContainsKey(key1))
                    using (var l = new Locks.WriterLock(CacheLock))
                    {
                        if (ContainsKey(key1))
                        {
                            base.Remove(key1);
                            SafeEnumeratorsClear();
                            return true;
                        }
                        return false;
                    }
                return false;               
            }
            finally
            {
                CacheLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// The entry is removed only when the stored value Equals comparand, and the comparison and
        /// the removal happen inside one write lock, so no other locked call can run between them.
        /// </summary>
        public new bool TryRemove(TKey1 key1, TValue comparand)
        {
            using (new Locks.WriterLock(CacheLock))
            {
                TValue currentValue;
                if (TryGetValue(key1, out currentValue) && currentValue.Equals(comparand))
                {
                    base.Remove(key1);
                    SafeEnumeratorsClear();
                    return true;
                }
                return false;
            }
        }

        public void AddOrUpdateValue(TKey1 key1, TValue value)
        {
            CacheLock.EnterWriteLock();
            try
            {
                AddOrUpdateValueWithoutLock(key1, value);
            }
            finally
            {
                // This sits in finally, so the enumerators are reset even when the add or update
                // throws.
                SafeEnumeratorsClear();
                CacheLock.ExitWriteLock();
            }

        }

        private void AddOrUpdateValueWithoutLock(TKey1 key1, TValue value)
        {
            if (ContainsKey(key1))
            {
                base[key1] = value;
            }
            else
            {
                base.Add(key1, value);
                SafeEnumeratorsClear();
            }
        }


        public new void Clear()
        {
            CacheLock.EnterWriteLock();
            try
            {
                base.Clear();
            }
            finally
            {
                SafeEnumeratorsClear();
                CacheLock.ExitWriteLock();
            }
        }

        public DictionaryBase()
        {

        }

        public DictionaryBase(int capacity) : base(capacity)
        {
            
        }

        private void SafeEnumeratorsClear()
        {
            foreach (var e in _safeEnumerators)
            {
                e.Value.IsInProcess = false;
            }
            _safeEnumerators.Clear();
        }
    }
}
