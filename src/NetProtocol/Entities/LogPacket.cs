/*
 * Holds one logged packet: time, file, byte buffer and a size.
 */
using System;

namespace NetProtocol.Entities
{
    internal sealed class LogPacket
    {
        public DateTime Timestamp;
        public string File;
        public byte[] Packet;
        public int Size;
    }
}
