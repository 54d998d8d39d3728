/*
 * Maps each key to a list of values behind the IDictionary interface, with no locking. Add appends
 * to the key's list and creates the list on first use. TryGetValue reports only the first value,
 * Values flattens all the lists, and Count counts keys, not values. Enumeration yields one pair
 * per stored value. Removing a key's last value drops the key, so no key is left with an empty
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// не потокобезопасный словарь, для которого можно добавлять по несколько значений на один ключ
    /// в индексаторе ровно так же как у обычного словаря
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public sealed class MultiDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Add creates each list holding one value, and Remove(key, value) drops a key whose list
        /// empties; TryGetValue relies on this when it reads index 0.
        /// </summary>
        private readonly Dictionary<TKey, IList<TValue>> _dictionary = new Dictionary<TKey, IList<TValue>>();

        public void Add(TKey key, TValue value)
        {
            IList<TValue> list;
            if (_dictionary.TryGetValue(key, out list))
            {
                list.Add(value);
            }
            else
            {
                list = new List<TValue> { value };
                _dictionary.Add(key, list);
            }
        }

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get { return _dictionary.Keys; }
        }

        /// <summary>
        /// Removes the key together with all of its values.
        /// </summary>
        public bool Remove(TKey key)
        {
            return _dictionary.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            IList<TValue> list;
            if (!_dictionary.TryGetValue(key, out list))
            {
                value = default(TValue);
                return false;
            }
            value = list[0];
            return true;
        }


        /// <summary>
        /// Builds a new list on each call, in the order the keys are enumerated, with each key's
        /// values in insertion order.
        /// </summary>
        public ICollection<TValue> Values
        {
            get
            {
                var collection = new List<TValue>();
                foreach (var values in _dictionary.Values)
                {
                    collection.AddRange(values);
                }
                return collection;
            }
        }

        public TValue this[TKey key]
        {
            // Both accessors throw NotSupportedException; reads go through TryGetValue or
            // GetValues, and writes go through Add.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            IList<TValue> list;
            if (!_dictionary.TryGetValue(item.Key, out list))
            {
                return false;
            }
            return list.Contains(item.Value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Number of distinct keys; a key holding three values counts once.
        /// </summary>
        public int Count
        {
            get { return _dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Remove(item.Key, item.Value);
        }

        public bool Remove(TKey key, TValue value)
        {
            IList<TValue> list;
            var removed = _dictionary.TryGetValue(key, out list) && list.Remove(value);
            // list is null when the key is missing, and its count is unchanged when the value was
            // not in it, so the key is dropped only after its last value is removed.
            if (list != null && list.Count == 0)
            {
                _dictionary.Remove(key);
            }
            return removed;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return new Enumerator(_dictionary.GetEnumerator());
        }

        /// <summary>
        /// Walks the key enumerator and, within each key, an index into its value list; _index is
        /// -1 while no key is current.
        /// </summary>
        class Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
        {
            private IEnumerator<KeyValuePair<TKey, IList<TValue>>> _parent;
            private int _index = -1;

            public Enumerator(IEnumerator<KeyValuePair<TKey, IList<TValue>>> parent)
            {
                _parent = parent;
                _index = -1;
            }

            public KeyValuePair<TKey, TValue> Current
            {
                get
                {
                    if (_index < 0)
                    {
                        return default(KeyValuePair<TKey, TValue>);
                    }
                    var values = _parent.Current;
                    return new KeyValuePair<TKey, TValue>(values.Key, values.Value[_index]);
                }
            }

            public void Dispose()
            {
                _parent = null;
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <summary>
            /// For {a: [1, 2], b: [3]}: it moves to a and yields (a, 1), then (a, 2). Index 2
            /// reaches the count, so it resets to -1, moves to b and yields (b, 3). On the next
            /// call b is exhausted and the key enumerator ends, so it returns false.
            /// </summary>
            public bool MoveNext()
            {
                while (true)
                {
                    if (_index < 0 && !_parent.MoveNext())
                    {
                        return false;
                    }
                    _index++;
                    var values = _parent.Current.Value;
                    if (_index < values.Count)
                    {
                        return true;
                    }
                    _index = -1;
                }
            }

            public void Reset()
            {
                _parent.Reset();
                _index = -1;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(_dictionary.GetEnumerator());
        }

        /// <summary>
        /// Returns the stored list itself, so changes to that list change the dictionary; a missing
        /// key throws KeyNotFoundException.
        /// </summary>
        public IList<TValue> GetValues(TKey key)
        {
            return _dictionary[key];
        }
    }
}
