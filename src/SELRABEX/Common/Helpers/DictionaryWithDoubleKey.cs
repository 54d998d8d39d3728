/*
 * Maps TKey1 to an inner DictionaryBase keyed by TKey2. The outer level uses the inherited
 * CacheLock, and each inner dictionary has its own lock. Pair operations look up the inner
 * dictionary with GetValueWithOutLock while holding the outer lock. An inner dictionary is created
 * on the first write for a key1 and dropped when its last key2 is removed.
 */
using System;
using System.Linq;
using Locks = SELRABEX.Common.Helpers.CacheLock;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// thread safe dictionary with some sugar
    /// WARNING
    /// unique behavior in this case: 
    /// remove by key2 does not nesassary removes by key1 (in other cases remove by any key removes also others)
    /// </summary>
    /// <typeparam name="TKey1"></typeparam>
    /// <typeparam name="TKey2"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [Serializable]
    public sealed class DictionaryWithDoubleKey<TKey1, TKey2, TValue>
        : DictionaryBase<TKey1, DictionaryBase<TKey2, TValue>>
    {
        /// <summary>
        /// No value on write, overrite
        /// </summary>
        /// <param name="key1"></param>
        /// <returns></returns>
        public new DictionaryBase<TKey2, TValue> this[TKey1 key1]
        {
            get { return base[key1]; }
            set //thread safe
            {
                // Null is rejected because the pair methods read a null inner dictionary as a
                // missing key1.
                if (value == null) 
                    throw new ArgumentNullException("value");
                AddOrUpdateValue(key1, value);
            }
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            using (new Locks.ReaderLock(CacheLock))
            {
                var dictionary2 = GetValueWithOutLock(key1);
                return dictionary2 != null && dictionary2.ContainsKey(key2);
            }
        }

        public void Remove(TKey1 key1, TKey2 key2)
        {
            using (new Locks.WriterLock(CacheLock))
            {
                if (!ContainsKey(key1))
                    return;

                this[key1].Remove(key2);
                if (this[key1].Values.Count > 0)
                    return;
                // The write lock is still held here; the lock's recursion policy lets
                // DictionaryBase.Remove enter it again on the same thread.
                Remove(key1);
            }
        }
        public void AddOrUpdateValue(TKey1 key1, TKey2 key2, TValue value)
        {
            CacheLock.EnterUpgradeableReadLock();
            try
            {
                var dictionary2 = GetValueWithOutLock(key1);
                // An existing inner dictionary is updated under its own lock; only a missing key1
                // needs the outer write lock to create and store a new one.
                if (dictionary2 != null)
                {
                    dictionary2.AddOrUpdateValue(key2, value);
                    return;
                }

                using (new Locks.WriterLock(CacheLock))
                {
                    var innerDictionary = new DictionaryBase<TKey2, TValue>();
                    innerDictionary.AddOrUpdateValue(key2, value);
                    AddOrUpdateValue(key1, innerDictionary);
                    return;
                }
            }
            finally
            {
                CacheLock.ExitUpgradeableReadLock();
            }
        }

        public TValue GetValue(TKey1 key1, TKey2 key2)
        {
            using (new Locks.ReaderLock(CacheLock))
            {
                var dictionary2 = GetValueWithOutLock(key1);
                return null == dictionary2 ? default(TValue) : dictionary2[key2];
            }
        }

        public new int Count
        {
            get
            {
                // Counts pairs, not outer keys: {a: {x, y}, b: {z}} gives 2 + 1 = 3.
                return this.Sum(firstlevel => firstlevel.Value.Count);
            }
        }
    }
}
