/*
 * An immutable snapshot that pairs a trading signal with one of its orders, used for logging and
 * display. The short constructor records only the order's own fields. The long constructor also
 * copies the signal's id, state, allowed actions, extra price, remaining quantity and status flags
 * from the ISignalInfo it dereferences. Only the two status flags can change after construction.
 */
using System;

namespace TA
{
    public class SignalOrderPairInfo
    {
        /// <summary>
        /// Properties not set here keep their defaults: SignalId is 0, PriceAdditional is null and
        /// both status flags are false, so ToString uses its single-price format.
        /// </summary>
        public SignalOrderPairInfo(
            SELRABEX.Common.DataStructures.OrderType OrderType,
            SELRABEX.Common.DataStructures.OrderDirection OrderDirection, 
            bool Sent, 
            double Price,
            string ClientNumEDocument, 
            long NumEDocument,
            int Quantity
            )
        {            
            this.OrderType = OrderType;
            this.OrderDirection = OrderDirection;
            this.Sent = Sent;
            this.Price = Price;
            this.ClientNumEDocument = ClientNumEDocument;
            this.NumEDocument = NumEDocument;
            this.Quantity = Quantity;
        }

        public SignalOrderPairInfo(
            ISignalInfo signalInfo,
            SELRABEX.Common.DataStructures.OrderType OrderType,
            SELRABEX.Common.DataStructures.OrderDirection OrderDirection,
            bool Sent,
            double Price,
            string ClientNumEDocument,
            long NumEDocument,
            int Quantity,
            DateTime withDrawTime,
            int orderRest,
            bool isStop
            )
        {
            SignalId = signalInfo.SignalID;
            this.OrderType = OrderType;
            this.OrderDirection = OrderDirection;
            this.Sent = Sent;
            OperationState = signalInfo.OperationState;
            AvailableActions = signalInfo.ActionType;
            AvailableSuperActions = signalInfo.ActionSuperType;
            this.Price = Price;
            this.PriceAdditional = signalInfo.PriceAdditional;
            this.ClientNumEDocument = ClientNumEDocument;
            this.NumEDocument = NumEDocument;
            this.Quantity = Quantity;
            // QuantityRest comes from the signal's remaining operation quantity. OrderRest below
            // comes from the caller and belongs to this order.
            this.QuantityRest = signalInfo.OperationRest;
            this.WithDrawTime = withDrawTime;
            this.OrderRest = orderRest;
            this.IsStop = isStop;
            IsStatusTerminal = signalInfo.IsStatusTerminal;
            IsStatusFilled = signalInfo.IsStatusFilled;
        }

        public int SignalId { get; private set; }

        public SELRABEX.Common.DataStructures.OrderType     OrderType { get; private set; }
    
        public SELRABEX.Common.DataStructures.OrderDirection   OrderDirection { get; private set; }

        public bool   Sent { get; private set; }

        public TA.Script.enumOperationState   OperationState { get; private set; }
    
        public TA.Script.AvailableActions   AvailableActions { get; private set; }

        public TA.Script.AvailableActions AvailableSuperActions { get; private set; }

        public double   Price { get; private set; }

        /// <summary>
        /// Null means no second price is present, and ToString switches its format on this.
        /// </summary>
        public double?   PriceAdditional { get; private set; }

        public string   ClientNumEDocument { get; private set; }

        public long   NumEDocument { get; private set; }

        public int   Quantity { get; private set; }
        public int   QuantityRest { get; private set; }

        public int OrderRest { get; private set; }

        public DateTime WithDrawTime { get; private set; }

        public bool   IsStop { get; private set; }

        /// <summary>
        /// This and IsStatusFilled are the only publicly settable members, so a holder can update
        /// the terminal and filled status without rebuilding the object.
        /// </summary>
        public bool IsStatusTerminal { get; set; }

        public bool IsStatusFilled { get; set; }

        public override string ToString()
        {
            // Without a second price the output reads "Price=…". With one it reads
            // "Prices=first;second". All other fields are the same in both formats.
            if (PriceAdditional == null)
                return string.Format("Id={0} NumEDocument={1} {2} ({3} {4} {5}, rest {6}) Price={7} Status={8}", 
                    SignalId, NumEDocument, AvailableActions, OrderType, OrderDirection, Quantity, QuantityRest, Price, OperationState);
            else
                return string.Format("Id={0} NumEDocument={1} {2} ({3} {4} {5}, rest {6}) Prices={7};{8} Status={9}",
                    SignalId, NumEDocument, AvailableActions, OrderType, OrderDirection, Quantity, QuantityRest,
                    Price, PriceAdditional.Value, OperationState);
        }
    }
}
