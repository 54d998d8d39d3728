/*
 * Runs a strategy worker over history, either as a single test or as a parallel parameter
 * optimization. History comes from the data passed at construction or, when that is null, from the
 * history loader. AppendDataForTest then feeds every bar into the worker's inputs, splitting
 * warm-up bars before StartTime from the bars to test. A single test drives the worker itself
 * through the test strategy chosen in the constructor and moves its progress state stage by stage.
 * Optimization builds every combination of parameter values and runs each one on a pooled clone of
 * the worker in parallel. It collects the selected parameter values together with the report's
 * optimization results.
 */
using SELRABEX.Common;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Model.ClientMessages;
using MTS.ManagerHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TA;
using TA.Script;

namespace MTS
{
    public class MTSTestOptimize
    {
        public MTSWorkerTesting Mts { get; private set; }

        /// <summary>
        /// Preloaded bars per input name, keyed by bar time in seconds; when non-null it replaces
        /// the history loader in both the test and the optimization.
        /// </summary>
        private Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> initData;
        private IReportsManager reportsManager;
        private IGetHistory getHistory;

        /// <summary>
        /// Chosen once in the constructor from the input count at that moment; shared by the single
        /// test and every parallel optimization run.
        /// </summary>
        private IMTSTestStrategy testStrategy;

        public MTSTestOptimize(MTSWorkerTesting mts, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> initData,
            IReportsManager reportsManager, IGetHistory getHistory)
        {
            Mts = mts;
            this.initData = initData;
            this.reportsManager = reportsManager;
            this.getHistory = getHistory;

            if (initData != null)
            {
                InitMtsWithFileData(Mts, initData);
            }

            // Exactly one input picks the one-input iteration; zero inputs or several inputs take
            // the multi-input one.
            if (Mts.Inputs.Count == 1)
            {
                testStrategy = new MTSTestStrategyOneInput();
            }
            else
            {
                testStrategy = new MTSTestStrategyMultiInput();
            }
        }

        /// <summary>
        /// For each input, keeps its timeframe if it converts to BaseTimeFrame and otherwise falls
        /// back to 1. It widens the run window when file data exists for that input name, and
        /// starts the input in the strategy with an empty point list so bars can be appended later.
        /// </summary>
        private void InitMtsWithFileData(MTSWorkerTesting mts, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data)
        {
            foreach (var inp in mts.Inputs)
            {
                int tf = inp.Timeframe;
                try
                {
                    // The converted value isn't kept: the call only serves as a check, and any
                    // exception sends the timeframe to 1.
                    BaseTimeFrame tff = inp.Timeframe.ToBaseTimeFrame();
                }
                catch
                {
                    tf = 1;
                }

                inp.Timeframe = tf;
                Dictionary<long, OhlcvDataPointEntity> pts = data.ContainsKey(inp.Name) ? data[inp.Name] : null;
                if (pts != null)
                {
                    // Any input found in the data sets the run window to HistoryStart..HistoryEnd;
                    // inputs without data leave it unchanged.
                    mts.StartTime = mts.HistoryStart;
                    mts.LastTime = mts.HistoryEnd;
                }


                mts.Strategy.InitInput(inp.Name, new List<DataPoint>());
            }
        }

        /// <summary>
        /// Метод для тестирования стратегии
        /// </summary>
        public void RunTestTaskShowReport(IMTSReport report)
        {
            try
            {
                // Reports are refreshed only after a run that finishes without throwing.
                DoGetHistoryAndTest();

                reportsManager.UpdateReports(Mts);
            }
            catch (Exception ex)
            {
                // Cancellation stops the run quietly, while any other error is shown to the user
                // and logged. In both cases the worker goes to Stop and an open report form is
                // closed and unregistered.
                if (!(ex is OperationCanceledException))
                {
                    Notifications.Instance.AddMessage(
                        new ClientMessageEntity(Messages.CommonError,
                                $"Ошибка при тестировании стратегии {Mts}: {ex.Message}"),
                        null);
                    LogFileManager.AddError("Testing MTS", ex);
                }

                Mts.ProgressStateValue = ProgressState.Stop;

                if (report != null)
                {
                    report.CloseForm();
                    reportsManager.RemoveMTSReport(report);
                }
            }
        }

        /// <summary>
        /// Метод для тестирования стратегии
        /// </summary>
        public void RunTestTaskNotShowReport()
        {
            // Without a worker there is nothing to run, and no error is reported.
            if (Mts == null)
            {
                return;
            }

            try
            {
                DoGetHistoryAndTest();
            }
            catch (Exception ex)
            {
                if (!(ex is OperationCanceledException))
                {
                    Notifications.Instance.AddMessage(new ClientMessageEntity(Messages.CommonError,
                        $"Ошибка при тестировании стратегии {Mts}: {ex.Message}"), null);
                    LogFileManager.AddError("Testing MTS", ex);
                }

                Mts.ProgressStateValue = ProgressState.Stop;
            }
        }

