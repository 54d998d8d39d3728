/*
 * Adds bid and ask volumes to a data point and gives it its own binary format.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class VBADataPoint : DataPoint
    {
        public long VolumeBid { get; set; }
        
        public long VolumeAsk { get; set; }


        #region IADSerializable
        /// <summary>
        /// Reads the timestamp and then the two volumes, in the same order that Serialize writes
        /// them; changing only one of the two methods breaks round trips. typeId is not used.
        /// </summary>
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();

            VolumeBid = reader.ReadInt64();
            VolumeAsk = reader.ReadInt64();
        }

        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);

            writer.Write(VolumeBid);
            writer.Write(VolumeAsk);
        }
        #endregion
    }
}
