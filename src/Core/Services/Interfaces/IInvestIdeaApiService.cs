/*
 * Fetches investment ideas as a RequestResult. Every filter (limit, offset, status, daysClosed) is
 * nullable and defaults to null when omitted.
 */
using Core.Enums.InvestIdeaEnums;
using Core.Model.InvestIdea;
using Core.Services.RestApi.Base;
using System.Threading.Tasks;

namespace Core.Services.Interfaces
{
    public interface IInvestIdeaApiService
    {
        Task<RequestResult<InvestIdeaResponseModel>> GetIdeaList(int? limit = null, int? offset = null, IdeaStatus? status = default(IdeaStatus?), int? daysClosed = default(int?));
    }
}
