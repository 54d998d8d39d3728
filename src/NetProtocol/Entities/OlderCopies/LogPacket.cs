/*
 * Plain data holder for one logged packet: its time, file name, raw bytes and size.
 */
using System;

namespace NetProtocol.Entities
{
	internal sealed class LogPacket
	{
		public DateTime Timestamp;
		public string File;
		public Byte[] Packet;
		public int Size;
	}
}
