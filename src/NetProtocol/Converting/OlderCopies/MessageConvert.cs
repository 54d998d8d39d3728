/*
 * Builds expression-tree code for a member whose type is a nested message. Each operation (fill,
 * equality, size, write, read, text and string output) looks up the message's Mapping by the
 * member's short type name. It then hands every mapped member to the converter SelectConvert
 * picks, so nesting recurses through this class. Operations that use a bit mask swap a child mask
 * into the shared parameter manager and collect member code in their own list, so it runs inside a
 * block declaring the mask variables. The outer mask is put back afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
	internal sealed class MessageConvert : BaseConverter
	{
		/// <summary>
		/// Created lazily by Instance and dropped by Clear, so the next Instance access builds a
		/// new object.
		/// </summary>
		private static MessageConvert _instance;

		public static MessageConvert Instance
		{
			get { return _instance ?? (_instance = new MessageConvert()); }
		}

		public static void Clear()
		{
			_instance = null;
		}
		/// <summary>
		/// Returns false whatever it is passed and emits no expressions.
		/// </summary>
		public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
		{
			return false;
		}


		/// <summary>
		/// Emits code that creates the nested message and fills each mapped member through that
		/// member converter's FillDirect, with every member marked present in the mask.
		/// </summary>
		protected override bool FillDirectSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			// An unknown type name emits nothing but still returns true, so the member is left
			// unassigned.
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return true;
			}
			// The new instance must be assigned first so the member assignments emitted after it
			// have an object to write into.
			expressions.Add(BaseOperators.Assign(member, BaseOperators.New(member.Type, System.Array.Empty<Expression>())));
			List<Expression> exp = null;
			BitMask mask = pm.BitMask;
			// A non-empty result means the message type has a member named SerializeMask (case
			// ignored, any visibility, static or instance); that decides whether mask bytes live
			// in that array or on the entity's own mask members.
			var props = member.Type.GetMember("SerializeMask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
			// The outer mask is saved and then replaced with one sized for this message's members,
			// so nested messages get their own mask, kept on the member itself when its type has no
			// SerializeMask; it is restored before returning, and any early exit between these two
			// points would leave the child mask active.
			pm.SetBitMask(mapping.UseMask ? mapping.MapMembers.Count : 0, false, mapping.UseMask && props.Length == 0 ? member : null);
			if (mapping.UseMask && props.Length != 0)
			{
				var serializeMask = Expression.PropertyOrField(member, "SerializeMask");
				// SerializeMask gets pm.BitMask.Size bytes of 0xFF, marking every member present,
				// and the mask variables are then loaded from that array.
				exp = new List<Expression> { Expression.Assign(serializeMask, Expression.NewArrayInit(typeof(byte), System.Linq.Enumerable.Repeat((Expression)Expression.Constant((byte)0xFF), pm.BitMask.Size))) };
				pm.BitMask.GetInit(exp, serializeMask, null, 0);
			}
			else if (mapping.UseMask)
			{
				exp = new List<Expression>();
				// Each mask member the entity has gets all bits set, so here too every member
				// counts as present.
				for (var i = 0; i < pm.BitMask.Masks.Length; i++)
				{
					MemberExpression maskMember;
					if (BitMask.TryGetMaskMember(member, i, out maskMember))
						exp.Add(BaseOperators.Assign(maskMember, BaseOperators.Assign(pm.BitMask.Masks[i], BaseConstants.ConstantNegativeOne)));
				}
			}
			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				// With a mask, member code goes into exp so it ends up inside the block that
				// declares the mask variables; without one, it goes straight into expressions.
				convert.FillDirect<T>(exp ?? expressions, pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			// The block scopes pm.BitMask.Masks as its locals, so it has to be built while the
			// child mask is still current, before the outer one is put back.
			if (exp != null) expressions.Add(Expression.Block(pm.BitMask.Masks, exp));
			pm.BitMask = mask;
			return true;
		}

		/// <summary>
		/// Same steps as FillDirectSingle but calls FillRandom; when the type has no SerializeMask,
		/// no mask setup is emitted, exp stays null and member code goes directly into expressions.
		/// </summary>
		protected override bool FillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return true;
			}
			expressions.Add(BaseOperators.Assign(member, BaseOperators.New(member.Type, System.Array.Empty<Expression>())));
			List<Expression> exp = null;
			BitMask mask = pm.BitMask;
			var props = member.Type.GetMember("SerializeMask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
			pm.SetBitMask(mapping.UseMask ? mapping.MapMembers.Count : 0, false, mapping.UseMask && props.Length == 0 ? member : null);
			if (mapping.UseMask && props.Length != 0)
			{
				var serializeMask = Expression.PropertyOrField(member, "SerializeMask");
				exp = new List<Expression> { Expression.Assign(serializeMask, Expression.NewArrayInit(typeof(byte), System.Linq.Enumerable.Repeat((Expression)Expression.Constant((byte)0xFF), pm.BitMask.Size))) };
				pm.BitMask.GetInit(exp, serializeMask, null, 0);
			}
			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				convert.FillRandom<T>(exp ?? expressions, pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			if (exp != null) expressions.Add(Expression.Block(pm.BitMask.Masks, exp));
			pm.BitMask = mask;
			return true;
		}

		/// <summary>
		/// Compares two messages member by member: pm.Left points at the left message while each
		/// converter gets the right message's member. It is then restored so an enclosing
		/// comparison keeps its own left side; no mask is involved.
		/// </summary>
		protected override bool EqualsSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression left, Expression right)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return true;
			}
			var exp = pm.Left;
			pm.Left = left;
			foreach (var mm in mapping.MapMembers)
			{
				// The converter is chosen from the left message expression, not from the member
				// expression.
				var convert = SelectConvert.GetConvert(mm, left);
				convert.Equals<T>(expressions, pm, mm, BaseOperators.GetMember(mm.Name, right));
			}
			pm.Left = exp;
			return true;
		}

		protected override bool SizeOfSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return true;
			}
			var mask = pm.BitMask;
			var props = member.Type.GetMember("SerializeMask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
			pm.SetBitMask(mapping.UseMask ? mapping.MapMembers.Count : 0, false, mapping.UseMask && props.Length == 0 ? member : null);

			List<Expression> exp = null;
			if (mapping.UseMask)
			{
				exp = new List<Expression>();
				// Reserves the count byte plus the pm.BitMask.Size mask bytes that WriteSingle
				// emits before the members; a Size of 2 adds 3.
				pm.Position += pm.BitMask.Size + 1;
			}
			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				convert.SizeOf<T>(exp ?? expressions, pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			if (exp != null)
			{
				var exp2 = new List<Expression>();
				// A null Entity means the masks are not held on the message's own fields, so they
				// are loaded from its SerializeMask before the size sum runs.
				if (pm.BitMask.Entity == null)
				{
					pm.BitMask.GetInit(exp2, Expression.PropertyOrField(member, "SerializeMask"), null, 0);
				}
				// The member sizes collected in exp are combined into one expression starting from
				// 0.
				exp2.Add(BaseOperators.AggregateSize(exp, 0));
				expressions.Add(Expression.Block(pm.BitMask.Masks, exp2));
			}
			pm.BitMask = mask;
			return true;
		}

		protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return true;
			}
			var mask = pm.BitMask;
			var props = member.Type.GetMember("SerializeMask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
			pm.SetBitMask(mapping.UseMask ? mapping.MapMembers.Count : 0, false, mapping.UseMask && props.Length == 0 ? member : null);

			List<Expression> exp = null;
			var subMasks = new List<ParameterExpression>();
			if (mapping.UseMask)
			{
				// The first byte written is the member count, which ReadSingle turns back into a
				// mask byte count.
				exp = new List<Expression> { pm.SetByte(BaseConstants.Constant(mapping.MapMembers.Count))};
				if (pm.BitMask.Entity == null)
				{
					// Only in this case are the mask variables declared in the written block; they
					// are loaded from pm.SubEntity's SerializeMask.
					subMasks.AddRange(pm.BitMask.Masks);
					pm.BitMask.GetInit(exp, Expression.PropertyOrField(pm.SubEntity, "SerializeMask"), null, 0);
				}
				for (int n = 0; n < pm.BitMask.Size; n++)
				{
					// Bits of byte n for mapped members the message type actually has.
					int fullMask = pm.BitMask.GetFullMask(n, j =>
					{
						return BaseOperators.GetMember(mapping.MapMembers[j].Name, member) != null;
					});
					Expression mask8;
					if (pm.BitMask.Entity == null)
					{
						mask8 = Expression.ArrayAccess(Expression.PropertyOrField(pm.SubEntity, "SerializeMask"), BaseConstants.Constant(n));
					}
					else
					{
						mask8 = pm.BitMask.GetEntityMask(n, j =>
						{
							if (j >= mapping.MapMembers.Count)
							{
								return null;
							}
							return mapping.MapMembers[j].Name;
						});
					}
					// If none of the byte's members exist, a zero byte is written; if only some
					// do, bits of the absent ones are cleared; 0xFF keeps the runtime mask as is.
					// WriteFullMask instead writes the constant pattern, treating each existing
					// member as present.
					if (fullMask == 0)
						mask8 = BaseConstants.ConstantZero;
					else if (fullMask != 0xFF)
						mask8 = Expression.And(mask8, Expression.Constant((byte)fullMask));
					exp.Add(pm.SetByte(pm.BitMask.WriteFullMask ? BaseConstants.Constant(fullMask) : mask8));
				}
			}
			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				convert.Write<T>(exp ?? expressions, pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			if (exp != null) expressions.Add(Expression.Block(subMasks, exp));
			pm.BitMask = mask;
			return true;
		}

		protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return true;
			}
			expressions.Add(BaseOperators.Assign(member, BaseOperators.New(member.Type, System.Array.Empty<Expression>())));
			var mask = pm.BitMask;
			var props = member.Type.GetMember("SerializeMask", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
			pm.SetBitMask(mapping.UseMask ? mapping.MapMembers.Count : 0, false, mapping.UseMask && props.Length == 0 ? member : null);

			List<Expression> exp = null;
			var subMasks = new List<ParameterExpression>();
			if (mapping.UseMask)
			{
				exp = new List<Expression>();
				if (props.Length != 0)
				{
					subMasks.AddRange(pm.BitMask.Masks);
					// Skips the count byte at compile time; with a SerializeMask, the mask length
					// comes from the mapping, not from that byte.
					pm.Position++;
					pm.BitMask.GetInit(exp, pm.Bytes, pm.Shift, pm.Position);
					var serializeMask = Expression.PropertyOrField(member, "SerializeMask");
					if (!BaseOperators.IsReadOnly(serializeMask))
					{
						// A writable SerializeMask that is null gets an array of pm.BitMask.Size
						// bytes before the mask bytes are copied into it.
						exp.Add(BaseOperators.IfNull(serializeMask, BaseOperators.Assign(serializeMask, BaseOperators.New<byte[]>(BaseConstants.Constant(pm.BitMask.Size))), null));
					}
					// (Count - 1) / 8 + 1 is the number of bytes for one bit per member: 8 members
					// give 1, 9 or 10 give 2.
					for (int n = 0; n < (mapping.MapMembers.Count - 1) / 8 + 1; n++)
					{
						exp.Add(BaseOperators.Assign(Expression.ArrayAccess(serializeMask, BaseConstants.Constant(n)), pm.GetByte()));
					}
				}
				else
				{
					// The mask byte count comes from the count byte at run time, so a sender with
					// a different member count is handled: a count of 12 gives (12 - 1) / 8 + 1 =
					// 2.
					exp.Add(BaseOperators.Assign(pm.MaskSize, BaseOperators.Add(Expression.Divide(BaseOperators.Subtract(pm.GetByte(), BaseConstants.ConstantOne), BaseConstants.ConstantEight), BaseConstants.ConstantOne)));
					int pos = pm.Position;
					var usedMasks = new HashSet<string>();
					for (int n = 0; n < pm.BitMask.Size; n++)
					{
						// The callback returns true for a mask name already seen and records new
						// ones, so repeats across bytes can be told apart.
						var stm = pm.BitMask.SetEntityMask(BaseOperators.Convert<int>(pm.GetByte()), n, i =>
						{
							if (i >= mapping.MapMembers.Count)
							{
								return null;
							}
							return mapping.MapMembers[i].Name;
						}, m => {
							if (usedMasks.Contains(m)) return true;
							usedMasks.Add(m); return false; }); 
						// Byte 0 is always read; later bytes are read only when the sender's
						// MaskSize covers them, so a shorter mask leaves them untouched.
						if (n == 0)
							exp.Add(stm);
						else
							exp.Add(BaseOperators.IfThen(Expression.GreaterThan(pm.MaskSize, BaseConstants.Constant(n)), stm, null));
					}
					// Shift advances by the runtime mask length and Position is reset, so the
					// variable-length mask bytes are counted at run time rather than in the fixed
					// Position.
					exp.Add(BaseOperators.AddAssign(pm.Shift, pm.MaskSize));
					pm.Position = pos;
				}
			}
			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				convert.Read<T>((exp ?? expressions), pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			if (exp != null) expressions.Add(Expression.Block(subMasks, exp));
			pm.BitMask = mask;
			return true;
		}

		/// <summary>
		/// A non-nullable row is written as is; for a nullable one, the member's text is wrapped in
		/// a null test that writes blank padding instead.
		/// </summary>
		protected override bool TextNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			if (mapMember.Nullable == false)
			{
				return TextCollection<T>(expressions, pm, mapMember, member);
			}
			var exp = new List<Expression>();
			if (member == null) return true;
			// The growth of Headers during TextCollection measures this member's column width:
			// from 20 to 35 characters means a null value writes 15 spaces, keeping later columns
			// aligned.
			int len = pm.Headers.Length;
			TextCollection<T>(exp, pm, mapMember, member);
			if (exp.Count > 0)
			{
				var list = new List<Expression>();
				pm.TextWriterWrite(list, BaseConstants.Constant(pm.Headers.Length - len), Expression.Constant("".PadRight(pm.Headers.Length - len)));
				expressions.Add(BaseOperators.IfNull(member, BaseOperators.Block(list), BaseOperators.Block(exp)));
			}
			return true;
		}

		protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				// Without a mapping, the base class handles the row with a null member.
				return base.TextSingle<T>(expressions, pm, mapMember, null);
			}

			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				convert.Text<T>(expressions, pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			var bufer = new List<Expression>();
			pm.TextWriterFlush(bufer, false);
			pm.TextWriterInitBufer(bufer, false);
			// After the members, the writer is flushed and its buffer reinitialised once its
			// position passes 80% of its length, e.g. above 800 of 1000.
			expressions.Add(BaseOperators.IfThen(Expression.GreaterThan(pm.TextWriterPos, BaseOperators.Convert<int>(BaseOperators.Multiply(pm.TextWriterLen, Expression.Constant(0.8)))), BaseOperators.Block(bufer), null));
			return true;
		}

		protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			Mapping mapping;
			if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out mapping))
			{
				return base.ToStringSingle<T>(expressions, pm, mapMember, null);
			}
			// The members' string forms are wrapped in braces.
			pm.StringBuilderAppend(expressions, Expression.Constant("{"));
			foreach (var mm in mapping.MapMembers)
			{
				var convert = SelectConvert.GetConvert(mm, member);
				convert.ToString<T>(expressions, pm, mm, BaseOperators.GetMember(mm.Name, member));
			}
			pm.StringBuilderAppend(expressions, Expression.Constant("}"));
			return true;
		}
	}
}
