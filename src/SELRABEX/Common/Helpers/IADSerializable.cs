/*
 * Exposes an object's EntityType code, the same code IADFactory.Create takes to build one.
 */
namespace SELRABEX.Common.Helpers
{
    public interface IADSerializable
    {
        EntityType TypeID { get; }
    }
}
