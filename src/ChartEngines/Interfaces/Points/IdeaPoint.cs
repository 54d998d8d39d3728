/*
 * Data point for an idea at a given time with a price. Only DateTime goes through Serialize and
 * Deserialize, so Price is lost on a round trip and must be set again.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ChartEngines.Interfaces.Points
{
    public class IdeaPoint : DataPoint
    {
        public override void Deserialize(BinaryReaderNullable reader, EntityType typeId)
        {
            DateTime = reader.ReadDateTime();
        }

        public override void Serialize(BinaryWriterNullable writer, EntityType typeId)
        {
            writer.Write(DateTime);
        }

        public double Price { get; set; }
    }
}
