using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Информация о выборе со стороны покупки/продажы объема
    /// </summary>
    public sealed class VBADataPoint : DataPoint
    {
        /// <summary>
        /// Объем со стороны продавца
        /// </summary>
        public long VolumeBid { get; set; }

        /// <summary>
        /// Объем со стороны покупателя
        /// </summary>
        public long VolumeAsk { get; set; }

        /// <summary>
        /// The field order must match Serialize: time, bid, ask.
        /// </summary>
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
            VolumeBid = reader.ReadInt64();
            VolumeAsk = reader.ReadInt64();
        }

        /// <summary>
        /// Writes in the same order that Deserialize reads.
        /// </summary>
        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);
            writer.Write(VolumeBid);
            writer.Write(VolumeAsk);
        }
    }
}
