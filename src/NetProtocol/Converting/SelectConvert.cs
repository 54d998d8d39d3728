/*
 * Chooses the converter singleton for a mapped field. It looks first at the CLR type of the member
 * expression, using the element type for arrays and for List, ICollection and IList, and the
 * underlying type for Nullable. When that type is missing or is not matched, it falls back to the
 * map row's SourceType name. GetTypeConvert is the instance entry point over the static
 * GetConvert, and Clear drops every converter's cached singleton so that later Instance reads
 * build fresh ones.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
    internal sealed class SelectConvert : ISelectConvert
    {
        public ITypeConvert GetTypeConvert(MapRow mapRow, Expression member)
        {
            return GetConvert(mapRow, member);
        }

        /// <summary>
        /// Returns null for a missing member or a void-typed expression, which sends GetConvert
        /// straight to the SourceType switch. Generic types other than the four listed, such as
        /// dictionaries, are returned whole and are not unwrapped.
        /// </summary>
        private static System.Type GetItemOrMemberType(Expression member)
        {
            if (member==null)
            {
                return null;
            }

            var type = member.Type;
            if (type == typeof (void))
            {
                return null;
            }

            if (type.IsArray)
            {
                return member.Type.GetElementType();
            }

            if (type.IsGenericType)
            {
                var generic = type.GetGenericTypeDefinition();
                if (generic == typeof (List<>) || generic == typeof (ICollection<>) ||
                    generic == typeof (IList<>) || generic == typeof (System.Nullable<>))
                {
                    return member.Type.GetGenericArguments()[0];
                }
            }

            return type;
        }

        /// <summary>
        /// The order of tests matters: bool, byte, char, DateTime, enums, float/double and decimal
        /// are checked before the IsValueType catch-all, so those types never fall through to
        /// IntegerConvert. For example, int? unwraps to int and ends at IntegerConvert, while
        /// DateTime? unwraps to DateTime and gets DateTimeConvert.
        /// </summary>
        public static ITypeConvert GetConvert(MapRow mapRow, Expression member)
        {
            var memberType = GetItemOrMemberType(member);
            if (memberType!=null)
            {
                if (memberType == typeof (bool))
                {
                    return BooleanConvert.Instance;
                }

                if (memberType == typeof (byte))
                {
                    // Entity rows take precedence, so any byte member of an entity row uses the
                    // entity converter whatever its shape.
                    if (mapRow.IsEntity)
                    {
                        return EntityConvert.Instance;
                    }
                    
                    // This tests member.Type, not the unwrapped type, so only a real byte[] on an
                    // array row is treated as raw bytes; a List<byte> or a single byte is
                    // converted as an integer.
                    if (mapRow.IsArray && member.Type.IsArray) // Bytes
                    {
                        return ByteConvert.Instance;
                    }

                    return IntegerConvert.Instance;
                }

                if (memberType == typeof (char))
                {
                    return CharConvert.Instance;
                }

                if (memberType == typeof (System.DateTime))
                {
                    return DateTimeConvert.Instance;
                }

                if (memberType.IsEnum)
                {
                    return EnumConvert.Instance;
                }

                if (memberType == typeof(double) || memberType == typeof(float))
                {
                    return DoubleConvert.Instance;
                }

                if (memberType == typeof(decimal))
                {
                    return DecimalConvert.Instance;
                }

                // Every remaining value type, including user structs, reaches IntegerConvert.
                if (memberType.IsValueType)
                {
                    return IntegerConvert.Instance;
                }

                // String is a reference type, so it is tested after the value-type catch-all;
                // other reference types skip this block and go to the switch.
                if (memberType == typeof (string))
                {
                    return StringConvert.Instance;
                }
            }

            // Reached for a null or void member or an unmatched reference type; the match on the
            // name is exact and case-sensitive.
            switch (mapRow.SourceType)
            {
                case "boolean":
                    {
                        return BooleanConvert.Instance;
                    }
                case "bytearray":
                    {
                        return ByteConvert.Instance;
                    }
                case "char":
                    {
                        return CharConvert.Instance;
                    }
                case "datetime":
                case "datetime2":
                    {
                        return DateTimeConvert.Instance;
                    }
                case "decimal":
                    {
                        return DecimalConvert.Instance;
                    }
                case "double":
                    {
                        return DoubleConvert.Instance;
                    }

                case "entity":
                    {
                        return EntityConvert.Instance;
                    }
                    

                case "int8":
                case "uint8":
                case "int16":
                case "uint16":
                case "int32":
                case "uint32":
                case "int64":
                case "uint64":
                case "integer":
                    {
                        return IntegerConvert.Instance;
                    }
                case "string":
                    {
                        return StringConvert.Instance;
                    }
                case "variant":
                    {
                        return VariantConvert.Instance;
                    }
                case "varint":
                    {
                        return VarIntConvert.Instance;
                    }
                // Unknown source names resolve by flag, enum before message, and anything else is
                // treated as a string.
                default:
                    {
                        if (mapRow.IsEnum)
                        {
                            return EnumConvert.Instance;
                        }

                       if (mapRow.IsMessage)
                        {
                            return MessageConvert.Instance;
                        }

                        return StringConvert.Instance;
                    }
            }
        }


        /// <summary>
        /// Converters already handed out keep working; only later Instance reads create new
        /// objects.
        /// </summary>
        public void Clear()
        {
            BooleanConvert.Clear();
            ByteConvert.Clear();
            CharConvert.Clear();
            DateTimeConvert.Clear();
            DecimalConvert.Clear();
            DoubleConvert.Clear();
            EntityConvert.Clear();
            EnumConvert.Clear();
            IntegerConvert.Clear();
            MessageConvert.Clear();
            StringConvert.Clear();
            VariantConvert.Clear();
            VarIntConvert.Clear();
        }
    }
}
