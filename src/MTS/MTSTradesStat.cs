/*
 * Accumulates trade statistics for one direction: count, profit/loss totals, the extreme profit or
 * loss and the longest streak. The extremes start at a sentinel so that the first SetMaxProfit
 * call replaces it. MaxPL and MaxPLPercent report 0 while the sentinel is still in place.
 */
using System;

namespace MTS
{
    public class MTSTradesStat
    {
        public int Direction;
        public int Count;
        public double MaxProfitLoss;
        public double MaxProfitLossPercent;
        public int MaxConsequence;
        public double ProfitLoss;
        public double ProfitLossPercent;

        public double MaxPL
        {
            get {return GetMaxPL(); }
        }

        public double MaxPLPercent
        {
            get { return GetMaxPLPercent(); }
        }

        private double GetMaxPL()
        {
            if(MaxProfitLoss == double.MaxValue || MaxProfitLoss == double.MinValue)
                return 0;
            return MaxProfitLoss;
        }
        private double GetMaxPLPercent()
        {
            if (MaxProfitLossPercent == double.MaxValue || MaxProfitLossPercent == double.MinValue)
                return 0;
            return MaxProfitLossPercent;
        }
        public MTSTradesStat(int dir)
        {
            Direction = dir;
            // A negative direction keeps the minimum and any other direction keeps the maximum, so
            // each starts at the opposite extreme of double.
            MaxProfitLoss = dir < 0 ? double.MaxValue : double.MinValue;
            MaxProfitLossPercent = dir < 0 ? double.MaxValue : double.MinValue;
        }
        public void SetMaxProfit(double val, double percent)
        {
            // With direction -1, the values -5 and then -12 keep -12. With direction 1, the values
            // 5 and then 3 keep 5.
            MaxProfitLoss = Direction < 0 ? Math.Min(MaxProfitLoss, val) : Math.Max(MaxProfitLoss, val);
            MaxProfitLossPercent = Direction < 0 ? Math.Min(MaxProfitLossPercent, percent) : Math.Max(MaxProfitLossPercent, percent);
        }

        public void SetMaxConsequence(int val)
        {
            // Keeps the longest streak reported; a shorter value passed later changes nothing.
            MaxConsequence = Math.Max(MaxConsequence, val);
        }

        public override string ToString()
        {
            return string.Format("Count = {0}; ProfitLoss = {1}", Count, ProfitLoss);
        }
    }
}
