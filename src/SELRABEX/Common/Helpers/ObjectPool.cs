/*
 * Builds all capacity items from factoryT up front and points each item's Release at this pool, so
 * ReleaseMe returns the item once its reference count reaches zero.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public sealed class ObjectPool<T> : SyncLinkedStack<T> where T : SyncLinkedItem
    {
        public ObjectPool(int capacity, Func<T> factoryT)
        {
            Initialize(capacity, () =>
                                 {
                                     var result = factoryT();
                                     result.Release = Release;
                                     return result;
                                 });
        }
    }
}
