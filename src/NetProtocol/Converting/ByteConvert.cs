/*
 * Generates expression-tree code for byte members and byte arrays: sample-data filling, equality,
 * size, binary write and read, text columns and string rendering. Each Collection override hands
 * non-array rows to the matching Single hook, so only arrays take the code below. In binary form
 * an array is a two-byte length prefix followed by the raw bytes. A null array is written as
 * length 0 and reads back as an empty array. SizeOfCollection, WriteCollection and ReadCollection
 * agree on that two-byte prefix, which keeps build-time positions in step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NetProtocol.Entities;
using NetProtocol.Interfaces;
using System.Linq.Expressions;

namespace NetProtocol.Converting {

    /// <summary>
    /// 提供编码：字节类型
    /// </summary>
    internal sealed class ByteConvert : BaseConverter {

        /// <summary>
        /// Lazily created shared instance. Clear drops it, so the next read of Instance builds a
        /// fresh converter.
        /// </summary>
        private static ByteConvert _instance;
        public static ByteConvert Instance { get { return _instance ?? (_instance = new ByteConvert()); } }
        public static void Clear() { _instance = null; }

        #region static public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)

        protected override bool FillDirectNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (member == null) return true;
            // Array rows get Index bytes counting up from 0, so Index 4 yields {0,1,2,3}. Past 255
            // the cast wraps, so element 256 holds 0.
            if (mapMember.IsArray) {
                byte[] bytes = new byte[mapMember.Index];
                for (int i = 0; i < mapMember.Index; i++) bytes[i] = (byte)i;
                expressions.Add(BaseOperators.Assign(member, Expression.Constant(bytes)));
            }
            else {
                // Scalar rows take the row Index itself as the value.
                expressions.Add(BaseOperators.Assign(member, BaseConstants.Constant(mapMember.Index)));
            }
            return true;
        }
        protected override bool FillRandomNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (member == null) return true;
            if (mapMember.IsArray) {
                SwitchCase[] cases = new SwitchCase[2];
                cases[0] = Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(null)), BaseConstants.ConstantZero);
                cases[1] = Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(new byte[0])), BaseConstants.ConstantOne);
                byte[] bytes = new byte[mapMember.Index];
                for (int i = 0; i < mapMember.Index; i++) bytes[i] = (byte)i;
                // Random.Next(4) picks the case. 0 assigns null and 1 an empty array, while 2 or 3
                // fall to the default and assign the counting array built just above.
                expressions.Add(
                    Expression.Switch(
                        Expression.Call(pm.Random, "Next", null, BaseConstants.ConstantFour),
                        BaseOperators.Assign(member, Expression.Constant(bytes)),
                        cases
                    )
                );
            }
            else {
                // Next(256) covers the whole byte range, 0 to 255.
                expressions.Add(BaseOperators.Assign(member, Expression.Call(pm.Random, "Next", null, BaseConstants.Constant(256))));
            }
            return true;
        }
        #endregion

        #region static public bool Equals<T>(IList<Expression> expressions, IParameterManager pm)
        protected override bool EqualsCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression left, Expression right) {
            //left, right is Byte[] expression
            if (!mapMember.IsArray) return EqualsSingle<T>(expressions, pm, mapMember, left, right);
            // If either side is null the arrays are compared directly, so two nulls match and a
            // single null does not. Otherwise the arrays are compared by their Base64 text, so two
            // distinct arrays with the same bytes are equal.
            expressions.Add(
                Expression.Condition(Expression.OrElse(BaseOperators.IsNull(left), BaseOperators.IsNull(right)),
                    BaseOperators.Equal(left, right),
                    BaseOperators.Equal(BaseConstants.GetBase64(left), BaseConstants.GetBase64(right))
                )
            );
            return true;
        }
        protected override bool SizeOfCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (!mapMember.IsArray) return SizeOfSingle<T>(expressions, pm, mapMember, member);
            // Two bytes for the length prefix are counted at build time even when there is no
            // member.
            pm.Position += 2;
            if (member == null) return true;
            MemberExpression memberLength = Expression.Property(member, "Length");
            // When the row is not marked Nullable, the added size is 0 for a null array and its
            // Length otherwise.
            if (mapMember.Nullable) expressions.Add(memberLength);
            else expressions.Add(Expression.Condition(BaseOperators.Equal(member, BaseConstants.ConstantNull), BaseConstants.ConstantZero, memberLength));
            return true;
        }
        #endregion

        #region static public bool Write<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        protected override bool WriteCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (!mapMember.IsArray) return WriteSingle<T>(expressions, pm, mapMember, member);
            // No member is written as an empty array: two cleared bytes form a zero length prefix.
            if (member == null) {
                expressions.Add(pm.ClearByte());
                expressions.Add(pm.ClearByte());
                return true;
            }
            // The length is kept in pm.Length and written as two bytes: the length, then the
            // length shifted right by eight. A 300-byte array has 1 as its second byte.
            expressions.Add(BaseOperators.Assign(pm.Length, Expression.Property(member, "Length")));
            expressions.Add(pm.SetByte(pm.Length));
            expressions.Add(pm.SetByte(ByteConvert.RightShift(pm.Length, BaseConstants.ConstantEight)));
            // The payload is block-copied straight into the output buffer at the current shift,
            // and then Shift moves past it.
            expressions.Add(BaseOperators.BlockCopy(member, BaseConstants.ConstantZero, pm.Bytes, pm.GetShift(), pm.Length));
            expressions.Add(Expression.AddAssign(pm.Shift, pm.Length));
            return true;
        }
        #endregion

        #region static public bool Read<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        protected override bool ReadCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (!mapMember.IsArray) return ReadSingle<T>(expressions, pm, mapMember, member);
            //Object Size
            expressions.Add(BaseOperators.Assign(pm.Length, pm.GetValue<int>(2)));

            // A zero prefix allocates an empty array, so a null array written earlier comes back
            // empty rather than null.
            if (member != null) {//构造 或 设置对象
                expressions.Add(BaseOperators.Assign(member, BaseOperators.New<Byte[]>(pm.Length)));
                expressions.Add(BaseOperators.BlockCopy(pm.Bytes, pm.GetShift(), member, BaseConstants.ConstantZero, pm.Length));
            }
            // Shift advances by Length even when there is no member, so a skipped array's bytes
            // are still consumed.
            expressions.Add(BaseOperators.AddAssign(pm.Shift, pm.Length));
            return true;
        }
        #endregion

        #region static public bool Get<T>(IList<Expression> expressions, IParameterManager pm, Map mapType)
        protected override bool TextCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            //注意：对象大于0.8R时，把之前的字符块写到指定位置，这样可以精确所有字符占用字节数；
            //动态长度的字节对象，强制使用Base64字符编码写入数据项。
            if (!mapMember.IsArray) return TextSingle<T>(expressions, pm, mapMember, member);
            // Byte arrays have variable length, so they are always written to text as Base64.
            expressions.Add(BaseOperators.Assign(pm.String, BaseConstants.GetBase64(member)));
            List<Expression> writeExpressions = new List<Expression>();
            pm.TextWriterFlush(writeExpressions, false);
            pm.TextWriterInitBufer(writeExpressions, false);
            // If the writer position plus the string length would pass 80% of the buffer length,
            // the buffer is first flushed and reinitialised. With a 1000-char buffer, position 700
            // and a 120-char string give 820 > 800, so a flush happens first.
            expressions.Add(BaseOperators.IfThen(Expression.GreaterThan(BaseOperators.Add(pm.TextWriterPos, Expression.Property(pm.String, "Length")), BaseOperators.Convert<int>(BaseOperators.Multiply(pm.TextWriterLen, Expression.Constant(0.8)))), BaseOperators.Block(writeExpressions)));
            // The width is the string's own length, so this column has no fixed size.
            pm.TextWriterWrite(expressions, Expression.Property(pm.String, "Length"), pm.String);
            // The parser is registered with a width of 50, and the header gets the bare name with
            // no padding.
            BaseConverter.Parse(mapMember, pm, 50);
            pm.Headers.Append(mapMember.Name);
            return true;
        }
        protected override bool ToStringCollection<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (!mapMember.IsArray) return ToStringSingle<T>(expressions, pm, mapMember, member);
            // String output is the Base64 form of the array.
            pm.StringBuilderAppend(expressions, Expression.Call(typeof(System.Convert), "ToBase64String", null, member));
            return true;
        }
        #endregion

    }

}
