/*
 * Converts between a wire mask of one bit per field, packed 8 per byte, and int mask variables
 * used inside generated expression trees. The constructor sizes the byte mask and makes one int
 * ParameterExpression per 32 fields or entity members. GetInit fills those variables from a byte
 * array or from the entity's Mask/_mask members. GetEntityMask and SetEntityMask move bits between
 * one wire byte and the variables, and GetCondition tests one bit. The variables are not declared
 * here, so the block that uses these expressions has to declare them.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Converting;

namespace NetProtocol.Entities
{
	public sealed class BitMask:BaseOperators
	{
		/// <summary>
		/// Name of the entities' mask byte array member.
		/// </summary>
		public const string SerializeMask = "SerializeMask";
		public readonly byte FieldsCount;
		public readonly int Size;
		public readonly ParameterExpression[] Masks;
		public readonly bool WriteFullMask;
		public readonly Expression Entity;
		public readonly Dictionary<string, int> Members = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// The field count is kept as a byte; 10 fields give Size (9)/8+1 = 2 bytes and (9)/32+1 =
		/// 1 int variable. With an entity, Members maps each mask member name to its index,
		/// ignoring case, so two names differing only in case make Add throw. The variable count
		/// then follows the member count instead, so 40 members give (39)/32+1 = 2.
		/// </summary>
		public BitMask(int fieldsCount, bool writeFullMask = false, Expression entity = null)
		{
			FieldsCount = (byte)fieldsCount;
			Size = (FieldsCount - 1) / 8 + 1;
			var maskSize = (FieldsCount - 1) / 32 + 1;
			Entity = entity;
			if (entity != null)
			{
				var members = GetMembersForMask(entity.Type);
				for (var i = 0; i < members.Length; i++)
					Members.Add(members[i].Name, i);
				maskSize = (members.Length - 1) / 32 + 1;
			}
			WriteFullMask = writeFullMask;
			Masks = new ParameterExpression[maskSize];
			for (var i = 0; i < maskSize; i++) Masks[i] = Expression.Parameter(typeof(int), string.Format("mask{0}", i));
		}

		/// <summary>
		/// Without memberExists, bytes before the last are 0xFF, bytes past Size are 0, and the
		/// last keeps only the low FieldsCount % 8 bits: 10 fields give 255 &gt;&gt; 6 = 3 for byte
		/// 1, and 16 fields give 255 &gt;&gt; 0 = 255. With memberExists, bit i is set for each
		/// field byteNumber*8+i below FieldsCount that the callback accepts.
		/// </summary>
		public int GetFullMask(int byteNumber, Func<int, bool> memberExists = null)
		{
			if (Size <= 0)
				return 0;
			if (memberExists == null)
			{
				// For all members
				return byteNumber < Size - 1 ? byte.MaxValue : byteNumber >= Size ? 0 : byte.MaxValue >> ((8 - FieldsCount % 8) % 8);
			}
			// For entity members
			var mask = 0;
			for (var i = 0; i < 8; i++)
			{
				var fieldNumber = byteNumber * 8 + i;
				if (fieldNumber < FieldsCount && memberExists(fieldNumber))
					mask |= 1 << i;
			}
			return mask;
		}

		/// <summary>
		/// For each bit i, getIndexByName names field byteNumber*8+i. If Members knows the name and
		/// the entity has a mask member for its int, bit maskIndex is moved to bit i; maskIndex 10
		/// with i 2 gives (mask0 &amp; 1024) &gt;&gt; 8. Without an entity Members is empty, so
		/// Entity is not reached, and with no match the byte is a constant zero.
		/// </summary>
		public Expression GetEntityMask(int byteNumber, Func<int, string> getIndexByName)
		{
			if (Size <= 0)
				return null;
			Expression val = null;
			// For all members
			for (var i = 0; i < 8; ++i)
			{
				var fieldNumber = byteNumber * 8 + i;
				string name;
				int maskIndex;
				MemberExpression member;
				if ((name = getIndexByName(fieldNumber)) != null
					&& Members.TryGetValue(name, out maskIndex)
					&& TryGetMaskMember(Entity, maskIndex / 32, out member))
				{
					Expression byteMask = Expression.And(Masks[maskIndex / 32], Constant(1 << maskIndex % 32));
					var shift = maskIndex % 32 - i;
					// 1 << 31 is negative, so that bit is shifted as uint, making the right shift
					// fill with zeros instead of copying the sign.
					if (1 << maskIndex % 32 < 0)
						byteMask = Convert<int>(RightShift(Convert<uint>(byteMask), Constant(shift)));
					else if (shift > 0)
						byteMask = RightShift(byteMask, Constant(shift));
					else if (shift < 0)
						byteMask = LeftShift(byteMask, Constant(-shift));
					val = val == null ? byteMask : Expression.Or(val, byteMask);
				}
			}
			return Convert<byte>(val == null ? ConstantZero : val);
		}

		/// <summary>
		/// Moves bit i of the int expression value to bit maskIndex % 32 of Masks[maskIndex / 32];
		/// i 2 with maskIndex 10 gives a left shift of 8.
		/// </summary>
		public Expression SetEntityMask(Expression value, int byteNumber, Func<int, string> getIndexByName, Func<int, Expression, bool> usedMask)
		{
			if (Size <= 0)
				return null;
			var allNodes = new List<Expression>();
			// For all members
			for (var i = 0; i < 8; ++i)
			{
				var fieldNumber = byteNumber * 8 + i;
				string name;
				int maskIndex;
				MemberExpression member;
				if ((name = getIndexByName(fieldNumber)) != null
					&& Members.TryGetValue(name, out maskIndex)
					&& TryGetMaskMember(Entity, maskIndex / 32, out member))
				{
					Expression byteMask = Expression.And(value, Constant(1 << i));
					var shift = i - maskIndex % 32;
					if (shift > 0)
						byteMask = RightShift(byteMask, Constant(shift));
					else if (shift < 0)
						byteMask = LeftShift(byteMask, Constant(-shift));
					var mask = Masks[maskIndex / 32];
					// usedMask decides per variable whether the bit is ORed in or replaces the
					// variable; replacing after an earlier bit of the same variable in this block
					// drops that bit.
					if (usedMask(maskIndex/32, member))
						allNodes.Add(Expression.OrAssign(mask, byteMask));
					else 
						allNodes.Add(Assign(mask, byteMask));
				}
			}
			return Expression.Block(allNodes);
		}

		/// <summary>
		/// Each int variable takes up to four bytes of mask from position + 4 * maskNumber, plus
		/// shift when given. They are read from the highest down with exp = byte + exp * 256, so
		/// the lowest index is least significant: bytes 01 02 give 0x0201.
		/// </summary>
		public void GetInit(List<Expression> expressions, Expression mask, Expression shift = null, int position = 0)
		{
			Expression me = Expression.Constant(256);
			for (var maskNumber = 0; maskNumber < Masks.Length; ++maskNumber)
			{
				Expression exp = null;
				//4,3,2,1     8,7,6,5
				var maskByte = maskNumber == Masks.Length - 1 ? (FieldsCount - 1) / 8 + 4 & 3 : 3;
				for (var maskByteNumber = maskByte; maskByteNumber > -1; maskByteNumber--)
				{
					Expression index = Expression.Constant(maskNumber * 4 + maskByteNumber + position);
					if (shift != null)
						index = Expression.Add(shift, index);
					Expression byteValue = Expression.Convert(Expression.ArrayAccess(mask, index), typeof(int));
					exp = exp == null ? byteValue : Expression.Add(byteValue, Expression.Multiply(exp, me));
				}
				if (exp != null)
					expressions.Add(Expression.Assign(Masks[maskNumber], exp));
			}
		}

		public void GetInit(IList<Expression> expressions)
		{
			for (var maskNumber = 0; maskNumber < Masks.Length; ++maskNumber)
			{
				MemberExpression maskMember;
				if(TryGetMaskMember(Entity, maskNumber, out maskMember))
					expressions.Add(Assign(Masks[maskNumber], maskMember));
			}
		}

		/// <summary>
		/// GetMember does not return private members of base classes, so this walks toward object
		/// until the name shows up; type ends as the class where it was found.
		/// </summary>
		public static MemberInfo[] GetMember(ref Type type, string name, BindingFlags bindingAttr) 
		{
			MemberInfo[] members;
			while ((members = type.GetMember(name, bindingAttr)).Length == 0 && type != typeof(object))
				type = type.BaseType;
			return members;
		}

        /// <summary>
        /// Looks for Mask{index}, then _mask{index}, in any case and visibility. On success the
        /// entity is converted to the declaring type so PropertyOrField can reach the member.
        /// </summary>
        public static bool TryGetMaskMember(Expression entity, int index, out MemberExpression maskMember)
		{
		    var name = "Mask" + index;
			Type type = entity.Type;
            var info = GetMember(ref type, name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
			if(info.Length == 0)
			{
			    name = "_mask" + index;
                type = entity.Type;
                info = GetMember(ref type, name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
			}
            if(info.Length == 0)
            {
                maskMember = null; 
                return false;
            }
            
            maskMember = Expression.PropertyOrField(Convert(entity, type), name);
			return true;
		}

		/// <summary>
		/// Without a name, bitNumber picks Masks[bitNumber / 32] and bit bitNumber % 32, since C#
		/// masks int shift counts to 5 bits; with a name, the Members index does, and an unknown
		/// name gives a false constant. value 0 gives a bool bit-set test; otherwise the int is
		/// scaled to value, e.g. bit 5 (32) with value 4 divides by 8.
		/// </summary>
		public Expression GetCondition(int bitNumber, int value = 0, string name = null)
		{
			int bitValue;
			Expression bitConstant;
			Expression mask;
			if (Members.Count == 0 || name == null)
			{
				// name as index bit number
				bitValue = 1 << bitNumber; // 1
				bitConstant = Expression.Constant((1 << bitNumber));
				mask = Expression.And(bitConstant, Masks[bitNumber/32]);
			}
			else
			{
				if (!Members.ContainsKey(name) || Entity == null)
					return ConstantFalse;
				bitNumber = Members[name];
				bitValue = 1 << bitNumber; // 1
				bitConstant = Expression.Constant((1 << bitNumber));
				var maskParameter = Masks[bitNumber / 32];
				mask = Expression.And(bitConstant, maskParameter);
			}
			if (value == 0)
				return Expression.Equal(mask, bitConstant);
			if (bitValue == value)
				return mask;
			// For bit 31, bitValue is int.MinValue, so it always divides. That keeps the sign from
			// breaking the comparison.
			if (value < bitValue || bitValue == int.MinValue)
				return Expression.Divide(mask, Expression.Constant(bitValue / value));
			return Expression.Multiply(mask, Expression.Constant(value / bitValue));
		}
	}
}
