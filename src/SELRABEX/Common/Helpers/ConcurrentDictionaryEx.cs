/*
 * Extends ConcurrentDictionary so that reading a missing key through the indexer gives
 * default(TValue) instead of throwing, Remove discards the removed value, and AddOrUpdateValue
 * stores the value whether or not the key exists.
 */
using System.Collections.Concurrent;

namespace SELRABEX.Common.Helpers
{
    public class ConcurrentDictionaryEx<TKey, TValue> : ConcurrentDictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue result;
                if(!TryGetValue(key, out result))
                    return default(TValue);
                return result;
            }
            set { base[key] = value; }
        }
        
        public void Remove(TKey key)
        {
            TValue value;
            TryRemove(key, out value);
        }

        public void AddOrUpdateValue(TKey key, TValue value)
        {
            AddOrUpdate(key, value, (oldKey, oldValue) => value);
        }
    }
}
