/*
 * Matches position-closing signals to earlier opening signals in first-in-first-out order and
 * turns each matched quantity into a Signal4Report. MakePairs walks the signals once. It queues
 * openings, consumes the queue head on each closing signal and tracks partial use per SignalID.
 * IsOpen decides which side a signal is on by comparing successive positions. Each report is
 * finalized with the running equity of the previous one, so the reports chain in creation order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static OBMENO.Reports;

namespace OBMENO
{
    public class PairMakerFifo
    {
        private CommissionCalculator commCalculator;
        private int workingTimeframe;
        private SignalPoint[] signals;
        private bool isReal = false;
        /// <summary>
        /// Maps a SignalID to the id handed to Signal4Report; every SignalID that gets paired must
        /// have an entry, or the dictionary indexer throws.
        /// </summary>
        private Dictionary<int, Int64> firstOperationIds;
        public PairMakerFifo(List<SignalPoint> signals, Dictionary<int, Int64> firstOperationIds, CommissionCalculator commCalculator, int workingTimeframe, bool isReal = false)
        {
            this.signals = signals.ToArray();
            this.firstOperationIds = firstOperationIds;
            this.commCalculator = commCalculator;
            this.workingTimeframe = workingTimeframe;
            this.isReal = isReal;
        }

        public Dictionary<Int64, Signal4Report> MakePairs()
        {
            Dictionary<Int64, Signal4Report> result = new Dictionary<Int64, Signal4Report>();
            Queue<SignalPoint> newSignals = new Queue<SignalPoint>();
            // Operations already consumed from a partially closed opening signal, keyed by
            // SignalID, so that the next closing signal takes only the remainder.
            Dictionary<int, Int64> usedOperations = new Dictionary<int, Int64>();
            if (signals.Length == 0)
            {
                return result;
            }
            if (firstOperationIds.Count == 0)
            {
                return result;
            }
            // The first signal is always treated as an opening, whatever its position.
            newSignals.Enqueue(signals[0]);
            Int64 currentPosition = signals[0].CurrentPosition;
            // Cumulative equity before and after commission, passed into each Finalize and
            // replaced by that report's result.
            double prevR = 0;
            double prevRACom = 0;
            for (int i=1; i< signals.Length; i++)
            {
                SignalPoint signal = signals[i];
                if (IsOpen(signal.CurrentPosition, currentPosition))
                {
                    newSignals.Enqueue(signal);
                    currentPosition = signal.CurrentPosition;
                    continue;
                }
                Int64 operationCount = signal.OperationExecuted;
                while (operationCount>0 && newSignals.Count>0)
                {
                    Int64 useOperationCount = 0;
                    SignalPoint signalToUse;
                    SignalPoint baseSignal = newSignals.Peek();
                    Int64 baseSignalUsedOperation = usedOperations.ContainsKey(baseSignal.SignalID) ? usedOperations[baseSignal.SignalID] : 0;
                    // Example: the head executed 10 with 4 already used; a closing of 8 covers the
                    // remaining 6, so the head is dequeued and 2 operations stay for the next
                    // head.
                    if (operationCount >= baseSignal.OperationExecuted - baseSignalUsedOperation)
                    {
                        signalToUse = newSignals.Dequeue();
                        useOperationCount = signalToUse.OperationExecuted - baseSignalUsedOperation;
                    }
                    else
                    {
                        signalToUse = baseSignal;
                        useOperationCount = operationCount;
                        if (!usedOperations.ContainsKey(signalToUse.SignalID))
                        {
                            usedOperations.Add(signalToUse.SignalID, useOperationCount);
                        }
                        else
                        {
                            usedOperations[signalToUse.SignalID] += useOperationCount;
                        }
                    }
                    Signal4Report newTS = new Signal4Report(firstOperationIds[signalToUse.SignalID], signalToUse, (int)useOperationCount, commCalculator, workingTimeframe, isReal);
                    newTS.Finalize(firstOperationIds[signal.SignalID], signal.OperationPrice, signal.OperationTime, signal, prevR, prevRACom);
                    prevR = newTS.Equity;
                    prevRACom = newTS.EquityAfterCommission;
                    // Add throws if two reports share an ID.
                    result.Add(newTS.ID, newTS);
                    operationCount -= useOperationCount;
                }
                currentPosition = signal.CurrentPosition;
                // Operations left after the queue empties mean the position reversed; the closing
                // signal becomes the new opening, with the part spent on closing recorded as used.
                if (newSignals.Count == 0 && operationCount>0)
                {
                    newSignals.Enqueue(signal);
                    if (!usedOperations.ContainsKey(signal.SignalID))
                    {
                        usedOperations.Add(signal.SignalID, signal.OperationExecuted - operationCount);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Example: 5 to 8 opens and 5 to 3 reduces. 5 to -2 has a negative product and counts as
        /// closing. 0 to 4 opens because the zero product passes and 4 exceeds 0.
        /// </summary>
        private bool IsOpen(Int64 newCurrentPosition, Int64 currentPosition)
        {
            if (newCurrentPosition * currentPosition >= 0)
            {
                return Math.Abs(newCurrentPosition)>Math.Abs(currentPosition);
            }
            return false;
        }
    }

}
