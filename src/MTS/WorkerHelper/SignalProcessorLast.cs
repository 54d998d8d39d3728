/*
 * Finds the latest signal that counts as live or finished and caches it. The cached signal is
 * reused while the signal count and the last entry's LastUpdate and OperationState stay the same,
 * so a change that touches only earlier entries returns the cached signal.
 */
using Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using TA.Script;

namespace MTS.WorkerHelper
{
    public class SignalProcessorLast
    {
        /// <summary>
        /// Starts at -1 so the first non-empty call never matches the cache.
        /// </summary>
        private int signalsCount = -1;
        private DateTime lastSignalTime = DateTime.MinValue;
        private SignalPoint lastSignal = null;
        private enumOperationState lastState;

        internal SignalPoint LastOrDefault(SortedDictionary<int, SignalPoint> signals)
        {
            if (signals.Count == 0)
                return null;

            SignalPoint last = signals.Last().Value;
            if (signalsCount == signals.Count && lastSignalTime == last.LastUpdate && lastState == last.OperationState)
                return lastSignal;

            lastSignal = signals.Values.LastOrDefault(s => CheckSignalPoint(s));

            signalsCount = signals.Count;
            lastSignalTime = last.LastUpdate;
            lastState = last.OperationState;

            return lastSignal;
        }

        /// <summary>
        /// Accepts Committed and Sent signals, NotCommitted ones unless their action is a stop
        /// action, and any other signal whose status is terminal.
        /// </summary>
        private bool CheckSignalPoint(SignalPoint signalPoint)
        {
            if (signalPoint.OperationState == enumOperationState.Committed || signalPoint.OperationState == enumOperationState.Sent)
                return true;
            if (signalPoint.OperationState == enumOperationState.NotCommitted && !SignalPoint.StopActions.Contains(signalPoint.ActionType))
                return true;

            return signalPoint.IsStatusTerminal;
        }
    }
}