        private void DoGetHistoryAndTest()
        {
            // Progress goes Create, StartHistory, Initialization, Start, Stop, each set as its
            // stage begins.
            Mts.ProgressStateValue = ProgressState.Create;

            Mts.ProgressStateValue = ProgressState.StartHistory;
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> historyData;
            if (initData != null)
            {
                historyData = initData;
            }
            else
            {
                getHistory.GetHistoryForTest(Mts, out historyData, false, Mts.ProgressObject);
            }

            // Throws OperationCanceledException if the test was cancelled while history loaded;
            // both callers treat that as a silent stop.
            Mts.CheckIfCancel();

            Mts.ProgressStateValue = ProgressState.Initialization;


            List<DateTime> times;
            int currentIndex;
            AppendDataForTest(Mts, historyData, out times, out currentIndex);
            if (initData != null)
            {
                // With preloaded data, bars at or after LastTime are dropped from the tested
                // times, though they were already appended to the inputs.
                times = times.Where(t => t < Mts.LastTime).ToList();
            }

            Mts.ProgressStateValue = ProgressState.Start;

            Mts.ClearResultBeforeRun();

            // Global variables are read before parameters are reset and indicators recalculated,
            // then written back afterwards, so the run starts with the values they had before it.
            List<AdsPropertyStr> defaultGlobalVariables = Mts.Strategy.GetGlobalVariables(Mts.MTSID);

            Mts.InitParameters();


            Mts.ResetParameters();
            Mts.Strategy.ClearCalledIndicators();
            Mts.Strategy.CalculateIndicators();
            if (defaultGlobalVariables != null && defaultGlobalVariables.Count > 0)
            {
                Mts.Strategy.SetGlobalVariables(defaultGlobalVariables);
            }

            // Input lookup by name for the iteration; a duplicate input name makes ToDictionary
            // throw.
            Dictionary<string, AdsInput> inputs = Mts.Inputs.ToDictionary(inp => inp.Name, inp => inp);

            // currentIndex tells the iteration where the tested bars begin within the appended
            // data.
            testStrategy.DoOneTestIteration(Mts, times, historyData, inputs, currentIndex, Mts.CancellationForTestPub, false);
            Mts.ProgressStateValue = ProgressState.Stop;

            // Stops without killing orders; indicators are then recalculated once more over all
            // appended bars.
            Mts.Stop(false, false);
            Mts.Strategy.ClearCalledIndicators();
            Mts.Strategy.CalculateIndicators();

            historyData = null;
        }

        private void AppendDataForTest(MTSWorkerTesting mts, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, out List<DateTime> times, out int currentIndex)
        {
            // All distinct bar times across every input, ascending. The query is lazy, so each
            // later use runs it again over the data.
            IOrderedEnumerable<DateTime> orderedData = data.SelectMany(v => v.Value).Select(x => x.Value.DateTime)
                        .Distinct().OrderBy(x => x);

            // Bars before StartTime are warm-up and the rest become the tested times. Example:
            // bars 10:00, 10:05, 10:10 with StartTime 10:05 give previousData [10:00], times
            // [10:05, 10:10], currentIndex 1, FirstCountedTime 10:00 and LastActivity 10:10.
            DateTime[] previousData = orderedData.Where(x => x < mts.StartTime).ToArray();
            times = orderedData.Skip(previousData.Length).ToList();

            int i = 0;
            // One counter i runs through both loops, so progress goes from 0 to total across
            // warm-up and tested bars together.
            int total = orderedData.Count();

            foreach (var time in previousData)
            {
                long seconds = DataPoint.SecondsFromDateTime(time);
                i++;
                // Cancellation is checked once per 50 bars, so a cancel takes effect within at
                // most 50 appended bars.
                if (i % 50 == 0)
                {
                    mts.CheckIfCancel();
                }
                // A bar time missing from an input's table is skipped for that input, so inputs
                // with different timeframes each receive only their own bars.
                foreach (var table in data)
                {
                    if (table.Value.TryGetValue(seconds, out OhlcvDataPointEntity point))
                    {
                        mts.AppendDataToInput(table.Key, point);
                    }
                }

                mts.ResetMinMaxValues(0, total, i);
            }

            // With no warm-up bars the first tested time is used; with no bars at all both values
            // fall to DateTime.MinValue.
            mts.FirstCountedTime = previousData.Length > 0 ? previousData.FirstOrDefault() : times.FirstOrDefault();
            mts.LastActivity = times.LastOrDefault();

            currentIndex = previousData.Length;

            // Tested bars are appended too, so the inputs hold the whole history before the
            // iteration starts.
            foreach (var time in times)
            {
                long seconds = DataPoint.SecondsFromDateTime(time);
                i++;
                if (i % 50 == 0)
                {
                    mts.CheckIfCancel();
                }
                foreach (var table in data)
                {
                    if (table.Value.TryGetValue(seconds, out OhlcvDataPointEntity point))
                    {
                        mts.AppendDataToInput(table.Key, point);
                    }
                }

                mts.ResetMinMaxValues(0, total, i);
            }
        }

