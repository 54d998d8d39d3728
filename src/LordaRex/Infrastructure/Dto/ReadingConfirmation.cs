/*
 * Payload for SendConfirmation, identifying a read message by the same messageId, sourceChannelId
 * and channelApp JSON keys as Message.
 */
using Newtonsoft.Json;
using System;

namespace LordaRex.Infrastructure.Dto
{
    public class ReadingConfirmation
    {
        [JsonProperty("messageId")]
        public Guid MessageId { get; set; }

        [JsonProperty("sourceChannelId")]
        public string SourceChannelId { get; set; }

        [JsonProperty("channelApp")]
        public string ChannelApp { get; set; }
    }
}
