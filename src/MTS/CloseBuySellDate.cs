/*
 * Holds a price snapshot for an instrument (last trade, ask and bid) with the time it was taken
 * and whether trading is on, which defaults to true.
 */
namespace MTS
{
    using System;

    public struct CloseBuySellDate
    {
        public double LastPrice;

        public double Ask;

        public double Bid;

        public DateTime LastUpdate;

        public bool IsTrading;

        public CloseBuySellDate(double lastPrice, double ask, double bid, DateTime lastUpdate, bool isTrading = true)
        {
            this.LastPrice = lastPrice;
            this.Ask = ask;
            this.Bid = bid;
            this.LastUpdate = lastUpdate;
            this.IsTrading = isTrading;
        }
    }
}
