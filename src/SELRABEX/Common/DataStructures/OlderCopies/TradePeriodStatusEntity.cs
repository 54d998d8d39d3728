/*
 * Describes a trade period status by numeric id, code, name and description, with TypeID giving
 * the fixed entity type tag that identifies it.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class TradePeriodStatusEntity : EntityBase
    {
        #region ISerializable Members
        public override EntityType TypeID
        {
            get
            {
                return EntityType.TradePeriodStatusEntity;
            }
        }
        #endregion

        public int IdTradePeriodStatus { get; set; }
        
        public string CodeTradePeriodStatus { get; set; }
        
        public string NameTradePeriodStatus { get; set; }
        
        public string DescTradePeriodStatus { get; set; }
    }
}
