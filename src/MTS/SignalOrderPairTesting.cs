/*
 * Pairs an existing SignalPoint with a simulated order for testing, so part of the order's data
 * lives on the point. Price reads the point's OrderPrice and Update writes it, while the size
 * starts from the point's OperationSize and is then kept in a private field. OrderRest drops to
 * zero once the point reports a filled state and is otherwise the whole size. Status starts as
 * signaled, and UpdateStatusIfAllowed replaces it without any check.
 */
using SELRABEX.Common.DataStructures;
using TA.Script;
using System;

namespace MTS
{
    public class SignalOrderPairTesting : ISignalOrderPair
    {
        private int _orderSize;
        private int _orderRest;
        private string _clientOrderID;

        #region ISignalOrderPair Members

        public SignalPoint Point { get; set; }
        public bool Sent { get; set; }
        
        public OrderStatus Status { get; private set; }
        public OrderType OrderType { get; private set; }
        public OrderDirection BuySell { get; private set; }


        public double Price
        {
            get { return Point.OrderPrice; }
        }

        public string ClientOrderID
        {
            get { return _clientOrderID; }
        }

        public int Quantity
        {
            get { return _orderSize; }
        }

        public int OrderRest
        {
            get
            {
                // No partial fills are modelled: a point with size 10 gives a rest of 10 until
                // IsStatusFilled becomes true, then 0.
                if (Point.IsStatusFilled)
                    return 0;
                else
                    return Quantity;
            }
        }
        public long NumEDocument
        {
            get { return 0; }
        }


        #endregion

        public SignalOrderPairTesting(SignalPoint signalPoint, OrderDirection buySell, OrderType orderType)
        {
            Sent = false;
            Point = signalPoint;
            _orderSize = signalPoint.OperationSize;
            Status = OrderStatus.osSignaled;
            OrderType = orderType;
            BuySell = buySell;
        }

        #region ISignalOrderPair Members

        public bool Update(int qty, double price)
        {
            _orderSize = qty;
            // This writes to the shared SignalPoint itself, so anything else holding the same
            // point sees the new OrderPrice.
            Point.OrderPrice = price;
            _orderRest = qty;

            return true;
        }
        public void UpdateStatusIfAllowed(OrderStatus newStatus)
        {
            Status = newStatus;
        }
        public string GetShortName()
        {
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
