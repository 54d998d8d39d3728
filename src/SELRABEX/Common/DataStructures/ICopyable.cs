namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Untyped copy: the entity takes over the values of another instance (EntityBase.Copy).
    /// </summary>
    public interface ICopyable
    {
        void Copy(object item);
    }
}
