/*
 * Builds the signal points for an order that enters long. If the current position is short, it
 * closes it first and then enters long, and the close comes before the entry in the result. The
 * close is a fill-or-kill order typed by GetCloseOrederType; the entry is good-till-cancel and
 * typed by GetEnterOrederType. When the entry gets a positive size, each earlier result is linked
 * to it through ParentSignalID; otherwise only the close, if there was one, is returned.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace MTS.WorkerHelper
{
    public class ActionPositionEnterLong : ActionPositionBase
    {
        public ActionPositionEnterLong(Func<int> getFreeSignalId, 
                                       IWorkerReport workerReport, 
                                       TA.Script.IWorker worker, 
                                       IParametersOfMTS workerParameters,
                                       Func<double, TA.Script.AdsSecurity, int> getMaxLong,
                                       Func<double, TA.Script.AdsSecurity, int> getMaxShort)
            : base(getFreeSignalId, workerReport, worker, workerParameters, getMaxLong, getMaxShort)
        { }

        public override List<ObjectWithBoolAndOrderType<SignalPoint>> Process(SignalOrderPairPostpone postponedOrder, double orderPriceWithCorrection)
        {
            SignalPoint sp;
            var results = new List<ObjectWithBoolAndOrderType<SignalPoint>>();

            var position = workerReport.CurrentPosition;
            // The postponed price is rounded to PriceStep and used as the close's order price, but
            // a plain Buy uses the corrected price instead.
            var price = ADUtils.Round(postponedOrder.Price, workerReport.TradingSecurity.PriceStep);
            if (postponedOrder.Action == TA.Script.AvailableActions.Buy)
            {
                price = orderPriceWithCorrection;
            }
            int operSize = 0;

            // With SkipFirstAction set, the short is not closed here and the entry is sized as if
            // the position were flat.
            if (!postponedOrder.SkipFirstAction)
            {
                if (position < 0) // current position = Short, закрываем короткую позицию перед входом в длинную
                {
                    sp = CloseShort(postponedOrder.Price, price, 0, ref operSize, TA.Script.AvailableActions.BuyExit, postponedOrder.Time, workerReport.TradingSecurity.PriceStep, true);
                    if (operSize > 0 && sp != null)
                    {
                        var orderType = GetCloseOrederType(postponedOrder.Action);

                        results.Add(new ObjectWithBoolAndOrderType<SignalPoint>(true, sp, orderType, SELRABEX.Common.DataStructures.LifeTime.FillOrKill));
                    }
                    // Reset to 0 even if the close was rejected, so the entry is sized from flat:
                    // from -4, quantity 0 then asks for the whole long limit.
                    position = 0;
                }
            }
            else position = 0;

            // Only a plain Buy uses the corrected price as the entry's order price. Other actions
            // keep the postponed price without rounding.
            var orderPrice = postponedOrder.Action == TA.Script.AvailableActions.Buy ? price : postponedOrder.Price;

            sp = EnterLong(postponedOrder.Price, orderPrice, postponedOrder.Quantity, ref operSize, postponedOrder.Action, postponedOrder.Time, position, workerReport.TradingSecurity.PriceStep);

            if (operSize > 0 && sp != null)
            {
                results.ForEach(s => s.Item.ParentSignalID = sp.SignalID);

                var orderType = GetEnterOrederType(postponedOrder.Action);

                results.Add(new ObjectWithBoolAndOrderType<SignalPoint>(true, sp, orderType, SELRABEX.Common.DataStructures.LifeTime.GoodTillCancel));
            }

            return results;
        }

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
