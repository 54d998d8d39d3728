/*
 * Adds IsEmpty, which treats a null collection the same as one with no items, so callers need no
 * separate null check.
 */
using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// Класс расширений коллекций
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Проверка коллекции на пустоту, или null
        /// </summary>
        public static bool IsEmpty<TItem>(this ICollection<TItem> collection)
        {
            return (collection == null) || (collection.Count == 0);
        }
    }
}
