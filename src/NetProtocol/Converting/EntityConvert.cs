/*
 * Builds System.Linq.Expressions code for members that hold nested entities or byte arrays. The
 * generated code covers creating, comparing, sizing, binary writing and reading, and text and
 * string output. A nested entity is always handled the same way: if a nested pass is already
 * running, its state is pushed onto stacks. Then LabelState is set, pm.Entity and pm.Type are
 * loaded, and control jumps to pm.LabelTop. The label from pm.GetLabel marks where the outer code
 * resumes, after which the saved state is popped. Byte arrays are copied whole, sized from
 * two-byte length prefixes stored inside them. The build-time offset pm.Position changes alongside
 * the runtime Shift, so the order of GetShift, GetValue and Position changes in each method
 * matters.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

#endregion

namespace NetProtocol.Converting
{
    /// <summary>
    /// Holds no instance state. Every runtime variable it touches comes from the IParameterManager
    /// passed into each method, so one instance serves every map.
    /// </summary>
    internal sealed class EntityConvert : BaseConverter
    {
        #region Static Fields

        /// <summary>
        /// Backing field for Instance. It is null until the first read and again after Clear.
        /// </summary>
        private static EntityConvert _instance;

        #endregion

        #region Public Properties

        /// <summary>
        /// Creates the instance lazily on the first read. There is no locking, so two first reads
        /// on different threads can each create one.
        /// </summary>
        public static EntityConvert Instance => _instance ?? ( _instance = new EntityConvert() );

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Drops the cached instance, so the next read of Instance builds a new one.
        /// </summary>
        public static void Clear() {
            _instance = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Emits member = Activator.CreateInstance(type), where type is the static type of the
        /// pm.SubEntity expression, taken at build time, not the member's own type. Nothing inside
        /// the new object is filled, and true reports the member as handled.
        /// </summary>
        protected override bool FillDirectSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            // Value Type NOT NULL

            expressions.Add(
                BaseOperators.Assign(
                    member,
                    Expression.Call(
                        typeof( Activator ),
                        "CreateInstance",
                        null,
                        Expression.Constant( pm.SubEntity.Type ) ) ) );

            return true;
        }

        /// <summary>
        /// Emits the same CreateInstance assignment as FillDirectSingle but returns false, so a
        /// caller reading the result sees the member as not handled even though an expression was
        /// added.
        /// </summary>
        public bool GetFillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member) {
            // Value Type NOT NULL

            expressions.Add(
                BaseOperators.Assign(
                    member,
                    Expression.Call(
                        typeof( Activator ),
                        "CreateInstance",
                        null,
                        Expression.Constant( pm.SubEntity.Type ) ) ) );

            return false;
        }

        /// <summary>
        /// If either value is null at runtime, the two are compared directly with
        /// BaseOperators.Equal. Only when both are non-null are they boxed to object and their
        /// ToString results compared, so two distinct objects with equal text count as equal.
        /// </summary>
        protected override bool EqualsSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression left, Expression right) {
            // If either side expression is missing at build time, nothing is emitted, yet true is
            // still returned.
            if (left != null && right != null)
                expressions.Add(
                    Expression.Condition(
                        Expression.OrElse(
                            BaseOperators.IsNull( left ),
                            BaseOperators.IsNull( right ) ),
                        BaseOperators.Equal( left, right ),
                        BaseOperators.Equal(
                            Expression.Call(
                                BaseOperators.Convert<object>( left ),
                                "ToString", null ),
                            Expression.Call(
                                BaseOperators.Convert<object>( right ),
                                "ToString", null ) ) ) );

            return true;
        }

        /// <summary>
        /// Builds code that saves the current nesting state before a new nested jump overwrites it.
        /// LabelState and EntityState are always pushed; StartState, IndexState and LengthState are
        /// pushed only when their flag is set. GetPop must be called with the same flags, or the
        /// stacks drift apart and later pops return another level's values.
        /// </summary>
        private static Expression GetPush(IParameterManager pm, bool withStart = false, bool withIndex = false, bool withLength = false) {
            // This creation block runs only while LabelStack is null, so it has to create every
            // stack that any later push may use.
            List<Expression> blockCodes0 = new List<Expression>
                {
                    BaseOperators.Ctor( pm.LabelStack ),
                    BaseOperators.Ctor( pm.EntityStack )
                };

            // Under LabelType.Type3 the start, index and length stacks are created even when this
            // call does not push to them, so later members that need them find them ready.
            if (withStart || pm.LabelType == LabelType.Type3)
                blockCodes0.Add( BaseOperators.Ctor( pm.StartStack ) );

            if (withIndex || pm.LabelType == LabelType.Type3)
                blockCodes0.Add( BaseOperators.Ctor( pm.IndexStack ) );

            if (withLength || pm.LabelType == LabelType.Type3)
                blockCodes0.Add( BaseOperators.Ctor( pm.LengthStack ) );

            // Stacks are created lazily, the first time a nested entity is reached while another
            // one is already in progress.
            List<Expression> blockCodes = new List<Expression>
                {
                    BaseOperators.IfNull(
                        pm.LabelStack,
                        BaseOperators.Block( blockCodes0 ) ),
                    Expression.Call(
                        pm.LabelStack,
                        "Push",
                        null,
                        pm.LabelState ),
                    Expression.Call(
                        pm.EntityStack,
                        "Push",
                        null,
                        pm.EntityState )
                };

            if (withStart)
                blockCodes.Add(
                    Expression.Call(
                        pm.StartStack,
                        "Push",
                        null,
                        pm.StartState ) );

            if (withIndex)
                blockCodes.Add(
                    Expression.Call(
                        pm.IndexStack,
                        "Push",
                        null,
                        pm.IndexState ) );

            if (withLength)
                blockCodes.Add(
                    Expression.Call(
                        pm.LengthStack,
                        "Push",
                        null,
                        pm.LengthState ) );

            return BaseOperators.Block( blockCodes );
        }

        /// <summary>
        /// Mirror of GetPush: each Pop assigns back into the state variable that was pushed. Each
        /// state has its own stack, so the flags must match the push, but the order of the pops
        /// does not matter.
        /// </summary>
        private static Expression GetPop(IParameterManager parameterManager, bool withStart = false, bool withIndex = false,
            bool withLength = false) {
            List<Expression> blockCodes = new List<Expression>
                {
                    BaseOperators.Assign(
                        parameterManager.LabelState,
                        Expression.Call(
                            parameterManager.LabelStack,
                            "Pop", null ) ),
                    BaseOperators.Assign(
                        parameterManager.EntityState,
                        Expression.Call(
                            parameterManager.EntityStack,
                            "Pop", null ) )
                };

            if (withStart)
                blockCodes.Add(
                    BaseOperators.Assign(
                        parameterManager.StartState,
                        Expression.Call(
                            parameterManager.StartStack,
                            "Pop", null ) ) );

            if (withIndex)
                blockCodes.Add(
                    BaseOperators.Assign(
                        parameterManager.IndexState,
                        Expression.Call(
                            parameterManager.IndexStack,
                            "Pop", null ) ) );

            if (withLength)
                blockCodes.Add(
                    BaseOperators.Assign(
                        parameterManager.LengthState,
                        Expression.Call(
                            parameterManager.LengthStack,
                            "Pop", null ) ) );

            return BaseOperators.Block( blockCodes );
        }

        /// <summary>
        /// Counts into the runtime Size variable the bytes an array-mapped member will need;
        /// non-array members go to the base class. Byte arrays are sized from their own prefixes,
        /// and other lists by sizing each item in a nested pass.
        /// </summary>
        protected override bool SizeOfNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            // Value Type, Array
            if (mapMember.IsArray) {
                // With no member expression, nothing is emitted and only the build-time Position
                // is raised by one.
                if (member == null) {
                    pm.Position++;

                    return true;
                }

                // Packed byte array: byte 0 is a flag that must be 1, bytes 1 and 2 hold the item
                // count, and each item starts with a two-byte length that counts its own prefix
                // too.
                if (member.Type == typeof( byte[] )) {
                    // Each pass reads the prefix at the running offset Length and moves Length to
                    // the start of the next item.
                    var loopBody = new List<Expression>
                        {
                            BaseOperators.AddAssign(
                                pm.Length,
                                Expression.Call(
                                    typeof( BitConverter ),
                                    "ToUInt16",
                                    null,
                                    member,
                                    pm.Length ) )
                        };

                    // Example on a little-endian machine: for the bytes 1, 2,0, 4,0,a,b, 3,0,c the
                    // count is 2. Length starts at 3, becomes 7 after the first prefix and 10
                    // after the second, so 10 is added to Size.
                    var block = new List<Expression>
                        {
                            BaseOperators.Assign(
                                pm.Ticks,
                                Expression.Call(
                                    typeof( BitConverter ),
                                    "ToUInt16",
                                    null,
                                    member,
                                    BaseConstants.ConstantOne ) ),
                            BaseOperators.Assign( pm.Index, BaseConstants.ConstantNegativeOne ),
                            BaseOperators.Assign( pm.Length, BaseConstants.Constant( 3 ) ),
                            BaseOperators.Loop( pm.Index, pm.Ticks, loopBody ),
                            BaseOperators.AddAssign( pm.Size, pm.Length )
                        };

                    // The packed form is used only when the array is non-null, longer than three
                    // bytes and flagged with 1. Otherwise a single byte is counted for the absent
                    // value.
                    expressions.Add(
                        BaseOperators.IfThen(
                            Expression.AndAlso(
                                Expression.AndAlso(
                                    BaseOperators.NotEqual( member, BaseConstants.ConstantNull ),
                                    Expression.GreaterThan(
                                        Expression.Property(
                                            member,
                                            "Length" ),
                                        BaseConstants.Constant( 3 ) ) ),
                                BaseOperators.Equal(
                                    Expression.ArrayAccess(
                                        member,
                                        BaseConstants.ConstantZero ),
                                    BaseConstants.ConstantByteOne ) ),
                            BaseOperators.Block( block ),
                            Expression.PostIncrementAssign( pm.Size ) ) );

                    return true;
                }

                {
                    // Item at the current runtime Index; this expression is evaluated again on
                    // every loop pass.
                    Expression entityValue = BaseOperators.GetItem( member, pm.Index );

                    // Loop body: load the item into Entity and its runtime type into Type, and
                    // park Index in IndexState. Then jump to LabelTop so the item is sized, and at
                    // this member's label restore SubEntity and Index, because the nested pass
                    // reuses both.
                    var item =
                        new List<Expression>
                            {
                                BaseOperators.Assign( pm.Entity, entityValue ),
                                BaseOperators.Assign(
                                    pm.Type,
                                    BaseOperators.GetType(
                                        BaseOperators.Convert<object>( entityValue ) ) ),
                                BaseOperators.Assign( pm.IndexState, pm.Index ),
                                Expression.Goto( pm.LabelTop.Target ),
                                pm.GetLabel( member.ToString() ),
                                BaseOperators.Assign( pm.SubEntity, pm.EntityState ),
                                BaseOperators.Assign( pm.Index, pm.IndexState )
                            };

                    // Index is saved because the nested pass runs its own loops over pm.Index;
                    // Start plays no part in sizing.
                    Expression expressionPush = GetPush( pm, false, true );
                    Expression expressionPop = GetPop( pm, false, true );

                    // Two bytes are added for the item count that WriteNullAble writes ahead of
                    // the items.
                    var inner = new List<Expression>
                        {
                            BaseOperators.AddAssign( pm.Size, BaseConstants.ConstantTwo ),
                            BaseOperators.IfThen(
                                Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ),
                                expressionPush ),
                            BaseOperators.Assign( pm.LabelState, pm.LabelNumber ),
                            BaseOperators.Assign( pm.EntityState, pm.SubEntity ),
                            BaseOperators.Assign( pm.Index, BaseConstants.ConstantNegativeOne ),
                            BaseOperators.Loop( pm.Index, BaseOperators.GetCount( member ), item ),
                            BaseOperators.IfThen(
                                Expression.OrElse(
                                    BaseOperators.IsNull( pm.LabelStack ),
                                    BaseOperators.Equal(
                                        Expression.Property(
                                            pm.LabelStack,
                                            "Count" ),
                                        BaseConstants.ConstantZero ) ),
                                BaseOperators.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                                expressionPop )
                        };

                    // A null list emits nothing here; the build-time Position step below is
                    // applied in either case.
                    expressions.Add(
                        BaseOperators.IfThen(
                            BaseOperators.NotEqual( member, BaseConstants.ConstantNull ),
                            BaseOperators.Block( inner ) ) );

                    pm.Position++;

                    return true;
                }
            }

            // Value Type, NullAble

            return base.SizeOfNullAble<T>( expressions, pm, mapMember, member );
        }

        /// <summary>
        /// Sizes a single non-array member. A null value adds two bytes, matching the two-byte
        /// marker WriteSingle writes for null. Byte arrays add their own prefix value, and entities
        /// are sized by a nested pass.
        /// </summary>
        protected override bool SizeOfSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            // Value Type, not Array
            if (member == null)
                return true;

            // A byte array shorter than two bytes has no readable prefix and is counted like null.
            // Otherwise its first two bytes give the full count; for example, an array starting
            // 6,0 adds 6 on a little-endian machine.
            if (member.Type == typeof( byte[] )) {
                expressions.Add(
                    BaseOperators.IfThen(
                        Expression.OrElse(
                            BaseOperators.Equal( member, BaseConstants.ConstantNull ),
                            Expression.LessThan(
                                Expression.Property(
                                    member,
                                    "Length" ),
                                BaseConstants.ConstantTwo ) ),
                        BaseOperators.AddAssign( pm.Size, BaseConstants.ConstantTwo ),
                        BaseOperators.AddAssign(
                            pm.Size,
                            Expression.Call(
                                typeof( BitConverter ),
                                "ToUInt16",
                                null,
                                member,
                                BaseConstants.ConstantZero ) ) ) );

                return true;
            }

            // No flags are needed: sizing only has to keep label and entity state across the
            // nested pass.
            Expression expressionPush = GetPush( pm );
            Expression expressionPop = GetPop( pm );

            // GetLabel is called before pm.LabelNumber is read below, the same order every method
            // here keeps.
            LabelExpression labelItem = pm.GetLabel( member.ToString() );

            // Nesting trace: at top level LabelState is 0, so nothing is pushed and LabelState
            // becomes this label's number. If the nested pass reaches another entity, LabelState
            // is above 0, so the outer number is pushed before being replaced. On return the stack
            // is non-empty and the pop restores the outer number. Back at top level the stack is
            // empty and LabelState is reset to 0.
            var inner = new List<Expression>
                {
                    BaseOperators.IfThen(
                        Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ),
                        expressionPush ),
                    BaseOperators.Assign( pm.LabelState, pm.LabelNumber ),
                    BaseOperators.Assign( pm.EntityState, pm.SubEntity ),
                    BaseOperators.Assign( pm.Entity, member ),
                    BaseOperators.Assign(
                        pm.Type,
                        BaseOperators.GetType(
                            BaseOperators.Convert<object>( member ) ) ),
                    Expression.Goto( pm.LabelTop.Target ),
                    labelItem,
                    BaseOperators.Assign( pm.SubEntity, pm.EntityState ),
                    BaseOperators.IfThen(
                        Expression.OrElse(
                            BaseOperators.IsNull( pm.LabelStack ),
                            BaseOperators.Equal(
                                Expression.Property(
                                    pm.LabelStack,
                                    "Count" ),
                                BaseConstants.ConstantZero ) ),
                        BaseOperators.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                        expressionPop )
                };

            // The null test runs at runtime, so both the two-byte null cost and the nested sizing
            // code are always emitted.
            expressions.Add(
                BaseOperators.IfThen(
                    BaseOperators.Equal( member, BaseConstants.ConstantNull ),
                    BaseOperators.AddAssign( pm.Size, BaseConstants.ConstantTwo ),
                    BaseOperators.Block( inner ) ) );

            return true;
        }

        /// <summary>
        /// Writes an array-mapped member into pm.Bytes. A packed byte array is copied whole. Other
        /// lists are written as a presence byte, a two-byte count, and each item written by a
        /// nested pass. Non-array members go to the base class.
        /// </summary>
        protected override bool WriteNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            if (mapMember.IsArray) {
                // Uses the same packed-array test and prefix walk as SizeOfNullAble, so the bytes
                // copied equal the bytes counted there.
                if (member.Type == typeof( byte[] )) {
                    var loopBody = new List<Expression>
                        {
                            BaseOperators.AddAssign(
                                pm.Length,
                                Expression.Call(
                                    typeof( BitConverter ),
                                    "ToUInt16",
                                    null,
                                    member,
                                    pm.Length ) )
                        };

                    // After the walk, Length is the full packed size. That many bytes from index
                    // 0, flag and count included, are copied at the current shift, and then Shift
                    // moves past them.
                    var block = new List<Expression>
                        {
                            BaseOperators.Assign(
                                pm.Ticks,
                                Expression.Call(
                                    typeof( BitConverter ),
                                    "ToUInt16",
                                    null,
                                    member,
                                    BaseConstants.ConstantOne ) ),
                            BaseOperators.Assign( pm.Index, BaseConstants.ConstantNegativeOne ),
                            BaseOperators.Assign( pm.Length, BaseConstants.Constant( 3 ) ),
                            BaseOperators.Loop( pm.Index, pm.Ticks, loopBody ),
                            BaseOperators.BlockCopy(
                                member,
                                BaseConstants.ConstantZero,
                                pm.Bytes,
                                pm.GetShift(),
                                pm.Length ),
                            BaseOperators.AddAssign( pm.Shift, pm.Length )
                        };

                    // An absent or unpacked array writes one cleared byte and moves Shift by one,
                    // the single byte SizeOfNullAble counts for it.
                    expressions.Add(
                        BaseOperators.IfThen(
                            Expression.AndAlso(
                                Expression.AndAlso(
                                    BaseOperators.NotEqual( member, BaseConstants.ConstantNull ),
                                    Expression.GreaterThan(
                                        Expression.Property(
                                            member,
                                            "Length" ),
                                        BaseConstants.Constant( 3 ) ) ),
                                BaseOperators.Equal(
                                    Expression.ArrayAccess(
                                        member,
                                        BaseConstants.ConstantZero ),
                                    BaseConstants.ConstantByteOne ) ),
                            BaseOperators.Block( block ),
                            Expression.Block(
                                pm.ClearByte(),
                                Expression.PostIncrementAssign( pm.Shift ) ) ) );

                    pm.Position--;

                    return true;
                }

                {
                    // Item at the current runtime Index of the list being written.
                    Expression entity = BaseOperators.GetItem( member, pm.Index );

                    // Per item: load Entity and Type and save Index, then jump to LabelTop so the
                    // item is written. At the return label, SubEntity and Index are restored.
                    var inner =
                        new List<Expression>
                            {
                                BaseOperators.Assign( pm.Entity, entity ),
                                BaseOperators.Assign(
                                    pm.Type,
                                    BaseOperators.GetType(
                                        BaseOperators.Convert<object>( entity ) ) ),
                                BaseOperators.Assign( pm.IndexState, pm.Index ),
                                Expression.Goto( pm.LabelTop.Target ),
                                pm.GetLabel( member.ToString() ),
                                BaseOperators.Assign( pm.SubEntity, pm.EntityState ),
                                BaseOperators.Assign( pm.Index, pm.IndexState )
                            };

                    // Start and Index are both saved, because the nested pass moves Start while
                    // writing and runs its own loops.
                    Expression expressionPush = GetPush( pm, true, true );
                    Expression expressionPop = GetPop( pm, true, true );

                    // The count expression serves both as the written count and as the loop bound,
                    // so it is evaluated twice at runtime.
                    Expression size = BaseOperators.GetCount( member );

                    // SetByte(1) is the presence flag that ReadNullAble tests before it reads a
                    // list.
                    var inner0 = new List<Expression>
                        {
                            pm.SetByte( BaseConstants.ConstantOne ),
                            BaseOperators.IfThen(
                                Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ),
                                expressionPush ),
                            BaseOperators.Assign( pm.LabelState, pm.LabelNumber ),
                            BaseOperators.Assign( pm.EntityState, pm.SubEntity ),
                            BaseOperators.Assign( pm.StartState, pm.Start ),
                            BaseOperators.Assign( pm.Index, BaseConstants.ConstantNegativeOne )
                        };

                    // Appends the count as a two-byte value. Position is then lowered by two, so
                    // the offsets below are built against the lowered Position.
                    pm.SetValue( inner0, size, 2 );

                    pm.Position -= 2;

                    // Shift advances past the count, and Start takes Shift plus the pending
                    // Position, the absolute offset where the items begin. The nested writes then
                    // advance Start.
                    inner0.Add(
                        BaseOperators.Assign(
                            pm.Start,
                            BaseOperators.Add(
                                BaseOperators.AddAssign( pm.Shift, BaseConstants.ConstantTwo ),
                                pm.Position ) ) );
                    inner0.Add( BaseOperators.Loop( pm.Index, size, inner ) );
                    // Subtracting the same constant Position turns the advanced Start back into
                    // Shift. For example, Position 3 and a final Start of 40 give Shift 37.
                    inner0.Add(
                        BaseOperators.Assign(
                            pm.Shift,
                            Expression.Subtract( pm.Start, BaseConstants.Constant( pm.Position ) ) ) );
                    // Start is restored for the enclosing level, which may itself be writing a
                    // list.
                    inner0.Add( BaseOperators.Assign( pm.Start, pm.StartState ) );
                    // Back at top level the stack is empty and LabelState drops to 0; otherwise
                    // the outer level's saved state is popped.
                    inner0.Add(
                        BaseOperators.IfThen(
                            Expression.OrElse(
                                BaseOperators.IsNull( pm.LabelStack ),
                                BaseOperators.Equal(
                                    Expression.Property(
                                        pm.LabelStack,
                                        "Count" ),
                                    BaseConstants.ConstantZero ) ),
                            BaseOperators.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPop ) );

                    pm.Position--;

                    // A null list writes only a cleared byte, which ReadNullAble reads as absent.
                    expressions.Add(
                        BaseOperators.IfThen(
                            BaseOperators.Equal( member, BaseConstants.ConstantNull ),
                            pm.ClearByte(),
                            BaseOperators.Block( inner0 ) ) );

                    return true;
                }
            }

            // Value Type, NullAble
            return base.WriteNullAble<T>( expressions, pm, mapMember, member );
        }

        /// <summary>
        /// Writes a single non-array member. Null values and too-short byte arrays share one
        /// marker, which ReadSingle recognises as the value 2.
        /// </summary>
        protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            // Value Type, not Array
            if (member == null)
                return true;

            // Null marker: SetByte(2) then ClearByte, after which the pending Position is folded
            // into Shift. ReadSingle reads these two bytes as an int and compares it with 2, and
            // SizeOfSingle counts two bytes for it.
            BlockExpression setBytesConstantTwo = Expression.Block(
                pm.SetByte( BaseConstants.ConstantTwo ),
                pm.ClearByte(),
                BaseOperators.AddAssign( pm.Shift, pm.Position ) );

            if (member.Type == typeof( byte[] )) {
                // Position is stepped back two before building. Every branch below adds what
                // remains of Position into Shift, which is why Position can be reset to 0
                // afterwards.
                pm.Position -= 2;

                // A non-null array copies ToUInt16(member, 0) bytes from index 0, prefix included;
                // for example, an array starting 5,0 writes its first five bytes. Arrays with
                // fewer than two bytes write the null marker.
                expressions.Add(
                    BaseOperators.IfThen(
                        Expression.OrElse(
                            BaseOperators.Equal( member, BaseConstants.ConstantNull ),
                            Expression.LessThan(
                                Expression.Property(
                                    member,
                                    "Length" ),
                                BaseConstants.ConstantTwo ) ),
                        setBytesConstantTwo,
                        Expression.Block(
                            BaseOperators.Assign(
                                pm.Length,
                                Expression.Call(
                                    typeof( BitConverter ),
                                    "ToUInt16",
                                    null,
                                    member,
                                    BaseConstants.ConstantZero ) ),
                            BaseOperators.BlockCopy(
                                member,
                                BaseConstants.ConstantZero,
                                pm.Bytes,
                                pm.GetShift(),
                                pm.Length ),
                            BaseOperators.AddAssign(
                                pm.Shift,
                                BaseOperators.Add( pm.Length, pm.Position ) ) ) ) );

                // The pending offset now lives in Shift on every path, so the build-time offset
                // starts again from zero.
                pm.Position = 0;

                return true;
            }

            {
                pm.Position -= 2;

                // Start is saved because the nested write advances it.
                Expression expressionPush = GetPush( pm, true );
                Expression expressionPop = GetPop( pm, true );

                LabelExpression labelItem = pm.GetLabel( member.ToString() );

                // Before the jump, Start becomes the absolute offset Shift plus Position. After
                // the return label, Shift takes the advanced Start and the outer Start is
                // restored. Push and pop follow the same nesting rule as SizeOfSingle.
                var inner = new List<Expression>
                    {
                        BaseOperators.IfThen(
                            Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPush ),
                        BaseOperators.Assign( pm.LabelState, pm.LabelNumber ),
                        BaseOperators.Assign( pm.EntityState, pm.SubEntity ),
                        BaseOperators.Assign( pm.Entity, member ),
                        BaseOperators.Assign(
                            pm.Type,
                            BaseOperators.GetType(
                                BaseOperators.Convert<object>( member ) ) ),
                        BaseOperators.Assign( pm.StartState, pm.Start ),
                        BaseOperators.Assign( pm.Start, BaseOperators.Add( pm.Shift, pm.Position ) ),
                        Expression.Goto( pm.LabelTop.Target ),
                        labelItem,
                        BaseOperators.Assign( pm.Shift, pm.Start ),
                        BaseOperators.Assign( pm.Start, pm.StartState ),
                        BaseOperators.Assign( pm.SubEntity, pm.EntityState ),
                        BaseOperators.IfThen(
                            Expression.OrElse(
                                BaseOperators.IsNull( pm.LabelStack ),
                                BaseOperators.Equal(
                                    Expression.Property(
                                        pm.LabelStack,
                                        "Count" ),
                                    BaseConstants.ConstantZero ) ),
                            BaseOperators.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPop )
                    };

                expressions.Add(
                    BaseOperators.IfThen(
                        BaseOperators.Equal( member, BaseConstants.ConstantNull ),
                        setBytesConstantTwo,
                        BaseOperators.Block( inner ) ) );

                // Both branches fold Position into Shift, so it restarts at zero.
                pm.Position = 0;

                return true;
            }
        }

        /// <summary>
        /// Reads an array-mapped member back from pm.Bytes, mirroring the layout of WriteNullAble;
        /// non-array members go to the base class.
        /// </summary>
        protected override bool ReadNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            if (mapMember.IsArray) {
                if (member == null)
                    return true;

                // Packed byte array: the flag byte is tested, then the count and item prefixes are
                // walked directly in pm.Bytes to find where the packed data ends.
                if (member.Type == typeof( byte[] )) {
                    // ReSharper disable once UseObjectOrCollectionInitializer
                    var inner = new List<Expression>();

                    // Unlike the size and write paths, the prefixes are read from the buffer, so
                    // Length here is an offset into pm.Bytes rather than into the array.
                    inner.Add(
                        BaseOperators.AddAssign(
                            pm.Length,
                            Expression.Call(
                                typeof( BitConverter ),
                                "ToUInt16",
                                null,
                                pm.Bytes,
                                pm.Length ) ) );

                    // Position is raised by one before the count is read, so the count is built
                    // one position past the flag byte.
                    pm.Position++;

                    // Length starts from a GetShift() built after the count read, and the walk
                    // then adds each item's prefix to it.
                    var inner0 = new List<Expression>
                        {
                            BaseOperators.Assign(
                                pm.Ticks,
                                pm.GetValue<int>( 2 ) ),
                            BaseOperators.Assign( pm.Index, BaseConstants.ConstantNegativeOne ),
                            BaseOperators.Assign( pm.Length, pm.GetShift() )
                        };

                    inner0.Add( BaseOperators.Loop( pm.Index, pm.Ticks, inner ) );

                    // Position is lowered by three so the copy's source offset is built back at
                    // the flag byte. The copy length, Length minus that offset, then covers flag,
                    // count and all items, and Shift is set to the end, which is Length.
                    pm.Position -= 3;
                    inner0.Add( BaseOperators.BlockCopy( pm.Bytes, pm.GetShift(), member, BaseConstants.ConstantZero,
                        Expression.Subtract( pm.Length, pm.GetShift() ) ) );
                    inner0.Add( BaseOperators.Assign( pm.Shift, pm.Length ) );

                    // When the flag is not 1, element 0 of the target array is set to 0, so the
                    // array must already exist with at least one element; Shift then advances by
                    // the pending Position.
                    expressions.Add(
                        BaseOperators.IfThen(
                            BaseOperators.Equal( pm.GetByte(), BaseConstants.ConstantByteOne ),
                            BaseOperators.Block( inner0 ),
                            Expression.Block(
                                BaseOperators.Assign(
                                    Expression.ArrayAccess(
                                        member,
                                        BaseConstants.ConstantZero ),
                                    BaseConstants.ConstantByteZero ),
                                BaseOperators.AddAssign( pm.Shift, BaseConstants.Constant( pm.Position ) ) ) ) );

                    // Both branches have folded Position into Shift, so it restarts at zero.
                    pm.Position = 0;

                    return true;
                }

                {
                    // Runtime local holding the decoded count; it exists only inside the block
                    // emitted below.
                    ParameterExpression lengthValue = Expression.Parameter( typeof( int ), "Length" );

                    // Per item: save Index and the count local, then jump to LabelTop so one
                    // entity is read. At the return label, restore them and store pm.Entity into
                    // the list at Index. The nested pass may reuse both, hence the save.
                    var inner0 =
                        new List<Expression>
                            {
                                BaseOperators.Assign( pm.IndexState, pm.Index ),
                                BaseOperators.Assign( pm.LengthState, lengthValue ),
                                Expression.Goto( pm.LabelTop.Target ),
                                pm.GetLabel( member.ToString() ),
                                BaseOperators.Assign( pm.SubEntity, pm.EntityState ),
                                BaseOperators.Assign( pm.Index, pm.IndexState ),
                                BaseOperators.Assign( lengthValue, pm.LengthState ),
                                BaseOperators.PutItem( member, pm.Index, pm.Entity )
                            };

                    // All three extra states are saved, because the nested read moves Start and
                    // reuses both Index and the count.
                    Expression expressionPush = GetPush( pm, true, true, true );
                    Expression expressionPop = GetPop( pm, true, true, true );

                    // Presence flag written by SetByte(1) in WriteNullAble; any other byte skips
                    // the whole block.
                    Expression expressionIf = BaseOperators.Equal( pm.GetByte(), BaseConstants.ConstantByteOne );

                    // The count is read as a two-byte value, matching SetValue with size 2 in
                    // WriteNullAble.
                    var inner = new List<Expression>
                        {
                            BaseOperators.Assign(
                                lengthValue,
                                pm.GetValue<int>( 2 ) )
                        };

                    // A read-only member cannot be reassigned, so it is only cleared to the new
                    // count. Otherwise a null member is constructed with the count as argument,
                    // and an existing one is cleared.
                    if (BaseOperators.IsReadOnly( member ))
                        inner.Add( BaseOperators.ClearItems( member, lengthValue ) );

                    else {
                        inner.Add(
                            BaseOperators.IfThen(
                                BaseOperators.IsNull( member ),
                                BaseOperators.Ctor( member, lengthValue ),
                                BaseOperators.ClearItems( member, lengthValue ) ) );
                    }

                    inner.Add(
                        BaseOperators.IfThen(
                            Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPush ) );

                    inner.Add( BaseOperators.Assign( pm.LabelState, pm.LabelNumber ) );
                    // EntityState keeps SubEntity so that each item's return can restore it.
                    inner.Add( BaseOperators.Assign( pm.EntityState, pm.SubEntity ) );
                    inner.Add( BaseOperators.Assign( pm.StartState, pm.Start ) );
                    inner.Add( BaseOperators.Assign( pm.Index, BaseConstants.ConstantNegativeOne ) );
                    // Shift moves past the two-byte count, and Start becomes the absolute item
                    // offset using Position minus two. The same constant is subtracted again after
                    // the loop.
                    inner.Add(
                        BaseOperators.Assign(
                            pm.Start,
                            BaseOperators.Add(
                                BaseOperators.AddAssign( pm.Shift, BaseConstants.ConstantTwo ),
                                pm.Position - 2 ) ) );
                    inner.Add( BaseOperators.Loop( pm.Index, lengthValue, inner0 ) );
                    // Brings Shift to the end of the last item read by the nested passes.
                    inner.Add(
                        BaseOperators.Assign(
                            pm.Shift,
                            Expression.Subtract( pm.Start, BaseConstants.Constant( pm.Position - 2 ) ) ) );
                    inner.Add( BaseOperators.Assign( pm.Start, pm.StartState ) );
                    inner.Add(
                        BaseOperators.IfThen(
                            Expression.OrElse(
                                BaseOperators.IsNull( pm.LabelStack ),
                                BaseOperators.Equal(
                                    Expression.Property(
                                        pm.LabelStack,
                                        "Count" ),
                                    BaseConstants.ConstantZero ) ),
                            BaseOperators.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPop ) );

                    pm.Position -= 2;

                    // lengthValue is scoped to this block, so every list member read gets its own
                    // local.
                    expressions.Add(
                        BaseOperators.IfThen(
                            expressionIf,
                            Expression.Block(
                                new[] { lengthValue },
                                inner ) ) );

                    return true;
                }
            }

            // Value Type, NullAble

            return base.ReadNullAble<T>( expressions, pm, mapMember, member );
        }

        /// <summary>
        /// Reads a single non-array member; a two-byte value of 2 means null, as written by
        /// WriteSingle.
        /// </summary>
        protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            // Value Type, not Array
            if (member == null)
                return true;

            if (member.Type == typeof( byte[] )) {
                // Length is the array's own two-byte prefix. Position is then lowered by two, so
                // the copy is built back at the prefix and the prefix bytes land in member too,
                // mirroring WriteSingle, which copies from index 0.
                expressions.Add( BaseOperators.Assign( pm.Length, pm.GetValue<int>( 2 ) ) );
                pm.Position -= 2;
                // member must already be an array of at least Length bytes, because BlockCopy
                // writes into it in place.
                expressions.Add( BaseOperators.BlockCopy( pm.Bytes, pm.GetShift(), member, BaseConstants.ConstantZero, pm.Length ) );
                expressions.Add( BaseOperators.AddAssign( pm.Shift, BaseOperators.Add( pm.Length, pm.Position ) ) );

                pm.Position = 0;

                return true;
            }

            // Start is saved because the nested read advances it.
            Expression expressionPush = GetPush( pm, true );
            Expression expressionPop = GetPop( pm, true );

            LabelExpression labelItem = pm.GetLabel( member.ToString() );

            // Entity starts as the current member value. The nested pass leaves the read entity in
            // pm.Entity, which is copied into member after the return label. Shift is advanced by
            // Position and Start set in one step, since AddAssign yields the new value.
            var inner =
                new List<Expression>
                    {
                        BaseOperators.IfThen(
                            Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPush ),
                        BaseOperators.Assign( pm.LabelState, pm.LabelNumber ),
                        BaseOperators.Assign( pm.EntityState, pm.SubEntity ),
                        BaseOperators.Assign( pm.Entity, member ),
                        BaseOperators.Assign( pm.StartState, pm.Start ),
                        BaseOperators.Assign( pm.Start, BaseOperators.AddAssign( pm.Shift, pm.Position ) ),
                        Expression.Goto( pm.LabelTop.Target ),
                        labelItem,
                        BaseOperators.Assign( pm.Shift, pm.Start ),
                        BaseOperators.Assign( pm.Start, pm.StartState ),
                        BaseOperators.Assign( pm.SubEntity, pm.EntityState ),
                        BaseOperators.Assign( member, pm.Entity ),
                        BaseOperators.IfThen(
                            Expression.OrElse(
                                BaseOperators.IsNull( pm.LabelStack ),
                                BaseOperators.Equal(
                                    Expression.Property(
                                        pm.LabelStack,
                                        "Count" ),
                                    BaseConstants.ConstantZero ) ),
                            Expression.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                            expressionPop )
                    };

            // On the null marker only Shift advances; member is not assigned and keeps its current
            // value.
            expressions.Add(
                BaseOperators.IfThen(
                    BaseOperators.Equal( pm.GetValue<int>( 2 ), BaseConstants.ConstantTwo ),
                    BaseOperators.AddAssign( pm.Shift, pm.Position ),
                    BaseOperators.Block( inner ) ) );

            // Both branches fold Position into Shift, so it restarts at zero.
            pm.Position = 0;

            return true;
        }

        /// <summary>
        /// Writes an entity member as text: the runtime type's name goes through TextWriterWrite
        /// with the constant 30, then the entity's own members come from the nested pass.
        /// </summary>
        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            if (member == null)
                return true;

            // Index is saved only for array members, where this code runs inside the caller's item
            // loop.
            Expression expressionPush = GetPush( pm, false, mapMember.IsArray );
            Expression expressionPop = GetPop( pm, false, mapMember.IsArray );

            var inner = new List<Expression>();

            pm.TextWriterWrite(
                inner,
                BaseConstants.Constant( 30 ),
                Expression.Property(
                    BaseOperators.GetType(
                        BaseOperators.Convert<object>( member ) ),
                    "Name" ) );

            LabelExpression labelItem = pm.GetLabel( member.ToString() );

            inner.Add( BaseOperators.IfThen( Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ), expressionPush ) );
            inner.Add( BaseOperators.Assign( pm.LabelState, pm.LabelNumber ) );
            inner.Add( BaseOperators.Assign( pm.EntityState, pm.SubEntity ) );

            // IndexState is set only for arrays, matching the push flag above.
            if (mapMember.IsArray)
                inner.Add( BaseOperators.Assign( pm.IndexState, pm.Index ) );

            inner.Add( BaseOperators.Assign( pm.Entity, member ) );
            inner.Add(
                BaseOperators.Assign(
                    pm.Type,
                    BaseOperators.GetType(
                        BaseOperators.Convert<object>( member ) ) ) );
            inner.Add( Expression.Goto( pm.LabelTop.Target ) );
            inner.Add( labelItem );
            inner.Add( BaseOperators.Assign( pm.SubEntity, pm.EntityState ) );

            if (mapMember.IsArray)
                inner.Add( BaseOperators.Assign( pm.Index, pm.IndexState ) );

            inner.Add(
                BaseOperators.IfThen(
                    Expression.OrElse(
                        BaseOperators.IsNull( pm.LabelStack ),
                        BaseOperators.Equal(
                            Expression.Property(
                                pm.LabelStack,
                                "Count" ),
                            BaseConstants.ConstantZero ) ),
                    Expression.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                    expressionPop
                ) );

            // A null member produces no text at all.
            expressions.Add(
                BaseOperators.IfThen(
                    BaseOperators.NotEqual( member, BaseConstants.ConstantNull ),
                    BaseOperators.Block( inner ) ) );

            return true;
        }

        /// <summary>
        /// Appends the entity to the string builder as " {", then the members written by the nested
        /// pass, then "}".
        /// </summary>
        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,
            Expression member) {
            if (member == null)
                return true;

            Expression expressionPush = GetPush( pm, false, mapMember.IsArray );
            Expression expressionPop = GetPop( pm, false, mapMember.IsArray );

            var inner = new List<Expression>();

            pm.StringBuilderAppend( inner, Expression.Constant( " {" ) );

            LabelExpression labelItem = pm.GetLabel( member.ToString() );

            inner.Add( BaseOperators.IfThen( Expression.GreaterThan( pm.LabelState, BaseConstants.ConstantZero ), expressionPush ) );
            inner.Add( BaseOperators.Assign( pm.LabelState, pm.LabelNumber ) );
            inner.Add( BaseOperators.Assign( pm.EntityState, pm.SubEntity ) );

            if (mapMember.IsArray)
                inner.Add( BaseOperators.Assign( pm.IndexState, pm.Index ) );

            inner.Add( BaseOperators.Assign( pm.Entity, member ) );
            inner.Add(
                BaseOperators.Assign(
                    pm.Type,
                    BaseOperators.GetType(
                        BaseOperators.Convert<object>( member ) ) ) );
            inner.Add( Expression.Goto( pm.LabelTop.Target ) );
            inner.Add( labelItem );
            inner.Add( BaseOperators.Assign( pm.SubEntity, pm.EntityState ) );

            if (mapMember.IsArray)
                inner.Add( BaseOperators.Assign( pm.Index, pm.IndexState ) );

            // The closing brace is appended after the return label, so it follows all nested
            // output, including any deeper braces.
            pm.StringBuilderAppend( inner, Expression.Constant( "}" ) );

            inner.Add(
                BaseOperators.IfThen(
                    Expression.OrElse(
                        BaseOperators.IsNull( pm.LabelStack ),
                        BaseOperators.Equal(
                            Expression.Property(
                                pm.LabelStack,
                                "Count" ),
                            BaseConstants.ConstantZero ) ),
                    Expression.Assign( pm.LabelState, BaseConstants.ConstantZero ),
                    expressionPop
                ) );

            // A null member appends nothing, not even braces.
            expressions.Add(
                BaseOperators.IfThen(
                    BaseOperators.NotEqual( member, BaseConstants.ConstantNull ),
                    BaseOperators.Block( inner ) ) );

            return true;
        }

        #endregion
    }
}
