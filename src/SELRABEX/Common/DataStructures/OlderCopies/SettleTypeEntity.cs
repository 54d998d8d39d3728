/*
 * Describes a settlement type by numeric id, code and description, and reports its fixed entity
 * type tag through TypeID.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class SettleTypeEntity : EntityBase
    {
        #region ISerializable Members
        public override EntityType TypeID
        {
            get
            {
                return EntityType.SettleTypeEntity;
            }
        }
        #endregion

        public int IdSettleType { get; set; }

        public string CodeSettleType { get; set; }
        
        public string DescSettleType { get; set; }
    }
}
