/*
 * Requests arrays of FinInstrument through the base Get. The three public methods all go through
 * GetByParameters, which builds the query itself and passes null parameters to the base, so the
 * base never lower-cases these values. RequestSetup adds a bearer header when a token exists. The
 * ValidateSSL override makes certificate checking depend on the active circuit, and the base
 * client is rebuilt whenever this value changes.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Core.Model.IssuerInfo;
using Core.Model.MultiMarketAssets;
using Core.Services.Interfaces;
using Core.Services.RestApi.Base;

namespace Core.Services.RestApi
{
	/// <summary>
	/// Сервис запроса данных по общим инструментам
	/// </summary>
	class MultiMarketAssetsService : BaseApiService, IMultiMarketAssetsService
	{
		protected override bool ValidateSSL => ApplicationInfo.ActiveCircuit == WorkingCircuit.Production ||
											   ApplicationInfo.ActiveCircuit == WorkingCircuit.Preproduction;
		
		public IMultiMarketAssetsParameters Parameters { get; set; } = new MultiMarketsAssetsParameters();

		public async Task<RequestResult<FinInstrument[]>> GetAssetsInfoByIsin(string[] isins)
		{
			return await GetByParameters("isins", isins).ConfigureAwait(false);
		}
		
		public async Task<RequestResult<FinInstrument[]>> GetAssetsInfoBySymbolObject(string[] symbolObjects)
		{
			return await GetByParameters("symbolObjects", symbolObjects).ConfigureAwait(false);
		}

		public async Task<RequestResult<FinInstrument[]>> GetAssetsInfo()
		{
			return await GetByParameters(null, null).ConfigureAwait(false);
		}

		private async Task<RequestResult<FinInstrument[]>> GetByParameters(string parameterName, string[] parameterValues)
		{
			var url = Parameters.URL;

			if (string.IsNullOrWhiteSpace(url))
			{
				// A blank URL returns NotFound without sending any request.
				return new RequestResult<FinInstrument[]> { StatusCode = HttpStatusCode.NotFound };
			}

			if (!string.IsNullOrWhiteSpace(parameterName) &&
				parameterValues?.Length > 0)
			{
				// For example, ("isins", ["A","B"]) appends "?isins=A,B", with the values neither
				// escaped nor lower-cased. A null or empty array sends the bare URL, the same
				// request as GetAssetsInfo.
				url += $"?{parameterName}={string.Join(",", parameterValues)}";
			}

			return await Get<FinInstrument[]>(url, null, null, null, RequestSetup).ConfigureAwait(false);
		}
		
		private void RequestSetup(System.Net.Http.HttpRequestMessage request)
		{
			var accecssToken = Parameters.AccessToken;

			if (string.IsNullOrWhiteSpace(accecssToken))
			{
				return;
			}

			request.Headers.Authorization = new AuthenticationHeaderValue("bearer", accecssToken);
		}
	}
}
