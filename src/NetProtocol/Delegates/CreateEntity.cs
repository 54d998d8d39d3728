/*
 * Delegate shape for building a T from bytes; covariant, so a CreateEntity of a derived type
 * converts to one of its base.
 */
namespace NetProtocol.Delegates
{
    public delegate T CreateEntity<out T>(byte[] bytes, ref int position);
}
