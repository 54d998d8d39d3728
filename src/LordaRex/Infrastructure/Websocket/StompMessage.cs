using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LordaRex.Infrastructure.Websocket
{
    /// <summary>
    ///     Represents a STOMP message
    /// </summary>
    public class StompMessage
    {
        public StompMessage(string command, string body = "", Dictionary<string, string> headers = null)
        {
            Command = command;
            Body = body;
            // A null headers argument becomes an empty dictionary, so Headers is never null and
            // the indexer can be used at once.
            Headers = headers ?? new Dictionary<string, string>();
        }

        public Dictionary<string, string> Headers { get; }

        public string Body { get; }

        public string Command { get; }

        /// <summary>
        ///     Gets or sets the value of a message header.
        /// </summary>
        /// <param name="header">The name of a message header.</param>
        /// <returns>The value of a message header.</returns>
        public string this[string header]
        {
            get
            {
                // A missing header reads as an empty string rather than throwing, so callers
                // cannot tell an absent header from one set to "".
                if (!Headers.ContainsKey(header))
                    return string.Empty;

                return Headers[header];
            }
            set
            {
                // Setting a header that already exists overwrites it, and the change lands in the
                // shared Headers dictionary.
                Headers[header] = value;
            }
        }
    }

    public class StompMessageSerializer
    {
        /// <summary>
        ///     Converts the StompMessage message instance to its equivalent string representation.
        /// </summary>
        /// <returns>A string representation of StompMessage message.</returns>
        public string Serialize(StompMessage message)
        {
            // Frame layout: command line, one "key:value" line per header, a blank line, then the
            // body ended by a NUL. For example, "SEND" with header destination:/q and body "hi"
            // gives "SEND\ndestination:/q\n\nhi\0".
            var output = new StringBuilder(message.Command + "\n");
            if (message.Headers != null)
                foreach (var header in message.Headers)
                    output.Append(header.Key + ":" + header.Value + "\n");

            return output.Append("\n" + message.Body + '\0').ToString();
        }

        /// <summary>
        ///     Converts the specified string representation of a STOMP message to its StompMessage equivalent.
        /// </summary>
        /// <param name="message">A string containing a message to convert.</param>
        /// <returns>A StompMessage equivalent to the message contained in string.</returns>
        public StompMessage Deserialize(string message)
        {
            var reader = new StringReader(message);
            var command = reader.ReadLine();
            var headers = new Dictionary<string, string>();
            string headerLine;
            // Header lines are read up to the first empty line, which is the blank separator
            // before the body.
            while (!string.IsNullOrEmpty(headerLine = reader.ReadLine()))
            {
                var headerPair = headerLine.Split(':');
                // A value that itself holds a colon splits into more than two parts and that
                // header is dropped, as is a line with no colon.
                if (headerPair.Length == 2)
                {
                    var key = headerPair[0].Trim();
                    var value = headerPair[1].Trim();
                    // When a key repeats, the last value read wins.
                    headers[key] = value;
                }
            }

            var body = reader.ReadToEnd() ?? string.Empty;
            // The NUL terminator and trailing line breaks are stripped, so a body that really ends
            // in newlines loses them.
            body = body.TrimEnd('\r', '\n', '\0');
            return new StompMessage(command, body, headers);
        }
    }
}
