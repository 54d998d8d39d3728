/*
 * Chooses the pair-matching variant for a report type. Fifo and Lifo get their own makers, and any
 * other type falls back to the FIFO maker that uses the older average-price calculation. Every
 * variant receives the same signals, first-operation IDs, commission calculator, timeframe and
 * real-trading flag.
 */
using System.Collections.Generic;
using MTS.Reports;
using TA.Script;

namespace MTS
{
    public static class PairMakerFactory
    {
        public static PairMaker GetPairMaker(ReportType reportType, List<SignalPoint> signals, Dictionary<int, long> firstOperationIds,  CommissionCalculator commCalculator, int workingTimeframe, bool isReal = false)
        {
            switch(reportType)
            {
                case ReportType.Fifo:
                    return new PairMakerFifo(signals, firstOperationIds, commCalculator, workingTimeframe, isReal);
                case ReportType.Lifo:
                    return new PairMakerLifo(signals, firstOperationIds, commCalculator, workingTimeframe, isReal);
                default:
                    return new PairMakerFifoOldAverPrice(signals, firstOperationIds, commCalculator, workingTimeframe, isReal);
            }
        }
    }
}
