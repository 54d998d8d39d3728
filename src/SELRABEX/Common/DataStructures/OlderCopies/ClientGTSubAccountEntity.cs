/*
 * Margin snapshot for an account, sub-account and RazdelGroupType, holding portfolio cost, initial
 * margin, margin requirement and funding cost. It is identified by IdMarginRequirement and has no
 * IdCompressed key.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ClientGTSubAccountEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientGTSubAccount; }
        }

        public Int32 IdMarginRequirement { get; set; }
        public RazdelGroupType IdRazdelGroup { get; set; }
        public Int32 IdAccount { get; set; }
        public Int32 IdSubAccount { get; set; }
        public Double PortfolioCost { get; set; }
        public Double MarginInitial { get; set; }
        public Double MarginRequirement { get; set; }
        public Double FundingCost { get; set; }
    }
}
