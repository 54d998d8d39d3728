using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using MTS.Interfaces;
using MTS.ManagerHelper;
using MTS.Saving;
using TA;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// The one keeper of the robots: holds the workers and tells about them, loads and saves them,
    /// gives the tests their history, runs optimizations, logs robot messages and keeps the
    /// templates.
    /// </summary>
    public partial class MTSManager : IMTSManager, IGetHistory
    {
        private static readonly Lazy<MTSManager> instance = new Lazy<MTSManager>(() => new MTSManager());

        public static MTSManager Instance => instance.Value;

        private readonly List<MTSWorker> workers = new List<MTSWorker>();
        private readonly object workersLocker = new object();
        private readonly MTSLogger mtsLogger;
        private IWorkerSaver workerSaver;
        private TemplatesList templates;
        private OptimaTemplatesList optimaTemplates;
        private DoService doService;
        private TaskProcessor taskProcessor;

        /// <summary>
        /// Workers by the id of the instrument they trade.
        /// </summary>
        public ConcurrentDictionary<int, List<MTSWorker>> TradingSecurities { get; } = new ConcurrentDictionary<int, List<MTSWorker>>();

        public IReportsManager ReportsManager { get; set; }
        private IStrategyDownloader stratDownloader;

        /// <summary>
        /// Downloads the site's strategies; the service loop's script updater gets it too.
        /// </summary>
        public IStrategyDownloader StratDownloader
        {
            get { return stratDownloader; }
            set
            {
                stratDownloader = value;
                doService.SetStrategyDownloader(value);
            }
        }

        public event OnWorkerAddedDelegate OnWorkerAdded;
        public event OnWorkerKilledDelegate OnWorkerKilled;
        public event Action<MTSWorker, OptimizationResult> OnOptimizationResultReady;

        /// <summary>
        /// Starts the service loop and the batch task threads and hands the quotes to the robots; the
        /// robots saved by the last session are taken in once the user's strategies are loaded, so
        /// each gets its strategy.
        /// </summary>
        private MTSManager()
        {
            mtsLogger = new MTSLogger(GetRobotName);
            // The robots' messages (and the saved log, read first) go to the Сообщения window's Роботы page.
            IRobotsMessagesSubscriber robotMessages = RobotsNotifications.Instance;
            mtsLogger.MessageAdded += robotMessages.MessageAdded;
            mtsLogger.MessageReload += robotMessages.MessageReload;
            mtsLogger.MessageClear += robotMessages.MessageClear;
            mtsLogger.Log(new ProcessLogRequest { Category = RobotMessageCategory.Load });
            doService = new DoService(mtsLogger, StratDownloader);
            taskProcessor = new TaskProcessor();
            ConnectionManager.Instance.OnQuote += OnQuote;
            // The real robots learn the states of their orders and the trades made by them.
            OrdersManager.Instance.LocalOrdersUpdated += (orders, init) => ForRealWorkers(w => w.UpdateOrders(orders));
            OperationsManager.Instance.OnOperations += (operations, init) => ForRealWorkers(w => w.ProcessOperations(operations));
            ScriptsManager.Instance.ManagerInitilized += strategies =>
            {
                try
                {
                    LoadWorkers();
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("MTSManager.LoadWorkers", ex, "error");
                }
            };
        }

        #region Workers

        private void ForRealWorkers(Action<MTSWorker> action)
        {
            foreach (var worker in GetMTSList(null).Where(w => w.IsReal))
            {
                try
                {
                    action(worker);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("MTSManager.ForRealWorkers", ex, "error");
                }
            }
        }

        private IWorkerSaver WorkerSaver => workerSaver ?? (workerSaver = MtsObjectsFactory.Instance.GetWorkerSaver());

        private string GetRobotName(int mtsId)
        {
            var worker = GetMTS(mtsId);
            return worker != null ? worker.StrategyName : string.Empty;
        }

        /// <summary>
        /// Takes the robots saved by the last session into the list and starts the working ones.
        /// </summary>
        public void LoadWorkers()
        {
            foreach (var worker in WorkerSaver.GetAllWorkers())
            {
                AddWorker(worker, false);
                if (worker.IsWorking)
                {
                    worker.StartWorkingThread();
                }
            }
        }

        /// <summary>
        /// A new robot gets the next free id and is saved; robots loaded from the saver keep theirs.
        /// A robot trades the instrument of its trading input when none is set, and gets its quotes.
        /// </summary>
        public void AddWorker(MTSWorker worker, bool save = true)
        {
            lock (workersLocker)
            {
                if (save)
                {
                    worker.MTSID = workers.Count == 0 ? 1 : workers.Max(w => w.MTSID) + 1;
                }

                workers.Add(worker);
            }

            if (worker.TradingSecurity == null && !worker.IsTest && worker.InputTrading != null)
            {
                worker.TradingSecurity = new AdsSecurity(worker.InputTrading.IdFI);
            }

            if (worker.TradingSecurity != null)
            {
                var list = TradingSecurities.GetOrAdd(worker.TradingSecurity.IdFI, id => new List<MTSWorker>());
                lock (list)
                {
                    list.Add(worker);
                }

                if (!worker.IsTest)
                {
                    SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, worker.TradingSecurity.IdFI);
                    // its lot and price step (the security is ready for orders and recommendations)
                    SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.FinInfoExt, worker.TradingSecurity.IdFI);
                }
            }

            // A live robot's bars grow from the market trades of its inputs.
            foreach (var input in worker.IsTest ? new List<AdsInput>() : worker.Inputs)
            {
                Core.DataAggregation.DataAggregator.Instance.SubscribeToAggregate(input.IdFI, input.Timeframe, input.Type);
                SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.MarketTrades, input.IdFI);
            }

            if (save && !worker.IsTest)
            {
                WorkerSaver.AddWorker(worker);
                LogIt(worker.StrategyName + MTSLogger.RobotCreateMessage, RobotMessageCategory.Action, RobotMessageInitiator.User, worker.MTSID);
            }

            OnWorkerAdded?.Invoke(worker);
        }

        /// <summary>
        /// Stops the robot, drops it from the list and from the saver.
        /// </summary>
        public void KillWorker(MTSWorker worker)
        {
            worker.Stop(true, false);
            lock (workersLocker)
            {
                workers.Remove(worker);
            }

            if (worker.TradingSecurity != null)
            {
                UnsubscribeFi(worker, worker.TradingSecurity.IdFI);
            }

            if (!worker.IsTest)
            {
                WorkerSaver.RemoveWorker(worker);
                LogIt(worker.StrategyName + MTSLogger.RobotDeleteMessage, RobotMessageCategory.Action, RobotMessageInitiator.User, worker.MTSID);
            }

            OnWorkerKilled?.Invoke(worker);
        }

        /// <summary>
        /// A quote of an instrument goes to the robots that trade it: their bars and orders follow it.
        /// </summary>
        private void OnQuote(FinInfoEntity quote, DateTime time)
        {
            if (TradingSecurities.TryGetValue(quote.IdFI, out List<MTSWorker> list))
            {
                List<MTSWorker> robots;
                lock (list)
                {
                    robots = list.ToList();
                }

                foreach (var robot in robots)
                {
                    robot.QuotesUpdated(quote);
                }
            }
        }

        public void UnsubscribeFi(MTSWorker mts, int idfi)
        {
            if (TradingSecurities.TryGetValue(idfi, out List<MTSWorker> list))
            {
                lock (list)
                {
                    list.Remove(mts);
                }
            }
        }

        public MTSWorker GetMTS(int id)
        {
            lock (workersLocker)
            {
                return workers.FirstOrDefault(w => w.MTSID == id);
            }
        }

        public IWorkerReport GetMTSWorkerReport(int id)
        {
            return GetMTS(id);
        }

        /// <summary>
        /// Robots in one of the given states; null or no states gives them all.
        /// </summary>
        public List<MTSWorker> GetMTSList(List<WorkingStates> states = null)
        {
            lock (workersLocker)
            {
                if (states == null || states.Count == 0)
                {
                    return workers.ToList();
                }

                return workers.Where(w => states.Contains(w.StateOfWork)).ToList();
            }
        }

        /// <summary>
        /// Robot names with their ids, for grouping signals by robot; onlyActive leaves out the
        /// archived ones.
        /// </summary>
        public SortedList<string, object> GetActiveStrategies(bool onlyActive)
        {
            var result = new SortedList<string, object>();
            foreach (var worker in GetMTSList())
            {
                if (onlyActive && worker.IsArchive)
                {
                    continue;
                }

                string name = $"{worker.StrategyName} [{worker.MTSID}]";
                if (!result.ContainsKey(name))
                {
                    result.Add(name, worker.MTSID);
                }
            }

            return result;
        }

        #endregion

        #region Log

        public void LogIt(string msg, RobotMessageCategory category, RobotMessageInitiator initiator, int mtsid)
        {
            mtsLogger.Log(new ProcessLogRequest { Text = msg, Category = category, Initiator = initiator, mtsId = mtsid });
        }

        public void LogObject(object obj)
        {
            mtsLogger.LogObject(obj);
        }

        public void TrySaveLog()
        {
            mtsLogger.Log(new ProcessLogRequest { Category = RobotMessageCategory.Save });
        }

        #endregion

        #region History and optimization

        public int HistoryId => Core.DataAggregation.DataAggregator.Instance.HistoryId;

        /// <summary>
        /// Bars of every input from the CountedBars before HistoryStart to HistoryEnd, keyed by
        /// input name and then by bar time in seconds. The test starts signalling at HistoryStart;
        /// with Бары no later than the last CountedBars bars of the trading input up to HistoryEnd,
        /// and the CountedBars before it are counted in bars as well, across the sessions' gaps.
        /// </summary>
        public void GetHistoryForTest(MTSWorkerTesting mts, out Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data, bool call_testing, ProgressClass progress)
        {
            data = new Dictionary<string, Dictionary<long, OhlcvDataPointEntity>>();
            mts.PrepareForHistory();
            bool byBars = mts.HistoryType == HistoryTypes.Bars;
            if (byBars && mts.InputTrading != null)
            {
                var first = BarBack(mts.InputTrading, mts.HistoryEnd, mts.CountedBars, false);
                if (first < mts.HistoryStart)
                {
                    mts.HistoryStart = first;
                }
            }

            mts.StartTime = mts.HistoryStart;
            mts.LastTime = mts.HistoryEnd;
            foreach (var input in mts.Inputs)
            {
                mts.CheckIfCancel();
                var barLength = input.Timeframe >= 1 ? TimeSpan.FromMinutes(input.Timeframe) : TimeSpan.FromSeconds(-input.Timeframe);
                var from = byBars ? BarBack(input, mts.HistoryStart, mts.CountedBars, true) : mts.HistoryStart - TimeSpan.FromTicks(barLength.Ticks * mts.CountedBars);
                var points = Core.DataAggregation.DataAggregator.Instance.GetAllInInterval(null, input.IdFI, input.Timeframe, input.Type, from, mts.HistoryEnd);
                var bars = new Dictionary<long, OhlcvDataPointEntity>();
                foreach (var point in points)
                {
                    if (point.Value is OhlcvDataPointEntity bar)
                    {
                        bars[DataPoint.SecondsFromDateTime(bar.DateTime)] = bar;
                    }
                }

                data[input.Name] = bars;
            }

            mts.SetReadyForTest();
        }

        /// <summary>
        /// Time of the count-th bar of the input back from to (counting bars before it only when
        /// before is set), whatever lies between the sessions: the window goes back until it holds
        /// count bars, 64 times count bar lengths at most (a weekend in minute bars). The earliest
        /// bar found when there are fewer; to when none.
        /// </summary>
        private static DateTime BarBack(AdsInput input, DateTime to, int count, bool before)
        {
            var barLength = input.Timeframe >= 1 ? TimeSpan.FromMinutes(input.Timeframe) : TimeSpan.FromSeconds(-input.Timeframe);
            var window = TimeSpan.FromTicks(barLength.Ticks * Math.Max(1, count));
            var result = to;
            for (int i = 0; i <= 6; i++, window += window)
            {
                var times = Core.DataAggregation.DataAggregator.Instance.GetAllInInterval(null, input.IdFI, input.Timeframe, input.Type, to - window, to)
                    .Values.Select(p => p.DateTime).Where(t => !before || t < to).ToList();
                if (times.Count > 0)
                {
                    result = times[Math.Max(0, times.Count - Math.Max(1, count))];
                }

                if (times.Count >= count)
                {
                    break;
                }
            }

            return result;
        }

        public void DoChangeOptimizationProgressBar(MTSWorker mts, ProgressClass progress, ProgressState newState)
        {
            if (progress != null)
            {
                progress.State = newState;
            }
        }

        /// <summary>
        /// Tests the strategy on every point of the parameter grid over the same history and tells
        /// the result to OnOptimizationResultReady.
        /// </summary>
        public OptimizationResult DoOptimizeMTSOneItem(MTSWorkerTesting tester, List<OptimizatonParameters> parameters, ProgressClass progress,
            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> storedData = null)
        {
            var started = DateTime.Now;
            var optimizer = new MTSTestOptimize(tester, storedData, ReportsManager, this);
            var results = optimizer.DoOptimization(parameters, false);
            var result = new OptimizationResult(DateTime.Now - started, parameters);
            var selected = result.SelectedParameters;
            foreach (var item in results)
            {
                int x = selected.Length > 0 ? selected[0].IndexOf(item.Parameters[0]) : 0;
                int y = selected.Length > 1 ? selected[1].IndexOf(item.Parameters[1]) : 0;
                result.AddResultIteration(x, y, item.Report);
            }

            DoChangeOptimizationProgressBar(tester, progress, ProgressState.Stop);
            OnOptimizationResultReady?.Invoke(tester, result);
            return result;
        }

        public void CancelOptimization(IMTSDriver _driver)
        {
            _driver.CancelOptimization();
        }

        #endregion

        #region Templates

        private TemplatesList Templates => templates ?? (templates = TemplatesList.Load());
        private OptimaTemplatesList OptimaTemplates => optimaTemplates ?? (optimaTemplates = OptimaTemplatesList.Load());

        /// <summary>
        /// Keeps the robot's settings as its template, and the optimization grid when one is given.
        /// </summary>
        public void AddToTemplates(MTSWorker mts, List<OptimizatonParameters> parameters = null)
        {
            Templates.AddToTemplates(mts);
            if (parameters != null)
            {
                OptimaTemplates.AddToTemplates(mts.StrategyName, parameters);
            }
        }

        /// <summary>
        /// Sets the given parameter values (and inputs) on the robot, then keeps it as a template.
        /// </summary>
        public void SetParamsAddToTemplates(MTSWorker mts, Dictionary<string, double> paramValues = null, List<AdsInput> input = null)
        {
            if (paramValues != null)
            {
                foreach (var value in paramValues)
                {
                    var parameter = mts.Parameters[value.Key];
                    if (parameter != null)
                    {
                        parameter.Value = value.Value;
                    }
                }
            }

            if (input != null)
            {
                foreach (var item in mts.Inputs)
                {
                    item.Apply(input.FirstOrDefault(x => x.Name == item.Name));
                }
            }

            AddToTemplates(mts);
        }

        public void RemoveTemplateByName(string templateName)
        {
            Templates.RemoveTemplateByName(templateName);
        }

        #endregion
    }
}