        /// <summary>
        /// Метод для переключения состояния прогрессбара на окне оптимизации
        /// </summary>
        /// <param name="state"></param>
        private void DoChangeOptimizationProgressBar(ProgressState state)
        {
            getHistory.DoChangeOptimizationProgressBar(Mts, Mts.ProgressObject, state);
        }

        /// <summary>
        /// Runs one test per combination of parameter values and returns the selected values with
        /// their optimization results. The list is in completion order, not combination order, and
        /// showResults only adds the Create progress state.
        /// </summary>
        public List<ParallelOptimizationParameters> DoOptimization(List<OptimizatonParameters> parameters, bool showResults)
        {
            if (showResults)
            {
                DoChangeOptimizationProgressBar(ProgressState.Create);
            }

            DoChangeOptimizationProgressBar(ProgressState.StartHistory);
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> assignedData;
            if (initData != null)
            {
                assignedData = initData;
            }
            else
            {
                getHistory.GetHistoryForTest(Mts, out assignedData, false, Mts.ProgressObject);
            }

            List<DateTime> times = new List<DateTime>();
            // Example: values {1, 2} for one parameter and {10, 20, 30} for another give six
            // combinations, each a list with one value per parameter in the order of parameters.
            double[][] valuesByParameter = parameters.Select(p => p.GetAllValues()).ToArray();
            List<IEnumerable<double>> res = MTSUtils.CartesianProduct(valuesByParameter).ToList();
            Dictionary<string, AdsInput> inputs = new Dictionary<string, AdsInput>();

            int currentIndex = 0;
            List<AdsPropertyStr> defaultGlobalVariables = Mts.Strategy.GetGlobalVariables(Mts.MTSID);
            Mts.CheckIfCancel();
            DoChangeOptimizationProgressBar(ProgressState.Initialization);
            AppendDataForTest(Mts, assignedData, out times, out currentIndex);

            foreach (AdsInput inp in Mts.Inputs)
            {
                inputs.Add(inp.Name, inp);
            }

            bool calculate = true;
            OptimizatonParameters[] parametersForSelect = parameters.Where(x => x.Selected).ToArray();
            // Combinations are addressed by index so each parallel body reads its own entry of
            // res.
            var indexes = Enumerable.Range(0, res.Count).ToList();
            DoChangeOptimizationProgressBar(ProgressState.Start);
            Mts.ProgressObject.ResetMinMaxValues(0, indexes.Count, 0);

            // The factory clones the template worker and pushes every parameter into the clone's
            // strategy. The pool also holds the times, data and inputs that GetTimesDataInputs
            // hands back for each tester.
            ObjectPool<MTSWorkerTesting> poolOfTesters = new ObjectPool<MTSWorkerTesting>(
                    (template) =>
                    {
                        MTSWorkerTesting workerClone = new MTSWorkerTesting(template);
                        for (int i = 0; i < workerClone.Parameters.Count; i++)
                        {
                            workerClone.Strategy.SetParameter(new AdsFuncParameter(workerClone.Parameters[i]), true);
                        }

                        return workerClone;
                    }, 
                    times, assignedData, inputs
                );

            ParallelOptions po = new ParallelOptions();
            po.CancellationToken = Mts.Token;
            // One core is left free: 8 processors give 7 parallel runs, while 1 processor still
            // gives 1.
            po.MaxDegreeOfParallelism = Math.Max(1, Environment.ProcessorCount - 1);

            object resultsLocker = new object();
            List<ParallelOptimizationParameters> _results = new List<ParallelOptimizationParameters>(res.Count);

            // Shared by all parallel bodies. For each indicator parameter object, the first Link
            // stored is kept and written back on every later run.
            var links = new ConcurrentDictionary<object, AdsFuncParameter>();
            Parallel.ForEach(indexes, po, (index) =>
            {
                // A tester is taken from the pool, or made from Mts by the factory, and returned
                // after its run once ClearAll has emptied it.
                MTSWorkerTesting testWorker = poolOfTesters.GetObject(Mts);
                if (defaultGlobalVariables != null && defaultGlobalVariables.Count > 0)
                {
                    testWorker.Strategy.SetGlobalVariables(defaultGlobalVariables);
                }

                foreach (var indicatorDefinition in testWorker.Strategy.Indicators)
                {
                    foreach (var param in indicatorDefinition.IndicatorParameters)
                    {
                        var link = links.GetOrAdd(param, param.Link);
                        param.Link = link;
                    }
                }

                var data = poolOfTesters.GetTimesDataInputs(testWorker);

                // res[index] holds one value per entry of parameters, in the same order, which
                // CreateAndTestOne2 relies on when it pairs them by position.
                ParallelOptimizationParameters name = CreateAndTestOne2(testWorker, parameters, data.Item1,
                    currentIndex, res[index].ToList(), data.Item2, data.Item3, calculate, Mts.ProgressObject);
                // The results list is shared by all threads, so each add goes under the lock.
                lock (resultsLocker)
                {
                    _results.Add(name);
                }

                poolOfTesters.PutObject(testWorker, mts => mts.ClearAll());
                // A cancel ends the loop after the current run, and Parallel.ForEach then throws
                // OperationCanceledException to the caller.
                po.CancellationToken.ThrowIfCancellationRequested();
            }
            );

            poolOfTesters.Clear();

            // Each result holds only the selected parameters' values, in the order of
            // parametersForSelect, so index i picks the same parameter in every result; its
            // largest tested value becomes RealMaximum.
            for (int i = 0; i < parametersForSelect.Length; i++)
            {
                parametersForSelect[i].RealMaximum = _results.Max(x => x.Parameters[i]);
            }

            Mts.CheckIfCancel();

            return _results;
        }

