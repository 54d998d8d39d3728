/*
 * Client-side quote that adds PrevLast, filled from a FinInfoExtEntity. From it and the inherited
 * Last, Bid and Ask it derives the change, the percent change and a price chosen by price-control
 * type.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ExchangeQuoteClient : ExchangeQuote
    {
        /// <summary>
        /// Separate from the inherited PreviousLast that ExchangeQuote.Update sets; only
        /// FillFinInfoExt writes it.
        /// </summary>
        public Double PrevLast { get; set; }

        public void FillFinInfoExt(FinInfoExtEntity fiExt)
        {
            PrevLast = fiExt.PrevLast;
        }

        /// <summary>
        /// Zero when PrevLast or Last is zero; for example, PrevLast 100 and Last 110 give 10.
        /// </summary>
        public Double Change
        {
            get
            {
                if (PrevLast != 0 && Last != 0)
                    return Last - PrevLast;
                return 0;
            }
        }

        /// <summary>
        /// Last - change equals PrevLast, so the result is (Last / PrevLast - 1) * 100; for
        /// example, 110 over 100 gives 10.
        /// </summary>
        public Double ChangePercent
        {
            get
            {
                var change = Change;
                if (Last != 0 && change != 0)
                    return (Last / (Last - change) - 1) * 100;
                return 0;
            }
        }

        /// <summary>
        /// Each price type and its FIX variant read the same field. Any other type returns 0, which
        /// also occurs for a zero price.
        /// </summary>
        public Double GetPrice(PriceControlType priceType)
        {
            switch (priceType)
            {
                case PriceControlType.LAST:
                case PriceControlType.LAST_FIX: return Last;
                case PriceControlType.BID:
                case PriceControlType.BID_FIX: return Bid;
                case PriceControlType.OFFER:
                case PriceControlType.OFFER_FIX: return Ask;
                default: return 0;
            }
        }
    }
}
