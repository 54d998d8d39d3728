/*
 * Emits the indirect store that matches a value's type, so the caller must already have pushed the
 * destination address and then the value. Booleans and bytes store one byte, DateTime stores 8
 * bytes as an integer, byte* stores a native int, and types not listed emit no store.
 */
using System;
using System.Reflection.Emit;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtAssign
	{
		public static unsafe void Assign(this ILGenerator il, Type type)
		{
			if (type == typeof(byte*))
			{
				il.Emit(OpCodes.Stind_I);
			}
			else if (type == typeof(Boolean))
			{
				il.Emit(OpCodes.Stind_I1);
			}
			else if (type == typeof(Byte) || type == typeof(SByte))
			{
				il.Emit(OpCodes.Stind_I1);
			}
			else if (type == typeof(Int16) || type == typeof(UInt16))
			{
				il.Emit(OpCodes.Stind_I2);
			}
			else if (type == typeof(Int32) || type == typeof(UInt32))
			{
				il.Emit(OpCodes.Stind_I4);
			}
			else if (type == typeof(Int64) || type == typeof(UInt64))
			{
				il.Emit(OpCodes.Stind_I8);
			}
			else if (type == typeof(Single))
			{
				il.Emit(OpCodes.Stind_R4);
			}
			else if (type == typeof(Double))
			{
				il.Emit(OpCodes.Stind_R8);
			}
			else if (type == typeof(Decimal))
			{
			}
			else if (type == typeof(DateTime))
			{
				il.Emit(OpCodes.Stind_I8);
			}
		}
	}
}
