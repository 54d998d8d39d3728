/*
 * Reflection helpers read attributes on enum members: AttrOfType finds the first attribute of a
 * type on the member named by the value, DescriptionAttr falls back to the member name, and
 * GetDictionary maps each enum value to that text. Append pads StringBuilder columns with spaces
 * through AddSpaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Linq.Expressions;

namespace SELRABEX.Common.DataStructures
{
    public static class EnumExtensions
    {
        public static T AttrOfType<T>(this Enum enumVal) where T : Attribute
        {
            Type type = enumVal.GetType();
            // The lookup goes through the name ToString gives, so for aliased values such as
            // LifeTime.Day and DAY the attribute comes from whichever name ToString returns.
            MemberInfo[] memInfo = type.GetMember(enumVal.ToString());
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }

        public static string DescriptionAttr(this Enum enumValue)
        {
            DescriptionAttribute attribute = enumValue.AttrOfType<DescriptionAttribute>();
            if (attribute != null)
                return attribute.Description;
            else
                return enumValue.ToString();
        }

        public static Dictionary<T, string> GetDictionary<T>() where T : struct
        {
            Dictionary<T, string> dictionary = new Dictionary<T, string>();
            foreach (var value in Enum.GetValues(typeof(T)).OfType<T>())
            {
                dictionary.Add(value, (value as Enum).DescriptionAttr());
            }
            return dictionary;
        }

        public static void Append(this StringBuilder sb, String str, int length)
        {
            // Pads to length after str; a str that is already that long or longer gets no padding
            // and is not cut.
            sb.Append(str);
            AddSpaces(sb, length - str.Length);
        }

        private static void AddSpaces(StringBuilder sb, int length)
        {
            while (length > 0)
            {
                // Writes the remainder modulo five first, then blocks of five: a length of 7 gives
                // two spaces, then five.
                switch (length % 5)
                {
                    case 1:
                        length--;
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
                    default:
                        length -= 5;
                        sb.Append("     ");
                        break;
                }
            }
        }
    }
}
