/*
 * Reply to an order entry request, holding only the common response fields under its own entity
 * type tag.
 */
using SELRABEX.Common.Helpers;


namespace SELRABEX.Common.DataStructures
{
    public class ClientEnterOrderRsp : ClientOrderRspBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientEnterOrderRsp; }
        }
    }
}
