/*
 * Runs a strategy in test mode instead of live trading. It starts no working thread and takes
 * prices from the LastPrices dictionary filled by InitPointsLastPrices. Quotes and instrument info
 * are built from that single stored price. Incoming signals may be skipped when they cannot change
 * the position; the rest are rounded to the price step and passed to the signal processor. The
 * worker is also its own progress reporter, forwarding the progress members to a ProgressClass
 * that it owns and disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA;
using TA.Script;
using FinInfoExt = SELRABEX.Common.DataStructures.FinInfoExtEntity;
using PriceControlType = SELRABEX.Common.DataStructures.PriceControlType;
using ExchangeQuote = SELRABEX.Common.DataStructures.ExchangeQuoteClient;

namespace MTS
{
    public class MTSWorkerTesting : MTSWorker, IProgress
    {
        /// <summary>
        /// Candle-file source for the run. CopyRunParameters carries it over from another testing
        /// worker.
        /// </summary>
        public MTS.WorkerHelper.CandlesFromFile CandlesFromFile { get; private set; }
        public void SetCandleFiles(MTS.WorkerHelper.CandlesFromFile candlesFromFile)
        {
            CandlesFromFile = candlesFromFile;
        }

        public ProgressClass ProgressObject;
        /// <summary>
        /// Caches the base GetFinInfo result for each instrument ID, so lot and price step are
        /// fetched from the base only once per instrument.
        /// </summary>
        private Dictionary<int, FinInfoExt> origin = new Dictionary<int, FinInfoExt>();

        /// <summary>
        /// Sets zero slippage. The strategy is switched to test calculation only if one is already
        /// present.
        /// </summary>
        public MTSWorkerTesting()
        {
            OrderSlippage = 0;
            ProgressObject = new ProgressClass(this);
            ProgressObject.State = ProgressState.None;
            if(Strategy!= null)
                Strategy.SwitchToTestCalculation();
        }

        public MTSWorkerTesting(Guid id, MTSItem mts)
            : base(id, mts)
        {
            ProgressObject = new ProgressClass(this);
            ProgressObject.State = ProgressState.None;
            if (Strategy != null)
                Strategy.SwitchToTestCalculation();

            StateOfWork = WorkingStates.Idle;
        }
        /// <summary>
        /// The switch to test calculation comes after CopyRunParameters, so it also covers a
        /// strategy that the copy brings in.
        /// </summary>
        public MTSWorkerTesting(MTSWorker mts)
        {
            StateOfWork = WorkingStates.Idle;
            ProgressObject = new ProgressClass(this);
            ProgressObject.State = ProgressState.None;
            CopyRunParameters(mts);
            if (Strategy != null)
                Strategy.SwitchToTestCalculation();
        }

        /// <summary>
        /// Besides the base parameters, copies the candle-file source, but only when the template
        /// is itself a testing worker.
        /// </summary>
        public override void CopyRunParameters(MTSWorker template)
        {
            base.CopyRunParameters(template);
            var testingTemplate = template as MTSWorkerTesting;
            if(testingTemplate != null)
            {
                CandlesFromFile = testingTemplate.CandlesFromFile;
            }
        }

        /// <summary>
        /// Starts no thread in test mode.
        /// </summary>
        public override void StartWorkingThread()
        {
            return;
        }

        /// <summary>
        /// Copies the given dictionaries into new ones, so Clear calls in ClearAll leave the
        /// caller's dictionaries intact. The point lists inside are shared, not copied. Null inputs
        /// give empty dictionaries.
        /// </summary>
        protected override void InitPointsLastPrices(IDictionary<string, List<DataPoint>> points, IDictionary<int, double> lastPrices)
        {
            if (points == null)
                Points = new Dictionary<string, List<DataPoint>>();
            else
                Points = new Dictionary<string, List<DataPoint>>(points);
            if (lastPrices == null)
                LastPrices = new Dictionary<int, double>();
            else
                LastPrices = new Dictionary<int, double>(lastPrices);
        }
        public override void ProcessSignal(DateTime time, double price, AvailableActions action, int quantity, bool stop = false)
        {
            // With FastReturnInTest on, signals that cannot change the position are dropped. These
            // are: entering long at the long limit, entering short at the short limit, and exiting
            // while flat. The limits are queried at DateTime.Now, not at the signal time.
            if (Strategy.FastReturnInTest)
            {
                if (CurrentPosition == GetMaxLongAllowed(Strategy, DateTime.Now) && SignalPoint.EnterLongActions.Contains(action))
                    return;
                if (CurrentPosition == -1 * GetMaxShortAllowed(Strategy, DateTime.Now) && SignalPoint.EnterShortActions.Contains(action))
                    return;
                if (CurrentPosition == 0 && SignalPoint.ExitActions.Contains(action))
                    return;
            }

            InitializeTradingSecurityIfNeed();

            // A stop signal marks the test as stopped, and the signal itself is still processed
            // afterwards.
            if (stop)
                StateOfWork = WorkingStates.TestingStopped;
            // Rounds the price to the instrument's price step before the signal processor sees it.
            price = ADUtils.Round(price, GetPriceStep());
            signalProcessor.ProcessSignal(time, price, action, quantity, stop);
        }

        protected override bool GetIsWorking()
        {
            return base.GetIsWorking();
        }

        /// <summary>
        /// Returns true in every case; leaveStop is not used.
        /// </summary>
        public override bool Stop(bool killOrders = true, bool leaveStop = false)
        {
            if (killOrders)
                signalProcessor.KillActiveOrder();
            StateOfWork = WorkingStates.Stopped;
            return true;
        }
        public override WorkingModes WorkingMode
        {
            get { return WorkingModes.Test; }
        }

        public override bool IsTest
        {
            get
            {
                return true;
            }
        }

        protected override void SetSlippageType(SlippageTypes value)
        {
            _SlippageType = value;
        }

        protected override SlippageTypes GetSlippageType()
        {
            return _SlippageType;
        }

        public override IParametersOfMTS GetParametersOfMTS()
        {
            return new TemplateOfMTS(Strategy.StrategyName, true, this);
        }
        /// <summary>
        /// The price comes only from LastPrices; the control type argument is not used.
        /// </summary>
        public override double GetPrice(int idFI, PriceControlType type = PriceControlType.AnyPrice)
        {
            var res = double.NaN;
            LastPrices.TryGetValue(idFI, out res);

            return res;
        }

        /// <summary>
        /// Every quote field holds the same stored price, so bid and ask have no spread and high
        /// equals low.
        /// </summary>
        public override ExchangeQuote GetQuote(int idFI)
        {
            var price = GetPrice(idFI);
            return new ExchangeQuote { Bid = price, Ask = price, PrevLast = price, Last = price, IdFI = idFI, Low = price, High = price, Open = price };
        }

        public override FinInfoExt GetFinInfo(int idFI)
        {
            var price = GetPrice(idFI);
            FinInfoExt origFinInfo;
            if (!origin.ContainsKey(idFI))
            {
                var fi = base.GetFinInfo(idFI);
                origin.Add(idFI, fi);
            }
            origFinInfo = origin[idFI];
            // Price limits are set at ±5% of the stored price, so 200 gives 190 and 210. Lot and
            // price step come from the cached original info.
            return new FinInfoExt() { DownPrice = price * 0.95, IdFI = idFI, PrevLast = price, PrevQuote = price, UpPrice = price * 1.05
                , Lot = origFinInfo.Lot , PriceStep = origFinInfo.PriceStep};
        }
        public override double GetBalance()
        {
            // Example: SystemMoney 1000, position 10 at average 50, virtual P/L 20 and Commission
            // 0.1 give 1000 + 520*0.999 = 1519.48.
            return SystemMoney + (CurrentPosition * AveragePrice + VirtualProfitLoss) * (1 - Commission / 100.0);
        }

        public override double GetMoney()
        {
            return ProfitLossAfterCommission;
        }

        /// <summary>
        /// Base parameters initialize only when a strategy is set. The state and signal processors
        /// are reset in every case, and the report processor receives StartCapital.
        /// </summary>
        public override void InitParameters()
        {
            if (Strategy != null)
                base.InitParameters();
            stateProcessor.Init();
            reportProcessor.SetStartCapital(StartCapital);
            signalProcessor.Init();
        }

        internal override void SetLiveBarTimeout(int liveBarTimeout)
        {
        }

        /// <summary>
        /// Returns the current value of each named parameter, in the order of the input array.
        /// </summary>
        public List<double> GetParameters(OptimizatonParameters[] selected)
        {
            var res = new List<double>();
            foreach (OptimizatonParameters op in selected)
                res.Add(Parameters[op.Name].Value);
            return res;
        }

        public List<double> GetParameters(List<OptimizatonParameters> all)
        {
            var res = new List<double>();
            foreach (OptimizatonParameters op in all)
                res.Add(Parameters[op.Name].Value);
            return res;
        }

        #region IProgress
        public string ProgressText
        {
            get { return ProgressObject.ProgressText; }
        }

        public ProgressState ProgressStateValue
        {
            get { return ProgressObject.State; }
            set { SetProgressStateValue(value); }
        }
        private void SetProgressStateValue(ProgressState value)
        {
            // Setting the current state again is ignored, except for Stop, which is always
            // applied. Setting None or End also zeroes the minimum, maximum and value.
            if (ProgressObject.State != value || value == ProgressState.Stop)
            {
                var prew = ProgressObject.State;
                ProgressObject.State = value;
                if (value == ProgressState.None || value == ProgressState.End)
                    ProgressObject.ResetMinMaxValues(0, 0, 0);
            }
        }

        /// <summary>
        /// Disposes the owned progress object before the base disposal. The null check lets a
        /// second Dispose call skip it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ProgressObject != null)
            {
                ProgressObject.Dispose();
                ProgressObject = null;
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Implement ProgressClass
        public int MaxValue
        {
            get { return ProgressObject.MaxValue; }
            set { ProgressObject.MaxValue = value; }
        }

        public int MinValue
        {
            get { return ProgressObject.MinValue; }
            set { ProgressObject.MinValue = value; }
        }

        /// <summary>
        /// Routed through ProgressStateValue so the same-state filter and the reset on None or End
        /// apply here too.
        /// </summary>
        public ProgressState State
        {
            get { return ProgressStateValue; }
            set { ProgressStateValue = value; }
        }

        public int Value
        {
            get { return ProgressObject.Value; }
            set { ProgressObject.Value = value; }
        }

        public void ResetMinMaxValues(int min, int max, int value, int step = -1)
        {
            ProgressObject.ResetMinMaxValues(min, max, value, step);
        }
        #endregion

        /// <summary>
        /// Prepares for a new run. It sets the state to Idle through the backing field, clears
        /// prices and points, cancels the strategy's active orders and clears computed indicator
        /// values. Strategy must not be null.
        /// </summary>
        internal void ClearAll()
        {
            _stateOfWork = WorkingStates.Idle;
            LastPrices.Clear();
            Points.Clear();
            Strategy.CancelActiveOrders(false);
            Strategy.ClearCalledIndicators();
            for (int i = 0; i < Strategy.Indicators.Count; i++)
            {
                Strategy.Indicators[i].ClearCalculatedPoints();
            }
        }
    }
}
