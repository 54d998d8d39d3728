/*
 * Builds expression trees that write object members into a byte buffer for a binary protocol, plus
 * static helpers that the generated code calls by name. Emitters share one addressing scheme: a
 * byte[] expression, a running shift expression and a constant position, with most writes landing
 * at shift + position + k. Variable-size fields start with a presence byte (0 for null, 1
 * otherwise) and a 16-bit little-endian count or length, and they advance shift themselves;
 * BindInteger's fixed-width writes leave shift for the caller. FindConverting maps a map row's
 * source type to one single-value converter, which returns either a byte or a byte[] expression.
 * Each static size helper returns exactly what its matching writer adds to shift, so a size pass
 * and a write pass stay in step.
 */
namespace NetProtocol.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;

    using NetProtocol.Entities;
    using NetProtocol.Interfaces;

    /// <summary>
    /// Has no fields; all state lives in the expressions passed in, so each call yields independent
    /// trees.
    /// </summary>
    internal sealed class Converting : IConverting
    {
        /// <summary>
        /// Handles the boolean source type. A bool becomes byte 1 or 0 through a conditional, a
        /// byte passes through unchanged, and a byte-backed enum is converted to byte. Any other
        /// member type yields null. The result is a single byte, not a byte[].
        /// </summary>
        private static Expression Boolean(Expression member, Type memberType)
        {
            if (memberType == typeof(bool))
            {
                return Expression.Condition(member, Expression.Constant(((byte)1)), Expression.Constant((byte)0));
            }

            if (memberType == typeof(byte))
            {
                return member;
            }

            // Only byte-backed enums qualify; an sbyte-backed enum falls through to null.
            if (memberType.IsEnum && (Enum.GetUnderlyingType(memberType) == typeof(byte)))
            {
                return Expression.Convert(member, typeof(byte));
            }

            return null;
        }

        /// <summary>
        /// Chooses a target CLR type from source width and signedness: 8 maps to long or ulong, 4
        /// to int or uint, and 2 to short or ushort. It converts the member to that type and
        /// returns BitConverter.GetBytes of the result. Conversions that can lose range use
        /// ConvertChecked, so an out-of-range value throws OverflowException when the compiled code
        /// runs; widening conversions use plain Convert. Width 1 returns a byte expression
        /// directly. Width 3, any other width and any unlisted member type give null.
        /// </summary>
        private static Expression Integer(Expression member, Type memberType, int sourceWidth, bool signed)
        {
            // value stays null when no branch matches; that null reaches the end and makes the
            // method return null instead of calling GetBytes.
            Expression value = null;

            if (signed)
            {
                switch (sourceWidth)
                {
                    case 8:
                        {
                            // long
                            if (memberType == typeof(long))
                            {
                                value = member;
                            }
                            else if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                if (type == typeof(long))
                                {
                                    value = Expression.Convert(member, typeof(long));
                                }
                                else if (type == typeof(sbyte) || type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint))
                                {
                                    // Small underlying types always fit in long, so this checked
                                    // conversion cannot fail for them.
                                    value = Expression.ConvertChecked(member, typeof(long));
                                }
                            }
                            else if (memberType == typeof(sbyte) || memberType == typeof(byte) || memberType == typeof(short) || memberType == typeof(ushort) || memberType == typeof(int) || memberType == typeof(uint))
                            {
                                value = Expression.Convert(member, typeof(long));
                            }
                            else if (memberType == typeof(ulong))
                            {
                                // A ulong above long.MaxValue, such as 2^63, throws
                                // OverflowException at run time.
                                value = Expression.ConvertChecked(member, typeof(long));
                            }
                            else if (memberType == typeof(DateTime))
                            {
                                // A DateTime is sent as its Ticks, a long count of 100-nanosecond
                                // intervals, so it needs no further conversion for the 8-byte
                                // signed form.
                                value = Expression.Property(member, "Ticks");
                            }

                            break;
                        }

                    case 4:
                        {
                            // int
                            if (memberType == typeof(int))
                            {
                                value = member;
                            }
                            else if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                if (type == typeof(short) || type == typeof(byte) || type == typeof(int))
                                {
                                    value = Expression.Convert(member, typeof(int));
                                }
                                else if (type == typeof(long) || type == typeof(uint))
                                {
                                    // An enum holding 3000000000 in a long throws
                                    // OverflowException here, while one holding 42 becomes int 42.
                                    value = Expression.ConvertChecked(member, typeof(int));
                                }
                            }
                            else if (memberType == typeof(short) || memberType == typeof(ushort) || memberType == typeof(byte) || memberType == typeof(sbyte) || memberType == typeof(bool))
                            {
                                value = Expression.Convert(member, typeof(int));
                            }
                            else if (memberType == typeof(long) || memberType == typeof(ulong) || memberType == typeof(uint))
                            {
                                value = Expression.ConvertChecked(member, typeof(int));
                            }

                            break;
                        }

                    // No CLR integer type is three bytes wide, so width 3 matches nothing and the
                    // method returns null.
                    case 3:
                        {
                            break;
                        }

                    case 2:
                        {
                            // short
                            if (memberType == typeof(short))
                            {
                                value = member;
                            }
                            else if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                // byte and short underlying values always fit in short, so they
                                // use an unchecked conversion.
                                if (type == typeof(byte) || type == typeof(short))
                                {
                                    value = Expression.Convert(member, typeof(short));
                                }
                                else if (type == typeof(ushort) || type == typeof(long) || type == typeof(int))
                                {
                                    value = Expression.ConvertChecked(member, typeof(short));
                                }
                            }
                            else if (memberType == typeof(byte) || memberType == typeof(sbyte) || memberType == typeof(bool))
                            {
                                value = Expression.Convert(member, typeof(short));
                            }
                            else if (memberType == typeof(ushort) || memberType == typeof(int) || memberType == typeof(uint) || memberType == typeof(long) || memberType == typeof(ulong))
                            {
                                value = Expression.ConvertChecked(member, typeof(short));
                            }

                            break;
                        }

                    case 1:
                        {
                            // sbyte
                            if (memberType == typeof(sbyte))
                            {
                                // An unchecked sbyte-to-byte conversion keeps the bit pattern, so
                                // -1 becomes 0xFF.
                                return Expression.Convert(member, typeof(byte));
                            }
                            if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                if (type == typeof(sbyte))
                                {
                                    return Expression.Convert(member, typeof(byte));
                                }

                                if (type == typeof(byte) || type == typeof(short) || type == typeof(ushort) || type == typeof(long) || type == typeof(int))
                                {
                                    // The value is first checked against the sbyte range and then
                                    // reinterpreted. A byte-backed enum value of 200 therefore
                                    // throws, and -3 from a short enum becomes 0xFD.
                                    return Expression.Convert(Expression.ConvertChecked(member, typeof(sbyte)), typeof(byte));
                                }
                            }
                            else if (memberType == typeof(byte) || memberType == typeof(short) || memberType == typeof(ushort) || memberType == typeof(int) || memberType == typeof(uint) || memberType == typeof(long) || memberType == typeof(ulong))
                            {
                                // The value is checked against the sbyte range (-128..127) and
                                // only then reinterpreted as a byte.
                                return Expression.Convert(Expression.ConvertChecked(member, typeof(sbyte)), typeof(byte));
                            }
                            else if (memberType == typeof(bool))
                            {
                                return Expression.Convert(member, typeof(byte));
                            }

                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                switch (sourceWidth)
                {
                    case 8:
                        {
                            // ulong
                            if (memberType == typeof(ulong))
                            {
                                value = member;
                            }
                            else if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                // Unsigned underlying types widen to ulong without loss.
                                if (type == typeof(byte) || type == typeof(ushort) || type == typeof(uint) || type == typeof(ulong))
                                {
                                    value = Expression.Convert(member, typeof(ulong));
                                }
                                else if (type == typeof(sbyte) || type == typeof(short) || type == typeof(int) || type == typeof(long))
                                {
                                    // Signed underlying types are checked, so any negative value,
                                    // such as -1, throws OverflowException because ulong has no
                                    // negative range.
                                    value = Expression.ConvertChecked(member, typeof(ulong));
                                }
                            }
                            else if (memberType == typeof(byte) || memberType == typeof(ushort) || memberType == typeof(uint))
                            {
                                value = Expression.Convert(member, typeof(ulong));
                            }
                            else if (memberType == typeof(sbyte) || memberType == typeof(short) || memberType == typeof(int) || memberType == typeof(long))
                            {
                                value = Expression.ConvertChecked(member, typeof(ulong));
                            }
                            else if (memberType == typeof(bool))
                            {
                                value = Expression.Convert(member, typeof(ulong));
                            }

                            break;
                        }

                    case 4:
                        {
                            // uint
                            if (memberType == typeof(uint))
                            {
                                value = member;
                            }

                            // This is a new if, not an else-if. For a uint member none of the
                            // following branches match, so value keeps the member assigned just
                            // above.
                            if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                if (type == typeof(byte) || type == typeof(ushort) || type == typeof(uint))
                                {
                                    value = Expression.Convert(member, typeof(uint));
                                }
                                else if (type == typeof(sbyte) || type == typeof(short) || type == typeof(int) || type == typeof(long) || type == typeof(ulong))
                                {
                                    value = Expression.ConvertChecked(member, typeof(uint));
                                }
                            }
                            else if (memberType == typeof(byte) || memberType == typeof(ushort))
                            {
                                value = Expression.Convert(member, typeof(uint));
                            }
                            else if (memberType == typeof(sbyte) || memberType == typeof(short) || memberType == typeof(int) || memberType == typeof(long) || memberType == typeof(ulong))
                            {
                                value = Expression.ConvertChecked(member, typeof(uint));
                            }
                            else if (memberType == typeof(bool))
                            {
                                value = Expression.Convert(member, typeof(uint));
                            }

                            break;
                        }

                    case 2:
                        {
                            // ushort
                            if (memberType == typeof(ushort))
                            {
                                value = member;
                            }

                            // As in the uint case, a ushort member matches no later branch and
                            // keeps the value set above.
                            if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                if (type == typeof(byte) || type == typeof(ushort))
                                {
                                    value = Expression.Convert(member, typeof(ushort));
                                }
                                else if (type == typeof(sbyte) || type == typeof(short) || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
                                {
                                    value = Expression.ConvertChecked(member, typeof(ushort));
                                }
                            }
                            else if (memberType == typeof(byte))
                            {
                                value = Expression.Convert(member, typeof(ushort));
                            }
                            else if (memberType == typeof(sbyte) || memberType == typeof(short) || memberType == typeof(int) || memberType == typeof(uint) || memberType == typeof(long) || memberType == typeof(ulong))
                            {
                                value = Expression.ConvertChecked(member, typeof(ushort));
                            }
                            else if (memberType == typeof(bool))
                            {
                                value = Expression.Convert(member, typeof(ushort));
                            }

                            break;
                        }

                    case 1:
                        {
                            // byte
                            if (memberType == typeof(byte))
                            {
                                // A byte member is returned as is. Width-1 results are single
                                // bytes, not arrays.
                                return member;
                            }

                            if (memberType.IsEnum)
                            {
                                var type = Enum.GetUnderlyingType(memberType);
                                if (type == typeof(byte))
                                {
                                    return Expression.Convert(member, typeof(byte));
                                }

                                if (type == typeof(sbyte) || type == typeof(short) || type == typeof(long) || type == typeof(int))
                                {
                                    // The checked conversion rejects anything outside 0..255: an
                                    // enum value of 300 or -1 throws, and 200 becomes 0xC8.
                                    return Expression.ConvertChecked(member, typeof(byte));
                                }
                            }
                            else if (memberType == typeof(sbyte) || memberType == typeof(short) || memberType == typeof(ushort) || memberType == typeof(long) || memberType == typeof(ulong) || memberType == typeof(int) || memberType == typeof(uint))
                            {
                                return Expression.ConvertChecked(member, typeof(byte));
                            }
                            else if (memberType == typeof(bool))
                            {
                                return Expression.Convert(member, typeof(byte));
                            }

                            break;
                        }
                }
            }

            if (value != null)
            {
                // GetBytes selects its overload from value's static type, so the array is 8, 4 or
                // 2 bytes long, in the platform's byte order.
                return Expression.Call(typeof(BitConverter), "GetBytes", null, value);
            }

            return null;
        }

        /// <summary>
        /// Builds the buffer index for shift + position. With no shift expression it is the
        /// constant position; with position 0 it is the shift expression itself; otherwise it is an
        /// Add node. For example, shift s with position 3 gives s + 3, and a null shift with
        /// position 3 gives the constant 3.
        /// </summary>
        private static Expression GetShift(Expression shift, int position)
        {
            if (shift == null)
            {
                return Expression.Constant(position);
            }

            if (position != 0)
            {
                return Expression.Add(shift, Expression.Constant(position));
            }

            return shift;
        }

        /// <summary>
        /// Emits statements that store an integer-like member at shift + position + i, least
        /// significant byte first, filling exactly sourceWidth bytes. Range checks come first and
        /// throw Exception with a formatted message. Shift is never changed here; the caller
        /// advances it. bool, DateTime, double and enums are first mapped to an integral
        /// expression. A double goes through DoubleToInt64Bits and is handled recursively as a long
        /// inside a block that declares the temporary. The method returns null only when the
        /// Exception(string) constructor lookup fails.
        /// </summary>
        public List<Expression> BindInteger(Expression expressionMember, Type memberType, int sourceWidth, bool signed, Expression bytes, Expression shift, int position = 0)
        {
            var expressions = new List<Expression>();
            var size = 0;
            var isNegative = false;
            // A bool becomes int 1 or 0 with size 1, and sourceWidth is forced to 2, so one data
            // byte is written plus one padding byte. Setting isNegative to true makes that padding
            // follow the sign-extension rule below.
            if (memberType == typeof(bool))
            {
                isNegative = true;
                size = 1;
                sourceWidth = 2;
                expressionMember = Expression.Condition(expressionMember, Expression.Constant(1), Expression.Constant(0));
            }
            else if (memberType == typeof(DateTime))
            {
                size = 8;
                isNegative = true;
                expressionMember = Expression.Property(expressionMember, "Ticks");
            }
            else if (memberType == typeof(double))
            {
                // The bit pattern is stored once in a block-scoped long, so the recursive call,
                // which reads the value several times, works on the temporary. The returned list
                // holds a single Block that declares it.
                var tempValue = Expression.Parameter(typeof(long), "double");
                expressionMember = Expression.Call(typeof(BitConverter), "DoubleToInt64Bits", null, expressionMember);
                expressions.Add(Expression.Assign(tempValue, expressionMember));
                expressions.AddRange(BindInteger(tempValue, typeof(long), sourceWidth, signed, bytes, shift, position));
                return new List<Expression> { Expression.Block(new[] { tempValue }, expressions) };
            }
            else if (memberType.IsEnum)
            {
                var type = Enum.GetUnderlyingType(memberType);
                // size is the underlying type's byte count, for example 4 for an int-backed enum,
                // and isNegative marks signed underlying types.
                size = Marshal.SizeOf(type);
                isNegative = (type == typeof(sbyte)) || (type == typeof(short)) || (type == typeof(int)) || (type == typeof(long));
                if (memberType != typeof(byte))
                {
                    // The comparisons and shifts emitted below need the numeric underlying type;
                    // Expression.LessThan and RightShift are not defined for enum operands.
                    expressionMember = Expression.Convert(expressionMember, type);
                }
            }
            else
            {
                // Marshal.SizeOf gives the unmanaged size: 1 for sbyte and byte, 2 for short and
                // ushort, 4 for int and uint, and 8 for long and ulong.
                size = Marshal.SizeOf(memberType);
                isNegative = (memberType == typeof(sbyte)) || (memberType == typeof(short)) || (memberType == typeof(int)) || (memberType == typeof(long));
            }

            var exceptionConstructor = typeof(Exception).GetConstructor(new[] { typeof(string) });
            if (exceptionConstructor == null)
            {
                return null;
            }

            // An unsigned field rejects any negative value. The lower-bound check in the else
            // branch only applies when the field is signed, or when the value type cannot be
            // negative.
            if ((!signed) && isNegative)
            {
                // Checking negative number =========================
                var zero = Convert.ChangeType(0, expressionMember.Type);
                // Zero is converted to the member's own type because Expression.LessThan needs
                // both operands of the same type.
                expressions.Add(Expression.IfThen(Expression.LessThan(expressionMember, Expression.Constant(zero)), Expression.Throw(Expression.New(exceptionConstructor, Expression.Call(typeof(string), "Format", null, Expression.Constant("Согласно протокола значение: '{0}' не может быть отрицательным."), Expression.Convert(expressionMember, typeof(object)))))));
            }
            else if ((isNegative) && (size > sourceWidth))
            {
                // Max size negative number =========================
                var startNegativeSize = Convert.ChangeType((long.MinValue >> ((8 - sourceWidth) * 8)), expressionMember.Type);
                // Lower bound for a signed field narrower than the value. An arithmetic right
                // shift of long.MinValue keeps the sign: width 2 gives long.MinValue >> 48 =
                // -32768, and width 1 gives -128. Anything smaller throws.
                expressions.Add(Expression.IfThen(Expression.LessThan(expressionMember, Expression.Constant(startNegativeSize)), Expression.Throw(Expression.New(exceptionConstructor, Expression.Call(typeof(string), "Format", null, Expression.Constant("Согласно протокола значение: '{0}' не может быть меньше чем: '" + startNegativeSize + "'."), Expression.Convert(expressionMember, typeof(object)))))));
            }

            // For a signed field, an upper check is needed when the value is wider than the field,
            // or equally wide but unsigned. A uint in 4 signed bytes gets max (1UL << 31) - 1 =
            // 2147483647, so 3000000000 throws. A signed value of equal width always fits, so it
            // gets no check.
            if (signed)
            {
                if ((size > sourceWidth) || ((size == sourceWidth) && (!isNegative)))
                {
                    // Max size positive number =========================
                    var endPositiveSize = Convert.ChangeType(((1UL << ((sourceWidth * 8) - 1)) - 1), expressionMember.Type);
                    expressions.Add(
                        Expression.IfThen(
                            Expression.GreaterThan(expressionMember, Expression.Constant(endPositiveSize)), 
                            Expression.Throw(
                                Expression.New(
                                    exceptionConstructor, 
                                    Expression.Call(
                                        typeof(string), 
                                        "Format", 
                                        null, 
                                        Expression.Constant("Согласно протокола значение: '{0}' не может быть больше чем: '" + endPositiveSize + "'."), 
                                        Expression.Convert(expressionMember, typeof(object))))))); 
                }
            }
            else if (size > sourceWidth)
            {
                // Max size positive number =========================
                var endPositiveSize = Convert.ChangeType(((1L << (sourceWidth * 8)) - 1), expressionMember.Type);
                // For an unsigned field narrower than the value, the max is 2^(8·width) - 1, for
                // example 65535 at width 2. An int of 70000 therefore throws before its high bytes
                // would be dropped.
                expressions.Add(
                    Expression.IfThen(
                        Expression.GreaterThan(expressionMember, Expression.Constant(endPositiveSize)), 
                        Expression.Throw(
                            Expression.New(
                                exceptionConstructor, 
                                Expression.Call(
                                    typeof(string), 
                                    "Format", 
                                    null, 
                                    Expression.Constant("Согласно протокола значение: '{0}' не может быть больше чем: '" + endPositiveSize + "'."), 
                                    Expression.Convert(expressionMember, typeof(object)))))));
            }

            // Copies min(size, sourceWidth) bytes; the range checks above guarantee the dropped
            // high bytes carry no information. For example, 4660 (0x1234) in width 2 writes 0x34
            // and then 0x12.
            for (int i = 0; i < ((size < sourceWidth) ? size : sourceWidth); ++i)
            {
                Expression variableBytes = Expression.RightShift(expressionMember, Expression.Constant((8 * i)));
                // Byte 0 uses the value directly, since a shift by 0 changes nothing. The
                // unchecked Convert to byte keeps only the low 8 bits of each shifted value.
                if (i == 0)
                {
                    variableBytes = expressionMember;
                }

                expressions.Add(Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + i)), Expression.Convert(variableBytes, typeof(byte))));
            }

            // When the value is narrower than the field, the remaining bytes up to sourceWidth are
            // filled.
            if (size < sourceWidth)
            {
                if (signed && isNegative)
                {
                    var trueBlock = new List<Expression>();
                    var elseBlock = new List<Expression>();
                    for (var i = size; i < sourceWidth; ++i)
                    {
                        trueBlock.Add(Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + i)), Expression.Constant(((byte)255))));
                        elseBlock.Add(Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + i)), Expression.Constant(((byte)0))));
                    }

                    var check0 = Convert.ChangeType(0, expressionMember.Type);
                    // Sign extension is decided at run time: a negative value fills 0xFF and any
                    // other value fills 0x00. An sbyte of -5 in width 4 gives FB FF FF FF, and 5
                    // gives 05 00 00 00. A single padding statement is used directly instead of a
                    // one-item block.
                    expressions.Add(
                        Expression.IfThenElse(
                            Expression.LessThan(expressionMember, Expression.Constant(check0)), 
                            trueBlock.Count > 1 ? Expression.Block(trueBlock) : trueBlock[0], 
                            elseBlock.Count > 1 ? Expression.Block(elseBlock) : elseBlock[0]));
                }
                else
                {
                    // Values from unsigned types, or bound for unsigned fields, are zero-extended:
                    // ushort 0x0102 in 4 bytes gives 02 01 00 00.
                    var block = new List<Expression>();
                    for (var i = size; i < sourceWidth; ++i)
                    {
                        block.Add(Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + i)), Expression.Constant(((byte)0))));
                    }

                    expressions.AddRange(block);
                }
            }

            return expressions;
        }

        /// <summary>
        /// Converts any member type to double with Expression.Convert, which throws while the tree
        /// is being built if no conversion exists. It returns the 8 bytes from
        /// BitConverter.GetBytes.
        /// </summary>
        private static Expression Double(Expression member, Type memberType)
        {
            if (memberType != typeof(double))
            {
                member = Expression.Convert(member, typeof(double));
            }

            return Expression.Call(typeof(BitConverter), "GetBytes", null, member);
        }

        /// <summary>
        /// Produces a block whose value is a new 16-byte array filled from decimal.GetBits. The
        /// four 32-bit parts (low, middle, high, flags) are each turned into 4 bytes and copied to
        /// offsets 0, 4, 8 and 12. The array variable is local to the block, so each evaluation
        /// allocates a fresh one. Non-decimal members yield null.
        /// </summary>
        private static Expression Decimal(Expression member, Type memberType)
        {
            if (memberType == typeof(decimal))
            {
                var decimalBytes = Expression.Parameter(typeof(byte[]), "decimalBytes");
                var decimalBits = Expression.Parameter(typeof(int[]), "decimalBits");
                var getConstructor = typeof(byte[]).GetConstructor(new[] { typeof(int) });
                if (getConstructor == null)
                {
                    throw new Exception("Did not find constructor for 'byte[]'.");
                }

                return Expression.Block(
                    new[] { decimalBytes, decimalBits }, 
                    new Expression[]
                        {
                            Expression.Assign(decimalBytes, Expression.New(getConstructor, Expression.Constant(16))),
                            Expression.Assign(decimalBits, Expression.Call(typeof(decimal), "GetBits", null, member)),
                            Expression.Call(
                                typeof(Buffer), 
                                "BlockCopy", 
                                null, 
                                Expression.Call(typeof(BitConverter), "GetBytes", null, Expression.ArrayAccess(decimalBits, Expression.Constant(0))), 
                                Expression.Constant(0), 
                                decimalBytes, 
                                Expression.Constant(0), 
                                Expression.Constant(4)),
                            Expression.Call(
                                typeof(Buffer), 
                                "BlockCopy", 
                                null, 
                                Expression.Call(
                                    typeof(BitConverter), 
                                    "GetBytes", 
                                    null, 
                                    Expression.ArrayAccess(decimalBits, Expression.Constant(1))), 
                                Expression.Constant(0), 
                                decimalBytes, 
                                Expression.Constant(4), 
                                Expression.Constant(4)),
                            Expression.Call(
                                typeof(Buffer), 
                                "BlockCopy", 
                                null, 
                                Expression.Call(
                                    typeof(BitConverter), 
                                    "GetBytes", 
                                    null, 
                                    Expression.ArrayAccess(decimalBits, Expression.Constant(2))), 
                                Expression.Constant(0), 
                                decimalBytes, 
                                Expression.Constant(8), 
                                Expression.Constant(4)),
                            Expression.Call(
                                typeof(Buffer), 
                                "BlockCopy", 
                                null, 
                                Expression.Call(
                                    typeof(BitConverter), 
                                    "GetBytes", 
                                    null, 
                                    Expression.ArrayAccess(decimalBits, Expression.Constant(3))), 
                                Expression.Constant(0), 
                                decimalBytes, 
                                Expression.Constant(12), 
                                Expression.Constant(4)),
                            decimalBytes
                        });
            }

            return null;
        }

        /// <summary>
        /// A DateTime member is written as the 8 bytes of its Ticks. long and ulong members are
        /// taken as ticks already and written as they are. Other types yield null.
        /// </summary>
        private static Expression DateTime(Expression member, Type memberType)
        {
            if (memberType == typeof(DateTime))
            {
                return Expression.Call(typeof(BitConverter), "GetBytes", null, Expression.Property(member, "Ticks"));
            }

            if (memberType == typeof(long) || memberType == typeof(ulong))
            {
                return Expression.Call(typeof(BitConverter), "GetBytes", null, member);
            }

            return null;
        }

        /// <summary>
        /// Handles enum-marked rows whose source type matched nothing else. It covers enum, int and
        /// byte members: enums at widths 4, 2 and 1, and int and byte members also at width 8. It
        /// returns GetBytes of the chosen type, or a lone byte for width 1. Every other
        /// combination, width 3 included, gives null.
        /// </summary>
        private static Expression BindEnum(Expression member, int sourceWidth, Type memberType)
        {
            Expression value = null;

            if (memberType.IsEnum)
            {
                var type = Enum.GetUnderlyingType(memberType);
                switch (sourceWidth)
                {
                    case 4:
                        {
                            if (type == typeof(int))
                            {
                                value = Expression.Convert(member, typeof(int));
                            }

                            if (type == typeof(sbyte) || type == typeof(byte))
                            {
                                // A one-byte enum in a four-byte field is widened to int, so it
                                // produces four bytes.
                                value = Expression.Convert(member, typeof(int));
                            }

                            if (type == typeof(ushort))
                            {
                                value = Expression.ConvertChecked(member, typeof(int));
                            }

                            break;
                        }

                    case 2:
                        {
                            if (type == typeof(short))
                            {
                                value = Expression.Convert(member, typeof(short));
                            }

                            if (type == typeof(ushort))
                            {
                                // A ushort-backed enum keeps its unsigned type, so GetBytes still
                                // yields two bytes and values up to 65535 pass unchanged.
                                value = Expression.Convert(member, typeof(ushort));
                            }

                            break;
                        }

                    case 1:
                        {
                            if (type == typeof(byte))
                            {
                                return Expression.Convert(member, typeof(byte));
                            }

                            if (type == typeof(sbyte))
                            {
                                // An unchecked conversion keeps the bit pattern, so an
                                // sbyte-backed value of -2 becomes 0xFE.
                                return Expression.Convert(member, typeof(byte));
                            }

                            if (type == typeof(int))
                            {
                                // An int-backed enum must hold 0..255 at run time; other values
                                // throw OverflowException.
                                return Expression.ConvertChecked(member, typeof(byte));
                            }

                            break;
                        }
                }
            }
            else if (memberType == typeof(int))
            {
                switch (sourceWidth)
                {
                    case 4:
                        {
                            value = Expression.Convert(member, typeof(int));
                            break;
                        }

                    case 2:
                        {
                            // An int in a two-byte field is checked: 40000 throws, and -40 becomes
                            // short -40, which GetBytes writes as D8 FF on a little-endian
                            // platform.
                            value = Expression.ConvertChecked(member, typeof(short));
                            break;
                        }

                    case 1:
                        {
                            return Expression.ConvertChecked(member, typeof(byte));
                        }

                    case 8:
                        {
                            value = Expression.Convert(member, typeof(long));
                            break;
                        }

                    case 3:
                        {
                            break;
                        }
                }
            }
            else if (memberType == typeof(byte))
            {
                switch (sourceWidth)
                {
                    case 1:
                        {
                            return Expression.Convert(member, typeof(byte));
                        }

                    case 2:
                        {
                            value = Expression.Convert(member, typeof(short));
                            break;
                        }

                    case 4:
                        {
                            value = Expression.Convert(member, typeof(int));
                            break;
                        }

                    case 8:
                        {
                            value = Expression.Convert(member, typeof(long));
                            break;
                        }

                    case 3:
                        {
                            break;
                        }
                }
            }

            return value != null ? Expression.Call(typeof(BitConverter), "GetBytes", null, value) : null;
        }

        /// <summary>
        /// Emits a presence-flagged UTF-8 string. A negative maxSize means no limit. The method
        /// returns null only if the Exception(string) constructor lookup fails.
        /// </summary>
        public Expression String(Expression expressionMember, Type memberType, int maxSize, Expression bytes, Expression shift, int position = 0)
        {
            var exceptionConstructor = typeof(Exception).GetConstructor(new[] { typeof(string) });
            if (exceptionConstructor == null)
            {
                return null;
            }

            if (maxSize < 0)
            {
                maxSize = int.MaxValue;
            }

            var memberName = string.Empty;
            var mem = expressionMember as MemberExpression;
            if (mem != null)
            {
                // memberName is used only in the error text; for a non-member expression it stays
                // empty.
                memberName = string.Format("{0}.{1}", mem.Member.DeclaringType, mem.Member.Name);
            }

            var size = Expression.Parameter(typeof(int), "Length");
            var checkNull = Expression.Equal(Expression.Constant(null, typeof(string)), expressionMember);
            var nullValue = Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(0))));

            // A null string writes a single 0 at shift + position and leaves shift unchanged.
            // Otherwise it writes 1 there and encodes the text straight into bytes from offset +3;
            // GetBytes returns the count of bytes written, so "é" counts 2. That count goes at +1
            // (low byte) and +2 (high byte), and shift grows by count + 2. The size check runs
            // after encoding, so the bytes are already in the buffer when it throws. Example:
            // "abc" at shift 10 with position 0 writes 1 at 10, 3 and 0 at 11–12, and the text at
            // 13–15, leaving shift at 15.
            return Expression.IfThenElse(
                checkNull, 
                nullValue, 
                Expression.Block(
                    new[] { size }, 
                    new Expression[]
                        {
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(1)))),
                            Expression.Assign(size, Expression.Call(Expression.Constant(Encoding.UTF8), "GetBytes", null, expressionMember, Expression.Constant(0), Expression.Property(expressionMember, "Length"), bytes, GetShift(shift, position + 3))),
                            Expression.IfThen(
                                Expression.GreaterThan(size, Expression.Constant(maxSize)), 
                                Expression.Throw(
                                    Expression.New(
                                        exceptionConstructor, 
                                        Expression.Call(
                                            typeof(string), 
                                            "Format", 
                                            null, 
                                            Expression.Constant("This value: '{0}'[{1}(" + memberName + ")] has big size. Should be '" + maxSize + "'."), 
                                            Expression.Convert(expressionMember, typeof(object)), 
                                            Expression.Convert(size, typeof(object)))))), 
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 1)), Expression.Convert(size, typeof(byte))),
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 2)), Expression.Convert(Expression.RightShift(size, Expression.Constant(8)), typeof(byte))),
                            Expression.AddAssign(shift, Expression.Add(size, Expression.Constant(2)))
                        }));
        }

        /// <summary>
        /// Uses the same layout as String, for raw bytes. The flag goes at shift + position, the
        /// length as two bytes from BitConverter.GetBytes((ushort)length) at +1, and the data is
        /// copied with Buffer.BlockCopy from +3. Shift then grows by length + 2. A null array
        /// writes 0 and leaves shift alone. The length cast is unchecked, so only arrays of up to
        /// 65535 bytes have their length stored exactly.
        /// </summary>
        public Expression ByteArray(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0)
        {
            var bytesValue = Expression.Parameter(typeof(byte[]), "String");
            var size = Expression.Parameter(typeof(int), "Length");
            var check = Expression.Equal(Expression.Constant(null, typeof(byte[])), expressionMember);
            var nullAssign = Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(0))));
            return Expression.IfThenElse(
                check, 
                nullAssign, 
                Expression.Block(
                    new[] { bytesValue, size }, 
                    new Expression[]
                        {
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(1)))),
                            Expression.Assign(size, Expression.Property(expressionMember, "Length")),
                            Expression.Call(typeof(Buffer), "BlockCopy", null, Expression.Call(typeof(BitConverter), "GetBytes", null, Expression.Convert(size, typeof(ushort))), Expression.Constant(0), bytes, GetShift(shift, position + 1), Expression.Constant(2)),
                            Expression.Call(typeof(Buffer), "BlockCopy", null, expressionMember, Expression.Constant(0), bytes, GetShift(shift, position + 3), size), 
                            Expression.AddAssign(shift, Expression.Add(size, Expression.Constant(2)))
                        }));
        }

        /// <summary>
        /// Defers to the static WriteVariant at run time. The call is resolved by method name, so
        /// renaming or overloading that method breaks tree building. shift is bound to a ref
        /// parameter, so it must be a writable expression such as a ParameterExpression, and the
        /// helper's changes to it persist after the call.
        /// </summary>
        public Expression Variant(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0)
        {
            return Expression.Call(typeof(Converting), "WriteVariant", null, expressionMember, bytes, shift, Expression.Constant(position));
        }

        /// <summary>
        /// Writes a counted list. A null or empty list becomes a single 0 byte and leaves shift
        /// unchanged. Otherwise it writes 1, the count as two bytes, and then each item through
        /// WriteVariant.
        /// </summary>
        public static void WriteVariants(List<object> objects, byte[] bytes, ref int shift, int position)
        {
            if ((objects == null) || (objects.Count == 0))
            {
                bytes[shift + position] = 0;
                return;
            }

            bytes[shift + position] = 1;
            Array.Copy(BitConverter.GetBytes((ushort)objects.Count), 0, bytes, shift + position + 1, 2);
            // shift is kept on the last byte written: it moves 2 to sit on the count's high byte,
            // and each loop pass steps one byte forward before the item writes its tag there. For
            // the list {5} from shift 0, the flag goes at 0, the count at 1–2, tag 1 at 3 and the
            // int at 4–7, ending with shift at 7.
            shift += 2;
            foreach (var obj in objects)
            {
                ++shift;
                WriteVariant(obj, bytes, ref shift, position);
            }
        }

        /// <summary>
        /// Writes a type tag at shift + position and the value after it, leaving shift on the last
        /// byte written. position is added on entry and removed at the end, so it only offsets the
        /// writes. Tags are 1 int, 2 string, 3 DateTime ticks, 4 double, 5 uint, 6 long, 7 ulong, 9
        /// byte[] and 10 bool; any other type throws NotImplementedException. Multi-byte values use
        /// BitConverter byte order.
        /// </summary>
        public static void WriteVariant(object obj, byte[] bytes, ref int shift, int position = 0)
        {
            shift += position;
            if (obj == null)
            {
                // null
                bytes[shift] = 2;
                // null is encoded as the string tag with its presence byte set to 0. shift moves
                // by 1, onto that byte.
                bytes[shift + 1] = 0;
                ++shift;
            }
            else
            {
                var type = obj.GetType();
                if (type == typeof(int))
                {
                    bytes[shift] = 1;
                    Array.Copy(BitConverter.GetBytes((int)obj), 0, bytes, shift + 1, 4);
                    shift += 4;
                }
                else if (type == typeof(string))
                {
                    bytes[shift] = 2;
                    bytes[shift + 1] = 1;
                    // The UTF-8 byte count is stored as a ushort at +2..+3 and the data from +4.
                    // shift += 3 + length lands on the last data byte. For "hi" at s: tag at s, 1
                    // at s+1, 2 and 0 at s+2..s+3, the text at s+4..s+5, and shift ends at s+5.
                    var data = Encoding.UTF8.GetBytes((string)obj);
                    Array.Copy(BitConverter.GetBytes((ushort)data.Length), 0, bytes, shift + 2, 2);
                    Array.Copy(data, 0, bytes, shift + 4, data.Length);
                    shift += 3 + data.Length;
                }
                else if (type == typeof(DateTime))
                {
                    bytes[shift] = 3;
                    Array.Copy(BitConverter.GetBytes(((DateTime)obj).Ticks), 0, bytes, shift + 1, 8);
                    shift += 8;
                }
                else if (type == typeof(double))
                {
                    bytes[shift] = 4;
                    Array.Copy(BitConverter.GetBytes((double)obj), 0, bytes, shift + 1, 8);
                    shift += 8;
                }
                else if (type == typeof(uint))
                {
                    bytes[shift] = 5;
                    Array.Copy(BitConverter.GetBytes((uint)obj), 0, bytes, shift + 1, 4);
                    shift += 4;
                }
                else if (type == typeof(long))
                {
                    bytes[shift] = 6;
                    Array.Copy(BitConverter.GetBytes((long)obj), 0, bytes, shift + 1, 8);
                    shift += 8;
                }
                else if (type == typeof(ulong))
                {
                    bytes[shift] = 7;
                    Array.Copy(BitConverter.GetBytes((ulong)obj), 0, bytes, shift + 1, 8);
                    shift += 8;
                }
                else if (type == typeof(byte[]))
                {
                    bytes[shift] = 9;
                    var length = ((byte[])obj).Length;
                    // An empty array advances shift by 3 and copies nothing, which matches
                    // VariantSize's 3 + 0.
                    if (length == 0)
                    {
                        bytes[shift + 1] = 1;
                        shift += 3;
                    }
                    else
                    {
                        bytes[shift + 1] = 1;
                        Array.Copy(BitConverter.GetBytes((ushort)length), 0, bytes, shift + 2, 2);
                        Array.Copy((byte[])obj, 0, bytes, shift + 4, length);
                        shift += 3 + length;
                    }
                }
                else if (type == typeof(bool))
                {
                    bytes[shift] = 10;
                    // A bool is a single 1 or 0 byte after the tag, so shift moves by one.
                    bytes[shift + 1] = (bool)obj ? (byte)1 : (byte)0;
                    ++shift;
                }
                else
                {
                    throw new NotImplementedException("Write unknown parameter type " + type);
                }
            }

            // Removes the position offset, so the caller sees shift advanced only by the data
            // written.
            shift -= position;
        }

        /// <summary>
        /// Works like Variant, but for a whole list through WriteVariants. The member expression
        /// must be typed List&lt;object&gt; for the call to bind.
        /// </summary>
        public Expression ListOfVariants(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0)
        { 
            return Expression.Call(typeof(Converting), "WriteVariants", null, expressionMember, bytes, shift, Expression.Constant(position));
        }

        /// <summary>
        /// Returns how far WriteVariant moves shift for obj, which is the payload length without
        /// the tag byte. That is 1 for null and bool, 4 for int and uint, 8 for DateTime, double,
        /// long and ulong, 3 + the UTF-8 byte count for strings, and 3 + length for byte arrays.
        /// For example, "hi" gives 5. Unknown types throw, just as the writer does.
        /// </summary>
        public static int VariantSize(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            var type = obj.GetType();
            if (type == typeof(int))
            {
                return 4;
            }

            if (type == typeof(string))
            {
                return 3 + Encoding.UTF8.GetBytes((string)obj).Length;
            }

            if (type == typeof(DateTime) || type == typeof(double) || type == typeof(long) || type == typeof(ulong))
            {
                return 8;
            }
            
            if (type == typeof(uint))
            {
                return 4;
            }
            
            if (type == typeof(bool))
            {
                return 1;
            }

            if (type == typeof(byte[]))
            {
                return 3 + ((byte[])obj).Length;
            }
            
            throw new NotImplementedException("Write unknown parameter type " + type);
        }

        /// <summary>
        /// Binds VariantSize by name; the argument expression must be typed object.
        /// </summary>
        public Expression GetVariantSize(Expression expressionMember)
        {
            return Expression.Call(typeof(Converting), "VariantSize", null, expressionMember);
        }

        /// <summary>
        /// Matches WriteVariants' change to shift: 2 for the count bytes, 1 per item for the step
        /// onto its tag, plus each payload size. Null or empty gives 0, just as the writer then
        /// leaves shift unchanged. For {5, "hi"}: 2 + 2 + 4 + 5 = 13, and writing from s ends with
        /// shift at s + 13.
        /// </summary>
        public static int ListOfVariantSize(List<object> objects)
        {
            if ((objects == null) || (objects.Count == 0))
            {
                return 0;
            }

            return 2 + objects.Count + objects.Sum(obj => VariantSize(obj));
        }

        public Expression GetListOfVariantsSize(Expression expressionMember)
        { 
            return Expression.Call(typeof(Converting), "ListOfVariantSize", null, expressionMember);
        }

        /// <summary>
        /// Writes 7 bits per byte, lowest group first, with the high bit set on every byte except
        /// the last. Negative ints are reinterpreted as uint and take 5 bytes. For example, 300 is
        /// written as 0xAC then 0x02. shift ends on the last byte written, so for 300 written from
        /// shift s it becomes s + 1.
        /// </summary>
        public static void WriteVarInt(int value, byte[] bytes, ref int shift, int position)
        {
            int offset = shift + position;
            uint num = (uint)value;
            while (num >= 128u)
            {
                bytes[offset++] = (byte)(num | 128u);
                num = num >> 7;
            }

            bytes[offset] = (byte)num;
            shift = offset - position;
        }

        /// <summary>
        /// Binds WriteVarInt by name; the member must be an int expression and shift a writable
        /// one.
        /// </summary>
        public Expression VarInt(Expression expressionMember, Type memberType, Expression bytes, Expression shift, int position = 0)
        {
            return Expression.Call(typeof(Converting), "WriteVarInt", null, expressionMember, bytes, shift, Expression.Constant(position));
        }

        /// <summary>
        /// Counts the bytes that carry the continuation bit, which equals how far WriteVarInt moves
        /// shift: one less than the bytes written. It gives 0 for 0..127, 1 for 300, and 4 for any
        /// negative number.
        /// </summary>
        public static int VarIntSize(int value)
        {
            int size = 0;
            for (uint num = (uint)value; num >= 128; num >>= 7)
            {
                ++size;    
            }

            return size;
        }
        
        /// <summary>
        /// Binds VarIntSize by name for use in the size pass.
        /// </summary>
        public Expression GetVarIntSize(Expression expressionMember)
        {
            return Expression.Call(typeof(Converting), "VarIntSize", null, expressionMember);
        }

        /// <summary>
        /// Emits a loop that serializes each element of an array, List&lt;T&gt;,
        /// LinkedList&lt;T&gt; (or a direct subclass) or IList&lt;T&gt; member as a nested message.
        /// The header is a flag byte followed by the element count, low byte then high byte; a null
        /// member gets only a 0 flag. For each element the item variable is loaded, an optional
        /// bit-mask header is written, and then the caller's member expressions run. Shift then
        /// moves past the mask header or by the fixed itemSize.
        /// </summary>
        public Expression Message(Expression expressionMember, Type memberType, BitMask bitMask, ParameterExpression item, int itemSize, int maxSize, ICollection<Expression> members, Expression bytes, Expression shift, int position = 0)
        {
            var indexOfArray = Expression.Parameter(typeof(int), "indexOfArray");
            // The index increment sits inside the element access, so each load of item also
            // advances indexOfArray, and the loop test compares the advanced index. indexOfArray
            // starts at 0 because block variables get their default value.
            var postIncrement = Expression.PostIncrementAssign(indexOfArray);
            Expression size;
            Expression lepress;
            if (memberType.IsArray)
            {
                size = Expression.Property(expressionMember, "Length");
                lepress = Expression.ArrayAccess(expressionMember, postIncrement);
            }
            else if (memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(List<>)))
            {
                size = Expression.Property(expressionMember, "Count");
                lepress = Expression.Call(expressionMember, "get_Item", null, postIncrement);
            }
            else if (memberType.IsGenericType && ((memberType.GetGenericTypeDefinition() == typeof(LinkedList<>)) || ((memberType.BaseType != null) && (memberType.BaseType.GetGenericTypeDefinition() == typeof(LinkedList<>)))))
            {
                size = Expression.Property(expressionMember, "Count");
                // ElementAt on a linked list walks from the head each time, so reaching element i
                // costs i steps.
                lepress = Expression.Call(typeof(Enumerable), "ElementAt", new[] { item.Type }, expressionMember, postIncrement);
            }
            else if (memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(IList<>)))
            {
                // For IList<T>, the Count property comes from ICollection<T>, which is found with
                // GetInterface by its generic name.
                size = Expression.Property(Expression.Convert(expressionMember, memberType.GetInterface("ICollection`1", true)), "Count");
                lepress = Expression.Call(expressionMember, "get_Item", null, postIncrement);
            }
            else
            {
                // Unsupported member types get a constant count of 0 and a default item, so the
                // header says 0 and the loop body never runs.
                size = Expression.Constant(0);
                lepress = Expression.Default(item.Type);
            }

            var sizeValue = Expression.Parameter(typeof(int), "sizeOfArray");
            var checkLabel = Expression.Label(typeof(void));
            var parameters = new List<ParameterExpression> { item, sizeValue, indexOfArray };
            var messageBlock = new List<Expression> { Expression.Assign(item, lepress) };
            // With a bit mask, the item's SerializeMask is handed to the mask for initialisation.
            // The field count goes at bytes[shift] and each mask variable in the bytes after it;
            // shift then moves past those Size + 1 bytes. These writes ignore position.
            if (bitMask != null)
            {
                parameters.AddRange(bitMask.GetVariables());
                var expressionSerializeMask = (Expression)Expression.PropertyOrField(item, "SerializeMask");
                messageBlock.Add(bitMask.GetInitSerialization(expressionSerializeMask));
                messageBlock.Add(Expression.Assign(Expression.ArrayAccess(bytes, shift), Expression.Constant(bitMask.FieldsCount)));
                int byteNumber = 1;
                // byteNumber is captured by the lambda and incremented as AddRange enumerates the
                // projection, so the mask variables land at shift + 1, shift + 2, and so on.
                messageBlock.AddRange(bitMask.GetVariables().Select(byteMask => Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, byteNumber++)), byteMask)));
                messageBlock.Add(Expression.AddAssign(shift, Expression.Constant(bitMask.Size + 1)));
            }

            // members are expressions built by the caller and spliced into the loop body, so they
            // can refer to item.
            messageBlock.AddRange(members);
            if (bitMask == null)
            {
                messageBlock.Add(Expression.AddAssign(shift, Expression.Constant(itemSize)));
            }

            // A positive maxSize caps the count in both the header and the loop. For example, 300
            // elements with maxSize 255 write a count of 255 (FF 00) and serialize only the first
            // 255.
            if (maxSize > 0)
            {
                size = Expression.Condition(Expression.GreaterThan(size, Expression.Constant(maxSize)), Expression.Constant(maxSize), size);
            }

            var check = Expression.Equal(Expression.Constant(null), expressionMember);
            var nullValue = Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(0))));
            // sizeValue is assigned before the header bytes are written, so the header and the
            // loop bound use the same value. With a mask, shift moves past position and the 3
            // header bytes before the loop. Without one, the per-item itemSize advances are
            // followed by 2 more for the count bytes.
            return Expression.IfThenElse(
                check, 
                nullValue, 
                Expression.Block(
                    parameters, 
                    new Expression[]
                        {
                            Expression.Assign(sizeValue, size),
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(1)))),
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 1)), Expression.Convert(sizeValue, typeof(byte))),
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 2)), Expression.Convert(Expression.RightShift(sizeValue, Expression.Constant(8)), typeof(byte))),
                            bitMask != null ? (Expression)Expression.AddAssign(shift, Expression.Constant(position + 3)) : Expression.Empty(),
                            Expression.Loop(
                                Expression.IfThenElse(
                                    Expression.LessThan(indexOfArray, sizeValue), 
                                    Expression.Block(messageBlock), 
                                    Expression.Break(checkLabel)), 
                                checkLabel),
                            bitMask != null ? Expression.Empty() : (Expression)Expression.AddAssign(shift, Expression.Constant(2))
                        }));
        }

        /// <summary>
        /// Serializes an array, List&lt;T&gt; or IList&lt;T&gt; member; other member types return
        /// null. Class or interface elements are delegated to labelManager.AddItemLabel after a
        /// flag-and-count header. Value elements are written inline by a loop, one fixed-size slot
        /// each, after a flag byte and a two-byte count.
        /// </summary>
        public Expression ListOfTypes(MapRow mapRow, ILabelManager labelManager, Expression entity, Expression expressionMember, Type memberType, Expression start, Expression bytes, Expression shift, int position = 0)
        {
            var indexOfArray = Expression.Parameter(typeof(int), "indexOfArray");
            var postIncrement = Expression.PostIncrementAssign(indexOfArray);
            Expression size;
            Expression lepress;
            Type elementType;
            if (memberType.IsArray)
            {
                size = Expression.PropertyOrField(expressionMember, "Length");
                lepress = Expression.ArrayAccess(expressionMember, postIncrement);
                elementType = memberType.GetElementType();
            }
            else if (memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(List<>)))
            {
                size = Expression.PropertyOrField(expressionMember, "Count");
                lepress = Expression.Call(expressionMember, "get_Item", null, postIncrement);
                elementType = memberType.GetGenericArguments()[0];
            }
            else if (memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(IList<>)))
            {
                size = Expression.Property(Expression.Convert(expressionMember, memberType.GetInterface("ICollection`1", true)), "Count");
                lepress = Expression.Call(expressionMember, "get_Item", null, postIncrement);
                elementType = memberType.GetGenericArguments()[0];
            }
            else
            {
                return null;
            }

            if (elementType.IsClass || elementType.IsInterface)
            {
                // Builds "Type.Member" from the collection under a Count or Length access:
                // x.Items.Count gives the declaring type's name plus ".Items". On the IList<T>
                // path the access is wrapped in a Convert, so the name is null there.
                var name = new Func<Expression, string>(
                    expr =>
                        {
                            string memName = null;
                            var member = expr as MemberExpression;
                            if (member != null)
                            {
                                var memberExpress = member.Expression as MemberExpression;
                                if (memberExpress != null)
                                {
                                    if (memberExpress.Member.DeclaringType != null)
                                    {
                                        memName = string.Format("{0}.{1}", memberExpress.Member.DeclaringType.Name, memberExpress.Member.Name);
                                    }
                                }
                            }

                            return memName;
                        });
                // The header is written relative to shift, and then shift moves by position + 3,
                // so AddItemLabel's expressions start just after the header.
                var exprs = new List<Expression>
                                           { 
                                               Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(1)))),
                                               Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 1)), Expression.Convert(size, typeof(byte))),
                                               Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 2)), Expression.Convert(Expression.RightShift(size, Expression.Constant(8)), typeof(byte))),
                                               Expression.AddAssign(shift, Expression.Constant(position + 3))
                                           };
                exprs.AddRange(labelManager.AddItemLabel(name(size), entity, size, indexOfArray, lepress, start));
                // A null collection writes 0 and moves shift past position and the flag byte.
                // indexOfArray is declared here because AddItemLabel's expressions use it.
                return Expression.Block(
                    new[] { indexOfArray }, 
                    new Expression[]
                        { 
                            Expression.IfThenElse(
                                Expression.Equal(expressionMember, Expression.Constant(null)), 
                                Expression.Block(
                                    Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(0)))), 
                                    Expression.AddAssign(shift, Expression.Constant(position + 1))), 
                                Expression.Block(exprs)) 
                        });
            }

            var elementSize = Marshal.SizeOf(elementType);
            // Marshal.SizeOf(bool) is 4, so bool is overridden to a single byte holding 1 or 0.
            if (elementType == typeof(bool))
            {
                elementSize = 1;
                lepress = Expression.Condition(lepress, Expression.Constant(((byte)(1))), Expression.Constant(((byte)(0))));
            }

            // When the map row width differs from the element size, only width 1 is handled:
            // elements are narrowed with an unchecked Convert to byte, which keeps the low 8 bits
            // (300 becomes 44). Other mismatched widths keep the element's own size.
            if (elementSize != mapRow.Width)
            {
                switch (mapRow.Width)
                {
                    case 1:
                        {
                            lepress = Expression.Convert(lepress, typeof(byte));
                            elementSize = 1;
                            break;
                        }
                }
            }

            Expression checkBlock;
            // Each element goes to shift + position + 1, and then shift moves by the element size,
            // so shift stays on the last written byte. Single bytes are assigned directly, 16-byte
            // elements go through Decimal's array, and all others go through
            // BitConverter.GetBytes.
            if (elementSize == 1)
            {
                checkBlock = Expression.Block(
                    Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position + 1)), Expression.Convert(lepress, typeof(byte))),
                    Expression.PostIncrementAssign(shift));
            }
            else if (elementSize == 16)
            {
                checkBlock = Expression.Block(
                    Expression.Call(typeof(Buffer), "BlockCopy", null, Decimal(lepress, typeof(decimal)), Expression.Constant(0), bytes, GetShift(shift, position + 1), Expression.Constant(elementSize)),
                    Expression.AddAssign(shift, Expression.Constant(elementSize)));
            }
            else
            {
                checkBlock = Expression.Block(
                    Expression.Call(typeof(Buffer), "BlockCopy", null, Expression.Call(typeof(BitConverter), "GetBytes", null, lepress), Expression.Constant(0), bytes, GetShift(shift, position + 1), Expression.Constant(elementSize)),
                    Expression.AddAssign(shift, Expression.Constant(elementSize)));
            }

            var count = Expression.Parameter(typeof(int), "sizeOfArray");
            var checkLabel = Expression.Label(typeof(void));
            var check = Expression.Equal(Expression.Constant(null), expressionMember);
            var nullValue = Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(0))));
            // count is read once into a variable, so the header and the loop bound agree. Tracing
            // two ints from shift s with position 0: the flag goes at s, the count at s+1..s+2,
            // and shift becomes s+2. The first int goes at s+3..s+6 and the second at s+7..s+10,
            // leaving shift at s+10. A null collection writes only the 0 flag and leaves shift
            // unchanged.
            return Expression.IfThenElse(
                check, 
                nullValue, 
                Expression.Block(
                    new[] { count, indexOfArray }, 
                    new Expression[]
                        {
                            Expression.Assign(count, size),
                            Expression.Assign(Expression.ArrayAccess(bytes, GetShift(shift, position)), Expression.Constant(((byte)(1)))),
                            Expression.Call(typeof(Buffer), "BlockCopy", null, Expression.Call(typeof(BitConverter), "GetBytes", null, Expression.Convert(count, typeof(ushort))), Expression.Constant(0), bytes, GetShift(shift, position + 1), Expression.Constant(2)),
                            Expression.AddAssign(shift, Expression.Constant(2)),
                            Expression.Loop(
                                Expression.IfThenElse(
                                    Expression.LessThan(indexOfArray, count), 
                                    checkBlock, 
                                    Expression.Break(checkLabel)), 
                                checkLabel),
                        }));
        }

        /// <summary>
        /// Writes a nested entity through labelManager.AddLabel, naming it "DeclaringType.Member"
        /// when the expression is a member access. For a non-null entity, shift first moves by
        /// position, so the label code starts at the field. For a null one, nothing is written and
        /// shift only moves by position + 2.
        /// </summary>
        public IList<Expression> Entity(ILabelManager labelManager, Expression currentEntity, Expression expressionMember, Expression start, Expression bytes, Expression shift, int position = 0)
        {
            string memName = null;
            var member = expressionMember as MemberExpression;
            if (member != null)
            {
                if (member.Member.DeclaringType != null)
                {
                    memName = string.Format("{0}.{1}", member.Member.DeclaringType.Name, member.Member.Name);
                }
            }

            var exprs = new List<Expression>();
            if (position != 0)
            {
                exprs.Add(Expression.AddAssign(shift, Expression.Constant(position)));
            }

            exprs.AddRange(
                labelManager.AddLabel(
                    memName, 
                    currentEntity, 
                    expressionMember, 
                    start));
            var result = new List<Expression>
                {
                    Expression.IfThenElse(
                        Expression.NotEqual(expressionMember, Expression.Constant(null)),
                        Expression.Block(exprs),
                        Expression.AddAssign(shift, Expression.Constant(position + 2)))
                };
            return result;
        }

        /// <summary>
        /// Size-pass counterpart of Entity: a non-null entity contributes whatever AddLabel builds
        /// with no start expression, and a null one adds 2 to value.
        /// </summary>
        public IList<Expression> GetEntitySize(ILabelManager labelManager, ParameterExpression value, Expression currentEntity, Expression expressionMember)
        {
            string memName = null;
            var member = expressionMember as MemberExpression;
            if (member != null)
            {
                if (member.Member.DeclaringType != null)
                {
                    memName = string.Format("{0}.{1}", member.Member.DeclaringType.Name, member.Member.Name);
                }
            }

            var result = new List<Expression>
                {
                    Expression.IfThenElse(
                        Expression.NotEqual(
                            expressionMember, Expression.Constant(null)), 
                            Expression.Block(
                                labelManager.AddLabel(
                                memName, 
                                currentEntity, 
                                expressionMember,
                                null)), 
                        Expression.AddAssign(value, Expression.Constant(2)))
                };
            return result;
        }

        /// <summary>
        /// Takes the name from the collection under the Length or Count access, as ListOfTypes
        /// does, and returns AddItemLabel's expressions for the size pass, with a null start.
        /// </summary>
        public IList<Expression> GetEntitiesSize(ILabelManager labelManager, ParameterExpression value, Expression currentEntity, Expression expressionLenght, ParameterExpression indexOfArray, Expression expressionMember)
        {
            string memName = null;
            var member = expressionLenght as MemberExpression;
            if (member != null)
            {
                var exprMember = member.Expression as MemberExpression;
                if (exprMember != null)
                {
                    if (exprMember.Member.DeclaringType != null)
                    {
                        memName = string.Format("{0}.{1}", exprMember.Member.DeclaringType.Name, exprMember.Member.Name);
                    }
                }
            }

            var result = labelManager.AddItemLabel(
                    memName,
                    currentEntity,
                    expressionLenght,
                    indexOfArray,
                    expressionMember,
                    null);
            return result;
        }

        /// <summary>
        /// Picks a single-value converter from the row's SourceType string; array rows and
        /// unmatched types return null. "datetime" and "datetime2" share one converter. Any other
        /// source type falls back to BindEnum, but only when the row is marked as an enum. The
        /// result is a byte expression for one-byte forms and a byte[] expression otherwise, so
        /// callers must handle both.
        /// </summary>
        public Expression FindConverting(Expression member, MapRow mapRow, Type memberType)
        {
            if (mapRow.IsArray)
            {
                return null;
            }

            switch (mapRow.SourceType)
            {
                case "boolean":
                    return Boolean(member, memberType);
                case "integer":
                    return Integer(member, memberType, mapRow.SourceWidth, mapRow.Signed);
                case "double":
                    return Double(member, memberType);
                case "decimal":
                    return Decimal(member, memberType);
                case "datetime":
                case "datetime2":
                    return DateTime(member, memberType);
                default:
                    if (mapRow.IsEnum)
                    {
                        return BindEnum(member, mapRow.SourceWidth, memberType);
                    }

                    break;
            }

            return null;
        }
    }
}
