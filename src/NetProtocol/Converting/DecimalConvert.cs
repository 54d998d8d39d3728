/*
 * Generates expression-tree steps for decimal members of a mapped entity, through one lazily
 * created shared instance that Clear discards. Random filling and the two text paths add
 * expressions to the caller's list and return true. The direct fill, size, binary write and binary
 * read entry points return false without adding anything. Both text paths send null or
 * reference-typed members to the base converter with a null member, and hand other value types to
 * IntegerConvert. Only decimal values are formatted here, and zero is rendered as the constant
 * "0".
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
    /// <summary>
    /// decimal转换
    /// </summary>
    internal sealed class DecimalConvert : BaseConverter
    {
        /// <summary>
        /// 当前实现实例
        /// </summary>
        private static DecimalConvert _instance;

        /// <summary>
        /// 当前实现实例
        /// </summary>
        public static DecimalConvert Instance { get { return _instance ?? (_instance = new DecimalConvert()); } }

        /// <summary>
        /// 清除实例
        /// </summary>
        public static void Clear()
        {
            // Dropping the cached instance makes the next Instance access build a new converter.
            _instance = null;
        }

        /// <summary>
        /// 直接填充
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="expressions">表达式集合</param>
        /// <param name="parameterManager">公用参数</param>
        /// <param name="mapRow">列映射</param>
        /// <returns>跳过</returns>
        public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }

        /// <summary>
        /// 随机对象实体的单个属性值
        /// </summary>
        /// <typeparam name="T">模型类型</typeparam>
        /// <param name="expressions">表达式集合</param>
        /// <param name="pm">公用参数</param>
        /// <param name="mapMember">列映射</param>
        /// <param name="member">成员表达式</param>
        /// <returns>返回加入表达式列表确认</returns>
        protected override bool FillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // The assigned value is pm.Random's NextDouble result multiplied by 1000 through
            // BaseOperators.Multiply, so filled values come from the random source held by the
            // parameter manager.
            expressions.Add(BaseOperators.Assign(member, BaseOperators.Multiply(Expression.Call(pm.Random, "NextDouble", null), 1000)));
            return true;
        }

        /// <summary>
        /// 计算所占字节
        /// </summary>
        /// <param name="expressions">表达式列表</param>
        /// <param name="parameterManager">公用参数</param>
        /// <param name="mapRow">列映射</param>
        /// <returns>跳过</returns>
        public bool SizeOf(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }

        /// <summary>
        /// 将对象实体转换成二进制数据
        /// </summary>
        /// <param name="expressions">表达式集合</param>
        /// <param name="parameterManager">公用参数</param>
        /// <param name="mapRow">列映射</param>
        /// <returns>跳过</returns>
        public bool Write(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }

        /// <summary>
        /// 将二进制数据转换为对象实体
        /// </summary>
        /// <param name="expressions">表达式集合</param>
        /// <param name="parameterManager">公用参数</param>
        /// <param name="mapRow">列映射</param>
        /// <returns>跳过</returns>
        public bool Read(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow) { return false; }

        /// <summary>
        /// 将对象实体转换为文本格式
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="expressions">表达式集合</param>
        /// <param name="pm">公用参数</param>
        /// <param name="mapMember">列映射</param>
        /// <param name="member">成员表达式</param>
        /// <returns>返回加入表达式列表确认</returns>
        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // Null or reference-typed members still go to the base implementation, but with the
            // member replaced by null, so nothing is read from them.
            if (member == null || !member.Type.IsValueType) return base.TextSingle<T>(expressions, pm, mapMember, null);
            if (member.Type != typeof(decimal)) return IntegerConvert.Instance.Text<T>(expressions, pm, mapMember, member);
            var method = GetNumberFormat(member.Type);
            // Without a number format method for the type, the base text output is used with the
            // member itself.
            if (method == null) return base.TextSingle<T>(expressions, pm, mapMember, member);
            // The column is at least 12 characters wide and grows to the name length plus one, so
            // a header always keeps a trailing space: the 5-character name "Price" gets width 12,
            // and a 16-character name gets width 17.
            var length = 12;
            if (length < mapMember.Name.Length + 1) length = mapMember.Name.Length + 1;
            // Parse receives the same width that is used below for the header cell and for the
            // written value.
            Parse(mapMember, pm, length);
            // Because the width is never below the name length plus one, Substring keeps the whole
            // padded name and only fixes the header cell to exactly that width.
            pm.Headers.Append(mapMember.Name.PadRight(length).Substring(0, length));
            Expression expression = Expression.Call(method, member, BaseConstants.ConstantStringNull, ConstantNumberFormatDouble);
            // Decimal zero bypasses the format call and produces the literal "0" instead.
            expression = Expression.Condition(BaseOperators.Equal(member, Expression.Constant(decimal.Zero)), Expression.Constant("0"), expression);
            // The value text is written into a field of the computed width, so it lines up with
            // its header cell.
            pm.TextWriterWrite(expressions, BaseConstants.Constant(length), expression);
            return true;
        }

        /// <summary>
        /// 成员转换为字符串
        /// </summary>
        /// <typeparam name="T">字段类型</typeparam>
        /// <param name="expressions">表达式列表</param>
        /// <param name="pm">公用参数</param>
        /// <param name="mapMember">映射列</param>
        /// <param name="member">成员表达式</param>
        /// <returns>返回加入表达式列表确认</returns>
        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType)
                return base.ToStringSingle<T>(expressions, pm, mapMember, null);
            // The routing matches the text path: only decimal members are formatted here, and
            // other value types go to IntegerConvert.
            if (member.Type != typeof(decimal)) return IntegerConvert.Instance.ToString<T>(expressions, pm, mapMember, member);
            var method = GetNumberFormat(member.Type);
            if (method == null) return base.ToStringSingle<T>(expressions, pm, mapMember, member);
            // No width or header is involved here; the formatted text, or "0" for zero, is
            // appended to the string builder as it is.
            Expression expression = Expression.Call(method, member, BaseConstants.ConstantStringNull, ConstantNumberFormatDouble);
            expression = Expression.Condition(BaseOperators.Equal(member, Expression.Constant(decimal.Zero)), Expression.Constant("0"), expression);
            pm.StringBuilderAppend(expressions, expression);
            return true;
        }
    }
}
