/*
 * Extension that adds an item to a list only when it is not null and returns the same list, so
 * calls can be chained.
 */
using System.Collections.Generic;

namespace NetProtocol.Managers
{
    public static class ListExtension
    {
        public static IList<T> AddNotNull<T>(this IList<T> iList, T item)
        {
            if (item != null) iList.Add(item);

            return iList;
        }
    }
}
