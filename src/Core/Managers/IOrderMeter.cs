/*
 * Receiver of order lifecycle events (created, accepted, rejected, cancelled, updated), trades,
 * and position receipts and updates. Each method takes the single entity for that event and
 * returns nothing.
 */
using SELRABEX.Common.DataStructures;

namespace Core.Managers
{
    public interface IOrderMeter
    {
        void OrderCreated(OrderEntity order);
        void OrderAccepted(OrderEntity order);
        void OrderRejected(OrderEntity order);
        void OrderCancelled(OrderEntity order);
        void OrderUpdated(OrderEntity order);
        void Trade(OperationEntityClient trade);
        void PositionReceived(ClientSubAccPositionEntity position);
        void PositionUpdated(ClientTradePosition position);
    }
}
