/*
 * Passes orders and responses through unchanged, returning the same objects it receives, including
 * successful responses.
 */
namespace Core.Adapters
{
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;

	public class LegacyClientOrderAdapter : IClientOrderAdapter
	{
		public EntityBase Convert(ClientOrderEntity order)
		{
			return order;
		}
		
		public EntityBase Convert(ClientOrderRspBase response)
		{
			return response;
		}
	}
}
