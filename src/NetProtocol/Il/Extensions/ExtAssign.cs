/*
 * Emits the indirect store that writes a value of the given type to an address, with the address
 * and then the value on the IL stack. bool and byte store 1 byte, short 2, int and float 4, long,
 * double and DateTime 8, and byte* a native int. decimal and unlisted types emit no store.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtAssign
	{
		public static unsafe void Assign(this ILGenerator il, Type type)
		{
			if (type == typeof(byte*)) { il.Emit(OpCodes.Stind_I); return; }
			if (type == typeof(bool)) {il.Emit(OpCodes.Stind_I1); return;}
			if (type == typeof(byte) || type == typeof(sbyte)) {il.Emit(OpCodes.Stind_I1); return;}
			if (type == typeof(short) || type == typeof(ushort)) {il.Emit(OpCodes.Stind_I2); return;}
			if (type == typeof(int) || type == typeof(uint)) {il.Emit(OpCodes.Stind_I4); return;}
			if (type == typeof(long) || type == typeof(ulong)) {il.Emit(OpCodes.Stind_I8); return;}
			if (type == typeof(float)) {il.Emit(OpCodes.Stind_R4); return;}
			if (type == typeof(double)) {il.Emit(OpCodes.Stind_R8); return;}
			if (type == typeof(decimal)) return;
			if (type == typeof(DateTime)) il.Emit(OpCodes.Stind_I8); // save only DateTime.Data = UInt64
		}
	}
}
