/*
 * Generates expression-tree code that fills, writes, reads and renders DateTime members. In text
 * and string output, non-DateTime value types are passed on to IntegerConvert. In binary form a
 * date is normally its Ticks written through SetValue, and reading rebuilds it with new DateTime
 * from 8 bytes read as a long. In Unsafe mode, a datetime/datetime2 column or a signed 8-byte
 * integer column is written and read by direct byte helpers. Those paths move Position by the
 * column width themselves. String output is built digit by digit as yyyyMMdd HH:mm:ss.fff, and
 * DateTime.MinValue is written as a fixed literal.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting {

    using System.Globalization;

    /// <summary>
    /// 提供编码：日期类型
    /// </summary>
    internal sealed class DateTimeConvert : BaseConverter {

        /// <summary>
        /// Lazily created shared instance. Clear drops it, so the next read of Instance builds a
        /// fresh converter.
        /// </summary>
        private static DateTimeConvert _instance;
        public static DateTimeConvert Instance { get { return _instance ?? (_instance = new DateTimeConvert()); } }
        public static void Clear() { _instance = null; }

        #region static public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="pm">参数管理器</param>
        /// <param name="mapMember">参数对象</param>
        /// <param name="member">属性对象</param>
        /// <returns></returns>
        protected override bool FillDirectNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // A null member means there is nothing to fill, but returning true still reports the
            // row as handled.
            if (member == null) return true;
            // DateTime.Now is read when the expression is built, so the filled value is a baked-in
            // constant. It is midnight of that day plus Index hours: Index 5 gives 05:00, and
            // Index 30 gives 06:00 the next day.
            expressions.Add(BaseOperators.Assign(member, Expression.Constant(DateTime.Now.Date.AddHours(mapMember.Index))));
            return true;
        }
        protected override bool FillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Next(int.MaxValue) yields 0 to int.MaxValue-1.
            Expression getRandomNumber = Expression.Call(pm.Random, "Next", null, Expression.Constant(Int32.MaxValue));
            // The random number is multiplied by MaxValue.Ticks / int.MaxValue, an integer
            // division, which spreads it over the DateTime range. Even the largest product stays
            // below MaxValue.Ticks, so the DateTime constructor accepts it.
            Expression getRandomDateTime = BaseOperators.Multiply(getRandomNumber, Expression.Constant(DateTime.MaxValue.Ticks / int.MaxValue, typeof(long)));
            expressions.Add(BaseOperators.Assign(member, BaseOperators.New<DateTime>(getRandomDateTime)));
            return true;
        }
        #endregion

        #region static public bool Write<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="pm">参数管理器</param>
        /// <param name="mapMember">参数对象</param>
        /// <returns></returns>
        protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // No member writes Width zero bytes, so the slot keeps its place in the layout.
            if (member == null) {
                pm.SetValue(expressions, BaseConstants.ConstantZero, mapMember.Width);
                return true;
            }
            if (pm.Unsafe) {
                if (member.Type == typeof(DateTime) &&
                   (mapMember.Type.Equals("datetime", StringComparison.OrdinalIgnoreCase) || mapMember.Type.Equals("datetime2", StringComparison.OrdinalIgnoreCase))
                ) {
                    // In Unsafe mode, a DateTime in a datetime or datetime2 column is written by
                    // WriteBytes straight into the buffer at the current shift.
                    expressions.Add(BaseConstants.Call<DateTimeConvert>("WriteBytes", pm.Bytes, pm.GetShift(), member));
                    // SetValue is bypassed on this path, so the build-time Position must be
                    // advanced by the column width here.
                    pm.Position += mapMember.Width;
                    return true;
                }
                if (member.Type == typeof(DateTime) &&
                   mapMember.Type.Equals("integer", StringComparison.OrdinalIgnoreCase) && mapMember.Width == 8 && mapMember.Signed
                ) {
                    // A signed 8-byte integer column stores the Ticks through
                    // IntegerConvert.WriteBytes, again advancing Position by hand.
                    expressions.Add(BaseConstants.Call<IntegerConvert>("WriteBytes", pm.Bytes, pm.GetShift(), Expression.Property(member, "Ticks")));
                    pm.Position += mapMember.Width;
                    return true;
                }
            }
            // Otherwise a DateTime is reduced to its Ticks through the pm.Ticks variable, and
            // SetValue then writes that at the column width.
            if (member.Type == typeof(DateTime)) {
                expressions.Add(BaseOperators.Assign(pm.Ticks, Expression.Property(member, "Ticks")));
                member = pm.Ticks;
            }
            if (member.Type == typeof(DateTime?)) {
                // A nullable date is reduced to the Ticks of its Value through the same variable.
                expressions.Add(BaseOperators.Assign(pm.Ticks, Expression.Property(Expression.Property(member, "Value"), "Ticks")));
                member = pm.Ticks;
            }
            // Values of any other type reach SetValue unchanged.
            pm.SetValue(expressions, member, mapMember.Width);
            return true;
        }
        #endregion

        #region static public bool Read<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="pm">参数管理器</param>
        /// <param name="mapMember">参数对象</param>
        /// <returns></returns>
        protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Absent or reference-typed targets only skip the column width at build time.
            if (member == null || !member.Type.IsValueType) { pm.Position += mapMember.Width; return true; }
            // Value targets that are not dates receive the raw 8-byte long directly.
            if (member.Type != typeof(DateTime) && member.Type != typeof(DateTime?)) {
                expressions.Add(BaseOperators.Assign(member, pm.GetValue<long>(8)));
                return true;
            }
            if (pm.Unsafe) {
                if (member.Type == typeof(DateTime) &&
                   (mapMember.Type.Equals("datetime", StringComparison.OrdinalIgnoreCase) || mapMember.Type.Equals("datetime2", StringComparison.OrdinalIgnoreCase))
                ) {
                    // In Unsafe mode the bytes at the current shift are reinterpreted as a
                    // DateTime by ReadDateTime. Position is moved by Width here because GetValue
                    // is not used.
                    expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<DateTimeConvert>("ReadDateTime", pm.Bytes, pm.GetShift())));
                    pm.Position += mapMember.Width;
                    return true;
                }
                if (member.Type == typeof(DateTime) &&
                   mapMember.Type.Equals("integer", StringComparison.OrdinalIgnoreCase) && mapMember.Width == 8 && mapMember.Signed
                ) {
                    // A signed 8-byte integer column is read through the same ReadDateTime
                    // reinterpretation.
                    expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<DateTimeConvert>("ReadDateTime", pm.Bytes, pm.GetShift())));
                    pm.Position += mapMember.Width;
                    return true;
                }
            }
            // Fallback: 8 bytes read as a long become the ticks of a new DateTime. DateTime?
            // targets always end here, since the unsafe checks above only match DateTime.
            expressions.Add(BaseOperators.Assign(member, BaseOperators.New<DateTime>(pm.GetValue<long>(8))));
            return true;
        }
        #endregion

        #region ReadLong / WriteLong

        /// <summary>
        /// Pins the array at shift and reads the bytes there as a DateTime in its in-memory layout.
        /// It is reached by name from the generated read expressions.
        /// </summary>
        [System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        static unsafe DateTime ReadDateTime(byte[] bytes, int shift) { fixed (byte* pb = &bytes[shift]) { return *(DateTime*)pb; } }

        #endregion

        #region static public bool Text<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        private static readonly Expression ConstantFormat = Expression.Constant("yyyyMMdd HH:mm:ss.fff");
        private static readonly Expression ConstantDateTimeFormatInfo = Expression.Constant(DateTimeFormatInfo.InvariantInfo);
        private static readonly Expression ConstantTimeSpanMinValue = Expression.Constant(TimeSpan.MinValue);
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="pm">参数管理器</param>
        /// <param name="mapMember">参数对象</param>
        /// <returns></returns>
        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Absent or reference-typed members fall back to the base text handling with no
            // member.
            if (member == null || !member.Type.IsValueType) return base.TextSingle<T>(expressions, pm, mapMember, null);
            // Value types other than DateTime are handed to IntegerConvert, so only DateTime goes
            // on.
            if (member.Type != typeof(DateTime)) return IntegerConvert.Instance.Text<T>(expressions, pm, mapMember, member);
            int valuesLength = 22/*20131231 11:59:59.123*/;
            // The column is 22 characters, the 21 of the sample text plus one. It widens to the
            // name length plus one when that is larger, so a 30-character name gives 31.
            if (valuesLength < mapMember.Name.Length + 1) valuesLength = mapMember.Name.Length + 1;
            BaseConverter.Parse(mapMember, pm, valuesLength);
            // Appends to pm.Parse a commented-out parse line. It carries the member name, the
            // current header length plus 14, and the column width.
            pm.Parse.AppendFormat("\r\n//{0} = DateTime.ParseExact(o.str.Substring({1}+o.offset,{2}).Trim(),\"yyyyMMdd HH:mm:ss.fff\",null).Ticks", mapMember.Name, pm.Headers.Length + 14, valuesLength);
            // Because the width always exceeds the name length, the header is the name padded with
            // spaces and is never cut.
            pm.Headers.Append(mapMember.Name.PadRight(valuesLength).Substring(0, valuesLength));
            if (member.Type == typeof(DateTime)) {
                // The date is formatted by DateTimeConvert.ToString straight into the text
                // writer's char buffer. The column width is passed, and the buffer position is
                // passed by reference so the helper can update it.
                MethodCallExpression exp = Expression.Call(
                    BaseConstants.GetMethod<DateTimeConvert>("ToString", typeof(DateTime), typeof(int), typeof(char[]), typeof(int).MakeByRefType()),
                    member,
                    BaseConstants.Constant(valuesLength),
                    pm.TextWriterBuffer,
                    pm.TextWriterPos
                );
                expressions.Add(exp);
                return true;
            }
            Expression text = Expression.Call(BaseConstants.DateTimeFormatFormatCustomized, member, ConstantFormat, ConstantDateTimeFormatInfo, ConstantTimeSpanMinValue);
            text = Expression.Condition(BaseOperators.Equal(member, Expression.Constant(DateTime.MinValue)), Expression.Constant("00010101 00:00:00.000"), text);
            pm.TextWriterWrite(expressions, BaseConstants.Constant(valuesLength), text);
            return true;
        }

        #endregion

        #region static public bool ToString<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember)
        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="T">delegate类型</typeparam>
        /// <param name="expressions">创建代码</param>
        /// <param name="pm">参数管理器</param>
        /// <param name="mapMember">参数对象</param>
        /// <returns></returns>
        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            if (member == null || !member.Type.IsValueType) return base.ToStringSingle<T>(expressions, pm, mapMember, null);
            if (member.Type != typeof(DateTime)) return IntegerConvert.Instance.ToString<T>(expressions, pm, mapMember, member);
            // Builds the yyyyMMdd HH:mm:ss.fff text from separate digit calls with fixed digit
            // counts. For example, 2013-12-31 11:59:59.123 becomes 20131231 11:59:59.123.
            List<Expression> exps = new List<Expression> { 
               Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Year"), BaseConstants.Constant(4), BaseConstants.ConstantFalse), 
               Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Month"), BaseConstants.Constant(2), BaseConstants.ConstantFalse), 
               Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Day"), BaseConstants.Constant(2), BaseConstants.ConstantFalse)
            };
            // StringBuilderAppend adds the separators to the same exps list, so they run in order
            // between the digit calls.
            pm.StringBuilderAppend(exps, Expression.Constant(" "));
            exps.Add(Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Hour"), BaseConstants.Constant(2), BaseConstants.ConstantFalse));
            pm.StringBuilderAppend(exps, Expression.Constant(":"));
            exps.Add(Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Minute"), BaseConstants.Constant(2), BaseConstants.ConstantFalse));
            pm.StringBuilderAppend(exps, Expression.Constant(":"));
            exps.Add(Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Second"), BaseConstants.Constant(2), BaseConstants.ConstantFalse));
            pm.StringBuilderAppend(exps, Expression.Constant("."));
            exps.Add(Expression.Call(BaseConstants.DateTimeFormatFormatDigits, pm.StringBuilder, Expression.Property(member, "Millisecond"), BaseConstants.Constant(3), BaseConstants.ConstantTrue));
            // DateTime.MinValue is appended as the literal string instead of running the digit
            // block.
            expressions.Add(
                BaseOperators.IfThen(
                    BaseOperators.Equal(member, Expression.Constant(DateTime.MinValue)),
                    Expression.Call(pm.StringBuilder, BaseConstants.GetMethod<StringBuilder>("Append", typeof(string)), Expression.Constant("00010101 00:00:00.000")),
                    BaseOperators.Block(exps)
                )
            );
            return true;
        }
        #endregion

    }
}
