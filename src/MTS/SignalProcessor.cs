/*
 * Turns a trading strategy's requests into signals and orders and follows them until they fill, in
 * exchange-connected and emulated runs alike. ProcessSignal and ProcessWaitingOrder queue requests
 * in the chosen IActiveOrderProcessor. Its DoCheckOrders turns one postponed request at a time
 * into active pairs through AddActiveOrder, once no sent order is still pending. Fills arrive
 * through UpdateOrder and queued operations in real runs, or through ProcessActiveOrders and
 * ProcessNextBar in emulation, and all of them end in UpdateSignal, which records trades and
 * raises the change events. Init chooses the savers that persist signals, trades and active
 * orders.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Extensions;
using MTS.Saving;
using MTS.WorkerHelper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using TA;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// Holds the worker's signal history, keyed by SignalID, and the trades recorded against each
    /// signal. Queueing and exchange traffic go to a nested active-order processor chosen in the
    /// constructor.
    /// </summary>
    public class SignalProcessor : IDisposable
    {
        /// <summary>
        /// Order states in which a sent order still blocks the next one. The real processor's
        /// DoCheckOrders waits while any sent pair is in one of these, and its NeedKillActiveOrders
        /// asks for a kill when any pair is.
        /// </summary>
        public static ReadOnlyCollection<enumOperationState> workingStatuses = new List<enumOperationState> { enumOperationState.Sent, enumOperationState.PartlyExecuted
           ,enumOperationState.Active,enumOperationState.Accepted}.AsReadOnly();

        /// <summary>
        /// The working states plus WaitExecution, the state a placed stop rests in. Used to pick
        /// the pairs that are still alive for status reports, server polling and the filtered copy
        /// of active orders.
        /// </summary>
        public static ReadOnlyCollection<enumOperationState> NonTerminalStatuses = new List<enumOperationState> { 
                enumOperationState.Sent, 
                enumOperationState.PartlyExecuted 
               , enumOperationState.WaitExecution 
               , enumOperationState.Active
               , enumOperationState.Accepted
              }.AsReadOnly();

        /// <summary>
        /// States that carry executed quantity; UpdateSignal records trades for the same two
        /// states.
        /// </summary>
        public static List<enumOperationState> FilledStates = new List<enumOperationState> { enumOperationState.Fulfilled, enumOperationState.PartlyExecuted };

        private IParametersOfMTS workerParameters;
        private IWorkerReport workerReport;
        public IStrategyLogger StrategyLogger { get; private set; }
        private TA.Script.IWorker worker;

        /// <summary>
        /// Counter behind GetMaxOperationID. LoadTrades sets it to the highest stored operation id,
        /// so new ids continue after it.
        /// </summary>
        private long maxOperationID = 0;

        /// <summary>
        /// RealActiveOrderProcessor when the report is real, otherwise
        /// EmulatorActiveOrderProcessor; it owns the active and postponed queues and their lock.
        /// </summary>
        private readonly IActiveOrderProcessor activeOrderProcessor;
        /// <summary>
        /// Gives ProcessNextBar its bid/ask, limit and stop checks and fill times, and decides the
        /// market fill mode for ProcessActiveOrders; the adviser or tester variant is picked in the
        /// constructor.
        /// </summary>
        private readonly INextStepProcessor nextStepProcessor;
        /// <summary>
        /// Outer worker hooks this class calls to build order pairs, send and kill orders, poll the
        /// server and read quotes.
        /// </summary>
        private ISignalProcessorCounter workerForSignalProcessor;

        /// <summary>
        /// Raised by AddSignal for each new live signal; having a subscriber is also what lets
        /// AddSignal pass the signal to tradeSignalSaver.
        /// </summary>
        public event Action SignalAdded;
        /// <summary>
        /// Raised with the last signal produced by AddActivePosition and with every signal that
        /// UpdateSignal changes.
        /// </summary>
        public event Action<SignalPoint> OnSignal;

        /// <summary>
        /// Raised by UpdateSignal with the new state, the signal, and the time, price and size of
        /// the change.
        /// </summary>
        public event Action<enumOperationState, SignalPoint, DateTime, double, int> CurrentStateChanged;

        /// <summary>
        /// All signals keyed by SignalID; AddSignal keeps the first point stored for an id.
        /// </summary>
        public SortedDictionary<int, SignalPoint> Signals { get; set; }
        /// <summary>
        /// Trades filled for enter actions, grouped by signal key.
        /// </summary>
        public SortedList<int, List<PseudoTrade>> OpenTrades { get; set; }
        /// <summary>
        /// Trades filled for every other action, grouped by the id of the signal that produced
        /// them.
        /// </summary>
        public SortedList<int, List<PseudoTrade>> CloseTrades { get; set; }

        /// <summary>
        /// Last SignalID reported by an ActionPositionBase in AddActivePosition, or -1 until one
        /// is; Init can preset it.
        /// </summary>
        public int LastSignalID
        {
            get
            {
                return lastSignalID;
            }
        }

        /// <summary>
        /// Takes updateSignalLock and then waits at most 100 ms for the queue lock. If the queue is
        /// busy, it gives up and returns null rather than block, so every caller must handle null
        /// even when signals exist.
        /// </summary>
        public SignalPoint LastRealSignal
        {
            get
            {
                lock (updateSignalLock)
                {
                    if (!Monitor.TryEnter(activeOrderProcessor.ActiveOrdersDequeueLocker, 100))
                    {
                        return null;
                    }
                    try
                    {
                        // SignalProcessorLast picks the signal from Signals while both locks are
                        // held.
                        return signalProcessorLast.LastOrDefault(Signals);
                    }
                    finally
                    {
                        Monitor.Exit(activeOrderProcessor.ActiveOrdersDequeueLocker);
                    }
                }
            }
        }

        /// <summary>
        /// Formats the last real signal's time as day/month/year and 24-hour time, or returns an
        /// empty string when LastRealSignal is null, including when its lock wait timed out.
        /// </summary>
        public string GetLastSignalTime()
        {
            var lastSignal = LastRealSignal;
            if (lastSignal != null)
            {
                return lastSignal.DateTime.ToString("dd/MM/yy HH:mm:ss");
            }
            return "";
        }

        /// <summary>
        /// Action name of the last real signal, empty under the same conditions as
        /// GetLastSignalTime.
        /// </summary>
        public string GetLastSignal()
        {
            var lastSignal = LastRealSignal;
            if (lastSignal != null)
            {
                return lastSignal.ActionTypeName;
            }
            return "";
        }

        /// <summary>
        /// The next id GetFreeSignalID will hand out, read without taking idlocker.
        /// </summary>
        public int _SignalID
        {
            get
            {
                return _signalID;
            }
        }

        /// <summary>
        /// Hands out ids with a post-increment under idlocker. Starting from 1, calls return 1, 2,
        /// 3 and so on, and concurrent callers never get the same id.
        /// </summary>
        public int GetFreeSignalID()
        {
            int id;
            lock (idlocker)
            {
                id = _signalID++;
            }
            return id;
        }

        /// <summary>
        /// Atomically increments and returns the new value: after LoadTrades sets the counter to
        /// 57, the next call returns 58.
        /// </summary>
        public long GetMaxOperationID()
        {
            return Interlocked.Increment(ref maxOperationID);
        }

        /// <summary>
        /// A working pair whose order has an exchange document number uses that number. Any other
        /// pair, including a working pair with number 0, takes a fresh value from the counter.
        /// </summary>
        private long GetOperationID(ISignalOrderPair order)
        {
            var working = order as SignalOrderPairWorking;
            if (working != null)
            {
                if (working.Order.NumEDocument != 0)
                {
                    return working.Order.NumEDocument;
                }
                return GetMaxOperationID();
            }
            return GetMaxOperationID();
        }

        /// <summary>
        /// DateTime.Now ticks at the last accepted signal, signal update or kill; a new value marks
        /// a change in the signal or order set.
        /// </summary>
        public long OrderChanged { get; private set; }

        /// <summary>
        /// Bar time of the last request ProcessSignal queued; with OneSignalOnBar, a new request
        /// must be later than this.
        /// </summary>
        protected DateTime LastProcessed = DateTime.MinValue;

        /// <summary>
        /// Order-type groups that UpdateOrder and ReportSent use to choose messages and state
        /// changes: plain market and limit orders, stop and trailing kinds, and stop-market with
        /// take-profit kinds.
        /// </summary>
        private ReadOnlyCollection<OrderType> MktLmt = new List<OrderType> { OrderType.Limit, OrderType.Market }.AsReadOnly();
        private ReadOnlyCollection<OrderType> StpStlTrsTsl = new List<OrderType> { OrderType.Stop, OrderType.StopLimit, OrderType.Trailing, OrderType.TrailingStopLimit }.AsReadOnly();
        private ReadOnlyCollection<OrderType> BrsBsl = new List<OrderType> { OrderType.BuyMarketStopLoss, OrderType.BuyProtect }.AsReadOnly();

        private int lastSignalID = -1;
        /// <summary>
        /// Picks the last real signal out of Signals for LastRealSignal.
        /// </summary>
        private SignalProcessorLast signalProcessorLast = new SignalProcessorLast();
        private object idlocker = new object();
        private int _signalID = 1;
        /// <summary>
        /// Fake savers until Init replaces them for adviser and real runs.
        /// </summary>
        private ITradeSignalSaver tradeSignalSaver = new FakeTradeSignalSaver();
        private IActiveOrderSaver activeOrderSaver = new FakeActiveOrderSaver();
        /// <summary>
        /// Serializes UpdateSignal and UpdateSignalPoint, and is the outer lock of LastRealSignal.
        /// </summary>
        private readonly object updateSignalLock = new object();
        /// <summary>
        /// Serializes SaveActiveOrders runs, which can overlap when several are started
        /// asynchronously.
        /// </summary>
        private object saveActiveOrdersLocker = new object();

        /// <summary>
        /// Signals, OpenTrades and CloseTrades are created and then replaced again by Reset. Reset
        /// can run before workerReport is stored because it touches only the collections. The
        /// real-or-emulator and adviser-or-tester choices are readonly and fixed for the object's
        /// life.
        /// </summary>
        public SignalProcessor(IParametersOfMTS workerParameters, IWorkerReport workerReport, TA.Script.IWorker worker, ISignalProcessorCounter workerForSignalProcessor, IStrategyLogger strategyLogger)
        {
            Signals = new SortedDictionary<int, SignalPoint>();
            OpenTrades = new SortedList<int, List<PseudoTrade>>();
            CloseTrades = new SortedList<int, List<PseudoTrade>>();
            this.StrategyLogger = strategyLogger;
            Reset();
            this.workerParameters = workerParameters;
            this.workerReport = workerReport;
            this.worker = worker;
            this.workerForSignalProcessor = workerForSignalProcessor;
            if (workerReport.IsReal)
            {
                activeOrderProcessor = new RealActiveOrderProcessor(this);
            }
            else
            {
                activeOrderProcessor = new EmulatorActiveOrderProcessor(this);
            }
            if (workerReport.IsAdviser)
            {
                nextStepProcessor = new NextStepProcessorForAdviser();
                return;
            }
            nextStepProcessor = new NextStepProcessorForTester();
        }

        /// <summary>
        /// Text dump of the active and postponed queues from the processor; the emulator returns
        /// empty text outside adviser runs.
        /// </summary>
        public string LogActiveOrders()
        {
            return activeOrderProcessor.LogActiveOrders();
        }

        /// <summary>
        /// Marks the point accepted, stamps OrderChanged and stores the point through AddSignal.
        /// </summary>
        protected void AddSignalAccepted(SignalPoint signalPoint, bool real)
        {
            signalPoint.Accepted();
            OrderChanged = DateTime.Now.Ticks;
            AddSignal(signalPoint, real);
        }

        /// <summary>
        /// Stores a point marked ignored, as done when a close or reverse request does not fit the
        /// current position; OrderChanged is left alone.
        /// </summary>
        protected void AddSignalIgnored(SignalPoint signalPoint, bool real)
        {
            signalPoint.Ignored();
            AddSignal(signalPoint, real);
        }

        /// <summary>
        /// With deserialize set, as LoadSignals does, neither SignalAdded nor the saver is called,
        /// so loaded points are not saved again. Live points reach the saver only when a
        /// SignalAdded handler exists. A point whose MTS has another MTSID is re-pointed at this
        /// worker's report, and an id already in Signals leaves the stored point in place.
        /// </summary>
        private void AddSignal(SignalPoint signalPoint, bool real, bool deserialize = false)
        {
            if (SignalAdded != null && !deserialize)
            {
                SignalAdded();
                tradeSignalSaver.AddSignalPoint(signalPoint);
            }
            if (signalPoint.MTS.MTSID != workerReport.MTSID)
            {
                signalPoint.MTS = workerReport;
            }
            if (!Signals.ContainsKey(signalPoint.SignalID))
            {
                Signals.Add(signalPoint.SignalID, signalPoint);
            }
        }

        /// <summary>
        /// Open trades are flagged IsInitial before they are grouped.
        /// </summary>
        private void AddOpenTrade(int signalId, PseudoTrade pseudoTrade)
        {
            pseudoTrade.IsInitial = true;
            AddPseudoTrade(OpenTrades, signalId, pseudoTrade);
        }

        /// <summary>
        /// Close trades are flagged as not initial.
        /// </summary>
        private void AddCloseTrade(int signalId, PseudoTrade pseudoTrade)
        {
            pseudoTrade.IsInitial = false;
            AddPseudoTrade(CloseTrades, signalId, pseudoTrade);
        }

        /// <summary>
        /// Creates the list for a signal key on first use, then appends, so several partial fills
        /// of one signal end up in one list in fill order.
        /// </summary>
        private void AddPseudoTrade(SortedList<int, List<PseudoTrade>> trades, int signalId, PseudoTrade pseudoTrade)
        {
            if (!trades.ContainsKey(signalId))
            {
                trades.Add(signalId, new List<PseudoTrade>());
            }
            trades[signalId].Add(pseudoTrade);
        }

        /// <summary>
        /// The last price moved up by the slippage once, as CorrectPrice moves a buy: last price
        /// 100 with 1 percent, or with 1 in points, gives 101, then rounded to the price step.
        /// </summary>
        public int GetMaxLong()
        {
            int maxLong = 0;
            double price = worker.GetPrice(workerReport.TradingSecurity.IdFI, PriceControlType.Last);
            price = workerParameters.SlippageType == SlippageTypes.Percent ? price * (1d + workerParameters.OrderSlippage / 100d) : price + workerParameters.OrderSlippage;
            price = ADUtils.Round(price, workerReport.TradingSecurity.PriceStep);
            maxLong = GetMaxLong(price, workerReport.TradingSecurity);
            return maxLong;
        }

        /// <summary>
        /// Mirror of GetMaxLong for sells. Last price 100 with 1 percent slippage gives 99, or 100
        /// minus the points; the result is rounded to the price step before sizing.
        /// </summary>
        public int GetMinShort()
        {
            int minShort = 0;
            double price = worker.GetPrice(workerReport.TradingSecurity.IdFI, PriceControlType.Last);
            price = workerParameters.SlippageType == SlippageTypes.Percent ? price * (1d - workerParameters.OrderSlippage / 100d) : price - workerParameters.OrderSlippage;
            price = ADUtils.Round(price, workerReport.TradingSecurity.PriceStep);
            minShort = GetMinShort(price, workerReport.TradingSecurity);
            return minShort;
        }

        /// <summary>
        /// Maximum long quantity: a fixed count under LimitsControl.Quantity, or MaxLong percent of
        /// the balance divided by price. For example, balance 100000, MaxLong 50 and price 101 give
        /// 495, and lot size 10 cuts that to 490. Any other limit type gives 0.
        /// </summary>
        public int GetMaxLong(double price, AdsSecurity security)
        {
            int maxLong = 0;
            switch (workerParameters.LimitType)
            {
                case LimitsControl.Quantity:
                    maxLong = (int)workerParameters.MaxLong;
                    break;
                case LimitsControl.PercentOfBalance:
                    maxLong = (int)(workerParameters.GetBalance() * workerParameters.MaxLong / 100d / price);
                    break;
            }
            int lotSize = security.LotSize;
            // A lot size of 0 is treated as 1, so the division below cannot fail.
            if (lotSize == 0)
            {
                lotSize = 1;
            }
            // Integer division and then multiplication round down to whole lots: 497 with lot 10
            // gives 490.
            maxLong = maxLong / lotSize * lotSize;
            return maxLong;
        }

        /// <summary>
        /// Same sizing for shorts, using the absolute value of MinShort, so a configured -30 gives
        /// 30; the result is always a non-negative quantity.
        /// </summary>
        public int GetMinShort(double price, AdsSecurity security)
        {
            int minShort = 0;
            switch (workerParameters.LimitType)
            {
                case LimitsControl.Quantity:
                    minShort = (int)Math.Abs(workerParameters.MinShort);
                    break;
                case LimitsControl.PercentOfBalance:
                    minShort = (int)(workerParameters.GetBalance() * (int)Math.Abs(workerParameters.MinShort) / 100d / price);
                    break;
            }
            int lotSize = security.LotSize;
            if (lotSize == 0)
            {
                lotSize = 1;
            }
            minShort = minShort / lotSize * lotSize;
            return minShort;
        }

        /// <summary>
        /// Builds a stop signal for the whole open position: its quantity is the absolute position,
        /// the signed position is kept, and the order price equals the given price. It logs a
        /// warning describing the level and stores that text as the signal's comment. Actions other
        /// than the three stop kinds get an empty description.
        /// </summary>
        private SignalPoint StopLoss(double price, int position, AvailableActions action, DateTime time, enumOrderType orderType, double? additionalPrice)
        {
            SignalPoint signal = null;
            signal = new SignalPoint(GetFreeSignalID(), workerReport, orderType, action, price, Math.Abs(position), position, EnumExtentions.GetDescriptionAttribute(action).Description)
            {
                DateTime = time,
                Identity = DataPoint.SecondsFromDateTime(time),
                OrderPrice = price,
                PriceAdditional = additionalPrice
            };
            string comment = string.Empty;
            if (action == AvailableActions.StopLoss)
            {
                comment = string.Format("Установка стопа на уровне {0}", price);
            }
            else if (action == AvailableActions.TrailingStop)
            {
                comment = string.Format("Установка трейлинг стопа на уровне {0}", price);
            }
            else if (action == AvailableActions.StopLossTakeProfit)
            {
                comment = string.Format("Установка стоп-маркет + тейк-профит на уровне SL {0} TP {1}", price, signal.PriceAdditional.GetValueOrDefault());
            }
            worker.Log(comment, RobotMessageCategory.Warning, RobotMessageInitiator.System);
            // The strategy name, signal id and symbol are added after logging, so only the stored
            // comment carries them.
            comment = string.Format("{0} Сигнал {1}. {2} {3}", workerReport.StrategyName, signal.SignalID, workerReport.SymbolObject, comment);
            signal.SignalTextComment = comment;
            return signal;
        }

        /// <summary>
        /// In real runs, this rejects the pair and lets the queue advance; the emulator ignores it.
        /// </summary>
        public void OrderNotSent(string errorText, string clientNumEDocument)
        {
            activeOrderProcessor.OrderNotSent(errorText, clientNumEDocument, true);
        }

        /// <summary>
        /// Entry point for exchange order updates; the emulator ignores them.
        /// </summary>
        public void UpdateOrder(OrderEntityEx orderUpdate)
        {
            activeOrderProcessor.UpdateOrder(orderUpdate, true);
        }

        /// <summary>
        /// Entry point for exchange operations (trades); the real processor queues them for its
        /// handler, and the emulator ignores them.
        /// </summary>
        public void ProcessOperations(List<OperationEntityClient> operations)
        {
            activeOrderProcessor.ProcessOperations(operations);
        }

        /// <summary>
        /// Turns one dequeued postponed request into signals and active pairs. Only
        /// SignalOrderPairPostpone items are handled; anything else is dropped. The four set tests
        /// are independent, so an action in several sets is handled by each of them, in this order.
        /// </summary>
        private void AddActiveOrder(ISignalOrderPair activeOrder)
        {
            var postponedOrder = activeOrder as SignalOrderPairPostpone;
            if (postponedOrder == null)
            {
                return;
            }
            if (SignalPoint.ReverseActions.Contains(postponedOrder.Action))
            {
                AddActiveReverse(postponedOrder);
            }
            if (SignalPoint.StopActions.Contains(postponedOrder.Action))
            {
                AddActiveStop(postponedOrder, true);
            }
            // Enter and exit actions that are not stops go to AddActivePosition.
            if (SignalPoint.EnterActions.Union(SignalPoint.ExitActions).Except(SignalPoint.StopActions).Contains(postponedOrder.Action))
            {
                AddActivePosition(postponedOrder, true);
            }
            if (postponedOrder.Action == AvailableActions.CancelStopLoss)
            {
                AddActiveCancelStopLoss(postponedOrder);
            }
        }

        /// <summary>
        /// A reversal becomes two requests: a stop at the reversal price for the current position,
        /// then a position order at the same price (BuyShort for ReverseToLong, SellShort
        /// otherwise). Both skip the duplicate-stop check. Each position signal records the stop as
        /// its parent and the reversal as its super type, so OrderNotSent also rejects the stop,
        /// and KillActiveOrder does not keep it.
        /// </summary>
        private void AddActiveReverse(SignalOrderPairPostpone postponedOrder)
        {
            // If the position is already on the target side, the reversal is stored as ignored and
            // nothing is placed.
            SignalPoint ignoredSignal = CheckSignalIgnored(postponedOrder);
            if (ignoredSignal != null)
            {
                AddSignalIgnored(ignoredSignal, false);
                return;
            }
            // SignalPriceType.Price makes AddActiveStop use this price as given instead of as a
            // distance.
            var stopOrder = new SignalOrderPairPostpone(SignalPriceType.Price, AvailableActions.StopLoss, postponedOrder.Action, postponedOrder.Time, null, false);
            stopOrder.Update(0, postponedOrder.Price);
            SignalPoint stopSignal = AddActiveStop(stopOrder, false);
            if (stopSignal != null)
            {
                stopSignal.ActionSuperType = postponedOrder.Action;
            }
            var positionOrder = new SignalOrderPairPostpone(SignalPriceType.Price,
                postponedOrder.Action == AvailableActions.ReverseToLong ? AvailableActions.BuyShort : AvailableActions.SellShort,
                postponedOrder.Action, postponedOrder.Time, null, true);
            positionOrder.Update(0, postponedOrder.Price);
            List<SignalPoint> positionSignals = AddActivePosition(positionOrder, false);
            if (positionSignals != null && stopSignal != null)
            {
                positionSignals.ForEach(s =>
                {
                    s.ParentSignalID = stopSignal.SignalID;
                    s.ActionSuperType = postponedOrder.Action;
                });
            }
        }

        /// <summary>
        /// Runs the action through the ActionPositionBase that ActionPositionFactory picks, after
        /// moving the price by slippage in the order's direction. With checkKill, any accepted
        /// signal (Yes and not Denied) first kills the queue, keeping the placed stop unless one
        /// such signal's action is in KillActiveOrderActions. Each signal is then queued with its
        /// Yes flag passed as real. Returns the points, or null when the request was ignored.
        /// </summary>
        private List<SignalPoint> AddActivePosition(SignalOrderPairPostpone postponedOrder, bool checkKill = true)
        {
            SignalPoint ignoredSignal = CheckSignalIgnored(postponedOrder);
            if (ignoredSignal != null)
            {
                AddSignalIgnored(ignoredSignal, false);
                return null;
            }
            ActionPositionBase actionPosition = ActionPositionFactory.GetInstance(postponedOrder.Action, new Func<int>(GetFreeSignalID), workerReport, worker, workerParameters,
                new Func<double, AdsSecurity, int>(GetMaxLong), new Func<double, AdsSecurity, int>(GetMinShort));
            double price = CorrectPrice(postponedOrder.Price, workerReport.TradingSecurity.PriceStep, actionPosition.EnumOrderType);
            List<ObjectWithBoolAndOrderType<SignalPoint>> signals = actionPosition.Process(postponedOrder, price);
            // -1 from the action object means it produced no new id, so the stored last id is
            // kept.
            if (actionPosition.LastSignalID != -1)
            {
                lastSignalID = actionPosition.LastSignalID;
            }
            if (checkKill)
            {
                if (signals.Any(objWithBool => objWithBool.Yes && !(objWithBool.Item.OperationState == enumOperationState.Denied)))
                {
                    KillActiveOrder(!signals.Any(objWithBool => objWithBool.Yes
                        && objWithBool.Item.OperationState != enumOperationState.Denied
                        && SignalPoint.KillActiveOrderActions.Contains(objWithBool.Item.ActionType)));
                }
            }
            foreach (var signal in signals)
            {
                AcceptOrder(signal.Item, actionPosition.OrderDirection, signal.Yes, signal.OrderType, signal.LifeTime);
            }
            // Only the last signal of a batch is announced through OnSignal.
            if (OnSignal != null && signals.Count > 0)
            {
                OnSignal(signals.Last().Item);
            }
            return signals.Select(t => t.Item).ToList();
        }

        /// <summary>
        /// Returns a zero-quantity point to store as ignored when the request cannot apply to the
        /// current position, else null. Ignored cases are CloseLong while flat or short, CloseShort
        /// while flat or long, ReverseToLong while long, and ReverseToShort while short. For
        /// example, position -5 with CloseLong yields a Sell point of size 0. Other actions always
        /// pass.
        /// </summary>
        private SignalPoint CheckSignalIgnored(SignalOrderPairPostpone postponedOrder)
        {
            int position = workerReport.CurrentPosition;
            enumOrderType? orderType = null;
            switch (postponedOrder.Action)
            {
                case AvailableActions.CloseLong:
                    if (position <= 0)
                    {
                        orderType = enumOrderType.Sell;
                    }
                    break;
                case AvailableActions.CloseShort:
                    if (position >= 0)
                    {
                        orderType = enumOrderType.Buy;
                    }
                    break;
                case AvailableActions.ReverseToLong:
                    if (position > 0)
                    {
                        orderType = enumOrderType.Buy;
                    }
                    break;
                case AvailableActions.ReverseToShort:
                    if (position < 0)
                    {
                        orderType = enumOrderType.Sell;
                    }
                    break;
            }
            if (orderType.HasValue)
            {
                return new SignalPoint(GetFreeSignalID(), workerReport, orderType.Value, postponedOrder.Action, postponedOrder.Price, 0, 0, "ProcessSignal")
                {
                    DateTime = postponedOrder.Time,
                    Identity = DataPoint.SecondsFromDateTime(postponedOrder.Time)
                };
            }
            return null;
        }

        /// <summary>
        /// Without a placed stop, the cancel request is marked sent and ignored. With one, every
        /// active order, the stop included, is killed.
        /// </summary>
        private void AddActiveCancelStopLoss(ISignalOrderPair postponedOrder)
        {
            ISignalOrderPair activeStop = GetStop();
            if (activeStop == null)
            {
                postponedOrder.Sent = true;
                postponedOrder.Point.Ignored();
                return;
            }
            KillActiveOrder(false);
        }

        /// <summary>
        /// Places a stop for the whole position on the side that closes it: Sell for a long, Buy
        /// for a short. A flat position marks the request ignored and returns null. With checkKill,
        /// a placed stop already on that side for the full size is kept and nothing new is made.
        /// Otherwise any placed stop triggers a kill of all active orders before the new stop is
        /// queued as good-till-cancelled.
        /// </summary>
        private SignalPoint AddActiveStop(SignalOrderPairPostpone postponedOrder, bool checkKill = true)
        {
            double price = postponedOrder.Price;
            AvailableActions action = postponedOrder.Action;
            DateTime time = postponedOrder.Time;
            int position = workerReport.CurrentPosition;
            double averagePrice = workerReport.AveragePrice;
            if (position == 0)
            {
                postponedOrder.Sent = true;
                postponedOrder.Point.Ignored();
                return null;
            }
            SignalPoint stopSignal;
            enumOrderType orderType = position > 0 ? enumOrderType.Sell : enumOrderType.Buy;
            OrderDirection direction = OrderDirection.Buy;
            if (orderType == enumOrderType.Sell)
            {
                direction = OrderDirection.Sell;
            }
            ISignalOrderPair activeStop = GetStop();
            if (activeStop != null)
            {
                if (checkKill && activeStop.BuySell == direction && activeStop.Quantity == Math.Abs(position))
                {
                    return null;
                }
                KillActiveOrder(false);
            }
            // Stop, trailing-stop and stop-market-with-take-profit actions map to their order
            // types.
            OrderType stopOrderType = default(OrderType);
            if (action == AvailableActions.StopLoss)
            {
                stopOrderType = OrderType.Stop;
            }
            else if (action == AvailableActions.TrailingStop)
            {
                stopOrderType = OrderType.Trailing;
            }
            else if (action == AvailableActions.StopLossTakeProfit)
            {
                stopOrderType = OrderType.BuyMarketStopLoss;
            }
            // The stop level may be given in points or percent from the average entry price.
            // GetOrderPrice converts it, and the result is rounded to the price step.
            double orderPrice = GetOrderPrice(postponedOrder.PriceType, price, averagePrice, orderType);
            orderPrice = ADUtils.Round(orderPrice, workerReport.TradingSecurity.PriceStep);
            double? additionalPrice = postponedOrder.PriceAdditional;
            // A relative take-profit level is shifted the other way from the average price: for a
            // long (Sell stop) the stop lies below the average and the take-profit above it.
            if (postponedOrder.PriceAdditional.HasValue && postponedOrder.PriceType != SignalPriceType.Price)
            {
                double takeProfitPrice = GetOrderPrice(postponedOrder.PriceType, postponedOrder.PriceAdditional.Value, averagePrice,
                    orderType == enumOrderType.Buy ? enumOrderType.Sell : enumOrderType.Buy);
                additionalPrice = ADUtils.Round(takeProfitPrice, workerReport.TradingSecurity.PriceStep);
            }
            stopSignal = StopLoss(orderPrice, position, action, time, orderType, additionalPrice);
            AcceptOrder(stopSignal, direction, false, stopOrderType, LifeTime.GoodTillCancelled);
            return stopSignal;
        }

        /// <summary>
        /// Converts a relative level into a price around averagePrice: Sell subtracts and Buy adds.
        /// In points, average 100 and value 5 with Sell give 95. In percent, value 2 gives (1 -
        /// 0.02) * 100 = 98 for Sell and 102 for Buy. SignalPriceType.Price returns the value
        /// unchanged.
        /// </summary>
        private double GetOrderPrice(SignalPriceType priceType, double price, double averagePrice, enumOrderType orderType)
        {
            Func<double, double, double> shift = null;
            if (orderType == enumOrderType.Sell)
            {
                shift = (a, b) => a - b;
            }
            if (orderType == enumOrderType.Buy)
            {
                shift = (a, b) => a + b;
            }
            switch (priceType)
            {
                case SignalPriceType.Points:
                    return shift(averagePrice, price);
                case SignalPriceType.Percent:
                    return shift(1d, price / 100d) * averagePrice;
                default:
                    return price;
            }
        }

        /// <summary>
        /// Snapshot of the active queue as info objects. With onlyWorkingStatuses set, it keeps
        /// only pairs whose point is in a non-terminal state.
        /// </summary>
        public List<SignalOrderPairInfo> GetActiveOrdersCopy(bool onlyWorkingStatuses)
        {
            if (onlyWorkingStatuses)
            {
                return activeOrderProcessor.ActiveOrders
                    .Where(o => o.Point != null && NonTerminalStatuses.Contains(o.Point.OperationState))
                    .Select(ao => GetSignalOrderPairInfo(ao))
                    .ToList();
            }
            return activeOrderProcessor.ActiveOrders.Select(ao => GetSignalOrderPairInfo(ao)).ToList();
        }

        /// <summary>
        /// Empties the active queue, but not the postponed one, and wipes the saved active orders.
        /// </summary>
        public void ClearActiveOrders()
        {
            ISignalOrderPair order;
            while (activeOrderProcessor.ActiveOrders.TryDequeue(out order)) { }
            activeOrderSaver.ClearAllItems();
        }

        /// <summary>
        /// The placed stop is the last queued pair that is sent, waits for execution, and is not an
        /// enter-stop action. If several match, the most recently queued one wins; null when none
        /// match.
        /// </summary>
        internal ISignalOrderPair GetStop()
        {
            var activeStop = activeOrderProcessor.ActiveOrders.LastOrDefault(ao => ao.Sent
                && ao.Point.OperationState == enumOperationState.WaitExecution
                && !SignalPoint.EnterStopActions.Contains(ao.Point.ActionType));
            return activeStop;
        }

        /// <summary>
        /// Price of the placed stop, or 0 when there is none.
        /// </summary>
        public double GetActiveStopPrice()
        {
            var activeStop = GetStop();
            if (activeStop == null)
            {
                return 0d;
            }
            return activeStop.Price;
        }

        /// <summary>
        /// Queues a request with a relative or absolute price only on the first call of a new trade
        /// bar, then lets the processor try to activate it.
        /// </summary>
        public void ProcessWaitingOrder(DateTime time, double value, AvailableActions action, SignalPriceType priceType, double? priceAdditional = null)
        {
            if (!workerForSignalProcessor.IsNewBarOnTradeInput)
            {
                return;
            }
            activeOrderProcessor.ProcessWaitingOrder(action, priceType, value, 0, time, priceAdditional);
            activeOrderProcessor.DoCheckOrders();
        }

        /// <summary>
        /// Queues a request at an absolute price. With OneSignalOnBar, non-stop requests are taken
        /// only on a new bar and once per bar time, and requests older than the last closed bar are
        /// dropped. A request arriving while orders are still working first kills them, keeping the
        /// placed stop. DoCheckOrders runs whenever the first check passes, so queued work still
        /// advances when the request itself is dropped.
        /// </summary>
        public void ProcessSignal(DateTime time, double price, AvailableActions action, int quantity, bool stop = false)
        {
            if (workerParameters.OneSignalOnBar && !stop && !workerForSignalProcessor.IsNewBarOnTradeInput)
            {
                return;
            }
            if (time >= workerReport.LastClosedPoint)
            {
                if (time > LastProcessed || !workerParameters.OneSignalOnBar)
                {
                    if (activeOrderProcessor.NeedKillActiveOrders())
                    {
                        KillActiveOrder(true);
                    }
                    // Tests use the signal's bar time. Live runs use the server time, so the 15 s
                    // manual-poll timeout is measured on the same clock; until the server's first
                    // heartbeat reply that time is unknown (default), and the local clock stands in,
                    // as ConnectionManager's does with no front end.
                    DateTime signalTime = workerReport.IsTest ? time : worker.GetServerTime();
                    if (signalTime == default(DateTime))
                    {
                        signalTime = DateTime.Now;
                    }
                    activeOrderProcessor.ProcessWaitingOrder(action, SignalPriceType.Price, price, quantity, signalTime, null);
                    // Recorded after queueing, so a second request with the same bar time is
                    // refused under OneSignalOnBar.
                    LastProcessed = time;
                }
            }
            activeOrderProcessor.DoCheckOrders();
        }

        /// <summary>
        /// Applies a state change to a known signal and ignores unknown ids. Fulfilled and
        /// PartlyExecuted record a trade of that size and price: open trades for enter actions,
        /// close trades tied to the signal id otherwise, each also passed to the saver. It then
        /// raises CurrentStateChanged, logs the position, stamps OrderChanged, raises OnSignal and
        /// saves the point. An exception is logged, not thrown, so the later steps are skipped but
        /// the caller continues.
        /// </summary>
        private void UpdateSignal(int signalId, enumOperationState operationState, DateTime time, double price, int size, long operId, long realOperId = 0)
        {
            SignalPoint signal;
            if (Signals.TryGetValue(signalId, out signal))
            {
                lock (updateSignalLock)
                {
                    try
                    {
                        if (operationState == enumOperationState.Fulfilled || operationState == enumOperationState.PartlyExecuted)
                        {
                            OrderDirection direction = signal.OrderType == enumOrderType.Buy ? OrderDirection.Buy : OrderDirection.Sell;
                            if (SignalPoint.EnterActions.Contains(signal.ActionType))
                            {
                                var openTrade = new PseudoTrade(-1, signal, operId, size, price, direction, time);
                                // realOperId carries the exchange operation number; LoadTrades
                                // reads it back to rebuild the set of operations already seen.
                                openTrade.RealOperationID = realOperId;
                                AddOpenTrade(signalId, openTrade);
                                tradeSignalSaver.AddOpenTrade(openTrade);
                            }
                            else
                            {
                                var closeTrade = new PseudoTrade(signalId, signal, operId, size, price, direction, time);
                                closeTrade.RealOperationID = realOperId;
                                AddCloseTrade(signalId, closeTrade);
                                tradeSignalSaver.AddCloseTrade(closeTrade);
                            }
                        }
                        CurrentStateChanged?.Invoke(operationState, signal, time, price, size);
                        worker.LogCurrentPosition();
                        OrderChanged = DateTime.Now.Ticks;
                        OnSignal?.Invoke(signal);
                        tradeSignalSaver.UpdateSignalPoint(signal);
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError("UpdateSignal", ex, "error");
                    }
                }
            }
        }

        /// <summary>
        /// Re-saves one signal under the same lock as UpdateSignal; unknown ids are ignored.
        /// </summary>
        public void UpdateSignalPoint(int signalId)
        {
            SignalPoint signal;
            if (Signals.TryGetValue(signalId, out signal))
            {
                lock (updateSignalLock)
                {
                    tradeSignalSaver.UpdateSignalPoint(signal);
                }
            }
        }

        /// <summary>
        /// The outer worker builds the pair. When it returns null, the signal is neither queued nor
        /// stored. The pair is queued before the point becomes accepted, so other threads can see
        /// it slightly earlier.
        /// </summary>
        private void AcceptOrder(SignalPoint signalPoint, OrderDirection orderDirection, bool real, OrderType ordType, LifeTime lifeTime)
        {
            ISignalOrderPair pair = workerForSignalProcessor.GetSignalOrderPair(signalPoint, orderDirection, ordType, lifeTime);
            if (pair == null)
            {
                return;
            }
            activeOrderProcessor.ActiveOrders.Enqueue(pair);
            AddSignalAccepted(signalPoint, real);
        }

        /// <summary>
        /// Cancels everything in the active queue, except the placed stop when leaveStop is set and
        /// that stop does not belong to a reversal. Unsent pairs are cancelled and marked sent, so
        /// DoCheckOrders never sends them later. In non-real runs, sent or waiting pairs are
        /// cancelled at once. Pairs with no exchange number go to the worker together with the kept
        /// stop. Errors are logged, not thrown.
        /// </summary>
        public void KillActiveOrder(bool leaveStop = false)
        {
            try
            {
                ISignalOrderPair stop = null;
                if (leaveStop)
                {
                    stop = GetStop();
                }
                if (stop != null && SignalPoint.ReverseActions.Contains(stop.Point.ActionSuperType))
                {
                    stop = null;
                }
                var ordersWithoutNumber = new List<ISignalOrderPair>();
                foreach (var order in activeOrderProcessor.ActiveOrders)
                {
                    if (order != stop)
                    {
                        if (!order.Sent)
                        {
                            order.Point.Cancelled();
                            order.Sent = true;
                        }
                        if (!workerReport.IsReal)
                        {
                            if (order.Point.OperationState == enumOperationState.Sent || order.Point.OperationState == enumOperationState.WaitExecution)
                            {
                                order.Point.Cancelled();
                            }
                        }
                        order.Point.Check4Orders();
                        if (order.NumEDocument == 0)
                        {
                            ordersWithoutNumber.Add(order);
                        }
                    }
                }
                // The returned object lists exchange ids whose points must be killed and carries
                // the flags for clearing the queues.
                KillActiveOrdersObject result = workerForSignalProcessor.DoKillActiveOrders(stop, ordersWithoutNumber);
                if (result.OrderIdsToCancel != null && result.OrderIdsToCancel.Count > 0)
                {
                    activeOrderProcessor.ActiveOrders.Where(ao =>
                    {
                        var working = ao as SignalOrderPairWorking;
                        return working != null && result.OrderIdsToCancel.Contains(working.Order.NumEDocument);
                    }).ToList().ForEach(ao => ao.Point.KillOrders());
                }
                // The processor then clears its queues as the result's flags ask.
                activeOrderProcessor.KillActiveOrders(result);
                OrderChanged = DateTime.Now.Ticks;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("KillActiveOrder", ex, "error");
            }
        }

        /// <summary>
        /// Applies a ready-made kill result straight to the processor's queues, without the
        /// per-order cancellation of KillActiveOrder.
        /// </summary>
        public void KillActiveOrders(KillActiveOrdersObject killObject)
        {
            activeOrderProcessor.KillActiveOrders(killObject);
        }

        /// <summary>
        /// Emulated activation of queued pairs against current quotes. The placed stop is captured
        /// first so it is skipped, and missing quotes (NaN or zero bid or ask) leave everything as
        /// is. Under the queue lock, it takes the first unsent pair, marks it sent, and decides
        /// whether to go on: limits wait for ProcessNextBar, test markets fill now only in
        /// FillMarketType.CurrentBar, and adviser markets fill at bid or ask while trading.
        /// </summary>
        public virtual void ProcessActiveOrders(double price, double ask, double bid, DateTime time, bool isTrading)
        {
            ISignalOrderPair activeStop = GetStop();
            if (double.IsNaN(ask) || double.IsNaN(bid) || ask == 0d || bid == 0d)
            {
                return;
            }
            lock (activeOrderProcessor.ActiveOrdersDequeueLocker)
            {
                while (activeOrderProcessor.ActiveOrders.Where(ao => ao != activeStop && !ao.Sent).Any())
                {
                    bool continueProcessing = false;
                    var activeOrder = activeOrderProcessor.ActiveOrders.Where(ao => ao != activeStop && !ao.Sent).FirstOrDefault();
                    if (activeOrder == null)
                    {
                        return;
                    }
                    activeOrder.Sent = true;
                    // Only pairs whose status is AcceptedByStopOrder are handled; any other status
                    // ends the loop right after the pair is marked sent.
                    if (activeOrder.Status == OrderStatus.AcceptedByStopOrder)
                    {
                        switch (activeOrder.OrderType)
                        {
                            case OrderType.Limit:
                                return;
                            case OrderType.Market:
                                if (workerReport.IsTest)
                                {
                                    continueProcessing = true;
                                    if (nextStepProcessor.FillMarketType == FillMarketType.CurrentBar)
                                    {
                                        FillActiveOrder(time, activeOrder, bid, ask);
                                    }
                                }
                                if (workerReport.IsAdviser && isTrading && bid > 0d && ask > 0d)
                                {
                                    continueProcessing = true;
                                    FillActiveOrder(time, activeOrder, bid, ask);
                                }
                                break;
                            // Stops of a reversal let the loop go on to the position order behind
                            // them. A stop that is not an enter stop becomes the placed stop when
                            // no stop is waiting: its status becomes ReplaceCanceled and its point
                            // WaitExecution, which is what GetStop looks for.
                            case OrderType.Stop:
                            case OrderType.Trailing:
                            case OrderType.BuyMarketStopLoss:
                                if (SignalPoint.ReverseActions.Contains(activeOrder.Point.ActionSuperType))
                                {
                                    continueProcessing = true;
                                }
                                if (!SignalPoint.EnterStopActions.Contains(activeOrder.Point.ActionType))
                                {
                                    activeStop = GetStop();
                                    if (activeStop == null)
                                    {
                                        activeOrder.UpdateStatusIfAllowed(OrderStatus.ReplaceCanceled);
                                        activeOrder.Point.WaitExecution();
                                    }
                                }
                                break;
                        }
                    }
                    if (!continueProcessing)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the pair filled, stamps its point with the fill time, and records a full fill
        /// through UpdateSignal; sells take the bid and buys the ask.
        /// </summary>
        private void FillActiveOrder(DateTime time, ISignalOrderPair activeOrder, double bidLocal, double askLocal)
        {
            activeOrder.UpdateStatusIfAllowed(OrderStatus.Filled);
            activeOrder.Point.DateTime = time;
            activeOrder.Point.Identity = DataPoint.SecondsFromDateTime(time);
            UpdateSignal(activeOrder.Point.SignalID, enumOperationState.Fulfilled, time,
                activeOrder.BuySell == OrderDirection.Sell ? bidLocal : askLocal,
                activeOrder.Point.OperationSize, GetOperationID(activeOrder), 0);
        }

        /// <summary>
        /// Like FillActiveOrder, but at a given stop price, optionally logging the action's
        /// description and the level; it always returns true.
        /// </summary>
        private bool FillActiveStop(DateTime time, ISignalOrderPair activeStop, double priceDone, bool log)
        {
            activeStop.UpdateStatusIfAllowed(OrderStatus.Filled);
            activeStop.Point.DateTime = time;
            activeStop.Point.Identity = DataPoint.SecondsFromDateTime(time);
            UpdateSignal(activeStop.Point.SignalID, enumOperationState.Fulfilled, time, priceDone, activeStop.Point.OperationSize, GetOperationID(activeStop), 0);
            if (log)
            {
                var description = EnumExtentions.GetEnumDescriptionAttribute(activeStop.Point.ActionType);
                string actionName = description == null ? string.Empty : description.Text ?? string.Empty;
                worker.Log(string.Format("Исполнена заявка {0} на уровне {1}", actionName.ToLower(), priceDone), RobotMessageCategory.Information, RobotMessageInitiator.System);
            }
            return true;
        }

        /// <summary>
        /// Emulates one bar's fills in three passes: sent market pairs in the Sent state, then
        /// limit pairs in the Sent state when CheckLimitDone returns a price, then sent stops in
        /// Sent or WaitExecution when CheckStopDone does. Stops that do not fill may trail. Queue
        /// items matched here must be SignalOrderPairTesting, because Cast throws
        /// InvalidCastException for any other type.
        /// </summary>
        public void ProcessNextBar(DateTime prevBarTime, DateTime time, double high, double low, double bid, double ask, double last = 0d, double open = 0d, bool moveTrs = false, bool log = false)
        {
            bool marketFilled = false;
            bool limitFilled = false;
            bool stopFilled = false;
            List<SignalOrderPairTesting> marketOrders = activeOrderProcessor.ActiveOrders
                .Where(ao => ao.Sent && ao.Point.OperationState == enumOperationState.Sent && ao.OrderType == OrderType.Market)
                .Cast<SignalOrderPairTesting>()
                .ToList();
            // The list is a snapshot, so pairs queued by DoCheckOrders during this loop wait for
            // the next bar; each market fill advances the queue so a follow-up request can become
            // active.
            while (marketOrders.Count > 0)
            {
                SignalOrderPairTesting marketOrder = marketOrders[0];
                DateTime fillTime = time;
                Tuple<double, double> bidAsk = nextStepProcessor.GetBidAsk(bid, ask, open);
                FillActiveOrder(fillTime, marketOrder, bidAsk.Item1, bidAsk.Item2);
                marketFilled = true;
                activeOrderProcessor.DoCheckOrders();
                marketOrders.RemoveAt(0);
            }
            List<SignalOrderPairTesting> limitOrders = activeOrderProcessor.ActiveOrders
                .Where(ao => ao.Point.OperationState == enumOperationState.Sent && ao.OrderType == OrderType.Limit)
                .Cast<SignalOrderPairTesting>()
                .ToList();
            for (int i = 0; i < limitOrders.Count; i++)
            {
                SignalOrderPairTesting limitOrder = limitOrders[i];
                double? limitPrice = nextStepProcessor.CheckLimitDone(high, low, bid, ask, last, open, limitOrder);
                if (limitPrice.HasValue)
                {
                    // The next-step processor decides the fill time within the bar from the
                    // previous and current bar times and the action.
                    DateTime fillTime = nextStepProcessor.GetFillTime(prevBarTime, time, limitOrder.Point.ActionType);
                    FillActiveOrder(fillTime, limitOrder, limitPrice.Value, limitPrice.Value);
                    limitFilled = true;
                    // DoCheckOrders runs between limit fills but not after the last one, since the
                    // check below covers it.
                    if (i < limitOrders.Count - 1)
                    {
                        activeOrderProcessor.DoCheckOrders();
                    }
                }
            }
            // One check after market or limit fills lets the next request become active before
            // stops are tested.
            if (marketFilled || limitFilled)
            {
                activeOrderProcessor.DoCheckOrders();
            }
            // ConcurrentQueue enumerates a moment-in-time snapshot, so changes made by fills
            // inside the loop do not disturb it.
            foreach (SignalOrderPairTesting activeStop in activeOrderProcessor.ActiveOrders.Where(ao => ao.Sent
                && SignalPoint.EnterStopActions.Union(SignalPoint.StopActions).Contains(ao.Point.ActionType)
                && (ao.Point.OperationState == enumOperationState.WaitExecution || ao.Point.OperationState == enumOperationState.Sent)))
            {
                double? stopPrice = nextStepProcessor.CheckStopDone(high, low, bid, ask, last, open, activeStop);
                if (stopPrice.HasValue)
                {
                    FillActiveStop(time, activeStop, stopPrice.Value, log);
                    SaveActiveOrders(true);
                    stopFilled = true;
                }
                else
                {
                    // In adviser runs only the last price moves the trail; in tests the bar's high
                    // and low do.
                    MoveTrs(workerReport.IsAdviser ? last : high, workerReport.IsAdviser ? last : low, last, moveTrs, activeStop);
                }
            }
            if (stopFilled)
            {
                activeOrderProcessor.DoCheckOrders();
            }
        }

        /// <summary>
        /// Trails only Trailing orders, and only when moveTrs is set. The distance is the gap
        /// between the stop's signal price and the average entry price, rounded to the step. A Sell
        /// stop rises to high minus distance once high is more than that above it: average 100 and
        /// signal price 95 give distance 5, so a stop at 95 with high 103 moves to 98. A Buy stop
        /// lowers from the low the same way. Any move is saved.
        /// </summary>
        private void MoveTrs(double high, double low, double last, bool moveTrs, SignalOrderPairTesting activeStop)
        {
            if (activeStop.OrderType == OrderType.Trailing && moveTrs)
            {
                double distance = ADUtils.Round(Math.Abs(activeStop.Point.PriceOfSignal - workerReport.AveragePrice), workerReport.TradingSecurity.PriceStep);
                double oldPrice = activeStop.Price;
                OrderDirection direction = activeStop.BuySell;
                if (direction == OrderDirection.Sell)
                {
                    if (high - activeStop.Price > distance)
                    {
                        activeStop.Update(activeStop.Quantity, ADUtils.Round(high - distance, workerReport.TradingSecurity.PriceStep));
                    }
                }
                else if (direction == OrderDirection.Buy && activeStop.Price - low > distance)
                {
                    activeStop.Update(activeStop.Quantity, ADUtils.Round(low + distance, workerReport.TradingSecurity.PriceStep));
                }
                if (oldPrice != activeStop.Price)
                {
                    SaveActiveOrders(true);
                }
            }
        }

        /// <summary>
        /// Moves a price against the trader by the slippage: up for buys, down for sells, in
        /// percent or points. Price 100 with 1 percent gives 101 for a buy and 99 for a sell; with
        /// 0.5 points it gives 100.5 and 99.5. The result is rounded to priceStep.
        /// </summary>
        public double CorrectPrice(double price, double priceStep, enumOrderType orderType)
        {
            int sign = orderType == enumOrderType.Buy ? 1 : -1;
            double result = price;
            double corrected = workerParameters.SlippageType == SlippageTypes.Percent
                ? result * (1d + sign * workerParameters.OrderSlippage / 100d)
                : result + sign * workerParameters.OrderSlippage;
            result = ADUtils.Round(corrected, priceStep);
            return result;
        }

        /// <summary>
        /// Wipes everything both savers hold.
        /// </summary>
        public void ClearItems()
        {
            tradeSignalSaver.ClearAllItems();
            activeOrderSaver.ClearAllItems();
        }

        /// <summary>
        /// Saves the active orders synchronously first, then returns the two savers' wait tasks;
        /// only the active-order saver gets timeToStart.
        /// </summary>
        public List<Task> WaitSavers(int timeToStart)
        {
            SaveActiveOrders(false);
            return new List<Task>
            {
                ((IBaseSaver<ITradeSignalSaver>)tradeSignalSaver).WaitSaver(0),
                ((IBaseSaver<IActiveOrderSaver>)activeOrderSaver).WaitSaver(timeToStart)
            };
        }

        /// <summary>
        /// Reads the active orders the saver currently holds.
        /// </summary>
        internal List<ActiveOrderParameters> LoadActiveOrders()
        {
            return activeOrderSaver.GetAllActiveOrders();
        }

        /// <summary>
        /// Fills Signals from a saver, the current one by default, without raising SignalAdded or
        /// saving them again; ids already present are skipped.
        /// </summary>
        public void LoadSignals(ITradeSignalSaver signalsSaver = null)
        {
            if (signalsSaver == null)
            {
                signalsSaver = tradeSignalSaver;
            }
            List<SignalPoint> signals = signalsSaver.GetAllSignalPoints();
            if (signals != null)
            {
                foreach (var signal in signals)
                {
                    AddSignal(signal, true, true);
                }
            }
        }

        /// <summary>
        /// Writes all current signals to a saver; nothing happens when there are none.
        /// </summary>
        public void SaveSignals(ITradeSignalSaver signalsSaver = null)
        {
            if (Signals.Count > 0)
            {
                if (signalsSaver == null)
                {
                    signalsSaver = tradeSignalSaver;
                }
                signalsSaver.AddSignalPoints(Signals.Values.ToList());
            }
        }

        /// <summary>
        /// Rebuilds the trade lists from a saver, which is given Signals to match trades against.
        /// The real operation ids of all loaded trades become the processor's set of seen exchange
        /// operations, so an operation reported again is not counted twice. The operation counter
        /// is set, not raised, to the highest stored operation id, or 0 when there are no trades.
        /// </summary>
        internal void LoadTrades(ITradeSignalSaver signalsSaver = null)
        {
            if (signalsSaver == null)
            {
                signalsSaver = tradeSignalSaver;
            }
            var realOperationIds = new HashSet<long>();
            List<PseudoTrade> openTrades = signalsSaver.GetAllOpenTrades(Signals);
            if (openTrades != null)
            {
                foreach (var trade in openTrades)
                {
                    AddOpenTrade(trade.SID, trade);
                    realOperationIds.Add(trade.RealOperationID);
                }
            }
            List<PseudoTrade> closeTrades = signalsSaver.GetAllCloseTrades(Signals);
            if (closeTrades != null)
            {
                foreach (var trade in closeTrades)
                {
                    AddCloseTrade(trade.SID, trade);
                    realOperationIds.Add(trade.RealOperationID);
                }
            }
            activeOrderProcessor.InitTrades(realOperationIds);
            long maxOpenId = 0;
            if (openTrades != null && openTrades.Count > 0)
            {
                maxOpenId = openTrades.Max(ot => ot.OperationID);
            }
            long maxCloseId = 0;
            if (closeTrades != null && closeTrades.Count > 0)
            {
                maxCloseId = closeTrades.Max(ot => ot.OperationID);
            }
            Interlocked.Exchange(ref maxOperationID, Math.Max(maxOpenId, maxCloseId));
        }

        /// <summary>
        /// Writes every open and close trade, flattened across all signal groups.
        /// </summary>
        internal void SaveTrades(ITradeSignalSaver signalsSaver = null)
        {
            if (signalsSaver == null)
            {
                signalsSaver = tradeSignalSaver;
            }
            signalsSaver.AddOpenTrades(OpenTrades.SelectMany(x => x.Value).ToList());
            signalsSaver.AddCloseTrades(CloseTrades.SelectMany(x => x.Value).ToList());
        }

        /// <summary>
        /// Persists the active orders, in adviser and real runs only. The list starts with the
        /// placed stop's parameters; with no stop and the worker not stopped, previously saved
        /// entries are carried over instead. Every active pair not Denied, Expired, Cancelled or
        /// Fulfilled and not already listed is then added with a zero price. By default this runs
        /// on a task serialized by saveActiveOrdersLocker; pass false to run it on the caller's
        /// thread.
        /// </summary>
        internal void SaveActiveOrders(bool async = true)
        {
            if (!workerReport.IsAdviser && !workerReport.IsReal)
            {
                return;
            }
            Action save = () =>
            {
                lock (saveActiveOrdersLocker)
                {
                    ActiveOrderParameters stopParameters = GetActiveStopParameters();
                    List<SignalOrderPairInfo> orders = GetActiveOrdersCopy(false);
                    var parameters = new List<ActiveOrderParameters>();
                    if (stopParameters != null)
                    {
                        parameters.Add(stopParameters);
                    }
                    else if (workerReport.StateOfWork != WorkingStates.Stopped)
                    {
                        List<ActiveOrderParameters> savedOrders = activeOrderSaver.GetAllActiveOrders();
                        if (savedOrders != null && savedOrders.Count > 0)
                        {
                            // After the worker has run, only saved stop entries survive. Those
                            // with an exchange or client number are checked with the server, and
                            // if the server has no such order or it is terminal, the numbers are
                            // cleared before the entry is kept.
                            if (workerReport.WasWorking)
                            {
                                foreach (var saved in savedOrders)
                                {
                                    if (SignalPoint.StopActions.Contains(saved.Action))
                                    {
                                        if (string.IsNullOrWhiteSpace(saved.ClientNumEDocument) && saved.NumEDocument == 0)
                                        {
                                            parameters.Add(saved);
                                        }
                                        else
                                        {
                                            OrderZeroNumEDocument serverOrder = workerForSignalProcessor.GetOrderZeroNumEDocumentManually(saved.ClientNumEDocument, saved.NumEDocument);
                                            if (serverOrder == null || serverOrder.Order.IsTerminalStatus)
                                            {
                                                saved.ClientNumEDocument = null;
                                                saved.NumEDocument = 0;
                                            }
                                            parameters.Add(saved);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A worker that has not yet run keeps every saved entry as it is.
                                parameters.AddRange(savedOrders);
                            }
                        }
                    }
                    foreach (var order in orders)
                    {
                        // Matching by SignalId keeps the stop or a carried-over entry from being
                        // written twice.
                        if (order.OperationState != enumOperationState.Denied
                            && order.OperationState != enumOperationState.Expired
                            && order.OperationState != enumOperationState.Cancelled
                            && order.OperationState != enumOperationState.Fulfilled
                            && !parameters.Exists(o => o.SignalId == order.SignalId))
                        {
                            var orderParameters = new ActiveOrderParameters(order.SignalId, order.AvailableActions, order.AvailableSuperActions, 0d, order.OrderDirection, order.Quantity);
                            orderParameters.ClientNumEDocument = order.ClientNumEDocument;
                            orderParameters.NumEDocument = order.NumEDocument;
                            parameters.Add(orderParameters);
                        }
                    }
                    activeOrderSaver.CreateUpdateActiveOrders(parameters, true);
                }
            };
            // The caller does not wait for the task here; WaitSavers uses the synchronous form.
            if (async)
            {
                Task.Factory.StartNew(save);
                return;
            }
            save();
        }

        /// <summary>
        /// Resets the bar gate and id counters, then picks the savers: fakes for tests, and
        /// factory-made savers for adviser and real runs, whose serious errors stop the worker.
        /// Returns the trade-signal saver's type.
        /// </summary>
        internal SignalSaverType Init(int _signalID = 1, int lastSignalID = -1)
        {
            LastProcessed = DateTime.MinValue;
            this._signalID = _signalID;
            this.lastSignalID = lastSignalID;
            if (!workerReport.IsAdviser && !workerReport.IsReal)
            {
                tradeSignalSaver = new FakeTradeSignalSaver();
                activeOrderSaver = new FakeActiveOrderSaver();
            }
            else
            {
                tradeSignalSaver = MtsObjectsFactory.Instance.GetTradeSignalSaver(workerReport);
                activeOrderSaver = MtsObjectsFactory.Instance.GetActiveOrderSaver(workerReport);
                tradeSignalSaver.OnSeriousError += Saver_OnSeriousError;
                activeOrderSaver.OnSeriousError += Saver_OnSeriousError;
            }
            return tradeSignalSaver.SaverType;
        }

        /// <summary>
        /// A saver failure stops the worker as non-correct, with a message naming the failure and
        /// whether it is a robot or an adviser.
        /// </summary>
        private void Saver_OnSeriousError(Exception ex, string message, int mtsid)
        {
            string workerKind = workerReport.IsReal ? "робот" : "советник";
            string text = string.Format("Произошла ошибка при сохранени: {0}. Дальнейшая работа невозможна. Рекомендуется сверить позицию со счетом и пересоздать {1}.", message, workerKind);
            workerParameters.StopByNonCorrect(true, text, true);
        }

        /// <summary>
        /// Records an already held position as an Initialize signal. The action object turns the
        /// position into a signal, which is accepted and at once marked fulfilled at averagePrice
        /// for the absolute position, stamped with server time. Only the first returned signal is
        /// used, and its trade gets operation id 0.
        /// </summary>
        public void InitializeWorker(double averagePrice, int currentPosition)
        {
            var actionPosition = new ActionPositionInitialize(currentPosition, new Func<int>(GetFreeSignalID), workerReport, worker, workerParameters,
                new Func<double, AdsSecurity, int>(GetMaxLong), new Func<double, AdsSecurity, int>(GetMinShort));
            DateTime serverTime = worker.GetServerTime();
            var postponedOrder = new SignalOrderPairPostpone(SignalPriceType.Price, AvailableActions.Initialize, AvailableActions.Initialize, serverTime, null, false);
            postponedOrder.Update(currentPosition, averagePrice);
            List<ObjectWithBoolAndOrderType<SignalPoint>> signals = actionPosition.Process(postponedOrder, averagePrice);
            SignalPoint signal = signals.First().Item;
            AddSignalAccepted(signal, true);
            UpdateSignal(signal.SignalID, enumOperationState.Fulfilled, serverTime, averagePrice, Math.Abs(currentPosition), 0, 0);
        }

        /// <summary>
        /// Records an outside change of position as filled signals. The request carries the
        /// absolute difference, 4 for a move from 6 to 2. Each resulting signal is accepted and
        /// fulfilled at price with its own size and a fresh operation id, and fill times are offset
        /// by 1, 2, 3 milliseconds so each trade has a distinct time in the order produced.
        /// </summary>
        internal void ChangePositionWorker(double price, int currentPosition, int newCurrentPosition, DateTime currentTime)
        {
            var actionPosition = new ActionPositionChangeCurrent(currentPosition, newCurrentPosition, currentTime, new Func<int>(GetFreeSignalID), workerReport, worker, workerParameters,
                new Func<double, AdsSecurity, int>(GetMaxLong), new Func<double, AdsSecurity, int>(GetMinShort));
            var postponedOrder = new SignalOrderPairPostpone(SignalPriceType.Price, AvailableActions.ChangePosition, AvailableActions.ChangePosition, currentTime, null, false);
            int quantity = Math.Abs(newCurrentPosition - currentPosition);
            postponedOrder.Update(quantity, price);
            List<ObjectWithBoolAndOrderType<SignalPoint>> signals = actionPosition.Process(postponedOrder, price);
            int index = 0;
            foreach (var item in signals)
            {
                index++;
                SignalPoint signal = item.Item;
                AddSignalAccepted(signal, true);
                UpdateSignal(signal.SignalID, enumOperationState.Fulfilled, currentTime.AddMilliseconds(index), price, signal.OperationSize, GetMaxOperationID(), 0);
            }
        }

        /// <summary>
        /// Replaces the three collections with empty ones; references held elsewhere keep the old
        /// contents.
        /// </summary>
        internal void Reset()
        {
            Signals = new SortedDictionary<int, SignalPoint>();
            OpenTrades = new SortedList<int, List<PseudoTrade>>();
            CloseTrades = new SortedList<int, List<PseudoTrade>>();
        }

        /// <summary>
        /// Parameters for the placed stop, with the current last price, completed by the worker's
        /// FillStopParams. Returns null when there is no stop or the worker leaves CurrentStopPrice
        /// at 0.
        /// </summary>
        internal ActiveOrderParameters GetActiveStopParameters()
        {
            ISignalOrderPair activeStop = GetStop();
            if (activeStop == null)
            {
                return null;
            }
            double currentPrice = worker.GetPrice(workerReport.TradingSecurity.IdFI, PriceControlType.Last);
            var parameters = new ActiveOrderParameters(activeStop.Point.SignalID, activeStop.Point.ActionType, activeStop.Point.ActionSuperType, currentPrice, activeStop.BuySell, activeStop.Quantity);
            workerForSignalProcessor.FillStopParams(activeStop, parameters);
            if (parameters.CurrentStopPrice == 0d)
            {
                return null;
            }
            return parameters;
        }

        /// <summary>
        /// Puts a restored pair back in the active queue unless a pair for the same SignalID is
        /// already there.
        /// </summary>
        internal void ResumeActiveOrder(ISignalOrderPair signalOrderPair)
        {
            var existing = activeOrderProcessor.ActiveOrders.FirstOrDefault(ao => ao.Point != null && ao.Point.SignalID == signalOrderPair.Point.SignalID);
            if (existing == null)
            {
                activeOrderProcessor.ActiveOrders.Enqueue(signalOrderPair);
            }
        }

        /// <summary>
        /// Waiting-order flags from the processor; the real one also reports fills still awaiting
        /// their operations.
        /// </summary>
        internal WaitingOrderStatus GetOrderStatus()
        {
            return activeOrderProcessor.GetOrderStatus();
        }

        /// <summary>
        /// Flattens a pair into display info. For a working pair with an order, the order's
        /// withdraw time and remaining quantity replace the defaults of DateTime.MaxValue and the
        /// point's rest. A pair without a point gets the shorter form with no signal data.
        /// </summary>
        public static SignalOrderPairInfo GetSignalOrderPairInfo(ISignalOrderPair signalOrderPair)
        {
            if (signalOrderPair.Point != null)
            {
                DateTime withDrawTime = DateTime.MaxValue;
                int rest = signalOrderPair.Point.OperationRest;
                if (signalOrderPair is SignalOrderPairWorking)
                {
                    OrderEntity order = ((SignalOrderPairWorking)signalOrderPair).Order;
                    if (order != null)
                    {
                        withDrawTime = order.WithDrawTime;
                        rest = order.Rest;
                    }
                }
                return new SignalOrderPairInfo(signalOrderPair.Point, signalOrderPair.OrderType, signalOrderPair.BuySell, signalOrderPair.Sent, signalOrderPair.Price,
                    signalOrderPair.ClientOrderID, signalOrderPair.NumEDocument, signalOrderPair.Quantity, withDrawTime, rest,
                    SignalPoint.StopActions.Contains(signalOrderPair.Point.ActionType));
            }
            return new SignalOrderPairInfo(signalOrderPair.OrderType, signalOrderPair.BuySell, signalOrderPair.Sent, signalOrderPair.Price,
                signalOrderPair.ClientOrderID, signalOrderPair.NumEDocument, signalOrderPair.Quantity);
        }

        /// <summary>
        /// Sets when emulated market orders fill; CurrentBar makes ProcessActiveOrders fill them at
        /// once in tests.
        /// </summary>
        public void SetFillMarketType(FillMarketType fillMarketType)
        {
            nextStepProcessor.SetFillMarketType(fillMarketType);
        }

        /// <summary>
        /// Unsubscribes the saver error handlers, drops the outer references, and disposes the
        /// processor, which stops the real one's timer. Because Reset runs after the collections
        /// are set to null, they end up empty rather than null.
        /// </summary>
        public void Dispose()
        {
            Signals = null;
            OpenTrades = null;
            CloseTrades = null;
            tradeSignalSaver.OnSeriousError -= Saver_OnSeriousError;
            activeOrderSaver.OnSeriousError -= Saver_OnSeriousError;
            Reset();
            workerParameters = null;
            workerReport = null;
            worker = null;
            workerForSignalProcessor = null;
            if (activeOrderProcessor != null)
            {
                activeOrderProcessor.Dispose();
            }
        }

        /// <summary>
        /// Tracks order ids awaiting cancellation. AddCancelOrders registers ids, counting
        /// duplicates once; Pulse removes one; IsWaiting stays true until every registered id has
        /// been pulsed.
        /// </summary>
        private class Waiter
        {
            private ConcurrentDictionary<long, int> idsToCancel = new ConcurrentDictionary<long, int>();

            public void AddCancelOrders(System.Collections.Generic.IList<long> orderIds)
            {
                foreach (var ord in orderIds)
                {
                    idsToCancel.GetOrAdd(ord, 0);
                }
            }

            public bool IsWaiting
            {
                get
                {
                    return idsToCancel.Count > 0;
                }
            }

            public void Pulse(long id)
            {
                int o;
                idsToCancel.TryRemove(id, out o);
            }
        }

        /// <summary>
        /// Exchange-connected processor. Requests wait in PostponedOrders; DoCheckOrders sends one
        /// active order at a time through the worker and activates the next request only when
        /// nothing sent is still working. Order updates and operations arrive from the exchange
        /// side, and a 10-second timer polls the server for orders and trades that have been quiet
        /// for 15 seconds.
        /// </summary>
        public class RealActiveOrderProcessor : IActiveOrderProcessor, IDisposable
        {
            private SignalProcessor processor;

            /// <summary>
            /// Operation lists handed in by ProcessOperations and applied by
            /// ProcessOperationQueueHandler.
            /// </summary>
            private BaseQueue<List<OperationEntityClient>> ProcessOperationQueue;

            /// <summary>
            /// Pairs in the order they were accepted; ClearAndGetActiveOrder keeps finished pairs
            /// off the head.
            /// </summary>
            public ConcurrentQueue<ISignalOrderPair> ActiveOrders { get; private set; }

            /// <summary>
            /// ClearActiveOrders empties both queues under the queue lock.
            /// ClearPostponedExceptClosePosition drops postponed requests from the head up to the
            /// first ClosePosition, which stays along with everything behind it: [Buy, Sell,
            /// ClosePosition, Buy] becomes [ClosePosition, Buy].
            /// </summary>
            public void KillActiveOrders(KillActiveOrdersObject killActiceOrders)
            {
                if (killActiceOrders.ClearActiveOrders)
                {
                    lock (ActiveOrdersDequeueLocker)
                    {
                        ISignalOrderPair o;
                        while (this.PostponedOrders.TryDequeue(out o)) { }
                        while (this.ActiveOrders.TryDequeue(out o)) { }
                    }
                    return;
                }
                if (killActiceOrders.ClearPostponedExceptClosePosition)
                {
                    lock (ActiveOrdersDequeueLocker)
                    {
                        ISignalOrderPair o;
                        while (PostponedOrders.TryPeek(out o))
                        {
                            if (o.Point.Signal.ActionType == AvailableActions.ClosePosition) break;
                            PostponedOrders.TryDequeue(out o);
                        }
                    }
                }
            }

            /// <summary>
            /// Requests not yet turned into signals; DoCheckOrders takes them one at a time.
            /// </summary>
            private ConcurrentQueue<ISignalOrderPair> PostponedOrders { get; set; }

            /// <summary>
            /// Exchange numbers whose placement or stop activation has already been logged, so each
            /// is reported once.
            /// </summary>
            private HashSet<long> startOrderReported = new HashSet<long>();

            /// <summary>
            /// ExtOperNo values of trades already applied; an operation reported again is skipped.
            /// </summary>
            private HashSet<long> realTrades;

            /// <summary>
            /// Fires every 10000 ms; each tick is handled by pullOperationsTimer_Elapsed.
            /// </summary>
            private System.Timers.Timer pullOperationsTimer = new System.Timers.Timer(10000);

            /// <summary>
            /// A sent order must be at least this many seconds old, by server time against its
            /// point's time, before the server is polled for it.
            /// </summary>
            private const int WaitSecondsBeforeManualProcess = 15;

            /// <summary>
            /// Ticks since the last poll log was written.
            /// </summary>
            private int timerCount;

            /// <summary>
            /// Actions that flush the postponed queue when a new request of that kind arrives.
            /// </summary>
            public ReadOnlyCollection<AvailableActions> ClearPostponedQueueActions = new List<AvailableActions>
            {
                AvailableActions.Buy
                ,AvailableActions.BuyLong
                ,AvailableActions.BuyShort
                ,AvailableActions.Sell
                ,AvailableActions.SellLong
                ,AvailableActions.SellShort
                ,AvailableActions.ClosePosition
            }.AsReadOnly();

            /// <summary>
            /// Polling starts here, at construction; Dispose stops it.
            /// </summary>
            public RealActiveOrderProcessor(SignalProcessor processor)
            {
                this.processor = processor;
                this.ActiveOrdersDequeueLocker = new object();
                this.realTrades = new HashSet<long>();
                ProcessOperationQueue = new BaseQueue<List<OperationEntityClient>>($"ProcessOperationQueue{Guid.NewGuid()}", (m, e, n) => LogFileManager.AddError(m, e, n));
                ProcessOperationQueue.SetDataOutThreads(ProcessOperationQueueHandler, 1);
                pullOperationsTimer.Elapsed += pullOperationsTimer_Elapsed;
                pullOperationsTimer.Start();
                this.PostponedOrders = new ConcurrentQueue<ISignalOrderPair>();
                this.ActiveOrders = new ConcurrentQueue<ISignalOrderPair>();
            }

            public List<SignalOrderPairInfo> GetPostponedOrdersCopy()
            {
                return this.PostponedOrders.Select((ao) => GetSignalOrderPairInfo(ao)).ToList();
            }

            /// <summary>
            /// Queues a request. For the flushing actions, all pending requests are removed first
            /// and counted by short name for a warning. The exception is a stop at the head when
            /// the new action is not ClosePosition: it is put back ahead of the new request.
            /// [StopLoss, Buy, Sell] plus SellLong becomes [StopLoss, SellLong], and one Buy and
            /// one Sell are reported.
            /// </summary>
            public void ProcessWaitingOrder(AvailableActions action, SignalPriceType priceType, double value, int quantity, DateTime time, double? priceAdditional)
            {
                var pair = new SignalOrderPairPostpone(priceType, action, action, time, priceAdditional, false);

                pair.Update(quantity, value);
                if (this.ClearPostponedQueueActions.Contains(action))
                {
                    ISignalOrderPair o;
                    Dictionary<string, int> dict = new Dictionary<string, int>();
                    string name = null;
                    ISignalOrderPair stopSignal = null;
                    int i = 0;
                    while (this.PostponedOrders.TryDequeue(out o))
                    {
                        i++;
                        if (action != AvailableActions.ClosePosition && i == 1 && stopSignal == null && SignalPoint.StopActions.Contains(o.Point.ActionType))
                        {
                            stopSignal = o;
                        }
                        else
                        {
                            name = o.GetShortName();
                            if (!dict.ContainsKey(name))
                            {
                                dict.Add(name, 0);
                            }
                            dict[name] = dict[name] + 1;
                        }
                    }

                    if (stopSignal != null)
                    {
                        PostponedOrders.Enqueue(stopSignal);
                    }

                    if (dict.Count > 0)
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder("Очередь отложенных сигналов очищена: ");
                        foreach (var key in dict.Keys)
                        {
                            sb.AppendFormat("{0} {1}шт,", key, dict[key]);
                        }
                        processor.worker.Log(sb.ToString().TrimEnd(','), RobotMessageCategory.Warning, RobotMessageInitiator.System);
                    }
                }

                PostponedOrders.Enqueue(pair);
            }

            /// <summary>
            /// Handles an order that could not be placed. The working pair with that client number
            /// has its point rejected, as does any pair whose signal is its parent, such as a
            /// reversal's stop. Unknown client numbers do nothing. Otherwise the error is logged
            /// and, when asked, the queue advances.
            /// </summary>
            public void OrderNotSent(string errorText, string clientNumEDocument, bool doCheckOrders = true)
            {
                var activeOrder = this.ActiveOrders.FirstOrDefault(x => x.ClientOrderID == clientNumEDocument) as SignalOrderPairWorking;
                if (activeOrder != null)
                {
                    activeOrder.Point.Rejected();
                    if (activeOrder.Point.ParentSignalID != 0)
                    {
                        ActiveOrders.ToList().ForEach((ao) =>
                        {
                            if (ao.Point.SignalID == activeOrder.Point.ParentSignalID)
                            {
                                ao.Point.Rejected();
                            }
                        });
                    }
                    processor.worker.Log(errorText, RobotMessageCategory.Warning, RobotMessageInitiator.System);
                    if (doCheckOrders)
                    {
                        DoCheckOrders();
                    }
                }
            }

            /// <summary>
            /// Serializes order updates, which can arrive from exchange events and from the polling
            /// timer at the same time.
            /// </summary>
            private readonly object updateOrderLock = new object();

            /// <summary>
            /// Applies an exchange order update to the matching pair. It waits up to 5 seconds for
            /// the lock and drops the update if it cannot get it; updates without an order or for
            /// another strategy number are dropped too. The matched pair stores the order and is
            /// marked sent, placement is reported once, the status sets the point's state, and the
            /// active orders are saved. DoCheckOrders runs after the lock is released, even for
            /// dropped updates.
            /// </summary>
            public void UpdateOrder(OrderEntityEx orderUpdate, bool doCheckOrders = true)
            {
                bool lockTaken = false;
                try
                {
                    lockTaken = Monitor.TryEnter(updateOrderLock, 5000);
                    if (!lockTaken)
                    {
                        return;
                    }

                    if (orderUpdate == null)
                    {
                        return;
                    }
                    if (processor.workerReport.MTSID != orderUpdate.ClientNumStrategy)
                    {
                        return;
                    }
                    var realPair = this.ActiveOrders.FirstOrDefault(x => (x.NumEDocument != 0 && x.NumEDocument == orderUpdate.NumEDocument) || x.ClientOrderID == orderUpdate.ClientNumEDocument || (x as SignalOrderPairWorking)?.Order == orderUpdate);
                    processor.worker.LogRobotFile($"UpdateOrder ClientNumEDoc={orderUpdate.ClientNumEDocument}, NumEDoc={orderUpdate.NumEDocument}, NumStrategy={orderUpdate.ClientNumStrategy}, has pair: {realPair != null}\t Status={orderUpdate.IdOrderStatus}\t\t aoStatus={(realPair != null && realPair.Point != null ? realPair.Point.OperationState.ToString() : "-")}",
                        "robotInfo");

                    if (realPair != null)
                    {
                        var working = realPair as SignalOrderPairWorking;
                        working.Order = orderUpdate;
                        realPair.Sent = true;
                        var size = orderUpdate.Quantity;
                        string type = orderUpdate.BuySell == OrderDirection.Buy ? "покупку" : "продажу";

                        this.ReportSent(orderUpdate, size, type);
                        switch (orderUpdate.IdOrderStatus)
                        {
                            case OrderStatus.Refused:
                            case OrderStatus.Rejected:
                                // Nothing executed: the signal is denied through UpdateSignal, and
                                // the refusal is logged with the broker comment.
                                if (orderUpdate.Quantity == orderUpdate.Rest) // ничего не было исполнено
                                {
                                    processor.UpdateSignal(realPair.Point.SignalID, enumOperationState.Denied,
                                        orderUpdate.ExchangeTime,
                                        orderUpdate.Price,
                                        orderUpdate.Quantity,
                                        orderUpdate.NumEDocument);
                                    processor.worker.Log(string.Format("Отмена заявки{0} на {1} {2}шт ({3})",
                                        orderUpdate.NumEDocumentWithMask != 0 ? string.Format(" №{0}", orderUpdate.NumEDocumentWithMask) : string.Empty, type, size,
                                        orderUpdate.BrokerComment != null ? orderUpdate.BrokerComment.Trim() : string.Empty
                                        ), RobotMessageCategory.Warning, RobotMessageInitiator.System);
                                }
                                else if (realPair.Point.OperationSize == orderUpdate.Quantity && realPair.Point.OperationRest == orderUpdate.Rest)
                                {
                                    realPair.Point.Fullfilled();
                                    processor.tradeSignalSaver.UpdateSignalPoint(realPair.Point);
                                    processor.worker.Log(string.Format(
                                        "Отмена заявки {0} на {1} {2}шт (частично исполнена на {3}шт)",
                                        orderUpdate.NumEDocumentWithMask != 0 ? string.Format(" №{0}", orderUpdate.NumEDocumentWithMask) : string.Empty,
                                        type,
                                        size,
                                        orderUpdate.Quantity - orderUpdate.Rest), RobotMessageCategory.Warning, RobotMessageInitiator.System);
                                }
                                break;
                            case OrderStatus.Cancelled:
                            case OrderStatus.UserCanceled:
                            case OrderStatus.ReplaceCanceled:
                            case OrderStatus.Expired:
                            case OrderStatus.GivenAway:
                            case OrderStatus.ConditionalConfirmed:
                                {
                                    // A plain order cancelled after some execution the point has
                                    // not caught up with is only logged here; trades reach the
                                    // point through the operations path.
                                    if (processor.MktLmt.Contains(orderUpdate.IdOrderType) && orderUpdate.Quantity != orderUpdate.Rest && realPair.Point.OperationRest != orderUpdate.Rest)
                                    {
                                        processor.worker.Log(string.Format("Заявка {0} на {1} {2}шт {3}исполнена ({4}шт)",
                                            orderUpdate.NumEDocumentWithMask != 0 ? string.Format(" №{0}", orderUpdate.NumEDocumentWithMask) : string.Empty, type, size,
                                            orderUpdate.Rest > 0 ? "частично " : string.Empty,
                                            orderUpdate.Quantity - orderUpdate.Rest), RobotMessageCategory.Warning, RobotMessageInitiator.System);
                                    }

                                    // A limit or market order cancelled with nothing filled (the robot's
                                    // kill) ends its signal, so its pair leaves the queue and the saved orders.
                                    if (processor.MktLmt.Contains(orderUpdate.IdOrderType) && orderUpdate.Quantity == orderUpdate.Rest
                                        && (orderUpdate.IdOrderStatus == OrderStatus.Cancelled || orderUpdate.IdOrderStatus == OrderStatus.UserCanceled))
                                    {
                                        realPair.Point.Cancelled();
                                        processor.tradeSignalSaver.UpdateSignalPoint(realPair.Point);
                                    }

                                    // A cancelled or confirmed stop-market with take-profit goes
                                    // back to WaitExecution, as do stop and trailing kinds unless
                                    // the action is an enter stop.
                                    if (processor.BrsBsl.Contains(orderUpdate.IdOrderType))
                                    {
                                        realPair.Point.WaitExecution();
                                    }

                                    if (processor.StpStlTrsTsl.Contains(orderUpdate.IdOrderType))
                                    {
                                        if (!SignalPoint.EnterStopActions.Contains(realPair.Point.ActionType))
                                            realPair.Point.WaitExecution();
                                    }
                                    break;
                                }
                            // The exchange has accepted a stop kind, so its point becomes
                            // Accepted.
                            case OrderStatus.AcceptedByStopOrder:
                                if (processor.StpStlTrsTsl.Contains(orderUpdate.IdOrderType) || processor.BrsBsl.Contains(orderUpdate.IdOrderType))
                                {
                                    realPair.Point.Accepted();
                                }
                                break;
                            // A triggered stop is logged, and its masked number is recorded in
                            // startOrderReported.
                            case OrderStatus.StopActivated:
                                if (processor.StpStlTrsTsl.Contains(orderUpdate.IdOrderType) || processor.BrsBsl.Contains(orderUpdate.IdOrderType))
                                {
                                    processor.worker.Log(string.Format("Исполнена стоп-заявка №{0} на {1} {2}шт", orderUpdate.NumEDocumentWithMask, type, size), RobotMessageCategory.Warning, RobotMessageInitiator.System);
                                    startOrderReported.Add(orderUpdate.NumEDocumentWithMask);
                                }
                                break;
                        }
                        // Every matched update re-saves the active orders asynchronously.
                        processor.SaveActiveOrders(true);
                    }
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("realOrderActions_OnOrderUpdated", ex, "error");
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(updateOrderLock);
                    }
                }
                if (doCheckOrders)
                {
                    DoCheckOrders();
                }
            }

            /// <summary>
            /// Logs a placement once per exchange number, only while the order is live and has a
            /// non-zero number. The message depends on the order-type group, and types outside all
            /// three groups are not logged.
            /// </summary>
            private void ReportSent(OrderEntityEx orderUpdate, int size, string type)
            {
                if (orderUpdate.NumEDocument == 0)
                {
                    return;
                }
                if (startOrderReported.Contains(orderUpdate.NumEDocument))
                {
                    return;
                }
                if (orderUpdate.IsTerminalStatus)
                {
                    return;
                }
                var report = string.Empty;
                if (processor.MktLmt.Contains(orderUpdate.IdOrderType))
                {
                    report = string.Format("Выставлена заявка №{0} на {1} {2}шт", orderUpdate.NumEDocument, type, size);
                }
                else if (processor.BrsBsl.Contains(orderUpdate.IdOrderType))
                {
                    report = string.Format("Выставлена стоп-маркет + тейк-профит заявка №{0} на {1} {2}шт на уровне SL {3} TP {4} ",
                        orderUpdate.NumEDocument, type, size, orderUpdate.StopPrice, orderUpdate.LimitPrice);
                }
                else if (processor.StpStlTrsTsl.Contains(orderUpdate.IdOrderType))
                {
                    report = string.Format("Выставлена стоп-заявка №{0} на {1} {2}шт на уровне {3}", orderUpdate.NumEDocument, type, size, orderUpdate.Price);
                }

                if (!startOrderReported.Contains(orderUpdate.NumEDocument) && !string.IsNullOrWhiteSpace(report))
                {
                    processor.worker.Log(report, RobotMessageCategory.Warning, RobotMessageInitiator.System);
                    startOrderReported.Add(orderUpdate.NumEDocument);
                }
            }

            /// <summary>
            /// Builds a tab-separated dump of the active and postponed queues under a time header;
            /// given a pair, only that pair is listed. Working pairs add their order number and
            /// quantity over rest.
            /// </summary>
            public string LogActiveOrders(ISignalOrderPair pair = null)
            {
                string str = string.Empty;
                str += string.Format("\n{0:HH:mm:ss.fff}---------------ao----------------------", DateTime.Now);

                foreach (var ao in this.ActiveOrders)
                {
                    if (pair == null || ao == pair)
                    {
                        str += "\n" + string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t", ao.Point.SignalID,
                  ao.OrderType, ao.BuySell, ao.Price, ao.Sent, ao.Point.OperationState, ao.GetType().Name, ao.Point.ActionType);

                        if (ao is SignalOrderPairWorking)
                        {
                            OrderEntity o = (ao as SignalOrderPairWorking).Order;
                            str += string.Format("{0}\t{1}/{2}", o.NumEDocument, ao.Quantity, ao.OrderRest);
                        }
                    }
                }

                str += "\n-----------------------pp----------------------";
                foreach (var ao in this.PostponedOrders)
                {
                    if (pair == null || ao == pair)
                    {
                        str += "\n" + string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t", ao.Point.SignalID, ao.OrderType, ao.BuySell, ao.Price, ao.Sent, ao.Point.OperationState, ao.GetType().Name, ao.Point.ActionType);
                        if (ao is SignalOrderPairWorking)
                        {
                            str += (ao as SignalOrderPairWorking).Order.NumEDocument;
                        }
                    }
                }
                str += "\n-----------------------------------------------";
                return str;
            }

            /// <summary>
            /// Held while the queues are walked and changed; DoCheckOrders, KillActiveOrders,
            /// LastRealSignal and ProcessActiveOrders take it.
            /// </summary>
            public object ActiveOrdersDequeueLocker { get; private set; }

            /// <summary>
            /// Reports on the first live pair that has an exchange number. With nothing executed,
            /// the result is ActiveOrder; otherwise executed quantity is compared with the trades
            /// recorded for its signal, and close trades take precedence when both lists exist.
            /// Order 10 with rest 4 has executed 6: trades summing to 6 give ActiveOrder, and
            /// trades summing to 4 give WaitingOperations. The direction flag is added in every
            /// case.
            /// </summary>
            public WaitingOrderStatus GetOrderStatus()
            {
                var aop = this.ActiveOrders.FirstOrDefault(o => o.NumEDocument != 0 && NonTerminalStatuses.Contains(o.Point.OperationState));
                if (aop == null)
                {
                    return WaitingOrderStatus.None;
                }

                WaitingOrderStatus stat = (aop.BuySell == OrderDirection.Buy ? WaitingOrderStatus.ByingOrder : WaitingOrderStatus.SellingOrder);

                var atOrder = 0;

                var order = (aop as SignalOrderPairWorking)?.Order;
                if (order != null)
                {
                    atOrder = order.Quantity - order.Rest;
                }

                if (atOrder == 0)
                {
                    return WaitingOrderStatus.ActiveOrder | stat;
                }

                List<PseudoTrade> tradeList = null;
                if (this.processor.OpenTrades.ContainsKey(aop.Point.SignalID))
                {
                    tradeList = this.processor.OpenTrades[aop.Point.SignalID];
                }
                if (this.processor.CloseTrades.ContainsKey(aop.Point.SignalID))
                {
                    tradeList = this.processor.CloseTrades[aop.Point.SignalID];
                }

                var atTrade = 0;

                if (tradeList != null)
                {
                    atTrade = tradeList.Sum(t => t.OperationSize);
                }

                if (atTrade == atOrder)
                {
                    return WaitingOrderStatus.ActiveOrder | stat;
                }

                return WaitingOrderStatus.WaitingOperations | stat;
            }

            /// <summary>
            /// Advances the queue under the queue lock. Finished pairs are first removed from the
            /// head, and nothing more happens while any sent pair is still working. With no unsent
            /// pair, one postponed request becomes active pairs and the check repeats; Monitor is
            /// re-entrant on one thread, so the recursion is allowed. An unsent pair is sent unless
            /// it is an exit that does not fit the position.
            /// </summary>
            public void DoCheckOrders()
            {
                if (!(this.PostponedOrders.Count != 0 || this.ActiveOrders.Count != 0))
                {
                    return;
                }

                LogActiveOrders();
                lock (ActiveOrdersDequeueLocker)
                {
                    ClearAndGetActiveOrder();

                    if (this.ActiveOrders.Where(ao => ao.Sent && SignalProcessor.workingStatuses.Contains(ao.Point.OperationState)).Any())
                    {
                        // there are not fulfilled active orders
                        return;
                    }

                    var aop = this.ActiveOrders.FirstOrDefault(o => !o.Sent);
                    if (aop == null)
                    {
                        var sop = default(ISignalOrderPair);
                        if (this.PostponedOrders.TryDequeue(out sop))
                        {
                            // The new pairs are queued unsent, so the repeated check finds and
                            // sends the first of them.
                            processor.AddActiveOrder(sop);
                            DoCheckOrders();
                            return;
                        }
                    }
                    else
                    {
                        var saveActiveOrders = false;

                        // Non-stop exits are checked against the live position. Position 0 cancels
                        // the signal. A signal larger than the position is cut to it and waits for
                        // the next check to be sent, so 10 against a position of -6 becomes 6.
                        // Otherwise the exit is sent.
                        if (SignalPoint.ExitActions.Except(SignalPoint.StopActions).Contains(aop.Point.ActionType))
                        {
                            var ps = this.processor.worker.GetCurrentPosition(null, DateTime.Now);
                            var psPos = (int)Math.Abs(ps);
                            if (ps == 0)
                            {
                                aop.Point.Cancelled();
                                DoCheckOrders();
                                var logRecord = string.Format("Сигнал {0} отменен, поскольку текущая позиция 0", aop.Point.ActionType);
                                processor.worker.Log(logRecord, RobotMessageCategory.Warning, RobotMessageInitiator.System);
                            }
                            else if (aop.Point.OperationSize > psPos)
                            {
                                string logRecord = string.Format("В сигнале {0} изменено количество c {1} на {2}, поскольку текущая позиция {2}",
                                    aop.Point.ActionType, aop.Point.OperationSize, psPos);
                                aop.Point.OperationSize = psPos;
                                aop.Point.OperationRest = psPos;
                                processor.worker.Log(logRecord, RobotMessageCategory.Warning, RobotMessageInitiator.System);
                            }
                            else
                            {
                                processor.workerForSignalProcessor.SendRealOrder(aop);
                                saveActiveOrders = true;
                            }
                        }
                        else
                        {
                            processor.workerForSignalProcessor.SendRealOrder(aop);
                            saveActiveOrders = true;
                        }

                        if (saveActiveOrders)
                        {
                            this.processor.SaveActiveOrders();
                        }
                    }
                }
            }

            /// <summary>
            /// Removes finished pairs from the head: fulfilled ones that were sent and any Denied,
            /// Cancelled or Expired ones. It recurses until the head is live or the queue is empty,
            /// and returns that head or null. A removed pair that was killed after partly filling
            /// clears the postponed queue when ClearQueueOnCancelFilled is on.
            /// </summary>
            private ISignalOrderPair ClearAndGetActiveOrder()
            {
                ISignalOrderPair activeOrder = null;
                if (this.ActiveOrders.TryPeek(out activeOrder))
                {
                    var isSelected = false;
                    if (activeOrder.Sent && activeOrder.Point.OperationState == enumOperationState.Fulfilled)
                    {
                        this.ActiveOrders.TryDequeue(out activeOrder);
                        isSelected = true;
                    }

                    if (activeOrder.Point.OperationState == enumOperationState.Denied
                       || activeOrder.Point.OperationState == enumOperationState.Cancelled
                       || activeOrder.Point.OperationState == enumOperationState.Expired)
                    {
                        this.ActiveOrders.TryDequeue(out activeOrder);
                        isSelected = true;
                    }

                    if (isSelected)
                    {
                        if (activeOrder.Point.WasKill && activeOrder.OrderRest != activeOrder.Quantity && processor.workerParameters.ClearQueueOnCancelFilled)
                        {
                            ISignalOrderPair postponedOrder;

                            while (PostponedOrders.TryDequeue(out postponedOrder))
                                ;
                        }
                        return ClearAndGetActiveOrder();
                    }
                }
                return activeOrder;
            }

            /// <summary>
            /// Timer tick. It skips when the report's update lock stays busy for 500 ms or the
            /// worker has not been working, then polls orders and operations. The poll log is
            /// written once every 121 ticks, about every 20 minutes at 10 seconds a tick.
            /// </summary>
            private void pullOperationsTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                if (!Monitor.TryEnter(processor.workerReport.UpdateLocker, 500))
                {
                    return;
                }
                try
                {
                    if (!processor.workerReport.WasWorking)
                    {
                        return;
                    }

                    var sLogRecord = this.PullAndProcessOrders();
                    timerCount++;
                    if (timerCount > 120)
                    {
                        timerCount = 0;
                        if (!string.IsNullOrWhiteSpace(sLogRecord))
                        {
                            processor.worker.LogRobotFile(sLogRecord, "robotInfo");
                        }
                    }

                    this.PullAndProcessOperations();

                }
                finally
                {
                    Monitor.Exit(processor.workerReport.UpdateLocker);
                }
            }

            /// <summary>
            /// Polls the server for each sent, live working pair older than 15 seconds; pairs with
            /// and without an exchange number take different paths. It walks an array copy, so
            /// updates made during the loop do not disturb it. Returns a log of why each pair was
            /// skipped or checked, ending with the queue dump.
            /// </summary>
            private string PullAndProcessOrders()
            {
                if (this.ActiveOrders.Count == 0)
                {
                    return string.Empty;
                } 
                System.Text.StringBuilder sLogRecord = new System.Text.StringBuilder();
                sLogRecord.AppendFormat("aoCount={0}; ", this.ActiveOrders.Count);
                foreach (var orderPair in this.ActiveOrders.ToArray())
                {
                    if (orderPair == null)
                    {
                        sLogRecord.AppendLine("orderPair == null");
                        continue;
                    }
                    sLogRecord.AppendFormat("OperationState={0}; ", orderPair.Point.OperationState);
                    if (!NonTerminalStatuses.Contains(orderPair.Point.OperationState))
                    {
                        sLogRecord.AppendLine("continue1");
                        continue;
                    }
                    var working = orderPair as SignalOrderPairWorking;
                    if (working == null || !working.Sent)
                    {
                        sLogRecord.AppendLine("!Sent");
                        continue;
                    }

                    var servertime = processor.worker.GetServerTime();
                    if ((servertime - orderPair.Point.DateTime).TotalSeconds < WaitSecondsBeforeManualProcess)
                    {
                        sLogRecord.AppendLine(string.Format("totalSec={0}; ", (servertime - orderPair.Point.DateTime).TotalSeconds));
                        continue;
                    }

                    var firstOrderPairOrder = processor.workerForSignalProcessor.GetOrderZeroNumEDocumentManually(orderPair.ClientOrderID, orderPair.NumEDocument);
                    sLogRecord.AppendFormat("orderPair.NumEDocument={0} ", orderPair.NumEDocument);
                    sLogRecord.AppendFormat("firstOrderPairOrder is null: {0} ", firstOrderPairOrder == null);
                    if (firstOrderPairOrder != null)
                    {
                        sLogRecord.AppendFormat("status = {0}, orderClientId = {1}, orderNumEDocument = {2}", firstOrderPairOrder.OrderStatus.Value, firstOrderPairOrder.ClientNumEDocument, firstOrderPairOrder.NumEDocument);
                    }
                    sLogRecord.Append(Environment.NewLine);
                    if (orderPair.NumEDocument == 0)
                    {
                        this.ProcessZeroNumEDocuments(firstOrderPairOrder, working);
                    }
                    else
                    {
                        this.ProcessNonZeroNumEDocuments(firstOrderPairOrder);
                    }
                }

                sLogRecord.AppendLine(this.LogActiveOrders());

                return sLogRecord.ToString();
            }

            /// <summary>
            /// Only a terminal server state is applied, through UpdateOrder, which also advances
            /// the queue; live orders are left for exchange events.
            /// </summary>
            private void ProcessNonZeroNumEDocuments(OrderZeroNumEDocument orderNonZeroNumEDocument)
            {
                if (orderNonZeroNumEDocument == null || orderNonZeroNumEDocument.Order == null || !orderNonZeroNumEDocument.Order.IsTerminalStatus)
                {
                    return;
                }
                UpdateOrder(orderNonZeroNumEDocument.Order);
                var str = string.Format("ProcessNonZeroNumEDocuments ClientNumEDoc={0}, NumEDoc={1}", orderNonZeroNumEDocument.Order.ClientNumEDocument, orderNonZeroNumEDocument.Order.NumEDocument);
                processor.worker.LogRobotFile(str, "robotInfo");
            }

            /// <summary>
            /// Handles a pair the exchange never numbered. If the server lacks the order, misses
            /// count only while servers are connected and the key is loaded; past 30 misses, about
            /// five minutes of ticks after the 15-second wait, the order is treated as not sent.
            /// Refused or Rejected is also treated as not sent, with the broker message. Any other
            /// known state goes through UpdateOrder without advancing the queue; no state does
            /// nothing.
            /// </summary>
            private void ProcessZeroNumEDocuments(OrderZeroNumEDocument orderZeroNumEDocument, SignalOrderPairWorking working)
            {
                if (orderZeroNumEDocument == null)
                {
                    var serversReady = processor.workerForSignalProcessor.AreServersConnected() && processor.workerForSignalProcessor.IsKeyLoaded();
                    if (!serversReady)
                    {
                        return;
                    }
                    working.NotExistsCount++;
                    if (working.NotExistsCount > 30)
                    {
                        OrderNotSent(string.Format("Заявка {0} отсутствует в системе",
                            working.ClientOrderID), working.ClientOrderID, false);
                        var str = string.Format("ProcessZeroNumEDocuments OrderNotSent (not found) ClientNumEDoc={0}, NumEDoc={1}", working.ClientOrderID, 0);
                        processor.worker.LogRobotFile(str, "robotInfo");
                    }
                    return;
                }

                if (orderZeroNumEDocument.OrderStatus.HasValue)
                {
                    if (orderZeroNumEDocument.OrderStatus.Value == OrderStatus.Refused || orderZeroNumEDocument.OrderStatus.Value == OrderStatus.Rejected)
                    {
                        OrderNotSent(
                            string.Format("Заявка {0} перешла в статус {1} ({2})",
                            working.ClientOrderID,
                            orderZeroNumEDocument.OrderStatus.Value,
                            string.Format(EnumExtensions.DescriptionAttr(orderZeroNumEDocument.BrokerErrorMessage), orderZeroNumEDocument.NumEDocument)),
                            working.ClientOrderID,
                            false);
                        var str = string.Format("ProcessZeroNumEDocuments OrderNotSent (reject) ClientNumEDoc={0}, NumEDoc={1}", working.ClientOrderID, 0);
                        processor.worker.LogRobotFile(str, "robotInfo");
                        return;
                    }
                    UpdateOrder(orderZeroNumEDocument.Order, false);
                    var str2 = string.Format("ProcessZeroNumEDocuments UpdateOrder ClientNumEDoc={0}, NumEDoc={1}", working.ClientOrderID, 0);
                    processor.worker.LogRobotFile(str2, "robotInfo");
                }
            }

            /// <summary>
            /// Fetches trades for the first live numbered pair once it is 15 seconds old, and
            /// queues them for the handler when any come back.
            /// </summary>
            private void PullAndProcessOperations()
            {
                var aop = this.ActiveOrders.FirstOrDefault(o => o.NumEDocument != 0 && NonTerminalStatuses.Contains(o.Point.OperationState));
                if (aop == null)
                {
                    return;
                }

                List<OperationEntityClient> operations = null;

                var servertime = processor.worker.GetServerTime();

                if ((servertime - aop.Point.DateTime).TotalSeconds >= WaitSecondsBeforeManualProcess)
                {
                    operations = processor.workerForSignalProcessor.GetOperationsManually(aop);
                }
                if (operations != null && operations.Count > 0)
                {
                    processor.worker.LogRobotFile(string.Format("pullOperations ClientNumEDoc={0}, NumEDoc={1}, found={2}",
                        aop.ClientOrderID, aop.NumEDocument,
                        operations == null ? "null" : operations.Count.ToString()),
                        "robotInfo"
                        );
                    ProcessOperations(operations);
                }
            }

            /// <summary>
            /// Only enqueues; ProcessOperationQueueHandler applies the list.
            /// </summary>
            public void ProcessOperations(List<OperationEntityClient> operations)
            {
                ProcessOperationQueue.Enqueue(operations);
            }

            /// <summary>
            /// Applies operations in ExtOperNo order; those with no external number are only
            /// logged. Each new number that matches a queued working order's exchange number is
            /// remembered, logged and recorded through UpdateSignal. Repeats and unmatched
            /// operations are skipped. Afterwards DoCheckOrders runs even if an exception was
            /// logged, and a recorded trade logs and saves the queue. Success is always reported to
            /// the queue.
            /// </summary>
            private QueueOperationResult ProcessOperationQueueHandler(List<OperationEntityClient> operations)
            {
                var isOperationsHaveNewTrade = false; //If operations have new trade

                try
                {
                    var oo = from o in operations
                             where o.ExtOperNo != 0
                             orderby o.ExtOperNo
                             select o;

                    var operationsWithExtNo = oo.ToList(); //with external operation number

                    var operationsZero = operations.Where(o => o.ExtOperNo == 0).ToList(); //with zero external operation number

                    if (operationsZero.Count > 0)
                    {
                        foreach (var item in operationsZero)
                        {
                            processor.worker.LogRobotFile($"Zero_Ext_Oper_No IdSubAccount={item.IdSubAccount}, ExtOperNo={item.ExtOperNo}, NumEDoc={item.NumEDocument}", "robotInfo");
                        }
                    }

                    // Logged only as a trace of a pair still waiting for its exchange number.
                    var zeroNumEDocumentAop = this.ActiveOrders.FirstOrDefault(o => o.NumEDocument == 0);

                    if (zeroNumEDocumentAop != null)
                    {
                        processor.worker.LogRobotFile(string.Format("ZeroNumEDocument NumEDoc={0}, ClientNum={1}"
                            , zeroNumEDocumentAop.NumEDocument, zeroNumEDocumentAop.ClientOrderID), "robotInfo");
                    }

                    foreach (var operation in operationsWithExtNo)
                    {
                        if (!this.realTrades.Contains(operation.ExtOperNo))
                        {
                            // Matches only working pairs whose order carries the operation's
                            // non-zero exchange number.
                            var realPair = this.ActiveOrders.FirstOrDefault(o => o is SignalOrderPairWorking && ((o as SignalOrderPairWorking).Order.NumEDocument == operation.NumEDocument && operation.NumEDocument != 0)) as SignalOrderPairWorking; // выбираем реальную заявку

                            if (realPair != null)
                            {
                                processor.worker.LogRobotFile(string.Format("ProcessOperation IdSubAccount={0}, ExtOperNo={1}, NumEDoc={2}"
                                    , operation.IdSubAccount, operation.ExtOperNo, operation.NumEDocument), "robotInfo");
                                // The number is marked seen before the state is applied, so a
                                // failure further down does not make the same operation count
                                // again later.
                                this.realTrades.Add(operation.ExtOperNo);
                                realPair.Sent = true;

                                var size = (int)operation.Quantity;
                                var type = realPair.Order.BuySell == OrderDirection.Buy ? "покупку" : "продажу";
                                processor.worker.Log(string.Format("Совершена сделка №{0} на {1} {2}шт", operation.IdOperation, type, size)
                                    , RobotMessageCategory.Warning
                                    , RobotMessageInitiator.System
                                );

                                // State after this trade. For PartFilled, Refused, Rejected or
                                // PartialAccept, the point is fulfilled once its rest minus this
                                // trade reaches the order's rest: rest 10, trade 4 and order rest
                                // 6 give Fulfilled, while order rest 3 gives PartlyExecuted. For
                                // other statuses it is fulfilled when rest minus the trade reaches
                                // zero.
                                var sizeRest = realPair.Point.OperationRest;
                                var sate = enumOperationState.PartlyExecuted;

                                switch (realPair.Order.IdOrderStatus)
                                {
                                    case OrderStatus.PartFilled:
                                    case OrderStatus.Refused:
                                    case OrderStatus.Rejected:
                                    case OrderStatus.PartialAccept:
                                        sate = sizeRest - size > realPair.Order.Rest
                                            ? enumOperationState.PartlyExecuted
                                            : enumOperationState.Fulfilled;
                                        break;

                                    default:
                                        sate = sizeRest - size > 0
                                            ? enumOperationState.PartlyExecuted
                                            : enumOperationState.Fulfilled;
                                        break;
                                }

                                processor.StrategyLogger.WriteActiveOrders(LogActiveOrders(), "BEFORE PROCESS OPERATIONS" );
                                // ExtOperNo becomes the trade's real operation id, which
                                // LoadTrades feeds back into realTrades.
                                processor.UpdateSignal(realPair.Point.SignalID, sate,
                                    operation.TimeOperation,
                                    operation.Price,
                                    (int)operation.Quantity,
                                    operation.NumEDocument,
                                    operation.ExtOperNo
                                );
                                isOperationsHaveNewTrade = true;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("ProcessOperationQueueHandler", ex, "error");
                }

                //After operation will have been reflected in control system we must check outstanding orders
                DoCheckOrders();
                if (isOperationsHaveNewTrade)
                {
                    processor.StrategyLogger.WriteActiveOrders(LogActiveOrders(), "AFTER PROCESS OPERATIONS");
                    processor.SaveActiveOrders();
                }

                return QueueOperationResult.NoErrors;
            }

            /// <summary>
            /// Stops polling; the queues are left as they are.
            /// </summary>
            public void Dispose()
            {
                pullOperationsTimer.Stop();
                pullOperationsTimer.Elapsed -= pullOperationsTimer_Elapsed;
            }

            /// <summary>
            /// True when any active pair is in a working state, which makes ProcessSignal kill
            /// before queueing.
            /// </summary>
            public bool NeedKillActiveOrders()
            {
                var aop = this.ActiveOrders.FirstOrDefault(ao => workingStatuses.Contains(ao.Point.OperationState));
                return aop != null;
            }

            /// <summary>
            /// Replaces the set of seen operations with a copy of the loaded ids.
            /// </summary>
            public void InitTrades(HashSet<long> realTrades)
            {
                this.realTrades = new HashSet<long>(realTrades);
            }
        }

        /// <summary>
        /// Processor for tests and advisers without an exchange: fills come from
        /// ProcessActiveOrders and ProcessNextBar, and the exchange callbacks do nothing.
        /// </summary>
        private class EmulatorActiveOrderProcessor : IActiveOrderProcessor, IDisposable
        {
            private SignalProcessor processor;

            public ConcurrentQueue<ISignalOrderPair> ActiveOrders { get; private set; }
            private ConcurrentQueue<ISignalOrderPair> PostponedOrders { get; set; }
            public ReadOnlyCollection<AvailableActions> ClearPostponedQueueActions = new List<AvailableActions>
            {
                AvailableActions.Buy
                ,AvailableActions.BuyLong
                ,AvailableActions.BuyShort
                ,AvailableActions.Sell
                ,AvailableActions.SellLong
                ,AvailableActions.SellShort
                ,AvailableActions.ClosePosition
            }.AsReadOnly();

            private string lastLogString = string.Empty;

            public EmulatorActiveOrderProcessor(SignalProcessor processor)
            {
                this.processor = processor;
                this.ActiveOrdersDequeueLocker = new object();
                this.ActiveOrders = new ConcurrentQueue<ISignalOrderPair>();
                this.PostponedOrders = new ConcurrentQueue<ISignalOrderPair>();
            }

            /// <summary>
            /// Only ClearActiveOrders is honoured; other flags leave the queues unchanged.
            /// </summary>
            public void KillActiveOrders(KillActiveOrdersObject killActiceOrders)
            {
                if (killActiceOrders.ClearActiveOrders)
                {
                    lock (ActiveOrdersDequeueLocker)
                    {
                        ISignalOrderPair o;
                        while (this.ActiveOrders.TryDequeue(out o)) { }
                        while (this.PostponedOrders.TryDequeue(out o)) { }
                    }
                }
            }

            /// <summary>
            /// Like the real version, except that a flushing action drops every pending request,
            /// stops included, and the warning is logged only in adviser runs.
            /// </summary>
            public void ProcessWaitingOrder(AvailableActions action, SignalPriceType priceType, double value, int quantity, DateTime time, double? priceAdditional)
            {
                var pair = new SignalOrderPairPostpone(priceType, action, action, time, priceAdditional, false);

                pair.Update(quantity, value);
                if (this.ClearPostponedQueueActions.Contains(action))
                {
                    ISignalOrderPair o;
                    Dictionary<string, int> dict = new Dictionary<string, int>();
                    string name = null;
                    while (this.PostponedOrders.TryDequeue(out o))
                    {
                        name = o.GetShortName();
                        if (!dict.ContainsKey(name))
                        {
                            dict.Add(name, 0);
                        }
                        dict[name] = dict[name] + 1;
                    }

                    if (dict.Count > 0 && processor.workerReport.IsAdviser)
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder("Очередь отложенных сигналов очищена: ");
                        foreach (var key in dict.Keys)
                        {
                            sb.AppendFormat("{0} {1}шт,", key, dict[key]);
                        }
                        processor.worker.Log(sb.ToString().TrimEnd(','), RobotMessageCategory.Warning, RobotMessageInitiator.System);
                    }
                }

                PostponedOrders.Enqueue(pair);
            }

            /// <summary>
            /// Reads current prices from the worker under the queue lock and runs the internal
            /// check with them.
            /// </summary>
            public void DoCheckOrders()
            {
                lock (ActiveOrdersDequeueLocker)
                {
                    CloseBuySellDate bidAsk = processor.workerForSignalProcessor.GetCloseBuySellDateTime();
                    DoCheckOrdersInternal(bidAsk);
                }
            }

            /// <summary>
            /// Drops head pairs until one is Sent or WaitExecution, then lets ProcessActiveOrders
            /// activate or fill pairs at the given quotes. If no pair other than the placed stop is
            /// still Sent, one postponed request becomes active pairs and the check repeats with
            /// the same quotes. Every level of the recursion ends by saving, which returns at once
            /// in tests.
            /// </summary>
            private void DoCheckOrdersInternal(CloseBuySellDate bidAsk)
            {
                ISignalOrderPair activeOrder = null;
                while (this.ActiveOrders.TryPeek(out activeOrder))
                {
                    if (activeOrder.Point.OperationState == enumOperationState.Sent || activeOrder.Point.OperationState == enumOperationState.WaitExecution)
                        break;
                    this.ActiveOrders.TryDequeue(out activeOrder);
                }

                processor.ProcessActiveOrders(bidAsk.LastPrice, bidAsk.Ask, bidAsk.Bid, bidAsk.LastUpdate, bidAsk.IsTrading);

                LogActiveOrders();

                var aop = processor.GetStop();
                // Except removes the placed stop from consideration; a null stop removes nothing.
                var activeStops = this.ActiveOrders.Except(new List<ISignalOrderPair> { aop });

                if (activeStops.Count(ao => ao.Point.OperationState == enumOperationState.Sent) == 0)
                {
                    ISignalOrderPair postponedOrder;
                    if (this.PostponedOrders.TryDequeue(out postponedOrder))
                    {
                        processor.AddActiveOrder(postponedOrder);
                        DoCheckOrdersInternal(bidAsk);
                    }
                }

                processor.SaveActiveOrders();
            }

            /// <summary>
            /// Emulated runs get no exchange order updates, so there is nothing to do.
            /// </summary>
            public void UpdateOrder(OrderEntityEx orderUpdate, bool doCheckOrders = true)
            {
            }

            /// <summary>
            /// Emulated runs get no exchange operations, so there is nothing to do.
            /// </summary>
            public void ProcessOperations(List<OperationEntityClient> operations)
            {
            }

            /// <summary>
            /// Same dump as the real processor, without order numbers, and empty outside adviser
            /// runs; the last text is kept in lastLogString.
            /// </summary>
            public string LogActiveOrders(ISignalOrderPair pair = null)
            {
                if (!processor.workerReport.IsAdviser)
                {
                    return string.Empty;
                }

                string str = string.Empty;
                str += "\n-----------------------ao----------------------";
                foreach (var ao in this.ActiveOrders)
                {
                    if (pair == null || ao == pair)
                    {
                        str += "\n" + string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t", ao.Point.SignalID, ao.OrderType,
                        ao.BuySell, ao.Price, ao.Sent, ao.Point.OperationState, ao.GetType().Name);
                        str += string.Format("{0}/{1}", ao.Quantity, ao.OrderRest);

                    }
                }
                str += "\n-----------------------pp----------------------";
                foreach (var ao in this.PostponedOrders)
                {
                    if (pair == null || ao == pair)
                    {
                        str += "\n" + string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t", ao.Point.SignalID, ao.OrderType, ao.BuySell, ao.Price, ao.Sent, ao.Point.OperationState, ao.GetType().Name);
                    }
                }

                str += "\n-----------------------------------------------";
                if (lastLogString != str)
                {
                    lastLogString = str;
                }

                return str;
            }

            /// <summary>
            /// Emulated orders are never rejected by an exchange, so there is nothing to do.
            /// </summary>
            public void OrderNotSent(string errorText, string clientNumEDocument, bool doCheckOrders = true)
            {
            }

            public object ActiveOrdersDequeueLocker { get; private set; }

            /// <summary>
            /// Only pairs still in the Sent state count as needing a kill here.
            /// </summary>
            public bool NeedKillActiveOrders()
            {
                var aop = this.ActiveOrders.FirstOrDefault(ao => ao.Point.OperationState == enumOperationState.Sent);
                return aop != null;
            }

            /// <summary>
            /// Nothing to release; there is no timer.
            /// </summary>
            public void Dispose() {}

            /// <summary>
            /// Emulated runs have no exchange operations to track.
            /// </summary>
            public void InitTrades(HashSet<long> realTrades) {}

            /// <summary>
            /// The first live pair decides the flags, with no executed-quantity check, so
            /// WaitingOperations never appears here.
            /// </summary>
            public WaitingOrderStatus GetOrderStatus()
            {
                var aop = this.ActiveOrders.FirstOrDefault(o => NonTerminalStatuses.Contains(o.Point.OperationState));
                if (aop == null)
                {
                    return WaitingOrderStatus.None;
                }
                WaitingOrderStatus stat = (aop.BuySell == OrderDirection.Buy ? WaitingOrderStatus.ByingOrder : WaitingOrderStatus.SellingOrder);
                return WaitingOrderStatus.ActiveOrder | stat;
            }
        }

        /// <summary>
        /// What SignalProcessor needs from a queue processor: the active queue and its lock,
        /// request queueing and advancing, kill handling, and the exchange callbacks.
        /// </summary>
        private interface IActiveOrderProcessor : IDisposable
        {
            void DoCheckOrders();

            void OrderNotSent(string errorText, string clientNumEDocument, bool doCheckOrders = true);

            void ProcessOperations(List<OperationEntityClient> operations);

            void UpdateOrder(OrderEntityEx orderUpdate, bool doCheckOrders = true);

            void ProcessWaitingOrder(AvailableActions action, SignalPriceType priceType, double value, int quantity, DateTime time, double? priceAdditional = null);

            void KillActiveOrders(KillActiveOrdersObject killActiceOrders);

            /// <summary>
            /// Lock that callers hold while walking or dequeuing the active queue, both inside the
            /// processor and from SignalProcessor.
            /// </summary>
            object ActiveOrdersDequeueLocker { get; }

            ConcurrentQueue<ISignalOrderPair> ActiveOrders { get; }

            bool NeedKillActiveOrders();

            void InitTrades(HashSet<long> realTrades);

            string LogActiveOrders(ISignalOrderPair pair = null);

            WaitingOrderStatus GetOrderStatus();
        }
    }
}
