/*
 * Each method receives the expression list being built, the parameter manager that holds the
 * shared variables, the MapRow of one member and the expression that reaches that member. It adds
 * to the list the steps of one operation, such as copying, sizing, writing, reading or rendering
 * text, and returns a bool.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Adds the expressions of one operation for one mapped member of a wire type.
	/// </summary>
	internal interface ITypeConvert
	{
		bool FillDirect<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool FillRandom<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool Copy<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool Equals<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool SizeOf<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool Write<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool Read<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool Text<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
		bool ToString<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member);
	}
}
