/*
 * Data types for a chat message payload: KsData binds the JSON fields whom and answered, and
 * FirebaseMessageInfo pairs it with an integer Id.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Newtonsoft.Json;

namespace Core.Models.Chat
{
    public class KsData
    {
        [JsonProperty("whom")]
        public string Whom { get; set; }

        [JsonProperty("answered")]
        public int Answered { get; set; }
    }

    public class FirebaseMessageInfo
    {
        public int Id { get; set; }
        public KsData KsData { get; set; }
    }
}
