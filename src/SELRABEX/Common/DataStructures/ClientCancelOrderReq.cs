/*
 * Order cancel request that tags itself as ClientCancelOrderReq and adds cancel flags to the
 * shared client order request fields.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{

    public class ClientCancelOrderReq : ClientOrderReqBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientCancelOrderReq; }
        }

        public ClientCancelOrderFlags Flags { get; set; }
    }
}
