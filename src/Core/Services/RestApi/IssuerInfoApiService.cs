/*
 * Fetches issuer descriptions and symbol icons over HTTP with a client of its own rather than the
 * base Get path. GetIssuerInfo sends a bearer-authorized GET with the ISIN in the query string and
 * a five-second timeout. It returns the raw body of a 200 reply or null. Send failures increase a
 * counter that CheckInfoGettingPermission compares with a limit, and any received response resets
 * that counter. GetSymbolIcon downloads a PNG named after the object id and turns it into a
 * Bitmap. IssuerInfoParameters supplies the addresses, each falling back to a constant, and the
 * token.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SELRABEX.Common.Helpers;
using Core.Enums;
using Core.Model;
using Core.Model.InvestIdea;
using Core.Model.IssuerInfo;
using Core.Services.Interfaces;
using Core.Services.RestApi.Base;

namespace Core.Services.RestApi
{
	/// <summary>
	/// Сервис общения с api за описаниями эмитентов
	/// </summary>
	public class IssuerInfoApiServise : BaseApiService, IIssuerInfoApiServise
    {
        private HttpClient _httpClient = new HttpClient();
        private IssuerInfoParameters _issuerInfoParameters = new IssuerInfoParameters();
        private const int _infoGettingLimit = 20;
        /// <summary>
        /// Incremented only when SendAsync throws and set back to zero as soon as any response
        /// arrives.
        /// </summary>
        private int _infoGettingAttempts = 0;
        private const int _iconGettingLimit = 20;
        private int _icoGettingAttempts = 0;

        /// <summary>
        /// Проверка возможности запроса информации об эмитенте
        /// </summary>
        public bool CheckInfoGettingPermission()
        {
            // Permission also depends on the failure counter. After 20 consecutive failures the
            // counter is 20, which still passes; after 21 it is 21 > 20 and the check returns
            // false. URL cannot be empty because it falls back to a constant, so in practice only
            // the token and the counter decide.
            if (string.IsNullOrWhiteSpace(_issuerInfoParameters.AccessToken) ||
                string.IsNullOrEmpty(_issuerInfoParameters.URL) ||
                _infoGettingAttempts > _infoGettingLimit)
                return false;
            
            return true;
        }

        /// <summary>
        /// Получить информацию об эмитенте
        /// </summary>
        public async Task<string> GetIssuerInfo(string instrumentISIN)
        {
            // The ISIN is appended as it is, with no escaping.
            string infoGettingAddress = _issuerInfoParameters.URL + "?isin=" + instrumentISIN;
            string accecssToken = _issuerInfoParameters.AccessToken;

			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, infoGettingAddress);
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accecssToken);
			HttpResponseMessage resp = null;
            // A reply that takes longer than five seconds cancels the send, which lands in the
            // catch below and counts as a failure.
            CancellationTokenSource cancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(5));

			try
			{
                resp = await _httpClient.SendAsync(request, cancellationToken.Token).ConfigureAwait(false);
			}
			catch (Exception e)
			{
                LogFileManager.AddError("IssuerInfoApiServise.GetIssuerInfo exception", e, "error");
                Interlocked.Increment(ref _infoGettingAttempts);
			}

			if (resp == null)
                return null;

            // Reached for any response, including error statuses, so only failures to get a reply
            // at all move the limit.
            Interlocked.Exchange(ref _infoGettingAttempts, 0);
            string result = null;
            // A non-200 status returns null, the same value as a failed send, so callers cannot
            // tell the two apart.
            if (resp.StatusCode != System.Net.HttpStatusCode.OK)
			{
				try
				{
					result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
				}
				catch (Exception e)
				{
                    LogFileManager.AddError("IssuerInfoApiServise.GetIssuerInfo exception", e, "error");
                }
				return null;
			}

			// The body of a 200 reply is returned unparsed.
			result = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
			return result;
        }

        /// <summary>
        /// Проверка возможности запроса иконки символа
        /// </summary>
        public bool CheckIconGettingPermission()
        {
            // IconURL falls back to a non-empty constant, so this returns true whenever reading
            // the settings succeeds.
            return !string.IsNullOrEmpty(_issuerInfoParameters.IconURL);
        }

        /// <summary>
        /// Получить иконку символа
        /// </summary>
        public async Task<Bitmap> GetSymbolIcon(int idObject)
        {
            // For example, idObject 42 gives "{IconURL}/42.png".
            string iconStringAdress = $"{_issuerInfoParameters.IconURL}/{idObject}.png";


            HttpResponseMessage response = null;
            CancellationTokenSource cancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(5));

			try
			{
                response = await _httpClient.GetAsync(iconStringAdress, cancellationToken.Token).ConfigureAwait(false);
			}
			catch (Exception e)
			{
                LogFileManager.AddError("IssuerInfoApiServise.GetIssuerInfo exception", e, "error");
			}

            Image resultImage = null;

			// A failed or non-success download leaves resultImage null. If the body is not a valid
			// image, Image.FromStream throws, and that exception is not caught here, so it faults
			// the returned task.
			if (response != null && response.IsSuccessStatusCode)
			{
				resultImage = Image.FromStream(response.Content.ReadAsStreamAsync().Result);
			}

			// The returned Bitmap is a new object built from the decoded image.
			return resultImage != null ? new Bitmap(resultImage) : null;
        }
    }

    /// <summary>
    /// Параметры для подключения к api получения данных по эмитенту
    /// </summary>
    public class IssuerInfoParameters
    {
		/// <summary>
		/// This fallback constant is used whenever the configured address is null or whitespace.
		/// </summary>
		private const string _issuerInfoAdrressDefault = "https://api.example/invest/api/v1/issuers";
		private const string _iconDownloadAdrressDefault = "https://portal.example/api/logotypes/emitents/download";

		/// <summary>
		/// Адрес сервиса для получения информации об эмитенте
		/// </summary>
		public string URL => string.IsNullOrWhiteSpace(ConnectionInfo.Instance.IssuerInfoAdrress) ? _issuerInfoAdrressDefault : ConnectionInfo.Instance.IssuerInfoAdrress;

		/// <summary>
		/// Адрес скачивания иконок символов
		/// </summary>
		public string IconURL => string.IsNullOrWhiteSpace(ConnectionInfo.Instance.IconDownloadAdrress) ? _iconDownloadAdrressDefault : ConnectionInfo.Instance.IconDownloadAdrress;
        /// <summary>
        /// The token is null when there are no user credentials, and CheckInfoGettingPermission
        /// then returns false.
        /// </summary>
        public string AccessToken => ConnectionManager.Instance.UserCredentials?.AccessToken;
	}
}
