/*
 * Pairs a market board with a penalty type under IdAllowedPenaltyType, the key that IdCompressed
 * returns. TypeID is the value that ClientADFactory.Create maps back to this class.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AllowedPenaltyTypeEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.AllowedPenaltyType; }
        }

        public Int32 IdAllowedPenaltyType { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public PenaltyType IdPenaltyType { get; set; }

        public Int32 IdCompressed
        {
            get { return IdAllowedPenaltyType; }
        }
    }
}
