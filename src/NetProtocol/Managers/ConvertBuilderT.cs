/*
 * Builds compiled delegates that fill, copy, compare, measure, serialize, deserialize and print
 * entities of the protocol's mapped types, one delegate per operation covering all the types
 * returned for the requested set. Each Get method asks the protocol manager for the type mappings,
 * builds one case per type whose member-level expressions come from _pm.ProcessMap with the
 * matching operation selector, and dispatches at run time on the entity type's hash code. Read
 * dispatches on the record's 16-bit code instead, and FillDirect and MaxSize use chained type
 * comparisons. A ParameterManager carries the state of one build: the running byte Position, the
 * current SubEntity, the bit-mask locals and, for nested entities, labels and a state switch.
 * Write and Read share a record layout of two length bytes, two code bytes, an optional
 * member-count byte with mask bytes, then the members; SizeOf counts the same layout, and the
 * Write<T1> helper appends records to a buffer that has a three-byte header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetProtocol.Delegates;
using NetProtocol.Interfaces;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.IO;
using NetProtocol.Converting;
using NetProtocol.Entities;

namespace NetProtocol.Managers
{
    /// <summary>
    /// Instance members hold the builder's settings: the section prefix for log paths, the
    /// log-level overrides, the full-mask and read-method selectors, and the protocol manager that
    /// owns the mappings. All of these fields are readonly, so one builder can produce several
    /// delegates that agree on the same mapping set and logging rules.
    /// </summary>
    public class ConvertBuilder<T> : BaseOperators, IConvertBuilder<T>
    {
        /// <summary>
        /// Shared builder created once per closed generic type T by the static constructor below.
        /// </summary>
        public static IConvertBuilder<T> Instance => _instance;
        static ConvertBuilder()
        {
            // The section "2.0 Instance" is normalised by the constructor to "2.0 Instance\", so
            // scripts and packets logged through this instance land under paths such as "2.0
            // Instance\Scripts\Write".
            _instance = new ConvertBuilder<T>("2.0 Instance");
        }

        /// <summary>
        /// The protocol arguments and needMapRow go straight to the ProtocolManager; the remaining
        /// callbacks are stored and consulted while building delegates, not while running them,
        /// except where a log level is baked into the generated code.
        /// </summary>
        public ConvertBuilder(string section = "", bool useProtocolFile = true, bool logProtocol = false, string protocolPath = null, Version protocolVersion = null, Func<ushort, string, int, string, bool> needMapRow = null, Func<Type, bool> writeFullMask = null, Func<Type, MethodInfo> useReadDelegate = null, Func<ushort, string, int, int> logData = null, Func<ushort, string, int, int> logPackets = null)
        {
            // A null or empty section is kept as it is; any other value gets exactly one trailing
            // backslash, so "Net\\\\" becomes "Net\" and "Net" becomes "Net\", and later path
            // concatenations such as _section + @"Scripts\Read" need no separator check.
            _section = string.IsNullOrEmpty(section) ? section : section.TrimEnd('\\') + "\\";
            _logData = logData;
            _logPackets = logPackets;
            // Without a selector no type writes its full mask, so Write and SizeOf emit the real
            // mask bytes read from the entity.
            _writeFullMask = writeFullMask ?? (t => false);
            _useReadDelegate = useReadDelegate;
            _pm = new ProtocolManager(useProtocolFile, logProtocol, protocolPath, protocolVersion, needMapRow);
            _logger = Logger.Instace;
        }
        /// <summary>
        /// The version members are thin pass-throughs, so changing the version affects every later
        /// Get call made on this builder, because all of them read their mappings from the same
        /// _pm.
        /// </summary>
        public Version ProtocolVersion => _pm.ProtocolVersion;
        public Version MaxProtocolVersion => _pm.MaxProtocolVersion;
        public bool TryChangeProtocolVersion(Version protocolVersion, out Version instaledVersion) => _pm.TryChangeProtocolVersion(protocolVersion, out instaledVersion);
        public bool TryChangeProtocolVersion(string protocolVersion, out string instaledVersion) => _pm.TryChangeProtocolVersion(protocolVersion, out instaledVersion);

        /// <summary>
        /// Compiles the expression and passes the compiled delegate to setFunc before returning it,
        /// so a caller can store the delegate in its own field at the moment it exists; with a null
        /// setFunc the delegate is only returned.
        /// </summary>
        private static T0 SetFunc<T0>(Action<T0> setFunc, Expression<T0> expression)
        {
            var func = expression.Compile();
            if (setFunc != null)
            {
                setFunc(func);
            }
            return func;
        }

        /// <summary>
        /// Mappings pushed here feed every later GetMappings call, so delegates built before the
        /// push do not see them.
        /// </summary>
        public void PushMapping(List<Mapping> mappings) => _pm.PushMapping(mappings);
        public Type CreateType(string typeName) => _pm.CreateType(typeName);

        private readonly ILogger _logger;
        private readonly IProtocolManager _pm;
        /// <summary>
        /// Set only by the static constructor; Instance exposes it through the interface.
        /// </summary>
        private static ConvertBuilder<T> _instance;
        /// <summary>
        /// Both callbacks take (code, name, default level) and return the level to use for one
        /// mapping, letting the caller raise or silence data and packet logging per record without
        /// changing the mapping itself; null means the mapping's own level is used.
        /// </summary>
        private readonly Func<ushort, string, int, int> _logData;
        private readonly Func<ushort, string, int, int> _logPackets;
        /// <summary>
        /// Asked per mapped type by FillRandom, SizeOf and Write; when it returns true the written
        /// mask marks every existing member present instead of copying the entity's mask.
        /// </summary>
        private readonly Func<Type, bool> _writeFullMask;
        /// <summary>
        /// Returns, per mapped type, a method that Read calls with the decoded member values
        /// instead of building an entity; null, or a null result, keeps normal entity construction.
        /// </summary>
        private readonly Func<Type, MethodInfo> _useReadDelegate;
        private readonly string _section;

        /// <summary>
        /// Builds a delegate that fills an entity by running the FillDirect member expressions of
        /// the case whose mapped type equals the entity's type. A null Type argument is replaced by
        /// the entity's runtime type, so callers normally pass only the entity.
        /// </summary>
        public Fill<T> GetFillDirect(Action<Fill<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            var exps = new List<Expression>();
            // Resolving the type first means the comparisons below see the concrete runtime type
            // even when the delegate is typed on a base T.
            exps.Add(IfThen(Equal(pm.Type, BaseConstants.ConstantNull), Assign(pm.Type, Expression.Call(pm.Entity, "GetType", null))));

            // Tracks the highest LogScripts level over all mappings so the finished tree is logged
            // once at that level; it stays -1 when there are no mappings.
            var logScripts = -1;
            var exit = Expression.Label("Exit");
            foreach (var kv in _pm.GetMappings(types))
            {
                // Position carries over between mappings inside the shared ParameterManager, so
                // each case resets it to 4, the same member start offset SizeOf and Read use.
                pm.Position = 4;
                var caseExps = new List<Expression>(kv.Value.MapMembers.Count);
                // The SubEntity is a local of the mapped type, assigned from the converted entity,
                // so member expressions can reach members that T itself does not declare.
                pm.SubEntity = Expression.Parameter(kv.Key, kv.Key.Name);
                caseExps.Add(Expression.Assign(pm.SubEntity, Expression.Convert(pm.Entity, kv.Key)));
                // A mask sized to the member count is prepared only for mappings that use one;
                // SetBitMask(0) clears the mask state left by the previous mapping.
                pm.SetBitMask(kv.Value.UseMask ? kv.Value.MapMembers.Count : 0);
                if (kv.Value.UseMask)
                {
                    var mask = Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask));
                    // Every byte of SerializeMask is set to 255 before GetInit loads the mask
                    // locals, so each member counts as present and is filled directly.
                    caseExps.Add(Expression.Assign(mask, Expression.Constant(Enumerable.Repeat((byte)255, pm.BitMask.Size).ToArray())));
                    pm.BitMask.GetInit(caseExps, mask, null);
                }
                _pm.ProcessMap(kv.Value, kv.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.FillDirect<T>);
                var variables = new List<ParameterExpression> { pm.SubEntity };
                if (kv.Value.UseMask)
                {
                    // The mask locals must be declared in the case block because GetInit and the
                    // member expressions assign and read them there.
                    variables.AddRange(pm.BitMask.Masks);
                }
                var caseBlock = Expression.Block(variables, caseExps);
                // Cases are chained IfThen tests rather than a switch; each comparison runs, but
                // only the block for the exactly matching type executes, so a derived type with no
                // mapping of its own is left unfilled.
                exps.Add(IfThen(Equal(pm.Type, Expression.Constant(kv.Key)), caseBlock));

                if (kv.Value.LogScripts > logScripts)
                {
                    logScripts = kv.Value.LogScripts;
                }
            }

            exps.Add(Expression.Label(exit));
            // The lambda takes (entity, type) with tail calls enabled; pm.GetVariables() declares
            // the locals the ParameterManager created during the build.
            var lambda = Expression.Lambda<Fill<T>>(Expression.Block(pm.GetVariables(), exps), true, pm.Entity, pm.Type);

            // With a section of "Net\" the tree is logged under "Net\Scripts\FillDirect" at the
            // highest LogScripts level found above.
            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\FillDirect", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that fills an entity's mapped members with random values, also
        /// randomising which members the mask reports as present. The generated code switches on
        /// the runtime type's hash code; types whose mapping failed throw the stored exception, and
        /// types with no case fall through to the re-call code before the exit label.
        /// </summary>
        public Fill<T> GetFillRandom(Action<Fill<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(pm.Entity))));

            var tickCountProperty = typeof(Environment).GetProperty(nameof(Environment.TickCount));
            // The generator is created on every call of the delegate and seeded from
            // Environment.TickCount, so two calls made within the same tick produce the same
            // sequence of values.
            pm.Tap(Assign(pm.Random, New<Random>(Expression.Property(null, tickCountProperty))));

            var exit = Expression.Label("Exit");
            var exceptions = new List<KeyValuePair<Type, Exception>>();
            // GetMappings reports each type it could not map through this callback; the exceptions
            // become switch cases below, so the failure surfaces when such an entity is filled
            // rather than while the delegate is built.
            var mappings = _pm.GetMappings(types, (t, e) => { exceptions.Add(new KeyValuePair<Type, Exception>(t, e)); });

            var caseIndex = 0;
            // One case slot per successful mapping plus one per failed type, filled in that order
            // through caseIndex.
            var cases = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var pair in exceptions)
            {
                // The exception object is captured as a constant in the tree, so every call for
                // that type rethrows the same instance.
                cases[caseIndex++] = Expression.SwitchCase(
                        Expression.Throw(Expression.Constant(pair.Value)),
                        BaseConstants.Constant(pair.Key.GetHashCode()));
            }

            // The largest member count only sizes the reused caseExps list; DefaultIfEmpty makes
            // it 0 when no mapping exists instead of throwing from Max.
            var max = mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max();

            var logScripts = -1;
            // One list is reused for all cases and cleared after each case block is built, so the
            // block must be created before the Clear call.
            var caseExps = new List<Expression>(max);
            foreach (var mapping in mappings)
            {
                pm.Position = 4;
                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                Expression caseBody;

                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    var info = mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).FirstOrDefault();

                    // When the type has no public SerializeMask the SubEntity is handed to the bit
                    // mask, which then works through the entity's own mask members instead of a
                    // byte array.
                    pm.SetBitMask(mapping.Value.MapMembers.Count, _writeFullMask(mapping.Key), info == null ? pm.SubEntity : null);
                    if (info != null)
                    {
                        var maskMember = Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask));
                        // A missing SerializeMask, or one shorter than the mask size, is replaced
                        // with a zeroed array of exactly Size bytes before any byte is written, so
                        // the indexed stores below never run past its end.
                        caseExps.Add(IfThen(Expression.OrElse(IsNull(maskMember), Expression.LessThan(GetCount(maskMember), BaseConstants.Constant(pm.BitMask.Size))),
                            Assign(maskMember, New<byte[]>(BaseConstants.Constant(pm.BitMask.Size)))
                            ));
                        for (var i = 0; i < pm.BitMask.Size; i++)
                        {
                            // GetFullMask yields the bits of byte i whose members exist on the
                            // type. A full mask of 0 writes zero, 0xff keeps the raw
                            // Random.Next(0x100) value of 0 to 255, and any other value masks the
                            // random byte; with full mask 0x05 a random 0xB7 becomes 0x05 and 0xB2
                            // becomes 0x00.
                            var fullMask = pm.BitMask.GetFullMask(i, n => pm.GetMember(mapping.Value.MapMembers[n].Name) != null);
                            Expression value = Expression.Call(pm.Random, nameof(Random.Next), null, BaseConstants.Constant(0x100));
                            switch (fullMask)
                            {
                                case 0:
                                    value = BaseConstants.ConstantZero;
                                    break;
                                case 0xff:
                                    break;
                                default:
                                    value = Expression.And(value, Expression.Constant(fullMask));
                                    break;
                            }

                            caseExps.Add(Assign(Expression.ArrayAccess(maskMember, BaseConstants.Constant(i)), value));
                        }
                    }
                    else
                    {
                        // The entity's mask members hold four mask bytes each, so the loop covers
                        // Size / 4 + 1 of them; with Size 5 it tries indices 0 and 1, skipping any
                        // index the type does not declare.
                        for (var i = 0; i < (pm.BitMask.Size / 4) + 1; i++)
                        {
                            if (BitMask.TryGetMaskMember(pm.SubEntity, i, out var maskMember))
                            {
                                // Random.Next(int.MaxValue) returns 0 to int.MaxValue - 1, so the
                                // top bit of each mask member stays clear; the value is stored in
                                // both the entity member and the matching mask local used by later
                                // member expressions.
                                Expression value = Expression.Call(pm.Random, nameof(Random.Next), null, BaseConstants.Constant(int.MaxValue));
                                caseExps.Add(Assign(maskMember, Assign(pm.BitMask.Masks[i], value)));
                            }
                        }
                    }
                }
                else
                {
                    pm.SetBitMask(0);
                }
                // FillRandom member expressions append to the same list after the mask code, so
                // mask bits are set before members are filled and the member code can consult
                // them.
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.FillRandom<T>);
                if (caseExps.Count > 0)
                {
                    // Inserted at the front, after the mask and member code were built, so at run
                    // time the SubEntity is assigned before any of those expressions read it.
                    caseExps.Insert(0, Assign(pm.SubEntity, pm.Entity));
                    caseExps.Add(Expression.Return(exit));

                    var variables = new List<ParameterExpression> { pm.SubEntity };
                    if (mapping.Value.UseMask && pm.BitMask.Masks != null)
                    {
                        variables.AddRange(pm.BitMask.Masks);
                    }
                    caseBody = Expression.Block(variables, caseExps);
                    caseExps.Clear();
                }
                else
                {
                    // A mapping that produced no expressions still gets a case, so its type exits
                    // immediately instead of falling through to the re-call code.
                    caseBody = Expression.Return(exit);
                }

                // Case keys are the mapped types' hash codes taken at build time; inside one
                // process a Type's hash code is stable, so the runtime pm.Type.GetHashCode()
                // selects the same case.
                cases[caseIndex++] = Expression.SwitchCase(caseBody, BaseConstants.Constant(mapping.Key.GetHashCode()));

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            // Expression.Switch needs at least one case, so with no mappings and no failures the
            // switch is omitted and every type reaches the re-call code.
            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }
            // Types that match no case continue here; the re-call code appended by AddReCall is
            // placed before the exit label, which the successful cases jump to and so skip.
            pm.AddReCall(this, setFunc, types, "FillRandom", 0, null, exit);
            pm.Tap(Expression.Label(exit));
            var lambda = Expression.Lambda<Fill<T>>(pm.GetBlock(), true, pm.Entity, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\FillRandom", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that copies the mapped members of the right entity into the left one
        /// and merges their masks. It does nothing when either entity is null; the switch on the
        /// left entity's type picks the case, and each case works through typed locals named Left
        /// and Right.
        /// </summary>
        public Copy<T> GetCopy(Action<Copy<T>> setFunc = null, ICollection<Type> types = null)
        {
            var entityLeft = Expression.Parameter(typeof(T), "LeftIn");
            var entityRight = Expression.Parameter(typeof(T), "RightIn");
            var exit = Expression.Label(typeof(void), "Exit");
            var pm = new ParameterManager<T>();
            // A null on either side ends the call before the type is read, so the GetType call
            // below never sees a null left entity.
            pm.Tap(IfThen(Expression.OrElse(IsNull(entityLeft), IsNull(entityRight)), Expression.Return(exit)));
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(entityLeft))));

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = _pm.GetMappings(types, (t, e) => { exceptions.Add(new KeyValuePair<Type, Exception>(t, e)); });

            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var pair in exceptions)
            {
                cases[caseIndex++] = Expression.SwitchCase(
                        Expression.Throw(Expression.Constant(pair.Value)),
                        BaseConstants.Constant(pair.Key.GetHashCode()));
            }

            var logScripts = -1;
            var max = mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max();
            var caseExps = new List<Expression>(max);
            foreach (var mapping in mappings)
            {
                // Entity and SubEntity are replaced by fresh typed locals for this case, and
                // pm.Left points at the destination, so the Copy member expressions can address
                // mapped members on both sides.
                pm.Entity = Expression.Parameter(mapping.Key, "Left");
                pm.SubEntity = Expression.Parameter(mapping.Key, "Right");
                pm.Left = pm.Entity;

                // Both locals are assigned from the untyped parameters before any mask or member
                // code runs.
                caseExps.Add(Assign(pm.SubEntity, entityRight));
                caseExps.Add(Assign(pm.Entity, entityLeft));

                var variables = new List<ParameterExpression> { pm.Entity, pm.SubEntity };
                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    var info = mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).FirstOrDefault();

                    // The written full mask is never used for copying, so the mask always reflects
                    // the right entity's real mask.
                    pm.SetBitMask(mapping.Value.MapMembers.Count, false, info == null ? pm.SubEntity : null);
                    variables.AddRange(pm.BitMask.Masks);
                    if (info != null)
                    {
                        var maskMemberLeft = Expression.PropertyOrField(pm.Entity, nameof(BitMask.SerializeMask));
                        var maskMemberRight = Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask));
                        // GetInit loads the mask locals from the right entity's SerializeMask, so
                        // member copies follow the source's present bits.
                        pm.BitMask.GetInit(caseExps, maskMemberRight, null);
                        for (var i = 0; i < pm.BitMask.Size; i++)
                        {
                            var left = Expression.ArrayAccess(maskMemberLeft, BaseConstants.Constant(i));
                            var right = Expression.ArrayAccess(maskMemberRight, BaseConstants.Constant(i));
                            // The left mask becomes the union of both masks byte by byte: left
                            // 0x05 and right 0x12 give 0x17, so members already present on the
                            // left stay marked even if the right lacks them.
                            caseExps.Add(Expression.OrAssign(left, right));
                        }
                    }
                    else
                    {
                        // Mask members are looked up as Mask{i} and then _mask{i}; an index that
                        // has neither is skipped, so types may declare fewer mask members than the
                        // loop bound allows.
                        for (var i = 0; i < (pm.BitMask.Size / 4) + 1; i++)
                        {
                            var maskName = $"Mask{i}";
                            var maskType = mapping.Key;
                            // GetMember may move maskType to the type that actually declares the
                            // member, which is why both sides are converted to maskType before the
                            // member is accessed.
                            var maskInfo = BitMask.GetMember(ref maskType, maskName, INSTANCE_PUBLIC_FIELDS);
                            if (maskInfo.Length == 0)
                            {
                                maskName = $"_mask{i}";
                                maskType = mapping.Key;
                                maskInfo = BitMask.GetMember(ref maskType, maskName, INSTANCE_PUBLIC_FIELDS);
                                if (maskInfo.Length == 0)
                                {
                                    continue;
                                }
                            }

                            var left = Expression.PropertyOrField(Convert(pm.Entity, maskType), maskName);
                            var right = Expression.PropertyOrField(Convert(pm.SubEntity, maskType), maskName);
                            // The right value is stored in the mask local first and then OR-ed
                            // into the left member, giving the member copies the source mask and
                            // the destination the union.
                            caseExps.Add(Expression.OrAssign(left, Assign(pm.BitMask.Masks[i], right)));
                        }
                    }
                }
                else
                {
                    pm.SetBitMask(0);
                }
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.Copy<T>);
                // Each case returns through the exit label, so execution never reaches the re-call
                // code after a matched copy.
                caseExps.Add(Expression.Return(exit));
                cases[caseIndex++] = Expression.SwitchCase(Expression.Block(variables, caseExps), BaseConstants.Constant(mapping.Key.GetHashCode()));
                caseExps.Clear();

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }

            // The outer parameters are restored so AddReCall and the lambda refer to LeftIn and
            // RightIn, not to the last case's typed locals.
            pm.Entity = entityLeft;
            pm.SubEntity = entityRight;
            pm.AddReCall(this, setFunc, types, "Copy", 0, null, exit);
            pm.Tap(Expression.Label(exit));

            var lambda = Expression.Lambda<Copy<T>>(pm.GetBlock(), true, entityLeft, entityRight, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\Copy", lambda);
            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that compares two entities member by member using the case chosen by
        /// the left entity's type. The result is the short-circuit AND of every member comparison
        /// of that case; a type that matches no case and is not handled by the re-call code returns
        /// false through the exit label's default.
        /// </summary>
        public Equals<T> GetEquals(Action<Equals<T>> setFunc = null, ICollection<Type> types = null)
        {
            var entityLeft = Expression.Parameter(typeof(T), "LeftIn");
            var entityRight = Expression.Parameter(typeof(T), "RightIn");
            var exit = Expression.Label(typeof(bool), "Exit");
            var pm = new ParameterManager<T>();
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(entityLeft))));

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = _pm.GetMappings(types, (t, e) => { exceptions.Add(new KeyValuePair<Type, Exception>(t, e)); });

            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var pair in exceptions)
            {
                cases[caseIndex++] = Expression.SwitchCase(
                        Expression.Throw(Expression.Constant(pair.Value)),
                        BaseConstants.Constant(pair.Key.GetHashCode()));
            }

            var logScripts = -1;
            var max = mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max();
            var caseExps = new List<Expression>(max);
            foreach (var mapping in mappings)
            {
                pm.Entity = Expression.Parameter(mapping.Key, "Left");
                pm.SubEntity = Expression.Parameter(mapping.Key, "Right");
                pm.Left = pm.Entity;
                // Each Equals member expression appended here is a boolean test of one member
                // between Left and Right.
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.Equals<T>);
                Expression caseBody;
                if (caseExps.Count > 0)
                {
                    // The tests are folded left to right with AndAlso, so for three members the
                    // result is (m1 && m2) && m3 and evaluation stops at the first unequal member.
                    var expEquals = caseExps.First();
                    foreach (var exp in caseExps.Skip(1))
                    {
                        expEquals = Expression.AndAlso(expEquals, exp);
                    }
                    caseExps.Clear();

                    // The typed locals are assigned inside the case block and the combined test is
                    // evaluated after them, because the member tests read those locals.
                    caseBody = Expression.Block(
                        new[] { pm.Entity, pm.SubEntity },
                        Assign(pm.Entity, entityLeft),
                        Assign(pm.SubEntity, entityRight),
                        Expression.Return(exit, expEquals));
                }
                else
                {
                    // A mapping with no comparable members treats any two entities of that type as
                    // equal.
                    caseBody = Expression.Return(exit, BaseConstants.ConstantTrue);
                }
                cases[caseIndex++] = Expression.SwitchCase(caseBody, BaseConstants.Constant(mapping.Key.GetHashCode()));

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }

            pm.Entity = entityLeft;
            pm.SubEntity = entityRight;
            pm.AddReCall(this, setFunc, types, "Equals", 0, null, exit);
            // The exit label's default value is false, the result for control that reaches the end
            // without a case returning.
            pm.Tap(Expression.Label(exit, BaseConstants.ConstantFalse));

            var lambda = Expression.Lambda<Equals<T>>(pm.GetBlock(), true, entityLeft, entityRight, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\Equals", lambda);
            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that returns the size of a record for the entity's type from the
        /// mapped members' SizeOf expressions, starting at offset 4. Unlike GetSizeOf it reserves
        /// no mask bytes and reads no entity masks, so the size comes only from the member
        /// expressions and the fixed offset.
        /// </summary>
        public SizeOf<T> GetMaxSize(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            var exps = new List<Expression> {
                IfNull(pm.Type, Assign(pm.Type, GetType(pm.Entity))),
            };
            var exit = Expression.Label(typeof(int), "Exit");
            var logScripts = -1;
            foreach (var kv in _pm.GetMappings(types))
            {
                // Reset per mapping so the fixed part of each size starts at 4 rather than at the
                // previous mapping's end offset.
                pm.Position = 4;

                var caseExps = new List<Expression>(kv.Value.MapMembers.Count);
                pm.SubEntity = Expression.Parameter(kv.Key, kv.Key.Name);
                _pm.ProcessMap(kv.Value, kv.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.SizeOf<T>);
                Expression caseBody;
                if (caseExps.Count > 0)
                {
                    // AggregateSize folds the member size expressions and the fixed Position into
                    // a single int expression; the list is then emptied and reused for the case
                    // body.
                    var aggregateSize = AggregateSize(caseExps, pm.Position);
                    caseExps.Clear();
                    // The SubEntity is initialised before the return because the aggregated size
                    // expression may read its members.
                    caseExps.Add(pm.InitSubEntity());
                    caseExps.Add(Expression.Return(exit, aggregateSize));
                    caseBody = Expression.Block(new[] { pm.SubEntity }, caseExps);
                }
                else
                {
                    // Without member expressions the size is the constant fixed offset, 4 plus
                    // whatever ProcessMap added to Position.
                    caseBody = Expression.Return(exit, BaseConstants.Constant(pm.Position));
                }

                exps.Add(IfThen(Equal(pm.Type, Expression.Constant(kv.Key)), caseBody));

                if (kv.Value.LogScripts > logScripts)
                {
                    logScripts = kv.Value.LogScripts;
                }
            }

            // A type with no mapping yields 0.
            exps.Add(Expression.Label(exit, BaseConstants.ConstantZero));
            var lambda = Expression.Lambda<SizeOf<T>>(Block(exps), true, pm.Entity, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\MaxSize", lambda);

            return lambda.Compile();
        }

        /// <summary>
        /// Builds a delegate that returns the byte count Write will produce for an entity: 4 header
        /// bytes, the mask count and mask bytes, a fake mask byte when there is one, and the
        /// members. A null entity and a type whose mapping failed both give 0; nested entities are
        /// handled through the label state and accumulate into pm.Size.
        /// </summary>
        public SizeOf<T> GetSizeOf(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            var exit = Expression.Label(typeof(int), "Exit");
            // A null entity has size 0 and is checked first, before its type is read.
            pm.Tap(IfNull(pm.Entity, Expression.Return(exit, BaseConstants.ConstantZero)));
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(pm.Entity))));

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = _pm.GetMappings(types, (t, e) => { exceptions.Add(new KeyValuePair<Type, Exception>(t, e)); });

            // The nesting depth needed is 2 if any mapped member is an entity array, 1 if any is a
            // single entity, otherwise 0; InitLabels returns true when that depth needs labels,
            // and LabelTop is then placed first.
            var max = mappings.SelectMany(o => o.Value.MapMembers).Select(o => {
                return o.IsEntity ? o.IsArray ? 2 : 1 : 0;
            }).DefaultIfEmpty().Max();
            if (pm.InitLabels(max))
            {
                pm.Tap(pm.LabelTop);
            }

            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var pair in exceptions)
            {
                // Failed mappings measure as 0 here instead of throwing, which matches Write
                // writing nothing for the same types.
                cases[caseIndex++] = Expression.SwitchCase(
                        Expression.Return(exit, BaseConstants.ConstantZero),
                        BaseConstants.Constant(pair.Key.GetHashCode()));
            }

            var logScripts = -1;
            var maxMembers = mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max();
            var caseExps = new List<Expression>(maxMembers);
            foreach (var mapping in mappings)
            {
                pm.Position = 4;

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    var info = mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).FirstOrDefault();

                    pm.SetBitMask(mapping.Value.MapMembers.Count, _writeFullMask(mapping.Key), info == null ? pm.SubEntity : null);
                    // A mask adds one count byte plus Size mask bytes, mirroring Write; with Size
                    // 2 the fixed offset becomes 4 + 3 = 7 before any member is counted.
                    pm.Position += pm.BitMask.Size + 1;
                }
                else if(mapping.Value.HasFakeMask)
                {
                    // A fake mask adds exactly one byte, the zero byte Write emits for such
                    // mappings.
                    pm.Position++;
                    pm.SetBitMask(0);
                }
                else
                {
                    pm.SetBitMask(0);
                }
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.SizeOf<T>);
                Expression caseBody;
                if (caseExps.Count > 0)
                {
                    // The int-typed entries are the sizes already folded into mainBodyExp, so they
                    // are removed; the statements left run before the total is returned.
                    var mainBodyExp = AggregateSize(caseExps, pm.Position);
                    caseExps.RemoveAll(o => o.Type == typeof(int));

                    // The SubEntity assignment goes first so the remaining statements and the size
                    // expression read a valid typed local.
                    caseExps.Insert(0, pm.InitSubEntity());

                    var variables = new List<ParameterExpression> { pm.SubEntity };
                    // Mask locals are loaded only when the real mask is written, so member size
                    // expressions can test which members are present; with WriteFullMask no mask
                    // locals are declared for the case.
                    if (mapping.Value.UseMask && !pm.BitMask.WriteFullMask)
                    {
                        variables.AddRange(pm.BitMask.Masks);
                        if (pm.BitMask.Entity == null)
                        {
                            pm.BitMask.GetInit(caseExps, Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask)), null);
                        }
                        else
                        {
                            pm.BitMask.GetInit(caseExps);
                        }
                    }
                    // At label state 0 the top-level entity's size returns directly with any
                    // accumulated Size added; otherwise the size is added to pm.Size and control
                    // jumps to LabelBottom to continue with the pending nested work.
                    if (pm.HasLabel)
                    {
                        caseExps.Add(IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero),
                            Expression.Return(exit, Add(pm.Size, mainBodyExp)),
                            AddAssign(pm.Size, mainBodyExp)));
                        caseExps.Add(Expression.Goto(pm.LabelBottom.Target));
                    }
                    else
                    {
                        caseExps.Add(Expression.Return(exit, mainBodyExp));
                    }
                    caseBody = Expression.Block(variables, caseExps);
                    caseExps.Clear();
                }
                else
                {
                    // With no member expressions the case still honours the label state, so a
                    // nested entity of such a type adds its fixed size and resumes at LabelBottom.
                    var mainBodyExp = BaseConstants.Constant(pm.Position);
                    caseBody = Expression.Return(exit, mainBodyExp);

                    if (pm.HasLabel)
                    {
                        caseBody = IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero),
                            caseBody,
                            Expression.Block(
                                AddAssign(pm.Size, mainBodyExp),
                                Expression.Goto(pm.LabelBottom.Target)
                            )
                        );
                    }
                }
                cases[caseIndex++] = Expression.SwitchCase(caseBody, BaseConstants.Constant(mapping.Key.GetHashCode()));

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }
            // The re-call code gets the label depth and the reused list, so a type with no case
            // can still be measured inside the same label scheme.
            pm.AddReCall(this, setFunc, types, "SizeOf", max, caseExps, exit);
            if (pm.HasLabel)
            {
                pm.Tap(pm.LabelBottom);
                // The switch placed after LabelBottom resumes the pending nested work and finally
                // returns the accumulated pm.Size.
                pm.Tap(pm.GetSwitch(Expression.Return(exit, pm.Size)));
            }

            pm.Tap(Expression.Label(exit, BaseConstants.ConstantZero));

            var lambda = Expression.Lambda<SizeOf<T>>(pm.GetBlock(), true, pm.Entity, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\SizeOf", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that serialises an entity into a byte array at the referenced Start
        /// index and advances Start past the written record. The record holds a 16-bit length
        /// written last, a 16-bit code, optional count and mask bytes, then the members written by
        /// the Write member expressions; null entities and failed mappings write nothing.
        /// </summary>
        public Write<T> GetWrite(Action<Write<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            var exit = Expression.Label(typeof(void), "exit");
            // A null entity returns before anything is written, leaving Start unchanged.
            pm.Tap(IfNull(pm.Entity, Expression.Return(exit)));
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(pm.Entity))));

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = _pm.GetMappings(types, (t, e) => { exceptions.Add(new KeyValuePair<Type, Exception>(t, e)); });

            var max = mappings.SelectMany(o => o.Value.MapMembers).Select(o => {
                return o.IsEntity ? o.IsArray ? 2 : 1 : 0;
            }).DefaultIfEmpty().Max();
            if (pm.InitLabels(max))
            {
                pm.Tap(pm.LabelTop);
            }

            // Shift begins at Start and is advanced by variable-length member writes; the gap
            // Shift - Start is added to the fixed size below.
            pm.Tap(Assign(pm.Shift, pm.Start));

            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var pair in exceptions)
            {
                // Types whose mapping failed return without writing, consistent with SizeOf
                // measuring them as 0.
                cases[caseIndex++] = Expression.SwitchCase(
                        Expression.Return(exit),
                        BaseConstants.Constant(pair.Key.GetHashCode()));
            }

            var logScripts = -1;
            var maxMembers = mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max();
            var caseExps = new List<Expression>(maxMembers);
            foreach (var mapping in mappings)
            {
                // The per-mapping data log level may be overridden by the constructor's callback,
                // receiving code, name and default level; any level above 0 adds member logging at
                // the start of the case.
                var logData = mapping.Value.LogData;
                if (_logData != null)
                {
                    logData = _logData(mapping.Value.Code, mapping.Value.Name, logData);
                }
                if (logData > 0)
                {
                    caseExps.Add(BaseBuilder.Instance.LoggingMembers(logData, mapping.Value, mapping.Key, pm.Entity, _section, nameof(Write)));
                }

                // Position 2 leaves the first two bytes at Start for the length, which is only
                // known once all members are written.
                pm.Position = 2;
                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                caseExps.Add(Assign(pm.SubEntity, pm.Entity));

                // The code is stored low byte first: code 0x0123 writes 0x23 and then 0x01, which
                // Read takes back as a two-byte value at offset 2.
                caseExps.Add(pm.SetByte(BaseConstants.Constant(mapping.Value.Code)));
                caseExps.Add(pm.SetByte(BaseConstants.Constant(mapping.Value.Code >> 8)));
                var variables = new List<ParameterExpression> { pm.SubEntity };
                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    var info = mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).FirstOrDefault();

                    pm.SetBitMask(mapping.Value.MapMembers.Count, _writeFullMask(mapping.Key), info == null ? pm.SubEntity : null);

                    // The member count byte lets Read work out how many mask bytes follow, using
                    // (count - 1) / 8 + 1.
                    caseExps.Add(pm.SetByte(BaseConstants.Constant(mapping.Value.MapMembers.Count)));
                    variables.AddRange(pm.BitMask.Masks);
                    // The mask locals are loaded only when the real mask is written; with
                    // SerializeMask they come from that array, otherwise from the entity's own
                    // mask members.
                    if (pm.BitMask.Entity == null)
                    {
                        if (!pm.BitMask.WriteFullMask)
                        {
                            pm.BitMask.GetInit(caseExps, Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask)), null);
                        }
                    } else if (!pm.BitMask.WriteFullMask)
                    {
                        pm.BitMask.GetInit(caseExps);
                    }
                    for (var i = 0; i < pm.BitMask.Size; i++)
                    {
                        // The same full mask as in FillRandom clears bits of members the type
                        // lacks: full mask 0 writes 0, 0xff writes the stored byte unchanged, any
                        // other value ANDs it away from the stored byte.
                        var fullMask = pm.BitMask.GetFullMask(i, n => pm.GetMember(mapping.Value.MapMembers[n].Name) != null);

                        Expression value;
                        if (pm.BitMask.Entity == null)
                        {
                            value = Expression.ArrayAccess(Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask)), BaseConstants.Constant(i));
                        } else
                        {
                            value = pm.BitMask.GetEntityMask(i, n => n >= mapping.Value.MapMembers.Count ? null : mapping.Value.MapMembers[n].Name);
                        }

                        switch(fullMask)
                        {
                            case 0:
                                value = BaseConstants.ConstantZero;
                                break;
                            case 0xff:
                                break;
                            default:
                                value = Expression.And(value, Expression.Constant((byte)fullMask));
                                break;
                        }

                        // With WriteFullMask the constant full mask itself is written, marking
                        // every existing member present whatever the entity holds.
                        caseExps.Add(pm.SetByte(pm.BitMask.WriteFullMask ? BaseConstants.Constant(fullMask) : value));
                    }
                }
                else if (mapping.Value.HasFakeMask)
                {
                    caseExps.Add(pm.SetByte(BaseConstants.ConstantZero));
                    pm.SetBitMask(0);
                }
                else
                {
                    pm.SetBitMask(0);
                }
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.Write<T>);
                // The fixed size is Position after all fixed-width writes; if the record can vary,
                // the distance Shift moved beyond Start is added at run time.
                Expression sizeExp = BaseConstants.Constant(pm.Position);
                Expression sizeExp2 = BaseConstants.Constant(pm.Position >> 8);
                var diffExp = Subtract(pm.Shift, pm.Start);
                if (mapping.Value.HasMemberWithDynamicSize || mapping.Value.UseMask || pm.HasLabel)
                {
                    sizeExp = Add(sizeExp, diffExp);
                    // For a variable record the high byte is computed from the run-time total,
                    // since a constant Position >> 8 would miss the dynamic part.
                    sizeExp2 = RightShift(sizeExp, BaseConstants.ConstantEight);
                }
                // The length goes into the two reserved bytes low byte first: 10 fixed bytes plus
                // 300 dynamic bytes give 310, written as 0x36 and 0x01.
                caseExps.Add(pm.SetByte(pm.Start, sizeExp));
                caseExps.Add(pm.SetByte(Add(pm.Start, BaseConstants.ConstantOne), sizeExp2));

                var logPackets = mapping.Value.LogPackets;
                if (_logPackets != null)
                {
                    logPackets = _logPackets(mapping.Value.Code, mapping.Value.Name, logPackets);
                }

                if (logPackets > 0)
                {
                    // With packet level 1 every record is logged under "Packets\Write"; higher
                    // levels add a subfolder per record such as "Packets\Write\Ping(7)".
                    caseExps.Add(Expression.Call(Expression.Constant(_logger),
                    nameof(Logger.AddPacket), null,
                        pm.Bytes, pm.Start, Subtract(pm.GetShift(), pm.Start),
                        Expression.Constant(_section + @"Packets\" + nameof(Write) + (logPackets == 1 ? "" : $@"\{mapping.Value.Name}({mapping.Value.Code})"))));
                }

                // Start moves to the end of the record so the caller's index points at where the
                // next record begins.
                caseExps.Add(Assign(pm.Start, pm.GetShift()));
                // At label state 0 the write is complete; otherwise a nested entity was written
                // and control resumes at LabelBottom.
                caseExps.Add(pm.HasLabel ? IfThen(
                    Equal(pm.LabelState, BaseConstants.ConstantZero),
                    Expression.Return(exit),
                    Expression.Goto(pm.LabelBottom.Target)) : Expression.Return(exit));

                var caseBody = Expression.Block(variables, caseExps);
                cases[caseIndex++] = Expression.SwitchCase(caseBody, BaseConstants.Constant(mapping.Key.GetHashCode()));
                caseExps.Clear();

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }

            // Unmatched types go to the re-call code with the label depth, so nested writes of
            // such types still return through the label switch.
            pm.AddReCall(this, setFunc, types, nameof(Write), max, caseExps, exit);
            if (pm.HasLabel)
            {
                pm.Tap(pm.LabelBottom);
                pm.Tap(pm.GetSwitch());
            }
            pm.Tap(Expression.Label(exit));
            var lambda = Expression.Lambda<Write<T>>(pm.GetBlock(), true, pm.Entity, pm.Bytes, pm.Start, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\Write", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Appends one record for entity to a buffer whose first byte flags initialisation and
        /// whose bytes 1 and 2 hold the record count. It returns false without writing when the
        /// buffer is shorter than 7 bytes, when the existing records run past its end, or when the
        /// new record does not fit.
        /// </summary>
        public bool Write<T1>(SizeOf<T> sizeOf, Write<T> write, T entity, byte[] buffer)
        {
            if (buffer.Length < 7)
            {
                return false;
            }

            // T1 chooses the written type; object means the entity's runtime type is used, so the
            // Write delegate selects the case for its concrete type.
            var type = typeof(T1);
            if (type == typeof(object))
            {
                type = entity.GetType();
            }

            // Records start at index 3, after the flag byte and the two count bytes.
            var index = 3;
            if (buffer[0] == 0)
            {
                // An unflagged buffer is marked and its count set to 0, so any earlier content
                // after the header is ignored.
                buffer[0] = 1;
                buffer[1] = 0;
                buffer[2] = 0;
            }
            else
            {
                // Each existing record begins with its own 16-bit length, so adding it moves to
                // the next record; with two records of 10 and 12 bytes index goes 3, 13, 25.
                for (var i = 0; i < BitConverter.ToUInt16(buffer, 1); i++)
                {
                    if (index > buffer.Length)
                    {
                        return false;
                    }

                    index += BitConverter.ToUInt16(buffer, index);
                }
            }

            // sizeOf gives the full record length including its 4 header bytes, so the record is
            // rejected before any byte is written when index plus that length passes the end.
            if (index + sizeOf(entity, type) > buffer.Length)
            {
                return false;
            }

            // The Write delegate advances index through its ref Start parameter.
            write(entity, buffer, ref index, type);

            // The count is a 16-bit little-endian value stored as two bytes: when the low byte
            // wraps to 0 the high byte is raised, so 255 stored as FF 00 becomes 00 01, which is
            // 256.
            if (++buffer[1] == 0)
            {
                buffer[2]++;
            }

            return true;
        }

        /// <summary>
        /// Builds a delegate that reads one record from a byte array at the referenced Start index
        /// and returns the entity, switching on the 16-bit code stored after the length. A
        /// configured read method receives the member values instead and the delegate then returns
        /// null; unknown codes can trigger the type lookup and re-call code when setFunc is given.
        /// </summary>
        public Read<T> GetRead(Action<Read<T>> setFunc = null, ICollection<Type> types = null)
        {
            // The ParameterManager here also holds an IL generator; its name derives from the
            // section with slashes trimmed, or "Data" when the section is null.
            var pm = new ParameterManager<T>(false, (_section is null ? "Data" : _section.Trim('\\')) + "-Read.dll");
            var exit = Expression.Label(typeof(T), "exit");

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = _pm.GetMappings(types, (t, e) => { exceptions.Add(new KeyValuePair<Type, Exception>(t, e)); });

            var max = mappings.SelectMany(o => o.Value.MapMembers).Select(o => o.IsEntity ? o.IsArray ? 2 : 1 : 0).DefaultIfEmpty().Max();
            if (pm.InitLabels(max))
            {
                pm.Tap(pm.LabelTop);
            }

            // Shift starts at Start; variable-length reads move it forward, and the end of the
            // record is later chosen from it.
            pm.TapAssign(pm.Shift, pm.Start);
            // The IL emitted here declares a pinned byte pointer local and stores the address of
            // element arg1 of array arg0 in it; per mapping, further IL constructs the mapped type
            // into local 1 and returns it.
            pm.Il.DeclareLocal(typeof(byte).MakePointerType(), true);
            pm.Il.Emit(OpCodes.Ldarg_0);
            pm.Il.Emit(OpCodes.Ldarg_1);
            pm.Il.Emit(OpCodes.Ldelema, typeof(byte));
            pm.Il.Emit(OpCodes.Stloc_0);
            if (pm.HasLabel)
            {
                // For nested reads the length field is checked first: a record shorter than 4
                // bytes cannot hold a code, so at label state 0 Start moves one byte and null is
                // returned, otherwise Shift advances by the length, or by 1 when it is 0 so the
                // loop always moves, before jumping to LabelBottom.
                pm.TapAssign(pm.Size, pm.GetValue<int>(2));
                pm.Tap(IfThen(
                    Expression.LessThan(pm.Size, BaseConstants.ConstantFour),
                    IfZero(pm.LabelState,
                        Expression.Block(
                            Expression.PostIncrementAssign(pm.Start),
                            Expression.Return(exit, BaseConstants.ConstantNull)),
                        Expression.Block(
                            AddAssign(pm.Shift, Expression.Condition(
                                Equal(pm.Size, BaseConstants.ConstantZero),
                                BaseConstants.ConstantOne,
                                pm.Size)),
                            Expression.Goto(pm.LabelBottom.Target))
                        )));
            }

            // Position 2 is the code field, read below as varCode.
            pm.Position = 2;
            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var pair in exceptions)
            {
                cases[caseIndex++] = Expression.SwitchCase(
                        Expression.Throw(Expression.Constant(pair.Value)),
                        BaseConstants.Constant(pair.Key.GetHashCode()));
            }

            // The code is read as a two-byte value at Position 2 and is the switch value, so cases
            // are keyed by mapping code rather than by type hash.
            var varCode = pm.GetValue<int>(2);
            var maxMembers = mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max();
            var caseExps = new List<Expression>(maxMembers);
            var caseExps2 = new List<Expression>();
            var logScripts = -1;
            foreach (var mapping in mappings)
            {
                var logPackets = mapping.Value.LogPackets;
                if (_logPackets != null)
                {
                    logPackets = _logPackets(mapping.Value.Code, mapping.Value.Name, logPackets);
                }

                if (logPackets > 0)
                {
                    // Position is set to 0 so GetValue<int>(2) reads the record length, which is
                    // the byte count passed to the packet log.
                    pm.Position = 0;
                    caseExps.Add(Expression.Call(Expression.Constant(_logger),
                        nameof(Logger.AddPacket), null,
                        pm.Bytes, pm.Start, pm.GetValue<int>(2),
                        Expression.Constant(_section + @"Packets\" + "Read" + (logPackets == 1 ? "" : $@"\{mapping.Value.Name}({mapping.Value.Code})"))));
                }

                // Member data of every record starts at offset 4, after the length and code.
                pm.Position = 4;

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                pm.Il.DeclareLocal(mapping.Key);

                pm.Il.Emit(OpCodes.Newobj, ((NewExpression)New(mapping.Key)).Constructor);
                pm.Il.Emit(OpCodes.Stloc, 1);

                MethodInfo readMethod;
                Dictionary<string, KeyValuePair<int, Type>> readArguments = null;
                Expression[] readVariables = null;
                // When the selector returns a method, the entity is not constructed and the
                // decoded member values become that method's arguments instead.
                if ((readMethod = _useReadDelegate == null ? null : _useReadDelegate(mapping.Key)) != null)
                {
                    var readParams = readMethod.GetParameters();
                    // Parameters are indexed by name without regard to case, so a member named
                    // "Count" binds to a parameter named "count".
                    readArguments = readParams.Select((value, i) => new { value, i }).ToDictionary(o => o.value.Name, o => new KeyValuePair<int, Type>(o.i, o.value.ParameterType), StringComparer.OrdinalIgnoreCase);
                    readVariables = new Expression[readParams.Length];
                    for (var i = 0; i < readParams.Length; i++)
                    {
                        var type = readParams[i].ParameterType;
                        var defaultValue = readParams[i].DefaultValue;
                        // DBNull.Value as DefaultValue means the parameter has no declared
                        // default, so it gets default(type); otherwise the declared default is
                        // passed when no member supplies the argument.
                        if (defaultValue == DBNull.Value)
                        {
                            readVariables[i] = Expression.Default(type);
                        }
                        else
                        {
                            readVariables[i] = Expression.Constant(defaultValue);
                        }
                    }
                }

                // Reference types are created before members are read: a class not assignable to T
                // gets a new T, otherwise a public method named New found with the same binding
                // flags is called, otherwise the type's constructor is used; value types keep the
                // local's default.
                if (!mapping.Key.IsValueType && readMethod == null)
                {
                    caseExps.Add(Assign(pm.SubEntity, mapping.Key.IsClass && !typeof(T).IsAssignableFrom(mapping.Key) ? 
                        New(typeof(T)) :
                        (Expression)(mapping.Key.GetMethod("New", INSTANCE_PUBLIC_FIELDS) is MethodInfo mi ?
                            Expression.Call(mi) :
                            New(mapping.Key))));
                }

                var variables = new List<ParameterExpression>();
                // With a read method the SubEntity is never assigned, so it is not declared as a
                // local of the case.
                if (readMethod == null)
                {
                    variables.Add(pm.SubEntity);
                }

                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    caseExps2.Clear();
                    var info = mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).FirstOrDefault();

                    pm.SetBitMask(mapping.Value.MapMembers.Count, false, info == null ? pm.SubEntity : null);
                    // The mask length is derived from the member count byte: 10 members give (10 -
                    // 1) / 8 + 1 = 2 mask bytes, 8 members give 1.
                    caseExps.Add(Assign(pm.MaskSize, Add(
                        Expression.Divide(Subtract(pm.GetByte(), BaseConstants.ConstantOne), BaseConstants.ConstantEight),
                        BaseConstants.ConstantOne)));

                    // Mask bytes are consumed through Shift by the run-time MaskSize, so the
                    // build-time Position is saved here and restored afterwards to keep member
                    // offsets independent of the mask length.
                    var bkpPosition = pm.Position;
                    variables.AddRange(pm.BitMask.Masks);
                    var usedMasks = new Dictionary<int, Expression>();
                    if (info != null)
                    {
                        var maskMember = Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask));
                        if (!IsReadOnly(maskMember))
                        {
                            // A writable but null SerializeMask is allocated with Size bytes
                            // before it is filled, so the indexed stores have room.
                            caseExps.Add(IfNull(maskMember, Assign(maskMember, New<byte[]>(BaseConstants.Constant(pm.BitMask.Size)))));
                        }
                        for (var i = 0; i < pm.BitMask.Size; i++)
                        {
                            Expression left = pm.GetByte();
                            var part1 = Assign(Expression.ArrayAccess(maskMember, BaseConstants.Constant(i)), left);
                            Expression part2;
                            if (i % 4 > 0)
                            {
                                // Each byte is also packed into the int mask local at index i / 4,
                                // shifted by (i % 4) * 8 bits: byte 5 is shifted left by 8 and
                                // added to the second local, while bytes 0 and 4 assign their
                                // local outright and reset it.
                                left = Expression.LeftShift(Convert<int>(left), (Expression)BaseConstants.Constant(i % 4 * 8));
                                part2 = AddAssign(pm.BitMask.Masks[i / 4], left);
                            } else
                            {
                                part2 = Assign(pm.BitMask.Masks[i / 4], left);
                            }

                            if (i == 0)
                            {
                                caseExps2.Add(part1);
                                caseExps2.Add(part2);
                            }
                            else
                            {
                                // Byte 0 is always read; byte i only when MaskSize is greater than
                                // i, so a shorter mask from the sender leaves the remaining bytes
                                // and bits at their current values.
                                caseExps2.Add(IfThen(Expression.GreaterThan(pm.MaskSize, BaseConstants.Constant(i)), Expression.Block(part1, part2)));
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < pm.BitMask.Size; i++)
                        {
                            // With no SerializeMask each byte is set into the entity's own mask
                            // members; the callback records the first expression seen for each
                            // mask member and reports repeats, so each member is written back once
                            // below.
                            var mask = pm.BitMask.SetEntityMask(Convert<int>(pm.GetByte()), i, n => n >= mapping.Value.MapMembers.Count ? null : mapping.Value.MapMembers[n].Name, (m, p) => {
                                if (usedMasks.ContainsKey(m))
                                {
                                    return true;
                                }
                                else
                                {
                                    usedMasks.Add(m, p);
                                    return false;
                                }
                            });

                            if (i == 0)
                            {
                                caseExps2.Add(mask);
                            }
                            else
                            {
                                caseExps2.Add(IfThen(Expression.GreaterThan(pm.MaskSize, BaseConstants.Constant(i)), mask));
                            }
                        }
                    }

                    // After the mask bytes, Shift skips MaskSize bytes; the whole block runs only
                    // when MaskSize is above 0.
                    caseExps2.Add(AddAssign(pm.Shift, pm.MaskSize));
                    caseExps.Add(IfThen(Expression.GreaterThan(pm.MaskSize, BaseConstants.ConstantZero), Block(caseExps2)));

                    var mi = 0;
                    // Each mask member collected above is assigned from the mask locals in
                    // enumeration order, copying the decoded bits onto the entity.
                    foreach (var m in usedMasks)
                    {
                        caseExps.Add(Assign(m.Value, pm.BitMask.Masks[mi++]));
                    }

                    pm.Position = bkpPosition;
                }
                else if (mapping.Value.HasFakeMask)
                {
                    pm.Position++;
                    pm.SetBitMask(0);
                }
                else
                {
                    pm.SetBitMask(0);
                }
                // With a read method, member lookups return a new local bound to the same-named
                // parameter, or null when no parameter matches; without one, the entity's member
                // is used as usual.
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, name =>
                {
                    if (readArguments != null && readVariables != null)                    
                    {
                        ParameterExpression parameter = null;
                        if (readArguments.TryGetValue(name, out var kv))
                        {
                            parameter = Expression.Variable(kv.Value, name);
                            variables.Add(parameter);
                            readVariables[kv.Key] = parameter;
                        }
                        return parameter;
                    }
                    return pm.GetMember(name);
                }, o => o.Read<T>);

                if (readMethod != null)
                {
                    // The read method is called as a static method with the decoded locals and the
                    // defaults for arguments no member supplied.
                    var call = Expression.Call(readMethod, readVariables);
                    caseExps.Add(call);
                }

                // The record length is rebuilt from the first two bytes at Start, low byte first:
                // 0x36 and 0x01 give 54 + 256 = 310.
                var mainBodyExp = Add(Convert<int>(Expression.ArrayAccess(pm.Bytes, pm.Start)), Multiply(Expression.ArrayAccess(pm.Bytes, Add(pm.Start, 1)), 256));

                if (mapping.Value.MapMembers.Any(o => o.IsEntity || o.IsArray))
                {
                    // With nested entities or arrays, Start moves to the larger of the declared
                    // end and how far reading actually went, Shift plus the fixed Position.
                    caseExps.Add(Assign(pm.Start, Expression.Call(typeof(Math), nameof(Math.Max), null, Add(pm.Start, mainBodyExp), Add(pm.Shift, BaseConstants.Constant(pm.Position)))));
                }
                else
                {
                    caseExps.Add(AddAssign(pm.Start, mainBodyExp));
                }

                var logData = mapping.Value.LogData;
                if (_logData != null)
                {
                    logData = _logData(mapping.Value.Code, mapping.Value.Name, logData);
                }
                // Member data is logged only when an entity was built, since with a read method
                // there is no SubEntity holding values.
                if (logData > 0 && readMethod == null)
                {
                    caseExps.Add(BaseBuilder.Instance.LoggingMembers(logData, mapping.Value, mapping.Key, pm.SubEntity, _section, "Read"));
                }

                // A constructed entity is returned converted to T; a read-method case returns
                // null.
                var ret = Expression.Return(exit, 
                    readMethod == null ? Convert<T>(pm.SubEntity) : (Expression)BaseConstants.ConstantNull);

                if (pm.HasLabel)
                {
                    // At label state 0 the value is returned; otherwise it is stored in pm.Entity
                    // for the label switch and control resumes at LabelBottom.
                    caseExps.Add(IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero), ret,
                        Assign(pm.Entity, readMethod == null ? (Expression)pm.SubEntity : BaseConstants.ConstantNull)));
                    caseExps.Add(Expression.Goto(pm.LabelBottom.Target));
                }
                else
                {
                    caseExps.Add(ret);
                }
                cases[caseIndex++] = Expression.SwitchCase(Expression.Block(variables, caseExps), Expression.Constant((int)mapping.Value.Code));

                pm.Il.Emit(OpCodes.Ldloc, 1);
                pm.Il.Emit(OpCodes.Ret);
                caseExps.Clear();

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(varCode, cases));
            }

            if (setFunc != null)
            {
                // Reached only by codes no case handles: the code is mapped to a type; when none
                // is known Start jumps to the array's end, so the remaining bytes are treated as
                // consumed, and null is returned.
                var getType = Expression.Invoke(Expression.Constant(new Func<int, Type>(_pm.GetTypeByCode)), varCode);
                pm.Tap(Assign(pm.Type, getType));
                pm.Tap(IfNull(pm.Type, Expression.Block(Assign(pm.Start, Expression.Property(pm.Bytes, nameof(Array.Length))),
                    Expression.Return(exit, Expression.Constant(null, typeof(T))))));
            }

            // A code that resolves to a type goes to the re-call code with the label depth and the
            // reused list.
            pm.AddReCall(this, setFunc, types, "Read", max, caseExps, exit);

            if (pm.HasLabel)
            {
                // The label switch after LabelBottom resumes pending nested reads and finally
                // returns the entity held in pm.Entity.
                pm.Tap(pm.LabelBottom).Add(pm.GetSwitch(Expression.Return(exit, pm.Entity)));
            }

            pm.Tap(Expression.Label(exit, Expression.Constant(null, typeof(T))));

            // The delegate takes only the byte array and the start index; GetBlock receives the
            // current entity and type so they are declared as locals of the block.
            var lambda = Expression.Lambda<Read<T>>(pm.GetBlock(pm.CurrentEntity(), pm.CurrentType()), true, pm.Bytes, pm.Start);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\Read", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that writes an entity as a line of text through the ParameterManager's
        /// text writer, with fixed-width columns and a header line when the output is at its start.
        /// Each case also builds a parse script in pm.Parse that is logged at build time; types
        /// with no case can rebuild the delegate at run time through setFunc.
        /// </summary>
        public Text<T> GetText(Action<Text<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            var exit = Expression.Label(typeof(void), "exit");

            var mappings = _pm.GetMappings(types);
            if (pm.InitLabels(mappings.SelectMany(o => o.Value.MapMembers).Select(o => {
                return o.IsEntity ? o.IsArray ? 2 : 1 : 0;
            }).DefaultIfEmpty().Max()))
            {
                pm.Tap(pm.LabelTop);
            }

            var logScripts = -1;
            var caseExps = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());
            // The text for a null entity is written with width 4, and the block returns before the
            // type is read.
            pm.TextWriterWrite(caseExps, BaseConstants.Constant(4), BaseConstants.ConstantStringTextNull);
            caseExps.Add(Expression.Return(exit));
            pm.Tap(IfNull(pm.Entity, Block(caseExps)));
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(pm.Entity))));

            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count];
            foreach (var mapping in mappings)
            {
                // Headers and Parse are cleared per mapping because both are text builders reused
                // across all cases.
                pm.Position = 2;
                caseExps.Clear();
                pm.Headers.Clear();
                pm.Parse.Clear();
                // The parse script starts with the mapping's text form and a line break, then gets
                // one entry per column from the member expressions.
                pm.Parse.AppendFormat("{0}\r\n", mapping);
                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);

                caseExps.Add(Assign(pm.SubEntity, pm.Entity));
                pm.TextWriterInitBufer(caseExps);

                var variables = new List<ParameterExpression> { pm.SubEntity };
                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    if (mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).Length != 0)
                    {
                        pm.TextWriterWrite(caseExps, BaseConstants.Constant(20), BaseConstants.GetBase64(Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask))));
                    }
                    // The mask column is 20 characters wide; the parse line reads it at offset 16,
                    // after the text the header line puts before the columns.
                    pm.Parse.AppendFormat("\r\nMask = o.str.Substring({0},{1}),", 16, 20);
                    pm.Headers.Append("Mask".PadRight(20).Substring(0, 20));
                }

                // Arrays and byte arrays are ordered after scalar members by adding the member
                // count to their index: with 5 members, an array at index 1 sorts as 6, after the
                // scalar at index 4.
                Func<MapRow, int> func = (m) =>
                    m.IsArray || m.Type == "bytearray" ? m.Index + mapping.Value.MapMembers.Count : m.Index;

                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers.OrderBy(func), caseExps, pm, pm.GetMember, o => o.Text<T>);

                // The parse script is logged once per mapping when the delegate is built, not when
                // it runs.
                _logger.AddInfo(pm.Parse.ToString(), _section + @"Scripts\Parse");

                pm.TextWriterFlush(caseExps);

                if (pm.HasLabel)
                {
                    caseExps.Add(IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero),
                        Expression.Return(exit),
                        Expression.Goto(pm.LabelBottom.Target)));
                }
                else
                {
                    caseExps.Add(Expression.Return(exit));
                }

                // The timestamp is taken when the delegate is built, so every header line written
                // by this delegate carries the same time.
                var text = $"{pm.Headers}{Environment.NewLine}{DateTime.Now:HH:mm:ss.ffff}\t";

                var moveExps = new List<Expression>();
                pm.TextWriterWrite(moveExps, BaseConstants.Constant(text.Length), Expression.Constant(text));
                // The header block is inserted after the first two expressions of the case and
                // runs only while both the writer buffer and the stream are below 20 characters,
                // that is, at the very start of the output.
                caseExps.Insert(2, IfThen(Expression.AndAlso(
                    Expression.LessThan(pm.TextWriterPos, BaseConstants.Constant(20)),
                    Expression.LessThan(pm.TextWriterStreamPosition, Convert<long>(BaseConstants.Constant(20)))),
                    Block(moveExps)));

                cases[caseIndex++] = Expression.SwitchCase(Expression.Block(variables, caseExps), BaseConstants.Constant(mapping.Key.GetHashCode()));

                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }

            // For a type with no case, a new type list is built from the requested types plus the
            // current one, GetText is called at run time with the same setFunc to build a covering
            // delegate, and that delegate writes the entity.
            if (setFunc != null)
            {
                // In Debug mode these steps go into a separate list wrapped in a try/catch;
                // otherwise they are appended straight to the main expression list.
                var expressions = pm.Debug ? new List<Expression>() : pm.Expressions;
                expressions.Add(Ctor(pm.Types));
                pm.FillTypes(expressions, types);
                expressions.Add(Expression.Call(pm.Types, "Add", null, pm.Type));

                pm.Function = Expression.Parameter(typeof(Text<T>), "textT");
                expressions.Add(Assign(pm.Function, Expression.Call(
                                Expression.Constant(this), "GetText", null, Expression.Constant(setFunc, typeof(Action<Text<T>>)), pm.Types)));

                var invoker = Expression.Invoke(pm.Function, pm.TextWriter, pm.Entity, pm.Type);
                expressions.Add(invoker);

                if (pm.HasLabel)
                {
                    expressions.Add(IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero),
                        Expression.Return(exit)));
                }
                else
                {
                    expressions.Add(Expression.Return(exit));
                }
                if (pm.Debug)
                {
                    pm.Tap(TryCatch(expressions, Expression.Constant("Exception")));
                }
            }

            if (pm.HasLabel)
            {
                pm.Tap(pm.LabelBottom);
                pm.Tap(pm.GetSwitch());
            }

            pm.Tap(Expression.Label(exit));
            var lambda = Expression.Lambda<Text<T>>(pm.GetBlock(), true, pm.TextWriter, pm.Entity, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\Text", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a delegate that appends the entity's text form to the ParameterManager's string
        /// builder: the record name and code, the mask as Base64 when the type has a SerializeMask,
        /// then the ToString output of each member, all inside braces. Types with no case can
        /// rebuild the delegate at run time through setFunc.
        /// </summary>
        public ToString<T> GetToString(Action<ToString<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();
            var exit = Expression.Label(typeof(void), "exit");
            
            var mappings = _pm.GetMappings(types);
            if (pm.InitLabels(mappings.SelectMany(o => o.Value.MapMembers).Select(o => {
                return o.IsEntity ? o.IsArray ? 2 : 1 : 0;
            }).DefaultIfEmpty().Max()))
            {
                pm.Tap(pm.LabelTop);
            }
            var caseExps = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());
            // A null entity appends the null text and returns before its type is read.
            pm.StringBuilderAppend(caseExps, BaseConstants.ConstantStringTextNull);
            caseExps.Add(Expression.Return(exit));
            pm.Tap(IfNull(pm.Entity, Block(caseExps)));
            pm.Tap(IfNull(pm.Type, Assign(pm.Type, GetType(pm.Entity))));

            var caseIndex = 0;
            var cases = new SwitchCase[mappings.Count];

            var logScripts = -1;
            foreach (var mapping in mappings)
            {
                pm.Position = 2;
                caseExps.Clear();

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                caseExps.Add(Assign(pm.SubEntity, pm.Entity));

                // A mapping named Ping with code 7 starts its output with "Ping(7): {", and the
                // closing brace is appended after the members.
                pm.StringBuilderAppend(caseExps, Expression.Constant($"{mapping.Value.Name}({mapping.Value.Code}): {{"));

                var variables = new List<ParameterExpression> { pm.SubEntity };
                if (mapping.Value.UseMask && mapping.Value.MapMembers.Count > 0)
                {
                    pm.StringBuilderAppend(caseExps, Expression.Constant("Mask: "));
                    var memInfoMask = mapping.Key.GetMember(nameof(BitMask.SerializeMask), INSTANCE_PUBLIC_FIELDS).FirstOrDefault();
                    pm.SetBitMask(mapping.Value.MapMembers.Count, false, memInfoMask == null ? pm.SubEntity : null);
                    // With a SerializeMask the array is printed as Base64 and then loaded into the
                    // mask locals; without one the mask locals are loaded from the entity's own
                    // mask members and nothing is printed after "Mask: ".
                    if (pm.BitMask.Entity == null)
                    {
                        var maskMember = Expression.PropertyOrField(pm.SubEntity, nameof(BitMask.SerializeMask));
                        pm.StringBuilderAppend(caseExps, BaseConstants.GetBase64(maskMember));
                        pm.BitMask.GetInit(caseExps, maskMember, null);
                    }
                    else
                    {
                        pm.BitMask.GetInit(caseExps);
                    }

                    variables.AddRange(pm.BitMask.Masks);

                    pm.StringBuilderAppend(caseExps, Expression.Constant(", "));
                }
                else
                {
                    // Clears the mask state left by the previous mapping so member expressions do
                    // not test another type's mask.
                    pm.SetBitMask(0);

                }
                _pm.ProcessMap(mapping.Value, mapping.Value.MapMembers, caseExps, pm, pm.GetMember, o => o.ToString<T>);
                pm.StringBuilderAppend(caseExps, Expression.Constant("}"));
                if (pm.HasLabel)
                {
                    caseExps.Add(IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero), Expression.Return(exit), Expression.Goto(pm.LabelBottom.Target)));
                }
                else
                {
                    caseExps.Add(Expression.Return(exit));
                }

                cases[caseIndex++] = Expression.SwitchCase(Expression.Block(variables, caseExps), BaseConstants.Constant(mapping.Key.GetHashCode()));
                if (mapping.Value.LogScripts > logScripts)
                {
                    logScripts = mapping.Value.LogScripts;
                }
            }

            if (cases.Length > 0)
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, nameof(Type.GetHashCode), null), cases));
            }

            // Types with no case rebuild the delegate at run time from the requested types plus
            // the current type, through GetToString with the same setFunc, and invoke the result
            // on the same string builder.
            if (setFunc != null)
            {
                var expressions = pm.Debug ? new List<Expression>() : pm.Expressions;
                expressions.Add(Ctor(pm.Types));
                pm.FillTypes(expressions, types);
                expressions.Add(Expression.Call(pm.Types, "Add", null, pm.Type));

                pm.Function = Expression.Parameter(typeof(ToString<T>), "toStringT");
                expressions.Add(Assign(pm.Function, Expression.Call(
                                Expression.Constant(this), "GetToString", null, Expression.Constant(setFunc, typeof(Action<ToString<T>>)), pm.Types)));

                var invoker = Expression.Invoke(pm.Function, pm.StringBuilder, pm.Entity, pm.Type);
                expressions.Add(invoker);

                if (pm.HasLabel)
                {
                    expressions.Add(IfThen(Equal(pm.LabelState, BaseConstants.ConstantZero),
                        Expression.Return(exit)));
                }
                else
                {
                    expressions.Add(Expression.Return(exit));
                }
                if (pm.Debug)
                {
                    pm.Tap(TryCatch(expressions, Expression.Constant("Exception")));
                }
            }

            if (pm.HasLabel)
            {
                pm.Tap(pm.LabelBottom);
                pm.Tap(pm.GetSwitch());
            }

            // The exit label closes the block; each case returns to it at label state 0 or jumps
            // to LabelBottom otherwise.
            pm.Tap(Expression.Label(exit));
            var lambda = Expression.Lambda<ToString<T>>(pm.GetBlock(), true, pm.StringBuilder, pm.Entity, pm.Type);

            BaseBuilder.Instance.LogScript(logScripts, _section + @"Scripts\ToString", lambda);

            return SetFunc(setFunc, lambda);
        }
    }
}
