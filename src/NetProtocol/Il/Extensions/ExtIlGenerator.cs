/*
 * Extension helpers that emit common IL in its shortest form: constant loads, argument loads,
 * pops, duplicates, byte element addresses, and +1 or -1 on the stack top.
 */
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtIlGenerator
	{
		public static void Emit(this ILGenerator il, long value)
		{ 
			// Casting to ulong keeps negatives out of the 0..8 cases, so -1 goes to Ldc_I4. Values
			// 9..127 use Ldc_I4_S and the rest of the int range uses Ldc_I4, all pushing an int32;
			// only values outside int push an int64.
			switch ((ulong)value)
			{
			case 0x00:
				il.Emit(OpCodes.Ldc_I4_0);
				return;
			case 0x01:
				il.Emit(OpCodes.Ldc_I4_1);
				return;
			case 0x02:
				il.Emit(OpCodes.Ldc_I4_2);
				return;
			case 0x03:
				il.Emit(OpCodes.Ldc_I4_3);
				return;
			case 0x04:
				il.Emit(OpCodes.Ldc_I4_4);
				return;
			case 0x05:
				il.Emit(OpCodes.Ldc_I4_5);
				return;
			case 0x06:
				il.Emit(OpCodes.Ldc_I4_6);
				return;
			case 0x07:
				il.Emit(OpCodes.Ldc_I4_7);
				return;
			case 0x08:
				il.Emit(OpCodes.Ldc_I4_8);
				return;
			}
			if (value >= 0 && value <= sbyte.MaxValue)
			{
				il.Emit(OpCodes.Ldc_I4_S, (sbyte)value);
				return;
			}
			if (value >= int.MinValue && value <= int.MaxValue)
			{
				il.Emit(OpCodes.Ldc_I4, (int)value);
				return;
			}
			il.Emit(OpCodes.Ldc_I8, value);
		}
		public static void LoadArgument(this ILGenerator il, int value)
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
			// Arguments 4..255 use the one-byte Ldarg_S; larger indexes use Ldarg with a 16-bit
			// index.
			if (value >= 0 && value <= 255)
			{
				il.Emit(OpCodes.Ldarg_S, (byte)value);
				return;
			}
			il.Emit(OpCodes.Ldarg, (short)value);
		}
		public static void Pop(this ILGenerator il, int count) { for (var i = 0; i < count; i++) il.Emit(OpCodes.Pop); }
		public static void Duplicate(this ILGenerator il) { il.Emit(OpCodes.Dup); }
		/// <summary>
		/// Ldelema pops an array and an index and pushes the address of that byte element.
		/// </summary>
		public static void GetAdressAsByte(this ILGenerator il) {il.Emit(OpCodes.Ldelema, typeof(byte));}
		public static void Increment(this ILGenerator il) { il.Emit(OpCodes.Ldc_I4_1); il.Emit(OpCodes.Add); }
		public static void Decrement(this ILGenerator il) { il.Emit(OpCodes.Ldc_I4_1); il.Emit(OpCodes.Sub); }
	}
}
