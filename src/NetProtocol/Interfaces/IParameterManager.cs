/*
 * The members form groups: parameter expressions for the variables of the generated code, helpers
 * that add text-output steps through a StringBuilder or a text writer's buffer, bit-mask and byte
 * helpers that get and set values of a given width, and label state and stacks alongside an
 * ILGenerator. Helpers that take an ICollection or IList add their expressions to that list
 * instead of returning them, so callers pass the list they are building.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Text;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Variables, labels and byte-level helpers that the converters use while one expression tree
	/// is built (ParameterManager&lt;T&gt;).
	/// </summary>
	internal interface IParameterManager
	{
		ParameterExpression Random { get; }
		ParameterExpression Start { get; }
		ParameterExpression Bytes { get; }
		ParameterExpression Shift { get; }
		ParameterExpression Size { get; }
		/// <summary>
		/// A plain int rather than an expression, so it is tracked while the tree is built, unlike
		/// the ParameterExpression members.
		/// </summary>
		int Position { get; set; }
		ParameterExpression Index { get; }
		ParameterExpression Length { get; }
		ParameterExpression Ticks { get; }
		ParameterExpression Entity { get; }
		ParameterExpression Type { get; }
		ParameterExpression StringBuilder { get; }
		void StringBuilderAppend(ICollection<Expression> expressions, Expression getString);
		MemberExpression TextWriterPos { get; }
		MemberExpression TextWriterLen { get; }
		MemberExpression TextWriterBuffer { get; }
		void TextWriterWrite(ICollection<Expression> expressions,
			Expression width, Expression getString);
		void TextWriterInitBufer(ICollection<Expression> expressions, bool check = true);
		void TextWriterFlush(ICollection<Expression> expressions, bool check = true);
		ParameterExpression String { get; }
		StringBuilder Headers { get; }
		StringBuilder Parse { get; }
		ParameterExpression SubEntity { get; }
		/// <summary>
		/// Settable, like Position, Mapping and BitMask; every other member is read-only.
		/// </summary>
		Expression Left { get; set; }

		bool Debug { get; }
		bool Unsafe { get; }
		Mapping Mapping { get; set; }
		ParameterExpression MaskSize { get; }
		BitMask BitMask { get; set; }
		void SetBitMask(int fieldCount = 0, bool writeFullMask = false, Expression entity = null);

		Expression GetShift();
		Expression SetByte(Expression value);
		void SetValue(IList<Expression> expressions, Expression member, int width);
		Expression ClearByte();
		Expression GetByte();
		Expression GetValue(Type type, int width);
		Expression GetValue<TValue>(int width);

		int LabelType { get; }
		ParameterExpression LabelState { get; }
		ParameterExpression LabelStack { get; }
		ParameterExpression EntityState { get; }
		ParameterExpression EntityStack { get; }
		ParameterExpression StartState { get; }
		ParameterExpression StartStack { get; }
		ParameterExpression IndexState { get; }
		ParameterExpression IndexStack { get; }
		ParameterExpression LengthState { get; }
		ParameterExpression LengthStack { get; }
		LabelExpression LabelTop { get; }
		LabelExpression GetLabel(string name);
		ConstantExpression LabelNumber { get; }
		ILGenerator Il { get; }
	}
}
