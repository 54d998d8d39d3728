/*
 * Internal contract for building System.Linq.Expressions trees over a byte buffer. Each member
 * takes expressions for the buffer and a shift, plus a constant position that defaults to 0, and
 * returns one Expression that a caller composes into a larger tree. FindBinding takes a MapRow and
 * the member's Type instead of a fixed kind.
 */
using System.Linq.Expressions;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
    internal interface IBindings
    {
        Expression BitConverter(string methodName, Expression bytes, Expression shift, int position = 0);
        Expression Boolean(Expression bytes, Expression shift, System.Type memberType, int position = 0);
        Expression Byte(Expression bytes, Expression shift, int position = 0);
        Expression Array(Expression size, Expression bytes, Expression shift, int position = 0);
        /// <summary>
        /// Unlike the other members, Message also takes the target member expression, a BitMask and
        /// an expression for the initial item.
        /// </summary>
        Expression Message(Expression bytes, Expression shift, MemberExpression memberExpression, System.Type memberType, BitMask bitMask, Expression initItem, int position = 0);
        /// <summary>
        /// Entity and ListOfEntities also take an ILabelManager and a start expression, so they can
        /// share label state with the rest of the tree being built.
        /// </summary>
        Expression Entity(ILabelManager labelManager, Expression entity, string memberName, System.Type memberType, Expression bytes, Expression shift, Expression start, int position = 0);
        Expression ListOfEntities(ILabelManager labelManager, Expression entity, Expression expressionMember, System.Type memberType, Expression bytes, Expression shift, Expression start, int position = 0);
        Expression FindBinding(MapRow mapRow, Expression bytes, Expression shift, System.Type memberType, int position = 0);
    }
}
