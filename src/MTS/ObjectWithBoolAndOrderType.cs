/*
 * Immutable carrier that pairs an item of reference type with a yes/no flag, an order type and a
 * lifetime. All four are fixed in the constructor.
 */
using SELRABEX.Common.DataStructures;

namespace MTS
{
    public class ObjectWithBoolAndOrderType<T> where T : class
    {
        public bool Yes { get; private set; }
        public T Item { get; private set; }
        public OrderType OrderType { get; private set; }

        public LifeTime LifeTime { get; private set; }

        public ObjectWithBoolAndOrderType(bool yes, T item, OrderType orderType, LifeTime lifeTime)
        {
            Yes = yes;
            Item = item;
            OrderType = orderType;
            LifeTime = lifeTime;
        }

    }
}
