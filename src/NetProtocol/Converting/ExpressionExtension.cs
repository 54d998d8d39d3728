/*
 * Each method forwards to the BaseOperators method of the same name with its arguments in the same
 * order, so tree-building code can chain calls left to right instead of nesting static calls. None
 * of them adds logic of its own.
 */
using System;
using System.Linq.Expressions;

namespace NetProtocol.Converting
{
	/// <summary>
	/// The BaseOperators helpers in extension form (MessageConvert writes member.Assign(value)).
	/// </summary>
	internal static class ExpressionExtension
	{
		public static Expression Assign(this Expression left, Expression right)
		{
			return BaseOperators.Assign(left, right);
		}
		public static Expression AddAssign(this Expression left, Expression right)
		{
			return BaseOperators.AddAssign(left, right);
		}
		public static Expression Add(this Expression left, Expression right)
		{
			return BaseOperators.Add(left, right);
		}
		public static Expression Subtract(this Expression left, Expression right)
		{
			return BaseOperators.Subtract(left, right);
		}
		public static Expression Multiply(this Expression left, Expression right)
		{
			return BaseOperators.Multiply(left, right);
		}
		public static Expression IfThen(this Expression test, Expression ifTrue, Expression ifFalse)
		{
			return BaseOperators.IfThen(test, ifTrue, ifFalse);
		}
		public static Expression IfNull(this Expression value, Expression ifTrue, Expression ifFalse)
		{
			return BaseOperators.IfNull(value, ifTrue, ifFalse);
		}
		/// <summary>
		/// Returns a bool rather than an expression, so it decides how the tree is built instead of
		/// becoming part of it.
		/// </summary>
		public static bool IsReadOnly(this Expression expression)
		{
			return BaseOperators.IsReadOnly(expression);
		}
		/// <summary>
		/// Extends Type rather than Expression, so the call reads as someType.New().
		/// </summary>
		public static Expression New(this Type type)
		{
			return BaseOperators.New(type);
		}
	}
}
