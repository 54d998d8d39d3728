using Newtonsoft.Json;

namespace LordaRex.Infrastructure.Dto
{
    /// <summary>
    /// Who wrote a message. Type holds one of the SenderType strings.
    /// </summary>
    public class Sender
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
