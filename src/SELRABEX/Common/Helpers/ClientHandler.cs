/*
 * Holds the state of one client connection: the TCP socket and its stream, the login, a
 * MemoryStream with CurrentPacketSize and ReadyForNewPacket for collecting incoming bytes, and the
 * names used to identify the client. UpdateClientHandler binds an instance to a socket and resets
 * the receive state, so one instance can be reused for a new connection. The parameterless
 * constructor only stamps the time and leaves the socket fields null.
 */
namespace SELRABEX.Common.Helpers
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Net.Sockets;
    #endregion // Using Directives

    public class ClientHandler : SyncLinkedItem
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientHandler"/> class.
        /// </summary>
        public ClientHandler()
        {
            // ServiceRemoteAddress stays null here, so setting Login throws NullReferenceException
            // until UpdateClientHandler has run.
            this.LastDataIncomingTime = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientHandler"/> class.
        /// </summary>
        /// <param name="ClientSocket">The client socket.</param>
        public ClientHandler(TcpClient ClientSocket)
        {
            this.UpdateClientHandler(ClientSocket);
        }

        #endregion Constructor

        #region Fields

        public string m_Login = "not logged in user";
        public bool UseSSL;
        public readonly MemoryStream data = new MemoryStream();
        public bool ReadyForNewPacket = true;
        public TcpClient ClientSocket;
        protected NetworkStream networkStream;
        public int CurrentPacketSize;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the login.
        /// </summary>
        /// <value>The login.</value>
        public string Login
        {
            get
            {
                return this.m_Login;
            }
            set
            {
                this.m_Login = value;
                this.ServiceInfoName = string.Format("Client_{0}_{1}", this.m_Login, this.ServiceRemoteAddress.Replace(':', '.'));
            }
        }

        /// <summary>
        /// Gets or sets the last succsefull receiving data time.
        /// </summary>
        /// <value>The last data incoming time.</value>
        public DateTime LastDataIncomingTime { get; set; }

        /// <summary>
        /// Gets or sets the name of the service info.
        /// </summary>
        /// <value>The name of the service info.</value>
        public string ServiceInfoName { get; set; }

        /// <summary>
        /// Gets or sets the service remote address.
        /// </summary>
        /// <value>The service remote address.</value>
        public string ServiceRemoteAddress { get; set; }

        #endregion // Properties

        #region Helpers

        /// <summary>
        /// Updates the client handler.
        /// </summary>
        /// <param name="ClientSocket">The client socket.</param>
        public virtual void UpdateClientHandler(TcpClient ClientSocket)
        {
            this.LastDataIncomingTime = DateTime.Now;
            // The endpoint string has the "address:port" form that the name building later
            // rewrites.
            this.ServiceRemoteAddress = ClientSocket.Client.RemoteEndPoint.ToString();
            // Emptying and rewinding the buffer drops any partial packet left from a previous
            // socket.
            this.data.SetLength(0);
            this.data.Position = 0;
            this.CurrentPacketSize = 0;
            this.ReadyForNewPacket = true;
            this.ClientSocket = ClientSocket;
            this.networkStream = ClientSocket.GetStream();
            // Uses the current Login, which is "not logged in user" until it is set.
            this.ServiceInfoName = string.Format("Client_{0}_{1}", this.Login, this.ServiceRemoteAddress.Replace(':', '.'));
        }

        #endregion // Helpers
    }
}
