using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using MTS.Saving;
using TA;
using TA.Script;
using TA.Script.MultiInput;
using PriceControlType = SELRABEX.Common.DataStructures.PriceControlType;
using RobotMessageCategory = SELRABEX.Common.DataStructures.RobotMessageCategory;
using RobotMessageInitiator = SELRABEX.Common.DataStructures.RobotMessageInitiator;

namespace MTS
{
    /// <summary>
    /// Base of every robot worker: it wraps one script strategy, feeds it bars, hands its signals to
    /// the signal processor and keeps the position (state processor) and the report (report
    /// processor). Derived workers decide where prices come from and where orders go.
    /// </summary>
    public abstract class MTSWorker : IWorkerReport, IWorker, ISignalProcessorCounter, ICurrentStateCounter, IMTSDriver, IParametersOfMTS, IDisposable
    {
        /// <summary>
        /// How many idle checks an inactive worker survives before it counts as hung.
        /// </summary>
        public const int MaxPokeCount = 3;

        protected SignalProcessor signalProcessor;
        protected CurrentStateProcessor stateProcessor;
        protected ReportProcessor reportProcessor;
        protected UpdateDataProcessor updateDataProcessor;
        protected IDataStorageAccess dataStorageAccess;
        protected WorkingStates _stateOfWork = WorkingStates.None;
        protected SlippageTypes _SlippageType;
        protected readonly object updateLocker = new object();

        private readonly List<AdsSecurity> securities4Trade = new List<AdsSecurity>();
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        private readonly ManualResetEventSlim readyForTest = new ManualResetEventSlim(false);
        private Dictionary<string, bool> newBars;
        private readonly Dictionary<string, DateTime> lastClosedPoints = new Dictionary<string, DateTime>();
        private StopRulesList stopRules = new StopRulesList(new List<IStopRule>());
        private TimeManagementRulesList timeManagementList = new TimeManagementRulesList(new List<ITimeManagementRule>());
        private ReportType reportType = ReportType.NotSpecified;
        private FillMarketType fillMarketType = FillMarketType.OnClose;
        private int pokeCount;
        private bool saversReady;
        // a restored robot's orders rest on the server: it starts after the sign-in tells it of them
        private bool awaitsSignIn;
        private int startPending;
        private bool disposed;

        protected MTSWorker()
        {
            ID = Guid.NewGuid();
            Parameters = new FuncParametersCollection();
            Inputs = new List<AdsInput>();
            Points = new Dictionary<string, List<DataPoint>>();
            LastPrices = new Dictionary<int, double>();
            StartCapital = 1000000;
            CountedBars = 100;
            LimitType = LimitsControl.ByQuantity;
            MaxLong = 1;
            MinShort = -1;
            SignalSaverType = MtsObjectsFactory.Instance.DefaultSignalSaverType;
            StartTime = DateTime.MinValue;
            LastTime = DateTime.MaxValue;
            HistoryEnd = DateTime.Now;
            HistoryStart = HistoryEnd.AddMonths(-1);
            Logger = MtsObjectsFactory.Instance.GetLogger();
            dataStorageAccess = MtsObjectsFactory.Instance.GetDataStorageAccess();
            StrategyLogger = new StrategyLogger(this);
            stateProcessor = new CurrentStateProcessor(this);
            reportProcessor = new ReportProcessor(this, this);
            signalProcessor = new SignalProcessor(this, this, this, this, StrategyLogger);
            signalProcessor.CurrentStateChanged += SignalProcessor_CurrentStateChanged;
            signalProcessor.SignalAdded += SignalProcessor_SignalAdded;
        }

        protected MTSWorker(Guid id, MTSItem mts) : this()
        {
            ID = id;
            if (mts != null)
            {
                SetItem(mts, true, false);
            }
        }

        /// <summary>
        /// A worker built from a template takes the template's strategy and run parameters.
        /// </summary>
        protected MTSWorker(MTSWorker template) : this()
        {
            if (template != null)
            {
                CopyRunParameters(template);
            }
        }

        #region Strategy and its data

        public Guid ID { get; set; }
        public int MTSID { get; set; }
        public MTSItem Item { get; private set; }
        public TorlafenScript ScriptToExecute => Item?.Binary;
        public ScriptedStrategy Strategy { get; protected set; }
        public FuncParametersCollection Parameters { get; private set; }
        public List<AdsInput> Inputs { get; private set; }
        public IDictionary<string, List<DataPoint>> Points { get; protected set; }
        public IDictionary<int, double> LastPrices { get; protected set; }
        public ILogger Logger { get; private set; }
        public IStrategyLogger StrategyLogger { get; private set; }
        public WorkerSaveObject WorkerSaveObject { get; set; }
        public string PortfolioName { get; set; }
        public int SignalsCountDb { get; set; }
        public DateTime FirstCountedTime { get; set; }

        /// <summary>
        /// The input orders are sent for: the one marked for trading, else the first one.
        /// </summary>
        public AdsInput InputTrading => Inputs.FirstOrDefault(i => i.IsForTrading) ?? Inputs.FirstOrDefault();

        public string StrategyName { get; private set; }
        public string ItemName => Item != null ? Item.Name : StrategyName;
        public string StrategyPseudonym { get; set; }

        /// <summary>
        /// Names the worker's strategy; with createStrategy a worker that has none yet gets it from
        /// the loaded strategies (its inputs and parameters come from elsewhere: the template or
        /// the saved worker). An empty name (WorkerConstructorParams.Empty) keeps the current one.
        /// </summary>
        protected void SetStrategyName(string strategyName, bool createStrategy)
        {
            if (string.IsNullOrEmpty(strategyName))
            {
                return;
            }

            StrategyName = strategyName;
            if (createStrategy && Item == null)
            {
                var item = ScriptsManager.Instance.ObtainLoadedStrategy(strategyName);
                if (item != null)
                {
                    SetItem(item, false, false);
                }
            }
        }

