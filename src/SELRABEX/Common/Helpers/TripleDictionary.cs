/*
 * Three-level map built on DoubleDictionary, whose values are ConcurrentDictionaries keyed by the
 * third key. Callers address a value with all three keys. The inner dictionaries are created on
 * demand through the base GetOrAdd and removed by TryRemove once they become empty.
 */
using System.Collections.Concurrent;

namespace SELRABEX.Common.Helpers
{
    public sealed class TripleDictionary<TKey1, TKey2, TKey3, TValue> : DoubleDictionary<TKey1, TKey2, ConcurrentDictionary<TKey3, TValue>>
    {
        public TValue GetOrAdd(TKey1 key1, TKey2 key2, TKey3 key3, System.Func<TValue> valueFactory)
        {
            var subsubdictionary = GetOrAdd(key1, key2, () => new ConcurrentDictionary<TKey3, TValue>());
            // The factory ignores the key; ConcurrentDictionary may call it more than once under
            // contention and keep only one result.
            return subsubdictionary.GetOrAdd(key3, key=> valueFactory());
        }
        public void AddOrUpdate(TKey1 key1, TKey2 key2, TKey3 key3, TValue value)
        {
            var subsubdictionary = GetOrAdd(key1, key2, () => new ConcurrentDictionary<TKey3, TValue>());
            // Overwrites any existing value with the one passed in.
            subsubdictionary.AddOrUpdate(key3, value, (key, oldValue) => value);
        }
        public void TryRemove(TKey1 key1, TKey2 key2, TKey3 key3)
        {
            ConcurrentDictionary<TKey2, ConcurrentDictionary<TKey3, TValue>> subdictionary;
            if (!TryGetValue(key1, out subdictionary)) return;

            ConcurrentDictionary<TKey3, TValue> subsubdictionary;
            if (!subdictionary.TryGetValue(key2, out subsubdictionary)) return;

            TValue value;
            if (!subsubdictionary.TryRemove(key3, out value)) return;

            // The inner dictionary is removed from the (key1, key2) slot only when its last
            // third-level key goes.
            if (subsubdictionary.Count != 0) return;

            TryRemove(key1, key2);
        }
        public bool TryGetValue(TKey1 key1, TKey2 key2, TKey3 key3, out TValue value)
        {
            ConcurrentDictionary<TKey2, ConcurrentDictionary<TKey3, TValue>> subdictionary;
            ConcurrentDictionary<TKey3, TValue> subsubdictionary;
            if (TryGetValue(key1, out subdictionary))
                if (subdictionary.TryGetValue(key2, out subsubdictionary))
                    if (subsubdictionary.TryGetValue(key3, out value))
                        return true;

            value = default(TValue);
            return false;
        }

        public TValue Get(TKey1 key1, TKey2 key2, TKey3 key3)
        {
            TValue value;
            var subDictionary = Get(key1, key2);
            // A null inner dictionary is treated the same as a missing key.
            if (subDictionary==null) return default(TValue);
            if (!subDictionary.TryGetValue(key3, out value)) return default(TValue);
            return value;
        }
    }

}
