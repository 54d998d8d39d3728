/*
 * Three PairMaker variants that differ only in the ordered collection and the average-price rule
 * passed to the shared base. The FIFO variants use a queue and the LIFO variant uses a stack,
 * which decides the order in which pairs are matched. The OldAverPrice variant also overrides
 * CalcAverPrice.
 */
using System.Collections.Generic;

namespace MTS.Reports
{

    public class PairMakerFifo : PairMaker
    {
        public PairMakerFifo(List<SignalPoint> signals, Dictionary<int, long> firstOperationIds, CommissionCalculator commCalculator, int workingTimeframe, bool isReal = false)
            : base(new OrderedCollectionQueue(), signals, firstOperationIds, commCalculator, workingTimeframe, isReal)
        {
        }

    }

    public class PairMakerFifoOldAverPrice : PairMaker
    {
        public PairMakerFifoOldAverPrice(List<SignalPoint> signals, Dictionary<int, long> firstOperationIds, CommissionCalculator commCalculator, int workingTimeframe, bool isReal = false)
            : base(new OrderedCollectionQueue(), signals, firstOperationIds, commCalculator, workingTimeframe, isReal)
        {
        }

        /// <summary>
        /// Skips the base rule and returns averByOpen as is, without using signalTaken.
        /// </summary>
        protected override decimal CalcAverPrice(Dictionary<int, long> signalTaken, decimal averByOpen)
        {
            return averByOpen;
        }
    }

    public class PairMakerLifo : PairMaker
    {
        public PairMakerLifo(List<SignalPoint> signals, Dictionary<int, long> firstOperationIds, CommissionCalculator commCalculator, int workingTimeframe, bool isReal = false)
            : base(new OrderedCollectionStack(), signals, firstOperationIds, commCalculator, workingTimeframe, isReal)
        {
        }
    }

}
