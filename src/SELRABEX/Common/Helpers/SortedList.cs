using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// The sorted list.
    /// </summary>
    /// <typeparam name="T">
    /// </typeparam>
    public sealed class SortedList<T> where T : IComparable
    {
        /// <summary>
        /// A set of keys stored in the thread-safe sorted list with null values. Ordering comes
        /// from T.CompareTo.
        /// </summary>
        private readonly SortedListSafe<T, object> _list = new SortedListSafe<T, object>();

        /// <summary>
        /// Converts list to List&lt;T&gt;
        /// </summary>
        /// <returns>
        /// The <see cref="List&lt;T&gt;"/>.
        /// </returns>
        public List<T> ToList()
        {
            // Enumeration goes through SortedListSafe.GetEnumerator, which holds its lock until
            // the iteration finishes.
            return _list.Select(value => value.Key).ToList();
        }

        /// <summary>
        /// Converts list by index
        /// </summary>
        private T this[int key] {
            get
            {
                // The Keys list is read without taking the lock.
                return _list.Keys[key];
            }
           }

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public void Add(T value)
        {
            // Uses the indexer instead of Add, so adding a value that is already present
            // overwrites it instead of throwing.
            _list[value] = null;
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public void Remove(T value)
        {
            _list.Remove(value);
        }

        /// <summary>
        /// Determines whether [contains] [the specified value].
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Contains(T value)
        {
            return _list.ContainsKey(value);
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }


        /// <summary>
        /// Gets the first.
        /// </summary>
        public T First {
            get
            {
                // Throws on an empty list, since index 0 does not exist.
                return this[0];
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:IEnumerator`T"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Holds the inner list's lock until MoveNext returns false or the enumerator is
            // disposed. Use it only inside foreach, or dispose it.
            return new IEnumeratorForKeyValuePair<T>(_list.GetEnumerator());
        }

        /// <summary>
        /// Removes all items from the <see cref="T:System.Collections.ICollection"/>.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.ICollection"/> is read-only. </exception>
        public void Clear()
        {
            _list.Clear();
        }
    }
}
