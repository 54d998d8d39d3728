/*
 * Internal contract for label state shared across expression building. IsEmpty reports that state,
 * and GetLabelState returns a ParameterExpression for it. Each Add method returns a list of
 * expressions; the Item forms add a length expression and an index parameter. The ForRead forms
 * also take a shift and require start, where the others let it default to null.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace NetProtocol.Interfaces
{
    internal interface ILabelManager
    {
        bool IsEmpty { get; }
        ParameterExpression GetLabelState();
        IList<Expression> AddLabel(string labelName, Expression currentEntity, Expression member, Expression start = null);
        IList<Expression> AddItemLabel(string labelName, Expression currentEntity, Expression expressionLenght, ParameterExpression indexOfArray, Expression member, Expression start = null);
        IList<Expression> AddLabelForRead(string labelName, Expression currentEntity, string memberName, Expression shift, Expression start);
        IList<Expression> AddItemLabelForRead(string labelName, Expression currentEntity, Expression expressionLenght, ParameterExpression sizeOfArray, ParameterExpression indexOfArray, Expression member, Expression shift, Expression start);
    }
}
