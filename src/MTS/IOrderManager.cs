/*
 * Order contract: creating orders by type, direction, instrument, sub-account, quantity and
 * prices, setting their life time, sending them, killing a strategy's orders except one document,
 * looking up operations, stop prices and zero-number orders, and checking that servers are
 * connected, the key is loaded and orders are in.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using TA;

namespace MTS
{
    public interface IOrderManager
    {
        /// <summary>
        /// Quantity is a long here while ISignalOrderPair reports ints; useLot defaults to true.
        /// </summary>
        ClientOrderEntity TryCreateOrder(OrderType idOrderType, OrderDirection idDirection, int idfi, int idSubAccount,
            long qty, double[] prices, bool useLot = true, LifeTime idLifeTime = (LifeTime)5);

        bool SetOrderLifeTime(LifeTime idLifeTime, ClientOrderEntity editOrder, DateTime? withdrawTime = null);

        string SendOrder(ClientOrderEntity newOrderEntity, bool userCommand);

        List<OperationEntityClient> GetOperationsManually(ISignalOrderPair activeOrder);

        Tuple<double, double, double> GetCurrentStopPriceAndStopPrice(long numEDocument);

        List<long> KillOrderByClientNumStrategy(int strategyNum, long exceptNumEDocument = -1);

        bool IsOrderExists(SignalOrderPairInfo activeOrder);

        OrderZeroNumEDocument GetOrderZeroNumEDocument(string clientNumEDocument, long numEDocument, int mtsId);

        bool AreServersConnected();

        bool IsKeyLoaded();

        /// <summary>
        /// The sign-in's orders are all in.
        /// </summary>
        bool AreOrdersLoaded();
    }
}
