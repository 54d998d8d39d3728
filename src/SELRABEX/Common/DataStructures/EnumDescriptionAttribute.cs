/*
 * Attribute that pairs a display text with an optional value on an enum member; ToString returns
 * only the text, and the one-argument constructor leaves Value null.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class EnumDescriptionAttribute : Attribute
    {
        public string Text;
        public object Value;

        public EnumDescriptionAttribute(string text) : this(text, null) { }

        public EnumDescriptionAttribute(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
