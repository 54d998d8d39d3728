/*
 * Runs a trading script in adviser mode. It always reports Visualization mode and recalculates the
 * script's signals on each quote for its own security. When chat notification is on, it can pass
 * recommendations, cancellations and messages to a broker report sender. QuotesUpdated feeds the
 * current High/Low and the quote into the signal processor under two locks, and drops updates that
 * arrive while a calculation is still running. The lastUpdate field is shared by QuotesUpdated,
 * GetCloseBuySellDateTime and Stop, which resets it. The sender exists only after NotifyChat has
 * been set to true, so every use of it is guarded by NotifyChat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using MTS.WorkerHelper;
using TA;
using TA.Script;

namespace MTS
{
    public class MTSWorkerAdviser : MTSWorker
    {
        /// <summary>
        /// Created by the NotifyChat setter and stays null until chat notification is first turned
        /// on.
        /// </summary>
        BrokerReportSender brokerReportSender;
        bool notifyChat;
        /// <summary>
        /// Server time of the last quote that reached the signal processor; MinValue means none has
        /// since construction or the last Stop.
        /// </summary>
        DateTime lastUpdate = DateTime.MinValue;
        /// <summary>
        /// Taken only with Monitor.TryEnter, so an update that finds it held is dropped instead of
        /// waiting.
        /// </summary>
        readonly object lockQuotesUpdated = new object();

        /// <summary>
        /// Starts from zero capital and takes the signal count and working state from the
        /// parameters; the state is written to the backing field directly, not through StateOfWork.
        /// </summary>
        public MTSWorkerAdviser(WorkerHelper.WorkerConstructorParams workerConstructorParams, MTSWorker template = null)
            : base(template)
        {

            SetStrategyName(workerConstructorParams.StrategyName, true);
            StartCapital = 0;
            SignalsCountDb = workerConstructorParams.SignalsCountDb;
            _stateOfWork = workerConstructorParams.WorkingState;
        }

        public override bool NotifyChat
        {
            get { return this.notifyChat; }
            set 
            { 
                // Each assignment of true creates a fresh sender and replaces any earlier one;
                // setting false keeps the existing sender, but every use checks NotifyChat first.
                this.notifyChat = value;
                if (value)
                {
                    this.brokerReportSender = new BrokerReportSender();
                }
            }
        }

        public override TA.Script.WorkingModes WorkingMode
        {
            get
            {
                return WorkingModes.Visualization;
            }
        }

        public override bool IsAdviser
        {
            get
            {
                return true;
            }
        }

        public override void Log(string text, RobotMessageCategory category, RobotMessageInitiator initiator)
        {
            this.Logger.LogToMessages(text, category, initiator, this.MTSID);
        }

        public override void LogCurrentPosition()
        {
            // The number of decimal places follows the digit count of the lot size: a lot size of
            // 10 gives "N2", a lot size of 1 gives "N1".
            string floatingPoint = string.Format("N{0}", this.TradingSecurity.LotSize.ToString().Length); ;
            string priceFormatted = this.AveragePrice.ToString(floatingPoint).Replace(',', '.');
            string message = string.Format("Инструмент {0}. Советник: {1}шт ({2}р.)", this.GetSecurityCodeWithTimeframeName(), this.CurrentPosition, priceFormatted);
            this.Log(message, RobotMessageCategory.Info, RobotMessageInitiator.ServerComponent);
        }

        protected override void CreateStrategy()
        {
            //запускаем алгоритм
            this.Strategy = this.ScriptToExecute.CreateObject(TA.SoundManager.Instance, LazyMessagesManager.Instance) as ScriptedStrategy;

            // The strategy gets position data only when a security and a non-zero sub-account are
            // known; otherwise Setup is not called.
            if (this.TradingSecurity != null && this.IdSubAccount != 0)
            {
                var positionDataAccess = MtsObjectsFactory.Instance.GetPositionDataAccess(this.TradingSecurity.IdFI, this.IdSubAccount);
                Strategy.Setup(positionDataAccess);
            }
        }

        public override CloseBuySellDate GetCloseBuySellDateTime()
        {
            // Ask and Bid are rounded to the security's price step but the last trade price is
            // not; LastUpdate falls back to the current server time when no quote has been
            // processed since construction or Stop.
            CloseBuySellDate closeBuySellDate = new CloseBuySellDate
            {
                LastPrice = GetPrice(this.TradingSecurity.IdFI, PriceControlType.Trade),
                Ask = ADUtils.Round(GetPrice(this.TradingSecurity.IdFI, PriceControlType.Ask), this.TradingSecurity.PriceStep),
                Bid = ADUtils.Round(GetPrice(this.TradingSecurity.IdFI, PriceControlType.Bid), this.TradingSecurity.PriceStep),
                LastUpdate = this.lastUpdate != DateTime.MinValue ? this.lastUpdate : GetServerTime(),
                IsTrading = this.Strategy.GetTradeStatus(this.TradingSecurity.IdFI) == TradePeriodType.Trading
            };

            return closeBuySellDate;
        }

        public override bool QuotesUpdated(SELRABEX.Common.DataStructures.FinInfoEntity update)
        {
            // Quotes for other instruments are ignored, and so is every quote while
            // TradingSecurity is null, because null never equals update.IdFI.
            if (TradingSecurity?.IdFI != update.IdFI)
            {
                return false;
            }

            // its bars follow the quotes as a robot's do (without, the script ran only at the start)
            base.QuotesUpdated(update);

            // A quote that arrives while an earlier one is still being calculated returns false at
            // once; the base update above has already run for it.
            if (!System.Threading.Monitor.TryEnter(lockQuotesUpdated))
            {
                return false;
            }

            try
            {
                //Чтобы визуализация не подтормаживала при расчете из-за высокой нагрузки обновлений котировоки и истории - игнорируем расчет, если предыдущий не закончился
                if (StateOfWork != WorkingStates.RobotStarted && StateOfWork != WorkingStates.FinishOrdersForEndStoping
                    && GetActiveOrders(true).Count == 0)
                {
                    // With the robot neither started nor finishing its stop, and no active orders,
                    // there is nothing to compute, so the quote counts as handled.
                    return true;
                }

                //Если скрипт не инициализирован - выходим. Следующее обновление котировки обработает скрипт и визуализацию
                if (!this.Strategy.IsReady)
                {
                    return false;
                }

                lock (this.updateLocker)
                {
                    this.lastUpdate = GetServerTime();
                    // High and Low are read at index 0 of the default input; a NaN or zero value
                    // means the current bar can't be used yet.
                    double high = this.Strategy.GetValueFromInputs(this.Strategy.DefaultInput, "High", 0);
                    double low = this.Strategy.GetValueFromInputs(this.Strategy.DefaultInput, "Low", 0);
                    if (double.IsNaN(high) || double.IsNaN(low) || high == 0 || low == 0)
                    {
                        return false;
                    }
                    // The same server time is used as both bar times; the bar is processed before
                    // active orders are checked against the new Last, Ask and Bid.
                    this.signalProcessor.ProcessNextBar(this.lastUpdate, this.lastUpdate, high, low, update.Bid, update.Ask, update.Last, 0, true, true);
                    this.signalProcessor.ProcessActiveOrders(update.Last, update.Ask, update.Bid, this.lastUpdate, this.Strategy.GetTradeStatus(this.TradingSecurity.IdFI) == TradePeriodType.Trading);
                }
            }
            finally
            {
                // Released on every path, including the early returns inside the try.
                System.Threading.Monitor.Exit(lockQuotesUpdated);
            }

            return true;
        }

        public override bool Stop(bool killOrders = true, bool leaveStop = false)
        {
            this.lastUpdate = DateTime.MinValue;
            // leaveStop is always passed to the base as false, whatever the caller asked for.
            return base.Stop(killOrders, false);
        }

        public override DateTime GetServerTime()
        {
            return dataStorageAccess.GetServerTime();
        }

        #region ISignalSource
        public override void ProcessSignal(DateTime time, double price, AvailableActions action, int quantity, bool stop = false)
        {
            base.ProcessSignal(time, price, action, quantity, stop);

            // Runs before the price is rounded with GetPriceStep.
            InitializeTradingSecurityIfNeed();

            if (stop)
            {
                // A stop signal moves the worker into FinishOrdersForEndStoping, a state in which
                // QuotesUpdated keeps calculating even without active orders.
                this.StateOfWork = WorkingStates.FinishOrdersForEndStoping;
            }

            price = ADUtils.Round(price, GetPriceStep());
            signalProcessor.ProcessSignal(time, price, action, quantity, stop);
        }

        public override ISignalOrderPair GetSignalOrderPair(SignalPoint signalPoint, OrderDirection orderDirection, 
            OrderType ordType, LifeTime lifeTime) 
        {
            var signalOrderPair = base.GetSignalOrderPair(signalPoint, orderDirection, ordType, lifeTime);

            if (NotifyChat)
            {
                double lastPrice = ADUtils.Round(GetPrice(this.TradingSecurity.IdFI, PriceControlType.Trade), this.TradingSecurity.PriceStep);
                // The recommendation always carries LifeTime.Day, not the lifeTime of the order
                // pair, together with a last price rounded to the price step.
                this.brokerReportSender.SendRecommendation(signalPoint, orderDirection, ordType, LifeTime.Day, 
                    this.TradingSecurity, lastPrice, this.IdSubAccount);
            }

            return signalOrderPair;
        }

        public override KillActiveOrdersObject DoKillActiveOrders(ISignalOrderPair signalOrderPair = null,
            List<ISignalOrderPair> ordersZeroNumEDocument = null)
        {
            if (NotifyChat)
            {
                // Cancellations are sent before the base call kills the orders; only orders still
                // in the Active operation state whose signal is known to the signal processor get
                // one.
                var aciveOrders = GetActiveOrders(false).Where(ao => ao.OperationState == enumOperationState.Active).ToList();
                foreach (var activeOrder in aciveOrders)
                {
                    if (this.signalProcessor.Signals.ContainsKey(activeOrder.SignalId))
                    {
                        SignalPoint signal = this.signalProcessor.Signals[activeOrder.SignalId];
                        this.brokerReportSender.CancelRecommendation(signal);
                    }
                }
            }

            return base.DoKillActiveOrders(signalOrderPair, ordersZeroNumEDocument);
        }

        public override void NotifyInChat(string message)
        {
            if (!NotifyChat)
            {
                return;
            }

            // Strategy name, symbol, local time as day, month and hours:minutes, then the text.
            string messageToBroker = string.Format("{0} {1} {2:dd MMM HH:mm} {3}", this.StrategyName, this.SymbolObject, DateTime.Now, message);
            this.brokerReportSender.SendMessage(messageToBroker);
        }

        public override void CurrentStateChangedPostAction(SignalPoint signal)
        {
            // Each state change of a signal rebuilds the current report.
            reportProcessor.RebuildCurrentReport();
        }
        #endregion
    }
}
