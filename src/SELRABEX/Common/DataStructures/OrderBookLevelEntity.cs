/*
 * Holds one order book price level for an instrument: buy and sell quantities at a price, a
 * revision and a previous price. Clear resets a level for reuse, Copy overwrites it from another
 * level, and GetCopy snapshots it into a LocalOrderBookLevel.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class OrderBookLevelEntity : EntityBase
    {
        public int IdFi;
        public int LineId { get; set; }
        public double OldPrice { get; set; }
        public double Price { get; set; }
        public int BuyQty { get; set; }
        public int SellQty { get; set; }
        public long Revision { get; set; }

        /// <summary>
        /// IdFi, LineId and OldPrice are left unchanged, so the level stays bound to its line.
        /// </summary>
        public void Clear()
        {
            BuyQty = 0;
            SellQty = 0;
            Price = 0;
            Revision = 0;
        }

        public LocalOrderBookLevel GetCopy()
        {
            return new LocalOrderBookLevel { IdFi = IdFi, LineId = LineId, Price = Price, BuyQty = BuyQty, SellQty = SellQty, Revision = Revision };
        }

        /// <summary>
        /// OldPrice is not taken from the source; the target keeps its own value.
        /// </summary>
        public void Copy(OrderBookLevelEntity from)
        {
            IdFi = from.IdFi;
            LineId = from.LineId;
            Price = from.Price;
            BuyQty = from.BuyQty;
            SellQty = from.SellQty;
            Revision = from.Revision;
        }
    }
}
