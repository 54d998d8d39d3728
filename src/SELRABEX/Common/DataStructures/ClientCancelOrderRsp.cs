/*
 * Reply to a cancel request, carrying only the common response fields under its own entity type
 * tag.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ClientCancelOrderRsp : ClientOrderRspBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientCancelOrderRsp; }
        }

    }
}
