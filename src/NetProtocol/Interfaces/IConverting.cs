/*
 * Internal contract for building expression trees that move values between an entity member and a
 * byte buffer. Most members take the member expression, its Type, expressions for the bytes and a
 * shift, and a constant position defaulting to 0. The Get...Size members take only what is needed
 * to describe a member, with no bytes or shift, and they pair with the converters of the same
 * kind. FindConverting picks from a MapRow.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
    internal interface IConverting
    {
        Expression FindConverting(Expression member, MapRow mapRow, Type memberType);
        /// <summary>
        /// Returns a list rather than a single Expression; sourceWidth and signed describe the
        /// integer in the buffer, apart from the member's own Type.
        /// </summary>
        List<Expression> BindInteger(Expression expressionMember, Type memberType, int sourceWidth, bool signed, Expression bytes, Expression shift, int position = 0);
        /// <summary>
        /// The caller supplies the item parameter and the members collection that the produced
        /// expressions are gathered into; itemSize and maxSize are plain ints fixed when the tree
        /// is built.
        /// </summary>
        Expression Message(Expression expressionMember, Type memberType, BitMask bitMask, ParameterExpression item, int itemSize, int maxSize, ICollection<Expression> members, Expression bytes, Expression shift, int position = 0);
        Expression String(Expression expressionMember, Type memberType, int maxSize, Expression bytes, Expression shift, int position = 0);
        Expression ByteArray(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0);
        Expression ListOfVariants(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0);
        Expression Variant(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0);
        Expression GetVariantSize(Expression expressionMember);
        Expression GetListOfVariantsSize(Expression expressionMember);
        Expression VarInt(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0);
        Expression GetVarIntSize(Expression expressionMember);
        Expression ListOfTypes(MapRow mapRow, ILabelManager labelManager, Expression entity, Expression expressionMember, Type memberType, Expression start, Expression bytes, Expression shift, int position = 0);
        /// <summary>
        /// Entity and the two size members return lists and need the ILabelManager, which ties them
        /// to label state shared with the rest of the tree.
        /// </summary>
        IList<Expression> Entity(ILabelManager labelManager, Expression currentEntity, Expression expressionMember, Expression start, Expression bytes, Expression shift, int position = 0);
        IList<Expression> GetEntitySize(ILabelManager labelManager, ParameterExpression value, Expression currentEntity, Expression expressionMember);
        /// <summary>
        /// The plural form adds a length expression and an index parameter for walking the items of
        /// a collection member.
        /// </summary>
        IList<Expression> GetEntitiesSize(ILabelManager labelManager, ParameterExpression value, Expression currentEntity, Expression expressionLenght, ParameterExpression indexOfArray, Expression expressionMember);
    }
}
