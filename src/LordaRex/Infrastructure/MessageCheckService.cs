using System;
using System.Net.Http;
using System.Threading.Tasks;
using LordaRex.Infrastructure.Dto;
using Newtonsoft.Json;

namespace LordaRex.Infrastructure
{
    /// <summary>
    /// Asks the chat server how many messages the client has not read (UnreadAddress).
    /// </summary>
    public class MessageCheckService : IMessageCheckService
    {
        private readonly IMessageServiceParams parameters;
        private readonly IConnectionManager connectionManager;
        private readonly ILog log;
        private readonly HttpClient http = new HttpClient();

        public MessageCheckService(IMessageServiceParams parameters, IConnectionManager connectionManager, ILog log)
        {
            this.parameters = parameters;
            this.connectionManager = connectionManager;
            this.log = log;
        }

        /// <summary>
        /// Resolves to 0 when the server cannot be asked (the error is logged).
        /// </summary>
        public async Task<int> CheckUnreadMessages()
        {
            try
            {
                using (var response = await ChatRequest.Send(http, connectionManager, () => new HttpRequestMessage(HttpMethod.Get, parameters.UnreadAddress)))
                {
                    return JsonConvert.DeserializeObject<Counter>(await response.Content.ReadAsStringAsync()).Value;
                }
            }
            catch (Exception e)
            {
                log.Error(e, "chat unread count from {0} not received", parameters.UnreadAddress);
                return 0;
            }
        }
    }
}