        private ParallelOptimizationParameters CreateAndTestOne2(MTSWorkerTesting testWorker,
            List<OptimizatonParameters> parameters, 
            List<DateTime> times, 
            int currentIndex, 
            List<double> xres, 
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data,
            Dictionary<string, AdsInput> inputs, 
            bool calculate, 
            ProgressClass progressObject)
        {
            // Collects only the values of selected parameters, in parameter order, which matches
            // the index DoOptimization uses for RealMaximum.
            List<double> newParValues = new List<double>();
            Dictionary<string, AdsFuncParameter> newStrategyParameters = testWorker.Strategy.GetParameters().ToDictionary(key => key.parName, val => val);
            for (int j = 0; j < xres.Count; j++)
            {
                AdsFuncParameter newParameter = new AdsFuncParameter(parameters[j].Name, xres[j]);
                testWorker.Parameters[parameters[j].Name].parValue = newParameter;
                newStrategyParameters[parameters[j].Name] = newParameter;
                if (parameters[j].Selected)
                {
                    newParValues.Add(xres[j]);
                }
            }
            // Results are cleared and the strategy index set to 0 before ResetParameters pushes
            // the new values and InitParameters rebinds the strategy to this tester.
            testWorker.ClearResultBeforeRun();

            testWorker.Strategy.CurrentIndex = 0;
            testWorker.ResetParameters();
            testWorker.InitParameters();


            MTSWorkerTesting test = testWorker;

            return new ParallelOptimizationParameters(newParValues, this.TestAndReportParallel(test, times, data, currentIndex, test.TokenSource, inputs, calculate, false, progressObject, null));
        }

        private Dictionary<TA.OptimizationResult.Kind, double> TestAndReportParallel(MTSWorkerTesting mts, 
            List<DateTime> times, 
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, 
            int currentIndex,
            CancellationTokenSource cancellation,
            Dictionary<string, AdsInput> inputs,
            bool calculate, 
            bool clear, 
            ProgressClass progress,
            Dictionary<string, List<MTSWorker>> zippedList)
        {
            // Indicators are recalculated before the iteration only when calculate is set; the
            // optimization always passes true.
            if (calculate)
            {
                mts.Strategy.CalculateIndicators();
            }

            try
            {
                testStrategy.DoOneTestIteration(mts, times, data, inputs, currentIndex, cancellation, false);
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, so it reaches the parallel loop and ends
                // the optimization.
                LogFileManager.AddError("DoOneTestParallel", ex);
                throw;
            }

            // Counts one finished combination on the progress object that all runs share.
            progress.Value++;

            if (clear)
            {
                mts.Clear();
            }

            // The result comes from this tester's fully rebuilt report after the iteration.
            return mts.CurrentReportFullRebuilded.OptimizationResults;
        }
    }
}
