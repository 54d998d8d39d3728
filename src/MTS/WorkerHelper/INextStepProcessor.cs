/*
 * A contract for checks made while stepping through prices. Given high, low, bid, ask, last and
 * open values, the stop and limit checks return a double or null. It also derives a bid and ask
 * pair from bid, ask and open, holds a settable FillMarketType, and computes a DateTime from two
 * times and an AvailableActions value.
 */
using System;
using TA.Script;

namespace MTS.WorkerHelper
{
    public interface INextStepProcessor
    {
        double? CheckStopDone(double high, double low, double bid, double ask, double last, double open,
            SignalOrderPairTesting activeStop);
        double? CheckLimitDone(double high, double low, double bid, double ask, double last, double open,
            SignalOrderPairTesting activeLimit);
        Tuple<double, double> GetBidAsk(double bid, double ask, double open);
        FillMarketType FillMarketType { get; }
        void SetFillMarketType(FillMarketType fillMarketType);
        DateTime GetFillTime(DateTime prevBarTime, DateTime time, AvailableActions availableAction);
    }
}
