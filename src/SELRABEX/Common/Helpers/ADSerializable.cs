/*
 * Marker attribute for properties only; it holds no data and its constructor does nothing.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ADSerializable : Attribute
    {

        #region Constructor

        public ADSerializable()
        {

        }

        #endregion
    }
}
