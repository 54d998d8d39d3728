/*
 * Declares how a client order, or a reply to one, is converted into the shared EntityBase form.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core.Adapters
{
    public interface IClientOrderAdapter
    {
        EntityBase Convert(ClientOrderEntity order);
        EntityBase Convert(ClientOrderRspBase response);
    }
}
