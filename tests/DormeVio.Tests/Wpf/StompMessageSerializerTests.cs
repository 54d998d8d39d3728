/*
 * Serializes a STOMP SEND frame and parses the text back, checking the exact wire text: command
 * line, headers in insertion order, a blank line, the body, then a NUL terminator.
 */
using System.Collections.Generic;
using LordaRex.Infrastructure.Websocket;
using Xunit;

namespace DormeVio.Tests.Wpf
{
    public class StompMessageSerializerTests
    {
        [Fact]
        public void SendFrameRoundTrip()
        {
            var serializer = new StompMessageSerializer();
            var frame = new StompMessage("SEND", "{\"text\":\"привет\"}", new Dictionary<string, string>
            {
                ["destination"] = "/app/chat.send",
                ["content-type"] = "application/json"
            });

            var text = serializer.Serialize(frame);
            var back = serializer.Deserialize(text);

            Assert.Equal("SEND\ndestination:/app/chat.send\ncontent-type:application/json\n\n{\"text\":\"привет\"}\0", text);
            Assert.Equal("SEND", back.Command);
            // The parsed frame must keep the same headers, body and command.
            Assert.Equal(frame.Headers, back.Headers);
            Assert.Equal(frame.Body, back.Body);
        }
    }
}
