using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// An active order in the ticket's list of orders to link (OCO/OTO): number, direction,
    /// quantity and price.
    /// </summary>
    public class OrderItem
    {
        public OrderItem(OrderEntityEx order)
        {
            OrderEntity = order;
        }

        public OrderEntityEx OrderEntity { get; private set; }

        public static explicit operator OrderItem(OrderEntityEx order)
        {
            return new OrderItem(order);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} @ {3}", OrderEntity.NumEDocument, OrderEntity.BuySell, OrderEntity.Quantity, OrderEntity.LimitPrice);
        }
    }
}
