/*
 * Read-only view of one trading signal and the order it produced: requested, executed and
 * remaining sizes, the signal, order and trade prices, an optional extra price, the operation
 * state, the time and the position, plus two status flags.
 */
using System;
namespace TA
{
    public interface ISignalInfo
    {
        int SignalID { get; }
        Script.enumOrderType OrderType { get; }
        Script.AvailableActions ActionType { get; }
        Script.AvailableActions ActionSuperType { get; }
        int OperationSize { get; }
        int OperationExecuted { get; }
        int OperationRest { get; }
        double PriceOfSignal { get; }
        double PriceOfOrder { get; }
        double PriceOfTrade { get; }
        double? PriceAdditional { get; }
        Script.enumOperationState OperationState { get; }
        DateTime DateTime { get; }
        long CurrentPosition { get; }


        bool IsStatusFilled { get; }
        bool IsStatusTerminal { get; }
    }
}
