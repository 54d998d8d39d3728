/*
 * Pairs a market board with a price-control type under IdAllowedPriceControlType, the key that
 * IdCompressed returns. TypeID gives the EntityType that ClientADFactory.Create maps back to this
 * class.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AllowedPriceControlTypeEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.AllowedPriceControlType; }
        }

        public Int32 IdAllowedPriceControlType { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public PriceControlType IdPriceControlType { get; set; }

        public Int32 IdCompressed
        {
            get { return IdAllowedPriceControlType; }
        }
    }
}
