/*
 * Builds expression-tree fragments for one mapped member across several operations: fill, copy,
 * equality, size, binary write, binary read, text output and ToString. Each public operation
 * enters a chain of virtual steps, optionally Debug, then BitMask, NullAble, Collection and
 * Single, where each layer wraps what the next one emits in a condition, a null check or a loop.
 * The shared state is the IParameterManager: pm.Position is a build-time byte offset that Single
 * steps advance by mapMember.Width. The outer layers save and restore that offset, and AddShift
 * turns the bytes that a conditional or repeated part used into a runtime pm.Shift increment. The
 * base Single steps emit only descriptive constants through AddDefault or advance the offset, so
 * per-type output comes from overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
	internal class BaseConverter : BaseOperators, ITypeConvert
	{
		/// <summary>
		/// Label passed to TryCatch by the Debug wrappers of Read, Text and ToString, together with
		/// the member's description.
		/// </summary>
		private static readonly ConstantExpression ExceptionPath = Expression.Constant("Exception");

		/// <summary>
		/// Appends two string constants, the member description and the member expression's text
		/// (or "null"), so the list becomes non-empty; returns true so callers can return its
		/// result directly.
		/// </summary>
		private static bool AddDefault(ICollection<Expression> expressions, MapRow mapMember,
			Expression member = null)
		{
			expressions.Add(Expression.Constant(mapMember.ToString()));
			expressions.Add(Expression.Constant(member == null ? "null" : member.ToString()));
			return true;
		}

		#region Direct

		public bool FillDirect<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			return FillDirectBitMask<T>(expressions, pm, mapMember, member);
		}


		/// <summary>
		/// Under a bitmask, the inner steps write into a private list. If they emit nothing and
		/// only advance Position, the condition gets the byte count they used, e.g. a 4-byte Width
		/// gives GetCondition(index, 4, name); otherwise the list is guarded by GetCondition with
		/// 0.
		/// </summary>
		protected virtual bool FillDirectBitMask<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (pm.BitMask == null) return FillDirectNullAble<T>(expressions, pm, mapMember, member);

			var bytestart = pm.Position;

			var list = new List<Expression>();
			FillDirectNullAble<T>(list, pm, mapMember, member);
			if (list.Count == 0)
				expressions.Add(pm.BitMask.GetCondition(mapMember.Index, pm.Position - bytestart, mapMember.Name));
			else
				expressions.Add(IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), Block(list)));
			// Restoring the offset keeps a masked member from advancing the static position,
			// because whether its bytes exist is only known at runtime.
			pm.Position = bytestart;
			return true;
		}

		protected virtual bool FillDirectNullAble<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			// A missing member expression still emits the description and "null" markers, which
			// also makes a bitmask caller take its IfThen branch.
			if (member == null) return AddDefault(expressions, mapMember);
			if (!mapMember.Nullable) return FillDirectCollection<T>(expressions, pm, mapMember, member);

			FillDirectCollection<T>(expressions, pm, mapMember, member);
			return true;
		}

		protected virtual bool FillDirectCollection<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (!mapMember.IsArray) return FillDirectSingle<T>(expressions, pm, mapMember, member);

			// The element count is ConstantEight unless MaxSize is positive, in which case MaxSize
			// is used.
			var fixedSize = ConstantEight;
			if (mapMember.MaxSize > 0) fixedSize = Constant(mapMember.MaxSize);

			// Replaces the member with a fresh instance of its own type sized to the fixed count
			// before the elements are filled.
			expressions.Add(Assign(member, New(member.Type, fixedSize)));

			var list = new List<Expression>();
			// Elements are addressed through the shared pm.Index variable, and FillDirectSingle is
			// called once to build the body that Loop repeats for each index.
			var item = Expression.ArrayAccess(member, pm.Index);
			FillDirectSingle<T>(list, pm, mapMember, item);
			// Every loop in this class hands Loop an index already set to -1.
			expressions.Add(Assign(pm.Index, ConstantNegativeOne));
			expressions.Add(Loop(pm.Index, fixedSize, list));
			return true;
		}

		/// <summary>
		/// Base element step: with a member it only moves the offset by Width and emits nothing;
		/// without one it emits the description constant.
		/// </summary>
		protected virtual bool FillDirectSingle<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (member == null)
			{
				expressions.Add(Expression.Constant(mapMember.ToString()));
				return true;
			}

			pm.Position += mapMember.Width;
			return true;
		}

		#endregion

		#region Random

		public bool FillRandom<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			return FillRandomBitMask<T>(expressions, pm, mapMember, member);
		}

		protected virtual bool FillRandomBitMask<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (pm.BitMask == null) return FillRandomNullAble<T>(expressions, pm, mapMember, member);

			var bytestart = pm.Position;

			var list = new List<Expression>();
			FillRandomNullAble<T>(list, pm, mapMember, member);
			if (list.Count == 0)
				expressions.Add(pm.BitMask.GetCondition(mapMember.Index, pm.Position - bytestart, mapMember.Name));
			else
				expressions.Add(IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), Block(list)));
			pm.Position = bytestart;
			return true;
		}

		protected virtual bool FillRandomNullAble<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (member == null) return AddDefault(expressions, mapMember);
			if (!mapMember.Nullable) return FillRandomCollection<T>(expressions, pm, mapMember, member);

			FillRandomCollection<T>(expressions, pm, mapMember, member);
			return true;
		}

		protected virtual bool FillRandomCollection<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			// Same sizing rule as the direct fill, but an existing collection is reused when
			// possible.
			if (!mapMember.IsArray) return FillRandomSingle<T>(expressions, pm, mapMember, member);

			var fixedSize = ConstantEight;
			if (mapMember.MaxSize > 0) fixedSize = Constant(mapMember.MaxSize);

			// A read-only member cannot be reassigned, so only its items are cleared; otherwise it
			// is constructed when null and cleared when present.
			if (IsReadOnly(member))
				expressions.Add(ClearItems(member, fixedSize));
			else
				expressions.Add(IfThen(IsNull(member),
					Ctor(member, fixedSize),
					ClearItems(member, fixedSize)));

			// Unlike the direct fill, this loop uses its own block-scoped index and element
			// variable instead of pm.Index.
			var index = Expression.Parameter(typeof(int), "index");
			var list = new List<Expression>();
			// Each iteration fills the SetItem variable and then PutItem stores it at the current
			// index.
			var setItem = SetItem(member);
			FillRandomSingle<T>(list, pm, mapMember, setItem);
			list.Add(PutItem(member, index, setItem));
			expressions.Add(Expression.Block(new[] {setItem, index},
				Assign(index, ConstantNegativeOne),
				Loop(index, fixedSize, list)));
			return true;
		}

		protected virtual bool FillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (member == null)
			{
				expressions.Add(Expression.Constant(mapMember.ToString()));
				return true;
			}

			pm.Position += mapMember.Width;
			return true;
		}

		#endregion

		#region Min

		public bool FillMin<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return true;
		}

		#endregion

		#region Max

		public bool FillMax<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return true;
		}

		#endregion

		#region Copy

		public bool Copy<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			// The copy target is the member of the same name looked up on pm.Left; the passed
			// member is the source.
			return CopyBitMask<T>(expressions, pm, mapMember, GetMember(mapMember.Name, pm.Left), member);
		}

		protected virtual bool CopyBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			// When either side is null, the only thing emitted is a comparison of the description
			// constant with itself, and nothing is copied.
			if (left == null || right == null)
			{
				var name = Expression.Constant(mapMember.ToString());
				expressions.Add(Equal(name, name));
				return true;
			}

			if (pm.BitMask == null) return CopyNullAble<T>(expressions, pm, mapMember, left, right);

			var list = new List<Expression>();
			CopyNullAble<T>(list, pm, mapMember, left, right);
			// Copy moves no bytes, so under a bitmask the copy is guarded by GetCondition with 0
			// and no offset bookkeeping is done.
			expressions.Add(IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), Block(list)));
			return true;
		}

		protected virtual bool CopyNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			if (!mapMember.Nullable)
				return CopyCollection<T>(expressions, pm, mapMember, left, right);
			if (left == null || right == null)
				return false;
			Expression ifNull;
			// A null source clears a read-only target to zero items; otherwise the target itself
			// is set to null.
			if (IsReadOnly(left))
				ifNull = ClearItems(left, ConstantZero);
			else
				ifNull = Assign(left, ConstantNull);
			var list = new List<Expression>();
			CopyCollection<T>(list, pm, mapMember, left, right);
			expressions.Add(
				IfThen(IsNull(right),
					ifNull, Expression.Block(list)));
			return true;
		}

		protected virtual bool CopyCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			if (!mapMember.IsArray) return CopySingle<T>(expressions, pm, mapMember, left, right);


			// The source's count sizes the target, which is cleared, or constructed if it is null
			// and assignable.
			var count = GetCount(right);
			if (IsReadOnly(left))
				expressions.Add(ClearItems(left, count));
			else
				expressions.Add(IfThen(IsNull(left), Ctor(left, count), ClearItems(left, count)));

			var list = new List<Expression>();
			var rightItem = GetItem(right, pm.Index);
			// A fresh element is created with New for every iteration, filled by CopySingle from
			// the source element and then put into the target at pm.Index.
			var leftItem = Expression.Parameter(rightItem.Type, rightItem.Type.Name);
			list.Add(Assign(leftItem, New(leftItem.Type)));
			CopySingle<T>(list, pm, mapMember, leftItem, rightItem);
			list.Add(PutItem(left, pm.Index, leftItem));

			expressions.Add(Assign(pm.Index, ConstantNegativeOne));
			expressions.Add(Expression.Block(new[] {leftItem},
				Loop(pm.Index, count, list)));
			return true;
		}

		protected virtual bool CopySingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			// Plain assignment, so for reference-type values both sides end up holding the same
			// reference.
			if (left != null && right != null) expressions.Add(Assign(left, right));
			return true;
		}

		#endregion

		#region Equals

		public bool Equals<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			// Compares the member of the same name on pm.Left with the passed member.
			return EqualsBitMask<T>(expressions, pm, mapMember, GetMember(mapMember.Name, pm.Left), member);
		}

		protected virtual bool EqualsBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			// A side that cannot be resolved yields the description compared with itself, which is
			// always true.
			if (left == null || right == null)
			{
				var name = Expression.Constant(mapMember.ToString());
				expressions.Add(Equal(name, name));
				return true;
			}


			if (pm.BitMask == null) return EqualsNullAble<T>(expressions, pm, mapMember, left, right);

			// This path goes to the same NullAble step with no bitmask guard.
			EqualsNullAble<T>(expressions, pm, mapMember, left, right);
			return true;
		}

		protected virtual bool EqualsNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			if (!mapMember.Nullable) return EqualsCollection<T>(expressions, pm, mapMember, left, right);


			EqualsCollection<T>(expressions, pm, mapMember, left, right);
			return true;
		}

		protected virtual bool EqualsCollection<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression left, Expression right)
		{
			if (!mapMember.IsArray) return EqualsSingle<T>(expressions, pm, mapMember, left, right);

			// The Flag variable starts as "counts are equal" and is and-assigned with each element
			// comparison over Min(leftCount, rightCount) items. For example, with 3 items against
			// 2 it starts false and stays false; with 2 against 2 every pair must match. The
			// block's value is the flag.
			var iter = Expression.Parameter(typeof(bool), "Flag");
			var leftCount = GetCount(left);
			var rightCount = GetCount(right);

			var index = Expression.Parameter(typeof(int), "index");

			var list = new List<Expression>();
			var leftItem = GetItem(left, index);
			var rightItem = GetItem(right, index);
			EqualsSingle<T>(list, pm, mapMember, leftItem, rightItem);
			// When the element step emits nothing, no array comparison is added at all.
			if (list.Count == 0) return true;
			// Several element checks are folded with AndAlso, so later checks are skipped once one
			// fails.
			var first = list.First();
			foreach (var item in list.Skip(1))
				first = Expression.AndAlso(first, item);


			expressions.Add(Expression.Block(new[] {iter, index},
				Assign(iter, Equal(leftCount, rightCount)),
				Assign(index, ConstantNegativeOne),
				Loop(index, Expression.Call(typeof(Math), "Min", null, leftCount, rightCount),
					new List<Expression>
					{
						Expression.AndAssign(iter, first)
					}),
				iter
			));
			return true;
		}

		protected virtual bool EqualsSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression left, Expression right)
		{
			if (left != null && right != null) expressions.Add(Equal(left, right));
			return true;
		}

		#endregion

		#region SizeOf

		public bool SizeOf<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return SizeOfBitMask<T>(expressions, pm, mapMember, member);
		}

		protected virtual bool SizeOfBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			// With no bitmask, or with WriteFullMask set, the size is unconditional; otherwise it
			// follows the Fill pattern and yields zero when the mask bit is absent.
			if (pm.BitMask == null || pm.BitMask.WriteFullMask) return SizeOfNullAble<T>(expressions, pm, mapMember, member);

			var bytestart = pm.Position;

			var list = new List<Expression>();
			SizeOfNullAble<T>(list, pm, mapMember, member);
			if (list.Count == 0)
				expressions.Add(pm.BitMask.GetCondition(mapMember.Index, pm.Position - bytestart, mapMember.Name));
			else
			{
				// AggregateSize combines the emitted runtime size parts with the static bytes the
				// inner steps used.
				var add = AggregateSize(list, pm.Position - bytestart);
				expressions.Add(Expression.Condition(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), add,
					ConstantZero));
			}

			pm.Position = bytestart;
			return true;
		}

		protected virtual bool SizeOfNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.Nullable) return SizeOfCollection<T>(expressions, pm, mapMember, member);

			// With no member, only the one-byte null flag is counted.
			if (member == null)
			{
				pm.Position += 1;
				return true;
			}

			// The inner size is counted at runtime, as 0 when null and add otherwise, and the
			// offset is set to one past the start so the flag byte stays static. For example, a
			// nullable 4-byte value gives Condition(isNull, 0, size 4) plus 1 static byte.
			var bytestart = pm.Position;

			var list = new List<Expression>();
			SizeOfCollection<T>(list, pm, mapMember, member);
			var add = AggregateSize(list, pm.Position - bytestart);
			var isNull = IsNull(member);
			// Nullable мы можно проверить его состояние
			if (member.Type.IsGenericType && member.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
				isNull = Expression.OrElse(isNull, Expression.Not(Expression.Property(member, "HasValue")));

			expressions.Add(Expression.Condition(isNull, ConstantZero, add));

			pm.Position = bytestart + 1;
			return true;
		}

		protected virtual bool SizeOfCollection<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			// Strings go to the single-value path even when the member is marked as an array.
			if (!mapMember.IsArray || member != null && member.Type == typeof(string))
				return SizeOfSingle<T>(expressions, pm, mapMember, member);

			// An array with no member takes only the two-byte zero count.
			if (member == null)
			{
				pm.Position += 2;
				return true;
			}

			var list = new List<Expression>();
			var bytestart = pm.Position;
			var index = Expression.Parameter(typeof(int), "index");

			var item = GetItem(member, index);
			var temp = Expression.Parameter(item.Type, item.Type.Name);
			// The count is capped at MaxSize when that is positive, e.g. MaxSize 10 with 25 items
			// gives 10.
			var length = GetCount(member);
			if (mapMember.MaxSize > 0)
				length = Expression.Call(typeof(Math), "Min", null, Constant(mapMember.MaxSize), length);

			SizeOfSingle<T>(list, pm, mapMember, temp);
			// Elements that have runtime size parts are summed one by one in a loop; if the
			// element step emits nothing, the size is count times the static element width, e.g.
			// 10 items of Width 4 gives 40.
			if (list.Any())
			{
				var size = Expression.Parameter(typeof(int), "Size");
				var iLen = Expression.Parameter(typeof(int), "Length");
				expressions.Add(Expression.Block(new[] {size, temp, index, iLen},
					Assign(size, ConstantZero),
					Assign(index, ConstantNegativeOne),
					Assign(iLen, length),
					Loop(index, iLen,
						new List<Expression>
						{
							Assign(temp, item),
							AddAssign(size, AggregateSize(list, pm.Position - bytestart)),
						}),
					size));
			}
			else
				expressions.Add(Multiply(length, pm.Position - bytestart));

			// Only the two-byte count stays in the static offset; element bytes are covered by the
			// runtime expression.
			pm.Position = bytestart + 2;
			return true;
		}


		protected virtual bool SizeOfSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (member == null)
			{
				// A Block's value is its last expression, so without a member this evaluates to
				// the Width constant.
				expressions.Add(Expression.Block(
					Expression.Constant(mapMember.ToString()),
					ConstantStringTextNull,
					Constant(mapMember.Width)));
				return true;
			}

			pm.Position += mapMember.Width;
			return true;
		}

		#endregion

		#region Write

		public bool Write<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return WriteBitMask<T>(expressions, pm, mapMember, member);
		}

		protected virtual bool WriteBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			// A full mask is sized and written unconditionally, so members are written directly;
			// otherwise each write is guarded by its mask bit.
			if (pm.BitMask == null || pm.BitMask.WriteFullMask) return WriteNullAble<T>(expressions, pm, mapMember, member);


			var bytestart = pm.Position;

			var list = new List<Expression>();
			WriteNullAble<T>(list, pm, mapMember, member);
			// The bytes used inside the guarded block become a runtime Shift increment, and the
			// static offset returns to its start.
			pm.Position = AddShift(list, pm, bytestart);
			expressions.Add(IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), Block(list)));
			return true;
		}

		/// <summary>
		/// Emits pm.Shift += (pm.Position - position) when the offset moved, and returns the start
		/// position that callers assign back. For example, start 10 and current 14 emits Shift += 4
		/// and the offset returns to 10.
		/// </summary>
		protected int AddShift(IList<Expression> expressions, IParameterManager pm, int position)
		{
			if (pm.Position == position) return position;

			expressions.Add(AddAssign(pm.Shift, Constant(pm.Position - position)));
			return position;
		}

		protected virtual bool WriteNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.Nullable) return WriteCollection<T>(expressions, pm, mapMember, member);

			var ifnull = pm.ClearByte();
			// Stepping back after building the zero-flag expression makes SetByte below address
			// the same flag byte.
			pm.Position--;
			var list = new List<Expression>
			{
				pm.SetByte(ConstantOne)
			};
			// With no member expression, only the zero flag is written.
			if (member == null)
			{
				expressions.Add(ifnull);
				return true;
			}

			// The start is taken after the flag, so the flag byte stays in the static offset while
			// the value bytes are added to Shift, matching SizeOfNullAble's start + 1.
			var bytestart = pm.Position;
			WriteCollection<T>(list, pm, mapMember, member);
			pm.Position = AddShift(list, pm, bytestart);

			var isNull = IsNull(member);
			// Nullable мы можно проверить его состояние
			if (member.Type.IsGenericType && member.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
				isNull = Expression.OrElse(isNull, Expression.Not(Expression.Property(member, "HasValue")));

			expressions.Add(IfThen(isNull, ifnull, Block(list)));
			return true;
		}

		protected virtual bool WriteCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.IsArray || member != null && member.Type == typeof(string))
				return WriteSingle<T>(expressions, pm, mapMember, member);

			// A missing member writes two zero bytes, the same width as a count.
			if (member == null)
			{
				expressions.Add(pm.ClearByte());
				expressions.Add(pm.ClearByte());
				return true;
			}

			// The written count is capped at MaxSize, so a longer collection writes only its first
			// MaxSize items.
			var length = GetCount(member);
			if (mapMember.MaxSize > 0)
				length = Expression.Call(typeof(Math), "Min", null, Constant(mapMember.MaxSize), length);

			var list = new List<Expression>();
			// The two-byte count is written before the start is recorded, so it counts toward the
			// static offset.
			pm.SetValue(expressions, length, 2);
			var bytestart = pm.Position;
			var index = Expression.Parameter(typeof(int), "index");
			var item = GetItem(member, index);
			var temp = Expression.Parameter(item.Type, item.Type.Name);
			list.Add(Assign(temp, item));
			WriteSingle<T>(list, pm, mapMember, temp);
			// Each iteration adds the element's bytes to Shift. For example, 3 items of Width 4
			// add 12 at runtime after the 2 static count bytes.
			pm.Position = AddShift(list, pm, bytestart);

			var ilength = Expression.Parameter(typeof(int), "Length");
			expressions.Add(Expression.Block(new[] {index, ilength},
				Assign(index, ConstantNegativeOne), Assign(ilength, length), Loop(index, ilength, list, temp)));
			return true;
		}

		protected virtual bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			return AddDefault(expressions, mapMember, member);
		}

		#endregion

		#region Read

		public bool Read<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return ReadDebug<T>(expressions, pm, mapMember, member);
		}


		protected virtual bool ReadDebug<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			// In Debug mode, non-entity members are read inside a TryCatch labelled with the
			// member description, so a failing read is tied to that member.
			if (!pm.Debug || mapMember.IsEntity) return ReadBitMask<T>(expressions, pm, mapMember, member);

			var loop = new List<Expression>();
			ReadBitMask<T>(loop, pm, mapMember, member);
			// The wrapped block ends in ConstantVoid rather than the last read expression.
			loop.Add(ConstantVoid);
			expressions.Add(TryCatch(loop, ExceptionPath, Expression.Constant(mapMember.ToString())));
			return true;
		}

		protected virtual bool ReadBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (pm.BitMask == null) return ReadNullAble<T>(expressions, pm, mapMember, member);

			// Under a bitmask, a missing member gets only the marker constants.
			if (member == null) return AddDefault(expressions, mapMember);

			var bytestart = pm.Position;

			var list = new List<Expression>();

			ReadNullAble<T>(list, pm, mapMember, member);
			pm.Position = AddShift(list, pm, bytestart);
			expressions.Add(IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), Block(list)));
			return true;
		}

		protected virtual bool ReadNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.Nullable) return ReadCollection<T>(expressions, pm, mapMember, member);

			// A missing non-string member skips its flag byte at runtime with Shift++ instead of
			// reading it.
			if (member == null && mapMember.Type.Equals("String", StringComparison.OrdinalIgnoreCase) == false)
			{
				expressions.Add(Expression.PostIncrementAssign(pm.Shift));
				return true;
			}

			// The flag is read first and the start recorded after it, so the flag stays static and
			// the value bytes go to Shift.
			var byteIsValue = pm.GetByte();

			var list = new List<Expression>();
			var start = pm.Position;
			ReadCollection<T>(list, pm, mapMember, member);
			pm.Position = AddShift(list, pm, start);


			// A flag of 1 runs the read; any other value sets the member to null, or does nothing
			// if there is no member or it is read-only.
			expressions.Add(IfThen(Equal(byteIsValue, ConstantByteOne),
				Block(list), member == null || IsReadOnly(member) ? Expression.Empty() : Assign(member, ConstantNull)));
			return true;
		}

		protected virtual bool ReadCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.IsArray || member != null && member.Type == typeof(string))
				return ReadSingle<T>(expressions, pm, mapMember, member);

			// Returns false, with nothing emitted, when an array has no member expression or no
			// element variable or put expression can be built.
			if (member == null)
				return false;

			// The element count comes from a two-byte value in the stream, and the collection is
			// prepared to that size before the loop.
			var count = pm.GetValue<int>(2);
			if (IsReadOnly(member))
				expressions.Add(ClearItems(member, count));
			else
				expressions.Add(IfThen(IsNull(member), Ctor(member, count), ClearItems(member, count)));
			var start = pm.Position;

			var list = new List<Expression>();

			var temp = SetItem(member);
			var index = Expression.Parameter(typeof(int), "Index");
			var putItem = PutItem(member, index, temp);
			if (temp == null || putItem == null)
				return false;

			ReadSingle<T>(list, pm, mapMember, temp);
			// The element's bytes become a per-iteration Shift increment before the item is
			// stored.
			pm.Position = AddShift(list, pm, start);
			list.Add(putItem);
			var length = Expression.Parameter(typeof(int), "Length");


			expressions.Add(Expression.Block(new[] {temp, length, index},
				Assign(length, count),
				Assign(index, ConstantNegativeOne),
				Loop(index, length, list)));
			return true;
		}

		protected virtual bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			return AddDefault(expressions, mapMember, member);
		}

		#endregion

		#region Text

		public bool Text<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return TextDebug<T>(expressions, pm, mapMember, member);
		}

		protected virtual bool TextDebug<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!pm.Debug || mapMember.IsEntity) return TextBitMask<T>(expressions, pm, mapMember, member);

			var loop = new List<Expression>();
			TextBitMask<T>(loop, pm, mapMember, member);
			loop.Add(ConstantVoid);
			expressions.Add(TryCatch(loop, ExceptionPath, Expression.Constant(mapMember.ToString())));
			return true;
		}

		protected virtual bool TextBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (pm.BitMask == null) return TextNullAble<T>(expressions, pm, mapMember, member);

			var list = new List<Expression>();
			TextNullAble<T>(list, pm, mapMember, member);
			// Under a bitmask, text is emitted only when the inner steps produced something, and
			// the condition is built without a name.
			if (list.Count > 0)
				expressions.Add(IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, null), Block(list)));
			return true;
		}


		protected virtual bool TextNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.Nullable) return TextCollection<T>(expressions, pm, mapMember, member);

			var list = new List<Expression>();
			// A missing member produces no text; otherwise the output is guarded by member !=
			// null.
			if (member == null) return true;
			TextCollection<T>(list, pm, mapMember, member);
			if (list.Count > 0)
				expressions.Add(IfThen(NotEqual(member, ConstantNull), Block(list)));
			return true;
		}


		protected virtual bool TextCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.IsArray) return TextSingle<T>(expressions, pm, mapMember, member);

			if (member == null) return true;
			var length = GetCount(member);

			var index = Expression.Parameter(typeof(int), "index");
			var item = GetItem(member, index);
			var temp = Expression.Parameter(item.Type, item.Type.Name);


			var list = new List<Expression>();
			pm.TextWriterFlush(list, false);
			pm.TextWriterInitBufer(list, false);

			// Before each element, the buffer is flushed and re-initialized when the write
			// position plus pm.String's length exceeds 80% of TextWriterLen, e.g. a length of 1000
			// gives a threshold of 800.
			var listtemp = new List<Expression>
			{
				Assign(temp, item),
				IfThen(
					Expression.GreaterThan(Add(pm.TextWriterPos, Expression.Property(pm.String, "Length")),
						Convert<int>(Multiply(pm.TextWriterLen, Expression.Constant(0.8)))),
					Block(list)),
			};

			TextSingle<T>(listtemp, pm, mapMember, temp);

			// The element loop is enclosed in "[" and "]".
			pm.TextWriterWrite(expressions, Constant(1), Expression.Constant("["));
			expressions.Add(Expression.Block(new[] {index, temp},
				Assign(index, ConstantNegativeOne),
				Loop(index, length, listtemp)));
			pm.TextWriterWrite(expressions, Constant(1), Expression.Constant("]"));
			return true;
		}

		/// <summary>
		/// Appends an assignment line to pm.Parse for the member name at offset pm.Headers.Length +
		/// 14 with the given length.
		/// </summary>
		protected static void Parse(MapRow mapMember, IParameterManager pm, int length)
		{
			pm.Parse.AppendFormat("\r\n{0} = o.str.Substring({1}+o.offset,{2}).Trim(),",
				mapMember.Name, pm.Headers.Length + 14, length);
		}

		protected virtual bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (member != null)
			{
				// Value types call ToString directly; reference types write ConstantStringTextNull
				// when null. The AddDefault markers are then appended as well.
				if (member.Type.IsValueType)
					pm.TextWriterWrite(expressions, Constant(15),
						Expression.Call(member, "ToString", null));
				else
					pm.TextWriterWrite(expressions, Constant(15),
						Expression.Condition(IsNull(member), ConstantStringTextNull,
							Expression.Call(member, "ToString", null)));
			}

			return AddDefault(expressions, mapMember, member);
		}

		#endregion

		#region ToString

		public bool ToString<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
		{
			return ToStringDebug<T>(expressions, pm, mapMember, member);
		}

		protected virtual bool ToStringDebug<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!pm.Debug || mapMember.IsEntity) return ToStringBitMask<T>(expressions, pm, mapMember, member);

			var loop = new List<Expression>();
			ToStringBitMask<T>(loop, pm, mapMember, member);
			loop.Add(ConstantVoid);
			expressions.Add(TryCatch(loop, ExceptionPath, Expression.Constant(mapMember.ToString())));
			return true;
		}

		protected virtual bool ToStringBitMask<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			// Every member is labelled "Name: ", prefixed with ", " unless it is the first; under
			// a bitmask the label sits inside the guard, so absent members leave no text.
			if (pm.BitMask == null)
			{
				pm.StringBuilderAppend(expressions,
					Expression.Constant((mapMember.IsFirst ? "" : ", ") + mapMember.Name + ": "));
				return ToStringNullAble<T>(expressions, pm, mapMember, member);
			}

			var list = new List<Expression>();
			pm.StringBuilderAppend(list, Expression.Constant((mapMember.IsFirst ? "" : ", ") + mapMember.Name + ": "));
			ToStringNullAble<T>(list, pm, mapMember, member);
			if (list.Count > 0)
				expressions.Add(
					IfThen(pm.BitMask.GetCondition(mapMember.Index, 0, mapMember.Name), Block(list)));
			return true;
		}

		protected virtual bool ToStringNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
			Expression member)
		{
			if (!mapMember.Nullable) return ToStringCollection<T>(expressions, pm, mapMember, member);

			var list = new List<Expression>();
			if (member == null) return true;
			var appendNull = Expression.Call(pm.StringBuilder, GetMethod<StringBuilder>("Append", new[] {typeof(string)}),
				ConstantStringTextNull);
			// For Nullable<T>, the inner steps use .Value and are guarded by HasValue; other
			// members are guarded by a null check. Either way, ConstantStringTextNull is appended
			// when the value is absent.
			if (Nullable.GetUnderlyingType(member.Type) != null)
			{
				ToStringCollection<T>(list, pm, mapMember, Expression.Property(member, "Value"));
				// The null text is emitted only when the inner steps produced output.
				if (list.Count > 0)
					expressions.Add(IfThen(Expression.Property(member, "HasValue"), Block(list),
						appendNull));
			}
			else
			{
				ToStringCollection<T>(list, pm, mapMember, member);
				if (list.Count > 0)
					expressions.Add(IfThen(IsNull(member), appendNull, Block(list)));
			}

			return true;
		}

		protected virtual bool ToStringCollection<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (!mapMember.IsArray) return ToStringSingle<T>(expressions, pm, mapMember, member);

			if (member == null) return true;
			var length = GetCount(member);
			var index = Expression.Parameter(typeof(int), "index");
			var item = GetItem(member, index);
			var temp = Expression.Parameter(item.Type, item.Type.Name);

			var list = new List<Expression> {Assign(temp, item)};

			ToStringSingle<T>(list, pm, mapMember, temp);
			// Each element is followed by a comma, so three items rendered as 1, 2 and 3 give "(3)
			// [1,2,3,]".
			pm.StringBuilderAppend(list, Expression.Constant(","));

			pm.StringBuilderAppend(expressions, Expression.Constant("("));
			pm.StringBuilderAppend(expressions, Expression.Call(length, "ToString", null));
			pm.StringBuilderAppend(expressions, Expression.Constant(")"));
			pm.StringBuilderAppend(expressions, Expression.Constant(" ["));
			expressions.Add(Expression.Block(new[] {index, temp},
				Assign(index, ConstantNegativeOne),
				Loop(index, length, list)));
			pm.StringBuilderAppend(expressions, Expression.Constant("]"));
			return true;
		}

		protected virtual bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm,
			MapRow mapMember, Expression member)
		{
			if (member != null)
			{
				// Value types are appended via ToString; reference types append
				// ConstantStringTextNull when null. The AddDefault markers are then added to the
				// list.
				if (member.Type.IsValueType)
				{
					pm.StringBuilderAppend(expressions,
						Expression.Call(member, "ToString", null));
				}
				else
					pm.StringBuilderAppend(expressions, Expression.Condition(IsNull(member), ConstantStringTextNull,
						Expression.Call(member, "ToString", null)));
			}

			return AddDefault(expressions, mapMember, member);
		}

		#endregion
	}
}
