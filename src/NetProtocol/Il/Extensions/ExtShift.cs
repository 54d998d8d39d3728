/*
 * Adds a type's stored byte size to the address on top of the IL stack, so a write cursor moves
 * past the value just stored.
 */
using System;
using System.Reflection.Emit;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtShift
	{
		public static void Shift(this ILGenerator il, int shift) 
		{ 
			// Zero or negative shifts emit nothing, so types the Type overload does not list,
			// which get 0, leave the address as is.
			if (shift <= 0) return; 
			il.Emit(shift);
			il.Emit(OpCodes.Add);
		}
		public static void Shift(this ILGenerator il, Type type)
		{
			var shift = 0;
			if (type == typeof(bool)) shift = 1;
			else if (type == typeof(byte) || type == typeof(sbyte)) shift = 1;
			else if (type == typeof(short) || type == typeof(ushort)) shift = 2;
			else if (type == typeof(int) || type == typeof(uint)) shift = 4;
			else if (type == typeof(long) || type == typeof(ulong)) shift = 8;
			else if (type == typeof(float)) shift = 4;
			else if (type == typeof(double)) shift = 8;
			else if (type == typeof(decimal)) shift = 16;
			else if (type == typeof(DateTime)) shift = 8;
			il.Shift(shift);
		}
	}
}
