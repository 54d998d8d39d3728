/*
 * Splits a "host:port" connection string into its two parts and converts it implicitly to and from
 * text. Converting to string yields only the host, and converting to int yields only the port
 * number.
 */
namespace Core
{
    using System;

    using SELRABEX.Common.Helpers;

    using Newtonsoft.Json;

    public struct ConnectionIP
    {
        public readonly string IP;

        public readonly string Port;

        /// <summary>
        /// Split always returns at least one element, so IP is always set. A null value throws.
        /// Text after a second colon is dropped: "host:8080:x" gives IP "host" and Port "8080".
        /// </summary>
        public ConnectionIP(string value)
        {
            var dot = value.Split(':');

            this.IP = this.Port = null;

            if (dot.Length > 0)
            {
                this.IP = dot[0];
            }

            if (dot.Length > 1)
            {
                this.Port = dot[1];
            }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Port) ? (this.IP ?? "") : (this.IP ?? "") + ":" + this.Port;
        }

        public static implicit operator string(ConnectionIP cip)
        {
            return cip.IP;
        }

        /// <summary>
        /// Yields 0 when the port is missing or not numeric. For example, "host:80a" gives 0 and
        /// "host:8080" gives 8080.
        /// </summary>
        public static implicit operator int(ConnectionIP cip)
        {
            if (string.IsNullOrEmpty(cip.Port))
            {
                return 0;
            }

            int port;

            return !int.TryParse(cip.Port, out port) ? 0 : port;
        }

        public static implicit operator ConnectionIP(string value)
        {
            return new ConnectionIP(value);
        }
    }
}
