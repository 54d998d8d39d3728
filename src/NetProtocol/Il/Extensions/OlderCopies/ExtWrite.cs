/*
 * Helpers for the writer method Compiler emits, which fix its layout: argument 1 is the entity, 2
 * the byte array, 3 the address of the start index and 4 a type, while locals 0 and 1 hold the
 * Pointer and Last byte pointers. Each value writer expects a destination address on the stack,
 * duplicates it, stores through the copy and then advances it. This leaves the address on the
 * stack for the next write.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using NetProtocol.Entities;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtWrite
	{
		public static void WriteLoadEntity(this ILGenerator il)
		{
			il.LoadArgument(1);
		}

		public static void WriteLoadBytes(this ILGenerator il)
		{
			il.LoadArgument(2);
		}

		public static void WriteLoadStart(this ILGenerator il)
		{
			il.LoadArgument(3);
		}

		public static void WriteLoadType(this ILGenerator il)
		{
			il.LoadArgument(4);
		}

		/// <summary>
		/// These must be the method's first locals, because the load and store helpers below use
		/// the fixed slots 0 and 1; the second local is pinned.
		/// </summary>
		public static unsafe void WriteDeclares(this ILGenerator il)
		{
			il.DeclareLocal(typeof(byte*));
			il.DeclareLocal(typeof(byte*), true);
		}

		public static void WriteLoadPointer(this ILGenerator il)
		{
			il.Emit(OpCodes.Ldloc_0);
		}

		public static void WriteStorePointer(this ILGenerator il)
		{
			il.Emit(OpCodes.Stloc_0);
		}

		public static void WriteLoadLast(this ILGenerator il)
		{
			il.Emit(OpCodes.Ldloc_1);
		}

		public static void WriteStoreLast(this ILGenerator il)
		{
			il.Emit(OpCodes.Stloc_1);
		}

		/// <summary>
		/// If Pointer is past Last, pushes false and jumps to exit, where the method returns it;
		/// otherwise falls through with the stack unchanged. It also logs the matching line of
		/// pseudo-code.
		/// </summary>
		public static void WriteCheckPointer(this ILGenerator il, StringBuilder sb, int stackDepth, Label exit)
		{
			sb.AppendLine(stackDepth, "if(Pointer>Last) return false;");
			il.WriteLoadPointer();
			il.WriteLoadLast();
			var exitFalse = il.DefineLabel();
			il.Emit(OpCodes.Ble_S, exitFalse);
			il.Emit(OpCodes.Ldc_I4_0);
			il.Emit(OpCodes.Br, exit);
			il.MarkLabel(exitFalse);
		}

		public static void Write(this ILGenerator il, Byte value)
		{
			il.Emit(OpCodes.Dup);
			il.Emit(value);
			il.Assign(typeof(Byte));
			il.Shift(typeof(Byte));
		}

		public static void Write(this ILGenerator il, UInt16 value)
		{
			il.Emit(OpCodes.Dup);
			il.Emit(value);
			il.Emit(OpCodes.Stind_I2);
			il.Shift(typeof(UInt16));
		}

		public static void Write(this ILGenerator il, Int32 value)
		{
			il.Emit(OpCodes.Dup);
			il.Emit(value);
			il.Emit(OpCodes.Stind_I4);
			il.Shift(typeof(Int32));
		}

		public static void Write(this ILGenerator il, Int64 value)
		{
			il.Emit(OpCodes.Dup);
			il.Emit(value);
			il.Emit(OpCodes.Stind_I8);
			il.Shift(typeof(Int64));
		}

		public static void Write(this ILGenerator il, Type type)
		{
		}

		/// <summary>
		/// Dispatches on the member kind and then advances the address by the type's size, whatever
		/// was stored.
		/// </summary>
		public static void Write(this ILGenerator il, MemberInfo member, Type type)
		{
			if (member == null)
			{
				il.Write(type);
				return;
			}

			switch (member.MemberType)
			{
				case MemberTypes.Field:
					il.Write((FieldInfo)member);
					break;
				case MemberTypes.Property:
					il.Write((PropertyInfo)member);
					break;
				default:
					il.Write(type);
					break;
			}

			il.Shift(type);
		}

		/// <summary>
		/// Loads the field from the entity in argument 1 and stores it at the duplicated address
		/// without advancing; the member overload above does the shift.
		/// </summary>
		public static void Write(this ILGenerator il, FieldInfo field)
		{
			il.Emit(OpCodes.Dup);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Ldfld, field);
			if (field.FieldType == typeof(DateTime))
			{
				// For DateTime, the private dateData field is read when reflection finds it, so
				// the 8-byte store writes that raw value.
				var prop = typeof(DateTime).GetField("dateData", BindingFlags.Instance | BindingFlags.NonPublic);
				if (prop != null)
					il.Emit(OpCodes.Ldfld, prop);
			}

			il.Assign(field.FieldType);
		}

		public static void Write(this ILGenerator il, PropertyInfo member)
		{
		}
	}
}
