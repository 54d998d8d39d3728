/*
 * Advances the address on top of the stack by a byte count, so consecutive writes land one after
 * another. The count is either given directly or taken from a type's size on the wire: bool and
 * byte take 1, decimal 16, DateTime 8, and types not listed take 0 and emit nothing.
 */
using System;
using System.Reflection.Emit;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtShift
	{
		public static void Shift(this ILGenerator il, Int32 shift)
		{
			// Zero or negative shifts emit no code and leave the stack untouched.
			if (shift <= 0)
				return;

			// Resolves to the Int64 Emit helper, which pushes an int32 constant for any shift that
			// fits.
			il.Emit(shift);
			il.Emit(OpCodes.Add);
		}

		public static void Shift(this ILGenerator il, Type type)
		{
			var offset = 0;

			if (type == typeof(Boolean))
			{
				offset = 1;
			}
			else if (type == typeof(Byte) || type == typeof(SByte))
			{
				offset = 1;
			}
			else if (type == typeof(Int16) || type == typeof(UInt16))
			{
				offset = 2;
			}
			else if (type == typeof(Int32) || type == typeof(UInt32))
			{
				offset = 4;
			}
			else if (type == typeof(Int64) || type == typeof(UInt64))
			{
				offset = 8;
			}
			else if (type == typeof(Single))
			{
				offset = 4;
			}
			else if (type == typeof(Double))
			{
				offset = 8;
			}
			else if (type == typeof(Decimal))
			{
				offset = 16;
			}
			else if (type == typeof(DateTime))
			{
				offset = 8;
			}

			Shift(il, offset);
		}
	}
}
