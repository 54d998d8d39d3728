/*
 * Holds one record's fields, mapped to and from the JSON keys whom and answered.
 */
using Newtonsoft.Json;

namespace GUI.Models.Chat
{
    public class KsData
    {
        [JsonProperty("whom")]
        public string Whom { get; set; }

        [JsonProperty("answered")]
        public int Answered { get; set; }
    }
}
