/*
 * Reads attributes from enum members through reflection, maps Description or Text values back to
 * enum values, and moves along a LinkedList of DataPoint by a signed count. Each attribute lookup
 * finds the member with GetMember on value.ToString(), returns the first attribute of the wanted
 * type, and returns null when there is none. The reverse lookups scan Enum.GetValues and return
 * the input value unchanged when nothing matches.
 */
namespace Core.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;

    using SELRABEX.Common.DataStructures;

    public static class EnumExtentions
    {
        /// <summary>
        /// Получает аттрибут enum
        /// </summary>
        /// <typeparam name="T">Тип аттрибута</typeparam>
        /// <param name="value">Enum</param>
        /// <returns>Аттрибут</returns>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            // A value that is not a single named member, such as an undefined number or a
            // combination of flags, has a ToString with no matching member name, so GetMember
            // returns an empty array.
            var memInfo = type.GetMember(value.ToString());

            if (memInfo.Length == 0)
                return null;

            // inherit is false, and when several attributes of type T are present only the first
            // is returned.
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);

            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>
        /// Получает атрибут Description
        /// </summary>
        /// <param name="value">Enum</param>
        /// <returns>DescriptionAttribute</returns>
        public static DescriptionAttribute GetDescriptionAttribute(this Enum value)
        {
            var type = value.GetType();
            var memInfo = type.GetMember(value.ToString());

            if (memInfo.Length == 0)
                return null;

            var attributes = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            return attributes.Length > 0 ? (DescriptionAttribute)attributes[0] : null;
        }

        /// <summary>
        /// Получает Description из DescriptionAttribute
        /// </summary>
        /// <param name="value">Enum</param>
        /// <returns>Description</returns>
        public static string GetDescription(this Enum value)
        {
            var desc = value.GetDescriptionAttribute();
            // The member must carry a DescriptionAttribute; otherwise desc is null and reading
            // Description throws NullReferenceException.
            return desc.Description;
        }

        public static EnumDescriptionAttribute GetEnumDescriptionAttribute(this Enum en)
        {
            var type = en.GetType();
            var memInfo = type.GetMember(en.ToString());

            if (memInfo.Length == 0)
                return null;

            var attributes = memInfo[0].GetCustomAttributes(typeof(EnumDescriptionAttribute), false);

            return attributes.Length > 0 ? (EnumDescriptionAttribute)attributes[0] : null;
        }
        /// <summary>
        /// Получает значение Enum по его Description
        /// </summary>
        /// <param name="en">Enum</param>
        /// <param name="desc">Description</param>
        /// <returns>Значение</returns>
        public static Enum GetEnumValueByDesc(this Enum en, string desc)
        {
            var type = en.GetType();
            // result starts as en, so a null desc or a description that no value has returns the
            // input value.
            Enum result = en;
            var values = Enum.GetValues(type);

            // The first match in the order Enum.GetValues yields wins, so when two values share a
            // description the later one is never returned.
            foreach (Enum value in values)
            {
                var description = value.GetDescriptionAttribute();
                if (desc != null && description != null && description.Description == desc)
                {
                    result = value;
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Получает значение Enum по его Text из своего аттрибута.
        /// </summary>
        /// <param name="en">Enum</param>
        /// <param name="text">Description</param>
        /// <returns>Значение</returns>
        public static Enum GetEnumValueByText(this Enum en, string text)
        {
            var type = en.GetType();
            Enum result = en;
            var values = Enum.GetValues(type);

            foreach (Enum value in values)
            {
                var enumDesc = value.GetEnumDescriptionAttribute();
                // Unlike GetEnumValueByDesc, a null text is not rejected, so it matches a value
                // whose attribute Text is null.
                if (enumDesc != null && enumDesc.Text == text)
                {
                    result = value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves |index| nodes back from item for a negative index and forward for a positive one.
        /// Index 0 returns item itself, and a null item returns null.
        /// </summary>
        public static LinkedListNode<DataPoint> GetShifted(this LinkedListNode<DataPoint> item, int index)
        {
            LinkedListNode<DataPoint> result = null;
            if (item != null)
            {
                var j = 0;
                result = item;
                if (index != 0)
                {
                    if (index < 0)
                    {
                        for (j = index; j < 0; j++)
                        {
                            if (result.Previous == null)
                            {
                                break;
                            }

                            result = result.Previous;
                        }
                    }
                    else
                    {
                        for (j = index; j > 0; j--)
                        {
                            if (result.Next == null)
                            {
                                break;
                            }

                            result = result.Next;
                        }
                    }

                    // j reaches 0 only when every step was taken. Example: in a 3-node list,
                    // starting at the first node, index 2 returns the last node, while index 3
                    // stops with j = 1 and returns null.
                    if (j != 0)
                    {
                        result = null;
                    }
                }
            }

            return result;
        }
    }
}
