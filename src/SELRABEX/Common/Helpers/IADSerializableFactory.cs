/*
 * Builds an IADSerializable from its EntityType code, as IADFactory.Create does, without a type
 * list.
 */
namespace SELRABEX.Common.Helpers
{
    public interface IADSerializableFactory
    {
        IADSerializable createIADSerializable(EntityType typeId);
    }
}
