/*
 * Base for REST clients that send an HTTP request and wrap the outcome in a RequestResult. Get
 * forwards to SendAndParse, which first calls CreateHttpClient so the shared client matches the
 * subclass's ValidateSSL setting. It then appends lower-cased query parameters, lets the caller
 * adjust the request, attaches any body and sends it. Send, status and parsing failures come back
 * as results carrying a status code and an exception rather than being thrown. The body is either
 * deserialized as JSON or passed to a caller-supplied handler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SELRABEX.Common.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Core.Services.RestApi.Base
{
	/// <summary>
	/// Базовый класс для работы с API-сервисами
	/// </summary>
	public abstract class BaseApiService
    {
        /// <summary>
        /// Нужно ли выполнять SSL валидацию, при создании HTTPClient
        /// </summary>
        protected virtual bool ValidateSSL => true;
        /// <summary>
        /// Built with the default handler to match _validateSSL = true, so a subclass that keeps
        /// ValidateSSL true never replaces this client.
        /// </summary>
        private HttpClient _httpClient = new HttpClient();
        private bool _validateSSL = true;

        /// <summary>
        /// Загрузить данные из сервиса
        /// </summary>
        protected Task<RequestResult<T>> Get<T>(string path, IEnumerable<string> parameters, CancellationToken? token = null, ResponseHandler<T> handleResponseFunction = null, System.Action<HttpRequestMessage> requestSetup = null)
        {
            return SendAndParse<T>(path, parameters, HttpMethod.Get, token, handleResponseFunction, null, null, requestSetup);
        }

		private void CreateHttpClient()
		{
			// The client is rebuilt only when the subclass value differs from the one last
			// applied. For example, an override returning false rebuilds the client on the first
			// call, and later calls return here until the override's value changes.
			if (ValidateSSL == _validateSSL)
			{
				return;
			}

			//в этом процессе смена кода не планируется, поэтому можно уничтожать HttpClient
			var oldHttpClient = _httpClient; 

			_validateSSL = ValidateSSL;

			if (_validateSSL)
			{
				_httpClient = new HttpClient();
			}
			else
			{
				//отдельный обработчик, сертификат сервера принимается без проверки
				var webRequestHandler = new WebRequestHandler
				{
					ClientCertificateOptions = ClientCertificateOption.Manual,
					ServerCertificateValidationCallback = (httpRequestMessage, cert, cetChain, policyErrors) => true
				};

				_httpClient = new HttpClient(webRequestHandler);
			}

			// The previous client is disposed only after the new one has been assigned to the
			// field.
			oldHttpClient.Dispose();
		}

        /// <summary>
        /// Загрузить и запарсить данные из сервиса
        /// </summary>
        private async Task<RequestResult<T>> SendAndParse<T>(string path,
            IEnumerable<string> parameters, HttpMethod method, CancellationToken? token, ResponseHandler<T> handleResponseFunction = null, 
            string content = null, string contentType = null, System.Action<HttpRequestMessage> requestSetup = null, HttpContent httpContent = null)
        {
			CreateHttpClient();

            // Both names and values are lower-cased, so ["Limit=5","Offset=0"] turns path into
            // path + "?limit=5&offset=0".
            if (parameters != null && parameters.Any())
            {
                string lowCaseParameters = $"?{string.Join("&", parameters.Select(x => x.ToLower()).ToArray())}"; //LowCase API like

                path += lowCaseParameters;
            }

            var uri = new System.Uri(path);
            var requestMessage = new HttpRequestMessage(method, uri);
            requestSetup?.Invoke(requestMessage);

            if (!string.IsNullOrEmpty(content))
            {
                // A string body defaults to JSON when no content type is given.
                contentType = contentType ?? "application/json";
                requestMessage.Content = new StringContent(content, Encoding.UTF8, contentType);
            }
            // This runs after the string body is set, so a non-null httpContent replaces it when
            // both are given.
            if(httpContent != null)
            {
                requestMessage.Content = httpContent;
            }

            token = token ?? CancellationToken.None;

            HttpResponseMessage response;

            try
            {
                response = (await _httpClient.SendAsync(requestMessage, token.Value));
            }
            catch (System.OperationCanceledException e)
            {
                // Cancellation and every other send failure both report BadRequest, so only the
                // Exception type tells them apart.
                return new RequestResult<T> { StatusCode = HttpStatusCode.BadRequest, Exception = e };
            }
            catch (System.Exception e)
            {
                return new RequestResult<T> { StatusCode = HttpStatusCode.BadRequest, Exception = e };
            }

            try
            {
                if (!response.IsSuccessStatusCode)
                {
                    // A non-2xx reply keeps its real status but leaves ResultObject at its default
                    // and Exception null.
                    return new RequestResult<T> { StatusCode = response.StatusCode };
                }

                if(handleResponseFunction == null)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    // Null JSON values are skipped, and the error callback marks each
                    // deserialization error as handled, so malformed members do not throw here.
                    var result = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        Error = delegate (object s, ErrorEventArgs e)
                        {
                            e.ErrorContext.Handled = true;
                        }
                    });

                    // Any 2xx reply is reported as OK, so IsSuccess is true for a 201 or 204 as
                    // well.
                    return new RequestResult<T> { StatusCode = HttpStatusCode.OK, ResultObject = result };
                }

                // The handler's RequestResult is returned as it is, including its own status code.
                var parsingResult = await handleResponseFunction.Invoke(response);

                return parsingResult;
            }
            catch (System.Exception e)
            {
                // Failures while reading the body, deserializing or running the handler are
                // reported as BadRequest with the exception attached.
                return new RequestResult<T> {StatusCode = HttpStatusCode.BadRequest, Exception = e};
            }
        }

        /// <summary>
        /// Обработчик ответа
        /// </summary>
        protected delegate Task<RequestResult<T>> ResponseHandler<T>(HttpResponseMessage message);
    }
}
