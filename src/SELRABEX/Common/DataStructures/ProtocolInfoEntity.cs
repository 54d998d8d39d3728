/*
 * A sealed entity of type ProtocolInfo that carries only a protocol version string.
 */
using SELRABEX.Common;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ProtocolInfoEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ProtocolInfo; }
        }

        public string ProtocolVersion { get; set; }
    }
}
