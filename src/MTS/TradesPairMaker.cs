/*
 * Pairs opening trades with closing trades, size for size, and turns each pair into a
 * Signal4Report with running equity. TradesPairMaker keeps only closed trades from each per-day
 * dictionary and wraps each side in a TradesWrapper, which treats every remaining day as one group
 * and tracks how much size is left in the current group. MakePairs repeatedly matches the current
 * open group against the current close group. Each step consumes the smaller remaining size from
 * both sides. The equity of each report is fed into the next one.
 */
using SytaNia.BaseStructures;
using SytaNia.ClientStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MTS
{
    [Obsolete]
    public class TradesPairMaker
    {
        private CommissionCalculator commCalculator;
        private int workingTimeframe;
        private TradesWrapper openTradesWrapper;
        private TradesWrapper closeTradesWrapper;
        private bool isReal;

        public TradesPairMaker(IDictionary<int, List<PseudoTrade>> openTrades, IDictionary<int, List<PseudoTrade>> closeTrades, CommissionCalculator commCalculator, 
            int workingTimeframe, bool isReal = false)
        {
            this.isReal = isReal;
            this.commCalculator = commCalculator;
            var openT = GetTradesCopy(openTrades);
            var closeT = GetTradesCopy(closeTrades);
            this.openTradesWrapper = new TradesWrapper(openT);
            this.closeTradesWrapper = new TradesWrapper(closeT);
            this.workingTimeframe = workingTimeframe;
        }

        /// <summary>
        /// Builds a new dictionary holding only trades whose IsClosed is set, keyed by the same
        /// day. A day with no closed trades still gets an empty list, which the TradesWrapper
        /// constructor then drops.
        /// </summary>
        private IDictionary<int, List<PseudoTrade>> GetTradesCopy(IDictionary<int, List<PseudoTrade>> trades)
        {
            var result = new Dictionary<int, List<PseudoTrade>>();
            for (int i = 0; i < trades.Count; i++)
            {
                int day = trades.Keys.ElementAt(i);
                result.Add(day, new List<PseudoTrade>());
                for (int j = 0; j < trades[day].Count; j++)
                {
                    if (trades[day][j].IsClosed)
                        result[day].Add(trades[day][j]);
                }
            }
            return result;
        }

        public SortedDictionary<long, Signal4Report> MakePairs()
        {
            SortedDictionary<long, Signal4Report> result = new SortedDictionary<long, Signal4Report>();
            double equity = 0, equityAfterComm = 0;
            // Stops as soon as either side runs out, so any size left unmatched on the other side
            // produces no report.
            while (!openTradesWrapper.End() && !closeTradesWrapper.End())
            {
                var pair = GetNextItem(equity, equityAfterComm);
                // Keys are report IDs; two reports with the same ID make SortedDictionary.Add
                // throw.
                result.Add(pair.Item1, pair.Item2);
                equity = pair.Item2.Equity;
                equityAfterComm = pair.Item2.EquityAfterCommission;
            }
            return result;
        }

        private Tuple<long, Signal4Report> GetNextItem(double currentEquity, double currentEquityAfterCommiss)
        {
            // The pair covers only the overlap of the two current groups. For example, open rest 5
            // and close rest 3 give Size 3, leaving open rest 2 for the next pair.
            int Size = Math.Min(this.openTradesWrapper.Rest, this.closeTradesWrapper.Rest);

            var signal = new Signal4Report(openTradesWrapper.GetOperationId(), openTradesWrapper.Signal(), Size, this.commCalculator, workingTimeframe, isReal);
            signal.Finalize(this.closeTradesWrapper.GetOperationId(), this.closeTradesWrapper.ExitPrice(), this.closeTradesWrapper.ExitDate(),
                this.closeTradesWrapper.Signal(), currentEquity, currentEquityAfterCommiss, true);

            // Both wrappers advance only after the report has read their current groups, since
            // taking size can move them to the next group.
            this.openTradesWrapper.TakeOperations(Size);
            this.closeTradesWrapper.TakeOperations(Size);
            
            return new Tuple<long, Signal4Report>(signal.ID, signal);
        }
    }

    public class TradesWrapper
    {
        private IDictionary<int, List<PseudoTrade>> trades;
        private List<int> keys;
        private int index;
        private int rest;

        public int Index { get { return index; } }
        public int Rest { get { return rest; } }

        public TradesWrapper(IDictionary<int, List<PseudoTrade>> trades)
        {
            // Removes empty groups from the passed dictionary itself, so Index only ever points at
            // groups that contain trades.
            List<int> clearKeys = trades.Where(kvp => kvp.Value.Count == 0).Select(kvp => kvp.Key).ToList();
            foreach (int key in clearKeys)
                trades.Remove(key);

            this.trades = trades;
            this.keys = this.trades.Keys.ToList();

            rest = GetAvailableOperationSize();
        }

        /// <summary>
        /// Taking less than rest shrinks it. Taking exactly rest moves to the next group and
        /// reloads rest from it, or sets it to 0 at the end. Taking more than rest throws only once
        /// the wrapper has ended.
        /// </summary>
        public void TakeOperations(int size)
        {
            if (rest < size)
            {
                if (End())
                    throw new Exception("no size");
            }
            else if (rest == size)
            {
                index++;
                if (!End())
                    rest = GetAvailableOperationSize();
                else
                    rest = 0;
            }
            else if (size < rest)
            {
                rest -= size;
            }
        }

        public int GetAvailableOperationSize()
        {
            return Values.Sum(x => x.OperationSize);
        }

        public bool End()
        {
            if (trades == null)
                return true;
            if (trades.Count == 0)
                return true;
            // True once Index has moved past the last group.
            return Index + 1 > trades.Count;
        }

        private List<PseudoTrade> Values
        {
            get
            {
                if (keys.Count == 0)
                    return new List<PseudoTrade>();
                return trades[keys[Index]];
            }
        }

        public long GetOperationId()
        {
            return Values.FirstOrDefault().OperationID;
        }

        public DateTime ExitDate()
        {
            return Values.LastOrDefault().OperationTime;
        }

        public double ExitPrice()
        {
            // Size-weighted average price of the group. For example, sizes 2 and 3 at prices 10
            // and 20 give (20 + 60) / 5 = 16.
            return Values.Sum(y => y.OperationPrice * y.OperationSize) / Values.Sum(y => y.OperationSize);
        }

        public SignalPoint Signal()
        {
            return Values.LastOrDefault().Signal;
        }
    }
}
