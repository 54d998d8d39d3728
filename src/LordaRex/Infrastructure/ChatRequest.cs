using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// A REST call to the chat server with the cross-auth chat token; when the server answers
    /// 401 the call is made once more with a fresh token.
    /// </summary>
    internal static class ChatRequest
    {
        public static async Task<HttpResponseMessage> Send(HttpClient http, IConnectionManager connectionManager, Func<HttpRequestMessage> create)
        {
            var response = await Send(http, create, await connectionManager.GetCrossAuthChatAccessToken());
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                response.Dispose();
                response = await Send(http, create, await connectionManager.GetCrossAuthChatAccessToken(true));
            }

            return response.EnsureSuccessStatusCode();
        }

        private static async Task<HttpResponseMessage> Send(HttpClient http, Func<HttpRequestMessage> create, string token)
        {
            using (var request = create())
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return await http.SendAsync(request);
            }
        }
    }
}
