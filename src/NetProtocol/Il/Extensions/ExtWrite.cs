/*
 * Emits the pieces of the generated writer. Arguments 1 to 4 are the entity, the byte array, the
 * address of the start int and the type, while argument 0 is the object the delegate is bound to.
 * Local 0 is the write pointer and local 1, declared pinned, the last usable byte. Each Write
 * overload expects the current address on the stack, duplicates it, stores one value there and
 * advances it by the value's size, leaving the new address for the next call.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtWrite
	{
		public static void WriteLoadEntity(this ILGenerator il) { il.LoadArgument(1); }
		public static void WriteLoadBytes(this ILGenerator il) { il.LoadArgument(2); }
		public static void WriteLoadStart(this ILGenerator il) { il.LoadArgument(3); }
		public static void WriteLoadType(this ILGenerator il) { il.LoadArgument(4); }

		public static unsafe void WriteDeclares(this ILGenerator il) // Locals
		{ 
			il.DeclareLocal(typeof (byte*)); 
			il.DeclareLocal(typeof(byte*), true); 
		}

		public static void WriteLoadPointer(this ILGenerator il) { il.Emit(OpCodes.Ldloc_0); }
		public static void WriteStorePointer(this ILGenerator il) { il.Emit(OpCodes.Stloc_0); }
		public static void WriteLoadLast(this ILGenerator il) { il.Emit(OpCodes.Ldloc_1); }
		public static void WriteStoreLast(this ILGenerator il) { il.Emit(OpCodes.Stloc_1); }
		/// <summary>
		/// If Pointer &gt; Last, pushes 0 and jumps to exit, where the method returns it as false;
		/// otherwise falls through. The same test is added as a line to the trace in sb.
		/// </summary>
		public static void WriteCheckPointer(this ILGenerator il, StringBuilder sb, int stackDepth, Label exit) // if(Pointer>Last) 
		{
			sb.AppendLine(stackDepth, "if(Pointer>Last) return false;");
			il.WriteLoadPointer();
			il.WriteLoadLast();
			var next = il.DefineLabel();
			il.Emit(OpCodes.Ble_S, next);
			il.Emit(OpCodes.Ldc_I4_0);
			il.Emit(OpCodes.Br, exit);
			il.MarkLabel(next);
		}
		public static void Write(this ILGenerator il, byte value)
		{
			il.Emit(OpCodes.Dup);// [11]
			il.Emit(value);// [11 ,value]
			il.Assign(typeof(byte));
			il.Shift(typeof(byte));
		}
		public static void Write(this ILGenerator il, ushort value)
		{
			il.Emit(OpCodes.Dup);// [11]
			il.Emit(value);// [11 ,value]
			il.Emit(OpCodes.Stind_I2);
			il.Shift(typeof(ushort));
		}
		public static void Write(this ILGenerator il, int value)
		{
			il.Emit(OpCodes.Dup);// [11]
			il.Emit(value);// [11 ,value]
			il.Emit(OpCodes.Stind_I4);
			il.Shift(typeof(int));
		}
		public static void Write(this ILGenerator il, long value)
		{
			il.Emit(OpCodes.Dup);// [11]
			il.Emit(value);// [11 ,value]
			il.Emit(OpCodes.Stind_I8);
			il.Shift(typeof(long));
		}

		public static void Write(this ILGenerator il, Type type)
		{
		}

		/// <summary>
		/// Properties and other members write nothing, but the address still moves by Shift(type),
		/// so their bytes stay untouched.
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

		public static void Write(this ILGenerator il, FieldInfo field)
		{
			// push [10]
			il.Emit(OpCodes.Dup);// [11]
			// push (Type)Value
			il.WriteLoadEntity();// [11 ,Entity]
			il.Emit(OpCodes.Ldfld, field);// [11 ,value]
			// DateTime is stored through its private dateData field, found by reflection, as the
			// 8-byte value that ExtAssign stores.
			if (field.FieldType == typeof(DateTime))
			{
				var dateData = typeof(DateTime).GetField("dateData", BindingFlags.Instance | BindingFlags.NonPublic);
				if (dateData != null)
					il.Emit(OpCodes.Ldfld, dateData);
			}
			il.Assign(field.FieldType);
		}

		public static void Write(this ILGenerator il, PropertyInfo member)
		{
		}
	}
}
