/*
 * Defines two attributes and a set of extension helpers: reading one attribute off an enum member
 * by reflection, turning enum values into display text, mapping a whole enum type to its texts,
 * and appending space-padded text to a StringBuilder. GetDictionary builds on DescriptionAttr,
 * which builds on AttrOfType, and Append pads through AddSpaces.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AdCopyable : Attribute
    {
    }

    public sealed class EnumDescriptionAttribute : Attribute
    {
        public string Text;
        public object Value;
        public EnumDescriptionAttribute (String text, object value)
        {
            Text = text;
            Value = value;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public static class EnumExtensions
    {
        public static T AttrOfType<T>(this Enum enumVal) where T : Attribute
        {
            // The member is looked up by the value's name, so its declared attributes, not the
            // numeric value, decide the result.
            var attr = enumVal.GetType().GetMember(enumVal.ToString());

            var typeAttrs = attr[0].GetCustomAttributes(typeof(T), false);

            // Only the first matching attribute is used, and inherited ones are not searched; with
            // none, the result is null.
            return (typeAttrs.Length > 0) ? (T)typeAttrs[0] : default(T);
        }
        public static string DescriptionAttr(this Enum enumValue)
        {
            var attribute = enumValue.AttrOfType<DescriptionAttribute>();

            // Falls back to the member name when there is no Description attribute.
            if (attribute != null)
                return attribute.Description;
            else
                return enumValue.ToString();
        }

        public static Dictionary<T, String> GetDictionary<T>() where T : struct
        {
            // The cast through object lets a struct-constrained T be treated as an Enum.
            return Enum.GetValues (typeof (T)).OfType<T>().ToDictionary(x => x, x => ((Enum)(object)x).DescriptionAttr());
        }

        public static void Append(this StringBuilder sb, string str, int length)
        {
            sb.Append(str);
            // If str is already as long as length or longer, the difference is zero or negative
            // and nothing is added. The string is never cut.
            AddSpaces(sb, length - str.Length);
        }

        private static void AddSpaces(StringBuilder sb, int length)
        {
            // The remainder is padded first, then blocks of five. For example, 7 gives 7 % 5 = 2,
            // so two spaces, then one block of five, for seven in all.
            switch (length%5)
            {
                case 1:
                    --length;
                    sb.Append(" ");
                    break;
                case 2:
                    length -= 2;
                    sb.Append("  ");
                    break;
                case 3:
                    length -= 3;
                    sb.Append("   ");
                    break;
                case 4:
                    length -= 4;
                    sb.Append("    ");
                    break;
            }
            while (length > 0)
            {
                length -= 5;
                sb.Append("     ");
            }
        }
    }
}
