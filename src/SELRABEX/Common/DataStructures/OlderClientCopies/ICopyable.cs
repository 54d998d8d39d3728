/*
 * Contravariant contract: copy from another T under a mask, returning a bool.
 */
namespace SELRABEX.Common.DataStructures
{
    public interface ICopyable<in T>
    {
        bool CopyWithMask(T from);
    }
}
