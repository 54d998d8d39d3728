/*
 * Describes one chat message for JSON exchange, identified by a Guid and tied to a source channel
 * and app. Its content is not a single string but an ordered array of typed feed elements.
 */
using System;
using Newtonsoft.Json;

namespace LordaRex.Infrastructure.Dto
{
    public class Message
    {
        [JsonProperty("messageId")]
        public Guid MessageId { get; set; }

        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("sourceChannelId")]
        public string SourceChannelId { get; set; }

        [JsonProperty("channelApp")]
        public string ChannelApp { get; set; }

        [JsonProperty("sender")]
        public Sender Sender { get; set; }

        [JsonProperty("isRead")]
        public bool IsRead { get; set; }

        [JsonProperty("feedElements")]
        public FeedElement[] FeedElements { get; set; }
    }
}
