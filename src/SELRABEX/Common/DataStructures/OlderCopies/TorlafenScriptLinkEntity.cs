using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Pairs a strategy with an indicator by id.
    /// </summary>
    public class TorlafenScriptLinkEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.TorlafenScriptLink; }
        }

        public Int32 StrategyId { get; set; }
        public Int32 IndicatorId { get; set; }
    }
}
