/*
 * Supplies the multi-market address, using a fallback constant when the configured address is
 * blank, along with the access token currently held by the connection manager.
 */
using Core.Services.Interfaces;

namespace Core.Services.RestApi
{
    class MultiMarketsAssetsParameters : IMultiMarketAssetsParameters
    {
		private const string _multimarketMarketsAdressDefault = "https://api.example/invest/api/v1/multi-markets/markets";

		public string URL => string.IsNullOrWhiteSpace(ConnectionInfo.Instance.MultiMarketsAddress) ? _multimarketMarketsAdressDefault : ConnectionInfo.Instance.MultiMarketsAddress;
		public string AccessToken => ConnectionManager.Instance.AccessToken;
	}
}
