using SELRABEX.Common.DataStructures;

namespace Core
{
    /// <summary>
    /// Hands each market trade that arrives (ConnectionManager) to its listeners: the chart
    /// aggregation, small charts and the SDK clients.
    /// </summary>
    public class MarketTradesManager
    {
        private static readonly MarketTradesManager _instance = new MarketTradesManager();

        public static MarketTradesManager Instance
        {
            get { return _instance; }
        }

        public event OnMarketTradesEvent OnMarketTrades;

        public void Update(AllTradeEntity trade)
        {
            OnMarketTrades?.Invoke(trade);
        }
    }
}
