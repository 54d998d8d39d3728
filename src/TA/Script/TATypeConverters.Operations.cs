/*
 * Both operations render themselves and search for a variable by delegating to their arguments'
 * own IConditionable members, so the text and the lookup recurse down the whole expression tree.
 * AdsUniversalOperation also answers every ICustomTypeDescriptor query through TypeDescriptor with
 * noCustomTypeDesc set to true. This returns the default reflection-based description and avoids
 * calling back into these methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Extensions;

namespace TA.Script
{
    /// <summary>
    /// The rest of AdsAriphmeticOperation: its part of IConditionable.
    /// </summary>
    public partial class AdsAriphmeticOperation
    {
        /// <summary>
        /// "X1 op X2", each argument written as its own condition part.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        {
            // The operator's text comes from its Description attribute: with X1 rendering as a, X2
            // as b and an operator described as +, the result is a + b.
            return string.Format("{0} {1} {2}", X1.GetAsConditionPart(type), Operator.GetDescriptionAttribute().Description, X2.GetAsConditionPart(type));
        }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            // Short-circuits: when X1 holds the variable, X2 is not searched and type comes from
            // X1; otherwise type is whatever X2 set.
            return X1.ContainsVariable(param, out type) || X2.ContainsVariable(param, out type);
        }
    }

    /// <summary>
    /// The rest of AdsUniversalOperation: its part of IConditionable and the property grid view.
    /// </summary>
    public partial class AdsUniversalOperation
    {
        /// <summary>
        /// The arguments' condition parts, comma-separated.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        {
            return string.Join(", ", Arguments.Select(a => a.GetAsConditionPart(type)));
        }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            // Assigned first because an out value must be set even when there are no arguments;
            // when no argument matches, type keeps whatever the last argument wrote.
            type = null;
            foreach (IConditionable par in Arguments)
            {
                if (par.ContainsVariable(param, out type))
                {
                    return true;
                }
            }
            return false;
        }

        #region ICustomTypeDescriptor Members
        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);

        public string GetClassName() => TypeDescriptor.GetClassName(this, true);

        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);

        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);

        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);

        public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);

        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) => TypeDescriptor.GetProperties(this, attributes, true);

        public PropertyDescriptorCollection GetProperties() => TypeDescriptor.GetProperties(this, true);

        /// <summary>
        /// The descriptors describe this object itself, so it owns every property.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) => this;
        #endregion
    }
}
