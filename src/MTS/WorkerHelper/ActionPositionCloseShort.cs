/*
 * Turns a postponed order that buys back a short into at most one signal point. It passes the
 * order's price, quantity, action and time to CloseShort together with the corrected price. The
 * result is kept only if its size is positive, so a rejected signal point is dropped even though
 * it used an id. It is sent as a fill-or-kill market order, except that BuyExitLMT actions become
 * good-till-cancel limit orders.
 */
using System;
using System.Collections.Generic;

namespace MTS.WorkerHelper
{
    public class ActionPositionCloseShort : ActionPositionBase
    {
        public ActionPositionCloseShort(Func<int> getFreeSignalId,
                                        IWorkerReport workerReport,
                                        TA.Script.IWorker worker,
                                        IParametersOfMTS workerParameters,
                                        Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                        Func<double, TA.Script.AdsSecurity, int> getMaxShort)
            : base(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort)
        { }

        public override List<ObjectWithBoolAndOrderType<SignalPoint>> Process(SignalOrderPairPostpone postponedOrder, double orderPriceWithCorrection)
        {
            var results = new List<ObjectWithBoolAndOrderType<SignalPoint>>();

            SignalPoint sp;
            int operSize = 0;
            // The corrected price counts only for actions in SignalPoint.SlippageActions. A
            // quantity of 0 buys back the whole current short.
            sp = CloseShort(postponedOrder.Price, orderPriceWithCorrection, postponedOrder.Quantity, ref operSize, postponedOrder.Action, postponedOrder.Time, workerReport.TradingSecurity.PriceStep, true);
            if (operSize > 0 && sp != null)
            {
                SELRABEX.Common.DataStructures.LifeTime lifeTime = SELRABEX.Common.DataStructures.LifeTime.FillOrKill;
                SELRABEX.Common.DataStructures.OrderType orderType = SELRABEX.Common.DataStructures.OrderType.Market;
                if (postponedOrder.Action == TA.Script.AvailableActions.BuyExitLMT)
                {
                    lifeTime = SELRABEX.Common.DataStructures.LifeTime.GoodTillCancel;
                    orderType = SELRABEX.Common.DataStructures.OrderType.Limit;
                }
                results.Add(new ObjectWithBoolAndOrderType<SignalPoint>(true, sp, orderType, lifeTime));
            }

            return results;
        }

        /// <summary>
        /// Always Buy, whatever the order holds.
        /// </summary>
        public override TA.Script.enumOrderType EnumOrderType
        {
            get { return TA.Script.enumOrderType.Buy; }
        }

        public override SELRABEX.Common.DataStructures.OrderDirection OrderDirection
        {
            get { return SELRABEX.Common.DataStructures.OrderDirection.Buy; }
        }
    }
}
