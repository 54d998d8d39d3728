
/*
 * Contract for objects that write and read their own binary form, each call given an entity type.
 */
namespace SELRABEX.Common.Helpers
{
    public interface IObsoleteAdSerializable
    {
        void Deserialize(BinaryReaderNullable reader, EntityType typeId);
        void Serialize(BinaryWriterNullable writer, EntityType typeId);
    }
}
