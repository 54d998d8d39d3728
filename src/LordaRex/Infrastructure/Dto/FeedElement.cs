/*
 * Pairs a type string with its Body payload in a message feed.
 */
using Newtonsoft.Json;

namespace LordaRex.Infrastructure.Dto
{
    public class FeedElement
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("body")]
        public Body Body { get; set; }
    }
}
