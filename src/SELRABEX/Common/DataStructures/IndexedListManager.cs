using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// One named index over the values of an IndexedListManager; the manager keeps it in step
    /// with its values.
    /// </summary>
    public interface IIndex<TValue>
    {
        string Name { get; }
        IEnumerable<TValue> Values();
        void Add(TValue value);
        void Remove(TValue value);
        void Clear();
    }

    /// <summary>
    /// An index that groups the values under a key: the indexer gives every value with that key
    /// (empty when there is none).
    /// </summary>
    public interface IIndexedEnumerable<TKey, TValue> : IIndex<TValue>
    {
        IEnumerable<TValue> this[TKey key] { get; }

        /// <summary>
        /// Every key with the number of values under it.
        /// </summary>
        IEnumerable<KeyValuePair<TKey, int>> Count();
    }

    /// <summary>
    /// An index with one value per key: the indexer gives it, or the default when there is none.
    /// </summary>
    public interface IIndexedSingle<TKey, TValue> : IIndex<TValue>
    {
        TValue this[TKey key] { get; }

        /// <summary>
        /// Position of the key's value in the manager's Values; false when the key has none.
        /// </summary>
        bool TryGetIndex(TKey key, out int index);
    }

    /// <summary>
    /// Groups values under the key its selector gives; a null key is not indexed.
    /// </summary>
    public class IndexedList<TKey, TValue> : IIndexedEnumerable<TKey, TValue>
    {
        private static readonly TValue[] Empty = new TValue[0];
        private readonly Dictionary<TKey, List<TValue>> _items = new Dictionary<TKey, List<TValue>>();
        private readonly Func<TValue, TKey> _keySelector;

        public IndexedList(string name, Func<TValue, TKey> keySelector)
        {
            Name = name;
            _keySelector = keySelector;
        }

        public string Name { get; private set; }

        public IEnumerable<TValue> this[TKey key]
        {
            get
            {
                List<TValue> list;
                return key != null && _items.TryGetValue(key, out list) ? list : Empty;
            }
        }

        public IEnumerable<TValue> Values()
        {
            return _items.Values.SelectMany(list => list).ToList();
        }

        public IEnumerable<KeyValuePair<TKey, int>> Count()
        {
            return _items.Select(pair => new KeyValuePair<TKey, int>(pair.Key, pair.Value.Count)).ToList();
        }

        public virtual void Add(TValue value)
        {
            var key = _keySelector(value);
            if (key == null) return;
            List<TValue> list;
            if (!_items.TryGetValue(key, out list))
                _items[key] = list = new List<TValue>();
            list.Add(value);
        }

        public void Remove(TValue value)
        {
            var key = _keySelector(value);
            List<TValue> list;
            if (key == null || !_items.TryGetValue(key, out list)) return;
            list.Remove(value);
            if (list.Count == 0)
                _items.Remove(key);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }

    /// <summary>
    /// An IndexedList that takes only the values its filter accepts.
    /// </summary>
    public class IndexedFilteredList<TKey, TValue> : IndexedList<TKey, TValue>
    {
        private readonly Func<TValue, bool> _filter;

        public IndexedFilteredList(string name, Func<TValue, TKey> keySelector, Func<TValue, bool> filter)
            : base(name, keySelector)
        {
            _filter = filter;
        }

        public override void Add(TValue value)
        {
            if (_filter(value))
                base.Add(value);
        }
    }

    /// <summary>
    /// One value per key; adding a value under a taken key replaces the one held there.
    /// </summary>
    public class UniqueIndexedList<TKey, TValue> : IIndexedSingle<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private readonly Func<TValue, TKey> _keySelector;

        public UniqueIndexedList(string name, Func<TValue, TKey> keySelector)
        {
            Name = name;
            _keySelector = keySelector;
        }

        public string Name { get; private set; }

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                return key != null && _items.TryGetValue(key, out value) ? value : default(TValue);
            }
        }

        /// <summary>
        /// The values of the manager this index belongs to (for TryGetIndex).
        /// </summary>
        internal IList<TValue> Owner { get; set; }

        public bool TryGetIndex(TKey key, out int index)
        {
            TValue value;
            index = key != null && Owner != null && _items.TryGetValue(key, out value) ? Owner.IndexOf(value) : -1;
            return index >= 0;
        }

        public IEnumerable<TValue> Values()
        {
            return _items.Values.ToList();
        }

        /// <summary>
        /// The value held under the same key as the given one, or the default.
        /// </summary>
        internal TValue FindByKeyOf(TValue value)
        {
            return this[_keySelector(value)];
        }

        public void Add(TValue value)
        {
            var key = _keySelector(value);
            if (key != null)
                _items[key] = value;
        }

        public void Remove(TValue value)
        {
            var key = _keySelector(value);
            TValue held;
            // Only the value itself leaves its slot; a newer value under the same key stays.
            if (key != null && _items.TryGetValue(key, out held) && ReferenceEquals(held, value))
                _items.Remove(key);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }

    /// <summary>
    /// Values with several indexes kept in step. Callers lock Locker around reads and writes.
    /// Index 0 is the primary (unique) key.
    /// </summary>
    public class IndexedListManager<TKey, TValue>
    {
        private readonly List<IIndex<TValue>> _indexes;

        public IndexedListManager(IEnumerable<TValue> values, IEnumerable<IIndex<TValue>> indexes)
        {
            _indexes = indexes.ToList();
            Values = new ValueCollection(this);
            foreach (var index in _indexes)
                Attach(index);
            foreach (var value in values)
                Add(value);
        }

        public object Locker { get; } = new object();

        public ValueCollection Values { get; private set; }

        public IIndexedSingle<TKey, TValue> Primary
        {
            get { return (IIndexedSingle<TKey, TValue>)_indexes[0]; }
        }

        /// <summary>
        /// The index at that position, or null (an index added later, e.g. the chat's by-user one,
        /// is looked for before it is there); callers cast it to the index shape they expect.
        /// </summary>
        public dynamic this[int index]
        {
            get { return index < _indexes.Count ? _indexes[index] : null; }
        }

        /// <summary>
        /// The index of that name, or null.
        /// </summary>
        public dynamic this[string name]
        {
            get { return _indexes.FirstOrDefault(i => i.Name == name); }
        }

        internal IIndex<TValue> GetIndex(int index)
        {
            return _indexes[index];
        }

        public TValue GetSingle<TK>(TK key, int index)
        {
            return ((IIndexedSingle<TK, TValue>)_indexes[index])[key];
        }

        private void Attach(IIndex<TValue> index)
        {
            var unique = index as UniqueIndexedList<TKey, TValue>;
            if (unique != null)
                unique.Owner = Values.List;
        }

        /// <summary>
        /// Adds an index (a screen's own view) and fills it with the values held.
        /// </summary>
        public void AddIndex(IIndex<TValue> index)
        {
            Attach(index);
            foreach (var value in Values.List)
                index.Add(value);
            _indexes.Add(index);
        }

        /// <summary>
        /// Marks an added index as used by a subscriber (a screen's hash code); it is dropped when
        /// the last subscriber leaves.
        /// </summary>
        public void SubscribeIndex(IIndex<TValue> index, int subscriber)
        {
            HashSet<int> subscribers;
            if (!_subscribers.TryGetValue(index, out subscribers))
                _subscribers[index] = subscribers = new HashSet<int>();
            subscribers.Add(subscriber);
        }

        private readonly Dictionary<IIndex<TValue>, HashSet<int>> _subscribers = new Dictionary<IIndex<TValue>, HashSet<int>>();

        public void Add(TValue value)
        {
            Values.List.Add(value);
            foreach (var index in _indexes)
                index.Add(value);
        }

        public bool Remove(TValue value)
        {
            foreach (var index in _indexes)
                index.Remove(value);
            return Values.List.Remove(value);
        }

        /// <summary>
        /// Drops an index that a screen added for itself, once the screen no longer needs it.
        /// </summary>
        public void UnSubscribeIndex(IIndex<TValue> index, int subscriber)
        {
            HashSet<int> subscribers;
            if (index == null || !_subscribers.TryGetValue(index, out subscribers))
                return;
            subscribers.Remove(subscriber);
            if (subscribers.Count > 0)
                return;
            _subscribers.Remove(index);
            _indexes.Remove(index);
        }

        /// <summary>
        /// The values in insertion order; Clear empties the indexes as well.
        /// </summary>
        public class ValueCollection : ICollection<TValue>
        {
            private readonly IndexedListManager<TKey, TValue> _owner;
            internal readonly List<TValue> List = new List<TValue>();

            internal ValueCollection(IndexedListManager<TKey, TValue> owner)
            {
                _owner = owner;
            }

            public int Count { get { return List.Count; } }

            public TValue this[int index] { get { return List[index]; } }

            public bool IsReadOnly { get { return false; } }

            public void Add(TValue item) { _owner.Add(item); }

            public bool Remove(TValue item) { return _owner.Remove(item); }

            public void Clear()
            {
                List.Clear();
                foreach (var index in _owner._indexes)
                    index.Clear();
            }

            public bool Contains(TValue item) { return List.Contains(item); }

            public void CopyTo(TValue[] array, int arrayIndex) { List.CopyTo(array, arrayIndex); }

            public IEnumerator<TValue> GetEnumerator() { return List.GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return List.GetEnumerator(); }
        }
    }

    /// <summary>
    /// Puts values into an IndexedListManager, finding the one they replace through the unique
    /// index given (a negative number means the primary index).
    /// </summary>
    public class IndexedUpdateHelper<TKey, TValue> where TValue : class
    {
        private readonly IndexedListManager<TKey, TValue> _manager;
        private readonly UniqueIndexedList<TKey, TValue> _lookup;
        private TValue _found;

        public IndexedUpdateHelper(IndexedListManager<TKey, TValue> manager, int index)
        {
            _manager = manager;
            _lookup = manager.GetIndex(index < 0 ? 0 : index) as UniqueIndexedList<TKey, TValue>;
        }

        protected virtual void OnNewValue(TValue value)
        {
        }

        /// <summary>
        /// The value the last FindValue found.
        /// </summary>
        public TValue Value
        {
            get { return _found; }
        }

        private TValue Held(TValue value)
        {
            return _lookup != null ? _lookup.FindByKeyOf(value) : null;
        }

        /// <summary>
        /// Remembers the value held under the same key; true when there is one.
        /// </summary>
        public bool FindValue(TValue value)
        {
            _found = Held(value);
            return _found != null;
        }

        /// <summary>
        /// Adds the value unless it is already there.
        /// </summary>
        public void ApplyValue(TValue value)
        {
            var held = Held(value);
            if (ReferenceEquals(held, value))
                return;
            if (held == null)
                OnNewValue(value);
            _manager.Add(value);
        }

        /// <summary>
        /// Adds the value in place of the one held under the same key.
        /// </summary>
        public void ApplyValueWithReplace(TValue value)
        {
            var held = Held(value);
            if (ReferenceEquals(held, value))
                return;
            if (held != null)
                _manager.Remove(held);
            else
                OnNewValue(value);
            _manager.Add(value);
        }

        /// <summary>
        /// Removes the value held under the same key as the given one (or the value itself).
        /// </summary>
        public void RemoveValue(TValue value)
        {
            _manager.Remove(Held(value) ?? value);
        }

        /// <summary>
        /// Removes the value the last FindValue found.
        /// </summary>
        public void RemoveValue()
        {
            if (_found != null)
                _manager.Remove(_found);
            _found = null;
        }
    }

    /// <summary>
    /// An IndexedUpdateHelper that hands each value not held before to an action before adding it.
    /// </summary>
    public class IndexedUpdateActionHelper<TKey, TValue> : IndexedUpdateHelper<TKey, TValue> where TValue : class
    {
        private readonly Action<TValue> _onNew;

        public IndexedUpdateActionHelper(IndexedListManager<TKey, TValue> manager, Action<TValue> onNew, int index = 0)
            : base(manager, index)
        {
            _onNew = onNew;
        }

        protected override void OnNewValue(TValue value)
        {
            _onNew(value);
        }
    }
}
