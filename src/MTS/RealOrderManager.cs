/*
 * Implements IOrderManager for live trading by passing each call to the process-wide order,
 * operation, connection and signing managers. Orders are built with a sub-account code looked up
 * from its id, and are sent marked as coming from a trading signal. They are later found again by
 * exchange document number or by client document number. The remaining methods report readiness:
 * front-end connections, the signing key and the initial order load.
 */
namespace MTS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SELRABEX.Common.DataStructures;

    using Core;
    using Core.Enums.MetricaEnums;
    using Core.Helpers;
    using Core.Model.InvestIdea;


    public class RealOrderManager : IOrderManager
    {
        #region Public Methods and Operators

        public ClientOrderEntity TryCreateOrder(
            OrderType ordType, OrderDirection orderDirection, int idfi, int idSubAccount,
            long qty, double[] prices, bool useLot = true, LifeTime idLifeTime = LifeTime.GoodTillCancel)
        {
            // OrderSendManager receives the sub-account code rather than the id; the other
            // arguments pass through unchanged.
            var subAccountCode = DataStorageSharedHelper.GetCodeBySubAccountId(idSubAccount, false);
            return OrderSendManager.TryCreateOrder(ordType, orderDirection, idfi, subAccountCode, qty, prices, useLot, idLifeTime);
        }

        public bool SetOrderLifeTime(LifeTime idLifeTime, ClientOrderEntity editOrder, DateTime? withdrawTime = null)
        {
            return Core.OrderSendManager.SetOrderLifeTime(idLifeTime, editOrder, withdrawTime);
        }

        public String SendOrder(ClientOrderEntity newOrderEntity, bool userCommand)
        {
            // Every order sent here is tagged OrderSendFrom.TradingSignal, and the two trailing
            // arguments are always null.
            return OrderSendManager.SendOrder(newOrderEntity, userCommand, OrderSendFrom.TradingSignal, null, null);
        }

        public List<OperationEntityClient> GetOperationsManually(ISignalOrderPair activeOrder)
        {
            var order = activeOrder as SignalOrderPairWorking;
            // Returns null, not an empty list, when the pair is not a SignalOrderPairWorking, has
            // no order, or its order's document number is 0.
            if (order == null || order.Order == null || order.Order.NumEDocument == 0)
            {
                return null;
            }

            return OperationsManager.Instance.GetOperationsByNumEDocument(order.Order.NumEDocument).ToList();
        }

        public Tuple<double, double, double> GetCurrentStopPriceAndStopPrice(long numEDocument)
        {
            var order = OrdersManager.Instance[numEDocument];
            if (order == null)
            {
                return null;
            }
            if (!order.IsActive())
            {
                return null;
            }

            // The tuple holds the price, the stop price and the distance between the limit and
            // stop prices; for example, a limit of 101.5 and a stop of 100 give 1.5, and the
            // absolute value keeps it positive for either direction. Unknown or inactive orders
            // give null.
            var slippage = Math.Abs(order.LimitPriceWithMask - order.StopPrice);
            return new Tuple<double, double, double>(order.Price, order.StopPrice, slippage);
        }

        public List<long> KillOrderByClientNumStrategy(int MTSID, long exceptNumEDocument = -1)
        {
            return OrdersManager.Instance.KillOrderByClientNumStrategy(MTSID, exceptNumEDocument);
        }

        public bool IsOrderExists(TA.SignalOrderPairInfo activeOrder)
        {
            return OrdersManager.Instance[activeOrder.NumEDocument] != null;
        }

        public OrderZeroNumEDocument GetOrderZeroNumEDocument(string clientNumEDocument, long numEDocument, int mtsId)
        {
            OrderZeroNumEDocument result = null;
            OrderEntityEx order = null;

            // Zero means there is no exchange document number, so only the client-number lookup
            // below is tried.
            if (numEDocument != 0)
            {
                order = OrdersManager.Instance[numEDocument]; //Ищем активный ордер по NumEDocument    
            }

            if (order == null)
            {
                //Ищем ордер по clientNumEDocument. Если ордер найден, проверяем, что принадлежит текущему MTSId
                order = OrdersManager.Instance.GetOrderByClientNumEDocument(clientNumEDocument);
                // Only an order found by client number is checked against mtsId; one that belongs
                // to another strategy is discarded.
                if (order != null && order.ClientNumStrategy != mtsId)
                {
                    order = null;
                }
            }

            // The result stays null when neither lookup finds an order.
            if (order != null)
            {
                result = new OrderZeroNumEDocument(clientNumEDocument);
                result.OrderStatus = order.IdOrderStatusWithMask;
                result.BrokerErrorMessage = order.BrokerErrorCodeWithMask;
                result.NumEDocument = order.NumEDocument;
                result.Order = order;
            }

            return result;
        }

        public bool AreServersConnected()
        {
            int connectedCount = 0;

            foreach (var frontEnd in ConnectionManager.Instance.FrontEnds.Values)
            {
                if (frontEnd != null)
                {
                    if (frontEnd.Status == ConnectionStatus.Online || frontEnd.Status == ConnectionStatus.Identified)
                    {
                        connectedCount++;
                    }
                }
            }

            // True only when there is at least one front end and every one is Online or
            // Identified. Null entries are never counted, so a single null or offline entry makes
            // it false: 2 of 3 online gives false, and no front ends at all also gives false.
            return connectedCount > 0 && connectedCount == ConnectionManager.Instance.FrontEnds.Values.Count;
        }

        public bool IsKeyLoaded()
        {
            return Sign.Instance.IsKeyLoadedNolock;
        }

        public bool AreOrdersLoaded()
        {
            return OrdersManager.Instance.IsInitFinished;
        }
        #endregion
    }
}
