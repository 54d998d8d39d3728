/*
 * Declares marker attributes for properties and fields: SaveInConfig carries an order and a
 * default value, while SetOnlyIfDifferentAttribute and NotSaveInTemplate carry no data.
 */
using System;
using System.ComponentModel;

namespace GUI
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SaveInConfig : Attribute
    {
        public int Order;
        public object DefaultValue { get; set; }

        public SaveInConfig()
        {
            // The parameterless form stores -1 as the order.
            this.Order = -1;
        }
        public SaveInConfig(int order)
        {
            this.Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SetOnlyIfDifferentAttribute : Attribute
    {
        public SetOnlyIfDifferentAttribute()
        {
        }
    }

    /// <summary>
    /// With no AttributeUsage, this attribute may be placed on any target.
    /// </summary>
    public class NotSaveInTemplate : Attribute
    {
    }
}
