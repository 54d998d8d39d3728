/*
 * Presents a dictionary's values as an IList<TValue>, deriving each value's key through the
 * supplied function. Positions follow the dictionary's own enumeration order and are found by
 * walking it, so indexed access takes linear time. The struct holds only references, so every copy
 * works on the same dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    public struct WrapDictionary<TKey, TValue>: IList<TValue>
    {
        private readonly IDictionary<TKey, TValue> _dictionary;
        private readonly Func<TValue, TKey> _getKey;

        public WrapDictionary(IDictionary<TKey, TValue> dictionary, Func<TValue, TKey> getKey)
        {
            _dictionary = dictionary;
            _getKey = getKey;
        }

        #region Implementation of IEnumerable

        public IEnumerator<TValue> GetEnumerator()
        {
            return _dictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<TValue>

        /// <summary>
        /// A value whose derived key is already present is silently ignored, even if the stored
        /// value differs.
        /// </summary>
        public void Add(TValue item)
        {
            var key = _getKey(item);
            if(!_dictionary.ContainsKey(key))
                _dictionary.Add(key, item);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        public bool Contains(TValue item)
        {
            return _dictionary.Values.Contains(item);
        }

        public void CopyTo(TValue[] array, int arrayIndex)
        {
            _dictionary.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes whatever is stored under the item's derived key, even a value not equal to item.
        /// </summary>
        public bool Remove(TValue item)
        {
            var key = _getKey(item);
            return _dictionary.Remove(key);
        }

        public int Count => _dictionary.Count;

        public bool IsReadOnly => false;

        #endregion

        #region Implementation of IList<TValue>

        public int IndexOf(TValue item)
        {
            var comparer = EqualityComparer<TValue>.Default;
            int i = 0;
            foreach (var v in _dictionary.Values)
            {
                if (comparer.Equals(v, item)) return i;
                i++;
            }
            return -1;
        }

        /// <summary>
        /// The index is ignored; the item goes wherever the dictionary places it.
        /// </summary>
        public void Insert(int index, TValue item)
        {
            Add(item);
        }

        /// <summary>
        /// An index outside 0..Count-1 does nothing.
        /// </summary>
        public void RemoveAt(int index)
        {
            int i = 0;
            foreach (var k in _dictionary.Keys)
            {
                if (i == index)
                {
                    _dictionary.Remove(k);
                    return;
                }

                i++;
            }
        }

        public TValue this[int index]
        {
            // Returns default(TValue) instead of throwing for an out-of-range index.
            get
            {
                int i = 0;
                foreach (var v in _dictionary.Values)
                {
                    if (i==index) return v;
                    i++;
                }
                return default(TValue);
            }

            set
            {
                int i = 0;
                foreach (var k in _dictionary.Keys)
                {
                    if (i == index)
                    {
                        // The new value is stored under its own derived key after the entry at
                        // index is removed. It may therefore land at a different position or
                        // replace another entry with that key.
                        var key = _getKey(value);
                        _dictionary.Remove(k);
                        _dictionary[key] = value;
                        return;
                    }

                    i++;
                }
            }
        }

        #endregion
    }
}
