/*
 * Pairs a SignalPoint with a live order entity and its client order entity. Status, order type,
 * direction and price are read straight from the order entity, so those getters need a non-null
 * Order. Quantity falls back from the order to the point's OperationSize and then to zero.
 * OrderRest uses the order's own Rest only once Sent is true. Update writes the new quantity and
 * price to both entities and resets Rest to the full quantity, so both entities must be present.
 */
using SELRABEX.Common.DataStructures;
using System;
using TA.Script;

namespace MTS
{
    public class SignalOrderPairWorking : ISignalOrderPair
    {
        public OrderEntity Order;
        public ClientOrderEntity ClientOrder;

        #region ISignalOrderPair Members

        public SignalPoint Point { get; set; }
        
        public bool Sent { get; set; }
        public OrderStatus Status
        {
            get { return Order.IdOrderStatus; }
        }
        public OrderType OrderType
        {
            get { return Order.IdOrderType; }
        }
        public OrderDirection BuySell
        {
            get { return Order.BuySell; }
        }

        public double Price
        {
            get { return Order.Price; }
        }
        public int NotExistsCount { get; set; }
        public string ClientOrderID
        {
            get
            {
                if (Order != null)
                    return Order.ClientNumEDocument;
                else
                    return string.Empty;
            }
        }
        public int Quantity
        {
            get
            {
                // Fallback chain: order quantity first, then the point's OperationSize, then 0
                // when neither exists.
                if (Order != null)
                    return Order.Quantity;
                else if (Point == null)
                    return 0;
                else
                    return Point.OperationSize;
            }
        }
        public int OrderRest
        {
            get
            {
                // Until Sent is set, the order's Rest is ignored and the full quantity is
                // reported. With Quantity 10 and Rest 4 the result is 10 while Sent is false and 4
                // once it is true.
                if (Order == null || !Sent)
                    return Quantity;
                else
                    return Order.Rest;
            }
        }

        /// <summary>
        /// Starts as good-till-cancel and changes only through the LifeTime property.
        /// </summary>
        private LifeTime _lifeTime = LifeTime.GoodTillCancel;

        #endregion

        public SignalOrderPairWorking(SignalPoint sp, OrderEntity ord, ClientOrderEntity cl_order)
        {
            Sent = false;
            Point = sp;
            Order = ord;
            ClientOrder = cl_order;
        }

        #region ISignalOrderPair Members

        public bool Update(int qty, double price)
        {
            Order.Quantity = qty;
            Order.Price = price;
            // Rest is reset to the new quantity, so any partial execution already recorded there
            // is replaced by the update.
            Order.Rest = qty;

            // The client order receives the price as its limit price, keeping both entities in
            // step with the same quantity and price.
            ClientOrder.Quantity = qty;
            ClientOrder.LimitPrice = price;

            return true;
        }
        public void UpdateStatusIfAllowed(OrderStatus newStatus)
        {
        }
        public long NumEDocument
        {
            get
            {
                if (Order != null)
                    return Order.NumEDocument;
                else
                    return 0;
            }
        }

        public LifeTime LifeTime
        {
            get { return _lifeTime; }
            set { _lifeTime = value; }
        }

        public string GetShortName()
        {
            // Uses the same naming rule as the other pairs, keyed on the point's ActionType; the
            // quantity shown may come from the order or from the point.
            if (SignalPoint.StopActions.Contains(Point.ActionType))
            {
                return string.Format("{0}", Point.ActionType);
            }
            else
            {
                return string.Format("{0}({1})", Point.ActionType, Quantity);
            }
        }

        #endregion
    }
}
