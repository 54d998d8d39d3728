/*
 * Generates expression-tree code that stores a value whose runtime type varies, behind a one-byte
 * type tag. WriteSingle tests the runtime type against ten cases and emits the tag and payload.
 * SizeOfSingle computes the matching variable length. ReadSingle switches on the tag to rebuild
 * the value. The fill, equality, text and ToString overrides cover test data, comparison and
 * display. Each method appends to the shared expression list and moves pm.Position, a build-time
 * offset, while the generated code advances pm.Shift at run time by the variable part.
 * VarIntConvert repeats the singleton pattern, and all of its methods return false.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
  internal sealed class VariantConvert : BaseConverter
  {
    static VariantConvert _instance;

    /// <summary>
    /// Created on first access and cached; Clear drops the cached instance so the next access
    /// builds a new one.
    /// </summary>
    public static VariantConvert Instance { get { return _instance ?? (_instance = new VariantConvert()); } }

    public static void Clear()
    {
      _instance = null;
    }

    #region OverridesMembers

    #region OverridesGetFill

    /// <summary>
    /// Not an override; it adds nothing to the list and returns false.
    /// </summary>
    public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
    {
      return false;
    }

    /// <summary>
    /// Emits a switch that gives the member one of ten values of differing runtime types, most of
    /// them that type's MaxValue, chosen by a random index at run time.
    /// </summary>
    protected override bool FillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
    {
      SwitchCase[] cases =
      {
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(int.MaxValue)), BaseConstants.ConstantZero),
        Expression.SwitchCase(BaseOperators.Assign(member, BaseConstants.ConstantStringEmpty), BaseConstants.ConstantOne),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(DateTime.MaxValue)), BaseConstants.ConstantTwo),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(double.MaxValue)), BaseConstants.Constant(3)),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(uint.MaxValue)), BaseConstants.ConstantFour),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(long.MaxValue)), BaseConstants.Constant(5)),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(ulong.MaxValue)), BaseConstants.Constant(6)),
        Expression.SwitchCase(BaseOperators.Assign(member, BaseConstants.ConstantStringEmpty), BaseConstants.Constant(7)),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(new byte[0])), BaseConstants.ConstantEight),
        Expression.SwitchCase(BaseOperators.Assign(member, Expression.Constant(true)), BaseConstants.Constant(9)),
      };

      // Case labels run 0 to 9; labels 1 and 7 both give an empty string, and the default also
      // assigns an empty string for any other index.
      expressions.Add(Expression.Switch(Expression.Call(pm.Random, "Next", null, BaseConstants.Constant(10)),
        BaseOperators.Assign(member, BaseConstants.ConstantStringEmpty), cases));
      return true;
    }

    #endregion

    #region OverridesEquals

    /// <summary>
    /// Values that are both non-null and of one type are compared by content (byte arrays element
    /// by element, DateTimes by ticks); values of different types by their ToString text, so an
    /// int 5 and a long 5 compare equal; when either side is null, plain equality decides.
    /// </summary>
    protected override bool EqualsSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression left, Expression right)
    {
      // This null test is on the expression objects while the tree is built; if either is missing,
      // nothing is emitted but true is still returned. In the generated code the IsNull test runs
      // first, so GetType and ToString only see non-null values; a string "5" and an int 5 also
      // compare equal through ToString.
      if (left != null && right != null)
        expressions.Add(Expression.Condition(Expression.OrElse(BaseOperators.IsNull(left), BaseOperators.IsNull(right)), BaseOperators.Equal(left, right), Expression.Condition(BaseOperators.Equal(Expression.Call(BaseOperators.Convert<object>(left), "GetType", null), Expression.Call(BaseOperators.Convert<object>(right), "GetType", null)), Expression.Call(Expression.Property(null, typeof(StructuralComparisons), "StructuralEqualityComparer"), "Equals", null, BaseOperators.Convert<object>(left), BaseOperators.Convert<object>(right)), BaseOperators.Equal(Expression.Call(BaseOperators.Convert<object>(left), "ToString", null), Expression.Call(BaseOperators.Convert<object>(right), "ToString", null)))));
      return true;
    }

    #endregion

    #region OverridesSizeOf

    /// <summary>
    /// The conditionals are built innermost first, so at run time the null test added last runs
    /// first, then string, int/uint, long/ulong, DateTime/double, bool and byte[]; any other type
    /// sizes to 0.
    /// </summary>
    protected override bool SizeOfSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
    {
      // A byte[] sizes to its Length plus 3 for the flag byte and the two length bytes, or 1 when
      // null; a 10-byte array gives 13.
      var expr = Expression.Condition(BaseOperators.TypeEqual<byte[]>(member), Expression.Condition(BaseOperators.Equal(member, BaseConstants.ConstantNull), BaseConstants.ConstantOne, BaseOperators.Add(Expression.Property(BaseOperators.Convert<byte[]>(member), "Length"), 3)), BaseConstants.ConstantZero);
      expr = Expression.Condition(BaseOperators.TypeEqual<bool>(member), BaseConstants.ConstantOne, expr);
      expr = Expression.Condition(Expression.OrElse(BaseOperators.TypeEqual<DateTime>(member),BaseOperators.TypeEqual<double>(member))
        , BaseConstants.ConstantEight, expr);
      expr = Expression.Condition(Expression.OrElse(BaseOperators.TypeEqual<long>(member),BaseOperators.TypeEqual<ulong>(member))
        , BaseConstants.ConstantEight, expr);
      expr = Expression.Condition(Expression.OrElse(BaseOperators.TypeEqual<int>(member),BaseOperators.TypeEqual<uint>(member))
        , BaseConstants.ConstantFour, expr);
      // A string counts its encoded bytes plus the same 3, so text encoding to 5 bytes gives 8.
      expr = Expression.Condition(BaseOperators.TypeEqual<string>(member), Expression.Condition(BaseOperators.Equal(member, BaseConstants.ConstantNull), BaseConstants.ConstantOne, BaseOperators.Add(BaseOperators.GetByteCount(member), 3)), expr);
      expr = Expression.Condition(BaseOperators.Equal(member, BaseConstants.ConstantNull), BaseConstants.ConstantOne, expr);
      expressions.Add(expr);
      // The computed sizes leave out the tag byte that every write branch starts with; one extra
      // fixed byte is counted here on pm.Position.
      pm.Position++;
      return true;
    }

    #endregion

    #region OverridesWrite

    /// <summary>
    /// Tags written are null 0, int 1, string 2, DateTime 3, double 4, uint 5, long 6, ulong 7,
    /// byte[] 9, bool 10. Each branch writes its tag and payload and advances pm.Shift by the
    /// total. A value of none of these types writes nothing and leaves pm.Shift unchanged.
    /// </summary>
    protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
    {
      var listExpr = new List<Expression> { pm.SetByte(BaseConstants.Constant(10)) };
      pm.SetValue(listExpr, BaseOperators.Convert<bool>(member), 1);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(2)));

      // Every later branch wraps the previous expression as its else part, so the bool test built
      // here is checked last at run time.
      var expr = BaseOperators.IfThen(BaseOperators.TypeEqual<bool>(member), BaseOperators.Block(listExpr), null);
      // Each rewind equals the bytes that branch emitted on pm.Position (here tag plus one), so
      // every branch is built from the same starting offset.
      pm.Position -= 2;


      // listExpr and listIf are cleared and reused for each branch, which relies on
      // BaseOperators.Block keeping its own copy of the list.
      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.Constant(9)));
      // A non-null array writes flag 1, a two-byte length with the low byte first, and then the
      // bytes. A 300-byte array gives 1, 0x2C, 0x01 and 300 bytes; with the outer +2, pm.Shift
      // moves 304.
      var listIf = new List<Expression>
      {  pm.SetByte(BaseConstants.ConstantOne)
        , BaseOperators.Assign(pm.Length, Expression.Property(BaseOperators.Convert<byte[]>(member), "Length"))

        , pm.SetByte(pm.Length)
        , pm.SetByte(RightShift(pm.Length, BaseConstants.ConstantEight))
        , BaseOperators.BlockCopy(BaseOperators.Convert<byte[]>(member), BaseConstants.ConstantZero, pm.Bytes, pm.GetShift(), pm.Length)
        , BaseOperators.AddAssign(pm.Shift, BaseOperators.Add(pm.Length, BaseConstants.ConstantTwo))
      };
      // Rewinds the flag and the two length bytes so that the null branch's ClearByte is built at
      // the flag's offset.
      pm.Position -= 3;

      listExpr.Add(BaseOperators.IfThen(BaseOperators.IsNull(member), pm.ClearByte(), BaseOperators.Block(listIf)));
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantTwo));
      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<byte[]>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 2;


      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.Constant(7)));
      pm.SetValue(listExpr, BaseOperators.Convert<ulong>(member), 8);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(9)));

      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<ulong>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 9;

      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.Constant(5)));
      pm.SetValue(listExpr, BaseOperators.Convert<uint>(member), 4);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(5)));

      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<uint>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 5;

      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.Constant(3)));
      // A DateTime is stored as its 8-byte Ticks through the pm.Ticks scratch variable; its Kind
      // is not written.
      listExpr.Add(BaseOperators.Assign(pm.Ticks, Expression.Property(BaseOperators.Convert<DateTime>(member), "Ticks")));
      pm.SetValue(listExpr, pm.Ticks, 8);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(9)));

      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<DateTime>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 9;

      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.ConstantFour));
      // A double is written as its raw 64-bit pattern, so Int64BitsToDouble on the read side
      // restores it bit for bit.
      listExpr.Add(BaseOperators.Assign(pm.Ticks, Expression.Call(typeof(BitConverter), "DoubleToInt64Bits", null, BaseOperators.Convert<double>(member))));
      pm.SetValue(listExpr, pm.Ticks, 8);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(9)));

      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<double>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 9;

      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.Constant(6)));
      pm.SetValue(listExpr, BaseOperators.Convert<long>(member), 8);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(9)));

      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<long>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 9;

      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.ConstantOne));
      pm.SetValue(listExpr, BaseOperators.Convert<int>(member), 4);
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(5)));

      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<int>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 5;

      listExpr.Clear();
      listExpr.Add(pm.SetByte(BaseConstants.ConstantTwo));


      listIf.Clear();
      listIf.Add(pm.SetByte(BaseConstants.ConstantOne));
      // Skips the two length bytes so that GetShift points where the text goes; the length is
      // written afterwards because the byte count is only known once GetBytes returns.
      pm.Position += 2;
      listIf.Add(BaseOperators.Assign(pm.Length, Expression.Property(BaseOperators.Convert<string>(member), "Length")));
      // pm.Length first holds the char count passed to GetBytes, then the number of bytes actually
      // written, which can exceed the char count for non-ASCII text.
      listIf.Add(Expression.Assign(pm.Length, Expression.Call(BaseConstants.ConstantUtf8, "GetBytes", null, BaseOperators.Convert<string>(member), BaseConstants.ConstantZero, pm.Length, pm.Bytes, pm.GetShift())));
      // Steps back to put the byte count, low byte first, in front of the text; the two bytes
      // carry lengths up to 65535.
      pm.Position -= 2;
      listIf.Add(pm.SetByte(pm.Length));
      listIf.Add(pm.SetByte(RightShift(pm.Length, BaseConstants.ConstantEight)));
      // With the outer +2 for tag and flag, a string encoding to 5 bytes moves pm.Shift by 9.
      listIf.Add(BaseOperators.AddAssign(pm.Shift, BaseOperators.Add(pm.Length, 2)));
      pm.Position -= 3;

      listExpr.Add(BaseOperators.IfThen(BaseOperators.IsNull(member), pm.ClearByte(), BaseOperators.Block(listIf)));
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantTwo));
      expr = BaseOperators.IfThen(BaseOperators.TypeEqual<string>(member), BaseOperators.Block(listExpr), expr);
      pm.Position -= 2;

      listExpr.Clear();
      // Null is a lone tag 0 with no payload; this test is added last and therefore runs first.
      listExpr.Add(pm.SetByte(BaseConstants.Constant(0)));
      listExpr.Add(BaseOperators.AddAssign(pm.Shift, BaseConstants.Constant(1)));
      expr = BaseOperators.IfThen(BaseOperators.Equal(member, BaseConstants.ConstantNull), BaseOperators.Block(listExpr), expr);
      pm.Position--;

      expressions.Add(expr);
      return true;
    }

    #endregion

    #region OverridesRead

    /// <summary>
    /// Looks up, ignoring case, a type of the given name in an already loaded assembly of the given
    /// name, and returns null when either is absent.
    /// </summary>
    static Type FindEntityType()
    {
      var ass = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(o => o.GetName().Name.Equals("BaseStructures"));
      if (ass == null)
        return null;
      return ass.GetType("AD.Common.Helpers.EntityType", false, true);
    }

    /// <summary>
    /// Resolved once when the class is initialized, so an assembly loaded after that point is not
    /// searched.
    /// </summary>
    private static readonly Type EntityType = FindEntityType();

    protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
    {
      // The tag is read at the fixed offset, and the cases are built from the offset after it.
      // Each case rewinds pm.Position by its own payload so all of them share that start, while
      // pm.Shift moves by the payload at run time.
      Expression value = BaseOperators.Convert<int>(pm.GetByte());
      var cases = new SwitchCase[10];
      cases[0] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, pm.GetValue<int>(4)), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantFour)), BaseConstants.ConstantOne);
      pm.Position -= 4;
      // For strings, a zero flag byte consumes only the flag and leaves member unassigned.
      // Otherwise a two-byte length follows, length 0 gives an empty string, and pm.Shift skips
      // flag, length and text, for example 3 + 5 for 5 bytes of text.
      cases[1] = Expression.SwitchCase(BaseOperators.IfZero(pm.GetByte(), Expression.PostIncrementAssign(pm.Shift),
        Expression.Block(
        BaseOperators.Assign(pm.Length, pm.GetValue<int>(2)),
        BaseOperators.Assign(member, Expression.Condition(BaseOperators.Equal(pm.Length, BaseConstants.ConstantZero), BaseConstants.ConstantStringEmpty, BaseOperators.GetString(pm.Bytes, pm.GetShift(), pm.Length))),
        BaseOperators.AddAssign(pm.Shift, BaseOperators.Add(pm.Length, 3)))), BaseConstants.ConstantTwo);
      pm.Position -= 3;
      // Tag 3 rebuilds the DateTime from 8 bytes of ticks, so it comes back with
      // DateTimeKind.Unspecified.
      cases[2] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, BaseOperators.New<DateTime>(pm.GetValue<long>(8))), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantEight)), BaseConstants.Constant(3));
      pm.Position -= 8;
      cases[3] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, Expression.Call(typeof(BitConverter), "Int64BitsToDouble", null, pm.GetValue<long>(8))), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantEight)), BaseConstants.ConstantFour);
      pm.Position -= 8;
      cases[4] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, pm.GetValue<uint>(4)), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantFour)), BaseConstants.Constant(5));
      pm.Position -= 4;
      cases[5] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, pm.GetValue<long>(8)), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantEight)), BaseConstants.Constant(6));
      pm.Position -= 8;
      cases[6] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, pm.GetValue<ulong>(8)), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantEight)), BaseConstants.Constant(7));
      pm.Position -= 8;
      // Tag 8 converts a two-byte unsigned value to the type found by FindEntityType.
      cases[7] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, BaseOperators.Convert(pm.GetValue<ushort>(2), EntityType)), BaseOperators.AddAssign(pm.Shift, BaseConstants.ConstantTwo)), BaseConstants.Constant(8));
      pm.Position -= 2;
      // Byte arrays follow the string layout; a non-null array is copied into a fresh array of the
      // read length.
      cases[8] = Expression.SwitchCase(BaseOperators.IfZero(pm.GetByte(), Expression.PostIncrementAssign(pm.Shift),
        Expression.Block(
        BaseOperators.Assign(pm.Length, pm.GetValue<int>(2)),
        BaseOperators.Assign(member, BaseOperators.New<byte[]>(pm.Length)),
        BaseOperators.BlockCopy(pm.Bytes, pm.GetShift(), BaseOperators.Convert<byte[]>(member), BaseConstants.ConstantZero, pm.Length),
        BaseOperators.AddAssign(pm.Shift, BaseOperators.Add(pm.Length, 3)))), BaseConstants.Constant(9));
      pm.Position -= 3;
      // Tag 10 gives true only when the byte equals 1; any other byte reads as false.
      cases[9] = Expression.SwitchCase(Expression.Block(BaseOperators.Assign(member, BaseOperators.Equal(pm.GetByte(), BaseConstants.ConstantByteOne)), Expression.PostIncrementAssign(pm.Shift)), BaseConstants.Constant(10));
      pm.Position--;

      // The switch has no default case, so an unlisted tag, including 0, leaves member and
      // pm.Shift untouched.
      expressions.Add(Expression.Switch(typeof(void), value, null, null, cases));
      return true;
    }

    #endregion

    #region OverridesText

    protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
    {
      // A null member expression defers to the base implementation.
      if (member == null)
        return base.TextSingle<T>(expressions, pm, mapMember, null);

      var list = new List<Expression>();
      pm.TextWriterWrite(list, BaseConstants.Constant(50), Expression.Call(member, "ToString", null));
      // Writes ToString into a 50-character column; a null value only advances TextWriterPos by
      // 50, leaving the column blank.
      expressions.Add(BaseOperators.IfThen(BaseOperators.Equal(member, BaseConstants.ConstantStringNull), BaseOperators.AddAssign(pm.TextWriterPos, BaseConstants.Constant(50)), BaseOperators.Block(list)));

      Parse(mapMember, pm, 50);
      // The header is padded or cut to exactly 50 characters to line up with the column; "Value"
      // becomes "Value" followed by 45 spaces.
      pm.Headers.Append(mapMember.Name.PadRight(50).Substring(0, 50));

      return true;
    }

    #endregion

    #region OverridesToString

    protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
    {
      if (member == null)
        return base.ToStringSingle<T>(expressions, pm, mapMember, null);
      // A null value appends the shared null text instead of calling ToString.
      pm.StringBuilderAppend(expressions, Expression.Condition(BaseOperators.Equal(member, BaseConstants.ConstantNull), BaseConstants.ConstantStringTextNull, Expression.Call(member, "ToString", null)));
      return true;
    }

    #endregion


    #endregion
  }
  /// <summary>
  /// Uses the same lazily cached singleton as VariantConvert; each of its methods returns false
  /// without adding expressions.
  /// </summary>
  internal sealed class VarIntConvert : BaseConverter
  {
    static VarIntConvert _instance;

    public static VarIntConvert Instance { get { return _instance ?? (_instance = new VarIntConvert()); } }

    public static void Clear()
    {
      _instance = null;
    }

    #region OverridesMembers

    #region OverridesGetFill

    public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
    {
      return false;
    }

    public bool GetFillRandom<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
    {
      return false;
    }

    #endregion

    #region OverridesSizeOf

    public bool SizeOf(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
    {
      return false;
    }

    #endregion

    #region OverridesWrite

    public bool Write(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
    {
      return false;
    }

    #endregion

    #region OverridesRead

    public bool Read(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
    {
      return false;
    }

    #endregion

    #endregion
  }
}
