/*
 * Builds a combined equity curve for a portfolio. AddAsset is called for each asset.
 * CalculateAssetEquities then merges the point dates of every asset onto one sorted timeline and
 * sets each chosen asset's quantity from its portfolio item. It collects each asset's equity
 * series along that timeline. GetPortfolioEquity adds the uninvested cash to the sum of those
 * series at each step. CalculateAssetEquities must run before GetPortfolioEquity and Dates are
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using TA.Script;
using System.Collections.ObjectModel;

namespace TA.Portfolio
{
    public class PortfolioEquityCalculator
    {
        private Dictionary<int, AssetInfo> assets = new Dictionary<int, AssetInfo>();
        private List<DateTime> dates = new List<DateTime>();
        /// <summary>
        /// Candles before the first signal are dropped. An empty signal list makes First throw.
        /// Calling again with the same id replaces the earlier asset.
        /// </summary>
        public void AddAsset(int id, int idfi, double repoPercent, double commission, List<ICandlePoint> points, List<ISignalInfo> signals)
        {
            var firstSignalDate = signals.First().DateTime;
            var pointsFromFirstSignal = points.Where(p => p.Time >= firstSignalDate);
            if (!assets.ContainsKey(id))
                assets.Add(id, new AssetInfo(id, idfi, repoPercent, commission, pointsFromFirstSignal, signals));
            else
                assets[id] = new AssetInfo(id, idfi, repoPercent, commission, pointsFromFirstSignal, signals);

        }

        /// <summary>
        /// The SortedSet drops duplicate times and keeps the order. With no points at all the
        /// timeline is the current time alone, so it is never empty.
        /// </summary>
        private List<DateTime> PrepareDates()
        {
            SortedSet<DateTime> hs = new SortedSet<DateTime>();
            foreach (var asset in assets.Values)
            {
                foreach (var point in asset.GetPointDates())
                    hs.Add(point);
            }
            if (hs.Count == 0)
                hs.Add(DateTime.Now);
            return hs.ToList();
        }
        public ReadOnlyCollection<DateTime> Dates { get { return dates.AsReadOnly(); } }
        List<AssetEquity> assetEquities = new List<AssetEquity>();

        public void CalculateAssetEquities(List<IPortfolioItem> portfolioItems)
        {
            dates = PrepareDates();
            //Добавляем искусственную точку, через минуту после окончания стратегии
            dates.Add(dates.Last().AddMinutes(1));
            assetEquities.Clear();


            IEnumerable<int> idsToTake = portfolioItems.Select(pi => pi.Id);
            // Assets without a matching portfolio item are skipped. Quantity is lots times lot
            // size, for example 3 lots of 10 gives 30.
            foreach (var asset in assets.Values.Where(a => idsToTake.Contains(a.Id)))
            {
                var portfolioItem = portfolioItems.First(pi => pi.Id == asset.Id);
                asset.SetQuantity(portfolioItem.BuyQuantity * portfolioItem.LotSize);
                var aeq = asset.GetOpenEquity(dates);
                assetEquities.Add(aeq);
            }

        }

        /// <summary>
        /// Example: a start of 100000 and start capitals of 30000 and 20000 leave 50000 free.
        /// Balances of 31000 and 19500 at one step give 100500. The length comes from the first
        /// asset's balance list. With no assets the result is two points equal to startSum.
        /// </summary>
        public double[] GetPortfolioEquity(double startSum)
        {
            double equitySum = assetEquities.Sum((ae) => ae.StartCapital);
            double freeSum = startSum - equitySum;
            var portfolioEquity = new List<double>();
            var maxItem = assetEquities.Count > 0 ? assetEquities.First().BalanceList.Count : 2;
            for (int i = 0; i < maxItem; i++)
            {
                double equityPoint = freeSum;
                for (int j = 0; j < assetEquities.Count; j++)
                {
                    equityPoint += assetEquities[j].BalanceList[i];
                }
                portfolioEquity.Add(equityPoint);
            }
            return portfolioEquity.ToArray();
        }
    }
}
