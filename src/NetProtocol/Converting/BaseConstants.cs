/*
 * Supplies cached parts for building LINQ expression trees: constant nodes, MethodInfo and
 * ConstructorInfo handles for string, encoding, buffer, base64 and number or date formatting
 * calls, and helpers that find methods by name and argument types. Each handle is built on first
 * access by a null-coalescing assignment into its backing field and reused after that. Most caches
 * are static and shared by all derived classes, but the System.Number lookups and the two
 * NumberFormatInfo constants are instance fields, so each derived instance resolves them for
 * itself. Several lookups reach non-public core-library members by name, and a failed lookup shows
 * up as null.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;
using System.Globalization;

namespace NetProtocol.Converting
{
    public abstract class BaseConstants
    {
        /// <summary>
        /// Adds IgnoreCase to instance, static, public and non-public, so lookups using it match
        /// names in any case and can reach private members.
        /// </summary>
        protected const BindingFlags FullFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Finds the entities' protected SerializeMask and MaskN fields and their public static New.
        /// </summary>
        protected const BindingFlags INSTANCE_PUBLIC_FIELDS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        protected static MethodInfo GetMethod<T>(string name, params Type[] types)
        {
            return typeof(T).GetMethod(name, FullFlags, null, types, null);
        }
        /// <summary>
        /// Chooses the overload from each argument expression's static Type, so arguments must
        /// already have the exact parameter types. An int expression will not select a long
        /// parameter: GetMethod&lt;T&gt; then returns null and Expression.Call throws. No target is
        /// passed, so only static methods can be called this way.
        /// </summary>
        protected static Expression Call<T>(string name, params Expression[] arguments)
        {
            return Expression.Call(GetMethod<T>(name, arguments.Select(o => o.Type).ToArray()), arguments);
        }

        public static ConstantExpression ConstantFalse { get { return _constantFalse ?? (_constantFalse = Expression.Constant(false)); } }
        private static ConstantExpression _constantFalse;
        public static ConstantExpression ConstantTrue { get { return _constantTrue ?? (_constantTrue = Expression.Constant(true)); } }
        private static ConstantExpression _constantTrue;

        /// <summary>
        /// Returns a shared node for 0, 1, 2 and the multiples of 8 from 8 to 56, and a new node
        /// for any other value. For example, Constant(16) returns ConstantSixteen, while
        /// Constant(9) and Constant(-1) build fresh nodes even though ConstantNine and
        /// ConstantNegativeOne exist.
        /// </summary>
        public static ConstantExpression Constant(int value) {
            switch (value) {
                case 0: return ConstantZero;
                case 1: return ConstantOne;
                case 2: return ConstantTwo;
                case 4: return ConstantFour;
                case 8: return ConstantEight;
                case 16: return ConstantSixteen;
                case 24: return ConstantTwentyFour;
                case 32: return ConstantThirtyTwo;
                case 40: return ConstantForty;
                case 48: return ConstantFortyEight;
                case 56: return ConstantFiftySix;
                default: return Expression.Constant(value);
            }
        }
        public static ConstantExpression ConstantNegativeOne { get { return _constantNegativeOne ?? (_constantNegativeOne = Expression.Constant(-1)); } }
        private static ConstantExpression _constantNegativeOne;
        public static ConstantExpression ConstantZero { get { return _constantZero ?? (_constantZero = Expression.Constant(0)); } }
        private static ConstantExpression _constantZero;
        /// <summary>
        /// Byte-typed versions of zero and one; expression operators need matching operand types,
        /// so byte operands need these instead of the int nodes.
        /// </summary>
        public static ConstantExpression ConstantByteZero { get { return _constantByteZero ?? (_constantByteZero = Expression.Constant((byte)0)); } }
        private static ConstantExpression _constantByteZero;
        public static ConstantExpression ConstantOne { get { return _constantOne ?? (_constantOne = Expression.Constant(1)); } }
        private static ConstantExpression _constantOne;
        public static ConstantExpression ConstantByteOne { get { return _constantByteOne ?? (_constantByteOne = Expression.Constant((byte)1)); } }
        private static ConstantExpression _constantByteOne;
        public static ConstantExpression ConstantTwo { get { return _constantTwo ?? (_constantTwo = Expression.Constant(2)); } }
        private static ConstantExpression _constantTwo;
        public static ConstantExpression ConstantFour { get { return _constantFour ?? (_constantFour = Expression.Constant(4)); } }
        private static ConstantExpression _constantFour;
        public static ConstantExpression ConstantEight { get { return _constantEight ?? (_constantEight = Expression.Constant(8)); } }
        private static ConstantExpression _constantEight;
        public static ConstantExpression ConstantNine { get { return _constantNine ?? (_constantNine = Expression.Constant(9)); } }
        private static ConstantExpression _constantNine;
        public static ConstantExpression ConstantSixteen { get { return _constantSixteen ?? (_constantSixteen = Expression.Constant(16)); } }
        private static ConstantExpression _constantSixteen;
        public static ConstantExpression ConstantTwentyFour { get { return _constantTwentyFour ?? (_constantTwentyFour = Expression.Constant(24)); } }
        private static ConstantExpression _constantTwentyFour;
        public static ConstantExpression ConstantThirtyTwo { get { return _constantThirtyTwo ?? (_constantThirtyTwo = Expression.Constant(32)); } }
        private static ConstantExpression _constantThirtyTwo;
        public static ConstantExpression ConstantForty { get { return _constantForty ?? (_constantForty = Expression.Constant(40)); } }
        private static ConstantExpression _constantForty;
        public static ConstantExpression ConstantFortyEight { get { return _constantFortyEight ?? (_constantFortyEight = Expression.Constant(48)); } }
        private static ConstantExpression _constantFortyEight;
        public static ConstantExpression ConstantFiftySix { get { return _constantFiftySix ?? (_constantFiftySix = Expression.Constant(56)); } }
        private static ConstantExpression _constantFiftySix;
        /// <summary>
        /// Expression.Constant(null) is typed object; ConstantTypeNull and ConstantStringNull carry
        /// Type and string as their static types, for comparisons and conditionals against those
        /// types.
        /// </summary>
        public static ConstantExpression ConstantNull { get { return _constantNull ?? (_constantNull = Expression.Constant(null)); } }
        private static ConstantExpression _constantNull;
        public static ConstantExpression ConstantTypeNull { get { return _constantTypeNull ?? (_constantTypeNull = Expression.Constant(null, typeof(Type))); } }
        private static ConstantExpression _constantTypeNull;
        public static DefaultExpression ConstantVoid { get { return _constantVoid ?? (_constantVoid = Expression.Empty()); } }
        private static DefaultExpression _constantVoid;

        /// <summary>
        /// The assembly that defines int, which is the core library; the internal System.Number and
        /// System.DateTimeFormat types are looked up in it by name.
        /// </summary>
        public static Assembly System { get { return _system ?? (_system = Assembly.GetAssembly(typeof(int))); } }
        private static Assembly _system;

        /// <summary>
        /// Looked up case-insensitively with throwOnError false, so a missing type yields null
        /// instead of an exception; a null result leaves the cache empty and the lookup repeats on
        /// every access.
        /// </summary>
        public Type SystemNumber { get { return _systemNumber ?? (_systemNumber = System.GetType("System.Number", false, true)); } }
        private Type _systemNumber;

        /// <summary>
        /// Shared lazy loader: each caller passes its own backing field by ref, where the found
        /// method is stored. This GetMethod overload searches public members only and needs the
        /// exact (value, string, NumberFormatInfo) signature.
        /// </summary>
        private MethodInfo GetNumberFormat<T>(string methodName, ref MethodInfo numberFormat) { return numberFormat ?? (numberFormat = SystemNumber.GetMethod(methodName, new[] { typeof(T), typeof(string), typeof(NumberFormatInfo) })); }

        public MethodInfo NumberFormatInt32 { get { return GetNumberFormat<int>("FormatInt32", ref _numberFormatInt32); } }
        private MethodInfo _numberFormatInt32;
        public MethodInfo NumberFormatUInt32 { get { return GetNumberFormat<uint>("FormatUInt32", ref _numberFormatUInt32); } }
        private MethodInfo _numberFormatUInt32;
        public MethodInfo NumberFormatInt64 { get { return GetNumberFormat<long>("FormatInt64", ref _numberFormatInt64); } }
        private MethodInfo _numberFormatInt64;
        public MethodInfo NumberFormatUInt64 { get { return GetNumberFormat<ulong>("FormatUInt64", ref _numberFormatUInt64); } }
        private MethodInfo _numberFormatUInt64;
        public MethodInfo NumberFormatDouble { get { return GetNumberFormat<double>("FormatDouble", ref _numberFormatDouble); } }
        private MethodInfo _numberFormatDouble;
        public MethodInfo NumberFormatSingle { get { return GetNumberFormat<float>("FormatSingle", ref _numberFormatSingle); } }
        private MethodInfo _numberFormatSingle;
        public MethodInfo NumberFormatDecimal { get { return GetNumberFormat<decimal>("FormatDecimal", ref _numberFormatDecimal); } }
        private MethodInfo _numberFormatDecimal;

        /// <summary>
        /// Maps a numeric type to the method for its widened counterpart: byte and ushort use the
        /// UInt32 one, sbyte and short the Int32 one, so the value must be converted to that
        /// parameter type before the call is built. Any type other than the eleven listed, such as
        /// bool, char or an enum, gets null.
        /// </summary>
        public MethodInfo GetNumberFormat(Type t) {
            if (t == typeof(byte)) { return NumberFormatUInt32; }
            if (t == typeof(sbyte)) { return NumberFormatInt32; }
            if (t == typeof(ushort)) { return NumberFormatUInt32; }
            if (t == typeof(short)) { return NumberFormatInt32; }
            if (t == typeof(uint)) { return NumberFormatUInt32; }
            if (t == typeof(int)) { return NumberFormatInt32; }
            if (t == typeof(ulong)) { return NumberFormatUInt64; }
            if (t == typeof(long)) { return NumberFormatInt64; }
            if (t == typeof(double)) { return NumberFormatDouble; }
            if (t == typeof(float)) { return NumberFormatSingle; }
            if (t == typeof(decimal)) { return NumberFormatDecimal; }
            return null;
        }

        /// <summary>
        /// Wraps the read-only invariant format info, so numbers formatted through it do not depend
        /// on the current culture.
        /// </summary>
        public ConstantExpression ConstantNumberFormatInfo { get { return _constantNumberFormatInfo ?? (_constantNumberFormatInfo = Expression.Constant(NumberFormatInfo.InvariantInfo)); } }
        private ConstantExpression _constantNumberFormatInfo;

        /// <summary>
        /// A new NumberFormatInfo left at its defaults apart from the decimal separator, which is a
        /// comma; formatting 1.5 through it gives "1,5".
        /// </summary>
        public ConstantExpression ConstantNumberFormatDouble { get { return _constantNumberFormatDouble ?? (_constantNumberFormatDouble = Expression.Constant(new NumberFormatInfo() { NumberDecimalSeparator = "," })); } }
        private ConstantExpression _constantNumberFormatDouble;

        public static Type SystemDateTimeFormat { get { return _systemDateTimeFormat ?? (_systemDateTimeFormat = System.GetType("System.DateTimeFormat", false, true)); } }
        private static Type _systemDateTimeFormat;

        /// <summary>
        /// Needs FullFlags because the target is non-public, and the (DateTime, string,
        /// DateTimeFormatInfo, TimeSpan) signature must match exactly, or the result is null.
        /// </summary>
        public static MethodInfo DateTimeFormatFormatCustomized { get { return _dateTimeFormatFormatCustomized ?? (_dateTimeFormatFormatCustomized = SystemDateTimeFormat.GetMethod("FormatCustomized", FullFlags, null, new[] { typeof(DateTime), typeof(string), typeof(DateTimeFormatInfo), typeof(TimeSpan) }, null)); } }
        private static MethodInfo _dateTimeFormatFormatCustomized;

        public static MethodInfo DateTimeFormatFormatDigits { get { return _dateTimeFormatFormatDigits ?? (_dateTimeFormatFormatDigits = SystemDateTimeFormat.GetMethod("FormatDigits", FullFlags, null, new[] { typeof(StringBuilder), typeof(int), typeof(int), typeof(bool) }, null)); } }
        private static MethodInfo _dateTimeFormatFormatDigits;

        public static ConstantExpression ConstantStringNull { get { return _constantStringNull ?? (_constantStringNull = Expression.Constant(null, typeof(string))); } }
        private static ConstantExpression _constantStringNull;
        public static ConstantExpression ConstantStringEmpty { get { return _constantStringEmpty ?? (_constantStringEmpty = Expression.Constant(string.Empty)); } }
        private static ConstantExpression _constantStringEmpty;
        /// <summary>
        /// "True" and "False" have the same casing as bool.ToString().
        /// </summary>
        public static ConstantExpression ConstantStringTrue { get { return _constantStringTrue ?? (_constantStringTrue = Expression.Constant("True")); } }
        private static ConstantExpression _constantStringTrue;
        public static ConstantExpression ConstantStringFalse { get { return _constantStringFalse ?? (_constantStringFalse = Expression.Constant("False")); } }
        private static ConstantExpression _constantStringFalse;
        public static ConstantExpression ConstantStringTextNull { get { return _constantStringTextNull ?? (_constantStringTextNull = Expression.Constant("Null")); } }
        private static ConstantExpression _constantStringTextNull;
        
        public static ConstantExpression ConstantUtf8 { get { return _constantUtf8 ?? (_constantUtf8 = Expression.Constant(Encoding.UTF8)); } }
        private static ConstantExpression _constantUtf8;

        /// <summary>
        /// One array of 100000 spaces is created on first access, and that same instance is
        /// embedded in every tree that uses this node, so anything written into it is seen by all
        /// of them.
        /// </summary>
        public static ConstantExpression ConstantChars { get { return _constantChars ?? (_constantChars = Expression.Constant(Enumerable.Repeat(' ', 100000).ToArray())); } }
        private static ConstantExpression _constantChars;

        public static MethodInfo EncodingGetByteCount { get { return _encodingGetByteCount ?? (_encodingGetByteCount = typeof(Encoding).GetMethod("GetByteCount", new[] { typeof(string) })); } }
        private static MethodInfo _encodingGetByteCount;
        public static MethodInfo EncodingGetString { get { return _encodingGetString ?? (_encodingGetString = typeof(Encoding).GetMethod("GetString", new[] { typeof(byte[]), typeof(int), typeof(int) })); } }
        private static MethodInfo _encodingGetString;
        public static MethodInfo StringCopyTo { get { return _stringCopyTo ?? (_stringCopyTo = typeof(string).GetMethod("CopyTo", new[] { typeof(int), typeof(char[]), typeof(int), typeof(int) })); } }
        private static MethodInfo _stringCopyTo;
        /// <summary>
        /// These flags match only a non-public static method; when none has the (Array, int, Array,
        /// int, int) signature, the property returns null.
        /// </summary>
        public static MethodInfo BufferInternalBlockCopy { get { return _bufferInternalBlockCopy ?? (_bufferInternalBlockCopy = typeof(Buffer).GetMethod("InternalBlockCopy", BindingFlags.Static| BindingFlags.NonPublic, null, new[] { typeof(Array), typeof(int), typeof(Array), typeof(int), typeof(int) }, null)); } }
        private static MethodInfo _bufferInternalBlockCopy;
        /// <summary>
        /// Builds Convert.ToBase64String(expression, 0, expression.Length, None), which encodes the
        /// whole array without line breaks. The expression appears twice in the tree, so pass a
        /// parameter or variable, not a call with side effects. The method is looked up again on
        /// every call.
        /// </summary>
        public static Expression GetBase64(Expression expression) { return Expression.Call(typeof(Convert).GetMethod("ToBase64String", new[] { typeof(byte[]), typeof(int), typeof(int), typeof(Base64FormattingOptions) }), expression, ConstantZero, Expression.Property(expression, "Length"), Expression.Constant(Base64FormattingOptions.None)); }


        public static ConstructorInfo CtorDateTime { get { return _ctorDateTime ?? (_ctorDateTime = typeof(DateTime).GetConstructor(new[] { typeof(long) })); } }
        private static ConstructorInfo _ctorDateTime;
        /// <summary>
        /// Array types expose a constructor that takes the length, so this gives the byte[n]
        /// allocation for Expression.New.
        /// </summary>
        public static ConstructorInfo CtorByteArray { get { return _ctorByteArray ?? (_ctorByteArray = typeof(byte[]).GetConstructor(new[] { typeof(int) })); } }
        private static ConstructorInfo _ctorByteArray;
    }
}
