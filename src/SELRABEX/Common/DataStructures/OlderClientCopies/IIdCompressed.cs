/*
 * Covariant read-only IdCompressed, limited to types implementing IComparable so its values can be
 * compared.
 */
using System;

namespace SELRABEX.Common.DataStructures
{
    public interface IIdCompressed<out T> where T : IComparable
    {
        T IdCompressed { get; }
    }
}
