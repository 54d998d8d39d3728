/*
 * A field-less entity whose only content is the EtDisconnect type code.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class DisconnectEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtDisconnect; }
        }
    }
}