        /// <summary>
        /// Binds the worker to a strategy item. copyDefinition takes the item's inputs, parameters
        /// and limits; keepParameters leaves the worker's own parameter values on the new strategy.
        /// </summary>
        public void SetItem(MTSItem item, bool copyDefinition, bool keepParameters)
        {
            Item = item;
            StrategyName = item.StrategyName;
            if (copyDefinition)
            {
                Inputs.Clear();
                foreach (var input in item.Inputs)
                {
                    Inputs.Add(new AdsInput(input));
                }

                Parameters = new FuncParametersCollection();
                foreach (var parameter in item.GetParameters())
                {
                    Parameters.Add(new AdsFuncParameter(parameter));
                }

                LimitType = item.FixedLimitType;
                MaxLong = item.LongLimit;
                MinShort = item.ShortLimit;
                if (item.TradingSecurity != null)
                {
                    AddSecurity(new AdsSecurity(item.TradingSecurity.IdFi));
                }
            }

            CreateStrategy();
            if (keepParameters)
            {
                ResetParameters();
            }
        }

        /// <summary>
        /// Creates the strategy object from the compiled script and binds it to this worker.
        /// </summary>
        protected virtual void CreateStrategy()
        {
            if (ScriptToExecute == null)
            {
                return;
            }

            Strategy = ScriptToExecute.CreateObject(TA.SoundManager.Instance, LazyMessagesManager.Instance) as ScriptedStrategy;
        }

        /// <summary>
        /// Takes strategy, inputs, parameter values and every run setting from the template; the
        /// strategy is a new object over the template's data (optimization runs clones side by side).
        /// </summary>
        public virtual void CopyRunParameters(MTSWorker template)
        {
            StrategyName = template.StrategyName;
            StrategyPseudonym = template.StrategyPseudonym;
            NotifyChat = template.NotifyChat;
            if (template.Item != null)
            {
                SetItem(template.Item, false, false);
            }

            // The new strategy object shares the template's inputs and points (its parameters stay
            // its own), and its default-input cache follows them (it read an empty list before);
            // bar times are copied.
            if (Strategy != null && template.Strategy != null)
            {
                Strategy.ApplyTemplate(template.Strategy);
                Strategy.LinkToTemplate(template.Strategy);
            }

            Inputs.Clear();
            foreach (var input in template.Inputs)
            {
                Inputs.Add(new AdsInput(input));
            }

            Parameters = new FuncParametersCollection();
            foreach (var parameter in template.Parameters)
            {
                Parameters.Add(new AdsFuncParameter(parameter));
            }

            // the new strategy runs with these values, not its script's defaults
            ResetParameters();

            securities4Trade.Clear();
            securities4Trade.AddRange(template.GetSecurities4Trade());
            TradingSecurity = template.TradingSecurity;
            IdSubAccount = template.IdSubAccount;
            Account = template.Account;

            LimitType = template.LimitType;
            MaxLong = template.MaxLong;
            MinShort = template.MinShort;
            StartCapital = template.StartCapital;
            HistoryType = template.HistoryType;
            CountedBars = template.CountedBars;
            HistoryStart = template.HistoryStart;
            HistoryEnd = template.HistoryEnd;
            StartTime = template.StartTime;
            LastTime = template.LastTime;
            CommissionType = template.CommissionType;
            Commission = template.Commission;
            RepoCommission = template.RepoCommission;
            OrderType = template.OrderType;
            SlippageType = template.SlippageType;
            OrderSlippage = template.OrderSlippage;
            ClosePositionLastBar = template.ClosePositionLastBar;
            ReactionMode = template.ReactionMode;
            ReportType = template.ReportType;
            SetFillMarketType(template.FillMarketType);
            stopRules = template.stopRules;
            timeManagementList = template.timeManagementList;
            InitPointsLastPrices(template.Points, template.LastPrices);
        }

        /// <summary>
        /// Both maps are copied: robots made from one template each fill their own from their
        /// own bar thread.
        /// </summary>
        protected virtual void InitPointsLastPrices(IDictionary<string, List<DataPoint>> points, IDictionary<int, double> lastPrices)
        {
            Points = points == null ? new Dictionary<string, List<DataPoint>>() : new Dictionary<string, List<DataPoint>>(points);
            LastPrices = lastPrices == null ? new Dictionary<int, double>() : new Dictionary<int, double>(lastPrices);
        }

        public void AddInput(AdsInput input)
        {
            // an input of the strategy's own name is set anew (a batch tester's Input1)
            Inputs.RemoveAll(i => i.Name == input.Name);
            Inputs.Add(input);
        }

        public void AddSecurity(AdsSecurity security)
        {
            securities4Trade.Add(security);
            if (TradingSecurity == null)
            {
                TradingSecurity = security;
            }
        }

        public List<AdsSecurity> GetSecurities4Trade()
        {
            return securities4Trade;
        }

        public List<AdsInput> GetInputs()
        {
            return Inputs;
        }

        public List<AdsFuncParameter> GetParameters()
        {
            return Parameters.ToList();
        }

        /// <summary>
        /// Values come in the order of Parameters; a robot saves them.
        /// </summary>
        public void SetParameters(List<double> parameters)
        {
            for (int i = 0; i < parameters.Count && i < Parameters.Count; i++)
            {
                Parameters[i].Value = parameters[i];
            }

            ResetParameters();
            if (!IsTest)
                MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorkerParameters(this);
        }

        /// <summary>
        /// Pushes the worker's parameter values into the strategy.
        /// </summary>
        public void ResetParameters()
        {
            if (Strategy == null)
            {
                return;
            }

            foreach (AdsFuncParameter parameter in Parameters)
            {
                Strategy.SetParameter(new AdsFuncParameter(parameter), true);
            }
        }

