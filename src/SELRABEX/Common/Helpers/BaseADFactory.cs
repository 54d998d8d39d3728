using System;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Base of the entity factories: a factory builds the codes it knows and hands every other
    /// code, and the type list, on to its parent.
    /// </summary>
    public abstract class BaseADFactory : IADFactory
    {
        protected readonly IADFactory parentFactory;

        /// <summary>
        /// The last code this factory was asked for.
        /// </summary>
        protected EntityType prevEntityType;

        protected BaseADFactory(IADFactory parent)
        {
            parentFactory = parent;
        }

        public virtual IADSerializable Create(EntityType type)
        {
            return parentFactory == null ? null : parentFactory.Create(type);
        }

        public virtual List<Type> GetTypes()
        {
            return parentFactory == null ? new List<Type>() : parentFactory.GetTypes();
        }
    }
}
