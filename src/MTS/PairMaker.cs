/*
 * Matches opening and closing signal fills into report pairs. Signals are walked in order, and a
 * signal that grows the position goes into the ordered collection. The collection's order decides
 * which opening a closing fill consumes. A closing fill takes quantity from openings until it is
 * used up, and an opening that is only partly consumed stays in the collection. Each match becomes
 * a Signal4Report that carries running equity forward from the previous pair. CalcAverPrice then
 * empties the collection to price the remaining open position.
 */
using System;
using System.Collections.Generic;
using TA.Script;

namespace MTS
{
    public abstract class PairMaker
    {
        CommissionCalculator commCalculator;
        int workingTimeframe;
        SignalPoint[] signals;
        bool isReal;
        /// <summary>
        /// Signal ID mapped to the value passed to Signal4Report as the position on open. Each
        /// processed signal ID must be present, or the dictionary indexer throws.
        /// </summary>
        private Dictionary<int, long> firstOperationIds;
        private readonly IOrderedCollection orderedCollection;
        public PairMaker(IOrderedCollection orderedCollection, List<SignalPoint> signals, Dictionary<int, long> firstOperationIds, CommissionCalculator commCalculator, int workingTimeframe, bool isReal = false)
        {
            this.orderedCollection = orderedCollection;
            this.signals = signals.ToArray();
            this.firstOperationIds = firstOperationIds;
            this.commCalculator = commCalculator;
            this.workingTimeframe = workingTimeframe;
            this.isReal = isReal;
        }

        public PairsWithAverPriceAndSystemMoney MakePairs()
		{
		    var result = new Dictionary<long, Signal4Report>();
            // Quantity already consumed from each partly closed opening, keyed by signal ID.
            var signalTaken = new Dictionary<int, long>();

		    var averByOperationMoney = new AverPriceByOpenOperationsMoney();
		    // No signals, or no first-operation IDs, gives empty pairs with zero price and zero
		    // money.
		    if (signals.Length == 0)
		    {
		        return new PairsWithAverPriceAndSystemMoney(result, 0m, 0m);
		    }
		    if (firstOperationIds.Count == 0)
		    {
		        return new PairsWithAverPriceAndSystemMoney(result, 0m, 0m);
		    }
		    
            // The first signal is treated as an opening from position 0.
            orderedCollection.Insert(signals[0]);
            averByOperationMoney.ProcessOpenOperation(signals[0], 0);
			long prevPos = signals[0].CurrentPosition;
            double prevEquity = 0;
            double prevEquityAfterCommission = 0;

            for (int i = 1; i < signals.Length; i++)
            {
                var signal = signals[i];
                // For example, 2 to 5 opens and is queued without matching; 5 to 2 falls through
                // to the closing loop.
                if (IsOpen(signal.CurrentPosition, prevPos))
                {
                    orderedCollection.Insert(signal);
                    averByOperationMoney.ProcessOpenOperation(signal, prevPos);

                    prevPos = signal.CurrentPosition;
                    continue;
                }
                var signExecuted = signal.OperationExecuted;
                while (signExecuted > 0 && orderedCollection.Count > 0)
                {
                    SignalPoint closed;
                    long operationSize = 0;
                    var peek = orderedCollection.Peek();
                    var taken = signalTaken.ContainsKey(peek.SignalID) ? signalTaken[peek.SignalID] : 0;

                    // If the remaining quantity of the opening fits, the opening is removed.
                    // Otherwise it stays and its taken amount grows. Example: opening 10 and a
                    // close of 4 give a pair of 4 with taken 4. A later close of 8 then pairs 6,
                    // removes the opening and leaves 2.
                    if (signExecuted >= (peek.OperationExecuted - taken))
                    {
                        closed = orderedCollection.TakeFirstOut();
                        operationSize = closed.OperationExecuted - taken;
                    }
                    else
                    {
                        closed = peek;
                        operationSize = signExecuted;
                        if (!signalTaken.ContainsKey(closed.SignalID))
                            signalTaken.Add(closed.SignalID, operationSize);
                        else
                            signalTaken[closed.SignalID] = signalTaken[closed.SignalID] + operationSize;
                    }
                    var posOnOpen = firstOperationIds[closed.SignalID];
                    var signalPairs = new Signal4Report(posOnOpen, closed, (int)operationSize, commCalculator,
                        workingTimeframe, isReal);
                    // The pair closes at this signal's price and time and starts from the previous
                    // pair's equity.
                    signalPairs.Finalize(firstOperationIds[signal.SignalID], signal.OperationPrice, signal.OperationTime, signal, prevEquity, prevEquityAfterCommission);

                    prevEquity = signalPairs.Equity;
                    prevEquityAfterCommission = signalPairs.EquityAfterCommission;

					// Pair IDs must be unique, since Dictionary.Add throws on a duplicate key.
					result.Add(signalPairs.ID, signalPairs);

                    signExecuted -= (int) operationSize;
                }
                prevPos = signal.CurrentPosition;
                // Handles a reversal, where the closing fill exceeds all open quantity. Example:
                // long 3, then sell 5 closes 3. The leftover 2 becomes a new opening from this
                // signal, and 3 is recorded as already taken from it.
                if ( orderedCollection.Count == 0 && signExecuted > 0)
                {
                    orderedCollection.Insert(signal);
                    averByOperationMoney.ProcessOpenOperation(signal, prevPos);
                    if (!signalTaken.ContainsKey(signal.SignalID))
                        signalTaken.Add(signal.SignalID, signal.OperationExecuted - signExecuted);
                }
            }

            // When the final position is flat, 0 is passed instead of the tracked average. The
            // base CalcAverPrice recomputes from the remaining openings and does not use this
            // argument.
            decimal averPrice = CalcAverPrice(signalTaken, prevPos == 0 ? decimal.Zero : averByOperationMoney.AveragePriceByOpen);
            decimal systemMoney = averByOperationMoney.OperationsMoney;

			return new PairsWithAverPriceAndSystemMoney(result, averPrice, systemMoney);
		}

        /// <summary>
        /// Empties the collection, weighting each remaining opening by its untaken quantity.
        /// Example: 4 left at 100 and 6 left at 110 give (400 + 660)/10 = 106. An empty collection
        /// returns 0.
        /// </summary>
        protected virtual decimal CalcAverPrice(Dictionary<int, long> signalTaken, decimal averByOpen)
		{
            decimal averPrice = 0;

            int curSize = 0;
            int size = 0;

            while (orderedCollection.Count > 0)
            {
                var op = orderedCollection.TakeFirstOut();
                size = signalTaken.ContainsKey(op.SignalID) ? op.OperationExecuted - (int)signalTaken[op.SignalID] : op.OperationExecuted;
                averPrice = (averPrice * curSize + ((decimal)op.PriceOfTrade) * size) / (curSize + size);
                curSize += size;
            }

		    return averPrice;
		}

        /// <summary>
        /// Same sign or zero: opening when the absolute size grows. Across zero, neither direction
        /// counts, so -2 to 3 and 3 to -2 are both reversals.
        /// </summary>
        private bool IsOpen(long newCurrentPosition, long currentPosition)
        {
            if (newCurrentPosition * currentPosition >= 0)
                return Math.Abs(newCurrentPosition) > Math.Abs(currentPosition);

            return false;
        }

    }
}
