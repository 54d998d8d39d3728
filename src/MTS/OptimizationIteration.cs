/*
 * Carries what one optimization pass with a given parameter set needs and turns its finished run
 * into a result entry. CreateResult reads the worker's report, appends the parameters and
 * optimization results to the results list, advances progress, clears the worker's results,
 * re-initializes each indicator's calculated points and may trigger a collection. Signal
 * decrements the countdown handed in by the caller, so a waiter on it can tell when all iterations
 * are done.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DataStructures.Structures;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.Solvers;
using SELRABEX.Common.Solvers.BaseSolver;
using TA;
using TA.Script;

namespace MTS
{
    public class OptimizationIteration
    {
        public FreeMemoryCollector _Collector;
        public MTSWorkerTesting _MTS;
        public List<DateTime> _Times;
        public Dictionary<string, SortedList<long, DataPoint>> _Data;
        public int _CurrentIndex;
        public Dictionary<string, AdsInput> _Inputs;
        public ProgressClass _ProgressObject;
        public List<ParallelOptimizationParameters> _Results;
        public List<double> _Parameters;
        private CountdownEvent _Counter;
        public CancellationTokenSource _CancellationForTest;


        public void Signal()
        {
            // CountdownEvent.Signal throws InvalidOperationException if the count is already zero,
            // so each iteration should signal once.
            _Counter.Signal();
        }

        public OptimizationIteration(MTSWorkerTesting mts, CountdownEvent counter, List<DateTime> times,
            Dictionary<string, SortedList<long, DataPoint>> data, int currentIndex, Dictionary<string, AdsInput> inputs,
            ProgressClass progressObject, FreeMemoryCollector collector, List<ParallelOptimizationParameters> results,
            List<double> _parameters, CancellationTokenSource cancellation)
        {
            _MTS = mts;
            _Times = times;
            _Data = data;
            _CurrentIndex = currentIndex;
            _Inputs = inputs;
            _ProgressObject = progressObject;
            _Collector = collector;
            _Results = results;
            _Parameters = _parameters;
            _Counter = counter;
            _CancellationForTest = cancellation;
        }

        public void CreateResult()
        {
            // The report must be built before ClearResultBeforeRun below, which would otherwise
            // discard the results it reads.
            var report = _MTS.BuildReport();

            _Results.Add(new ParallelOptimizationParameters(_Parameters, report.OptimizationResults));

            _ProgressObject.Value++;
            _MTS.ClearResultBeforeRun();
            // Throws InvalidCastException if the worker's strategy is not a ScriptedCode.
            foreach (var script in ((ScriptedCode)_MTS.Strategy).Indicators)
                script.ReassignCalculatedPoints();
            _Collector.DoCollect();
        }
    }
}