        /// <summary>
        /// Binds the strategy to this worker and hands it the run settings.
        /// </summary>
        public virtual void InitParameters()
        {
            Strategy.Worker = this;
            Strategy.WorkingMode = WorkingMode;
            Strategy.FixedLimitType = LimitType;
            signalProcessor.SetFillMarketType(FillMarketType);
        }

        public void AppendDataToInput(string inputName, DataPoint point)
        {
            if (!Points.TryGetValue(inputName, out List<DataPoint> points))
            {
                points = new List<DataPoint>();
                Points[inputName] = points;
            }

            points.Add(point);
            Strategy.AddOnePoint(inputName, point);
        }

        public List<AdsPropertyStr> GetGlobalVars()
        {
            return Strategy != null ? Strategy.GetGlobalVariables(MTSID) : new List<AdsPropertyStr>();
        }

        public void SetGlobalVars(List<AdsPropertyStr> globalVars)
        {
            if (Strategy != null && globalVars != null && globalVars.Count > 0)
            {
                Strategy.SetGlobalVariables(globalVars);
            }
        }

        public event Action<List<AdsPropertyStr>> SaveGlobalVarsEvent;

        protected void SaveGlobalVars()
        {
            SaveGlobalVarsEvent?.Invoke(GetGlobalVars());
        }

        public string GetSourceCode()
        {
            return Item?.Source ?? string.Empty;
        }

        public ReadOnlyCollection<IndicatorToDraw> IndicatorsToDraw => new List<IndicatorToDraw>().AsReadOnly();

        #endregion

        #region Run settings (IParametersOfMTS)

        public LimitsControl LimitType { get; set; }
        public double MinShort { get; set; }
        public double MaxLong { get; set; }
        public double StartCapital { get; set; }
        public bool ClosePositionLastBar { get; set; }
        public FillMarketType FillMarketType => fillMarketType;

        FillMarketType IParametersOfMTS.FillMarketType
        {
            get { return fillMarketType; }
            set { SetFillMarketType(value); }
        }

        public void SetFillMarketType(FillMarketType value)
        {
            fillMarketType = value;
            signalProcessor.SetFillMarketType(value);
        }

        public HistoryTypes HistoryType { get; set; }
        public int CountedBars { get; set; }
        public int BarsForLoadOnlyHistory => CountedBars;
        public DateTime HistoryStart { get; set; }
        public DateTime HistoryEnd { get; set; }
        public SlippageTypes CommissionType { get; set; }
        public double Commission { get; set; }
        public double RepoCommission { get; set; }
        public OrderType OrderType { get; set; }
        public double OrderSlippage { get; set; }
        public double OrderDeviation { get; set; }
        public double OrderStopPrice { get; set; }
        public MTSReaction ReactionMode { get; set; }
        public bool UseEnterMKT => Strategy != null && Strategy.UseEnterMKT;
        public bool UseCloseLMT => Strategy != null && Strategy.UseCloseLMT;
        public bool ClearQueueOnCancelFilled => Strategy != null && Strategy.ClearQueueOnCancelFilled;
        public bool OneSignalOnBar => Strategy == null || Strategy.OneSignalOnBar;
        public virtual bool NotifyChat { get; set; }
        public bool IsDisposed => disposed;

        public SlippageTypes SlippageType
        {
            get { return GetSlippageType(); }
            set { SetSlippageType(value); }
        }

        protected virtual void SetSlippageType(SlippageTypes value)
        {
            _SlippageType = value;
        }

        protected virtual SlippageTypes GetSlippageType()
        {
            return _SlippageType;
        }

        public string GetSlippageString()
        {
            return $"{OrderSlippage} {(SlippageType == SlippageTypes.Percents ? "%" : "руб.")}";
        }

        public void SetStartParameters(int longLimit, int shortLimit, double slippage, string pseudonym)
        {
            MaxLong = longLimit;
            MinShort = shortLimit;
            OrderSlippage = slippage;
            StrategyPseudonym = pseudonym;
            if (!IsTest)
                MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorkerLimitParameters(this);
        }

        public ReportType ReportType
        {
            get { return reportType; }
            set { reportType = value; }
        }

        /// <summary>
        /// Changes the pairing of trades and rebuilds the current report with it; a robot saves it.
        /// </summary>
        public void ChangeReportTypeAndRecalc(ReportType reportType)
        {
            this.reportType = reportType;
            reportProcessor.RebuildCurrentReport();
            if (!IsTest)
                MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorkerReportType(this);
        }

        public virtual IParametersOfMTS GetParametersOfMTS()
        {
            return new TemplateOfMTS(StrategyName, IsTest, this);
        }

        internal virtual void SetLiveBarTimeout(int liveBarTimeout)
        {
            if (Strategy != null)
            {
                Strategy.LiveBarTimeout = liveBarTimeout;
            }

            updateDataProcessor?.SetLiveBarTimeout(liveBarTimeout);
        }

        #endregion

        #region Stop rules and time management

        public void SetStopRules(StopRulesList stopRules)
        {
            this.stopRules = stopRules ?? new StopRulesList(new List<IStopRule>());
            if (!IsTest)
                MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorkerStopRules(this);
        }

        public string GetStopRulesSerialized()
        {
            return stopRules.Serialize();
        }

        public List<string[]> GetStopRulesStrings()
        {
            return stopRules.GetStopRules().Select(r => r.RuleNameDescription()).ToList();
        }

        public void SetTimeManagementList(TimeManagementRulesList timeManagementList, bool init = false)
        {
            this.timeManagementList = timeManagementList ?? new TimeManagementRulesList(new List<ITimeManagementRule>());
            if (!init && !IsTest)
                MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorkerTimePeriods(this);
        }

        public string GetTimeManagementListSerialized()
        {
            return timeManagementList.Serialize();
        }

        public List<string[]> GetTimeManagementListStrings()
        {
            return timeManagementList.GetTimeManagementRulesStrings();
        }

