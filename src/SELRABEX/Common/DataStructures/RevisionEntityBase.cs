using System;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Сущность, содержащая ревизию
    /// </summary>
    public abstract class RevisionEntityBase : EntityBaseMasked
    {
        /// <summary>
        /// Индикатор ревизии
        /// </summary>
        public Int64 Revision { get; set; }

        /// <summary>
        /// Base for entities that carry a Revision; it holds no other state.
        /// </summary>
        protected RevisionEntityBase()
        {
        }
    }
}
