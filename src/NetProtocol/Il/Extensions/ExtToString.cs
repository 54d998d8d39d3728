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
			case MemberTypes.Property:
				break;
			default:
				il.Write(type);
				break;
			}
		}

		/// <summary>
		/// Copies ", Name: " from the string object into the buffer. The copy starts past the
		/// object header and length and takes 2 bytes per char plus 8. For a field "Id" that is 12
		/// bytes, and the address then moves 12.
		/// </summary>
		public static void ToString(this ILGenerator il, FieldInfo field)
		{
			// push [10]
			il.Emit(OpCodes.Dup);// [11]
			// save ", Name: "
			il.Emit(OpCodes.Ldstr, ", " + field.Name + ": ");// [11 ,Name:]
			il.Emit(OpCodes.Ldc_I4, IntPtr.Size + 4);// [11 ,Name:, offset]
			il.Emit(OpCodes.Add);
			il.Emit(OpCodes.Ldc_I4, field.Name.Length * 2 + 8);
			il.Emit(OpCodes.Cpblk);

			il.Shift(field.Name.Length * 2 + 8);
		}
	}
}
