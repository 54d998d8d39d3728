/*
 * Maps the presence bits of an entity's fields between a packed wire mask of Size bytes and
 * int-sized masks in memory, building expression trees instead of doing the work directly. Built
 * without an entity, it keeps int parameters mask0, mask1 and so on, which GetInit fills from wire
 * bytes and GetCondition tests. Built with an entity, it indexes the entity's members by name, and
 * GetEntityMask, SetEntityMask and GetCondition read or write bits in the entity's own Mask{n} or
 * _mask{n} members. Field position k is byte k/8, bit k%8 on the wire, and int k/32, bit k%32 in
 * memory.
 */
using NetProtocol.Converting;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace NetProtocol.Entities
{
	public sealed class BitMask : BaseOperators
	{
		/// <summary>
		/// Case-insensitive map from member name to bit position, in the order GetMembersForMask
		/// returns them. It is filled only when an entity is given, and Add throws if two names
		/// differ only by case.
		/// </summary>
		public readonly Dictionary<string, int> Members = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		public readonly byte FieldsCount;
		public readonly int Size;
		/// <summary>
		/// One int parameter per 32 fields; left null when an entity is given.
		/// </summary>
		public readonly ParameterExpression[] Masks;
		public readonly bool WriteFullMask;
		public readonly Expression Entity;

		public BitMask(int fieldsCount, bool writeFullMask = false, Expression entity = null)
		{
			// The byte cast keeps only the low 8 bits, so counts above 255 wrap.
			FieldsCount = (byte)fieldsCount;
			// Bytes on the wire and ints in memory, both rounded up: 10 fields give Size 2 and one
			// int, and 40 fields give Size 5 and two ints.
			Size = (FieldsCount - 1) / 8 + 1;
			var size = (FieldsCount - 1) / 32 + 1;

			WriteFullMask = writeFullMask;

			if ((Entity = entity) == null)
			{
				Masks = new ParameterExpression[size];

				for (var i = 0; i < size; i++)
				{
					Masks[i] = Expression.Parameter(typeof(int), $"mask{i}");
				}
			}
			else
			{
				var members = GetMembersForMask(entity.Type);
				for (var i = 0; i < members.Length; i++)
					Members.Add(members[i].Name, i);
			}
		}

		/// <summary>
		/// Without memberExists, every byte before the last is 0xFF and the last keeps only its
		/// used low bits. For 10 fields, byte 0 is 0xFF and byte 1 is 0xFF &gt;&gt; 6 = 0x03; bytes
		/// at or past Size give 0.
		/// </summary>
		public int GetFullMask(int byteNumber, Func<int, bool> memberExists = null)
		{
			if (Size <= 0)
			{
				return 0;
			}

			if (memberExists == null)
			{
				if (byteNumber < Size - 1)
				{
					return 0xFF;
				}

				// When FieldsCount is a multiple of 8 the shift is 0 and the last byte is full.
				return byteNumber >= Size ? 0 : (0xFF >> ((8 - (FieldsCount % 8)) % 8));
			}

			int result = 0;
			// With memberExists, bit i is set only for indexes below FieldsCount that the callback
			// accepts.
			for (int i = 0; i < 8; i++)
			{
				var index = byteNumber * 8 + i;
				if (index < FieldsCount && memberExists(index))
					result |= (1 << i);
			}

			return result;
		}

		/// <summary>
		/// Builds an expression for wire byte byteNumber. For each of its 8 bits, getIndexByName
		/// gives the field name and Members gives its position j; the bit is then read from the
		/// entity's mask member for j/32 and moved from bit j%32 to bit i. Null names, names not in
		/// Members and positions with no mask member stay zero bits.
		/// </summary>
		public Expression GetEntityMask(int byteNumber, Func<int, string> getIndexByName)
		{
			if (Size <= 0)
			{
				return null;
			}

			Expression expression = null;
			for (int i = 0; i < 8; i++)
			{
				int index = (byteNumber * 8) + i;
				string name = getIndexByName(index);
				if (name != null && Members.TryGetValue(name, out int j))
				{
					int number = j / 32;
					string maskName = "Mask" + number.ToString();
					Type type = Entity.Type;
					// Looks for Mask{n} first and then _mask{n}, ignoring case and searching base
					// types. GetMember updates type to the class where the member was found, and
					// Convert then casts Entity to that class.
					if (GetMember(ref type, maskName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 0)
					{
						maskName = "_mask" + number.ToString();
						type = Entity.Type;
						if (GetMember(ref type, maskName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 0)
						{
							continue;
						}
					}
					
					Expression member = Expression.PropertyOrField(Convert(Entity, type), maskName);// as number, e.g. _mask3
						
					Expression bit = Expression.And(member, Constant(1 << (j % 32)));

					// Example: j = 35 and i = 2 read Mask1 & 8, then shift right by 1 so the bit
					// lands on bit 2.
					int offset = (j % 32) - i;
					// For bit 31 the constant is negative; going through uint makes the right
					// shift logical, so the sign bit is not copied into the lower bits.
					if (1 << (j % 32) < 0)
						bit = Convert<int>(RightShift(Convert<uint>(bit), Constant(offset)));
					else if (offset > 0)
						bit = RightShift(bit, Constant(offset));
					else if (offset < 0)
						bit = LeftShift(bit, Constant(-offset));
					expression = (expression == null) ? bit : Expression.Or(expression, bit);
				}
			}

			// When no bits were found the result is the constant zero; either way it is narrowed
			// to byte.
			return Convert<byte>(expression == null ? ConstantZero : expression);
		}

		/// <summary>
		/// Reverse of GetEntityMask: bit i of the wire byte value is moved to bit j%32 and stored
		/// into the matching mask member. Each bit gets one statement, and the statements are
		/// returned as a block.
		/// </summary>
		public Expression SetEntityMask(Expression value, int byteNumber, Func<int, string> getIndexByName, Func<string, bool> usedMask)
		{
			if (Size <= 0)
			{
				return null;
			}

			var blocks = new List<Expression>();

			for (int i = 0; i < 8; i++)
			{
				var index = (byteNumber * 8) + i;
				string name = getIndexByName(index);
				if (name != null && Members.TryGetValue(name, out int j))
				{
					var number = j / 32;// as number, e.g. 3
					var maskName = "Mask" + number.ToString();
					Type type = Entity.Type;

					if (GetMember(ref type, maskName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 0)
					{
						maskName = "_mask" + number.ToString();
						type = Entity.Type;
						if (GetMember(ref type, maskName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 0)
						{
							continue;
						}
					}

					Expression bit = Expression.And(value, Constant(1 << i));

					int shift = i - (j % 32);
					if (shift > 0)
						bit = RightShift(bit, Constant(shift));
					else if (shift < 0)
						bit = LeftShift(bit, Constant(-shift));

					// usedMask tells whether the member already carries bits: if so, this bit is
					// ORed in; otherwise the member is overwritten with this bit alone.
					if (usedMask(maskName))
						blocks.Add(Expression.OrAssign(Expression.PropertyOrField(Convert(Entity, type), maskName), bit));// or use e.g. _mask3 |=
					else
						blocks.Add(Assign(Expression.PropertyOrField(Convert(Entity, type), maskName), bit));// or use e.g. _mask3 =
				}
			}

			return Expression.Block(blocks);

		}

		/// <summary>
		/// Adds one assignment per mask parameter to expressions, reading its bytes in
		/// little-endian order from array mask starting at position (plus shift when given).
		/// </summary>
		public void GetInit(List<Expression> expressions, Expression mask, Expression shift = null, int position = 0)
		{
			var k = Expression.Constant(256);
			for (int j = 0; j < Masks.Length; j++)
			{
				Expression left = null;
				// The last int reads only the bytes that exist: 10 fields give end 1 (two bytes),
				// and 40 fields give end 0 (one byte, index 4). Every other int reads four bytes.
				var end = j == Masks.Length - 1 ? ((FieldsCount - 1) / 8 + 4) % 4 : 3;
				for (int i = end; i > -1; i--)
				{
					Expression index = Expression.Constant(j * 4 + i + position);
					if (shift != null)
						index = Expression.Add(shift, index);

					var right = Expression.Convert(Expression.ArrayAccess(mask, index), typeof(int));
					// Walking from the highest byte down, left*256 + right puts byte j*4 in the
					// low bits, so bytes 0x01, 0x02 give 0x0201. Add and Multiply are unchecked,
					// so a top byte of 0x80 or more wraps into the sign bit.
					left = left == null ? right : Expression.Add(right, Expression.Multiply(left, k));
				}

				if (left != null)
					expressions.Add(Expression.Assign(Masks[j], left));
			}
		}

		/// <summary>
		/// Walks from type up through its base classes until a member with this name is found or
		/// object has been searched. type is left on the class searched last, and the result is
		/// empty when nothing matched.
		/// </summary>
		public static MemberInfo[] GetMember(ref Type type, string name, BindingFlags bindingAttr)
		{
			MemberInfo[] members;
			while ((members = type.GetMember(name, bindingAttr)).Length == 0 && type != typeof(object))// Find base class
			{
				type = type.BaseType;
			}

			return members;
		}

		/// <summary>
		/// Returns an expression for one field bit: from the mask parameters when no name or no
		/// Members are given, otherwise from the entity's mask member. An unknown name or a missing
		/// mask member gives false. value picks the form: 0 gives a bool test, a value equal to the
		/// bit gives the masked int, and smaller or larger values divide or multiply so that a set
		/// bit comes out as value.
		/// </summary>
		public Expression GetCondition(int bitNumber, int value = 0, string name = null)
		{
			int mask;
			Expression left;
			Expression right;
			if (Members.Count == 0 || name == null)
			{
				// C# uses only the low five bits of a shift count, so 1 << bitNumber is bit
				// bitNumber % 32 of int bitNumber / 32.
				mask = 1 << bitNumber;
				left = Expression.Constant(1 << bitNumber);
				right = Expression.And(left, Masks[bitNumber / 32]);
			}
			else
			{
				if (!Members.ContainsKey(name) || Entity == null)
				{
					return ConstantFalse;
				}

				bitNumber = Members[name];

				string maskName = "Mask" + (bitNumber / 32).ToString();
				Type type = Entity.Type;
				if (GetMember(ref type, maskName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 0)
				{
					maskName = "_mask" + (bitNumber / 32).ToString();
					type = Entity.Type;
					if (GetMember(ref type, maskName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length == 0)
					{
						return ConstantFalse;
					}
				}

				mask = 1 << bitNumber;
				left = Expression.Constant(1 << bitNumber);
				var info = Expression.PropertyOrField(Convert(Entity, type), maskName);// as number, e.g. _mask3
				right = Expression.And(left, info);
			}

			if (value == 0)
			{
				return Expression.Equal(right, left);
			}

			if (mask == value)
			{
				return right;
			}

			// Example: bit 8 with value 2 divides by 4, giving 0 or 2; bit 2 with value 8
			// multiplies by 4. Bit 31 is negative, so it always takes the divide branch.
			if (value < mask || mask == int.MinValue)
			{
				return Expression.Divide(right, Expression.Constant(mask / value));
			}

			return Expression.Multiply(right, Expression.Constant(value / mask));
		}
	}
}
