/*
 * Image upload reply whose only content is a JSON url field.
 */
using Newtonsoft.Json;

namespace LordaRex.Infrastructure.Dto
{
    public class UploadImageResponse
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
