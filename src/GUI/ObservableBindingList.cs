/*
 * Keeps values in a SortedList keyed by a caller-supplied key function, so a value's position
 * always follows its key's sort order rather than the order it was added in. Each add, replace,
 * removal and clear is reported to data-bound controls through the IBindingList ListChanged event.
 * Public IList members go through the protected virtual SetItem, RemoveItem and ClearItems, which
 * update the sorted store and then raise the event with the affected index. Reads by index go
 * straight to the sorted values. Inserting at a position, creating new rows, sorting and searching
 * throw NotSupportedException, and GetList returns this same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime;
using System.Threading;

namespace GUI
{
    public class ObservableBindingList<TKey, TValue> : IList<TValue>, IList, IBindingList, IListSource
    {
        /// <summary>
        /// Every stored value needs a distinct, non-null key, because SortedList rejects both
        /// duplicate and null keys. Items are ordered by the default comparer of TKey.
        /// </summary>
        public ObservableBindingList(Func<TValue, TKey> keyGetter)
        {
            m_keyGetter = keyGetter;
            m_values = new SortedList<TKey, TValue>();
        }

        #region [ IList<TValue> interface implementation ]

        public int Count
        {
            [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            get
            {
                return m_values.Count;
            }
        }

        /// <summary>
        /// The index is a position in key order, and it shifts whenever an item with a smaller key
        /// is added or removed. The setter replaces a value only under the rule described in
        /// SetItem.
        /// </summary>
        public TValue this[int index]
        {
            [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            get
            {
                return m_values.Values[index];
            }
            [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            set
            {
                SetItem(index, value);
            }
        }

        /// <summary>
        /// The item goes to its sorted position, not to the end. A duplicate key throws from
        /// SortedList.Add before any event is raised.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public void Add(TValue item)
        {
            SetItem(-1, item);
        }

        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public void Clear()
        {
            ClearItems();
        }

        /// <summary>
        /// Writes the values in key order, starting at index. Bounds are left to the array's own
        /// indexing.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public void CopyTo(TValue[] array, int index)
        {
            foreach (KeyValuePair<TKey, TValue> item in m_values)
            {
                array[index++] = item.Value;
            }
        }

        /// <summary>
        /// Matching is by key only, so a different object whose key equals a stored key counts as
        /// contained.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public bool Contains(TValue item)
        {
            return m_values.ContainsKey(m_keyGetter(item));
        }

        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public IEnumerator<TValue> GetEnumerator()
        {
            return m_values.Values.GetEnumerator();
        }

        /// <summary>
        /// Gives the sorted position of the item's key, or -1 when no stored value has that key.
        /// </summary>
        public int IndexOf(TValue item)
        {
            return m_values.IndexOfKey(m_keyGetter(item));
        }

        public int IndexOf(TKey itemKey)
        {
            return m_values.IndexOfKey(itemKey);
        }

        public void Insert(int index, TValue item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The lookup is by key, so this removes whichever stored value shares the item's key.
        /// ItemDeleted is raised through RemoveItem.
        /// </summary>
        public bool Remove(TValue item)
        {
            int index = m_values.IndexOfKey(m_keyGetter(item));
            if (index >= 0)
            {
                this.RemoveItem(index);
                return true;
            }

            return false;
        }

        public void RemoveAt(int index)
        {
            RemoveItem(index);
        }

        /// <summary>
        /// Reset is raised with index -1 even when the list was already empty, so bound controls
        /// refresh in either case.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        protected virtual void ClearItems()
        {
            if (m_values.Count > 0)
            {
                m_values.Clear();
            }

            this.OnListChanged(ListChangedType.Reset, -1);
        }

        /// <summary>
        /// The value is removed before the old index is reported. An out-of-range index throws from
        /// SortedList.RemoveAt before any event fires.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        protected virtual void RemoveItem(int index)
        {
            this.m_values.RemoveAt(index);
            this.OnListChanged(ListChangedType.ItemDeleted, index);
        }

        /// <summary>
        /// An index of -1 means add, and the event carries the new sorted position: with stored
        /// keys 2 and 7, an item with key 5 is reported as ItemAdded at index 1. Any other index
        /// replaces the value only if the item's key already sits at that index, which keeps
        /// positions matching key order. Otherwise nothing is stored and no event is raised.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        protected virtual void SetItem(int index, TValue item)
        {
            TKey key = m_keyGetter(item);

            if (index == -1)
            {
                this.m_values.Add(key, item);
                this.OnListChanged(ListChangedType.ItemAdded, this.m_values.IndexOfKey(key));
            }
            else
            {
                if (m_values.IndexOfKey(m_keyGetter(item)) == index)
                {
                    m_values[m_keyGetter(item)] = item;
                    this.OnListChanged(ListChangedType.ItemChanged, index);
                }
            }
        }

        bool ICollection<TValue>.IsReadOnly
        {
            get 
            {
                return false;
            }
        }

        #endregion

        #region [ IEnumerable interface implementation ]

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_values.Values.GetEnumerator();
        }

        #endregion

        #region [ ICollection interface implementation ]

        /// <summary>
        /// Reports true without taking any lock itself.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The lock object is created lazily. CompareExchange installs it only if none is set yet,
        /// so concurrent first calls all return the same instance.
        /// </summary>
        object ICollection.SyncRoot
        {
            get
            {
                if (m_syncRoot == null)
                {
                    Interlocked.CompareExchange<object>(ref m_syncRoot, new object(), null);
                }

                return m_syncRoot;
            }
        }

        /// <summary>
        /// Checks the target in this order: non-null, one-dimensional, zero-based, a non-negative
        /// index, and room for Count items. A TValue[] is filled through the typed CopyTo.
        /// Otherwise the element types must be assignable in one direction, and arrays that are not
        /// object[] are rejected.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException();
            }

            if (array.Rank != 1)
            {
                throw new ArgumentException();
            }

            if (array.GetLowerBound(0) != 0)
            {
                throw new ArgumentException();
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (array.Length - index < this.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            TValue[] values = array as TValue[];
            if (values != null)
            {
                CopyTo(values, index);
                return;
            }

            Type elementType = array.GetType().GetElementType();
            Type managedType = typeof(TValue);

            if (!elementType.IsAssignableFrom(managedType) && !managedType.IsAssignableFrom(elementType))
            {
                throw new ArgumentException();
            }

            object[] objects = array as object[];
            if (objects == null)
            {
                throw new ArgumentNullException();
            }

            foreach (KeyValuePair<TKey, TValue> kvp in m_values)
            {
                objects[index++] = kvp.Value;
            }
        }

        #endregion

        #region [ IList interface implementation ]

        /// <summary>
        /// The setter casts to TValue, so a value of the wrong type throws InvalidCastException
        /// before SetItem is reached.
        /// </summary>
        object IList.this[int index]
        {
            [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            get
            {
                return m_values.Values[index];
            }
            [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            set
            {
                SetItem(index, (TValue)value);
            }
        }

        bool IList.IsReadOnly
        {
            get 
            {
                return false;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Looks the key up again after adding, so the returned index is the sorted position rather
        /// than Count - 1.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        int IList.Add(object value)
        {
            TValue item = (TValue)value;
            SetItem(-1, item);

            return m_values.IndexOfKey(m_keyGetter(item));
        }

        /// <summary>
        /// Object-based Contains, IndexOf, Insert and Remove all throw NotSupportedException. The
        /// typed members cover lookup and removal.
        /// </summary>
        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }

        int IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region [ IBindingList ]

        /// <summary>
        /// The index and sort hooks do nothing, and the Supports flags below report false to match.
        /// </summary>
        public void AddIndex(PropertyDescriptor property) { }

        public object AddNew()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// All three Allow flags are false, which tells binding consumers not to offer editing, new
        /// rows or deletion, even though code can still call Add and Remove.
        /// </summary>
        public bool AllowEdit
        {
            get { return false; }
        }

        public bool AllowNew
        {
            get { return false; }
        }

        public bool AllowRemove
        {
            get { return false; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        public bool IsSorted
        {
            get { return false; }
        }

        /// <summary>
        /// Handlers are kept in an explicit backing delegate, which OnListChanged invokes.
        /// </summary>
        public event ListChangedEventHandler ListChanged
        {
            add { onListChanged += value; }
            remove { onListChanged -= value; }
        }

        /// <summary>
        /// No event args are allocated when nothing is subscribed.
        /// </summary>
        protected virtual void OnListChanged(ListChangedType changedType, int index)
        {
            if (onListChanged != null)
            {
                ListChangedEventArgs args = new ListChangedEventArgs(changedType, index);
                onListChanged(this, args);
            }
        }

        public void RemoveIndex(PropertyDescriptor property) { }

        public void RemoveSort() { }

        public ListSortDirection SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        public PropertyDescriptor SortProperty
        {
            get { return null; }
        }

        public bool SupportsChangeNotification
        {
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion

        #region [ IListSource ] 

        public bool ContainsListCollection
        {
            get { return true; }
        }

        /// <summary>
        /// Binding through IListSource reaches this same list.
        /// </summary>
        public IList GetList()
        {
            return this;
        }

        #endregion 

        /// <summary>
        /// Called on every add, lookup and removal, so it must return the same key for a value each
        /// time.
        /// </summary>
        private Func<TValue, TKey> m_keyGetter;
        /// <summary>
        /// The key order of this store defines every index this list exposes.
        /// </summary>
        private SortedList<TKey, TValue> m_values;
        /// <summary>
        /// Stays null until SyncRoot is first read.
        /// </summary>
        private object m_syncRoot;
        private ListChangedEventHandler onListChanged;
    }
}
