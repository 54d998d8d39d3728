using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// сущность, хранящая параметры соединения с сервером
    /// </summary>
    /// <version>4.0.1907.0</version>
    public sealed class ConnectionInfoEntity : EntityBase
    {
        /// <summary>
        /// адрес хоста по IP
        /// <remarks>порты получаем с сервера</remarks>
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// адрес Http - хоста
        /// </summary>
        public string HttpHost { get; set; }

        /// <summary>
        /// порт 
        /// </summary>
        public int TcpPort { get; set; }

        /// <summary>
        /// HttpPort is not included in ToString.
        /// </summary>
        public int HttpPort { get; set; }

        /// <summary>
        /// Tab-separated line for logs, prefixed with the concrete type name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}\tHost:{1}\tHttpHost:{2}\tTcpPort:{3}", GetType().Name, Host, HttpHost, TcpPort);
        }
    }
}
