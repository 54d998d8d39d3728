/*
 * Internal service that returns FinInstrument arrays wrapped in RequestResult, queried by ISINs,
 * by symbol objects or all at once. Its settable Parameters supply the URL and access token, which
 * the public parameters interface exposes read-only.
 */
using Core.Model.MultiMarketAssets;
using Core.Services.RestApi.Base;
using System.Threading.Tasks;

namespace Core.Services.Interfaces
{
    internal interface IMultiMarketAssetsService
    {
        IMultiMarketAssetsParameters Parameters { get; set; }
        Task<RequestResult<FinInstrument[]>> GetAssetsInfoByIsin(string[] isins);
        Task<RequestResult<FinInstrument[]>> GetAssetsInfoBySymbolObject(string[] symbolObjects);
        Task<RequestResult<FinInstrument[]>> GetAssetsInfo();
    }

    public interface IMultiMarketAssetsParameters
    {
        string URL { get; }
        string AccessToken { get; }
    }
}
