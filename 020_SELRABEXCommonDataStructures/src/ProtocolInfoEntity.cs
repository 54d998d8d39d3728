using SELRABEX.Common;
using SELRABEX.Common.Enums;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.OST.Entities;
using SELRABEX.Common.OSTEnums;
using SELRABEX.Common.ProtocolEnums;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ProtocolInfoEntity : EntityBase
    {
        /// <summary>
        /// The type tag is always ProtocolInfo, so every instance reports the same entity kind.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ProtocolInfo; }
        }

        public string ProtocolVersion { get; set; }
    }
}
