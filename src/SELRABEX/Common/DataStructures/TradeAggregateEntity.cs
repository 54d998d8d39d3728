/*
 * Holds one price level of a trade aggregate: buy and sell volume totals at a price, with
 * instrument, trade number and session ids, under type MC53. TotalBuySell adds the two sides, so
 * Buy 10 and Sell 4 give 14.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    using SELRABEX.Common.Helpers;

    public class TradeAggregateEntity : RevisionEntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.MC53_TradeAggregateEntity; }
        }
        public int IdFI { get; set; }
        public long BuyTotal { get; set; }
        public long SellTotal { get; set; }
        public double Price { get; set; }
        public long TradeNo { get; set; }
        public int IdSession { get; set; }

        public long TotalBuySell
        {
            get { return BuyTotal + SellTotal; }
        }

        public TradeAggregateEntity(double price)
        {
            this.Price = price;
        }

        public TradeAggregateEntity()
        {
        }
    }
}
