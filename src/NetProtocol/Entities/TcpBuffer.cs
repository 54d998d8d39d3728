/*
 * Pairs a network stream with its receive buffer and keeps the stream's hash code taken at
 * construction; NewBuffer swaps in a larger or smaller array, and references to the old array stay
 * valid.
 */
using System.Net.Sockets;

namespace NetProtocol.Entities
{
    class TcpBuffer
    {
        public readonly NetworkStream NetworkStream;
        public readonly int NetworkStreamHashCode;
        public byte[] Buffer;

        public TcpBuffer(NetworkStream networkStream, int bufferSize)
        {
            NetworkStream = networkStream;
            Buffer = new byte[bufferSize];
            NetworkStreamHashCode = networkStream.GetHashCode();
        }

        public byte[] NewBuffer(int bufferSize) { return Buffer = new byte[bufferSize]; }
    }
}
