/*
 * IL emission shortcuts used by the writer and string builders. Constant and argument loads pick
 * the shortest opcode form, and the other helpers wrap single stack operations such as dup, pop,
 * element address, and adding or subtracting one.
 */
using System;
using System.Reflection.Emit;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtIlGenerator
	{
		/// <summary>
		/// Values 0 to 8 get one-byte opcodes, -128 to 127 use the short form, other int values use
		/// ldc.i4, and only values outside int range use ldc.i8. So the pushed stack type is int32
		/// except for those large values; byte, ushort and int arguments reach this overload by
		/// widening.
		/// </summary>
		public static void Emit(this ILGenerator il, Int64 value)
		{
			switch (value)
			{
				case 0:
					il.Emit(OpCodes.Ldc_I4_0);
					return;
				case 1:
					il.Emit(OpCodes.Ldc_I4_1);
					return;
				case 2:
					il.Emit(OpCodes.Ldc_I4_2);
					return;
				case 3:
					il.Emit(OpCodes.Ldc_I4_3);
					return;
				case 4:
					il.Emit(OpCodes.Ldc_I4_4);
					return;
				case 5:
					il.Emit(OpCodes.Ldc_I4_5);
					return;
				case 6:
					il.Emit(OpCodes.Ldc_I4_6);
					return;
				case 7:
					il.Emit(OpCodes.Ldc_I4_7);
					return;
				case 8:
					il.Emit(OpCodes.Ldc_I4_8);
					return;
			}

			if (value >= SByte.MinValue && value <= SByte.MaxValue)
			{
				il.Emit(OpCodes.Ldc_I4_S, (SByte)value);
			}
			else if (value >= Int32.MinValue && value <= Int32.MaxValue)
			{
				il.Emit(OpCodes.Ldc_I4, (Int32)value);
			}
			else
			{
				il.Emit(OpCodes.Ldc_I8, value);
			}
		}

		/// <summary>
		/// Arguments 0 to 3 have their own opcodes, 4 to 255 use the one-byte ldarg.s form, and
		/// larger numbers use ldarg.
		/// </summary>
		public static void LoadArgument(this ILGenerator il, Int32 value)
		{
			switch (value)
			{
				case 0:
					il.Emit(OpCodes.Ldarg_0);
					return;
				case 1:
					il.Emit(OpCodes.Ldarg_1);
					return;
				case 2:
					il.Emit(OpCodes.Ldarg_2);
					return;
				case 3:
					il.Emit(OpCodes.Ldarg_3);
					return;
			}

			if (value >= 0 && value <= 0xFF)
			{
				il.Emit(OpCodes.Ldarg_S, (Byte)value);
				return;
			}

			il.Emit(OpCodes.Ldarg, value);
		}

		public static void Pop(this ILGenerator il, Int32 count)
		{
			for (var i = 0; i < count; i++)
			{
				il.Emit(OpCodes.Pop);
			}
		}

		public static void Duplicate(this ILGenerator il)
		{
			il.Emit(OpCodes.Dup);
		}

		/// <summary>
		/// Expects an array and an index on the stack and leaves a managed pointer to that byte
		/// element, with the runtime's bounds check.
		/// </summary>
		public static void GetAdressAsByte(this ILGenerator il)
		{
			il.Emit(OpCodes.Ldelema, typeof(Byte));
		}

		public static void Increment(this ILGenerator il)
		{
			il.Emit(OpCodes.Ldc_I4_1);
			il.Emit(OpCodes.Add);
		}

		/// <summary>
		/// Compiler uses this to turn the address just past the fields into the address of their
		/// last byte.
		/// </summary>
		public static void Decrement(this ILGenerator il)
		{
			il.Emit(OpCodes.Ldc_I4_1);
			il.Emit(OpCodes.Sub);
		}
	}
}
