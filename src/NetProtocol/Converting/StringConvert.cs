/*
 * Generates LINQ expression trees that fill, size, copy, serialize, deserialize and print
 * string-typed mapped members, plus helpers that the compiled code calls. A string is encoded as a
 * two-byte length followed by that many UTF-8 bytes, optionally capped by the map row's MaxSize.
 * SizeOfSingle and WriteSingle must agree on the byte count: the unsafe pair CountBytes and
 * WriteBytes both include the two-byte prefix and truncate at the same byte, and the safe path
 * reserves the prefix through pm.Position. ReadSingle reverses the layout, and its unsafe path
 * uses ReadString, which reuses a per-thread char buffer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Text;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
    internal sealed class StringConvert : BaseConverter
    {
        #region Constructors

        private static StringConvert _instance;

        public static StringConvert Instance
        {
            // The instance is created on first access and reused; after Clear the next access
            // builds a fresh one.
            get { return _instance ?? (_instance = new StringConvert()); }
        }

        public static void Clear()
        {
            _instance = null;
        }

        #endregion

        #region FillNullAble

        protected override bool FillDirectNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapRow, Expression member)
        {
            if (member == null)
            {
                return true;
            }

            // Builds a recognisable sample such as "Title(3)[АЯая]" for Name "Title" and Index 3;
            // the four bracketed letters take two UTF-8 bytes each.
            var value = mapRow.Name + "(" + mapRow.Index + ")[АЯая]";
            // Doubling the character count gives the test bound: the 14-character example is
            // compared against 28, so a MaxSize of 20 shortens it through FixString, while a
            // MaxSize of 0 leaves it unchanged.
            if (mapRow.MaxSize > 0 && mapRow.MaxSize < value.Length*2)
            {
                value = BaseOperators.FixString(value, mapRow.MaxSize);
            }

            expressions.Add(BaseOperators.Assign(member, Expression.Constant(value)));

            return true;
        }
        protected override bool FillRandomNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapRow, Expression member)
        {
            if (member == null)
            {
                return true;
            }

            // Random values 0 and 1 pick null and the empty string; any other value falls to the
            // switch default, which assigns the generated sample.
            var cases = new[]
            {
                Expression.SwitchCase(
                    BaseOperators.Assign(member, Expression.Constant(null)),
                    BaseConstants.ConstantZero),
                Expression.SwitchCase(
                    BaseOperators.Assign(member, Expression.Constant(String.Empty)),
                    BaseConstants.ConstantOne)
            };

            var value = mapRow.Name + "(" + mapRow.Index + ")[АЯая]";
            if (mapRow.MaxSize > 0 && mapRow.MaxSize < value.Length * 2)
            {
                value = BaseOperators.FixString(value, mapRow.MaxSize);
            }

            // Next(4) yields 0 to 3, so null, empty and the sample appear with weights 1, 1 and 2.
            expressions.Add(Expression.Switch(
                Expression.Call(pm.Random, "Next", null, BaseConstants.ConstantFour),
                BaseOperators.Assign(member, Expression.Constant(value)), cases));

            return true;
        }

        #endregion

        #region Sizes

        protected override bool CopyNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression left, Expression right)
        {
            // Non-string or missing operands are left to the base implementation; a string member
            // is copied by plain assignment.
            if (left == null || right == null || left.Type != typeof(string))
            {
                return base.CopyNullAble<T>(expressions, pm, mapMember, left, right);
            }

            expressions.Add(BaseOperators.Assign(left, right));
            return true;
        }
        protected override bool SizeOfSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // Если член не существует, то выходим.
            if (member == null)
            {
                return true;
            }

            // Если это символ, то длина увеличивается на 1.
            if (member.Type == typeof(char))
            {
                pm.Position++;
                return true;
            }

            // Если тип не строка, то просто вычисляем длину его имени.
            if (member.Type != typeof(string))
            {
                // A member that is neither char nor string is sized by the UTF-8 length of its
                // type's full name.
                pm.Position += Encoding.UTF8.GetByteCount(member.Type.FullName ?? string.Empty);
                return true;
            }

            Expression value;
            // On the unsafe path the two prefix bytes are counted inside CountBytes; otherwise
            // they are added to the static Position below.
            if (pm.Unsafe)
            {
                // A MaxSize from 0 to 65534 becomes the cap, and anything else becomes 65535, the
                // largest length the two-byte prefix can hold; a MaxSize of 0 therefore allows an
                // empty payload only.
                var length = mapMember.MaxSize > -1 && mapMember.MaxSize < 65535
                                 ? BaseConstants.Constant(mapMember.MaxSize)
                                 : BaseConstants.Constant(65535);
                value = BaseConstants.Call<StringConvert>(nameof(CountBytes), member, length);
            }
            else
            {
                pm.Position += 2;
                value = BaseOperators.GetByteCount(member);
                if (mapMember.MaxSize > 0 && mapMember.MaxSize < 65535)
                {
                    value = Expression.Call(typeof (Math), "Min", null, BaseConstants.Constant(mapMember.MaxSize), value);
                }
            }
            

            // Only a nullable non-array row uses the byte count directly; every other row gets a
            // conditional that yields zero for a null string.
            if (mapMember.Nullable && !mapMember.IsArray)
            {
                expressions.Add(value);
            }
            else
            {
                expressions.Add(
                    Expression.Condition(
                        BaseOperators.Equal(member, BaseConstants.ConstantNull),
                        BaseConstants.ConstantZero, value));
            }

            return true;
        }

        /// <summary>
        /// Counts UTF-8 bytes per UTF-16 unit (1 below 128, 2 below 2048, else 3) until maxSize is
        /// reached. For "aé€" with maxSize 4 the count runs 1, 3, 6 and stops, is clipped to 4, and
        /// 6 is returned with the prefix, matching what WriteBytes writes.
        /// </summary>
        private static unsafe int CountBytes(string value, int maxSize)
        {
            fixed (char* chars = value)
            {
                var charShield = chars;
                var length = 0;
                while (charShield < chars + value.Length && length < maxSize)
                {
                    if (*charShield < 128)
                    {
                        length++;
                    }
                    else if (*charShield < 2048)
                    {
                        length += 2;
                    }
                    else
                    {
                        length += 3;
                    }

                    charShield++;
                }

                // The loop can overshoot maxSize by up to two bytes of the last character, so the
                // result is clipped before the two prefix bytes are added.
                return (length < maxSize ? length : maxSize) + 2;
            }
        }

        #endregion

        #region Write

        protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // Если значения нет, то записываем пустой массив.
            if (member == null)
            {
                // With no member, two zero bytes are written, which reads back as a zero-length
                // string.
                expressions.Add(pm.ClearByte());
                expressions.Add(pm.ClearByte());
                return true;
            }

            if (member.Type == typeof(char))
            {
                expressions.Add(pm.SetByte(member));
                return true;
            }

            if (member.Type != typeof(string))
            {
                expressions.Add(pm.SetByte(member));
                return true;
            }

            // The unsafe writer is used only when the row's declared type name is "string" in any
            // casing.
            if (pm.Unsafe && member.Type == typeof(string) && mapMember.Type.Equals("string", StringComparison.OrdinalIgnoreCase))
            {
                var length = mapMember.MaxSize > -1 && mapMember.MaxSize < 65535
                                 ? BaseConstants.Constant(mapMember.MaxSize)
                                 : BaseConstants.Constant(65535);


                // WriteBytes returns prefix plus payload size, so Shift advances past both in one
                // step.
                expressions.Add(
                    BaseOperators.AddAssign(
                        pm.Shift, BaseConstants.Call<StringConvert>(nameof(WriteBytes),
                                 pm.Bytes, pm.GetShift(), member, length)));
                return true;
            }

            // The shift is taken while Position is raised by two, so the payload lands after the
            // two prefix bytes; lowering Position afterwards lets the SetByte calls below write
            // the prefix in front of it.
            pm.Position += 2;
            var lengthMember = Expression.Property(member, "Length");
            var shift = pm.GetShift();
            Expression getBytes = Expression.Call(BaseConstants.ConstantUtf8, "GetBytes", null,
                                                     member, BaseConstants.ConstantZero,lengthMember, pm.Bytes, shift);
            // With a MaxSize from 1 to 65534 the unlimited Encoding.GetBytes call is replaced by
            // GetBytesLimited, so at most MaxSize bytes are written.
            if (mapMember.MaxSize > 0 && mapMember.MaxSize < 65535)
            {
                getBytes = BaseConstants.Call<StringConvert>(nameof(GetBytesLimited),
                                 member, pm.Bytes, shift, BaseConstants.Constant(mapMember.MaxSize));
            }
            // Null or empty strings produce a length of zero without touching the buffer.
            expressions.Add(Expression.Assign(pm.Length,
                Expression.Condition(Expression.OrElse(BaseOperators.IsNull(member), BaseOperators.Equal(lengthMember, BaseConstants.ConstantZero)),
                                     BaseConstants.ConstantZero,
                                     getBytes)));
            pm.Position -= 2;

            // Clamps the stored length to MaxSize so the prefix matches the bytes that were
            // copied.
            if (mapMember.MaxSize > 0 && mapMember.MaxSize < 65535)
            {
                var size = BaseConstants.Constant(mapMember.MaxSize);
                expressions.Add(BaseOperators.IfThen(
                        Expression.GreaterThan(pm.Length, size),
                        BaseOperators.Assign(pm.Length, size), null));
            }

            // The length is written low byte first, then the high byte from an eight-bit right
            // shift.
            expressions.Add(pm.SetByte(pm.Length));
            expressions.Add(pm.SetByte(RightShift(pm.Length, BaseConstants.ConstantEight)));

            expressions.Add(BaseOperators.AddAssign(pm.Shift, pm.Length));
            
            return true;
        }

        private static int GetBytesLimited(string value, byte[] bytes, int shift, int maxSize)
        {
            // Only the first maxSize bytes of the encoding are copied, as many as SizeOf reserved.
            var encoded = Encoding.UTF8.GetBytes(value);
            var length = Math.Min(encoded.Length, maxSize);
            Buffer.BlockCopy(encoded, 0, bytes, shift, length);
            return length;
        }

        /// <summary>
        /// Encodes value straight into bytes at shift, leaving two bytes for the length, which is
        /// stored at the end in the platform's native byte order. The returned count includes those
        /// two bytes. Example with maxSize 4 and "aé€": the limit becomes 6, 'a' and 'é' fill
        /// offsets 2 to 4, the three-byte '€' no longer fits, so only its first byte goes to offset
        /// 5; the prefix is 4 and 6 is returned.
        /// </summary>
        private static unsafe int WriteBytes(byte[] bytes, int shift, string value, int maxSize)
        {
            // The limit is raised by two because the position is measured from the start of the
            // prefix.
            maxSize += 2;
            fixed (char* chars = value)
            fixed (byte* buffer = &bytes[shift]) // Указатель на первый элемент выходного массива.
            {
                var charShield = chars;
                var bytesShield = buffer + 2;
                // Stops when the input ends or the payload limit is reached, whichever comes
                // first.
                while (charShield < chars + value.Length && bytesShield - buffer < maxSize)
                {
                    // The byte size is judged by the same thresholds as CountBytes so both stop at
                    // the same position.
                    var charSize = *charShield < 128 ? 1 : (*charShield < 2048 ? 2 : 3);
                    if (bytesShield - buffer + charSize > maxSize)
                    {
                        // Only the leading bytes of the last character that fit are written, as
                        // CountBytes counts them.
                        var last = Encoding.UTF8.GetBytes(new[] { *charShield });
                        for (var i = 0; bytesShield - buffer < maxSize; i++, bytesShield++)
                        {
                            *bytesShield = last[i];
                        }
                        break;
                    }
                    if (*charShield < 128)
                    {
                        *bytesShield = (byte)*charShield;
                    }
                    else if (*charShield < 2048)
                    {
                        *bytesShield = (byte)((*charShield >> 6) | 192);
                        bytesShield++;
                        *bytesShield = (byte)(*charShield - 128 - (*charShield & 192));
                    }
                    else if (*charShield < 55296) //55296 - D800, 57343 - DFFF
                    {
                        *bytesShield = (byte)((*charShield >> 12) | 224);
                        bytesShield++;
                        *bytesShield = (byte)((*charShield >> 6) + 128 - (*charShield >> 12 << 6 & 224));
                        bytesShield++;
                        *bytesShield = (byte)(*charShield - 128 - (*charShield & 192));
                    }
                    else if (*charShield < 57344) // 55296 - D800, 57343 - DFFF
                    {
                        *bytesShield = 239;
                        bytesShield++;
                        *bytesShield = 191;
                        bytesShield++;
                        *bytesShield = 189;
                    }
                    else if (*charShield < 61440) // 57344 - E000, 61439 - EFFF
                    {
                        *bytesShield = 238;
                        bytesShield++;
                        *bytesShield = (byte)((*charShield >> 6) & 255);
                        bytesShield++;
                        *bytesShield = (byte)((*charShield & 127) + 128 - (*charShield & 64));

                    }
                    else
                    {
                        *bytesShield = 239;
                        bytesShield++;
                        *bytesShield = (byte)((*charShield >> 6) & 191);
                        bytesShield++;
                        *bytesShield = (byte)((*charShield & 127) + 128 - (*charShield & 64));

                    }

                    bytesShield++;
                    charShield++;
                }

                // Partial writes never pass maxSize, but the clamp keeps the prefix within range
                // in any case.
                var length = bytesShield - buffer;
                if (length > maxSize)
                {
                    length = maxSize;
                }

                *(ushort*)buffer = (ushort) (length - 2);
                return (int) (length);
            }
        }

        #endregion

        #region Read

        protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // The first two bytes at the current position give the payload length, which is read
            // even when there is no member to fill.
            expressions.Add(BaseOperators.Assign(pm.Length, pm.GetValue<int>(2)));

            if (member != null)
            {
                // The unsafe decoder runs under the same conditions as the unsafe writer so both
                // sides use the same layout.
                if (pm.Unsafe && member.Type == typeof(string) && mapMember.Type.Equals("string", StringComparison.OrdinalIgnoreCase))
                {
                    expressions.Add(BaseOperators.Assign(member, BaseConstants.Call<StringConvert>(nameof(ReadString), pm.Bytes, pm.GetShift(), pm.Length)));
                    expressions.Add(BaseOperators.AddAssign(pm.Shift, pm.Length));
                    return true;
                }

                expressions.Add(
                    BaseOperators.Assign(member,
                        Expression.Condition(BaseOperators.Equal(pm.Length, BaseConstants.ConstantZero),
                            BaseConstants.ConstantStringEmpty,
                            BaseOperators.GetString(pm.Bytes, pm.GetShift(), pm.Length))));
            }

            // A missing member still advances Shift by the length, so the string is skipped and
            // later fields stay aligned.
            expressions.Add(BaseOperators.AddAssign(pm.Shift, pm.Length));

                return true;
        }

        /// <summary>
        /// One buffer per thread is reused by ReadString and only grows, so concurrent reads on
        /// different threads do not share it.
        /// </summary>
        [ThreadStatic]
        private static char[] _chars;

        /// <summary>
        /// Decodes length bytes at shift in two passes: the first counts characters from each lead
        /// byte (below 128 one byte, below 224 two, otherwise three) and stops at a sequence cut
        /// off by the end, the second decodes into the buffer. For bytes 61 C3 A9 E2 the count is 2
        /// and the lone trailing E2 is dropped.
        /// </summary>
        private static unsafe string ReadString(byte[] bytes, int shift, int length)
        {
            if (length == 0)
            {
                return string.Empty;
            }

            // Zero length returns early above, so this check only rejects a range that does not
            // lie inside the array.
            if (shift < 0 || length < 0 || shift > bytes.Length || bytes.Length - shift < length)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }

            var shieldLength = 0;
            fixed (byte* buffer = &bytes[shift])
            {
                var bufferShield = buffer;
                var bufferEnd = buffer + length;
                while (bufferShield < bufferEnd)
                {
                    var charSize = *bufferShield < 128 ? 1 : (*bufferShield < 224 ? 2 : 3);
                    if (charSize > bufferEnd - bufferShield)
                    {
                        break;
                    }

                    shieldLength++;
                    bufferShield += charSize;
                }

                bufferShield = buffer;
                if (_chars == null || _chars.Length < shieldLength)
                {
                    _chars = new char[shieldLength];
                }

                fixed (char* chars = _chars)
                {
                    var charsShield = chars;
                    while (charsShield < chars + shieldLength)
                    {
                        if (*bufferShield < 128)
                        {
                            *charsShield = (char)*bufferShield;
                        }
                        else if (*bufferShield < 224)
                        {
                            // Subtracting 194 before shifting folds the continuation byte's 128
                            // into the lead: C3 A9 gives (195-194)<<6 + 169 = 233.
                            var val = ((*bufferShield - 194) << 6);
                            bufferShield++;
                            *charsShield = (char)(*bufferShield + val);
                        }
                        else
                        {
                            // The three-byte form folds the continuation markers in the same way,
                            // so lead, middle and last bytes combine with plain additions.
                            var leadBits = ((*bufferShield - 226) << 6);
                            bufferShield++;
                            var highBits = ((*bufferShield + leadBits) << 6) - 128;
                            bufferShield++;
                            *charsShield = (char)(*bufferShield + highBits);
                        }

                        bufferShield++;
                        charsShield++;
                    }

                    // Only the first shieldLength chars are used because the shared buffer may be
                    // longer from an earlier call.
                    return new string(_chars, 0, shieldLength);
                }
            }
        }

        #endregion

        #region Text

        protected override bool TextNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            // Nullable strings are printed through the base collection formatter.
            return TextCollection<T>(expressions, pm, mapMember, member);
        }

        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null)
            {
                return base.TextSingle<T>(expressions, pm, mapMember, null);
            }

            // A char member adds nothing to the text output.
            if (member.Type == typeof(char))
            {
                return true;
            }

            // The column is 9 wide unless MaxSize is larger: then half of MaxSize, or 100 once
            // MaxSize exceeds 200; MaxSize 40 gives 20, MaxSize 500 gives 100.
            var length = 9;
            if (mapMember.MaxSize > length)
            {
                length = mapMember.MaxSize > 200 ? 100 : mapMember.MaxSize/2;
            }

            var mExpressions = new List<Expression>();
            pm.TextWriterWrite(mExpressions, BaseConstants.Constant(length), member);

            // For a null string the writer position skips a full column, so following columns keep
            // their alignment.
            expressions.Add(
                BaseOperators.IfThen(
                    BaseOperators.Equal(member, BaseConstants.ConstantStringNull), 
                        BaseOperators.AddAssign(pm.TextWriterPos, BaseConstants.Constant(length)),
                    BaseOperators.Block(mExpressions)));

            BaseConverter.Parse(mapMember, pm, length);

            // The header name is padded or cut to exactly the column width.
            pm.Headers.Append(mapMember.Name.PadRight(length).Substring(0, length));

            return true;
        }

        #endregion

        #region String

        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null)
            {
                return base.ToStringSingle<T>(expressions, pm, mapMember, null);
            }

            // The value is wrapped in single quotes so empty strings remain visible in the output.
            pm.StringBuilderAppend(expressions, Expression.Constant("'"));
            pm.StringBuilderAppend(expressions, member);
            pm.StringBuilderAppend(expressions, Expression.Constant("'"));

            return true;
        }

        #endregion
    }
}
