/*
 * Holds a signal that has not yet become a real order. The constructor records the price type,
 * action, super action, time and optional extra price. It also builds its own SignalPoint for the
 * action, marks that point accepted and sets the status to signaled. Quantity and Price stay zero
 * until Update sets them, and OrderRest simply mirrors Quantity, so the remaining amount is always
 * the full requested amount.
 */
using SELRABEX.Common.DataStructures;
using TA.Script;

namespace MTS
{
    public class SignalOrderPairPostpone : ISignalOrderPair
    {
        public SignalPriceType PriceType { get; private set; }
        public AvailableActions Action { get; private set; }
        public AvailableActions SuperAction { get; private set; }
        public bool SkipFirstAction { get; private set; }

        public int Quantity { get; private set; }
        public int OrderRest
        {
            get { return Quantity; }
        }

        public System.DateTime Time { get; private set; }
        public double? PriceAdditional { get; private set; }

        public SignalOrderPairPostpone(SignalPriceType priceType, AvailableActions action, AvailableActions superAction, System.DateTime time, double? priceAdditional = null, bool skipFirstAction = false)
        {
            Sent = false;
            PriceAdditional = priceAdditional;
            PriceType = priceType;
            Action = action;
            SuperAction = superAction;
            Time = time;
            SkipFirstAction = skipFirstAction;

            // The point is created here rather than passed in, so its ActionType always matches
            // Action. Accepted sets it to Accepted unless it is already Updated or Fullfilled.
            Point = new SignalPoint() {ActionType = action};
            Point.Accepted();
        
            Status = OrderStatus.osSignaled;
        }


        #region ISignalOrderPair Members

        public SignalPoint Point { get; set; }
        public bool Sent { get; set; }
        /// <summary>
        /// Overwrites both values and reports success unconditionally; nothing else about the
        /// pending signal changes.
        /// </summary>
        public bool Update(int qty, double price)
        {
            Quantity = qty;
            Price = price;
            return true;
        }
        public void UpdateStatusIfAllowed(OrderStatus newStatus)
        {
        }
        public OrderStatus Status { get; set; }
        public OrderType OrderType { get; private set; }
        public OrderDirection BuySell { get; private set; }
        public double Price { get; private set; }
        public string ClientOrderID { get; set; }
        public string GetShortName()
        {
            // Stop-type actions are shown by name alone and others with their quantity, e.g.
            // EnterLong with Quantity 5 gives "EnterLong(5)" while ExitStop gives "ExitStop".
            if (SignalPoint.StopActions.Contains(Action))
            {
                return string.Format("{0}", Action);
            }
            else
            {
                return string.Format("{0}({1})", Action, Quantity);
            }
        }
        public long NumEDocument
        {
            get { return 0; }
        }

        #endregion
    }
}
