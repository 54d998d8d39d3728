/*
 * Tracks a robot's net position and applies each execution report to the signal that caused it.
 * UpdateStateAndSignal rejects failed signals and skips signals with nothing left to fill.
 * Otherwise it computes the new average fill price and position before writing both into the
 * signal. Init seeds the position, which otherwise starts at zero.
 */
namespace MTS
{
    using System;
    using TA.Script;

    public class CurrentStateProcessor
    {
        private readonly IWorkerReport workerReport;

        public CurrentStateProcessor(IWorkerReport workerReport)
        {
            this.workerReport = workerReport;
        }

        /// <summary>
        /// Resets the tracked position; without an argument it starts flat at zero.
        /// </summary>
        public void Init(int currentPosition = 0)
        {
            CurrentPosition = currentPosition;
        }

        public int CurrentPosition { get; private set; }

        public void UpdateStateAndSignal(enumOperationState operationState, SignalPoint signal, DateTime time, double price, int size)
        {
            // A failed operation only marks the signal rejected; the position and fill figures
            // stay as they were.
            if (operationState == enumOperationState.enOperationFailed)
            {
                signal.Rejected();
                return;
            }

            // Signals already fully filled are ignored, so a further report for them cannot move
            // the position.
            if (signal.OperationRest <= 0)
            {
                return;
            }

            AvailableActions action = GetActionType(signal, CurrentPosition);
            var rest = signal.OperationRest - size;
            var operationPrice = CalculateOperationPrice(signal, price, size);
            var prevPosition = CurrentPosition;
            // The position must be updated before UpdateSignal, which copies it into the signal.
            CurrentPosition = CalculateCurrentPosition(operationState, size, signal.OrderType);

            UpdateSignal(operationState, signal, time, rest, operationPrice);
        }

        private double CalculateOperationPrice(SignalPoint signal, double price, int size)
        {
            // Takes the volume-weighted average of earlier fills and this one: 2 units at 100,
            // then 1 at 103, gives (200 + 103) / 3 = 101. The first fill, with OperationPrice 0,
            // takes the price as it is.
            return signal.OperationPrice != 0 ? (signal.OperationPrice * signal.OperationExecuted + price * size) / (signal.OperationExecuted + size) : price;
        }

        private int CalculateCurrentPosition(enumOperationState operationState, int size, enumOrderType orderType)
        {
            var position = CurrentPosition;
            // Only executed or done reports move the position: buys add the size, sells subtract
            // it, and any other order type leaves it unchanged.
            if (operationState == enumOperationState.enOperationExecuted || operationState == enumOperationState.enOperationDone)
            {
                if (orderType == enumOrderType.otBuy) position += size;
                if (orderType == enumOrderType.otSell) position -= size;
            }

            return position;
        }

        private void UpdateSignal(enumOperationState operationState, SignalPoint signal, DateTime time, int operationRest, double operationPrice)
        {
            // The signal's own time is overwritten only for a real worker; OperationTime below is
            // updated in every case.
            if (this.workerReport.IsReal)
            {
                signal.DateTime = time;
            }

            signal.OperationTime = time;
            signal.OperationPrice = operationPrice;
            signal.OperationRest = operationRest;
            signal.CurrentPosition = CurrentPosition;
            signal.AveragePrice = 0;
            if (operationState == enumOperationState.enOperationDone || operationState == enumOperationState.enOperationExecuted)
            {
                signal.TradesCount++;
            }

            signal.TradesCount = Math.Max(signal.TradesCount, operationState == enumOperationState.enOperationExecuted ? 1 : 0);
            // EnterTime keeps the earliest report time seen, and ExitTime keeps the latest.
            signal.EnterTime = (signal.EnterTime > time) ? time : signal.EnterTime;
            signal.ExitTime = (signal.ExitTime < time) ? time : signal.ExitTime;
            signal.OperationState = operationState;
        }

        private AvailableActions GetActionType(SignalPoint signal, int currentPosition)
        {
            // A LimitClose is resolved by the current side: flat or short maps to LimitOpenBuy,
            // and long maps to LimitOpenSell.
            if (signal.ActionType == AvailableActions.LimitClose)
            {
                if (currentPosition <= 0)
                    return AvailableActions.LimitOpenBuy;
                else
                    return AvailableActions.LimitOpenSell;
            }

            return signal.ActionType;
        }
    }
}
