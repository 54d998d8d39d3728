/*
 * Payload of one feed element: text, a URL and a preview URL, mapped to JSON keys.
 */
using Newtonsoft.Json;

namespace LordaRex.Infrastructure.Dto
{
    public class Body
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("previewURL")]
        public string PreviewUrl { get; set; }
    }
}
