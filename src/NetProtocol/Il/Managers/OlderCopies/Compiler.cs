/*
 * Generates two routines at runtime as DynamicMethod IL: a writer that copies every public field
 * of T into a byte array, and a routine that appends field labels through a char pointer. Both
 * take T's layout from GetMap and size and store each item with the ExtShift and ExtWrite helpers.
 * Each binds a leading object parameter so the result has the exact delegate signature. The writer
 * first checks that all fields fit after the start index and returns false without writing if not;
 * otherwise it writes them in order and moves the start index past them.
 */
using System;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using NetProtocol.Entities;
using NetProtocol.Il.Delegates;
using NetProtocol.Il.Extensions;
using NetProtocol.Il.Entities;
using System.Reflection;
using System.Text;

namespace NetProtocol.Il.Managers
{
	public class Compiler
	{
		/// <summary>
		/// Copies the delegate's Invoke signature with an extra leading object parameter, which
		/// CreateDelegate later binds. skipVisibility is on, so the IL may read non-public members.
		/// </summary>
		private static DynamicMethod GetDynamicMethod(Type delegateType)
		{
			var method = delegateType.GetMethod("Invoke");

			if (method == null)
				return null;

			var parameters = method.GetParameters();
			var vartypes = new Type[parameters.Length + 1];
			vartypes[0] = typeof(Object);

			for (var j = 0; j < parameters.Length; j++)
				vartypes[j + 1] = parameters[j].ParameterType;

			return new DynamicMethod(string.Empty, method.ReturnType, vartypes, Assembly.GetExecutingAssembly().ManifestModule, true);
		}

		private static Map GetMap(Type type)
		{
			var map = new Map();

			// Takes only public instance fields, in the order reflection returns them; that order
			// sets both the wire order and the Size sum.
			var fields = type.GetFields();
			for (int i = 0; i < fields.Length; i++)
				map.Items.Add(new MapItem { Member = fields[i], Type = fields[i].FieldType });

			return map;
		}

		public static Write<T> GetWriter<T>()
		{
			var code = new StringBuilder();
			var map = GetMap(typeof(T));
			var dynamicMethod = GetDynamicMethod(typeof(Write<T>));
			var il = dynamicMethod.GetILGenerator();

			// Locals are not zeroed; both are assigned before they are read.
			dynamicMethod.InitLocals = false;

			const int stackDepth = 0;

			code.AppendLine(stackDepth, "byte* Pointer, Last;");
			var end = il.DefineLabel();

			il.WriteDeclares();
			code.AppendLine(stackDepth, "Pointer = &Bytes[Start];");
			il.WriteLoadBytes();
			il.WriteLoadStart();
			// Argument 3 holds the address of the start index, so ldind.i4 reads its current
			// value.
			il.Emit(OpCodes.Ldind_I4);
			il.GetAdressAsByte();
			il.WriteStorePointer();
			code.AppendLine(stackDepth, "Last = &Bytes[Bytes.Length-1];");
			il.WriteLoadBytes();
			// The array is duplicated because ldlen consumes one copy and the element address
			// needs the other.
			il.Duplicate();
			il.Emit(OpCodes.Ldlen);
			il.Emit(OpCodes.Ldc_I4_1);
			il.Emit(OpCodes.Sub);
			il.GetAdressAsByte();
			il.WriteStoreLast();
			// Pointer moves to the last byte the fields take, so the room is checked before any of
			// them is written.
			code.AppendLine(stackDepth, "Pointer = Pointer + Size - 1;");
			il.WriteLoadPointer();
			// Adds up each field's size. Example: an int and a long give 12, so Start 0 in a
			// 16-byte array leaves Pointer at &Bytes[11], within Last = &Bytes[15].
			for (var i = 0; i < map.Items.Count; i++)
				il.Shift(map.Items[i].Type);
			il.Decrement();
			il.WriteStorePointer();
			il.WriteCheckPointer(code, stackDepth, end);
			// Each field is written at the address the one before left on the stack, from
			// &Bytes[Start] on; Start then moves past them.
			code.AppendLine(stackDepth, "Write the fields at &Bytes[Start]; Start = Start + Size;");
			il.WriteLoadBytes();
			il.WriteLoadStart();
			il.Emit(OpCodes.Ldind_I4);
			il.GetAdressAsByte();
			for (var i = 0; i < map.Items.Count; i++)
				il.Write(map.Items[i].Member, map.Items[i].Type);
			// Drops the address left behind after the last field.
			il.Emit(OpCodes.Pop);
			// Writes Start + Size back through the start address, using the same per-field sizes
			// as the check.
			il.WriteLoadStart();
			il.Duplicate();
			il.Emit(OpCodes.Ldind_I4);
			for (var i = 0; i < map.Items.Count; i++)
				il.Shift(map.Items[i].Type);
			il.Emit(OpCodes.Stind_I4);
			code.AppendLine(stackDepth, "return true;");
			il.Emit(OpCodes.Ldc_I4_1);
			// Both the true path and the early false from the bound check reach ret with a bool on
			// the stack.
			il.MarkLabel(end);
			il.Emit(OpCodes.Ret);

			// Prints the pseudo-code trace built alongside the IL.
			Console.WriteLine(code.ToString());

			// Binds the leading object parameter to Environment.OSVersion; the emitted code never
			// loads argument 0.
			return (Write<T>)dynamicMethod.CreateDelegate(typeof(Write<T>), Environment.OSVersion);
		}

		/// <summary>
		/// Treats argument 2 as the address of a char pointer: it is read, advanced past each field
		/// label, and stored back. Members other than fields add no text.
		/// </summary>
		public static ToString<T> GetToString<T>()
		{
			var map = GetMap(typeof(T));
			var dynamicMethod = GetDynamicMethod(typeof(ToString<T>));
			var il = dynamicMethod.GetILGenerator();

			dynamicMethod.InitLocals = false;

			il.Emit(OpCodes.Ldarg_2);
			il.Emit(OpCodes.Dup);
			il.Emit(OpCodes.Ldind_I);
			for (var i = 0; i < map.Items.Count; i++)
			{
				il.ToString(map.Items[i].Member, map.Items[i].Type);
			}
			il.Emit(OpCodes.Stind_I);
			il.Emit(OpCodes.Ldc_I4_1);
			il.Emit(OpCodes.Ret);

			return (ToString<T>)dynamicMethod.CreateDelegate(typeof(ToString<T>), Environment.OSVersion);
		}
	}
}
