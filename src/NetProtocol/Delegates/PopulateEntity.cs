/*
 * Delegate shape for filling an existing entity from bytes; contravariant in T, the reverse of
 * CreateEntity.
 */
namespace NetProtocol.Delegates
{
    public delegate void PopulateEntity<in T>(T entity, byte[] bytes, ref int position);
}
