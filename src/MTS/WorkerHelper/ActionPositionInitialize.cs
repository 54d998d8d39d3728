/*
 * Rebuilds a known signed position as one entry signal point from flat, at the corrected price and
 * the current local time. A positive value goes through EnterLong, and a negative one through
 * EnterShort with its absolute value. Both pass position 0, so the size is checked against the
 * full limit, and a zero value gives an empty list. The signal point is tagged Initialize and
 * returned with the default OrderType and GoodTillCancel.
 */
using System;
using System.Collections.Generic;

namespace MTS.WorkerHelper
{
    public class ActionPositionInitialize : ActionPositionBase
    {
        private int currentPosition;

        public ActionPositionInitialize(int currentPosition ,
                                        Func<int> getFreeSignalId,
                                        IWorkerReport workerReport,
                                        TA.Script.IWorker worker,
                                        IParametersOfMTS workerParameters,
                                        Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                        Func<double, TA.Script.AdsSecurity, int> getMaxShort)
            :base (getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort)
        {
            this.currentPosition = currentPosition;
        }

        public override List<ObjectWithBoolAndOrderType<SignalPoint>> Process(SignalOrderPairPostpone postponedOrder, double orderPriceWithCorrection)
        {
            SignalPoint sp = null;

            int operSizeInit = 0;
            if (currentPosition > 0)
            {
                sp = EnterLong(orderPriceWithCorrection, orderPriceWithCorrection, currentPosition, ref operSizeInit, TA.Script.AvailableActions.Buy, DateTime.Now, 0, workerReport.TradingSecurity.PriceStep);
            }
            else if (currentPosition < 0)
            {
                sp = EnterShort(orderPriceWithCorrection, orderPriceWithCorrection, Math.Abs(currentPosition), ref operSizeInit, TA.Script.AvailableActions.Sell, DateTime.Now, 0, workerReport.TradingSecurity.PriceStep);
            }
            if (sp == null)
                return new List<ObjectWithBoolAndOrderType<SignalPoint>>();
            sp.ActionSuperType = TA.Script.AvailableActions.Initialize;

            // No size check filters this result, unlike the close and enter classes, so a rejected
            // signal point is returned too. For example, with currentPosition 7 and a long limit
            // of 5, GetLongOperSize gives 0 and the entry is rejected.
            return new List<ObjectWithBoolAndOrderType<SignalPoint>>() { new ObjectWithBoolAndOrderType<SignalPoint>(true, sp, default(SELRABEX.Common.DataStructures.OrderType), SELRABEX.Common.DataStructures.LifeTime.GoodTillCancel) };
        }

        public override TA.Script.enumOrderType EnumOrderType
        {
            get
            {
                // Zero reports Sell.
                return currentPosition <= 0 ? TA.Script.enumOrderType.Sell : TA.Script.enumOrderType.Buy;
            }
        }

        public override SELRABEX.Common.DataStructures.OrderDirection OrderDirection
        {
            get
            {
                return currentPosition <= 0 ? SELRABEX.Common.DataStructures.OrderDirection.Sell : SELRABEX.Common.DataStructures.OrderDirection.Buy;
            }
        }
    }
}
