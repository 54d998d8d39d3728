/*
 * Pairs a market board with a settle code under IdAllowedSettleCode, the key that IdCompressed
 * returns. IdSettleCode is a plain Int32, not an enum like the board.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AllowedSettleCodeEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.AllowedSettleCode; }
        }

        public Int32 IdAllowedSettleCode { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public Int32 IdSettleCode { get; set; }

        public Int32 IdCompressed
        {
            get { return IdAllowedSettleCode; }
        }
    }
}
