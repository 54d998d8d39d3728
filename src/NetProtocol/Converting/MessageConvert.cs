/*
 * Builds expression trees for a member whose type is a nested message. There is one method per
 * operation: creating it with default or random contents, comparing, sizing, writing, reading, and
 * rendering it as fixed-width text or as a braced string. Each method looks up the member's
 * Mapping by short type name in pm.Mapping.References, then hands every mapped member to the
 * converter that SelectConvert picks, passing the same parameter manager, so deeper nesting
 * recurses through these methods. Methods that use a bit mask swap pm.BitMask for the nested
 * message's mask and restore the caller's at the end. Equality swaps pm.Left the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Converting
{
    internal sealed class MessageConvert:BaseConverter
    {
        /// <summary>
        /// Shared instance: Instance creates it on first read, and after Clear the next read builds
        /// a new one.
        /// </summary>
        private static MessageConvert _instance;
        public static MessageConvert Instance { get { return _instance ?? (_instance = new MessageConvert()); } }

        public static void Clear()
        {
            _instance = null;
        }

        /// <summary>
        /// Adds nothing to expressions and returns false for any input.
        /// </summary>
        public bool GetFillDirect<T>(IList<Expression> expressions, IParameterManager parameterManager, MapRow mapRow)
        {
            return false;
        }

        /// <summary>
        /// Emits code that creates a new object of the member's type, marks every field as present
        /// in its mask, then fills each mapped field through that field's own converter.
        /// </summary>
        protected override bool FillDirectSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            Mapping map;
            // With no mapping for the type there is nothing to fill: true is returned and the
            // member is left unassigned.
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return true;
            // The object must exist before the member converters below assign its fields.
            expressions.Add(member.Assign(member.Type.New()));
            var details = (List<Expression>)null;
            var bm = pm.BitMask;
            // Looks up a SerializeMask member by name in any case, whether instance or static,
            // public or not. An empty result means the mask lives on the entity's own mask
            // members.
            var src = member.Type.GetMember("SerializeMask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.Static);
            // The caller's bit mask is saved above and replaced by one sized to this message's
            // member count (zero when the mapping has no mask), kept on the entity itself when its
            // type has no SerializeMask; it must be restored before returning or the enclosing
            // message would keep using the nested one.
            pm.SetBitMask(map.UseMask ? map.MapMembers.Count : 0, false, map.UseMask && src.Length == 0 ? member : null);
            if (map.UseMask && src.Length != 0)
            {
                var mem = Expression.PropertyOrField(member, "SerializeMask");
                // The SerializeMask array gets pm.BitMask.Size bytes of 0xFF, so every field
                // counts as present; a Size of 2 gives new byte[]{0xFF, 0xFF}.
                details = new List<Expression>{Expression.Assign(mem,Expression.NewArrayInit(typeof(byte), Enumerable.Repeat((Expression)Expression.Constant((byte)0xFF), pm.BitMask.Size)))};
                // GetInit is given that array, with start index 0, as the mask source and appends
                // its steps to details.
                pm.BitMask.GetInit(details, mem, null, 0);
            }
            else if (map.UseMask)
            {
                details = new List<Expression>();
                // Each mask member the entity has gets all bits set, so here too all fields count
                // as present.
                for (var i = 0; i < pm.BitMask.Masks.Length; i++)
                {
                    MemberExpression me;
                    // Mask members the entity lacks are skipped. The value -1 sets every bit of
                    // the mask variable and of the entity member in one assignment.
                    if (BitMask.TryGetMaskMember(member, i, out me))
                        details.Add(me.Assign(pm.BitMask.Masks[i].Assign(BaseConstants.ConstantNegativeOne)));
                }
            }
            // When a mask exists, field fills go into details so they run inside the block that
            // declares the mask variables; otherwise they go straight to expressions.
            foreach (var info in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(info,member);
                c.FillDirect<T>(details ?? expressions, pm, info, BaseOperators.GetMember(info.Name, member));
            }
            if (details != null)
                expressions.Add(Expression.Block(pm.BitMask.Masks, details));

            // Restores the caller's mask, which SetBitMask above replaced.
            pm.BitMask = bm;
            return true;
        }

        /// <summary>
        /// Same flow as FillDirectSingle. The difference is that entity mask members get random
        /// values, so the generated mask marks a random subset of fields, while a SerializeMask
        /// array still gets all bits set.
        /// </summary>
        protected override bool FillRandomSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            Mapping map;
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return true;
            expressions.Add(member.Assign(member.Type.New()));
            List<Expression> details = null;
            var bm = pm.BitMask;
            var src = member.Type.GetMember("SerializeMask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.Static);
                
            pm.SetBitMask(map.UseMask ? map.MapMembers.Count : 0, false, map.UseMask&&src.Length==0?member:null);
            if (map.UseMask)
            {
                details = new List<Expression>();
                if (src.Length != 0)
                {
                    var mem = Expression.PropertyOrField(member, "SerializeMask");
                    details.Add(mem.Assign(Expression.NewArrayInit(typeof(byte), Enumerable.Repeat((Expression)Expression.Constant((byte)0xFF), pm.BitMask.Size))));
                    pm.BitMask.GetInit(details, mem, null, 0);
                }
                else
                {
                    // Runs Size / 4 + 1 times, as if each mask member held four bytes; Size 5
                    // gives indexes 0 and 1.
                    for (var i = 0; i < pm.BitMask.Size / 4 + 1;i++ )
                    {
                        MemberExpression me;
                        if (!BitMask.TryGetMaskMember(member, i, out me))
                            continue;
                        // Next(Int32.MaxValue) returns 0 to 2147483646, so bit 31 of each random
                        // mask word is always clear.
                        var mm = Expression.Call(pm.Random, "Next", null, BaseConstants.Constant(Int32.MaxValue));
                        details.Add(me.Assign(pm.BitMask.Masks[i].Assign(mm)));
                    }
                }
            }
            foreach (var mr in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(mr, BaseOperators.GetMember(mr.Name, member));
                c.FillRandom<T>(details ?? expressions, pm, mr, BaseOperators.GetMember(mr.Name, member));
            }

            if (details != null)
                expressions.Add(Expression.Block(pm.BitMask.Masks, details));
            pm.BitMask = bm;
            return true;
        }

        /// <summary>
        /// Compares field by field. pm.Left points at the left object while each converter gets the
        /// matching field of right, then pm.Left is restored for the enclosing comparison.
        /// </summary>
        protected override bool EqualsSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression left, Expression right)
        {
            Mapping map;
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return true;
            var bm = pm.Left;
            pm.Left = left;
            foreach (var mr in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(mr, left);
                c.Equals<T>(expressions, pm, mr, BaseOperators.GetMember(mr.Name, right));
            }
            pm.Left = bm;
            return true;
        }

        /// <summary>
        /// Emits code computing the nested message's encoded size. With a mask, pm.Position is
        /// advanced at build time by Size + 1, for the count byte plus the mask bytes; a Size of 2
        /// reserves 3 bytes.
        /// </summary>
        protected override bool SizeOfSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember,Expression member)
        {
            Mapping map;
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return true;
            var bm = pm.BitMask;
            var src = member.Type.GetMember("SerializeMask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.Static);

            pm.SetBitMask(map.UseMask ? map.MapMembers.Count : 0, false, map.UseMask && src.Length == 0 ? member : null);
            List<Expression> details = null;
            if (map.UseMask)
            {
                details = new List<Expression>();
                // The field sizes are gathered in details so they can be summed inside the mask
                // block.
                pm.Position += pm.BitMask.Size + 1;
            }

            foreach (var mr in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(mr, member);
                c.SizeOf<T>(details ?? expressions, pm, mr, BaseOperators.GetMember(mr.Name, member));
            }
            if (details != null)
            {
                var temp = new List<Expression>();
                // Entity is null when SetBitMask got no member, which happens when the type has a
                // SerializeMask array, so that array becomes the mask source.
                if (pm.BitMask.Entity == null)
                    pm.BitMask.GetInit(temp,Expression.PropertyOrField(member,"SerializeMask"), null, 0);
                else
                    pm.BitMask.GetInit(temp);
                // AggregateSize sums the gathered field sizes, starting from 0, and as the block's
                // last expression it is the block's value.
                temp.Add(BaseOperators.AggregateSize(details, 0));
                expressions.Add(Expression.Block(pm.BitMask.Masks, temp));
            }
            pm.BitMask = bm;
            return true;
        }

        /// <summary>
        /// Writes a count byte holding the number of mapped fields (10 fields give 10), then Size
        /// mask bytes, then each field.
        /// </summary>
        protected override bool WriteSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            Mapping map;
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return true;
            var bm = pm.BitMask;
            var src = member.Type.GetMember("SerializeMask", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.Static);
            pm.SetBitMask(map.UseMask ? map.MapMembers.Count : 0, false, map.UseMask && src.Length == 0 ? member : null);
           
            var details = (List<Expression>)null;
            var bms = new List<ParameterExpression>();
            if (map.UseMask)
            {
                details = new List<Expression>{pm.SetByte(BaseConstants.Constant(map.MapMembers.Count))};
                bms.AddRange(pm.BitMask.Masks);
                // With no bound entity the mask comes from the SerializeMask array of
                // pm.SubEntity; otherwise it comes from the entity's mask members.
                if (pm.BitMask.Entity == null)
                    pm.BitMask.GetInit(details, Expression.PropertyOrField(pm.SubEntity, "SerializeMask"), null, 0);
                else
                    pm.BitMask.GetInit(details);
                for (var i = 0; i < pm.BitMask.Size; i++)
                {
                    // The predicate tells whether field n resolves to a field or property of
                    // member; mask holds byte i's bits for such fields.
                    var mask = pm.BitMask.GetFullMask(i, n => BaseOperators.GetMember(map.MapMembers[n].Name, member) != null);
                    var res = pm.BitMask.Entity == null
                        ? Expression.ArrayAccess(Expression.PropertyOrField(pm.SubEntity, "SerializeMask"),BaseConstants.Constant(i))
                        : pm.BitMask.GetEntityMask(i, n => n >= map.MapMembers.Count ? null : map.MapMembers[n].Name);
                    // A byte with no such fields is written as zero, a full byte keeps the source
                    // value, and anything else is masked; for example 0x0F keeps only the low four
                    // bits of the source byte.
                    if (mask == 0) res = BaseConstants.ConstantZero;
                    else if (mask != 0xFF) res = Expression.And(res, Expression.Constant((byte)mask));
                    // With WriteFullMask the constant mask itself is written, flagging every
                    // reachable field, instead of the runtime mask byte.
                    details.Add(pm.SetByte(pm.BitMask.WriteFullMask ? BaseConstants.Constant(mask) : res));
                }
            }
            foreach (var mr in map.MapMembers)
            {
                 var c = SelectConvert.GetConvert(mr,member);
                 c.Write<T>(details??expressions, pm, mr, BaseOperators.GetMember(mr.Name, member));
            }
            if (details != null)
                expressions.Add(Expression.Block(bms, details));

             pm.BitMask = bm;
            return true;
        }

        /// <summary>
        /// Reads a nested message: creates the object, reads its mask, then reads each field into
        /// it.
        /// </summary>
        protected override bool ReadSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            Mapping map;
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return true;
            
            expressions.Add(member.Assign(member.Type.New()));

            var bm = pm.BitMask;
            var src = member.Type.GetMember("SerializeMask",BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.Static);
                
            pm.SetBitMask(map.UseMask ? map.MapMembers.Count : 0, false, map.UseMask && src.Length == 0 ? member : null);

            var details = (List<Expression>)null;
            var bms = new List<ParameterExpression>();
            if (map.UseMask)
            {
                details = new List<Expression>();
                bms.AddRange(pm.BitMask.Masks);
                if (src.Length != 0)
                {
                    // Steps past the count byte at build time, so GetInit reads the mask from
                    // pm.Bytes at the following position.
                    ++pm.Position;
                    pm.BitMask.GetInit(details, pm.Bytes, pm.Shift, pm.Position);
                    var m = Expression.PropertyOrField(member, "SerializeMask");
                    // The array is created only when the member is writable and null at run time,
                    // sized to pm.BitMask.Size.
                    if (!m.IsReadOnly())
                        details.Add(m.IfNull(m.Assign(BaseOperators.New<byte[]>(BaseConstants.Constant(pm.BitMask.Size))), null));
                    // Reads (Count - 1) / 8 + 1 mask bytes into the array: 8 fields give 1 byte
                    // and 9 give 2. With zero fields, integer division still yields 1.
                    for (var i = 0; i <(map.MapMembers.Count-1)/8+1; i++)
                        details.Add(Expression.ArrayAccess(m, BaseConstants.Constant(i)).Assign(pm.GetByte()));
                }
                else
                {
                    // The count byte read at run time sets MaskSize to the number of mask bytes in
                    // the stream, (count - 1) / 8 + 1; a count of 17 gives 3.
                    details.Add(pm.MaskSize.Assign(Expression.Divide(pm.GetByte().Subtract(BaseConstants.ConstantOne), BaseConstants.ConstantEight).Add(BaseConstants.ConstantOne)));
                    // pm.Position is saved and restored after the loop, so build-time offsets
                    // ignore the mask bytes. At run time pm.Shift is advanced by MaskSize instead,
                    // which tracks the stream's actual mask length.
                    var position = pm.Position;
                    var usedMasks = new Dictionary<int, Expression>();
                    for (var i = 0; i < pm.BitMask.Size; i++)
                    {
                        // The callback records each mask member once by its index; returning true
                        // tells SetEntityMask that the member was already recorded.
                        var mask = pm.BitMask.SetEntityMask(BaseOperators.Convert<int>(pm.GetByte()), i, n => n >= map.MapMembers.Count ? null : map.MapMembers[n].Name, (m, p) =>
                            {
                                if (usedMasks.ContainsKey(m))
                                    return true;
                                usedMasks.Add(m, p);
                                return false;
                            });

                        // The first mask byte is always read. Byte i is read only when MaskSize
                        // exceeds i, so a stream carrying fewer mask bytes than this mapping
                        // expects stops early.
                        if (i == 0)
                            details.Add(mask);
                        else
                            details.Add(Expression.GreaterThan(pm.MaskSize, BaseConstants.Constant(i)).IfThen(mask, null));
                    }
                    details.Add(pm.Shift.AddAssign(pm.MaskSize));
                    var index = 0;
                    // Each recorded mask member is assigned from a mask variable, in the order the
                    // members were recorded.
                    foreach (var mask in usedMasks)
                        details.Add(mask.Value.Assign(pm.BitMask.Masks[index++]));
                    pm.Position = position;
                }
            }
            foreach (var mr in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(mr, member);
                c.Read<T>(details??expressions, pm, mr, BaseOperators.GetMember(mr.Name, member));
            }
            if (details != null)
                expressions.Add(Expression.Block(bms,details));
            
            pm.BitMask = bm;
            
            return true;
        }

        /// <summary>
        /// For a nullable member, the emitted code writes the member's text, or, when the value is
        /// null at run time, a run of spaces as wide as the columns that member added to
        /// pm.Headers. Headers growing from 12 to 20 give 8 spaces.
        /// </summary>
        protected override bool TextNullAble<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (!mapMember.Nullable)
                return TextCollection<T>(expressions,pm,mapMember,member);
            var l = new List<Expression>();
            // A null member expression at build time emits nothing.
            if (member == null) return true;
            var bl = pm.Headers.Length;


            TextCollection<T>(l,pm,mapMember, member);
            // Nothing is added when the member produced no text steps.
            if (l.Count > 0)
            {
                var ne = new List<Expression>();
                pm.TextWriterWrite(ne, BaseConstants.Constant(pm.Headers.Length - bl),
                                   Expression.Constant("".PadRight(pm.Headers.Length - bl)));
                expressions.Add(BaseOperators.IfNull(member, BaseOperators.Block(ne), BaseOperators.Block(l)));
            }
            return true;
        }

        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            Mapping map;
            // With no mapping, the base class handles the text, with a null member.
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return base.TextSingle<T>(expressions,pm, mapMember, null);
            foreach (var mr in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(mr, member);
                c.Text<T>(expressions, pm, mr, BaseOperators.GetMember(mr.Name, member));
            }
            
            var ex = new List<Expression>();
            pm.TextWriterFlush(ex, false);
            pm.TextWriterInitBufer(ex, false);
            // After the nested fields, the buffer is flushed and re-initialised once its position
            // passes 80% of its length; a length of 1000 flushes past position 800.
            expressions.Add(Expression.GreaterThan(pm.TextWriterPos,BaseOperators.Convert<int>(pm.TextWriterLen.Multiply(Expression.Constant(0.8)))).IfThen(BaseOperators.Block(ex), null));
            return true;
        }

        /// <summary>
        /// Renders the nested message as its fields' strings between braces. The braces are added
        /// only when a mapping exists; otherwise the base class handles it.
        /// </summary>
        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            Mapping map;
            if (!pm.Mapping.References.TryGetValue(mapMember.ShortTypeName, out map))
                return base.ToStringSingle<T>(expressions,pm, mapMember, null);
            pm.StringBuilderAppend(expressions, Expression.Constant("{"));
            foreach (var mr in map.MapMembers)
            {
                var c = SelectConvert.GetConvert(mr, member);
                c.ToString<T>(expressions, pm, mr, BaseOperators.GetMember(mr.Name, member));
            }
            pm.StringBuilderAppend(expressions, Expression.Constant("}"));
            return true;
        }
    }
}
