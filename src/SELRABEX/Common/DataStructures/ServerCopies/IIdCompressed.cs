using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// The Interface for classes with compressed Id-property.
    /// </summary>
    /// <typeparam name="T"> Type of compressed Id-property. </typeparam>
    public interface IIdCompressed<out T> where T : IComparable
    {
        /// <summary>
        /// Compressed form of the id. T must be IComparable, so implementations can order items by
        /// this value.
        /// </summary>
        T IdCompressed { get; }
    }
}
