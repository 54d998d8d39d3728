using System;
using System.Linq;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Семантика, описывающая использование-принадлежность поля, при работе со структурой
    /// </summary>
    public sealed class AdCopyable : System.Attribute
    {
        /// <summary>
        /// Инициализация.
        /// </summary>
        public AdCopyable()
        {
        }
    }

    /// <summary>
    /// The contravariant T lets a copier of a base type stand in for a derived one.
    /// </summary>
    public interface ICopyable<in T>
    {
        bool CopyWithMask(T from);
    }
}
