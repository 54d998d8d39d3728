/*
 * Maps a mapping row and its member expression to a shared converter instance. The member's CLR
 * type decides first, with arrays, lists and nullables unwrapped to the item type. Only when no
 * type rule matches does the row's source type name choose, then its enum or message flag, with
 * StringConvert as the last fallback. Clear resets the converters.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
	internal sealed class SelectConvert : ISelectConvert
	{
		#region ISelectConvert Members

		public ITypeConvert GetTypeConvert(MapRow mapRow, Expression member)
		{
			return GetConvert(mapRow, member);
		}

		#endregion

		/// <summary>
		/// Returns null for a null or void expression, so GetConvert goes straight to the source
		/// type name. Only List, ICollection, IList and Nullable are unwrapped; other generics
		/// return their own type.
		/// </summary>
		private static Type GetItemOrMemberType(Expression member)
		{
			if (member == null)
			{
				return null;
			}
			var type = member.Type;
			if (type == typeof(void))
			{
				return null;
			}
			if (type.IsArray)
			{
				return member.Type.GetElementType();
			}
			if (type.IsGenericType)
			{
				var genType = type.GetGenericTypeDefinition();
				if (genType == typeof(List<>) || genType == typeof(ICollection<>) ||
				    genType == typeof(IList<>) || genType == typeof(Nullable<>))
				{
					return member.Type.GetGenericArguments()[0];
				}
			}
			return type;
		}

		public static ITypeConvert GetConvert(MapRow mapRow, Expression member)
		{
			var type = GetItemOrMemberType(member);
			if (type != null)
			{
				if (type == typeof(bool))
				{
					return BooleanConvert.Instance;
				}
				if (type == typeof(byte))
				{
					// Bytes split three ways: an entity row, a real byte array on an array row
					// (List<byte> is not one, so it gets IntegerConvert), or integer.
					if (mapRow.IsEntity)
					{
						return EntityConvert.Instance;
					} 
					if(mapRow.IsArray && member.Type.IsArray)
					{
						return ByteConvert.Instance;
					}
					return IntegerConvert.Instance;                    
				}
				if (type == typeof(char))
				{
					return CharConvert.Instance;
				}
				if (type == typeof(DateTime))
				{
					return DateTimeConvert.Instance;
				}
				// Enums, floats and decimal are tested before the general value-type check, which
				// sends every remaining struct, e.g. int or long, to IntegerConvert.
				if (type.IsEnum)
				{
					return EnumConvert.Instance;
				}
				if (type == typeof(double) || type == typeof(float))
				{
					return DoubleConvert.Instance;
				}
				if (type == typeof(decimal))
				{
					return DecimalConvert.Instance;
				}
				if (type.IsValueType)
				{
					return IntegerConvert.Instance;
				}
				if (type == typeof(string))
				{
					return StringConvert.Instance;
				}
			}
			// Reached for reference types other than string and for null or void members; the name
			// match is exact and case-sensitive.
			switch (mapRow.SourceType)
			{
				case "boolean":
					return BooleanConvert.Instance;
                case "bytearray":
                    return ByteConvert.Instance;
				case "char":
					return CharConvert.Instance;
				case "datetime":
				case "datetime2":
					return DateTimeConvert.Instance;
				case "decimal":
					return DecimalConvert.Instance;
				case "double":
					return DoubleConvert.Instance;
				case "entity":
					return EntityConvert.Instance;
				case "uint8":
				case "int8":
				case "uint16":
				case "int16":
				case "uint32":
				case "int32":
				case "uint64":
				case "int64":
				case "integer":
					return IntegerConvert.Instance;
				case "string":
					return StringConvert.Instance;
				case "variant":
					return VariantConvert.Instance;
				case "varint":
					return VarIntConvert.Instance;
			}
			// Rows with no known source name fall back to their flags, then to StringConvert.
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

		/// <summary>
		/// Calls Clear on each of the 13 converters GetConvert can return.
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
