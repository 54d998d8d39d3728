/*
 * Builds LINQ expression trees that decode fields from a byte buffer. Each reader gets a bytes
 * array expression, a shift variable and a fixed position offset, so the reading code can be
 * compiled and run instead of interpreted. FindBinding is the entry point: it picks a reader by
 * the MapRow's source type, its array and message flags, and the target member type, and it
 * returns null where that pair is not supported. The fixed-width readers only index at shift +
 * position and never change shift. The string, byte-array, variant and varint readers advance
 * shift so that shift + position lands on the last byte they consumed. A few static helpers do
 * this decoding directly at run time and are reached from the trees through Expression.Call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
    internal sealed class Bindings : IBindings
    {
        /// <summary>
        /// Rank codes for NumericType1LessOrEqualType2. The sign splits the types into two groups:
        /// negative for byte, short, int, long, float, double and decimal, and positive for bool,
        /// sbyte, ushort, uint and ulong. The magnitude orders the types within and across the
        /// groups. Only the types listed here can be compared; any other type throws.
        /// </summary>
        private readonly Dictionary<Type, int> _numericTypes = new Dictionary<Type, int>
        {
            {typeof (bool), 1},
            {typeof (byte), -8},
            {typeof (sbyte), 8},
            {typeof (short), -16},
            {typeof (ushort), 16},
            {typeof (int), -32},
            {typeof (uint), 32},
            {typeof (long), -64},
            {typeof (ulong), 64},
            {typeof (float), -128},
            {typeof (double), -256},
            {typeof (decimal), -512}
        };

        /// <summary>
        /// Decides whether a value of type1 can go to type2 with a plain Convert rather than
        /// ConvertChecked. Equal codes give true. A negative type1 needs a negative type2 of larger
        /// magnitude, while a positive type1 only needs a larger magnitude of either sign.
        /// Examples: int (-32) to long (-64) is true and ushort (16) to int (-32) is true. int
        /// (-32) to uint (32) is false, and so is uint (32) to int (-32), because 32 is not below
        /// 32.
        /// </summary>
        private bool NumericType1LessOrEqualType2(Type type1, Type type2)
        {
            int ctype1;
            if (!_numericTypes.TryGetValue(type1, out ctype1))
                throw new Exception(string.Format("The type1: '{0}' is not numeric.", type1));
            int ctype2;
            if (!_numericTypes.TryGetValue(type2, out ctype2))
                throw new Exception(string.Format("The type2: '{0}' is not numeric.", type2));
            if (ctype1 == ctype2) return true;
            if (ctype1 < 0)
                return ctype2 < 0 && Math.Abs(ctype1) < Math.Abs(ctype2);
            return Math.Abs(ctype1) < Math.Abs(ctype2);
        }

        /// <summary>
        /// Emits System.BitConverter.&lt;methodName&gt;(bytes, shift + position), skipping the Add
        /// node when position is 0. The value is read in the machine's byte order. The call throws
        /// at run time if the read runs past the end of the array.
        /// </summary>
        public Expression BitConverter(string methodName, Expression bytes, Expression shift, int position = 0)
        {
            var startBytes = (position == 0) ? shift : Expression.Add(shift, Expression.Constant(position));
            return Expression.Call(typeof(System.BitConverter), methodName, null, bytes, startBytes);
        }

        /// <summary>
        /// Reads one byte at shift + position. For a bool member the byte must be 0 or 1, while a
        /// byte member or a byte-based enum takes it as it is. Any other member type gives null.
        /// </summary>
        public Expression Boolean(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            if (memberType == typeof(bool))
            {
                // Формирование исключения на неверное значение типа 'bool'
                var exceptionСtor = typeof(Exception).GetConstructor(new[] { typeof(string) });
                // Without the Exception(string) constructor no strict reader can be built, so null
                // is returned just as for an unsupported type.
                if (exceptionСtor == null)
                    return null;
                var readByte = Byte(bytes, shift, position);
                var ReadValue = readByte;
                // Default branch for any byte other than 0 or 1: it throws an Exception naming the
                // byte and its index shift + position, so value 2 at shift 10 with position 3
                // reports index 13. The trailing Constant(false) gives the block the type bool,
                // which Expression.Switch needs so the default matches the case bodies.
                var defaultPart = Expression.Block(Expression.Throw(Expression.New((exceptionСtor), Expression.Call(typeof(string), "Format", null, Expression.Constant("This value: '{0}'[{1}] is wrong bool value. Should be '0' or '1'."), Expression.Convert(readByte, typeof(object)), Expression.Convert(Expression.Add(shift, Expression.Constant(position)), typeof(object))))), Expression.Constant(false));
                return Expression.Switch(ReadValue, defaultPart,
                    Expression.SwitchCase(Expression.Constant(false), Expression.Constant((byte)0)),
                    Expression.SwitchCase(Expression.Constant(true), Expression.Constant((byte)1))
                    );
            }
            if (memberType == typeof(byte))
                return Byte(bytes, shift, position);
            // Byte-backed enums are converted from the raw byte without a range check, so a value
            // with no named member passes through unchanged.
            if (memberType.IsEnum && Enum.GetUnderlyingType(memberType) == typeof(byte))
                return Expression.Convert(Byte(bytes, shift, position), memberType);
            return null;
        }

        /// <summary>
        /// Plain indexing of bytes at shift + position. An index out of range throws
        /// IndexOutOfRangeException when the compiled code runs.
        /// </summary>
        public Expression Byte(Expression bytes, Expression shift, int position = 0)
        {
            var arrayByte = (position == 0) ? shift : Expression.Add(shift, Expression.Constant(position));
            return Expression.ArrayAccess(bytes, arrayByte);
        }


        /// <summary>
        /// Reads a sourceWidth-byte integer, signed or unsigned, and passes it through
        /// correctValueMemberType to reach memberType. Widths other than 1, 2, 4 or 8 give null,
        /// and so do generic member types.
        /// </summary>
        private Expression Integer(Expression bytes, Expression shift, int sourceWidth, bool signed, Type memberType, int position = 0)
        {
            // Maps the raw read value to memberType. Numeric and enum targets get an unchecked
            // Convert when NumericType1LessOrEqualType2 holds, and ConvertChecked otherwise, which
            // throws OverflowException at run time when the value does not fit. For example, an
            // unsigned 8-byte source (ulong, code 64) into an int member (code -32) gets the
            // checked conversion.
            Func<Expression, Expression> correctValueMemberType = readValue =>
            {
                if (readValue.Type == memberType)
                    return readValue;
                if (memberType == typeof(DateTime))
                {
                    // DateTime needs an 8-byte source. The read already built is then dropped, and
                    // DateTime reads the same bytes again as Int64 ticks.
                    if (Marshal.SizeOf(readValue.Type) != 8)
                        throw new Exception(string.Format("Конвертация из типа '{0}' в тип 'DataTime' не предусмотрена.", readValue.Type));
                    return DateTime(bytes, shift, memberType, position);
                }
                if (memberType == typeof(bool))
                {
                    // Wider sources map to bool by equality with 1, so 0, 2 and every other value
                    // become false. Only a 1-byte source goes through the strict Boolean reader,
                    // which throws on anything but 0 or 1.
                    if (Marshal.SizeOf(readValue.Type) != 1)
                        return Expression.Equal(readValue, Expression.Convert(Expression.Constant(1), readValue.Type));
                    return Boolean(bytes, shift, memberType, position);
                }
                if (memberType.IsGenericType)
                    return null;
                if (memberType.IsEnum)
                {
                    // For enums the width comparison is made against the enum's underlying type
                    // rather than the enum itself.
                    if (NumericType1LessOrEqualType2(readValue.Type, Enum.GetUnderlyingType(memberType)))
                        return Expression.Convert(readValue, memberType);
                    return Expression.ConvertChecked(readValue, memberType);
                }
                if (NumericType1LessOrEqualType2(readValue.Type, memberType)) 
                    return Expression.Convert(readValue, memberType);
                return Expression.ConvertChecked(readValue, memberType);
            };
            if (signed)
            {
                switch (sourceWidth)
                {
                    // A 1-byte signed read reinterprets the byte as sbyte. Expression.Convert is
                    // unchecked here, so 0xFF becomes -1.
                    case 1: return correctValueMemberType(Expression.Convert(Byte(bytes, shift, position), typeof(sbyte)));
                    case 2: return correctValueMemberType(BitConverter("ToInt16", bytes, shift, position));
                    case 4: return correctValueMemberType(BitConverter("ToInt32", bytes, shift, position));
                    case 8: return correctValueMemberType(BitConverter("ToInt64", bytes, shift, position));
                }
            }
            else
            {
                switch (sourceWidth)
                {
                    case 1: return correctValueMemberType(Byte(bytes, shift, position));
                    case 2: return correctValueMemberType(BitConverter("ToUInt16", bytes, shift, position));
                    case 4: return correctValueMemberType(BitConverter("ToUInt32", bytes, shift, position));
                    case 8: return correctValueMemberType(BitConverter("ToUInt64", bytes, shift, position));
                }
            }
            return null;
        }

        /// <summary>
        /// Reads 8 bytes as a double. A double member gets the value as read; any other member type
        /// gets an unchecked Convert, so for an int member the fraction is dropped.
        /// </summary>
        private Expression Double(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            var valueOfDouble = BitConverter("ToDouble", bytes, shift, position);
            if (memberType == typeof (double))
                return valueOfDouble;
            return Expression.Convert(valueOfDouble, memberType);
        }

        /// <summary>
        /// Only a decimal member is supported, and other member types give null. The 16 bytes are
        /// read as four Int32 parts at position, +4, +8 and +12, and passed to new decimal(int[])
        /// as lo, mid, hi and flags. That constructor throws at run time if the flags part is not a
        /// valid scale and sign.
        /// </summary>
        private Expression Decimal(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            // Проверка member типов
            if (memberType == typeof(decimal))
            {
                // Block-local array that holds the four parts, so every run of the compiled code
                // builds its own array.
                var decimalBits = Expression.Parameter(typeof(int[]), "decimalBits");
                var arrayOfIntConstructor = typeof(Int32[]).GetConstructor(new[] { typeof(int) });
                if (arrayOfIntConstructor == null)
                    throw new Exception("Did not find constructor for 'int[]'.");
                var decimalConstructor = typeof(decimal).GetConstructor(new[] { typeof(int[]) });
                if (decimalConstructor == null)
                    throw new Exception("Did not find constructor for 'decimal'.");

                return
                    Expression.Block(new[] { decimalBits }, 
                        Expression.Assign(decimalBits, Expression.New(arrayOfIntConstructor, Expression.Constant(4))),
                        Expression.Assign(Expression.ArrayAccess(decimalBits, Expression.Constant(0)), BitConverter("ToInt32", bytes, shift, position)),
                        Expression.Assign(Expression.ArrayAccess(decimalBits, Expression.Constant(1)), BitConverter("ToInt32", bytes, shift, position + 4)),
                        Expression.Assign(Expression.ArrayAccess(decimalBits, Expression.Constant(2)), BitConverter("ToInt32", bytes, shift, position + 8)),
                        Expression.Assign(Expression.ArrayAccess(decimalBits, Expression.Constant(3)), BitConverter("ToInt32", bytes, shift, position + 12)),
                        Expression.New(decimalConstructor, decimalBits)
                    );
            }
            return null;
        }

        /// <summary>
        /// Reads 8 bytes as an Int64. A DateTime member gets new DateTime(ticks), which throws
        /// ArgumentOutOfRangeException for ticks outside DateTime's range. A long member gets the
        /// value as it is, and a ulong member gets an unchecked Convert, so negative ticks wrap.
        /// Any other member type gives null.
        /// </summary>
        private Expression DateTime(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            var ReadValue = BitConverter("ToInt64", bytes, shift, position);
            if (memberType == typeof(DateTime))
            {
                var dateTimeConstructor = typeof(DateTime).GetConstructor(new[] { typeof(long) });
                if (dateTimeConstructor == null)
                    throw new Exception("Не найден конструктор для типа 'DateTime' с параметром типа 'long'.");
                return Expression.New(dateTimeConstructor, ReadValue);
            }
            if (memberType == typeof(long))
                return ReadValue;
            if (memberType == typeof(ulong))
                return Expression.Convert(ReadValue, typeof(ulong));
            return null;
        }

        /// <summary>
        /// Reads an enum-coded field of 1, 2 or 4 bytes into either an enum, matched by its
        /// underlying type, or a plain integer. Widening cases use Convert and narrowing cases use
        /// ConvertChecked. Combinations that are not listed, and other widths, give null.
        /// </summary>
        private Expression BindEnum(Expression bytes, Expression shift, int sourceWidth, Type memberType, int position = 0)
        {
            // typeEnum stays null for members that are not enums, so the typeEnum tests below fail
            // for them and only the memberType tests can match.
            var typeEnum = memberType.IsEnum ? Enum.GetUnderlyingType(memberType) : null;

            switch (sourceWidth)
            {
                case 4:
                    {
                        var readValue = BitConverter("ToInt32", bytes, shift, position);
                        if (typeEnum == typeof(int))
                            return Expression.Convert(readValue, memberType);
                        if (memberType == typeof(int))
                            return readValue;
                        // Narrowing from Int32 is checked, so a value of 300 read for a
                        // byte-backed enum throws OverflowException at run time.
                        if ((typeEnum == typeof(short)) || (typeEnum == typeof(byte)) || (typeEnum == typeof(sbyte))
                            || (memberType == typeof(short)) || (typeEnum == typeof(ushort)) || (memberType == typeof(byte)))
                            return Expression.ConvertChecked(readValue, memberType);
                        break;
                    }
                case 1:
                    {
                        // The 1-byte case reads an unsigned byte and converts it without a check.
                        // For an sbyte-backed enum, 200 therefore becomes -56.
                        var readValue = Byte(bytes, shift, position);
                        if ((typeEnum == typeof(byte)) || (typeEnum == typeof(sbyte)) || (typeEnum == typeof(short)) || (typeEnum == typeof(ushort)) || (typeEnum == typeof(int))
                            || (memberType == typeof(short)) || (memberType == typeof(int)))
                            return Expression.Convert(readValue, memberType);
                        if (memberType == typeof(byte))
                            return readValue;
                        break;
                    }
                case 2:
                    {
                        // The 2-byte case reads a signed Int16, so a negative value sent to byte,
                        // ushort or their enums fails the checked conversion.
                        var readValue = BitConverter("ToInt16", bytes, shift, position);
                        if ((typeEnum == typeof(short)) || (typeEnum == typeof(int)) || (memberType == typeof(int)))
                            return Expression.Convert(readValue, memberType);
                        if (memberType == typeof(short))
                            return readValue;
                        if ((typeEnum == typeof(byte)) || (memberType == typeof(byte)) || (typeEnum == typeof(ushort)) || (memberType == typeof(ushort)))
                            return Expression.ConvertChecked(readValue, memberType);
                        break;
                    }
            }
            return null;
        }

        /// <summary>
        /// Reads a nullable UTF-8 string. The layout is a flag byte at shift + position (1 for
        /// present, 0 for null, any other value throws), then a UInt16 byte length at +1, then the
        /// text from +3. Members that are not strings give null.
        /// </summary>
        private Expression String(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            if (memberType != typeof (string))
                return null;
            var variableOfString = Expression.Parameter(typeof(string), "string");
            var variableOfSize = Expression.Parameter(typeof(int), "size");
            // Start of the text, just past the flag byte and the two length bytes.
            var startString = Expression.Add(shift, Expression.Constant(position + 3));
            var isNullString = Boolean(bytes, shift, typeof(bool), position);
            // When the string is present, shift grows by length + 2, so that shift + position
            // lands on the string's last byte. For example, position 0, shift 10 and length 5
            // reads bytes 13 to 17 and leaves shift at 17. When the string is null, shift stays on
            // the flag byte and the variable keeps its default of null.
            var readString =
                Expression.Block(new[] {variableOfString, variableOfSize}, 
                    Expression.IfThen(isNullString,
                        Expression.Block(
                            Expression.Assign(variableOfSize,
                                Expression.Convert(BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int))),
                            Expression.Assign(variableOfString,
                                Expression.Call(Expression.Constant(Encoding.UTF8), "GetString", null, bytes, startString, variableOfSize)),
                            Expression.AddAssign(shift, Expression.Add(variableOfSize, Expression.Constant(2))))),
                    variableOfString);
            return readString;
        }

        /// <summary>
        /// Emits a copy of size bytes, starting at shift + position, into a new byte[size]; shift
        /// is not moved. Buffer.BlockCopy throws at run time if the source holds too few bytes.
        /// </summary>
        public Expression Array(Expression size, Expression bytes, Expression shift, int position = 0)
        {
            var arrayByteConstructor = typeof(Byte[]).GetConstructor(new[] { typeof(int) });
            if (arrayByteConstructor == null)
                throw new Exception("Did not find constructor for 'byte[]'.");
            var startArray = (position == 0) ? shift : Expression.Add(shift, Expression.Constant(position));
            var variableOfArray = Expression.Parameter(typeof(byte[]), "byteArray");
            return
                Expression.Block(new[] { variableOfArray },
                    Expression.Assign(variableOfArray, Expression.New(arrayByteConstructor, size)),
                    Expression.Call(typeof (System.Buffer), "BlockCopy", null, bytes, startArray, variableOfArray, Expression.Constant(0), size),
                    variableOfArray);
        }

        /// <summary>
        /// Follows the same flag, UInt16 length and shift-advance rules as String, but copies the
        /// raw bytes into a new array. A null flag leaves the result null.
        /// </summary>
        private Expression ByteArray(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            // Проверка member типов
            if (memberType != typeof (byte[]))
                return null;
            var variableOfArray = Expression.Parameter(typeof(byte[]), "byteArray");
            var variableOfSize = Expression.Parameter(typeof(int), "size");
            var isNullArray = Boolean(bytes, shift, typeof(bool), position);
            var readArray =
                Expression.Block(new[] { variableOfArray, variableOfSize },
                    Expression.IfThen(isNullArray,
                        Expression.Block(
                            Expression.Assign(variableOfSize,
                                Expression.Convert(BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int))),
                            Expression.Assign(variableOfArray, Array(variableOfSize, bytes, shift, position + 3)),
                            Expression.AddAssign(shift, Expression.Add(variableOfSize, Expression.Constant(2))))),
                    variableOfArray);
            return readArray;
        }


        /// <summary>
        /// Поиск типа и конвертация для сериализации 'AD.Common.Helpers.EntityType' в ushort.
        /// </summary>
        /// <returns>
        /// Конвертер.
        /// </returns>
        private static TypeConverter FindEntityType()
        {
            // Searches only the assemblies already loaded when the static field below is
            // initialised. An assembly loaded later is never seen, and the converter then stays
            // null.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(o => o.GetName().Name.Equals("BaseStructures"));
            if (assembly == null)
                return null;
            // Case-insensitive lookup that returns null instead of throwing when the type is not
            // there.
            var typeEntityType = assembly.GetType("AD.Common.Helpers.EntityType", false, true);
            return (typeEntityType == null) ? null : TypeDescriptor.GetConverter(typeEntityType);
        }

        /// <summary>
        /// Null when the type was not found; in that case ReadVariant returns tag-8 values as a
        /// plain ushort.
        /// </summary>
        private static readonly TypeConverter ConvertToEntityType = FindEntityType();
        
        /// <summary>
        /// Decodes one tagged value at run time: the tag byte at shift + position selects the type,
        /// and the value follows it. position is added to shift on entry and taken off on exit.
        /// Each case leaves shift on the last byte it consumed, so tag 1 at index 10 reads an Int32
        /// from bytes 11 to 14 and ends with shift + position = 14. Unknown tags throw
        /// NotImplementedException.
        /// </summary>
        public static object ReadVariant(byte[] bytes, ref int shift, int position = 0)
        {
            object memberValue;
            shift = shift + position;
            switch (bytes[shift++])
            {
                case 1: // Type of value is 'System.Int32'
                    memberValue = System.BitConverter.ToInt32(bytes, shift);
                    // shift is already past the tag, so adding 3 puts it on the fourth and last
                    // byte of the Int32.
                    shift = shift + 3;
                    break;
                case 2: // Type of value is string
                    // Same nullable layout as the String reader: a flag byte, a UInt16 length,
                    // then the UTF-8 bytes. A null flag leaves shift on the flag byte.
                    if (bytes[shift] == 0)
                        memberValue = null;
                    else
                    {
                        var size = System.BitConverter.ToUInt16(bytes, shift + 1);
                        var valueOfString = System.Text.Encoding.UTF8.GetString(bytes, shift + 3, size);
                        shift = shift + 2 + size;
                        memberValue = valueOfString;
                    }
                    break;
                case 3: // Type of value is 'System.DateTime'
                    memberValue = new DateTime(System.BitConverter.ToInt64(bytes, shift));
                    shift = shift + 7;
                    break;
                case 4:
                    memberValue = System.BitConverter.ToDouble(bytes, shift);
                    shift = shift + 7;
                    break;
                case 5:
                    memberValue = System.BitConverter.ToUInt32(bytes, shift);
                    shift = shift + 3;
                    break;
                case 6:
                    memberValue = System.BitConverter.ToInt64(bytes, shift);
                    shift = shift + 7;
                    break;
                case 7:
                    memberValue = System.BitConverter.ToUInt64(bytes, shift);
                    shift = shift + 7;
                    break;
                case 8: // Type of value is enum  'EntityType'
                    // The UInt16 reaches the enum through the type's converter, by way of its
                    // decimal text. That converter therefore decides what happens to numbers that
                    // have no named member.
                    memberValue = ConvertToEntityType == null ? System.BitConverter.ToUInt16(bytes, shift) : ConvertToEntityType.ConvertFromString(System.BitConverter.ToUInt16(bytes, shift).ToString());
                    shift = shift + 1;
                    break;
                case 9:
                    // Nullable byte array, using the same flag and length layout as case 2.
                    if (bytes[shift] == 0)
                        memberValue = null;
                    else
                    {
                        var size = System.BitConverter.ToUInt16(bytes, shift + 1);
                        var valueOfArray = new Byte[size];
                        Buffer.BlockCopy(bytes, shift + 3, valueOfArray, 0, size);
                        shift = shift + 2 + size;
                        memberValue = valueOfArray;
                    }
                    break;
                case 10: // Type of value is 'System.Boolean'
                    // Here any byte other than 1 reads as false, unlike the strict Boolean reader.
                    // shift stays on this single byte.
                    memberValue = (bytes[shift] == 1);
                    break;
                default:
                    // shift has already moved past the tag, so shift - 1 is the tag's index.
                    throw new NotImplementedException("Write unknown parameter type " + bytes[(shift - 1)]);
            }
            shift = shift - position;
            return memberValue;
        }

        /// <summary>
        /// Only an object member is bound to a variant. shift is passed by reference, so the
        /// advance made inside ReadVariant is written back to the shift variable of the compiled
        /// code.
        /// </summary>
        private static Expression Variant(Expression bytes, Expression shift, Type memberType, int position)
        {
            if (memberType == typeof(object))
                return Expression.Call(typeof(Bindings), "ReadVariant", null, bytes, shift, Expression.Constant(position));
            return null;
        }

        
        /// <summary>
        /// Reads a nullable list of variants. The layout is a flag byte at shift + position (0
        /// means null, any other value means present), then a UInt16 count at +1 and +2, then count
        /// tagged values one after another. shift moves by 2 onto the last count byte, then by 1
        /// before each ReadVariant, which steps from the last byte of one value to the tag of the
        /// next. A count of 0 returns an empty list, and a null flag leaves shift unchanged.
        /// </summary>
        public static List<object> ReadVariants(byte[] bytes, ref int shift, int position)
        {
            // 'null' in the type 'List<Parameter>'
            if (bytes[shift + position] == 0)
                return null;

            var count = System.BitConverter.ToUInt16(bytes, shift + position + 1);
            var params_ = new List<object>();
            shift = shift + 2;
            if (count == 0)
                return params_;
            for (var i = 0; i < count; i++)
            {
                shift = shift + 1;
                params_.Add(ReadVariant(bytes, ref shift, position));
            }
            return params_;
        }

        /// <summary>
        /// Binds only List&lt;object&gt; members, through ReadVariants, with shift passed by
        /// reference in the same way.
        /// </summary>
        private static Expression ListOfVariants(Expression bytes, Expression shift, Type memberType, int position)
        {
            if (memberType == typeof(List<object>))
                return Expression.Call(typeof(Bindings), "ReadVariants", null, bytes, shift, Expression.Constant(position));
            return null;
        }

        #region Чтение типа Int32 из формата VarInt

        /// <summary>
        /// Decodes a base-128 varint, low group first. Each byte supplies its low 7 bits at a shift
        /// 7 greater than the byte before, and a set high bit means another byte follows. For
        /// example, 0xAC 0x02 gives 0x2C + (0x02 &lt;&lt; 7) = 44 + 256 = 300. From a sixth byte
        /// on, the shift count of 35 or more is reduced mod 32 by C#.
        /// </summary>
        private static int ReadVarInt(byte[] bytes, ref int shift, int position)
        {
            int ret = 0;
            int bitOffset = 0;
            int i = shift + position;
            byte b;
            do
            {
                b = bytes[i++];
                ret |= (b & 0x7F) << bitOffset;
                bitOffset += 7;
            } while ((b & 0x80) != 0);
            // i is one past the last byte read, so subtracting position and 1 leaves shift +
            // position on the final varint byte.
            shift = i - position - 1;
            return ret;
        }

        /// <summary>
        /// Only an int member is bound. The call updates shift by reference, like the variant
        /// readers.
        /// </summary>
        private static Expression VarInt(Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            if (memberType != typeof(int))
                return null;
            return Expression.Call(typeof(Bindings), "ReadVarInt", null, bytes, shift, Expression.Constant(position));
        }

        #endregion

        #region Чтение массива (строчные типы в любом порядке)

        /// <summary>
        /// Генерация кода, который будет парсить массив типа (List[], ICollection[]).
        /// </summary>
        /// <param name="memberExpression">
        /// Оператор доступа к полю (null - если массив не поля, а результат вызова функции).
        /// </param>
        /// <param name="position">
        /// Номер текущего байта в буфере.
        /// </param>
        /// <exception cref="Exception">
        /// Не найден конструктор для типа с параметром 'int'.
        /// </exception>
        private Expression ForEach(
            Expression bytes, Expression shift,
            MemberExpression memberExpression, Type memberType, BitMask bitMask,
            Expression initItem,
            int position = 0)
        {
            // When there is no member to write to, a fresh block variable named after the type
            // collects the items and becomes the value of the block.
            var valeOfMember = memberExpression ?? (Expression)Expression.Parameter(memberType, memberType.Name);

            // Переменная - индекс текущего итема массива
            var indexOfArray = Expression.Parameter(typeof(int), "indexOfArray");

            // Запись типа в ячейку массива
            Expression assignToMemberOrAdd = Expression.Constant(null);
            // Store for one item: arrays write at indexOfArray and advance it, List<T> calls Add,
            // and IList<T> calls ICollection<T>.Add. Other collection types get a null constant as
            // the body, so no item is read.
            if (memberType.IsArray)
                assignToMemberOrAdd = Expression.Assign(Expression.ArrayAccess(valeOfMember, Expression.PostIncrementAssign(indexOfArray)), initItem);
            else if (memberType.IsGenericType)
            {
                if (memberType.GetGenericTypeDefinition() == typeof(List<>))
                    assignToMemberOrAdd = Expression.Call(valeOfMember, "Add", null, initItem);
                else if (memberType.GetGenericTypeDefinition() == typeof(IList<>))
                    assignToMemberOrAdd = Expression.Call(Expression.Convert(valeOfMember, memberType.GetInterface("ICollection`1", true)), "Add", null, initItem);
            }

            // Контруктор создания коллекции
            var constructorArray = valeOfMember.Type.GetConstructor(new[] { typeof(int) });
            // Interfaces have no constructors, so IList<T> is created as a List<T> with the count
            // as capacity. Any other type without an int constructor throws while the tree is
            // being built.
            if (constructorArray == null)
            {
                if (memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(IList<>)))
                {
                    var typeList = typeof(List<>).MakeGenericType(memberType.GetGenericArguments()[0]);
                    constructorArray = typeList.GetConstructor(new[] { typeof(int) });
                }
                if (constructorArray == null)
                    throw new Exception(string.Format("Не найден конструктор для типа '{0}' с параметром int.",
                        valeOfMember.Type.FullName));
            }

            var sizeOfArray = Expression.Parameter(typeof(int), "sizeOfArray");
            var breakLoop = Expression.Label();

            var listVariable = new List<ParameterExpression>();
            if (memberExpression == null) listVariable.Add((ParameterExpression)valeOfMember);
            if (bitMask != null) listVariable.AddRange(bitMask.GetVariables());

            // The count is a UInt16 just after the flag byte at shift + position. With no bit
            // mask, shift then moves by 2, leaving shift + position on the last count byte; with a
            // bit mask it moves by position + 3 instead.
            var reader = new List<Expression>
           {
               // Установка размера массива
               Expression.Assign(sizeOfArray, Expression.Convert(BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int))),
               // Установка позиции после чтения заголовка массива
               Expression.AddAssign(shift, Expression.Constant(2 + (bitMask == null ? 0 : position + 1))),
           };
            // A readonly field cannot be reassigned, so its existing collection is reused and
            // filled in place.
            var memberOfProtocol = (memberExpression == null) ? null : memberExpression.Member as FieldInfo;
            if ((memberOfProtocol == null) || !memberOfProtocol.IsInitOnly)
            {
                // An existing collection is replaced only when it is null or, for arrays, shorter
                // than the count. A longer array keeps its trailing elements, and a reused list
                // gets the new items appended after the ones it already holds.
                var nullOrSmallerArray = Expression.Equal(valeOfMember, Expression.Constant(null));
                if (memberType.IsArray)
                    nullOrSmallerArray = Expression.OrElse(nullOrSmallerArray, Expression.LessThan(Expression.Property(valeOfMember, "Length"), sizeOfArray));
                // A local collection is always created new, sized by the count.
                if (memberExpression == null)
                    reader.Add(Expression.Assign(valeOfMember, Expression.New(constructorArray, sizeOfArray)));
                else
                    reader.Add(
                        Expression.IfThen(nullOrSmallerArray,
                            Expression.Assign(valeOfMember, Expression.New(constructorArray, sizeOfArray))));
            }

            reader.Add(Expression.Assign(indexOfArray, Expression.Constant(0)));
            // Arrays test the index and advance it inside the store, while the other collections
            // advance it in the test itself. Both forms run the body exactly sizeOfArray times.
            reader.Add(Expression.Loop(
                Expression.IfThenElse(
                    Expression.LessThan(memberType.IsArray ? indexOfArray : Expression.PostIncrementAssign(indexOfArray), sizeOfArray),
                    assignToMemberOrAdd,
                    Expression.Break(breakLoop)),
                breakLoop));

            // The flag byte at shift + position decides the path. When it is set, the header and
            // item loop run. When it is clear, the collection is set to null (or left alone for a
            // readonly field) and shift does not move. A flag other than 0 or 1 throws from the
            // strict Boolean reader.
            var part =
                Expression.IfThenElse(Boolean(bytes, shift, typeof (bool), position),
                    Expression.Block(new[] {sizeOfArray, indexOfArray}, reader),
                    ((memberOfProtocol != null) && memberOfProtocol.IsInitOnly) ? Expression.Empty() : (Expression)Expression.Assign(valeOfMember, Expression.Constant(null, valeOfMember.Type))
                );

            var listExpression = new List<Expression>(2)
            {part};

            // With no member, the block ends with the collection so that the whole block can be
            // used as a value.
            if (memberExpression == null)
                listExpression.Add(valeOfMember);
            return Expression.Block(listVariable, listExpression);
        }

        /// <summary>
        /// Генерация кода, который будет парсить список целых сообщений.
        /// </summary>
        /// <param name="memberExpression">
        /// Вызов метода 'CreateMessage' или член, который является полем.
        /// </param>
        /// <param name="bitMask">
        /// Переменные с битовой маской.
        /// </param>
        /// <param name="position">
        /// Номер текущего байта в буфере.
        /// </param>
        /// <exception cref="Exception">
        /// Не найден конструктор для типа с параметром 'int'.
        /// </exception>
        public Expression Message(
            Expression bytes, Expression shift, 
            MemberExpression memberExpression, Type memberType, BitMask bitMask,
            Expression initItem, 
            int position = 0)
        {
            // Lists of whole messages use the same collection reader, with initItem supplying how
            // each message is read.
            return ForEach(bytes, shift, memberExpression, memberType, bitMask, initItem, position);
        }


        /// <summary>
        /// Reads an array or a List&lt;T&gt; of fixed-width items; other collection kinds give
        /// null. Each item block first adds the item size to shift and then reads at position + 1 -
        /// size, which are the bytes right after the previous item. For int items with shift +
        /// position on the last count byte L, the first item is read from L + 1 to L + 4 and leaves
        /// shift + position at L + 4.
        /// </summary>
        private Expression ListOfTypes(MapRow mapRow, Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            Type typeOfMemberValue;
            if (memberType.IsArray)
                typeOfMemberValue = memberType.GetElementType();
            else if (memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(List<>)))
                typeOfMemberValue = memberType.GetGenericArguments()[0];
            else
                return null;

            // Определение размера ячейки с данными
            var size = 0;
            Expression valueOfItem = Expression.Constant(0);
            // Element types not matched below leave size at 0 and the int constant 0 as the item
            // value.
            if (typeOfMemberValue == typeof(bool))
            {
                size = 1;
                valueOfItem = Boolean(bytes, shift, typeof(bool), position + 1 - size);
            }
            else if (typeOfMemberValue == typeof(byte))
            {
                size = Marshal.SizeOf(typeOfMemberValue);
                valueOfItem = Integer(bytes, shift, size, false, typeOfMemberValue, position + 1 - size);
            }
            else if ((typeOfMemberValue == typeof(short)) || (typeOfMemberValue == typeof(int)) || (typeOfMemberValue == typeof(long)))
            {
                size = Marshal.SizeOf(typeOfMemberValue);
                valueOfItem = Integer(bytes, shift, size, true, typeOfMemberValue, position + 1 - size);
            }
            else if (typeOfMemberValue == typeof(double))
            {
                if (mapRow.Type == "double")
                {
                    size = 8;
                    valueOfItem = Double(bytes, shift, typeOfMemberValue, position + 1 - size);
                }
                else if (mapRow.Type == "integer")
                {
                    // An integer source feeding a double list uses the map's own Width and reads
                    // the value unsigned before converting it.
                    size = mapRow.Width;
                    valueOfItem = Integer(bytes, shift, size, false, typeOfMemberValue, position + 1 - size);
                }
            }
            else if (typeOfMemberValue == typeof(decimal))
            {
                size = 16;
                valueOfItem = Decimal(bytes, shift, typeOfMemberValue, position + 1 - size);
            }

            var expression = Expression.Block(
                Expression.AddAssign(shift, Expression.Constant(size)),
                valueOfItem);
            return ForEach(bytes, shift, null, memberType, null, expression, position);
        }

        public Expression Entity(
            ILabelManager labelManager,
            Expression entity,
            string memberName, Type memberType,
            Expression bytes, Expression shift, Expression start,
            int position = 0)
        {
            // Unlike the field readers, this adds position to shift for good before the label
            // manager's read expressions run, so those expressions work from shift itself.
            var parts = new List<Expression>
            {
                Expression.AddAssign(shift, Expression.Constant(position)),
            };
            parts.AddRange(labelManager.AddLabelForRead(memberName, entity, memberName, shift, start));
            return Expression.Block(parts);
        }

        public Expression ListOfEntities(ILabelManager labelManager, 
            Expression entity, Expression expressionMember, 
            Type memberType,
            Expression bytes, Expression shift, Expression start,
            int position = 0)
        {
            // name is Declaring.Member when the expression is a member access, and null otherwise.
            string name = null;
            var memberExpression = expressionMember as MemberExpression;
            if ((memberExpression != null) && (memberExpression.Member.DeclaringType != null))
                name = string.Format("{0}.{1}", memberExpression.Member.DeclaringType.Name, memberExpression.Member.Name);
            var indexOfArray = Expression.Parameter(typeof (int), "IndexOfArray");
            var sizeOfArray = Expression.Parameter(typeof(int), "SizeOfArray");
            var sizeSubcols = Expression.Convert(Expression.Call(typeof (BitConverter), "ToUint16", null, bytes, shift), typeof(int));

            var parameters = new List<Expression>();
            parameters.Add(Expression.AddAssign(shift, Expression.Constant(position)));
            // After position is added to shift, a flag byte of 1 at shift runs the label manager's
            // item reader with block-local index and size variables. Any other value just steps
            // shift past the flag.
            parameters.Add(Expression.IfThenElse(
                Expression.Equal(Expression.ArrayAccess(bytes, shift), Expression.Constant((byte) 1)),
                Expression.Block(
                    new[] {indexOfArray, sizeOfArray},
                    labelManager.AddItemLabelForRead(name, entity, sizeSubcols, sizeOfArray, indexOfArray, expressionMember, shift, start)
                ),
                Expression.PostIncrementAssign(shift)));
            return Expression.Block(parameters);
        }

        #endregion

        public Expression FindBinding(MapRow mapRow, Expression bytes, Expression shift, Type memberType, int position = 0)
        {
            // Arrays that are not messages go to the variant list reader or the fixed-width list
            // reader, and entity arrays give null.
            if (mapRow.IsArray && !mapRow.IsMessage)
            {
                if (mapRow.SourceType == "variant")
                    return ListOfVariants(bytes, shift, memberType, position);
                if (mapRow.SourceType == "entity")
                    return null;
                return ListOfTypes(mapRow, bytes, shift, memberType, position);
            }
            // Scalars are dispatched on SourceType. A null from a reader that rejects the member
            // type is returned as it is.
            switch (mapRow.SourceType)
            {
                case "boolean":
                    return Boolean(bytes, shift, memberType, position);
                case "integer":
                    return Integer(bytes, shift, mapRow.SourceWidth, mapRow.Signed, memberType, position);
                case "double":
                    return Double(bytes, shift, memberType, position);
                case "decimal":
                    return Decimal(bytes, shift, memberType, position);
                case "datetime":
                // Both datetime source names are read the same way, as 8-byte ticks.
                case "datetime2":
                    return DateTime(bytes, shift, memberType, position);
                case "string":
                    return String(bytes, shift, memberType, position);
                case "bytearray":
                    return ByteArray(bytes, shift, memberType, position);
                case "variant":
                    return Variant(bytes, shift, memberType, position);
                case "varint":
                    return VarInt(bytes, shift, memberType, position);
                case "entity":
                    return null;
                default:
                    // An unknown source type falls back to BindEnum when the row is an enum.
                    // Otherwise it throws, unless the row is a message, in which case null is
                    // returned.
                    if (mapRow.IsEnum)
                        return BindEnum(bytes, shift, mapRow.SourceWidth, memberType, position);
                    break;
            }
            if (!mapRow.IsMessage)
                throw new Exception(string.Format("Член '{0}'({1}) не может быть обработан.", mapRow.Source, mapRow.SourceType));
            return null;
        }
    }
}
