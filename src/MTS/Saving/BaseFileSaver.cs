/*
 * Reads trade lists and writes signal lists in the binary format used by the savers that derive
 * from this class. DeserializePseudoTrades reads a count and then that many trades, attaching each
 * trade to its signal from a dictionary the caller has already loaded, so signals must be read
 * before trades. SerializeSignals writes a count followed by each signal's own serialized form
 * into one byte array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace MTS.Saving
{
    public class BaseFileSaver
    {
        private const int MaxTradesPerMTS = 1000000;

        protected internal List<PseudoTrade> DeserializePseudoTrades(BinaryReaderNullable reader, SortedDictionary<int, SignalPoint> signals)
        {
            List<PseudoTrade> res = new List<PseudoTrade>();
            int count = reader.ReadInt32();
            // A count of 1000000 or more, or a negative one, yields an empty list without reading
            // any trade, leaving the reader just past the count.
            if (count < MaxTradesPerMTS)
            {
                for (int i = 0; i < count; i++)
                {
                    PseudoTrade st = PseudoTrade.DeserializeTrade(reader);
                    // Each trade's SID must already be a key in signals; the SortedDictionary
                    // indexer throws KeyNotFoundException otherwise.
                    st.Signal = signals[st.SID];

                    res.Add(st);
                }
            }

            return res;
        }

        /// <summary>
        /// The count is written first as a zero placeholder and then patched at offset 0, since it
        /// is only known after the loop. An empty input returns the bare zero count.
        /// </summary>
        protected internal byte[] SerializeSignals(List<SignalPoint> signals)
        {
            byte[] res = null;
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriterNullable writer = new BinaryWriterNullable(ms);
                int existСount = 0;
                writer.Write(existСount); //обновим позже
                foreach (SignalPoint sp in signals)
                {
                    // Each signal writes itself, passing its own TypeID so the reader can tell
                    // which kind of signal follows.
                    sp.Serialize(writer, sp.TypeID);
                    existСount++;
                }

                res = ms.ToArray();
                if (existСount > 0)
                {
                    byte[] bCount = BitConverter.GetBytes(existСount);

                    bCount.CopyTo(res, 0);
                }
            }

            return res;
        }
    }
}
