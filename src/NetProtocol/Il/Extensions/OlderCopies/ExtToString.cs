using System;
using System.Reflection;
using System.Reflection.Emit;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtToString
	{
		public static void ToString(this ILGenerator il, MemberInfo member, Type type)
		{
			if (member == null)
			{
				il.Write(type);
				return;
			}

			switch (member.MemberType)
			{
				case MemberTypes.Field:
					il.ToString((FieldInfo)member);
					break;
				default:
					il.Write(type);
					break;
			}
		}

		public static void ToString(this ILGenerator il, FieldInfo field)
		{
			// Copies the literal's characters out of the string object: skip the header and length to the
			// characters, then copy two bytes per name char plus 8 for the fixed ", " and ": ".
			// Name "Id" gives 2*2+8 = 12 bytes.
			il.Emit(OpCodes.Dup);
			il.Emit(OpCodes.Ldstr, ", " + field.Name + ": ");
			il.Emit(OpCodes.Ldc_I4, IntPtr.Size + 4);
			il.Emit(OpCodes.Add);
			il.Emit(OpCodes.Ldc_I4, field.Name.Length * 2 + 8);
			il.Emit(OpCodes.Cpblk);
			// Advances by the same byte count that was copied.
			il.Shift(field.Name.Length * 2 + 8);
		}
	}
}
