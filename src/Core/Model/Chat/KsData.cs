using Core.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Core.Model.Chat
{
        /// <summary>
        /// Call data in a chat message. Answered arrives as an integer, not a JSON boolean.
        /// </summary>
        public class KsData
        {
          /// <summary>
          /// ФИО клиента
          /// </summary>
            [JsonProperty("whom")]
            public string Whom { get; set; }

          /// <summary>
          /// Был-ли принят звонок.
          /// </summary>
            [JsonProperty("answered")]
            public int Answered { get; set; }
        }
}