        /// <summary>
        /// The first stop rule that fires, or null. Rules see the server time and the last price.
        /// </summary>
        public StopRuleAction CheckStopRules()
        {
            if (stopRules.Count == 0 || TradingSecurity == null)
            {
                return null;
            }

            return stopRules.CheckStopRules(GetServerTime(), GetPrice(TradingSecurity.IdFI, PriceControlType.Last), this);
        }

        /// <summary>
        /// Stops the worker for the rule that fired, closing the position when the rule says so.
        /// </summary>
        public void StopByRule(StopRuleAction stopReason)
        {
            Log($"Робот остановлен правилом \"{stopReason.RuleName}\": {stopReason.ErrorMessage}", RobotMessageCategory.Error, RobotMessageInitiator.MTSManager);
            if (stopReason.ClosePosition && CurrentPosition != 0)
            {
                ProcessSignal(GetServerTime(), GetPrice(TradingSecurity.IdFI, PriceControlType.Last), AvailableActions.ClosePositionAndCancelOrders, 0, true);
            }
            else
            {
                Stop(true, false);
            }
        }

        /// <summary>
        /// Stops a worker that can't go on; with setError the state shows the error.
        /// </summary>
        public void StopByNonCorrect(bool logAndStop, string msg, bool setError = true)
        {
            if (!logAndStop)
            {
                return;
            }

            Log(msg, RobotMessageCategory.Error, RobotMessageInitiator.MTSManager);
            Stop(true, false);
            if (setError)
            {
                StateOfWork = WorkingStates.ExcludedFromWork;
            }
        }

        /// <summary>
        /// Moves the strategy's start past points it already counted; true when the window moved.
        /// </summary>
        public bool UpdateStrategyRayStartDate(AdsInput ip, long minPointsDate)
        {
            DateTime date = DataPoint.DateTimeFromSeconds(minPointsDate);
            if (FirstCountedTime < date)
            {
                FirstCountedTime = date;
                return true;
            }

            return false;
        }

        #endregion

        #region State

        public event Action<IWorkerReport> StateChanged;

        public WorkingStates StateOfWork
        {
            get { return _stateOfWork; }
            set
            {
                if (_stateOfWork == value)
                {
                    return;
                }

                _stateOfWork = value;
                StateChanged?.Invoke(this);
                // a robot comes back from a restart in the state it was left in
                if (!IsTest)
                    MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorkerStateOfWork(this);
            }
        }

        private WorkingModes workingMode = WorkingModes.Undefined;

        /// <summary>
        /// The mode a template worker is set to, which picks the kind of robot made from it; the
        /// robots themselves answer with their own mode.
        /// </summary>
        public virtual WorkingModes WorkingMode
        {
            get { return workingMode; }
            set { workingMode = value; }
        }

        public virtual bool IsTest => false;
        public virtual bool IsAdviser => false;
        public virtual bool IsReal => false;
        public bool IsArchive => StateOfWork == WorkingStates.Archive;
        public bool WasWorking => !HasNeverStarted;
        public bool HasNeverStarted => StartTime == DateTime.MinValue;
        public object UpdateLocker => updateLocker;

        protected virtual bool GetIsWorking()
        {
            return StateOfWork == WorkingStates.Working || StateOfWork == WorkingStates.RobotStarted;
        }

        public bool IsWorking => GetIsWorking();

        /// <summary>
        /// Counts an idle check; MTSUtils.IsActive compares the count with MaxPokeCount.
        /// </summary>
        public int PokeIt()
        {
            return Interlocked.Increment(ref pokeCount);
        }

        public virtual void StartWorkingThread()
        {
            // A new robot gets its signal and order savers here; a loaded one got them with its
            // saved signals.
            if (!saversReady)
            {
                SignalSaverType = signalProcessor.Init(signalProcessor._SignalID, signalProcessor.LastSignalID);
                saversReady = true;
            }

            // A restored robot whose orders rest on the server runs its strategy once the sign-in's
            // orders are in and the trades of a filled one are counted (on its saved position it
            // entered again); a later quote starts it.
            if (awaitsSignIn && (!AreOrdersLoaded() || (signalProcessor.GetOrderStatus() & WaitingOrderStatus.WaitingOperations) != 0))
            {
                startPending = 1;
                return;
            }

            awaitsSignIn = false;
            updateDataProcessor = new UpdateDataProcessor(this, this, MtsObjectsFactory.Instance.GetDataGetter(this));
            updateDataProcessor.UpdateInputEvent += UpdateDataProcessor_UpdateInputEvent;
            updateDataProcessor.UpdateLastPriceEvent += (point, input) => LastPrices[input.IdFI] = ((OhlcvDataPointEntity)point).Close;
            updateDataProcessor.NewBarEvent += UpdateDataProcessor_NewBarEvent;
            if (Strategy != null)
            {
                updateDataProcessor.SetLiveBarTimeout(Strategy.LiveBarTimeout);
            }

            if (StartTime == DateTime.MinValue)
            {
                StartTime = GetServerTime();
            }

            if (updateDataProcessor.ReadData())
            {
                StateOfWork = WorkingStates.RobotStarted;
                updateDataProcessor.SignalUpdateBar();
            }
        }

        /// <summary>
        /// Called by the data source when quotes change; the live workers recalc on new bars.
        /// </summary>
        public virtual bool QuotesUpdated(FinInfoEntity update)
        {
            if (Interlocked.Exchange(ref startPending, 0) == 1)
            {
                System.Threading.Tasks.Task.Run(() => StartWorkingThread());
            }

            updateDataProcessor?.SignalUpdateBar();
            return true;
        }

        /// <summary>
        /// The window's last bar is still forming: the bar before it is the last closed one, unless
        /// the bar is taken live.
        /// </summary>
        private void UpdateDataProcessor_UpdateInputEvent(AdsInput input, LinkedList<DataPoint> points, bool live)
        {
            Points[input.Name] = points.ToList();
            var closed = live || points.Count < 2 ? points.Last : points.Last.Previous;
            lastClosedPoints[input.Name] = closed.Value.DateTime;
            LastClosedPoint = lastClosedPoints.Values.Max();
        }

