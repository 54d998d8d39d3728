/*
 * Exposes a comparable compressed id; the out modifier makes T covariant for reference types.
 */
namespace SELRABEX.Common.DataStructures {
    public interface IIdCompressed<out T> where T : System.IComparable {
        T IdCompressed { get; }
    }
}
