/*
 * Splits a byte stream that arrives in chunks of any size into whole packets and adds each packet
 * to the queue passed to the constructor. Each packet starts with a 3-byte length, read by
 * BitConverter with a zero fourth byte. That length counts the whole packet including those 3
 * bytes, and the prefix is kept as the first 3 bytes of the queued array. The fields carry a
 * partly received prefix or body from one call to the next, so the chunks of one stream must be
 * fed in order to one instance. Reset discards any partial packet.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Extracts length-prefixed packets from incoming data and enqueues them
    /// </summary>
    public class BufferPacketExtractor
    {
        /// <summary>
        /// Queue for incoming packets
        /// </summary>
        private BaseQueue<byte[]> m_queue;

        /// <summary>
        /// Length of incoming packet
        /// </summary>
        private int m_length;

        /// <summary>
        /// Current position in incoming packet 
        /// </summary>
        private int m_packetPos;

        /// <summary>
        /// Length count of incoming packet 
        /// </summary>
        private int m_length_count;

        /// <summary>
        /// Buffer for incoming packet
        /// </summary>
        private byte[] m_packet;
        /// <summary>
        /// Buffer for incoming packet length
        /// </summary>
        private readonly byte[] m_length_packet = new byte[4];

        /// <summary>
        /// class constructor
        /// </summary>
        public BufferPacketExtractor(BaseQueue<byte[]> queue)
        {
            m_queue = queue;
        }

        /// <summary>
        /// Reset state
        /// </summary>
        public void Reset()
        {
            // Setting m_length_count back to 0 makes the next byte start a new length prefix;
            // m_packetPos needs no reset because case 3 sets it before it is read.
            m_length = m_length_count = 0;
            m_packet = null; // set null to treat it as new one
        }

        /// <summary>
        /// Extracting Packets from incoming buffer and enqueue them 
        /// </summary>
        public int ProceedBufferData(byte[] packetBuffer, int iRx)
        {
            // Counts only the packets completed and enqueued during this call; a packet spread
            // over several calls is counted by the call that supplies its last byte.
            int result = 0;
            for (int i = 0; i < iRx; ++i)
            {
                // m_length_count is the parser state: 0 to 2 means that many prefix bytes are
                // held, 3 means the prefix is complete and byte i is the first body byte, and 4 or
                // more means a body is partly copied, with m_packetPos and m_length telling where
                // to continue and how much is missing.
                switch (m_length_count)
                {
                    case 0:
                        m_length_count = 1;
                        // Clearing leaves byte 3 at zero, because only three prefix bytes are ever
                        // stored.
                        Array.Clear(m_length_packet, 0, 4);
                        m_length_packet[0] = packetBuffer[i];
                        break;
                    case 1:
                        m_length_count = 2;
                        m_length_packet[1] = packetBuffer[i];
                        break;
 
                    // Length receive
                    case 2:
                        m_length_count = 3;
                        m_length_packet[2] = packetBuffer[i];
                        // Example: prefix bytes 0x0A 0x00 0x00 give 10 on a little-endian machine,
                        // so a 10-byte array is allocated for 3 prefix bytes plus 7 body bytes.
                        m_length = BitConverter.ToInt32(m_length_packet, 0);
                        m_packet = new byte[m_length];
                        break;
                    case 3:
                        // A total under 4 leaves no body, so the state returns to 0 and the rest
                        // of this chunk is skipped; the next call starts with a new prefix.
                        if (m_length < 4)
                        {
                            m_length_count = 0;
                            return result;
                        }
                        // The prefix is copied into the packet so the queued array begins with its
                        // own length; m_length then becomes the body size still to copy, starting
                        // at byte i, which is not a prefix byte.
                        Array.Copy(m_length_packet, 0, m_packet, 0, 3);

                        m_length = m_length - 3;

                            // if received packet less than determined packet length 
                        if (m_length <= iRx - i)
                        {
                            // The whole body is in this chunk. Example: a body of 7 with i = 3
                            // copies bytes 3..9, and i += 6 plus the loop's ++i resumes at byte 10
                            // with a new prefix.
                            Array.Copy(packetBuffer, i, m_packet, 3, m_length);
                            m_queue.Enqueue(m_packet);
                            result++;
                            i += m_length - 1;
                            m_length = m_length_count = 0;
                        }
                        else
                        {
                            // Only part of the body is here: state 4 records how many bytes are
                            // still missing (m_length) and where the next one goes (m_packetPos,
                            // shifted past the 3 prefix bytes), and the call ends because the
                            // chunk is used up.
                            m_length_count = 4;
                            m_packetPos = iRx - i;
                            m_length = m_length - m_packetPos;
                            Array.Copy(packetBuffer, i, m_packet, 3, m_packetPos);
                            m_packetPos += 3;
                            return result;
                        }
                        break;
                    // Length data receive
                    default:
                        // if received packet less than determined packet length 
                        if (m_length <= iRx - i)
                        {
                            // Finishes a body continued from earlier calls, then goes back to
                            // reading a new prefix right after it in the same chunk.
                            Array.Copy(packetBuffer, i, m_packet, m_packetPos, m_length);
                            m_queue.Enqueue(m_packet);
                            result++;
                            i += m_length - 1;
                            m_length = m_length_count = 0;
                        }
                        else
                        {
                            // Still incomplete: the whole chunk is appended and the state stays 4
                            // for the next call.
                            int incomingpacketLength = iRx - i;
                            Array.Copy(packetBuffer, i, m_packet, m_packetPos, incomingpacketLength);
                            m_packetPos += incomingpacketLength;
                            m_length -= incomingpacketLength;
                            return result;
                        }
                        break;
                }
            }
            return result;
        }
    }
}
