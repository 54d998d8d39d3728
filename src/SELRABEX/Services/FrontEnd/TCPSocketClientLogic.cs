/*
 * Gives the front-end TCP link a small facade by forwarding every call to a single TCPSocketClient
 * built with the queue passed in. The event accessors attach handlers directly to that client's
 * events, so the client raises them, and removing a handler here removes it there. Connecting,
 * sending, disconnecting and Dispose all go straight to the same client.
 */
using System;
using SELRABEX.Common;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Services.FrontEnd
{
    public class TCPSocketClientLogic : IDisposable
    {
        private readonly TCPSocketClient tcpSocketClient;

        public TCPSocketClientLogic(BaseQueue<byte[]> queueToUse)
        {
            tcpSocketClient = new TCPSocketClient(queueToUse);
        }

        public event DisconnectedHandler TcpConnectionLost
        {
            add { tcpSocketClient.ConnectionLost += value; }
            remove { tcpSocketClient.ConnectionLost -= value; }
        }

        public event DisconnectedHandler Disconnected
        {
            add { tcpSocketClient.Disconnected += value; }
            remove { tcpSocketClient.Disconnected -= value; }
        }

        public int ConnectionTimeout
        {
            get { return tcpSocketClient.ConnectionTimeout; }
            set { tcpSocketClient.ConnectionTimeout = value; }
        }

        /// <summary>
        /// Disconnect from FrontEnd TCP tunnel
        /// </summary>
        public void Disconnect()
        {
            tcpSocketClient.Disconnect();
        }

        /// <summary>
        /// Sent Entity to FrontEnd via TCP tunnel
        /// </summary>
        /// <param name="packet"></param>
        public int SendEntityPacketToFrontEnd(byte[] packet)
        {
            tcpSocketClient.SendDataToServer(packet);
            // Reports the length of the array handed to the client, not a count returned by the
            // client.
            return packet.Length;
        }

        /// <summary>
        /// Connect to FrontEnd
        /// </summary>
        /// <param name="tcpAddress"></param>
        /// <param name="tcpPort"></param>
        /// <param name="useSsl"></param>
        public void ConnectToFrontEnd(string tcpAddress, int tcpPort, bool useSsl)
        {
            tcpSocketClient.Connect(tcpAddress, tcpPort, useSsl);
        }

        public void Dispose()
        {
            tcpSocketClient.Dispose();
        }
    }
}
