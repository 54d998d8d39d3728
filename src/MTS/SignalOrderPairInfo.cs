/*
 * Takes a snapshot of a signal-order pair: the constructor reads every value once from an
 * ISignalOrderPair into properties whose setters are private, so the snapshot does not track later
 * changes to the source pair.
 */
using SELRABEX.Common.DataStructures;
using TA.Script;

namespace MTS {
    public class SignalOrderPairInfo {
        public int SignalId { get; private set; }
        public OrderType OrderType { get;  private set; }
        public OrderDirection OrderDirection { get; private set; }
        public bool Sent { get; private set; }
        public enumOperationState OperationState { get; private set; }
        public AvailableActions AvailableActions { get; private set; }
        public AvailableActions AvailableSuperActions { get; private set; }
        public double Price { get; private set; }
        public long NumEDocument { get; private set; }
        public int Quantity { get; private set; }

        public SignalOrderPairInfo(ISignalOrderPair signalOrderPair) {
            // When Point is null, SignalId, OperationState and both action sets keep their type
            // defaults, for example SignalId stays 0.
            if (signalOrderPair.Point != null) {
                SignalId = signalOrderPair.Point.SignalID;
                OperationState = signalOrderPair.Point.OperationState;
                AvailableActions = signalOrderPair.Point.ActionType;
                AvailableSuperActions = signalOrderPair.Point.ActionSuperType;
            }

            // These order fields come from the pair itself, so they are filled whether or not
            // Point exists.
            NumEDocument = signalOrderPair.NumEDocument;
            OrderType = signalOrderPair.OrderType;
            OrderDirection = signalOrderPair.BuySell;
            Sent = signalOrderPair.Sent;
            Price = signalOrderPair.Price;
            Quantity = signalOrderPair.Quantity;
        }
    }
}
