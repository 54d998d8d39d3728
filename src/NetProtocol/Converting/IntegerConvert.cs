/*
 * Emits expression-tree code that fills, reads, writes and renders integral fields, and also
 * routes DateTime, enum and double members. Writes store a DateTime as its Ticks, an enum as its
 * underlying type and a double converted to long. When pm.Unsafe is set and the column is a signed
 * integer of width 4 or 8, or is typed Int32 or Int64, the generated code calls the pointer
 * helpers ReadInt, ReadLong or WriteBytes on pm.Bytes at pm.GetShift() and then advances
 * pm.Position; other cases use pm.GetValue or pm.SetValue. Text and ToString pass DateTime, enum
 * and double to their own converters and format the rest with GetNumberFormat. EnumConvert
 * forwards non-enum value types back here.
 */
namespace NetProtocol.Converting
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Reflection.Emit;
    using Interfaces;
    using Entities;
    internal sealed class IntegerConvert : BaseConverter
    {
        private static IntegerConvert _instance;
        /// <summary>
        /// The instance is created on the first access to Instance, and Clear lets a later access
        /// build a fresh one.
        /// </summary>
        public static IntegerConvert Instance { get { return _instance ?? (_instance = new IntegerConvert()); } }
        public static void Clear() {_instance = null;}

        protected override bool FillDirectSingle<T>(IList<Expression> expressions,
            IParameterManager pm,
            MapRow mapMember,
            Expression member)
        {
            // The fill value is the map row's Index, so each column gets a value that repeats from
            // run to run.
            expressions.Add(BaseOperators.Assign(member,
                BaseConstants.Constant(mapMember.Index)));
            return true;
        }

       
        protected override bool FillRandomSingle<T>(IList<Expression> expressions, 
            IParameterManager pm,
            MapRow mapMember, 
            Expression member)
        {
            // Random.Next(int.MaxValue) yields a value from 0 to int.MaxValue - 1, so filled
            // values are never negative.
            expressions.Add(BaseOperators.Assign(member, 
                Expression.Call(pm.Random, "Next", null, Expression.Constant(int.MaxValue))));
            return true;
        }

        protected override bool WriteSingle<T>(IList<Expression> expressions,
            IParameterManager pm,
            MapRow mapMember,
            Expression member)
        {
            if (member == null || !member.Type.IsValueType) 
            {
                // A null or reference-type member writes a zero of the column width, so later
                // offsets are unchanged.
                pm.SetValue(expressions, BaseConstants.ConstantZero, mapMember.Width);
                return true;
            }

            if(member.Type == typeof(DateTime))
            {
                // The tick count is stored in pm.Ticks, and that value is written in place of the
                // DateTime. Being a long, it can use the Int64 pointer path below.
                expressions.Add(
                       BaseOperators.Assign(
                            pm.Ticks,
                            Expression.Property(
                                member,
                                "Ticks")
                        )
                );
                member = pm.Ticks;
            }
            else if (member.Type.IsEnum)
            {
                member = BaseOperators.Convert(
                            member, 
                            Enum.GetUnderlyingType(member.Type));
            }
            //Workaround, because use of PInvoke memcpy causes
            //    CLR to unbox float and double as integers, which is wrong.
            else if (member.Type == typeof(double))
            {
                member = BaseOperators.Convert<long>(member);
            }

            if (pm.Unsafe)
            {
                // This branch matches either an "integer" column that is 4 bytes wide and signed,
                // or any column typed "Int32" whatever its width. Both comparisons ignore case.
                if ((mapMember.Type.Equals("integer", 
                        StringComparison.OrdinalIgnoreCase) &&
                    mapMember.Width == 4 && 
                    mapMember.Signed) || mapMember.Type.Equals("Int32", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    // Only a member that is already int takes the pointer write. A short member in
                    // an Int32 column falls through to SetValue.
                    if (member.Type == typeof(int))
                    {
                        expressions.Add(
                            BaseConstants.Call<IntegerConvert>(
                                "WriteBytes", 
                                pm.Bytes, 
                                pm.GetShift(),
                                member));
                        // WriteBytes does not touch Position, so the cursor is moved past the 4
                        // bytes here.
                        pm.Position += mapMember.Width;
                        return true;
                    }
                }
                if ((mapMember.Type.Equals("integer", 
                        StringComparison.OrdinalIgnoreCase) &&
                    mapMember.Width == 8 && 
                    mapMember.Signed) || mapMember.Type.Equals("Int64", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    if (member.Type == typeof(long))
                    {
                        expressions.Add(
                            BaseConstants.Call<IntegerConvert>(
                                "WriteBytes", pm.Bytes, pm.GetShift(), member));
                        pm.Position += mapMember.Width;
                        return true;
                    }
                }
            }
            pm.SetValue(expressions, member, mapMember.Width);
            return true;
        }

        /// <summary>
        /// Pins the array and stores the value in the machine's native byte order at shift. Only
        /// index shift is bounds-checked, so the caller must leave 4 bytes of room, or 8 for the
        /// long overload.
        /// </summary>
        static unsafe void WriteBytes(byte[] bytes, int shift, int value) {
            fixed (byte* rbx = &bytes[shift]) { *(int*)rbx = value; }
        }
        static unsafe void WriteBytes(byte[] bytes, int shift, long value) {
            fixed (byte* rbx = &bytes[shift]) { *(long*)rbx = value; }
        }

        protected override bool ReadSingle<T>(IList<Expression> expressions,
            IParameterManager pm, 
            MapRow mapMember, 
            Expression member)
        {
            if (member == null || !member.Type.IsValueType)
            {
                // Skipping the column width for a null or reference-type member keeps the next
                // field aligned.
                pm.Position += mapMember.Width;
                return true;
            }
            var trueType = member.Type;

            if (trueType.IsEnum)
            {
                // An enum is read as its underlying type, so its column can match the Int32 or
                // Int64 pointer paths.
                trueType = Enum.GetUnderlyingType(member.Type);
            }
            else if (trueType == typeof(DateTime))
            {
                if (pm.Unsafe)
                {
                    // In unsafe mode the DateTime is decoded by DateTimeConvert.ReadDateTime at
                    // the current shift, and Position is then moved by the column width.
                    expressions.Add(
                                   BaseOperators.Assign(
                                       member,
                                       BaseConstants.Call<DateTimeConvert>(
                                           "ReadDateTime", 
                                           pm.Bytes, 
                                           pm.GetShift()))
                    );
                    pm.Position += mapMember.Width;

                    return true;
                }
                // The safe path reads 8 bytes as a long tick count and builds a new DateTime from
                // it, whatever the column's Width says.
                expressions.Add(
                                BaseOperators.Assign(
                                    member,
                                    BaseOperators.New<DateTime>(
                                        pm.GetValue<long>(8))
                                ));
                return true;  
            }
            if (pm.Unsafe)
            {
                if ((mapMember.Type.Equals("integer", 
                        StringComparison.OrdinalIgnoreCase) &&
                    mapMember.Width == 4 && 
                    mapMember.Signed) || mapMember.Type.Equals("Int32", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    // The pointer read applies only when the target's type is int. For example, a
                    // uint member in an Int32 column falls through to GetValue.
                    if (trueType == typeof(int))
                    {
                        expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<IntegerConvert>("ReadInt", pm.Bytes, pm.GetShift())));
                        pm.Position += mapMember.Width;
                        return true;
                    }
                }
                if ((mapMember.Type.Equals("integer", 
                        StringComparison.OrdinalIgnoreCase) &&
                    mapMember.Width == 8 && 
                    mapMember.Signed) || mapMember.Type.Equals("Int64", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    if (trueType == typeof(long))
                    {
                        expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<IntegerConvert>("ReadLong", pm.Bytes, pm.GetShift())));
                        pm.Position += mapMember.Width;
                        return true;
                    }
                }
            }
            // This is the fallback for all other types and widths: it reads a value of the
            // member's underlying type at the column width.
            expressions.Add(BaseOperators.Assign(member, pm.GetValue(trueType, mapMember.Width)));
            return true;
        }


        /// <summary>
        /// Returns the 4 bytes at shift read in native byte order. The caller must make sure shift
        /// + 4 does not pass the array's end.
        /// </summary>
        private static unsafe int ReadInt(byte[] bytes, int shift)
        {
            fixed (byte* rbx = &bytes[shift])
            {
                return *(int*) rbx;
            }
        }

        private static unsafe long ReadLong(byte[] bytes, int shift)
        {
            fixed (byte* rbx = &bytes[shift])
            {
                return *(long*) rbx;
            }
        }

        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType) 
                return base.TextSingle<T>(expressions, pm, mapMember, null);

            if(member.Type == typeof(DateTime))
                return DateTimeConvert.Instance.Text<T>(expressions, pm, mapMember, member);

            if (member.Type.IsEnum)
                return EnumConvert.Instance.Text<T>(expressions, pm, mapMember, member);

            if (member.Type == typeof(double))
                return DoubleConvert.Instance.Text<T>(expressions, pm, mapMember, member);

            //Sign is extra + negative
            //Bytes == digits + 1 extra Digit (+1)
            var toString = GetNumberFormat(member.Type);
            // Default column width is 11 for 32-bit and smaller types and 20 for 64-bit ones, the
            // length of int.MinValue and long.MinValue, widened below if the header is longer.
            var maxWidth = 11;
            if (member.Type == typeof(long) || member.Type == typeof(ulong))
                maxWidth = 20;
            if (toString == null) //this will get called for chars
                return base.TextSingle<T>(expressions, pm, mapMember, member);
            // A column is never narrower than its header name plus one space. For example, a
            // 15-character name widens an int column from 11 to 16.
            if (maxWidth < mapMember.Name.Length + 1)
            {
                maxWidth = mapMember.Name.Length + 1;
            }
            // Parse runs before the header is appended, so it sees the header length as the start
            // of this column.
            BaseConverter.Parse(mapMember, pm, maxWidth);

            pm.Headers.Append(mapMember.Name.PadRight(maxWidth).Substring(0, maxWidth));

            if (member.Type == typeof(int) ||
                member.Type == typeof(uint) ||
                member.Type == typeof(long) ||
                member.Type == typeof(ulong))
            {

                // These four types use the static ToString overload matched by the signature
                // (value, int, char[], ref int). It writes the number straight into the text
                // writer's buffer at its position, with no string built in between.
                var call = Expression.Call(BaseConstants.GetMethod<IntegerConvert>("ToString",
                        member.Type, typeof(int), typeof(char[]), typeof(int).MakeByRefType() ),
                    member,
                    BaseConstants.Constant(maxWidth),
                    pm.TextWriterBuffer,
                    pm.TextWriterPos);
                expressions.Add(call);
                
                return true;
            }

            // Smaller integer types are converted to the format method's first parameter type and
            // formatted with a null format string and ConstantNumberFormatInfo.
            var callVal = Expression.Call(toString, 
                    BaseOperators.Convert(member, toString.GetParameters()[0].ParameterType),
                    BaseConstants.ConstantStringNull,
                    ConstantNumberFormatInfo);
            
            // The formatted string is written as a column of maxWidth characters.
            pm.TextWriterWrite(expressions, BaseConstants.Constant(maxWidth), callVal);

            return true;
        }

        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType) 
                return base.ToStringSingle<T>(expressions, pm, mapMember, null);

            if(member.Type == typeof(DateTime))
                return DateTimeConvert.Instance.ToString<T>(expressions, pm, mapMember, member);

            if (member.Type.IsEnum)
                return EnumConvert.Instance.ToString<T>(expressions, pm, mapMember, member);

            if (member.Type == typeof(double))
                return DoubleConvert.Instance.ToString<T>(expressions, pm, mapMember, member);

            // Formatting uses the same method and NumberFormatInfo as TextSingle, but with no
            // width, and the result is appended to the string builder.
            var toString = GetNumberFormat(member.Type);
            if (toString == null) 
                return base.ToStringSingle<T>(expressions, pm, mapMember, member);

            var call = Expression.Call(toString, 
                    BaseOperators.Convert(member, toString.GetParameters()[0].ParameterType),
                    BaseConstants.ConstantStringNull,
                    ConstantNumberFormatInfo);

            
            pm.StringBuilderAppend(expressions, call);
            return true;
        }
    }
}
