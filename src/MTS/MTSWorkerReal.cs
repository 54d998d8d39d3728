using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA.Script;
using RobotMessageCategory = SELRABEX.Common.DataStructures.RobotMessageCategory;
using RobotMessageInitiator = SELRABEX.Common.DataStructures.RobotMessageInitiator;

namespace MTS
{
    /// <summary>
    /// Robot that trades for real: its orders go to the trading server through the order manager
    /// (RealOrderManager: OrderSendManager and OrdersManager of Core), and fills come back as
    /// operations to the signal processor.
    /// </summary>
    public class MTSWorkerReal : MTSWorker
    {
        private readonly IOrderManager orderManager;

        public MTSWorkerReal(WorkerHelper.WorkerConstructorParams workerConstructorParams, IOrderManager orderManager = null, MTSWorker template = null)
            : base(template)
        {
            this.orderManager = orderManager ?? new RealOrderManager();
            SetStrategyName(workerConstructorParams.StrategyName, true);
            StartCapital = 0;
            SignalsCountDb = workerConstructorParams.SignalsCountDb;
            _stateOfWork = workerConstructorParams.WorkingState;
        }

        public override WorkingModes WorkingMode
        {
            get { return WorkingModes.Real; }
        }

        public override bool IsReal
        {
            get { return true; }
        }

        protected override void CreateStrategy()
        {
            base.CreateStrategy();
            if (Strategy != null && TradingSecurity != null && IdSubAccount != 0)
            {
                Strategy.Setup(MtsObjectsFactory.Instance.GetPositionDataAccess(TradingSecurity.IdFI, IdSubAccount));
            }
        }

        public override void ProcessSignal(DateTime time, double price, AvailableActions action, int quantity, bool stop = false)
        {
            base.ProcessSignal(time, price, action, quantity, stop);
            InitializeTradingSecurityIfNeed();
            if (stop)
            {
                StateOfWork = WorkingStates.FinishOrdersForEndStoping;
            }

            price = ADUtils.Round(price, GetPriceStep());
            signalProcessor.ProcessSignal(time, price, action, quantity, stop);
        }

        /// <summary>
        /// Creates the exchange order for the signal, marked with the robot id; null when the
        /// order can't be made (the signal then stays unsent). The signal's shares go out as
        /// whole lots (fewer than a lot make no order); the robot's own order keeps shares, as
        /// the fills come.
        /// </summary>
        public override ISignalOrderPair GetSignalOrderPair(SignalPoint signalPoint, OrderDirection orderDirection, OrderType ordType, LifeTime lifeTime)
        {
            var prices = new[] { signalPoint.OrderPrice };
            int lots = signalPoint.OperationSize / Math.Max(1, TradingSecurity.LotSize);
            ClientOrderEntity clientOrder = lots == 0 ? null : orderManager.TryCreateOrder(ordType, orderDirection, TradingSecurity.IdFI, IdSubAccount,
                lots, prices, true, lifeTime);
            if (clientOrder == null)
            {
                Log($"Не удалось создать заявку по сигналу {signalPoint.SignalID}", RobotMessageCategory.Error, RobotMessageInitiator.ServerComponent);
                return null;
            }
            // the server's order is marked with the robot, so the robot finds it among the orders
            clientOrder.ClientNumStrategy = MTSID;

            var order = new OrderEntity
            {
                IdOrderType = clientOrder.IdOrderType,
                BuySell = clientOrder.BuySell,
                Price = clientOrder.LimitPrice,
                Quantity = signalPoint.OperationSize,
                Rest = signalPoint.OperationSize,
                ClientNumStrategy = MTSID
            };
            return new SignalOrderPairWorking(signalPoint, order, clientOrder);
        }

        /// <summary>
        /// A saved order the server numbered, as sent: the server's updates of it replace the order.
        /// </summary>
        protected override ISignalOrderPair GetSavedOrderPair(SignalPoint signal, ActiveOrderParameters saved)
        {
            if (string.IsNullOrEmpty(saved.ClientNumEDocument) && saved.NumEDocument == 0)
            {
                return null;
            }

            var order = new OrderEntity
            {
                ClientNumEDocument = saved.ClientNumEDocument,
                NumEDocument = saved.NumEDocument,
                BuySell = saved.BuySell,
                Price = signal.OrderPrice,
                Quantity = saved.Quantity,
                Rest = signal.OperationRest,
                ClientNumStrategy = MTSID
            };
            return new SignalOrderPairWorking(signal, order, null) { Sent = true };
        }

        /// <summary>
        /// Sends the pair's order; the client number the server gives is kept on the order.
        /// </summary>
        public override void SendRealOrder(ISignalOrderPair order)
        {
            var working = order as SignalOrderPairWorking;
            if (working == null)
            {
                return;
            }

            string clientNumEDocument = orderManager.SendOrder(working.ClientOrder, false);
            working.Order.ClientNumEDocument = clientNumEDocument;
            working.Sent = true;
        }

        /// <summary>
        /// Cancels the robot's orders on the server, except the stop that is to stay; their pairs
        /// stay until the server answers (a fill that comes before the cancel still counts), and
        /// the postponed signals are dropped up to a close of the position.
        /// </summary>
        public override KillActiveOrdersObject DoKillActiveOrders(ISignalOrderPair signalOrderPair = null, List<ISignalOrderPair> ordersZeroNumEDocument = null)
        {
            long except = signalOrderPair != null ? signalOrderPair.NumEDocument : -1;
            List<long> killed = orderManager.KillOrderByClientNumStrategy(MTSID, except);
            return new KillActiveOrdersObject(false, killed, true);
        }

        public override List<OperationEntityClient> GetOperationsManually(ISignalOrderPair activeOrder)
        {
            return orderManager.GetOperationsManually(activeOrder);
        }

        public override OrderZeroNumEDocument GetOrderZeroNumEDocumentManually(string clientNumEDocument, long numEDocument)
        {
            return orderManager.GetOrderZeroNumEDocument(clientNumEDocument, numEDocument, MTSID);
        }

        /// <summary>
        /// The live stop's prices as the server holds them.
        /// </summary>
        public override void FillStopParams(ISignalOrderPair stop, ActiveOrderParameters stopParams)
        {
            var prices = orderManager.GetCurrentStopPriceAndStopPrice(stop.NumEDocument);
            if (prices == null)
            {
                return;
            }

            stopParams.NumEDocument = stop.NumEDocument;
            stopParams.ClientNumEDocument = stop.ClientOrderID;
            stopParams.CurrentStopPrice = prices.Item2;
            stopParams.StopDelta = prices.Item3;
        }

        public override bool AreServersConnected()
        {
            return orderManager.AreServersConnected();
        }

        public override bool IsKeyLoaded()
        {
            return orderManager.IsKeyLoaded();
        }

        protected override bool AreOrdersLoaded()
        {
            return orderManager.AreOrdersLoaded();
        }

        public override DateTime GetServerTime()
        {
            return dataStorageAccess.GetServerTime();
        }

        public override void CurrentStateChangedPostAction(SignalPoint signal)
        {
            reportProcessor.RebuildCurrentReport();
        }
    }
}
