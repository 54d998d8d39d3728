/*
 * Delegate shape like PopulateEntity, but the entity is passed by ref so changes to a value-type T
 * reach the caller.
 */
namespace NetProtocol.Delegates
{
    public delegate void PopulateEntityStruct<T>(ref T entity, byte[] bytes, ref int position);
}