        private void UpdateDataProcessor_NewBarEvent(Dictionary<string, bool> newBars, DateTime before, DateTime after)
        {
            lock (updateLocker)
            {
                this.newBars = newBars;
                LastActivity = after;
                // the strategy runs only while the robot works or closes (as the adviser's script)
                if (StateOfWork != WorkingStates.RobotStarted && StateOfWork != WorkingStates.FinishOrdersForEndStoping)
                    return;
                Strategy.Execute(Points, newBars, GetLastClosePoints());
                SaveGlobalVars();
            }
        }

        private LastClosePoints GetLastClosePoints()
        {
            var points = new LastClosePoints();
            foreach (var input in Inputs)
            {
                points.CorrectInput(input.Name, GetLastClosedPoint(input.Name));
            }

            return points;
        }

        public virtual bool Stop(bool killOrders = true, bool leaveStop = false)
        {
            if (killOrders)
            {
                signalProcessor.KillActiveOrder(leaveStop);
            }

            startPending = 0;
            StateOfWork = WorkingStates.Stopped;
            return true;
        }

        public void CancelActiveOrders(bool leaveStop)
        {
            signalProcessor.KillActiveOrder(leaveStop);
        }

        #endregion

        #region Bars and signals

        public DateTime LastClosedPoint { get; set; }
        public DateTime LastActivity { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastTime { get; set; }

        public DateTime GetLastClosedPoint(string name)
        {
            return lastClosedPoints.TryGetValue(name, out DateTime time) ? time : LastClosedPoint;
        }

        public bool IsNewBarOnTradeInput
        {
            get
            {
                var input = InputTrading;
                if (newBars == null || input == null)
                {
                    return true;
                }

                return newBars.TryGetValue(input.Name, out bool newBar) && newBar;
            }
        }

        /// <summary>
        /// One bar of the test: fills the emulated orders against it; newBars marks the inputs
        /// whose bar closed.
        /// </summary>
        public void ProcessNextBar(DateTime prevBarTime, DateTime time, double high, double low, double bid, double ask, double last, double open, Dictionary<string, bool> newBars)
        {
            this.newBars = newBars;
            signalProcessor.ProcessNextBar(prevBarTime, time, high, low, bid, ask, last, open);
        }

        /// <summary>
        /// Runs the strategy on bar index of the appended test data. signals is false while the
        /// bars only warm the strategy up; a multi-input test passes the closed time of each input.
        /// Returns the time of the bar the strategy ran on.
        /// </summary>
        public DateTime ExecuteFromTest(DateTime nextBarTime, bool signals, bool calculate, int index, LastClosePoints lastClosePoints = null)
        {
            foreach (var input in Inputs)
            {
                lastClosedPoints[input.Name] = lastClosePoints != null ? lastClosePoints.GetLastClosedPoint(input.Name) : LastClosedPoint;
            }

            Strategy.SetNewBar(newBars ?? new Dictionary<string, bool>());
            return Strategy.DoExecution(index, signals, calculate, lastClosePoints ?? GetLastClosePoints());
        }

        /// <summary>
        /// Changes of orders on the trading server: the signal processor takes those of this robot.
        /// </summary>
        public void UpdateOrders(IEnumerable<OrderEntityEx> orders)
        {
            foreach (var order in orders)
                signalProcessor.UpdateOrder(order);
        }

        /// <summary>
        /// The client's operations: the trades of this robot's orders fill its signals.
        /// </summary>
        public void ProcessOperations(List<OperationEntityClient> operations)
        {
            signalProcessor.ProcessOperations(operations);
        }

        public virtual void ProcessSignal(DateTime time, double price, AvailableActions action, int quantity, bool stop = false)
        {
            StrategyLogger.WriteSignal(price, action, quantity);
        }

        public void ProcessWaitingOrder(DateTime time, double value, AvailableActions action, SignalPriceType priceType, double? addPrice = null)
        {
            InitializeTradingSecurityIfNeed();
            signalProcessor.ProcessWaitingOrder(time, value, action, priceType, addPrice);
        }

        protected void InitializeTradingSecurityIfNeed()
        {
            if (TradingSecurity == null && InputTrading != null)
            {
                AddSecurity(new AdsSecurity(InputTrading.IdFI));
            }
            else if (TradingSecurity != null && !TradingSecurity.WasInited)
            {
                TradingSecurity.WasInited = dataStorageAccess.FillSecurity(TradingSecurity);
            }
        }

        /// <summary>
        /// A fill moves the position: the saved robot keeps it (a restart restores what it holds).
        /// A closing robot that is flat after it stops.
        /// </summary>
        private void SignalProcessor_CurrentStateChanged(enumOperationState operationState, SignalPoint signal, DateTime time, double price, int size)
        {
            stateProcessor.UpdateStateAndSignal(operationState, signal, time, price, size);
            if (StateOfWork == WorkingStates.FinishOrdersForEndStoping && CurrentPosition == 0)
                Stop(false);
            CurrentStateChangedPostAction(signal);
            if (!IsTest)
                MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorker(this);
        }

        /// <summary>
        /// A robot's new signal (the signal processor saves it only while this listens): the saved
        /// robot keeps its signal counters and its open reports show the signal. A test run saves
        /// nothing and refreshes its report at its end.
        /// </summary>
        private void SignalProcessor_SignalAdded()
        {
            if (IsTest)
                return;
            MtsObjectsFactory.Instance.GetWorkerSaver().UpdateWorker(this);
            MTSManager.Instance.ReportsManager?.UpdateReports(this);
        }

        /// <summary>
        /// After a fill the cached report, when one is kept, takes the signal.
        /// </summary>
        public virtual void CurrentStateChangedPostAction(SignalPoint signal)
        {
            if (reportProcessor.NeedCurrentReport)
            {
                reportProcessor.ProcessSignal(signal);
            }
        }

        /// <summary>
        /// Clears signals, trades, position and report before a new run.
        /// </summary>
        public void ClearResultBeforeRun()
        {
            signalProcessor.ClearActiveOrders();
            signalProcessor.Reset();
            reportProcessor.Reset();
            stateProcessor.Init(0);
            newBars = null;
            _stateOfWork = WorkingStates.None;
        }

        public void Clear()
        {
            ClearResultBeforeRun();
            Points.Clear();
            LastPrices.Clear();
        }

        /// <summary>
        /// Restores position, money and signal counters of a saved worker; true when the saved
        /// position had to be written again as an initial signal.
        /// </summary>
        public bool InitFromDeserialize(double averagePrice, int currentPosition, double systemMoney, int signalID, int lastSignalID, int idSubAccount)
        {
            IdSubAccount = idSubAccount;
            SignalSaverType = signalProcessor.Init(signalID, lastSignalID);
            saversReady = true;
            signalProcessor.LoadSignals();
            signalProcessor.LoadTrades();
            // its orders still pending come back, so their later updates and trades find them
            foreach (var saved in signalProcessor.LoadActiveOrders() ?? new List<ActiveOrderParameters>())
            {
                if (signalProcessor.Signals.TryGetValue(saved.SignalId, out SignalPoint signal) && SignalProcessor.NonTerminalStatuses.Contains(signal.OperationState))
                {
                    ISignalOrderPair pair = GetSavedOrderPair(signal, saved);
                    if (pair != null)
                    {
                        signalProcessor.ResumeActiveOrder(pair);
                        awaitsSignIn = true;
                    }
                }
            }
            stateProcessor.Init(currentPosition);
            reportProcessor.SetStartCapital(StartCapital);
            // a tested robot's signals come from its report file after it (none is made up here)
            if (currentPosition != 0 && signalProcessor.Signals.Count == 0 && !IsTest)
            {
                // the initial signal's fill brings the saved position (it was counted twice)
                stateProcessor.Init(0);
                signalProcessor.InitializeWorker(averagePrice, currentPosition);
                return true;
            }

            return false;
        }

        public void LoadSignals(ITradeSignalSaver saver)
        {
            signalProcessor.LoadSignals(saver);
        }

        public void LoadTrades(ITradeSignalSaver saver)
        {
            signalProcessor.LoadTrades(saver);
        }

        /// <summary>
        /// Sets the position by hand (position counter): the change is written as a signal.
        /// </summary>
        public void SetCurrentPosition(decimal price, int newCurrentPosition)
        {
            int currentPosition = CurrentPosition;
            if (currentPosition == newCurrentPosition)
            {
                return;
            }

            signalProcessor.ChangePositionWorker((double)price, currentPosition, newCurrentPosition, GetServerTime());
            reportProcessor.RebuildCurrentReport();
        }

        public int LastSignalId => signalProcessor.LastSignalID;
        public int SignalID => signalProcessor._SignalID;
        public string LastSignal => signalProcessor.GetLastSignal();
        public string LastSignalTime => signalProcessor.GetLastSignalTime();

        public string LogActivaOrders()
        {
            return signalProcessor.LogActiveOrders();
        }

        public List<SignalPoint> GetSignals()
        {
            return signalProcessor.Signals.Values.ToList();
        }

        public int GetSignalsCount()
        {
            return signalProcessor.Signals.Count;
        }

        public DateTime GetSignals(IList<SignalPoint> signals, DateTime lastupdate, bool open = true)
        {
            DateTime last = lastupdate;
            foreach (var signal in signalProcessor.Signals.Values.ToList())
            {
                if (signal.DateTime > lastupdate)
                {
                    signals.Add(signal);
                    if (signal.DateTime > last)
                    {
                        last = signal.DateTime;
                    }
                }
            }

            return last;
        }

        public IList<SignalPoint> GetSignals(DateTime from, DateTime to)
        {
            return signalProcessor.Signals.Values.Where(s => s.DateTime >= from && s.DateTime <= to).ToList();
        }

        public List<SignalOrderPairInfo> GetActiveOrders(bool onlyWorkingStatuses)
        {
            return signalProcessor.GetActiveOrdersCopy(onlyWorkingStatuses);
        }

        public ISignalInfo GetSignalInfo(int id)
        {
            return signalProcessor.Signals.TryGetValue(id, out SignalPoint signal) ? signal : null;
        }

        public ISignalInfo GetLastSignalInfo()
        {
            return signalProcessor.Signals.Values.LastOrDefault();
        }

        public IList<ISignalInfo> GetSignalInfo(SignalType signalType, int quantityFromEnd = 0)
        {
            IEnumerable<SignalPoint> signals = signalProcessor.Signals.Values;
            if (signalType == SignalType.Open)
            {
                signals = signals.Where(s => SignalPoint.EnterActions.Contains(s.ActionType));
            }
            else if (signalType == SignalType.Close)
            {
                signals = signals.Where(s => SignalPoint.ExitActions.Contains(s.ActionType));
            }

            var list = signals.Cast<ISignalInfo>().ToList();
            return quantityFromEnd > 0 ? list.Skip(Math.Max(0, list.Count - quantityFromEnd)).ToList() : list;
        }

        #endregion

        #region Position and report

        public int CurrentPosition => stateProcessor.CurrentPosition;
        public double AveragePrice => reportProcessor.AveragePrice;
        public double ProfitLoss => reportProcessor.ProfitLoss;
        public double ProfitLossAfterCommission => reportProcessor.ProfitLossAfterCommission;
        public double SystemMoney => reportProcessor.SystemMoney;

        /// <summary>
        /// Unrealised P/L of the open position at the last price.
        /// </summary>
        public double VirtualProfitLoss
        {
            get
            {
                if (CurrentPosition == 0 || TradingSecurity == null)
                {
                    return 0;
                }

                return (GetPrice(TradingSecurity.IdFI, PriceControlType.Last) - AveragePrice) * CurrentPosition;
            }
        }

        public SortedList<int, List<PseudoTrade>> OpenTrades => signalProcessor.OpenTrades;
        public SortedList<int, List<PseudoTrade>> CloseTrades => signalProcessor.CloseTrades;
        public BuildReportResult CurrentReport => reportProcessor.CurrentReport;
        public BuildReportResult CurrentReportFullRebuilded => reportProcessor.CurrentReportFullRebuilded;

        public BuildReportResult GenerateReport(ReportType? reportType)
        {
            return reportProcessor.GenerateReport(reportType ?? ReportType);
        }

        public Dictionary<long, Signal4Report> GetTrades()
        {
            return reportProcessor.GetTrades();
        }

        public string ReportString(OptimizationResult result = null)
        {
            var report = CurrentReport;
            return $"{StrategyName} {GetSecurityCodeWithTimeframeName()}: P/L {report.ReportDraft.sumPL}, после комиссии {report.ReportDraft.sumPLAfterCommission}";
        }

        public Saving.SignalSaverType SignalSaverType { get; set; }

        public double GetAveragePrice(ScriptedStrategy strategy, DateTime time) => AveragePrice;
        public double GetCurrentPosition(ScriptedStrategy strategy, DateTime time) => CurrentPosition;
        public double GetCurrentPositionReal(ScriptedStrategy strategy, DateTime time) => CurrentPosition;
        public double GetMaxLongAllowed(ScriptedStrategy strategy, DateTime time) => signalProcessor.GetMaxLong();
        public double GetMaxShortAllowed(ScriptedStrategy strategy, DateTime time) => signalProcessor.GetMinShort();
        public double GetLotSize(ScriptedStrategy strategy, DateTime time) => TradingSecurity?.LotSize ?? 1;
        public double GetPriceStep(ScriptedStrategy strategy, DateTime time) => GetPriceStep();
        public double GetPriceStepCost(ScriptedStrategy strategy, DateTime time) => GetPriceStepCost();
        public double GetCurrentPL(ScriptedStrategy strategy, DateTime time) => VirtualProfitLoss;

        public double GetCurrentPLper(ScriptedStrategy strategy, DateTime time)
        {
            double invested = AveragePrice * Math.Abs(CurrentPosition);
            return invested == 0 ? 0 : VirtualProfitLoss / invested * 100;
        }

        public double GetRealizedPL(ScriptedStrategy strategy, DateTime time) => ProfitLoss;
        public double GetRealizedPLAfterCommission(ScriptedStrategy strategy, DateTime time) => ProfitLossAfterCommission;
        public int GetRealizedPLCount(ScriptedStrategy scriptedStrategy, DateTime currentTime) => CurrentReport.Trades.Count;

        /// <summary>
        /// P/L of one closed trade; index 0 is the latest.
        /// </summary>
        public double GetRealizedPL(ScriptedStrategy scriptedStrategy, DateTime currentTime, int index)
        {
            var trades = CurrentReport.Trades.Values.OrderBy(t => t.exitTime).ToList();
            return trades[trades.Count - 1 - index].ProfitLoss;
        }

        /// <summary>
        /// The same trade less the commission of both its legs.
        /// </summary>
        public double GetRealizedPLAfterCommission(ScriptedStrategy scriptedStrategy, DateTime currentTime, int index)
        {
            var trades = CurrentReport.Trades.Values.OrderBy(t => t.exitTime).ToList();
            var trade = trades[trades.Count - 1 - index];
            var commission = new CommissionCalculator(CommissionType, Commission, RepoCommission);
            return trade.ProfitLoss - commission.CalcCommission(trade.OperationSize, trade.EnterPrice) - commission.CalcCommission(trade.OperationSize, trade.ExitPrice);
        }

        public virtual double GetBalance()
        {
            return SystemMoney + VirtualProfitLoss;
        }

        public virtual double GetMoney()
        {
            return SystemMoney;
        }

        public double GetLongLimit() => MaxLong;
        public void SetLongLimit(double value) => MaxLong = value;
        public double GetShortLimit() => MinShort;
        public void SetShortLimit(double value) => MinShort = value;

        #endregion

        #region Instrument and market

        public AdsSecurity TradingSecurity { get; set; }
        public int IdSubAccount { get; set; }
        public string Account { get; set; }

        /// <summary>
        /// The sub-account with the worker's mode, as the position checker shows it.
        /// </summary>
        public string AccountWithMode => $"{Account} ({(IsReal ? "робот" : IsAdviser ? "советник" : "тест")})";

        public string SymbolObject => TradingSecurity?.SymbolObject;
        public int IdFi => TradingSecurity?.IdFI ?? InputTrading?.IdFI ?? 0;
        public int WorkingTimeframe => InputTrading?.Timeframe ?? 0;
        public int TotalDays => LastTime == DateTime.MaxValue || StartTime == DateTime.MinValue ? 0 : (int)(LastTime - StartTime).TotalDays;

        public string GetTimeFrameName()
        {
            return LiteDbWorkerSaver.GetTFName(WorkingTimeframe);
        }

        public string GetSecurityCodeWithTimeframeName()
        {
            return $"{TradingSecurity?.SecurityCode ?? InputTrading?.Name} {GetTimeFrameName()}";
        }

        public double GetPriceStep()
        {
            return TradingSecurity == null || TradingSecurity.PriceStep == 0 ? 0.01 : TradingSecurity.PriceStep;
        }

        public double GetPriceStepCost()
        {
            return TradingSecurity == null || TradingSecurity.PriceStepCost == 0 ? GetPriceStep() : TradingSecurity.PriceStepCost;
        }

        public virtual double GetPrice(int idFI, PriceControlType type = PriceControlType.Close)
        {
            var quote = GetQuote(idFI);
            if (quote == null)
            {
                return LastPrices.TryGetValue(idFI, out double last) ? last : double.NaN;
            }

            switch (type)
            {
                case PriceControlType.Ask:
                    return quote.Ask;
                case PriceControlType.Bid:
                    return quote.Bid;
                default:
                    return quote.Last;
            }
        }

        public virtual ExchangeQuoteClient GetQuote(int idFI)
        {
            return dataStorageAccess.GetQuote(idFI);
        }

        public virtual FinInfoExtEntity GetFinInfo(int idFI)
        {
            return dataStorageAccess.GetFinInfo(idFI);
        }

        public virtual DateTime GetServerTime()
        {
            return IsTest ? LastClosedPoint : dataStorageAccess.GetServerTime();
        }

        public bool GetServersStatus(int i)
        {
            var statuses = dataStorageAccess.GetConnectionStatuses().Values.ToList();
            return i >= 0 && i < statuses.Count && (statuses[i] == ConnectionStatus.Online || statuses[i] == ConnectionStatus.Identified);
        }

        public string GetServersStatus()
        {
            return string.Join("; ", dataStorageAccess.GetConnectionStatuses().Select(s => $"{s.Key}: {s.Value}"));
        }

        #endregion

        #region Orders (ISignalProcessorCounter): emulated here, real in MTSWorkerReal

        public virtual ISignalOrderPair GetSignalOrderPair(SignalPoint signalPoint, OrderDirection orderDirection, OrderType ordType, LifeTime lifeTime)
        {
            return new SignalOrderPairTesting(signalPoint, orderDirection, ordType);
        }

        /// <summary>
        /// The pair of a saved order that was sent to the server; null where orders live only here.
        /// </summary>
        protected virtual ISignalOrderPair GetSavedOrderPair(SignalPoint signal, ActiveOrderParameters saved)
        {
            return null;
        }

        public virtual KillActiveOrdersObject DoKillActiveOrders(ISignalOrderPair signalOrderPair = null, List<ISignalOrderPair> ordersZeroNumEDocument = null)
        {
            return new KillActiveOrdersObject(true, null);
        }

        public virtual CloseBuySellDate GetCloseBuySellDateTime()
        {
            int idFI = TradingSecurity?.IdFI ?? IdFi;
            double last = GetPrice(idFI, PriceControlType.Last);
            return new CloseBuySellDate(last, GetPrice(idFI, PriceControlType.Ask), GetPrice(idFI, PriceControlType.Bid), GetServerTime());
        }

        public virtual void SendRealOrder(ISignalOrderPair order)
        {
        }

        public virtual List<OperationEntityClient> GetOperationsManually(ISignalOrderPair activeOrder)
        {
            return null;
        }

        public virtual OrderZeroNumEDocument GetOrderZeroNumEDocumentManually(string clientNumEDocument, long numEDocument)
        {
            return null;
        }

        public virtual void FillStopParams(ISignalOrderPair stop, ActiveOrderParameters stopParams)
        {
        }

        public virtual bool AreServersConnected()
        {
            return true;
        }

        public virtual bool IsKeyLoaded()
        {
            return true;
        }

        /// <summary>
        /// The server's orders are in (a restored robot's resting orders are known).
        /// </summary>
        protected virtual bool AreOrdersLoaded()
        {
            return true;
        }

        #endregion

        #region Logging

        public virtual void Log(string text, RobotMessageCategory category, RobotMessageInitiator initiator)
        {
            if (!IsTest)
            {
                Logger.LogToMessages(text, category, initiator, MTSID);
            }
        }

        public void LogRobotFile(string msg, string fileName = "robotInfo")
        {
            Logger.LogRobotFile(msg, StrategyName, fileName);
        }

        public virtual void LogCurrentPosition()
        {
            Log($"Инструмент {GetSecurityCodeWithTimeframeName()}. Позиция: {CurrentPosition}шт ({AveragePrice}р.)", RobotMessageCategory.Info, RobotMessageInitiator.ServerComponent);
        }

        public virtual void NotifyInChat(string message)
        {
        }

        #endregion

        #region IMTSDriver

        public CancellationToken Token => tokenSource.Token;
        public CancellationTokenSource TokenSource => tokenSource;
        public CancellationTokenSource CancellationForTestPub => tokenSource;
        public bool RequestsOn { get; set; }

        public void CheckIfCancel()
        {
            tokenSource.Token.ThrowIfCancellationRequested();
        }

        public void Cancel()
        {
            tokenSource.Cancel();
        }

        public void CancelOptimization()
        {
            Cancel();
        }

        public void CancelTesting()
        {
            Cancel();
        }

        /// <summary>
        /// A new history load starts with a fresh token and waits for SetReadyForTest again.
        /// </summary>
        public void PrepareForHistory()
        {
            if (tokenSource.IsCancellationRequested)
            {
                tokenSource = new CancellationTokenSource();
            }

            readyForTest.Reset();
            RequestsOn = true;
        }

        public void SetReadyForTest()
        {
            RequestsOn = false;
            readyForTest.Set();
        }

        public bool WaitReadyForTest(int timeOut = 0)
        {
            return timeOut > 0 ? readyForTest.Wait(timeOut, Token) : readyForTest.IsSet;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (disposing)
            {
                updateDataProcessor?.Dispose();
                signalProcessor.CurrentStateChanged -= SignalProcessor_CurrentStateChanged;
                signalProcessor.SignalAdded -= SignalProcessor_SignalAdded;
                signalProcessor.Dispose();
                readyForTest.Dispose();
                tokenSource.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// The robot's name on its equity chart: pseudonym (or strategy name) and instrument.
        /// </summary>
        public string GetCaption()
        {
            string name = string.IsNullOrEmpty(StrategyPseudonym) ? StrategyName : StrategyPseudonym;
            return $"{name} ({GetSecurityCodeWithTimeframeName()})";
        }

        public override string ToString()
        {
            return $"{StrategyName} [{MTSID}]";
        }
    }
}
