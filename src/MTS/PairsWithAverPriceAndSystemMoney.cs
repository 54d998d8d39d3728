/*
 * Result of pair making: the matched pairs keyed by ID, plus the average price of the position
 * still open and the system money. All three are set once in the constructor and are nullable.
 */
using System.Collections.Generic;

namespace MTS
{
    public class PairsWithAverPriceAndSystemMoney
    {
        public Dictionary<long, Signal4Report> Pairs { get; private set; }
        public decimal? AverPrice { get; private set; }

        public decimal? SystemMoney { get; private set; }

        public PairsWithAverPriceAndSystemMoney(
            Dictionary<long, Signal4Report> pairs, decimal? averPrice, decimal? systemMoney)
        {
            Pairs = pairs;
            AverPrice = averPrice;
            SystemMoney = systemMoney;
        }
    }
}
