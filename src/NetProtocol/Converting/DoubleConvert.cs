/*
 * Generates expression-tree steps that fill, write, read and format double members of a mapped
 * entity, through one lazily created shared instance that Clear discards. The binary write and
 * read paths pick their encoding from the member's CLR type, the mapping's type name and
 * pm.Unsafe, in the same order on both sides. An "integer" mapping goes through pm.SetValue and
 * pm.GetValue with the column width, and "Single" and unsafe "double" mappings copy raw
 * native-order bytes through the private pointer helpers. Every other value-typed member is stored
 * as its Int64 bit pattern. Text output for doubles is written straight into the text writer's
 * char buffer by the static ToString, which right-aligns the number in a fixed-width field.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
    /// <summary>
    /// double转换
    /// </summary>
    internal sealed class DoubleConvert : BaseConverter
    {
        /// <summary>
        /// 当前实现实例
        /// </summary>
        private static DoubleConvert _instance;

        /// <summary>
        /// 当前实现实例
        /// </summary>
        public static DoubleConvert Instance { get { return _instance ?? (_instance = new DoubleConvert()); } }

        /// <summary>
        /// 清除实例
        /// </summary>
        public static void Clear()
        {
            _instance = null;
        }

        /// <summary>
        /// 空值填充
        /// </summary>
        /// <typeparam name="T">字段类型</typeparam>
        /// <param name="expressions">表达式列表</param>
        /// <param name="pm">公用参数</param>
        /// <param name="mapMember">映射列</param>
        /// <param name="member">成员表达式</param>
        /// <returns>返回加入表达式列表确认</returns>
        protected override bool FillDirectNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // With no member there is nothing to assign, but true is still returned so the column
            // counts as handled.
            if (member == null) return true;
            // The filled value comes from the column index, so index 3 gives 3.0003 and columns
            // with different indexes get different values.
            expressions.Add(BaseOperators.Assign(member, Expression.Constant((mapMember.Index) * 1.0001)));
            return true;
        }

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
            // NextDouble is multiplied by 1000 the same way as for decimals; the assignment target
            // decides the stored type.
            expressions.Add(BaseOperators.Assign(member, BaseOperators.Multiply(Expression.Call(pm.Random, "NextDouble", null), 1000)));
            return true;
        }

        /// <summary>
        /// 将对象实体成员转换成二进制数据
        /// </summary>
        /// <typeparam name="T">字段类型</typeparam>
        /// <param name="expressions">表达式集合</param>
        /// <param name="pm">公用参数</param>
        /// <param name="mapMember">映射列</param>
        /// <param name="member">成员表达式</param>
        /// <returns>返回加入表达式列表确认</returns>
        protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType)
            {
                // A missing or reference-typed member still fills its column: zero is written with
                // the full column width.
                pm.SetValue(expressions, BaseConstants.ConstantZero, mapMember.Width);
                return true;
            }
            // The mapping type name is compared ignoring case, so "Integer" or "INTEGER" also take
            // this branch.
            if (mapMember.Type.Equals("integer", StringComparison.OrdinalIgnoreCase))
            {
                pm.SetValue(expressions, member, mapMember.Width);
                return true;
            }
            if (member.Type == typeof(Single) && mapMember.Type.Equals("Single", StringComparison.OrdinalIgnoreCase))
            {
                // The raw-byte branches call a pointer helper at pm.GetShift() instead of
                // pm.SetValue, so they advance pm.Position by the column width themselves.
                expressions.Add(BaseConstants.Call<DoubleConvert>("WriteBytes", new Expression[] { pm.Bytes, pm.GetShift(), member }));
                pm.Position += mapMember.Width;
                return true;
            }
            // Raw double bytes are used only when pm.Unsafe is set; otherwise a double mapped as
            // "double" falls through to the Int64 bit pattern below.
            if (pm.Unsafe && member.Type == typeof(double) && mapMember.Type.Equals("double", StringComparison.OrdinalIgnoreCase))
            {
                expressions.Add(BaseConstants.Call<DoubleConvert>("WriteBytes", new Expression[] { pm.Bytes, pm.GetShift(), member }));
                pm.Position += mapMember.Width;
                return true;
            }
            // pm.Ticks holds the bit pattern as scratch storage; for example, 1.0 becomes
            // 0x3FF0000000000000 before it is written with the column width, and a Single member
            // is converted to double first.
            expressions.Add(BaseOperators.Assign(pm.Ticks, Expression.Call(typeof(BitConverter), "DoubleToInt64Bits", null, BaseOperators.Convert<double>(member))));
            pm.SetValue(expressions, pm.Ticks, mapMember.Width);
            return true;
        }

        /// <summary>
        /// Stores the four bytes of the Single in the machine's byte order at the shift; shift plus
        /// four must lie inside the array.
        /// </summary>
        private unsafe static void WriteBytes(byte[] bytes, int shift, Single value)
        {
            fixed (byte* p = &bytes[shift])
                *(Single*)(p) = value;
        }

        /// <summary>
        /// Eight-byte counterpart for double, with the same byte order and the same bounds
        /// requirement, here shift plus eight.
        /// </summary>
        private unsafe static void WriteBytes(byte[] bytes, int shift, double value)
        {
            fixed (byte* p = &bytes[shift])
                *(double*)(p) = value;
        }

        /// <summary>
        /// 将二进制数据转换成对象实体成员
        /// </summary>
        /// <typeparam name="T">字段类型</typeparam>
        /// <param name="expressions">表达式集合</param>
        /// <param name="pm">公用参数</param>
        /// <param name="mapMember">映射列</param>
        /// <param name="member">成员表达式</param>
        /// <returns>返回加入表达式列表确认</returns>
        protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType)
            {
                // A member that cannot be assigned is skipped by moving the position over its
                // column width without reading.
                pm.Position += mapMember.Width;
                return true;
            }
            if (mapMember.Type.Equals("integer", StringComparison.OrdinalIgnoreCase))
            {
                // For an "integer" mapping, the stored value is fetched with the column width as a
                // Double and assigned directly.
                expressions.Add(BaseOperators.Assign(member, pm.GetValue<Double>(mapMember.Width)));
                return true;
            }
            if (member.Type == typeof(Single) && mapMember.Type.Equals("Single", StringComparison.OrdinalIgnoreCase))
            {
                // A Single mapped as "Single" is read back from its raw four bytes at the current
                // shift, and the position then moves by the column width.
                expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<DoubleConvert>("ReadSingleBytes", new Expression[] { pm.Bytes, pm.GetShift() })));
                pm.Position += mapMember.Width;
                return true;
            }
            if (pm.Unsafe && member.Type == typeof(double) && mapMember.Type.Equals("double", StringComparison.OrdinalIgnoreCase))
            {
                // This mirrors the write path: raw double bytes are read only when pm.Unsafe is
                // set, so the reader and the writer must agree on that flag.
                expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<DoubleConvert>("ReadDouble", new Expression[] { pm.Bytes, pm.GetShift() })));
                pm.Position += mapMember.Width;
                return true;
            }
            // The fallback reads the column width, to match the Int64 bits written by the write
            // path.
            expressions.Add(BaseOperators.Assign(member, Expression.Call(typeof(BitConverter), "Int64BitsToDouble", null, pm.GetValue<Int64>(mapMember.Width))));
            return true;
        }

        /// <summary>
        /// Reads four bytes at the shift as a Single; the shift plus four must be inside the array.
        /// </summary>
        private unsafe static Single ReadSingleBytes(byte[] bytes, int shift)
        {
            fixed (byte* p = &bytes[shift])
                return *(Single*)(p);
        }

        /// <summary>
        /// Reads eight bytes at the shift in the machine's byte order as a double; shift plus eight
        /// must be inside the array.
        /// </summary>
        private unsafe static double ReadDouble(byte[] bytes, int shift)
        {
            fixed (byte* p = &bytes[shift])
                return *(double*)(p);
        }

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
            if (member == null || !member.Type.IsValueType) return base.TextSingle<T>(expressions, pm, mapMember, null);
            // Non-double value types, Single included, are formatted by IntegerConvert instead.
            if (member.Type != typeof(double)) return IntegerConvert.Instance.Text<T>(expressions, pm, mapMember, member);
            var method = GetNumberFormat(member.Type);
            if (method == null) return base.TextSingle<T>(expressions, pm, mapMember, member);
            // The width rule is the same as for decimals: at least 12 characters, or the name
            // length plus one if that is larger.
            var length = 12;
            if (length < mapMember.Name.Length + 1) length = mapMember.Name.Length + 1;
            Parse(mapMember, pm, length);
            pm.Headers.Append(mapMember.Name.PadRight(length).Substring(0, length));
            if (member.Type == typeof(double))
            {
                // Doubles are formatted by the static ToString below straight into
                // pm.TextWriterBuffer at pm.TextWriterPos, which it advances by the width; no
                // intermediate string is built for values in the Int32 range.
                var toMethod = BaseConstants.GetMethod<DoubleConvert>("ToString", member.Type, typeof(int), typeof(char[]), typeof(int).MakeByRefType());
                var expr = Expression.Call(toMethod, member, BaseConstants.Constant(length), pm.TextWriterBuffer, pm.TextWriterPos);
                expressions.Add(expr);
                return true;
            }
            Expression expression = Expression.Call(method, member, BaseConstants.ConstantStringNull, ConstantNumberFormatDouble);
            expression = Expression.Condition(BaseOperators.Equal(member, Expression.Constant(0.0)), Expression.Constant("0"), expression);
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
            // As in the text path, only double members are formatted here, and zero returns "0"
            // without calling the format method.
            if (member.Type != typeof(double)) return IntegerConvert.Instance.ToString<T>(expressions, pm, mapMember, member);
            var method = GetNumberFormat(member.Type);
            if (method == null) return base.ToStringSingle<T>(expressions, pm, mapMember, member);
            // The string-builder path uses the format method rather than the buffer writer below,
            // and appends the text without a width.
            Expression expression = Expression.Call(method, member, BaseConstants.ConstantStringNull, ConstantNumberFormatDouble);
            expression = Expression.Condition(BaseOperators.Equal(member, Expression.Constant(0.0)), Expression.Constant("0"), expression);
            pm.StringBuilderAppend(expressions, expression);
            return true;
        }

        /// <summary>
        /// 数值转换为字符串
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="size">占用大小</param>
        /// <param name="chars">字符数组</param>
        /// <param name="charPos">字符位置</param>
        public unsafe static void ToString(double value, int size, char[] chars, ref int charPos)
        {
            // charPos moves to the end of the field first, and characters are then written
            // backwards from its last cell, so the number is right-aligned and cells to its left
            // are not touched.
            charPos += size;
            // Zero writes a single '0' in the last cell of the field.
            if (value == 0)
            {
                chars[charPos - 1] = '0';
                return;
            }
            // Values outside the Int32 range use the current culture's ToString. A shorter string
            // is right-aligned; a longer one keeps only its first size characters.
            if (value < -2147483648.0 || value > 2147483647.0)
            {
                string str = value.ToString(global::System.Globalization.NumberFormatInfo.CurrentInfo);
                if (str.Length < size)
                    size = str.Length;
                str.CopyTo(0, chars, charPos - size, size);
                return;
            }
            // The sign is removed here and written in front of the digits after the loop.
            bool sign = value < 0;
            if (sign) value = -value;
            fixed (char* p = &chars[charPos - 1])
            {
                char* p_chars = p;
                // p_chars_minpos marks the cell of the decimal point, four cells left of the last
                // cell. Scaling by 10000 turns four fractional digits into integer digits, and any
                // further digits are dropped when they are cast.
                char* p_chars_minpos = p_chars - 4;
                value *= 10000.0;
                do
                {
                    // When the decimal point cell is reached, '.' is written there. If no integer
                    // part remains, a single leading '0' is added and the loop ends, so 0.5
                    // becomes "0.5".
                    if (p_chars_minpos == p_chars && p_chars != p)
                    {
                        *p_chars = '.';
                        --p_chars;
                        if (value < 1.0)
                        {
                            *p_chars = '0';
                            --p_chars;
                            break;
                        }
                    }
                    // Each digit comes from value % 10. Adding 48 gives the character code of '0'
                    // to '9', and the ushort cast drops any fraction left by earlier divisions.
                    if (value % 10.0 > 0)
                    {
                        *(ushort*)p_chars = (ushort)((value % 10.0) + 48.0);
                    }
                    else if (p_chars == p && p_chars_minpos < p_chars)
                    {
                        // A zero in the last cell is a trailing fractional zero, so both pointers
                        // move up by one cell. The next digit then lands in the last cell again,
                        // and the decimal point moves one cell nearer the end. For example, 2.5
                        // scales to 25000, three zeros are trimmed and the result is "2.5". A
                        // whole number such as 3.0 trims all four zeros and ends as "3".
                        ++p_chars;
                        ++p_chars_minpos;
                    }
                    else
                    {
                        *p_chars = '0';
                    }
                    // Dividing by ten brings the next digit into the units place.
                    value = value / 10.0;
                    --p_chars;
                } while (value >= 1.0 || p_chars >= p_chars_minpos);
                // p_chars now points at the cell just left of the last digit written, which
                // receives the minus sign.
                if (sign) *p_chars = '-';
            }
        }
    }
}
