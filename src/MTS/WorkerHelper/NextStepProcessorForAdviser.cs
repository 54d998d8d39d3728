/*
 * Fill rules for live advising: an order is checked against the current last, bid and ask prices
 * rather than a bar's range, the fill time is the given time, and bid and ask pass through
 * unchanged. The fill type is fixed at OnClose, and SetFillMarketType ignores its argument.
 */
using System;

namespace MTS.WorkerHelper
{
    public class NextStepProcessorForAdviser : INextStepProcessor
    {
        public FillMarketType FillMarketType => FillMarketType.OnClose;

        /// <summary>
        /// Only last is read. For Stop orders a StopLimit leg fills at PriceAdditional once last
        /// falls to it, and last at or above Price then overrides with last; Market orders mirror
        /// this. Example for a Stop with Price 100 and PriceAdditional 90: last 101 gives 101, last
        /// 89 gives 90, and last 95 gives null.
        /// </summary>
        public double? CheckStopDone(double high, double low, double bid, double ask, double last, double open, SignalOrderPairTesting activeStop)
        {
            double? priceDone = null;
            if (activeStop.Point.OrderType == TA.Script.enumOrderType.Stop)
            {
                if (activeStop.Point.ActionType == TA.Script.AvailableActions.StopLimit)
                {
                    if (activeStop.Point.PriceAdditional.HasValue)
                    {
                        if (last <= activeStop.Point.PriceAdditional.Value)
                        {
                            priceDone = activeStop.Point.PriceAdditional.Value;
                        }
                    }
                }

                if (last >= activeStop.Price)
                    priceDone = last;
            }
            else if (activeStop.Point.OrderType == TA.Script.enumOrderType.Market)
            {
                if (activeStop.Point.ActionType == TA.Script.AvailableActions.StopLimit)
                {
                    if (activeStop.Point.PriceAdditional.HasValue)
                    {
                        if (last >= activeStop.Point.PriceAdditional.Value)
                        {
                            priceDone = activeStop.Point.PriceAdditional.Value;
                        }
                    }
                }

                if (last <= activeStop.Price)
                    priceDone = last;
            }
            return priceDone;
        }

        public double? CheckLimitDone(double high, double low, double bid, double ask, double last, double open, SignalOrderPairTesting activeLimit)
        {
            double? priceDone = null;

            if (activeLimit.Point.OrderType == TA.Script.enumOrderType.Limit)
            {
                // A last of 0 is replaced by int.MaxValue so that only ask counts; with price 100,
                // ask 99.5 and last 99.8 the fill is 99.5.
                if (activeLimit.Price >= Math.Min(ask, last == 0 ? int.MaxValue : last))
                    priceDone = Math.Min(ask, last == 0 ? int.MaxValue : last);
            }
            else if (activeLimit.Point.OrderType == TA.Script.enumOrderType.Reverse)
            {
                // Mirror of the Limit case: a last of 0 becomes int.MinValue so that only bid
                // counts, and the fill is the higher of bid and last.
                if (activeLimit.Price <= Math.Max(bid, last == 0 ? int.MinValue : last))
                    priceDone = Math.Max(bid, last == 0 ? int.MinValue : last);
            }

            return priceDone;
        }

        public void SetFillMarketType(FillMarketType fillMarketType)
        {
            //fillMarketType - нужен только на тестере
        }

        public DateTime GetFillTime(DateTime prevBarTime, DateTime time, TA.Script.AvailableActions availableAction)
        {
            return time;
        }

        public Tuple<double, double> GetBidAsk(double bid, double ask, double open)
        {
            return new Tuple<double, double>(bid, ask);
        }
    }
}
