/*
 * Small collection helpers: a null-safe emptiness test, first-match replace-or-add and remove on
 * an ObservableCollection, and the position of a key in a dictionary's enumeration order.
 */
namespace Core.Extensions
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    #endregion

    public static class CollectionExtensions
    {
        public static bool NotNullAndAny<T>(this IEnumerable<T> collection)
        {
            // Any stops at the first element, so only one element is read.
            return collection != null && collection.Any();
        }

        public static void AddOrUpdate<T>(this ObservableCollection<T> collection, T item, Func<T, bool> existingGetter)
        {
            // Replaces only the first match; the item is added when nothing matched.
            var index = collection.ToList().FindIndex(x => existingGetter(x));
            if (index >= 0)
            {
                collection[index] = item;
            }
            else
            {
                collection.Add(item);
            }
        }

        public static void RemoveIfExist<T>(this ObservableCollection<T> collection, Func<T, bool> existingGetter)
        {
            // The collection is first copied to a list so FindIndex can be used. Only the first
            // match is removed, and nothing happens when no element matches.
            var index = collection.ToList().FindIndex(x => existingGetter(x));
            if (index >= 0)
            {
                collection.RemoveAt(index);
            }
        }

        /// <summary>
        /// Counts entries in enumeration order until a stored key Equals the given key, and returns
        /// -1 when none does. The cost grows with the dictionary's size.
        /// </summary>
        public static int IndexOf<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            var index = 0;
            foreach (var keyValuePair in dictionary)
            {
                if (keyValuePair.Key.Equals(key))
                {
                    return index;
                }

                ++index;
            }

            return -1;
        }
    }
}
