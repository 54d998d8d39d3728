/*
 * Fill rules for the bar-based tester: an order fills when its price lies inside the bar's
 * low-to-high range, and a bar that opens beyond the price fills at open to model a gap. For
 * actions in SignalPoint.SlippageActions under the OnClose fill type set through
 * SetFillMarketType, CheckLimitDone fills at the order's OrderPrice regardless of the bar and
 * GetFillTime moves the fill back to the previous bar's time, so both calls depend on the same
 * fill type. GetBidAsk reports the bar's open as both bid and ask.
 */
using System;

namespace MTS.WorkerHelper
{
    public class NextStepProcessorForTester : INextStepProcessor
    {
        /// <summary>
        /// Holds the enum's default value until SetFillMarketType is called.
        /// </summary>
        public FillMarketType FillMarketType { get; private set; }

        public double? CheckStopDone(double high, double low, double bid, double ask, double last, double open, SignalOrderPairTesting activeStop)
        {
            double? priceDone = null;
            if (activeStop.Point.OrderType == TA.Script.enumOrderType.Stop)
            {
                if (activeStop.Point.ActionType == TA.Script.AvailableActions.StopLimit)
                {
                    if (activeStop.Point.PriceAdditional.HasValue)
                    {
                        // The StopLimit leg fills at PriceAdditional unless the bar opened at or
                        // below it, in which case it fills at open.
                        if (low <= activeStop.Point.PriceAdditional.Value)
                        {
                            if (activeStop.Point.PriceAdditional.Value < open)
                            {
                                priceDone = activeStop.Point.PriceAdditional.Value;
                            }
                            else
                            {
                                priceDone = open;
                            }
                        }
                    }
                }

                // Checked after the StopLimit leg, so a bar that also reaches Price overrides that
                // fill. Example: Price 100, high 105 and open 103 fill at 103; with open 98 the
                // fill is 100. An open of 0 skips the gap check.
                if (high >= activeStop.Price)
                {
                    priceDone = activeStop.Price;

                    if (open != 0 && open > activeStop.Price)
                        priceDone = open; // гэп вверх
                }
            }
            else if (activeStop.Point.OrderType == TA.Script.enumOrderType.Market)
            {
                if (activeStop.Point.ActionType == TA.Script.AvailableActions.StopLimit)
                {
                    if (activeStop.Point.PriceAdditional.HasValue)
                    {
                        if (high >= activeStop.Point.PriceAdditional.Value)
                        {
                            if (activeStop.Point.PriceAdditional.Value > open)
                            {
                                priceDone = activeStop.Point.PriceAdditional.Value;
                            }
                            else
                            {
                                priceDone = open; // гэп вверх->выше лимитной цены
                            }
                        }
                    }
                }

                // Mirror for Market orders: with Price 100, low 95 and open 97 the fill is 97;
                // with open 102 it is 100.
                if (low <= activeStop.Price)
                {
                    priceDone = activeStop.Price;

                    if (open != 0 && open < activeStop.Price)
                        priceDone = open;//гэп вниз
                }
            }
            return priceDone;
        }

        private double GetPriceDone(SignalOrderPairTesting activeLimit)
        {
            if (SignalPoint.SlippageActions.Contains(activeLimit.Point.ActionType))
            {
                return activeLimit.Point.OrderPrice;
            }

            return activeLimit.Price;
        }

        public double? CheckLimitDone(double high, double low, double bid, double ask, double last, double open, SignalOrderPairTesting activeLimit)
        {
            double? priceDone = null;

            if (SignalPoint.SlippageActions.Contains(activeLimit.Point.ActionType) && FillMarketType == FillMarketType.OnClose) //если проскальзывание и исполнение по close, то идем против тренда
            {
                priceDone = activeLimit.Point.OrderPrice; //передаем проскальзывание как цену сделки
            }
            else if (activeLimit.Point.OrderType == TA.Script.enumOrderType.Limit)
            {
                if (activeLimit.Price >= low && activeLimit.Price <= high)
                {
                    priceDone = GetPriceDone(activeLimit);
                }

                // The gap check runs after the range check and overrides it: a Limit at 100 on a
                // bar opening at 98 fills at 98 even when the range check chose 100.
                if (open != 0 && open <= activeLimit.Price) //гэп вниз
                    priceDone = open;
            }
            else if (activeLimit.Point.OrderType == TA.Script.enumOrderType.Reverse)
            {
                if (activeLimit.Price >= low && activeLimit.Price <= high)
                {
                    priceDone = GetPriceDone(activeLimit);
                }

                if (open != 0 && open >= activeLimit.Price) //гэп вверх
                    priceDone = open;
            }

            return priceDone;
        }

        public void SetFillMarketType(FillMarketType fillMarketType)
        {
            FillMarketType = fillMarketType;
        }

        public DateTime GetFillTime(DateTime prevBarTime, DateTime time, TA.Script.AvailableActions availableAction)
        {
            if (SignalPoint.SlippageActions.Contains(availableAction) && FillMarketType == FillMarketType.OnClose) //если проскальзывание и исполнение по close, то идем против тренда
                return prevBarTime;

            return time;
        }

        public Tuple<double, double> GetBidAsk(double bid, double ask, double open)
        {
            // The bid and ask arguments are ignored; both come back as open.
            return new Tuple<double, double>(open, open);
        }
    }
}
