/*
 * Builds serializers for T's public fields with DynamicMethod and IL. GetWriter emits a method
 * that checks the array has room for every field, writes them back to back at Bytes[Start],
 * advances Start and returns 1, or 0 when short of room. GetToString emits a method that copies
 * each field's label through a pointer stored where argument 2 points. Both bind
 * Environment.OSVersion as the first argument, which the emitted code never reads.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text;
using NetProtocol.Il.Delegates;
using NetProtocol.Il.Entities;
using NetProtocol.Il.Extensions;

namespace NetProtocol.Il.Managers
{
	public class Compiler
	{
		/// <summary>
		/// Prepends an object parameter to Invoke's signature so CreateDelegate can close over a
		/// target; skipVisibility lets the IL reach non-public members. Returns null without
		/// Invoke.
		/// </summary>
		private static DynamicMethod GetDynamicMethod(Type delegateType)
		{
			var invoke = delegateType.GetMethod("Invoke");
			if (invoke == null)
				return null;
			var parameters = invoke.GetParameters();
			var parameterTypes = new Type[parameters.Length + 1];
			parameterTypes[0] = typeof(object);
			for (var i = 0; i < parameters.Length; i++)
				parameterTypes[i + 1] = parameters[i].ParameterType;
			return new DynamicMethod(string.Empty, invoke.ReturnType, parameterTypes, Assembly.GetExecutingAssembly().ManifestModule, true);
		}

		/// <summary>
		/// Only public fields are mapped, in reflection order; the size check, the writes and the
		/// Start update all loop this same list, so they agree.
		/// </summary>
		private static Map GetMap(Type type)
		{
			var map = new Map();
			var members = type.GetFields();
			for (var i = 0; i < members.Length; i++)
				map.Items.Add(new MapItem { Member = members[i], Type = members[i].FieldType });
			return map;
		}

		public static Write<T> GetWriter<T>()
		{
			var sb = new StringBuilder();
			var map = GetMap(typeof(T));
			var method = GetDynamicMethod(typeof(Write<T>));
			var il = method.GetILGenerator();
			method.InitLocals = false;
			var shift = 0;
			sb.AppendLine(shift, "byte* Pointer, Last;");
			var exit = il.DefineLabel();
			il.WriteDeclares();
			sb.AppendLine(shift, "Pointer = &Bytes[Start];");
			// Ldelema checks bounds, so a Start outside the array, or an empty array when Last is
			// taken, throws instead of returning false.
			il.WriteLoadBytes();
			il.WriteLoadStart();
			il.Emit(OpCodes.Ldind_I4);
			il.GetAdressAsByte();
			il.WriteStorePointer();
			sb.AppendLine(shift, "Last = &Bytes[Bytes.Length-1];");
			il.WriteLoadBytes();
			il.Duplicate();
			il.Emit(OpCodes.Ldlen);
			il.Emit(OpCodes.Ldc_I4_1);
			il.Emit(OpCodes.Sub);
			il.GetAdressAsByte();
			il.WriteStoreLast();
			// Pointer moves to the last byte the fields take, so the room is checked before any of
			// them is written.
			sb.AppendLine(shift, "Pointer = Pointer + Size - 1;");
			il.WriteLoadPointer();
			for (var i = 0; i < map.Items.Count; i++)
				il.Shift(map.Items[i].Type);
			il.Decrement();
			il.WriteStorePointer();
			// An int and a double field need 12 bytes; with Start 0 and a 10-byte array, Pointer
			// lands on byte 11, past Last at 9, so nothing is written and the method returns
			// false.
			il.WriteCheckPointer(sb, shift, exit);
			// Each field is written at the address the one before left on the stack, from
			// &Bytes[Start] on; Start then moves past them.
			sb.AppendLine(shift, "Write the fields at &Bytes[Start]; Start = Start + Size;");
			il.WriteLoadBytes();
			il.WriteLoadStart();
			il.Emit(OpCodes.Ldind_I4);
			il.GetAdressAsByte();
			for (var i = 0; i < map.Items.Count; i++)
				il.Write(map.Items[i].Member, map.Items[i].Type);
			// Drops the address left after the last field, then reads Start, adds the same summed
			// size and stores it back through argument 3.
			il.Emit(OpCodes.Pop);
			il.WriteLoadStart();
			il.Duplicate();
			il.Emit(OpCodes.Ldind_I4);
			for (var i = 0; i < map.Items.Count; i++)
				il.Shift(map.Items[i].Type);
			il.Emit(OpCodes.Stind_I4);
			sb.AppendLine(shift, "return true;");
			il.Emit(OpCodes.Ldc_I4_1);
			il.MarkLabel(exit);
			il.Emit(OpCodes.Ret);
			// Prints the pseudo-code trace from sb to the console on each call.
			Console.WriteLine(sb.ToString());
			return (Write<T>)method.CreateDelegate(typeof(Write<T>), Environment.OSVersion);
		}

		public static ToString<T> GetToString<T>()
		{
			var map = GetMap(typeof(T));
			var method = GetDynamicMethod(typeof(ToString<T>));
			var il = method.GetILGenerator();
			method.InitLocals = false;
			// Each field step below works on the address left on the stack. The final Stind_I
			// stores it back through argument 2.
			il.Emit(OpCodes.Ldarg_2);// [9]
			il.Emit(OpCodes.Dup);// [10]
			il.Emit(OpCodes.Ldind_I);
			for (var i = 0; i < map.Items.Count; i++)
				il.ToString(map.Items[i].Member, map.Items[i].Type);
			il.Emit(OpCodes.Stind_I);
			il.Emit(OpCodes.Ldc_I4_1);
			il.Emit(OpCodes.Ret);
			return (ToString<T>)method.CreateDelegate(typeof(ToString<T>), Environment.OSVersion);
		}
	}
}
