/*
 * Pairs a market board with a discount type under IdAllowedDiscountType, which IdCompressed also
 * returns. TypeID yields the EntityType that ClientADFactory.Create maps back to this class.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AllowedDiscountTypeEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.AllowedDiscountType; }
        }

        public Int32 IdAllowedDiscountType { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public DiscountType IdDiscountType { get; set; }

        public Int32 IdCompressed
        {
            get { return IdAllowedDiscountType; }
        }
    }
}
