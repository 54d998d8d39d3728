using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    public class DoubleDictionary<TKey1, TKey2, TValue> : ConcurrentDictionary<TKey1, ConcurrentDictionary<TKey2, TValue>>
    {
        /// <summary>
        /// gets a specified value, based on the keys; Will use the valueFactory function to add or update the value in case it is missing;
        /// </summary>
        /// <param name="key1">the first key</param>
        /// <param name="key2">the second key</param>
        /// <param name="valueFactory">a function that creates the new value that will be added</param>
        /// <returns>the value for the given keys</returns>
        public TValue GetOrAdd(TKey1 key1, TKey2 key2, Func<TValue> valueFactory)
        {
            // Under a race the factory may run more than once, but only one inner dictionary is
            // stored and returned.
            // valueFactory may also run more than once under contention; only one result is kept.
            return WithLevel2(key1, level2 => level2.GetOrAdd(key2, key => valueFactory()));
        }

        /// <summary>
        /// sets the value for the given keys (updates it if it is already added) and returns this value
        /// </summary>
        /// <param name="key1">the first key</param>
        /// <param name="key2">the second key</param>
        /// <param name="value">object created with the required ket that should be stored in this dictionary</param>
        /// <returns></returns>
        public TValue AddOrUpdate(TKey1 key1, TKey2 key2, TValue value)
        {
            // Returns the value now stored, which is always the given value.
            return WithLevel2(key1, level2 => level2.AddOrUpdate(key2, value, (key, oldValue) => value));
        }

        private TResult WithLevel2<TResult>(TKey1 key1, Func<ConcurrentDictionary<TKey2, TValue>, TResult> action)
        {
            while (true)
            {
                var level2 = GetOrAdd(key1, key => new ConcurrentDictionary<TKey2, TValue>());
                lock (level2)
                {
                    ConcurrentDictionary<TKey2, TValue> current;
                    if (TryGetValue(key1, out current) && ReferenceEquals(current, level2))
                    {
                        return action(level2);
                    }
                }
            }
        }


        /// <summary>
        /// sets the value for the given keys (updates it if it is already added) and returns this value
        /// </summary>
        /// <param name="key1">the first key</param>
        /// <param name="key2">the second key</param>
        /// <param name="addFactory">a function that creates the new value that will be added</param>
        /// <param name="updateFactory">a function that creates the new value that will replace the old value</param>
        /// <returns></returns>
        public TValue AddOrUpdate(TKey1 key1, TKey2 key2, Func<TKey2, TValue> addFactory,
                                      Func<TKey2, TValue, TValue> updateFactory)
        {
            // The factories receive key2 only and may run more than once under contention.
            return WithLevel2(key1, level2 => level2.AddOrUpdate(key2, addFactory, updateFactory));
        }

        /// <summary>
        /// gets a specified value, given both required keys
        /// </summary>
        /// <param name="key1">the first key</param>
        /// <param name="key2">the second key</param>
        /// <returns>the value in case both keys are defined; default value if any of the keys is missing</returns>
        public TValue Get(TKey1 key1, TKey2 key2)
        {
            ConcurrentDictionary<TKey2, TValue> level2;
            TValue value;

            if (TryGetValue(key1, out level2) &&
                level2.TryGetValue(key2, out value))
            {
                return value;
            }

            // A missing entry and a stored default look the same here; use TryGetValue to tell
            // them apart.
            return default(TValue);
        }

        /// <summary>
        /// Removes the value stored under the specified keys.
        /// </summary>
        /// <param name="key1">The first part of the key to be removed</param>
        /// <param name="key2">The second part of the key to be removed</param>
        /// <returns>whether the removal was performed successfully</returns>
        public bool TryRemove(TKey1 key1, TKey2 key2)
        {
            ConcurrentDictionary<TKey2, TValue> level2;
            TValue removedValue;

            if (TryGetValue(key1, out level2) &&
                level2.TryRemove(key2, out removedValue))
            {
                // The inner dictionary is dropped once it is empty, so key1 is only present while
                // it has at least one key2.
                lock (level2)
                {
                    if (level2.Count == 0)
                    {
                        ((ICollection<KeyValuePair<TKey1, ConcurrentDictionary<TKey2, TValue>>>)this).Remove(
                            new KeyValuePair<TKey1, ConcurrentDictionary<TKey2, TValue>>(key1, level2));
                    }
                }

                return true;
            }

            return false;
        }

        public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
        {
            ConcurrentDictionary<TKey2, TValue> level2;
            if (TryGetValue(key1, out level2) && level2.TryGetValue(key2, out value))
            {
                return true;
            }

            value = default(TValue);
            return false;
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            ConcurrentDictionary<TKey2, TValue> level2;
            return (TryGetValue(key1, out level2) && level2.ContainsKey(key2));
        }
    }
}
