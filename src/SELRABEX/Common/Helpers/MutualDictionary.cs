/*
 * Two linked lookups. MutualDictionary is a one-to-one pairing of primary and secondary keys,
 * exposed as an IDictionary from primary to secondary. It keeps a forward and a reverse Dictionary
 * and changes both together, so each primary key and each secondary key belongs to at most one
 * pair. ParentChildDictionary pairs a MultiDictionary of children per parent with a Dictionary
 * from child to parent, and its methods update both. Neither class locks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// can be used to store candles timeframes. in the beggining want to make multi dictionary with two key math
    /// </summary>
    /// <typeparam name="TPrimaryKeyType"></typeparam>
    /// <typeparam name="TSecondaryKeyType"></typeparam>
    [DebuggerDisplay("Count = {Count}")]
    public sealed class MutualDictionary<TPrimaryKeyType,TSecondaryKeyType>: IDictionary<TPrimaryKeyType,TSecondaryKeyType>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        private readonly Dictionary<TPrimaryKeyType, TSecondaryKeyType> _keys1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<TSecondaryKeyType, TPrimaryKeyType> _keys2;

        public MutualDictionary()
        {
            _keys1 = new Dictionary<TPrimaryKeyType, TSecondaryKeyType>();
            _keys2 = new Dictionary<TSecondaryKeyType, TPrimaryKeyType>();
        }

        public void Add(TPrimaryKeyType key1, TSecondaryKeyType key2)
        {
            // Both keys are checked before either dictionary is written, so a rejected pair leaves
            // both maps unchanged; the nested exceptions derive from ArgumentException.
            if (_keys1.ContainsKey(key1))
            {
                throw new PrimaryKeyExistsException();
            }

            if (_keys2.ContainsKey(key2))
            {
                throw new SecondaryKeyExistsException();
            }

            _keys1.Add(key1, key2);
            _keys2.Add(key2, key1);
        }

        /// <summary>
        /// Works like Add but returns this, so calls can be chained, as in new
        /// MutualDictionary&lt;int, string&gt;().AddKeys(1, "a").AddKeys(2, "b").
        /// </summary>
        public MutualDictionary<TPrimaryKeyType,TSecondaryKeyType> AddKeys(TPrimaryKeyType key1, TSecondaryKeyType key2)
        {
            Add(key1,key2);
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
            {
                return false;
            }

            // The reverse entry is found through the forward value, so it has to be removed before
            // the forward entry.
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
        /// Reverse lookup from secondary to primary that returns defaultValue instead of throwing
        /// for an unknown key.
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
            // Returns a read-only copy, so later changes to the dictionary do not show in it.
            get { return _keys1.Keys.ToList().AsReadOnly(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICollection<TSecondaryKeyType> Keys2
        {
            get { return _keys2.Keys.ToList().AsReadOnly(); }
        }

        public int Count
        {
            // Equals the reverse map's count, since Add, Remove1 and Clear always change both maps
            // together.
            get {return _keys1.Count; }
        }

        public void Clear()
        {
            _keys1.Clear();
            _keys2.Clear();
        }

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
            get { return Keys2; }
        }

        public TSecondaryKeyType this[TPrimaryKeyType key]
        {
            get {return _keys1[key]; }
            // Assignment goes through Add, so an existing primary key, or a secondary key that is
            // already paired, throws ArgumentException instead of overwriting.
            set { Add(key,value);}
        }

        public void Add(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Contains(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType> item)
        {
            TSecondaryKeyType value;
            // The value is compared with the secondary map's comparer, the same comparer that
            // decides whether a secondary key is unique.
            return _keys1.TryGetValue(item.Key, out value) && _keys2.Comparer.Equals(value, item.Value);
        }

        public void CopyTo(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType>[] array, int arrayIndex)
        {
            // So far no implementation
            throw new NotImplementedException();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<TPrimaryKeyType, TSecondaryKeyType> item)
        {
            if (!Contains(item))
            {
                return false;
            }

            // Removes by the primary key only after Contains has confirmed that the stored pair
            // matches.
            Remove1(item.Key);
            return true;
        }

        public IEnumerator<KeyValuePair<TPrimaryKeyType, TSecondaryKeyType>> GetEnumerator()
        {
            return _keys1.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _keys1.GetEnumerator();
        }

        private class PrimaryKeyExistsException : ArgumentException
        {
            public PrimaryKeyExistsException()
                : base("primary key already exists")
            {
            }
        }

        private sealed class SecondaryKeyExistsException : ArgumentException
        {
            public SecondaryKeyExistsException()
                : base("secondary key already exists")
            {
            }
        }

    }
    /// <summary>
    /// Parent - child pattern
    /// 
    /// </summary>
    /// <typeparam name="TParent"></typeparam>
    /// <typeparam name="TChild"></typeparam>
    [DebuggerDisplay("ParentCount={ParentCount} ChildCount={ChildCount}")]
    public sealed class ParentChildDictionary<TParent, TChild>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        private readonly MultiDictionary<TParent, TChild> _childrenForParent;
        /// <summary>
        /// Each child appears once here, so it has exactly one parent; _childrenForParent holds the
        /// same pairs grouped by parent.
        /// </summary>
        private readonly Dictionary<TChild, TParent> _parentForChild;

        public ParentChildDictionary()
        {
            _childrenForParent = new MultiDictionary<TParent, TChild>();
            _parentForChild = new Dictionary<TChild, TParent>();
        }

        public void Add(TParent parent, TChild child)
        {
            // The child key is unique in _parentForChild, so adding a child that is already
            // present throws here, before the multi-dictionary changes.
            _parentForChild.Add(child, parent);
            _childrenForParent.Add(parent, child);
        }

        public bool ContainsChild(TChild child)
        {
            return _parentForChild.ContainsKey(child);
        }

        public IEnumerable<TChild> Children(TParent parent)
        {
            // A missing parent gives an empty array; otherwise the stored list itself is returned,
            // and it changes as children are added or removed.
            return !_childrenForParent.ContainsKey(parent) ? new TChild[0] : _childrenForParent.GetValues(parent);
        }

        public void RemoveChild(TChild child)
        {
            if (!_parentForChild.ContainsKey(child))
            {
                return;
            }
            var parent = _parentForChild[child];
            // The parent is read before either map changes; removing its last child also drops the
            // parent from the multi-dictionary.
            _childrenForParent.Remove(parent, child);
            _parentForChild.Remove(child);
        }

        public void Clear()
        {
            _childrenForParent.Clear();
            _parentForChild.Clear();
        }

    }
}
