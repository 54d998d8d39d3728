/*
 * One-to-one map kept as two SortedDictionaries, one from primary to secondary key and one back,
 * so either key finds the other. Every mutating path goes through Add, Remove1 or Clear, which
 * change both dictionaries together and keep them mirror images of equal size. Through IDictionary
 * it acts as a sorted dictionary of primary keys, while ContainsKey2 and GetValue2 give the
 * reverse lookups. A duplicate primary or secondary key throws an ArgumentException subclass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SELRABEX.Common.Helpers
{
    [DebuggerDisplay("Count = {Count}")]
    public sealed class SortedMutualDictionary<TPrimaryKeyType, TSecondaryKeyType> : IDictionary<TPrimaryKeyType, TSecondaryKeyType>
    {
        private class PrimaryKeyExistsException : ArgumentException
        {
            public PrimaryKeyExistsException() : base("primary key already exists")
            {
            }
        }

        private class SecondaryKeyExistsException : ArgumentException
        {
            public SecondaryKeyExistsException() : base("secondary key already exists")
            {
            }
        }

        /// <summary>
        /// Primary to secondary; source of Count, enumeration, CopyTo and Keys, all in primary-key
        /// order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)] private readonly SortedDictionary<TPrimaryKeyType, TSecondaryKeyType> _keys1;

        /// <summary>
        /// Secondary to primary; its comparer also decides pair equality in Contains.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly SortedDictionary<TSecondaryKeyType, TPrimaryKeyType> _keys2;

        public SortedMutualDictionary(
            IComparer<TPrimaryKeyType> primaryKeyComparer,
            IComparer<TSecondaryKeyType> secondaryKeyComparer)
        {
            _keys1 = new SortedDictionary<TPrimaryKeyType, TSecondaryKeyType>(primaryKeyComparer);
            _keys2 = new SortedDictionary<TSecondaryKeyType, TPrimaryKeyType>(secondaryKeyComparer);
        }

        /// <summary>
        /// Both checks run before either insert, so a rejected pair leaves both dictionaries
        /// unchanged.
        /// </summary>
        public void Add(TPrimaryKeyType key1, TSecondaryKeyType key2)
        {
            if (_keys1.ContainsKey(key1))
                throw new PrimaryKeyExistsException();
            if (_keys2.ContainsKey(key2))
                throw new SecondaryKeyExistsException();

            _keys1.Add(key1, key2);
            _keys2.Add(key2, key1);
        }

        /// <summary>
        /// Chainable form of Add, for example AddKeys(1, "a").AddKeys(2, "b").
        /// </summary>
        public SortedMutualDictionary<TPrimaryKeyType, TSecondaryKeyType> AddKeys(
            TPrimaryKeyType key1,
            TSecondaryKeyType key2)
        {
            Add(key1, key2);
            return this;
        }

        public bool ContainsKey1(TPrimaryKeyType key)
        {
            return _keys1.ContainsKey(key);
        }

        public bool ContainsKey2(TSecondaryKeyType key)
        {
            return _keys2.ContainsKey(key);
        }

        private bool Remove1(TPrimaryKeyType key)
        {
            if (!ContainsKey1(key))
                return false;
            // The secondary key is read through _keys1 before the primary entry is removed, since
            // it cannot be found afterwards.
            _keys2.Remove(_keys1[key]);
            _keys1.Remove(key);
            return true;
        }

        private bool TryGetValue1(TPrimaryKeyType key, out TSecondaryKeyType value)
        {
            if (!ContainsKey1(key))
            {
                value = default(TSecondaryKeyType);
                return false;
            }
            value = _keys1[key];
            return true;
        }

        /// <summary>
        /// Reverse lookup that returns defaultValue instead of throwing when the secondary key is
        /// absent.
        /// </summary>
        public TPrimaryKeyType GetValue2(TSecondaryKeyType key, TPrimaryKeyType defaultValue = default(TPrimaryKeyType))
        {
            return ContainsKey2(key) ? _keys2[key] : defaultValue;
        }

        public TSecondaryKeyType GetValue1(TPrimaryKeyType key, TSecondaryKeyType defaultValue = default(TSecondaryKeyType))
        {
            return ContainsKey1(key) ? _keys1[key] : defaultValue;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICollection<TPrimaryKeyType> Keys1
        {
            // Snapshot copy in sorted order, so later changes do not show in a returned collection
            // and it cannot be changed through it.
            get { return _keys1.Keys.ToList().AsReadOnly(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICollection<TSecondaryKeyType> Keys2
        {
            get { return _keys2.Keys.ToList().AsReadOnly(); }
        }

        public int Count
        {
            get { return _keys1.Count; }
        }

        #region Implementation of ICollection<KeyValuePair<TKey1,TKey2>>

        public void Clear()
        {
            _keys1.Clear();
            _keys2.Clear();
        }

        #endregion

        #region Implementation of IDictionary<TKey1,TKey2>

        public bool ContainsKey(TPrimaryKeyType key)
        {
            return ContainsKey1(key);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ICollection<TPrimaryKeyType> Keys
        {
            get { return Keys1; }
        }

        public bool Remove(TPrimaryKeyType key)
        {
            return Remove1(key);
        }

        public bool TryGetValue(TPrimaryKeyType key, out TSecondaryKeyType value)
        {
            return TryGetValue1(key, out value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ICollection<TSecondaryKeyType> Values
        {
            // Sorted by the secondary comparer, so positions need not line up with Keys: the pairs
            // (1,"b") and (2,"a") give Keys 1, 2 but Values "a", "b".
            get { return Keys2; }
        }

        public TSecondaryKeyType this[TPrimaryKeyType key]
        {
            // Throws KeyNotFoundException for a missing key, as SortedDictionary does.
            get { return _keys1[key]; }

            set
            {
                // Remove first drops the old pairing so the new secondary key replaces it; for a
                // missing key, Remove does nothing.
                Remove(key);
                Add(key, value);
            }
        }

        #endregion

        #region Implementation of ICollection<KeyValuePair<TKey1,TKey2>>

        public void Add(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType> item)
        {
            // True only when the pair itself is stored: with (1,"a") and (2,"b"), the pair (1,"b")
            // has both keys present, but _keys1[1] is "a", so the result is false.
            return ContainsKey1(item.Key) && ContainsKey2(item.Value)
                && _keys2.Comparer.Compare(_keys1[item.Key], item.Value) == 0;
        }

        public void CopyTo(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType>[] array, int arrayIndex)
        {
            _keys1.CopyTo(array, arrayIndex);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes only an exact stored pair; a primary key paired with another value stays in
        /// place.
        /// </summary>
        public bool Remove(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType> item)
        {
            if (!Contains(item))
                return false;

            Remove1(item.Key);
            return true;
        }

        #endregion

        #region Implementation of IEnumerable<KeyValuePair<TKey1,TKey2>>

        public IEnumerator<KeyValuePair<TPrimaryKeyType, TSecondaryKeyType>> GetEnumerator()
        {
            return _keys1.GetEnumerator();
        }

        #endregion

        #region Implementation of IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _keys1.GetEnumerator();
        }

        #endregion
    }
}
