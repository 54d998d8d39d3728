/*
 * Flattens whatever position exists when the object is constructed, using one fill-or-kill market
 * order. The constructor records workerReport.CurrentPosition. Process then calls CloseLong for a
 * long or CloseShort for a short, with quantity 0 for the full size and the ClosePosition action.
 * A flat recorded position gives an empty list.
 */
using System;
using System.Collections.Generic;

namespace MTS.WorkerHelper
{
    public class ActionPositionClosePosition : ActionPositionBase
    {
        private readonly int position;

        public ActionPositionClosePosition(Func<int> getFreeSignalId, 
                                           IWorkerReport workerReport,
                                           TA.Script.IWorker worker,
                                           IParametersOfMTS workerParameters,
                                           Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                           Func<double, TA.Script.AdsSecurity, int> getMaxShort)
            : base(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort)
        {
            // This recorded value picks the side and EnumOrderType, but CloseLong or CloseShort
            // reads the size again from workerReport.CurrentPosition.
            this.position = workerReport.CurrentPosition;
        }

        public override List<ObjectWithBoolAndOrderType<SignalPoint>> Process(SignalOrderPairPostpone postponedOrder, double orderPriceWithCorrection)
        {
            var result = new List<ObjectWithBoolAndOrderType<SignalPoint>>();

            SignalPoint sp = null;
            int factOperSize = 0;
            // Both price arguments get the corrected price, so the price used is the same whether
            // or not ClosePosition is a slippage action.
            if (position > 0)
                sp = CloseLong(orderPriceWithCorrection, orderPriceWithCorrection, 0, ref factOperSize, TA.Script.AvailableActions.ClosePosition, postponedOrder.Time, workerReport.TradingSecurity.PriceStep, true);
            else if (position < 0)
                sp = CloseShort(orderPriceWithCorrection, orderPriceWithCorrection, 0, ref factOperSize, TA.Script.AvailableActions.ClosePosition, postponedOrder.Time, workerReport.TradingSecurity.PriceStep, true);

            // A signal point with zero size, or a corrected price that is not positive, is dropped
            // here even though an id was drawn for it.
            if (sp != null && factOperSize > 0 && orderPriceWithCorrection > 0)// при надежной отмене заявок, рыночный приказ не передается
            {
                result.Add(new ObjectWithBoolAndOrderType<SignalPoint>(true, sp, SELRABEX.Common.DataStructures.OrderType.Market, SELRABEX.Common.DataStructures.LifeTime.FillOrKill));
            }

            return result;
        }

        public override TA.Script.enumOrderType EnumOrderType
        {
            // A flat recorded position reports Buy.
            get { return position > 0 ? TA.Script.enumOrderType.Sell : TA.Script.enumOrderType.Buy; }
        }
        public override SELRABEX.Common.DataStructures.OrderDirection OrderDirection
        {
            get { return position > 0 ? SELRABEX.Common.DataStructures.OrderDirection.Sell : SELRABEX.Common.DataStructures.OrderDirection.Buy; }
        }
    }
}
