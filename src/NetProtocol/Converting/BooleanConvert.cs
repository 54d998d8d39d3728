/*
 * Generates expression-tree code that fills, writes, reads and renders boolean members, one
 * converter plugged into BaseConverter's override hooks. Each hook appends expressions to the
 * shared list and moves the IParameterManager's build-time Position or text state, so the hooks
 * must run in member order for later offsets to line up. In binary form a bool is one byte, 1 for
 * true and 0 for false, and a nullable bool gets a leading presence byte. Text output uses a
 * column width that is also registered with the parser and the header line.
 */
using System;
using System.Collections.Generic;
using NetProtocol.Entities;
using NetProtocol.Interfaces;
using System.Linq.Expressions;

namespace NetProtocol.Converting {
    /// <summary>
    /// 提供编码：布尔类型
    /// </summary>
    internal sealed class BooleanConvert : BaseConverter {

        /// <summary>
        /// Lazily created shared instance. Clear drops it, so the next read of Instance builds a
        /// fresh converter.
        /// </summary>
        private static BooleanConvert _instance;
        public static BooleanConvert Instance { get { return _instance ?? (_instance = new BooleanConvert()); } }
        public static void Clear() { _instance = null; }

        #region static public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T">代理类型</typeparam>
        /// <param name="expressions">代码</param>
        /// <param name="pm">参数管理</param>
        /// <param name="mapMember">参数对象</param>
        /// <param name="member">属性表达式</param>
        /// <returns></returns>
        protected override bool FillDirectNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // A null member means there is nothing to fill, but returning true still reports the
            // row as handled.
            if (member == null) return true;
            // The parity of the row Index picks the value, so neighbouring rows alternate: Index 3
            // gives true and Index 4 gives false.
            expressions.Add(BaseOperators.Assign(member, mapMember.Index % 2 == 1 ? BaseConstants.ConstantTrue : BaseConstants.ConstantFalse));
            return true;
        }
        /// <summary>
        /// NetProtocol.Converting.BooleanConvert::GetFillRandom: No transformation!
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="parameterManager">参数管理器</param>
        /// <param name="mapRow">参数对象</param>
        /// <returns></returns>
        public bool GetFillRandom<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }
        #endregion

        #region static public bool Write<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        protected override bool WriteNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Only nullable scalar bools are handled here; arrays and non-nullable rows go through
            // the base handling.
            if (mapMember.IsArray || !mapMember.Nullable) return base.WriteNullAble<T>(expressions, pm, mapMember, member);
            if (member == null) { pm.SetByte(BaseConstants.ConstantZero); return true; }
            //Read 的值必须对应纠正位置
            BlockExpression executeR = Expression.Block(
                pm.SetByte(BaseConstants.ConstantOne),
                pm.SetByte(Expression.Condition(Expression.Property(member, "Value"), BaseConstants.ConstantByteOne, BaseConstants.ConstantByteZero)),
                Expression.PostIncrementAssign(pm.Shift)
            );
            // Winds the build-time Position back by two after the non-null block's byte writes are
            // built and before the null branch is built. The existing comment notes that reading
            // depends on this correction.
            pm.Position -= 2;
            // At run time a null value writes the single byte 0. A present value writes 1, then 1
            // or 0 for the value, and bumps Shift, so a present true is the bytes 1,1.
            expressions.Add(BaseOperators.IfNull(member, pm.SetByte(BaseConstants.ConstantZero), executeR));
            return true;
        }
        protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (member == null) { pm.SetByte(BaseConstants.ConstantZero); return true; }
            // A non-null bool becomes one byte: true gives 1 and false gives 0.
            expressions.Add(pm.SetByte(Expression.Condition(member, BaseConstants.ConstantByteOne, BaseConstants.ConstantByteZero)));
            return true;
        }
        #endregion

        #region static public bool Read<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Absent or reference-typed targets cannot take the value, so the byte width is
            // skipped at build time to keep later offsets aligned.
            if (member == null || !member.Type.IsValueType) { pm.Position += mapMember.Width; return true; }
            // Only a stored byte of exactly 1 reads back as true; 0 or any other value, such as 2,
            // gives false.
            expressions.Add(BaseOperators.Assign(member, BaseOperators.Equal(pm.GetByte(), BaseConstants.ConstantByteOne)));
            return true;
        }
        #endregion

        #region static public bool Text<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        /// <summary>
        /// 处理 bool 类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expressions"></param>
        /// <param name="pm"></param>
        /// <param name="mapMember"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Absent or reference-typed members fall back to the base text handling with no
            // member.
            if (member == null || !member.Type.IsValueType) return base.TextSingle<T>(expressions, pm, mapMember, null);
            // Value types other than bool, such as numeric columns, are handed to IntegerConvert.
            if (member.Type != typeof(bool)) return IntegerConvert.Instance.Text<T>(expressions, pm, mapMember, member);
            int valuesLength = 5;
            // The column is at least five characters wide and at least one wider than the name. A
            // name of length 8 gives width 9, and a name of length 3 keeps 5.
            if (valuesLength < mapMember.Name.Length + 1) valuesLength = mapMember.Name.Length + 1;
            ConditionalExpression exp = Expression.Condition(member, BaseConstants.ConstantStringTrue, BaseConstants.ConstantStringFalse);
            pm.TextWriterWrite(expressions, BaseConstants.Constant(valuesLength), exp);
            // The same width is registered with the parser so the column is read back at the same
            // size.
            BaseConverter.Parse(mapMember, pm, valuesLength);
            // Because the width always exceeds the name length, the header is the name padded with
            // spaces and is never cut.
            pm.Headers.Append(mapMember.Name.PadRight(valuesLength).Substring(0, valuesLength));
            return true;
        }
        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (member == null || !member.Type.IsValueType) return base.ToStringSingle<T>(expressions, pm, mapMember, null);
            // Non-bool value types are rendered by IntegerConvert. A bool appends one of the two
            // constant strings.
            if (member.Type != typeof(bool)) return IntegerConvert.Instance.ToString<T>(expressions, pm, mapMember, member);
            pm.StringBuilderAppend(expressions, Expression.Condition(member, BaseConstants.ConstantStringTrue, BaseConstants.ConstantStringFalse));
            return true;
        }
        #endregion

    }

}
