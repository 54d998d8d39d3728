/*
 * Contract for running one test step of a strategy at an index into a time list, over loaded
 * history and inputs, with cancellation and an optional limit reset.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;

namespace MTS
{
    public interface IMTSTestStrategy
    {
        void DoOneTestIteration(MTSWorkerTesting mts, List<DateTime> times,
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, Dictionary<string, AdsInput> inputs,
            int currentIndex, CancellationTokenSource cancellation, bool resetMinMax = false);
    }
}
