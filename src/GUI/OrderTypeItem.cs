using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// An order type of the ticket's type list, with the plus types that may go with it.
    /// </summary>
    public class OrderTypeItem
    {
        public OrderTypeItem(OrderType idOrderType, HashSet<OrderType> allowedPlusTypes)
        {
            IdOrderType = idOrderType;
            AllowedPlusTypes = allowedPlusTypes;
        }

        public OrderType IdOrderType { get; private set; }

        public HashSet<OrderType> AllowedPlusTypes { get; private set; }

        public override string ToString()
        {
            return IdOrderType.ToString();
        }
    }
}
