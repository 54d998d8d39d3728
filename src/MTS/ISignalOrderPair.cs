/*
 * Pairs a signal point with an order, exposing sent flag, status, type, direction, price,
 * quantity, rest, client id and document number, with quantity-and-price updates and a conditional
 * status change.
 */
using SELRABEX.Common.DataStructures;

namespace MTS
{
    public interface ISignalOrderPair
    {
        SignalPoint Point { get; set; }
        bool Sent { get; set; }
        bool Update(int qty, double price);
        void UpdateStatusIfAllowed(OrderStatus newStatus);
        OrderStatus Status { get; }

        OrderType OrderType { get; }
        OrderDirection BuySell { get; }
        double Price { get; }
        string ClientOrderID { get; }
        int Quantity { get; }
        int OrderRest { get; }
        string GetShortName();
        long NumEDocument { get; }        
    }
}
