/*
 * Compresses and decompresses packets whose first Packer.PacketHeaderSize bytes are a header that
 * starts with the 4-byte total length. A compressed packet keeps the header, then a 4-byte size of
 * the uncompressed body, then the zlib-deflated body. In both directions the length field is
 * rewritten to the new total length.
 */
using System;
using System.IO;
using ComponentAce.Compression.Libs.zlib;

namespace SELRABEX.Common.Helpers
{
    public static class Archivator
    {
        const int DataSizeBeforeCompressSize = 4;
        static readonly int ArchiveHeaderSize = Packer.PacketHeaderSize + DataSizeBeforeCompressSize;
        static int CompressionRate = 1;

        public static byte[] CompressPacket(byte[] packet)
        {
            using (var memoryStream = new MemoryStream())
            {
                memoryStream.Write(packet, 0, Packer.PacketHeaderSize);
                Compress(packet, Packer.PacketHeaderSize, memoryStream);

                byte[] result = memoryStream.ToArray();
                BitConverter.GetBytes(result.Length).CopyTo(result, 0);
                // The flag is ORed into byte 3, the last byte of the length just written.
                result[3] |= (byte)PacketFlags.Compressed;	// Set archived flag

                return result;
            }
        }

        private static void Compress(byte[] packet, int offset, Stream outStream)
        {
            int size = packet.Length - offset;
            outStream.Write(BitConverter.GetBytes(size), 0, DataSizeBeforeCompressSize);

            // The constructor taking a level deflates, and level 1 is the fastest zlib level;
            // closing the stream finishes the deflate data.
            var zOutputStream = new ZOutputStream(outStream, CompressionRate);
            try
            {
                zOutputStream.Write(packet, offset, packet.Length - offset);
            }
            finally
            {
                zOutputStream.Close();
            }
        }

        public static byte[] DecompressPacket(byte[] packet)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Without a level, this ZOutputStream inflates what is written to it.
                var stream = new ZOutputStream(memoryStream);
                try
                {
                    // The input array itself is changed: the high bit of byte 3 is cleared before
                    // the header is copied.
                    packet[3] &= 0x7F;	// Clear archived flag !!!!
                    memoryStream.Write(packet, 0, Packer.PacketHeaderSize);
                    stream.Write(packet, ArchiveHeaderSize, packet.Length - ArchiveHeaderSize);
                    var result = memoryStream.ToArray();
                    BitConverter.GetBytes(result.Length).CopyTo(result, 0);

                    return result;
                }
                finally
                {
                    stream.Close();
                }
            }
        }
    }
}
