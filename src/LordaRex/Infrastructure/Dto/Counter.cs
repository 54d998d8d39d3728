/*
 * Single integer count, exchanged as the JSON key count rather than Value.
 */
using Newtonsoft.Json;

namespace LordaRex.Infrastructure.Dto
{
    public class Counter
    {
        [JsonProperty("count")]
        public int Value { get; set; }
    }
}
