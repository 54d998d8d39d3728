using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Enums;
using InvestIdeaEnums = Core.Enums.InvestIdeaEnums;
using Core.Model.InvestIdea;
using Core.Services.Interfaces;
using Core.Services.RestApi.Base;

namespace Core.Services.RestApi
{
	/// <summary>
	/// Сервис получения данных через API
	/// </summary>
	public class InvestIdeaApiService : BaseApiService, IInvestIdeaApiService
	{
		/// <summary>
		/// Read once when the service is created; the path below is appended with no separator, so
		/// the configured value must end with "/".
		/// </summary>
		private string _apiServerUrl = AppConfig.Common.IdeaApiServer;
		/// <summary>
		/// Метод получения списка идей
		/// </summary>
		/// <param name="limit">Максимальный размер возвращаемого списка (от 1 до 50). По умолчанию 50</param>
		/// <param name="offset">Смещениие от начала списка. По умолчанию, 0</param>
		/// <param name="status">Состояние идеи (открыта или закрыта).Null - все идеи</param>
		/// <param name="daysClosed">Количество дней от даты закрытия идеи.</param>
		/// <returns></returns>
		public Task<RequestResult<InvestIdeaResponseModel>> GetIdeaList(int? limit = null, int? offset = null, InvestIdeaEnums.IdeaStatus? status = null, int? daysClosed = null)
		{
			// Only the arguments that were given are sent, so the server applies its own defaults
			// for the rest.
			List<string> queryParams = new List<string>();
			if (limit != null)
				queryParams.Add($"limit={limit}");
			if (offset != null)
				queryParams.Add($"offset={offset}");
			if (status != null)
				queryParams.Add($"status={status}");
			if(daysClosed != null)
				queryParams.Add($"days_closed={daysClosed}");

			string path = "article/terminal";
			return Get<InvestIdeaResponseModel>(_apiServerUrl + path, queryParams);
		}
	}
}
