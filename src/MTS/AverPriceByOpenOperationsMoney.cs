/*
 * Tracks two running figures over a sequence of signal fills: a weighted average entry price and a
 * signed cash balance of trades. Each fill counts only the part executed since that signal was
 * last processed. That part is found from the cumulative executed quantity remembered for each
 * signal ID. Opening fills update both the average price and the cash, while closing fills update
 * only the cash. Callers pass the position held before the fill, because the average weights the
 * old price by that position.
 */
using System;
using System.Collections.Generic;
using TA.Script;

namespace MTS
{
    public class AverPriceByOpenOperationsMoney
    {
        /// <summary>
        /// Signal ID mapped to the OperationExecuted value last processed for it. A growing partial
        /// fill therefore adds only its increment: executed 3, then 5, gives sizes 3 and then 2.
        /// </summary>
        Dictionary<int, int> takenFromSignal = new Dictionary<int, int>();
           
        
        public decimal AveragePriceByOpen { get; private set; }

        public decimal OperationsMoney { get; private set; }

        public void ProcessOpenOperation(SignalPoint signalPoint, long currentPosition)
        {
             int size = signalPoint.OperationExecuted;
             if (!takenFromSignal.ContainsKey(signalPoint.SignalID))
             {
                 takenFromSignal.Add(signalPoint.SignalID, 0);
             }
             else
             {
                 size = signalPoint.OperationExecuted - takenFromSignal[signalPoint.SignalID];
             }
             takenFromSignal[signalPoint.SignalID] = signalPoint.OperationExecuted;
            CalcAveragePrice(signalPoint, currentPosition, size);

            // Entering long spends money (sign -1) and entering short receives it (sign +1). Any
            // other action leaves sign 0, so the cash is unchanged.
            int sign = 0;
            if(SignalPoint.EnterLongActions.Contains(signalPoint.ActionType))
                sign = -1;
            if (SignalPoint.EnterShortActions.Contains(signalPoint.ActionType))
                sign = 1;

            OperationsMoney += ((decimal)signalPoint.PriceOfTrade) * size * sign;
        }
        public void ProcessCloseOperation(SignalPoint signalPoint, long currentPosition)
        {
             int size = signalPoint.OperationExecuted;
             if (!takenFromSignal.ContainsKey(signalPoint.SignalID))
             {
                 takenFromSignal.Add(signalPoint.SignalID, 0);
             }
             else
             {
                 size = signalPoint.OperationExecuted - takenFromSignal[signalPoint.SignalID];
             }
             takenFromSignal[signalPoint.SignalID] = signalPoint.OperationExecuted;

            // Shares the per-signal increment map with opening fills, so a signal seen on both
            // paths is counted once in total.
            int sign = 0;
            // On close, Buy subtracts and Sell adds; other order types add nothing.
            if (signalPoint.OrderType == enumOrderType.Buy)
                sign = -1;
            if (signalPoint.OrderType == enumOrderType.Sell)
                sign = 1;

            OperationsMoney += ((decimal)signalPoint.PriceOfTrade) * size * sign;
        }

        /// <summary>
        /// Opening from flat or from the opposite side resets the average to the trade price.
        /// Adding to the same side blends the two prices by size. Example: long 10 at 100, then buy
        /// 5 at 106, gives (100*10 + 106*5)/15 = 102.
        /// </summary>
        protected void CalcAveragePrice(SignalPoint signalPoint, long currentPosition, int size)
        {
            decimal averPrice = AveragePriceByOpen;
            if (SignalPoint.EnterLongActions.Contains(signalPoint.ActionType))
            {
                decimal currPrice = (decimal)signalPoint.PriceOfTrade;
                if (currentPosition <= 0)
                    averPrice = currPrice;
                else
                {
                    decimal pShares = averPrice;
                    // This branch runs only when currentPosition > 0, so the plain sum in the
                    // denominator equals the absolute value used in the short branch.
                    averPrice = (pShares*Math.Abs(currentPosition) + currPrice*size)/(currentPosition + size);
                }
            }
            if (SignalPoint.EnterShortActions.Contains(signalPoint.ActionType))
            {
                decimal currPrice = (decimal)signalPoint.PriceOfTrade;
                if (currentPosition >= 0)
                    averPrice = currPrice;
                else
                {
                    decimal pShares = averPrice;
                    averPrice = (pShares * Math.Abs(currentPosition) + currPrice * size) / (Math.Abs(currentPosition) + size);
                }
            }
            AveragePriceByOpen = averPrice;
        }
    }
}
