using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Represents ExchangeQuote. Client implementation
    /// </summary>
    public sealed class ExchangeQuoteClient : ExchangeQuote
    {
        /// <summary>
        /// Gets or sets the previous last.
        /// </summary>
        /// <value>
        /// The previous last.
        /// </value>
        public double PrevLast { get; set; }

        /// <summary>
        /// Fills the fin info ext.
        /// </summary>
        /// <param name="fiExt">
        /// The information extent.
        /// </param>
        public void FillFinInfoExt(FinInfoExtEntity fiExt)
        {
            // Only PrevLast is taken from the extended info. The other fields of fiExt are
            // ignored.
            PrevLast = fiExt.PrevLast;
        }

        /// <summary>
        /// Gets the change.
        /// </summary>
        /// <value>
        /// The change.
        /// </value>
        public double Change
        {
            get
            {
                // Change is 0 while either price is still 0, to avoid a jump from no data. For
                // example, Last 105 and PrevLast 100 give 5.
                if (PrevLast != 0 && Last != 0)
                {
                    return Last - PrevLast;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the change percent.
        /// </summary>
        /// <value>
        /// The change percent.
        /// </value>
        public double ChangePercent
        {
            get
            {
                var change = Change;
                if (Last != 0 && change != 0)
                {
                    // Last minus change equals PrevLast, so this is (Last / PrevLast - 1) * 100.
                    // For example, 105 and 100 give 5%.
                    return ((Last/(Last - change)) - 1)*100;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the price.
        /// </summary>
        /// <param name="priceType">Type of the price.</param>
        /// <returns>price</returns>
        public double GetPrice(PriceControlType priceType)
        {
            // The best-bid variants return Last, not Bid. Any type that is not listed returns 0.
            switch (priceType)
            {
                case PriceControlType.BestBid:
                case PriceControlType.BestBid_LPP:
                    return Last;
                case PriceControlType.Limit_Bid:
                case PriceControlType.Limit_Bid_LPP:
                    return Bid;
                case PriceControlType.Limit_Offer:
                case PriceControlType.Limit_Offer_LPP:
                    return Ask;
                // the order ticket's price seed: between the best bid and offer
                case PriceControlType.MidPrice:
                    return Bid > 0 && Ask > 0 ? (Bid + Ask) / 2 : Last;
            }
            return 0;
        }
    }
}
