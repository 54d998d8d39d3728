/*
 * Builds and compiles expression-tree delegates that write, read, size, compare, fill and print
 * protocol entities, using per-type mappings read from an XML protocol file at a chosen version.
 * Each Get* method first gets the mappings for the requested types through GetMappings. It then
 * runs each mapping's rows through ProcessMap, where a per-member converter appends expressions,
 * and wraps each type's statements in a branch picked by runtime type or, for reading, by the
 * mapping code found in the bytes. When a setFunc callback is given, the Write, SizeOf, Read, Text
 * and ToString delegates handle an unmatched type at run time: they call the same Get* method
 * again with a larger type list and hand the new delegate to setFunc. A fresh ParameterManager per
 * build holds the shared state: entity variables, byte position, bit mask and the labels used for
 * nested entities.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml;
using NetProtocol.Converting;
using NetProtocol.Delegates;
using NetProtocol.Entities;
using NetProtocol.Interfaces;
using System;
using System.Configuration;

namespace NetProtocol.Managers
{
    /// <summary>
    /// Unqualified helpers such as IfNull, Assign, Constant and CreateType come from the
    /// BaseOperators base class.
    /// </summary>
    public class ConvertBuilder : BaseOperators, IConvertBuilder
    {
        private readonly string _protocolPath;
        private Version _protocolVersion;
        private readonly ILogger _logger;
        /// <summary>
        /// Optional filter called with mapping code, mapping name, member index and member name;
        /// returning false makes ProcessMap give the converter a null member expression for that
        /// row.
        /// </summary>
        private readonly Func<ushort, string, int, string, bool> _needMapRow;
        /// <summary>
        /// Optional hook used only by GetRead: it receives the mapping code, the mapping name and
        /// the mapping's LogData level, and returns the level actually used.
        /// </summary>
        private readonly Func<ushort, string, int, int> _logData;
        /// <summary>
        /// Per-type switch for writing masks as build-time constants instead of reading
        /// SerializeMask; it defaults to false for every type.
        /// </summary>
        private readonly Func<Type, bool> _writeFullMask;
        /// <summary>
        /// Optional lookup used by GetRead that returns a method to call with the values read,
        /// instead of filling a new entity instance.
        /// </summary>
        private readonly Func<Type, MethodInfo> _useReadDelegate;
        private readonly IBaseBuilder _baseBuilder = BaseBuilder.Instance;
        private readonly IReaderAdFile _readerAdFile = new ReaderAdFile();
        private readonly ISelectConvert _selectConvert = new SelectConvert();
        private readonly string _section;

        /// <summary>
        /// Shared instance built with all defaults, so its protocol path comes from configuration
        /// or from ad.xml next to the assembly.
        /// </summary>
        public static readonly IConvertBuilder Instance = new ConvertBuilder();

        public ConvertBuilder(
            string section = "",
            string protocolPath = null,
            Version protocolVersion = null,
            Func<ushort, string, int, string, bool> needMapRow = null,
            Func<Type, bool> writeFullMask = null,
            Func<Type, MethodInfo> useReadDelegate = null,
            Func<ushort, string, int, int> logData = null)
        {
            // An empty or null section is kept as it is; anything else ends in exactly one
            // backslash, so "Client" and "Client\" both become "Client\".
            _section = string.IsNullOrEmpty(section) ? section : section.TrimEnd('\\') + "\\";
            _protocolPath = protocolPath;
            // Path fallback order: the explicit argument if that file exists, then the
            // NetProtocol.AdPath app setting if that file exists, then ad.xml in the executing
            // assembly's folder, which is taken without an existence check.
            if (string.IsNullOrEmpty(_protocolPath) || !File.Exists(_protocolPath))
            {
                _protocolPath = ConfigurationManager.AppSettings["NetProtocol.AdPath"];
                if (string.IsNullOrEmpty(_protocolPath) || !File.Exists(_protocolPath))
                {
                    _protocolPath = $@"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\ad.xml";
                }
            }

            // Without an explicit version, the version is read from the protocol file at the
            // resolved path.
            _protocolVersion = protocolVersion ?? _readerAdFile.GetVersion<Version>(_protocolPath);
            _needMapRow = needMapRow;
            _logData = logData;
            _writeFullMask = writeFullMask ?? (t => false);
            _useReadDelegate = useReadDelegate;
            // _logger has not been assigned at this point, so it always becomes Logger.Instace.
            _logger = _logger ?? Logger.Instace;
        }

        /// <summary>
        /// Returns false for null or for a version equal by value (Version overloads ==), leaving
        /// the cache alone; otherwise it clears the reader's cache so later mapping reads use the
        /// new version.
        /// </summary>
        public bool TryChangeProtocolVersion(Version protocolVersion)
        {
            if(protocolVersion == null) return false;
            if (_protocolVersion == protocolVersion) return false;
            _readerAdFile.ClearCache();
            _protocolVersion = protocolVersion;
            return true;
        }

        public bool TryChangeProtocolVersion(string protocolVersion)
        {
            Version v;
            // Text that does not parse returns false and leaves the current version in place.
            return Version.TryParse(protocolVersion, out v) && TryChangeProtocolVersion(v);
        }

        public Type CreateType(string typeName)
        {
            // Builds a type through the inherited CreateType, which resolves each requested name
            // to its mapping at the current path and version.
            return CreateType(s => _readerAdFile.ReadMapping(_protocolPath, _protocolVersion, s), typeName);
        }

        /// <summary>
        /// Compiles the tree and passes the delegate to setFunc before returning it, so a delegate
        /// rebuilt by a runtime fallback also reaches the caller's callback.
        /// </summary>
        private static T SetFunc<T>(Action<T> setFunc, Expression<T> expression)
        {
            var func = expression.Compile();
            if (setFunc != null) setFunc(func);
            return func;
        }

        /// <summary>
        /// Normalizes a row before a converter is chosen: string becomes nullable, bytearray
        /// becomes a nullable array, any other array becomes nullable, and scalar rows keep their
        /// flags.
        /// </summary>
        private static void FixMapMember(MapRow o)
        {
            if (o.Type == "string")
            {
                o.Nullable = true;
                return;
            }
            if (o.Type == "bytearray")
            {
                o.Nullable = true;
                o.IsArray = true;
                return;
            }
            if (o.IsArray) o.Nullable = true;
        }

        public void PushMapping(List<Mapping> mappings)
        {
            _readerAdFile.PushMapping(mappings);
        }

        /// <summary>
        /// Member loop shared by every builder: process picks which converter operation (Read,
        /// Write, SizeOf and so on) appends to expressions, and getMember turns a member name into
        /// the expression the converter reads or assigns.
        /// </summary>
        private void ProcessMap(Mapping mapping, IEnumerable<MapRow> mapMembers, IList<Expression> expressions, IParameterManager pm, Func<string, Expression> getMember, Func<ITypeConvert, Func<IList<Expression>, IParameterManager, MapRow, Expression, bool>> process)
        {

            // Converters see the whole mapping through pm, so it is set before any row is
            // processed.
            pm.Mapping = mapping;
            foreach (var reference in mapping.References)
            {
                // Rows of referenced mappings get the same normalization as the rows processed
                // below.
                foreach (var m in reference.Value.MapMembers) FixMapMember(m);
            }
            Expression exp;
            foreach (var m in mapMembers)
            {
                exp = getMember(m.Name);
                // A row rejected by _needMapRow is still passed to a converter, only with a null
                // member expression.
                if (_needMapRow != null && !_needMapRow(mapping.Code, mapping.Name, m.Index, m.Name)) exp = null;
                // Normalization runs before GetTypeConvert so the converter choice sees the
                // adjusted Nullable and IsArray flags.
                FixMapMember(m);
                process(_selectConvert.GetTypeConvert(m, exp))(expressions, pm, m, exp);
            }
        }

        /// <summary>
        /// Builds Fill&lt;T&gt;(entity, type). The branch for the matching type casts the entity to
        /// its mapped type and lets each converter's FillDirect append assignments. A null type
        /// argument is replaced by the entity's runtime type.
        /// </summary>
        public Fill<T> GetFillDirect<T>(Action<Fill<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();

            var expressions = new List<Expression>
            {
                IfThen(Equal(pm.Type, ConstantNull),
                    Assign(pm.Type, Expression.Call(pm.Entity, "GetType", null))
                )
            };

            var exit = Expression.Label("Exit");

            var mappings = GetMappings(types);

            foreach (var mapping in mappings)
            {
                // Position restarts at 4 for every mapping, which is where GetWrite puts member
                // data after two length bytes and two code bytes.
                pm.Position = 4;

                var block = new List<Expression>(mapping.Value.MapMembers.Count);


                // A new typed variable per mapping keeps each branch's locals inside its own
                // block.
                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                
                block.Add(
                    Expression.Assign(pm.SubEntity,
                        Expression.Convert(pm.Entity, mapping.Key)));

                pm.SetBitMask(mapping.Value.UseMask ? mapping.Value.MapMembers.Count : 0);

                if (mapping.Value.UseMask)
                {
                    var memberMask = Expression.PropertyOrField(pm.SubEntity, "SerializeMask");
                                
                    // A masked entity gets a SerializeMask of BitMask.Size bytes, all 0xff so
                    // every member is marked present, and the int masks are then loaded from it.
                    block.Add(Expression.Assign(memberMask, Expression.NewArrayInit(typeof(byte), Enumerable.Repeat<Expression>(Expression.Constant((byte)0xff), pm.BitMask.Size))));
                    pm.BitMask.GetInit(block, memberMask);
                }

                ProcessMap(mapping.Value, mapping.Value.MapMembers, block, pm, pm.GetMember,
                    o => o.FillDirect);

                var subVariables = new List<ParameterExpression> { pm.SubEntity };
                // The int mask variables are declared only in blocks whose mapping uses a mask.
                if (mapping.Value.UseMask) subVariables.AddRange(pm.BitMask.IntMasks);
                var subBlock = Expression.Block(subVariables, block);


                // Branches form a chain of IfThen tests on the type; a type without a mapping
                // matches none, and the delegate does nothing for it.
                expressions.Add(
                    IfThen(
                        Equal(pm.Type, Expression.Constant(mapping.Key)),
                        subBlock
                        ));

            }

            expressions.Add(Expression.Label(exit));
            var block1 = Expression.Block(pm.GetVariables(), expressions);
            // The true argument asks for tail calls; the parameters are the entity and the type,
            // which may be null.
            var lambda = Expression.Lambda<Fill<T>>(block1, true, pm.Entity, pm.Type);

            _baseBuilder.LogScript(1, "FillDirect", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Same shape as GetFillDirect, but it uses each converter's FillRandom and sets up no
        /// mask; the compiled delegate is returned directly.
        /// </summary>
        public Fill<T> GetFillRandom<T>(Action<Fill<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();

            var expressions = new List<Expression>()
             {
                 IfNull(pm.Type, 
                    Assign(pm.Type, BaseOperators.GetType(pm.Entity))
                )
            };
            
            var exit = Expression.Label("Exit");

            var mappings = GetMappings(types);

            foreach (var mapping in mappings)
            {
                pm.Position = 4;
                var block = new List<Expression>(mapping.Value.MapMembers.Count);

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name); 
                
                ProcessMap(mapping.Value, mapping.Value.MapMembers, block, pm, pm.GetMember,
                    o => o.FillRandom);

                Expression subBlock;
                // A mapping that produced no expressions jumps straight to the exit label instead
                // of declaring an unused variable.
                if(block.Any())
                {
                    block.Insert(0, Assign(pm.SubEntity, pm.Entity));
                    subBlock = Expression.Block(new[] { pm.SubEntity }, block);
                }
                else
                {
                    subBlock = Expression.Return(exit);
                }

                expressions.Add(
                     IfThen(
                         Equal(pm.Type, Expression.Constant(mapping.Key)),
                         subBlock
                    ));

            }

            expressions.Add(Expression.Label(exit));

            var innerBlock = Expression.Block(expressions);

            var lambda = Expression.Lambda<Fill<T>>(innerBlock, true, pm.Entity, pm.Type);
            _baseBuilder.LogScript(1, "FillRandom", lambda);

            return lambda.Compile();

        }

        /// <summary>
        /// Builds Equals&lt;T&gt;(left, right, type). The matching branch copies both sides into
        /// typed variables and returns the AndAlso of every member comparison; when no branch
        /// matches, the result is false.
        /// </summary>
        public Equals<T> GetEquals<T>(Action<Equals<T>> setFunc = null, ICollection<Type> types = null)
        {
            var left = Expression.Parameter(typeof(T), "LeftIn");
            var right = Expression.Parameter(typeof(T), "RightIn");
            var exit = Expression.Label(typeof(bool), "Exit");

            var pm = new ParameterManager<T>();

            var func = new List<Expression>()
             {
                 IfNull(pm.Type, 
                    Assign(pm.Type, BaseOperators.GetType(left))
                ),
             };

            var mappings = GetMappings(types);

            foreach (var mapping in mappings)
            {
                var initBlock = new List<Expression>(mapping.Value.MapMembers.Count);

                // pm.Entity and pm.SubEntity are rebound to typed Left and Right variables so each
                // converter's Equals compares a member with its counterpart; pm.Left points at the
                // left side.
                pm.Entity = Expression.Parameter(mapping.Key, "Left");
                pm.SubEntity = Expression.Parameter(mapping.Key, "Right");
                pm.Left = pm.Entity;
                
                ProcessMap(mapping.Value, mapping.Value.MapMembers, initBlock, pm, pm.GetMember,
                    o => o.Equals);

                // Aggregate has no seed, so every mapping must produce at least one comparison;
                // with none, building throws InvalidOperationException.
                var subCheck = Expression.Return(exit, initBlock.Aggregate(Expression.AndAlso));

                var subBlock = Expression.Block(new[] { pm.Entity, pm.SubEntity }, 
                    Assign(pm.Entity, left), Assign(pm.SubEntity, right), subCheck);

                func.Add(
                    IfThen(
                        Equal(pm.Type, Expression.Constant(mapping.Key)),
                        subBlock
                    ));
            }

            // The exit label's default value, false, is the result when no branch returns.
            func.Add(Expression.Label(exit, ConstantFalse));

            var block = Expression.Block(pm.GetVariables(), func);

            var lambda = Expression.Lambda<Equals<T>>(block, true, left, right, pm.Type);

            _baseBuilder.LogScript(1, "Equals", lambda);

            return SetFunc(setFunc, lambda);
        }

        /// <summary>
        /// Builds a SizeOf&lt;T&gt; from each converter's SizeOf terms. The matching branch returns
        /// the total that AggregateSize forms from the fixed position and those terms; an unknown
        /// type returns 0.
        /// </summary>
        public SizeOf<T> GetMaxSize<T>(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();

            var expressions = new List<Expression>()
             {
                 IfNull(pm.Type, 
                    Assign(pm.Type, BaseOperators.GetType(pm.Entity))
                ),
             };

            var exit = Expression.Label(typeof(int), "Exit");

            var mappings = GetMappings(types);

            foreach (var mapping in mappings)
            {
                pm.Position = 4;

                var block = new List<Expression>(mapping.Value.MapMembers.Count);
                
                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                
                ProcessMap(mapping.Value, mapping.Value.MapMembers, block, pm, pm.GetMember,
                    o => o.SizeOf);

                Expression subBlock;
                if (block.Any())
                {
                    // len is computed from the collected terms before the list is cleared and
                    // reused for the init-and-return statements.
                    var len = BaseOperators.AggregateSize(block, pm.Position);
                    block.Clear();
                    block.Add(pm.InitSubEntity());
                    block.Add(Expression.Return(exit, len));

                    subBlock = Expression.Block(new[] { pm.SubEntity }, block);
                }
                else
                {
                    // With no member terms the size is just the fixed position, for example 4 for
                    // the header alone.
                    subBlock = Expression.Return(exit, Constant(pm.Position));
                }

                expressions.Add(
                     IfThen(Equal(pm.Type, Expression.Constant(mapping.Key)), subBlock));

            }

            expressions.Add(Expression.Label(exit, ConstantZero));

            var outerBlock = Block(expressions);

            var lambda = Expression.Lambda<SizeOf<T>>(outerBlock, true, pm.Entity, pm.Type);
            _baseBuilder.LogScript(1, "MaxSize", lambda);

            return lambda.Compile();
        }

        /// <summary>
        /// Maps several type names onto the entity names used in the protocol file; two names share
        /// OrderBookEntity, and any other name passes through unchanged.
        /// </summary>
        private static string FixTypeName(string typeName)
        {
            switch (typeName)
            {
                case "ArchiveRequestEx":
                    return "ArchiveRequestEntity";
                case "ExchangeQuoteClient":
                    return "FinInfoEntity";
                case "OrderEntityEx":
                    return "OrderEntity";
                case "OrderBook":
                case "OrderBookClient":
                    return "OrderBookEntity";
                case "OperationEntityClient":
                    return "ClientOperationEntity";
                case "ServerTradeLimitRequestEntity":
                    return "TradeLimitRequestEntity";
                default:
                    return typeName;
            }
        }

        /// <summary>
        /// Returns one mapping per distinct non-null type, in input order; a null collection gives
        /// an empty list.
        /// </summary>
        private List<KeyValuePair<Type, Mapping>> GetMappings(ICollection<Type> types = null, Action<Type, Exception> processException = null)
        {
            var mappings = new List<KeyValuePair<Type, Mapping>>(types?.Count ?? 0);

            if (types == null) return mappings;

            XmlDocument xmlDocument = null;
            // The XML document is loaded at most once per call, on first use, and shared by every
            // type's lookup.
            Func<XmlDocument> reading = () => xmlDocument ?? (xmlDocument = _readerAdFile.GetXmlDocument(_protocolPath));

            foreach (var type in types.Distinct().Where(o => o != null))
            {
                try
                {
                    mappings.Add(new KeyValuePair<Type, Mapping>(type, _readerAdFile.ReadMapping(reading, _protocolVersion, FixTypeName(type.Name))));
                }
                catch (Exception exception)
                {
                    if (processException != null) processException(type, exception);

                }

            }
            return mappings;
        }
        
        /// <summary>
        /// Builds SizeOf&lt;T&gt;(entity, type). A null entity gives 0; otherwise a switch on the
        /// type's hash code returns the serialized length of that type's record.
        /// </summary>
        public SizeOf<T> GetSizeOf<T>(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null)
        {
            var pm = new ParameterManager<T>();

            var exit = Expression.Label(typeof(int), "Exit");

#region Prelude
            // pm.Tap appends to the delegate's main body in order, so these checks run before the
            // switch.
            pm.Tap(IfNull(pm.Entity, Expression.Return(exit, ConstantZero)));

            pm.Tap(IfNull(pm.Type,
                     Assign(pm.Type, BaseOperators.GetType(pm.Entity))
                 ));

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = GetMappings(types, (t, e) => exceptions.Add(new KeyValuePair<Type, Exception>(t, e)));


            // max is 2 when any member is an entity array, 1 when a member is a single entity, and
            // 0 otherwise. When InitLabels(max) returns true, the body starts with LabelTop and
            // later ends with LabelBottom and a label-state switch.
            var max = mappings
                .SelectMany(o => o.Value.MapMembers)
                .Select(o => o.IsEntity ? (o.IsArray ? 2 : 1) : 0)
                .DefaultIfEmpty()
                .Max();

            if (pm.InitLabels(max)) pm.Tap(pm.LabelTop);

            var pos = 0;
            // A type whose mapping failed gets a case that throws the stored exception when that
            // type is met at run time.
            var switchs = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var o in exceptions)
            {
                switchs[pos++] = Expression.SwitchCase(
                    Expression.Throw(Expression.Constant(o.Value)),
                    Constant(o.Key.GetHashCode()));
            }

            // One list is reused for every mapping and cleared after each case; its capacity is
            // the largest member count.
            var expressions = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());
#endregion

            foreach (var mapping in mappings)
            {
                pm.Position = 4;

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);

                if (mapping.Value.UseMask)
                {
                    // A masked entity adds one count byte plus BitMask.Size mask bytes; if
                    // BitMask.Size is 2, Position moves from 4 to 7.
                    pm.SetBitMask(mapping.Value.MapMembers.Count, _writeFullMask(mapping.Key));
                    pm.Position += pm.BitMask.Size + 1;
                }
                else if (mapping.Value.HasFakeMask)
                {
                    // A fake mask takes one placeholder byte and carries no bits.
                    pm.Position += 1;
                    pm.SetBitMask(0);
                }
                else
                {
                    pm.SetBitMask(0);
                }
                
                ProcessMap(mapping.Value, mapping.Value.MapMembers, expressions, pm, pm.GetMember, o => o.SizeOf);

                Expression sw;

                if (expressions.Any())
                {
                    var len = BaseOperators.AggregateSize(expressions, pm.Position); 

                    // The int-valued size terms are already folded into len, so only statements
                    // are kept, and the typed variable's initialization is put first.
                    expressions.RemoveAll(o => o.Type == typeof(int));

                    expressions.Insert(0, pm.InitSubEntity());

                    var variables = new List<ParameterExpression> { pm.SubEntity };
                    if (mapping.Value.UseMask && !pm.BitMask.WriteFullMask)
                    {
                        variables.AddRange(pm.BitMask.GetIntVariables());
                        pm.BitMask.GetInit(expressions, Expression.PropertyOrField(pm.SubEntity, "SerializeMask"));
                    }

                    if (pm.HasLabel)
                    {
                        // With labels, the outer level (LabelState 0) returns Size plus this
                        // entity's length; a nested level adds the length to Size and jumps to
                        // LabelBottom.
                        expressions.Add(IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit, Add(pm.Size, len)), AddAssign(pm.Size, len)));
                        expressions.Add(Expression.Goto(pm.LabelBottom.Target));
                    }
                    else
                    {
                        expressions.Add(Expression.Return(exit, len));
                    }

                    sw = Expression.Block(variables, expressions);

                    expressions.Clear();
                }
                else
                {
                    // With no member terms the size is the constant Position, for example 4, or 5
                    // with a fake mask.
                    var constant = Constant(pm.Position);

                    sw = Expression.Return(exit, constant);
                    
                    if (pm.HasLabel) sw = IfThen(Equal(pm.LabelState, ConstantZero), sw, Expression.Block(AddAssign(pm.Size, constant), Expression.Goto(pm.LabelBottom.Target)));
                }

                switchs[pos++] = Expression.SwitchCase(sw, Constant(mapping.Key.GetHashCode()));
                    
            }

            if (switchs.Any())
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, "GetHashCode", null), switchs));
            }

#region Postlude
            {
                // Reached only when the type matched no case, because matching cases return or
                // jump to LabelBottom. The delegate adds the type to pm.Types, rebuilds itself
                // through GetSizeOf with that list (setFunc receives the result) and invokes the
                // rebuilt delegate.
                if (setFunc != null)
                {
                    // With entity arrays, the Types setup goes into the reused list and runs only
                    // while Types is still null, and the rebuild happens only for types not yet in
                    // the list; otherwise add and rebuild run every time.
                    var exps = max == 2 ? expressions : pm.Expressions;
                    exps.Add(BaseOperators.Ctor(pm.Types));
                    pm.FillTypes(exps, types);
                    var add = Expression.Call(pm.Types, "Add", null, pm.Type);
                    pm.Function = Expression.Parameter(typeof(SizeOf<T>), "sizeOfT");

                    Expression e = BaseOperators.Assign(pm.Function, Expression.Call(Expression.Constant(this), "GetSizeOf", 
                        new[] { typeof(T) }, Expression.Constant(setFunc, typeof(Action<SizeOf<T>>)), pm.Types));

                    if (max == 2)
                    {
                        pm.Tap(IfThen(Equal(pm.Types, ConstantNull), BaseOperators.Block(exps)));

                        pm.Tap(IfThen(Expression.Not(Expression.Call(pm.Types, "Contains", null, pm.Type)), Expression.Block(add, e)));
                    }
                    else
                    {
                        pm.Tap(add);
                        pm.Tap(e);
                    }
                    
                    var inv = Expression.Invoke(pm.Function, pm.Entity, pm.Type);
                    // Inside the label loop the result is added to Size; otherwise it is returned
                    // directly.
                    pm.Tap(pm.HasLabel ? AddAssign(pm.Size, inv) : Expression.Return(exit, inv));
                }

                if (pm.HasLabel)
                {
                    pm.Tap(pm.LabelBottom);
                    // The accumulated Size is what the label loop finally returns, so its return
                    // is handed to GetSwitch after LabelBottom.
                    pm.Tap(pm.GetSwitch(Expression.Return(exit, pm.Size)));
                }

                pm.Tap(Expression.Label(exit, ConstantZero));

                var lambda = Expression.Lambda<SizeOf<T>>(
                    pm.GetBlock(),
                    true, pm.Entity, pm.Type);

                _baseBuilder.LogScript(1, "SizeOf", lambda);

                return SetFunc(setFunc, lambda);
            }
#endregion
        }

        /// <summary>
        /// Builds Write&lt;T&gt;(entity, bytes, start, type), which writes one record at start: two
        /// length bytes, two code bytes, an optional member-count byte and mask bytes, then member
        /// data. start is moved past the record.
        /// </summary>
        public Write<T> GetWrite<T>(Action<Write<T>> setFunc = null, ICollection<Type> types = null)
        {
            var exit = Expression.Label(typeof(void), "exit");

            var pm = new ParameterManager<T>();

            pm.Tap(IfNull(pm.Entity, Expression.Return(exit)));

            pm.Tap(IfNull(pm.Type,
                Assign(pm.Type, BaseOperators.GetType(pm.Entity))
            ));
            
            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = GetMappings(types, (t, e) => exceptions.Add(new KeyValuePair<Type, Exception>(t, e)));
            
            var max = mappings
                .SelectMany(o => o.Value.MapMembers)
                .Select(o => o.IsEntity ? (o.IsArray ? 2 : 1) : 0)
                .DefaultIfEmpty()
                .Max();

            if (pm.InitLabels(max)) pm.Tap(pm.LabelTop);

            // Shift starts at Start; the record's final length and the new Start are both derived
            // from it.
            pm.Tap(Assign(pm.Shift, pm.Start));

            var pos = 0;
            var switchs = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var o in exceptions)
            {
                switchs[pos++] = Expression.SwitchCase(
                    Expression.Throw(Expression.Constant(o.Value)),
                    Constant(o.Key.GetHashCode()));
            }

            var expressions = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());

            foreach (var mapping in mappings)
            {
                // When the mapping's LogData level is positive, member logging is emitted ahead of
                // the serialization.
                if (mapping.Value.LogData > 0) expressions.Add(_baseBuilder.LoggingMembers(mapping.Value.LogData, mapping.Value, pm.Entity, _section, "Write"));

                // Position 2 skips the length bytes, which are filled in last once the size is
                // known.
                pm.Position = 2;

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);

                expressions.Add(Assign(pm.SubEntity, pm.Entity));

                // The 16-bit mapping code goes out low byte first: code 0x0123 writes 0x23 and
                // then 0x01.
                expressions.Add(pm.SetByte(Constant(mapping.Value.Code)));
                expressions.Add(pm.SetByte(Constant(mapping.Value.Code >> 8)));

                var variables = new List<ParameterExpression> { pm.SubEntity };


                if (mapping.Value.UseMask)
                {
                    pm.SetBitMask(mapping.Value.MapMembers.Count, _writeFullMask(mapping.Key));
                    variables.AddRange(pm.BitMask.GetIntVariables());
                    // The member count is written in one byte ahead of the mask; the reader turns
                    // it back into a mask length.
                    expressions.Add(pm.SetByte(Constant(mapping.Value.MapMembers.Count)));
                    var memberMask = Expression.PropertyOrField(pm.SubEntity, "SerializeMask");

                    if (!pm.BitMask.WriteFullMask)
                    {
                        pm.BitMask.GetInit(expressions, memberMask);
                    }

                    
                    for (var i = 0; i < pm.BitMask.Size; i++)
                    {
                        // GetFullMask, given a test of whether member n has an accessor, yields
                        // the bits for mask byte i. A result of 0 writes a zero byte, 0xff writes
                        // SerializeMask[i] unchanged, and any other value is ANDed in, so 0x0f
                        // keeps the low four bits.
                        var msk = pm.BitMask.GetFullMask(i, n => pm.GetMember(mapping.Value.MapMembers[n].Name) != null);
                        Expression exp = Expression.ArrayAccess(memberMask, Constant(i));

                        if (msk == 0) exp = ConstantZero;
                        else if (msk != 0xff)
                            exp = Expression.And(exp, Expression.Constant((byte)msk));

                        // With WriteFullMask the computed constant is written and SerializeMask is
                        // not read.
                        expressions.Add(pm.SetByte(pm.BitMask.WriteFullMask ? Constant(msk) : exp));
                    }
                }
                else if (mapping.Value.HasFakeMask)
                {
                    pm.Tap(pm.SetByte(ConstantZero));
                    pm.SetBitMask(0);
                }
                else
                {
                    pm.SetBitMask(0);
                }

                ProcessMap(mapping.Value, mapping.Value.MapMembers, expressions, pm, pm.GetMember, o => o.Write);

                // For a fixed layout the length is the constant Position split into low and high
                // bytes; Position 300 writes 44 and then 1.
                Expression sizeConstant = Constant(pm.Position);
                Expression packetSizeConstant = Constant(pm.Position >> 8);
                var body = Subtract(pm.Shift, pm.Start);

                // When dynamic members, a mask or nested entities can change the length, the bytes
                // written past the fixed part (Shift - Start) are added, and the high byte comes
                // from shifting that sum right by eight.
                if (mapping.Value.HasMemberWithDynamicSize || mapping.Value.UseMask || pm.HasLabel)
                {
                    sizeConstant = Add(sizeConstant, body);
                    packetSizeConstant = Expression.RightShift(sizeConstant, ConstantEight);
                }

                // The length goes into the record's first two bytes at Start, low byte first,
                // after the body has been written.
                expressions.Add(pm.SetByte(pm.Start, sizeConstant));
                expressions.Add(pm.SetByte(Add(pm.Start, ConstantOne), packetSizeConstant));

                // LogPackets 1 logs to a single Packets\Write category; higher values add a
                // name(code) subfolder for the mapping.
                if (mapping.Value.LogPackets > 0)
                {
                    expressions.Add(Expression.Call(Expression.Constant(_logger), "AddPacket", null,
                        pm.Bytes, pm.Start, Subtract(pm.GetShift(), pm.Start),
                        Expression.Constant("Packets\\Write" + (mapping.Value.LogPackets == 1 ? "" : $@"\{mapping.Value.Name}({mapping.Value.Code})"))));
                }

                // Start moves past the record, so the caller's start points at the next free byte.
                expressions.Add(Assign(pm.Start, pm.GetShift()));
                expressions.Add(pm.HasLabel ? IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit), Expression.Goto(pm.LabelBottom.Target)) : Expression.Return(exit));

                switchs[pos++] = Expression.SwitchCase(Expression.Block(variables, expressions), Constant(mapping.Key.GetHashCode()));

                expressions.Clear();
            }

            if (switchs.Any())
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, "GetHashCode", null), switchs));
            }

#region Postlude
            {
                if (setFunc != null)
                {
                    var exps = max == 2 ? expressions : pm.Expressions;
                    exps.Add(BaseOperators.Ctor(pm.Types));
                    pm.FillTypes(exps, types);
                    var add = Expression.Call(pm.Types, "Add", null, pm.Type);

                    pm.Function = Expression.Parameter(typeof(Write<T>), "writeT");

                    Expression e = BaseOperators.Assign(pm.Function, Expression.Call(Expression.Constant(this), "GetWrite",
                        new[] { typeof(T) }, Expression.Constant(setFunc, typeof(Action<Write<T>>)), pm.Types));

                    if (max == 2)
                    {
                        pm.Tap(IfNull(pm.Types, BaseOperators.Block(exps)));
                        pm.Tap(IfThen(Expression.Not(Expression.Call(pm.Types, "Contains", null, pm.Type)), Expression.Block(add, e)));
                    }
                    else
                    {
                        pm.Tap(add);
                        pm.Tap(e);
                    }
                    // The rebuilt writer gets the same arguments; inside the label loop, control
                    // then continues with Shift reset to the advanced Start.
                    pm.Tap(Expression.Invoke(pm.Function, pm.Entity, pm.Bytes, pm.Start, pm.Type));
                    pm.Tap(pm.HasLabel ? IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit), Assign(pm.Shift, pm.Start)) : Expression.Return(exit));
                }


                if (pm.HasLabel)
                {
                    pm.Tap(pm.LabelBottom);
                    pm.Tap(pm.GetSwitch());
                }

                pm.Tap(Expression.Label(exit));

                var lambda = Expression.Lambda<Write<T>>(pm.GetBlock(), true, pm.Entity, pm.Bytes, pm.Start, pm.Type);

                _baseBuilder.LogScript(1, "Write", lambda);

                return SetFunc(setFunc, lambda);
            }
#endregion
        }

        /// <summary>
        /// Appends one entity to a packet buffer made of a flag byte, a 16-bit record count at
        /// offsets 1 and 2, and records from offset 3 that each begin with their 16-bit length.
        /// Returns false if the buffer is shorter than 7 bytes or the record would not fit.
        /// </summary>
        public bool Write<T>(SizeOf<T> sizeOf, Write<T> write, T entity, byte[] buffer)
        {
            if (buffer.Length < 7) return false;

            var type = typeof(T);
            if (type == typeof(object)) type = entity.GetType();

            var start = 3;
            // A zero first byte marks an unused buffer, which is stamped 1 with a count of zero.
            if (buffer[0] == 0)
            {
                buffer[0] = 1;
                buffer[1] = 0; 
                buffer[2] = 0;
            }
            else
            {
                // Otherwise existing records are skipped by adding up their length fields: a count
                // of 2 with lengths 10 and 12 gives start 3 + 10 + 12 = 25.
                var pointer = BitConverter.ToUInt16(buffer, 1);   
                for (var i = 0; i < pointer; i++)
                {
                    if (start > buffer.Length) return false;
                    start += BitConverter.ToUInt16(buffer, start);
                }
            }
            // The size delegate is asked first, so nothing is written when the record would run
            // past the end of the buffer.
            if (start + sizeOf(entity, type) > buffer.Length) return false;
            write(entity, buffer, ref start, type);

            // The count grows as a little-endian 16-bit value: at 255, byte 1 wraps to 0 and byte
            // 2 takes the carry, giving 256.
            if (++buffer[1] == 0) buffer[2]++;

            return true;
        }

        /// <summary>
        /// Builds Read&lt;T&gt;(bytes, start), which decodes one record at start. The 16-bit code
        /// at offset 2 picks the mapping, a new instance is filled by each converter's Read, start
        /// moves past the record, and the instance is returned as T. An unknown code yields null
        /// or, with setFunc, a rebuild for a type resolved from that code.
        /// </summary>
        public unsafe Read<T> GetRead<T>(Action<Read<T>> setFunc = null, ICollection<Type> types = null)
        {
            var exit = Expression.Label(typeof(T), "exit");

            // The name given to the ParameterManager is the section without backslashes, or "Data"
            // when the section is null, followed by -Read.dll.
            var pm = new ParameterManager<T>(false, (_section == null ? "Data" : _section.Trim('\\')) + "-Read.dll");

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = GetMappings(types, (t, e) => exceptions.Add(new KeyValuePair<Type, Exception>(t, e)));

            var max = mappings
                .SelectMany(o => o.Value.MapMembers)
                .Select(o => o.IsEntity ? (o.IsArray ? 2 : 1) : 0)
                .DefaultIfEmpty()
                .Max();

            if (pm.InitLabels(max)) pm.Tap(pm.LabelTop);

            pm.TapAssign(pm.Shift, pm.Start);
            // Alongside the tree, IL is emitted on pm.Il: a pinned byte pointer local receives the
            // address of element arg1 of array arg0.
            pm.Il.DeclareLocal(typeof(byte*), true);
            pm.Il.Emit(OpCodes.Ldarg_0);
            pm.Il.Emit(OpCodes.Ldarg_1);
            pm.Il.Emit(OpCodes.Ldelema, typeof(byte));
            pm.Il.Emit(OpCodes.Stloc_0);
            
            if (pm.HasLabel)
            {
                // With labels, Size takes a two-byte value from the record. If it is under 4, the
                // outer level moves start by one and returns null, while a nested level skips Size
                // bytes (1 when Size is 0) and jumps to LabelBottom.
                pm.TapAssign(pm.Size, pm.GetValue<int>(2));
                pm.Tap(IfThen(
                    Expression.LessThan(pm.Size, ConstantFour), IfZero(pm.LabelState,
                        Expression.Block(Expression.PostIncrementAssign(pm.Start), Expression.Return(exit, ConstantNull)),
                        Expression.Block(AddAssign(pm.Shift,
                            Expression.Condition(Equal(pm.Size, ConstantZero), ConstantOne, pm.Size)),
                            Expression.Goto(pm.LabelBottom.Target))
                        )
                    ));
            }

            // Position 2 is where the 16-bit mapping code sits; it is read into typeResolve, the
            // switch value.
            pm.Position = 2;

            var pos = 0;
            var switchs = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var o in exceptions)
            {
                switchs[pos++] = Expression.SwitchCase(
                    Expression.Throw(Expression.Constant(o.Value)),
                    Constant(o.Key.GetHashCode())
                );
            }

            var typeResolve = pm.GetValue<int>(2);

            var expressions = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());


            // Holds the mask-reading statements for the current mapping; they run only when the
            // count byte is non-zero.
            var checkAAAlign = new List<Expression>();

            foreach (var mapping in mappings)
            {
                if (mapping.Value.LogPackets > 0)
                {
                    // Position 0 makes the logged length the record's own two-byte length field.
                    pm.Position = 0;
                    expressions.Add(Expression.Call(Expression.Constant(_logger), "AddPacket", null,
                        pm.Bytes, pm.Start, pm.GetValue<int>(2),
                        Expression.Constant("Packets\\Read" + (mapping.Value.LogPackets == 1 ? "" : $@"\{mapping.Value.Name}({mapping.Value.Code})"))));
                }

                pm.Position = 4;

                pm.SubEntity  = Expression.Parameter(mapping.Key, mapping.Key.Name);
                // Each mapping also emits IL that creates an instance of its type in local 1 and
                // returns it.
                pm.Il.DeclareLocal(mapping.Key);
                pm.Il.Emit(OpCodes.Newobj, ((NewExpression)BaseOperators.New(mapping.Key)).Constructor);
                pm.Il.Emit(OpCodes.Stloc, 1);
                
                Dictionary<string, KeyValuePair<int, Type>> readArguments = null;
                Expression[] readVariables = null;

                // When a read delegate is supplied for the type, no instance is filled: member
                // values go into locals that are passed as the delegate's arguments.
                var readDelegate = _useReadDelegate?.Invoke(mapping.Key);

                if (readDelegate != null)
                {
                    var arguments = readDelegate.GetParameters();

                    // Parameters are matched to member names ignoring case; each entry keeps the
                    // parameter's position in the argument array and its type.
                    readArguments = arguments
                        .Select((value, i) => new { value, i })
                        .ToDictionary(o => o.value.Name, o => new KeyValuePair<int, Type>(o.i, o.value.ParameterType), StringComparer.OrdinalIgnoreCase);

                    readVariables = new Expression[arguments.Length];

                    for (var i = 0; i < arguments.Length; i++)
                    {
                        var type = arguments[i].ParameterType;
                        var v = arguments[i].DefaultValue;
                        // A parameter without a default (DefaultValue is DBNull.Value) starts as
                        // default(type); any other starts as its default constant, so members
                        // absent from the record still supply a value.
                        if (v == DBNull.Value)
                        {
                            readVariables[i] = Expression.Default(type);
                            continue;
                        }
                        readVariables[i] = Expression.Constant(v);
                    }
                }


                // Value types need no construction. A reference type is created as T when the
                // mapped class is not assignable to T, otherwise through a method named New
                // (matched in any case) if one exists, otherwise with its parameterless
                // constructor.
                if (!mapping.Key.IsValueType && readDelegate == null)
                {
                    Expression _ctorValue;


                    if (mapping.Key.IsClass && !typeof(T).IsAssignableFrom(mapping.Key))
                    {
                        _ctorValue = BaseOperators.New(typeof(T));
                    }
                    else
                    {
                        var newMethod = mapping.Key.GetMethod("New", BindingFlags.IgnoreCase|BindingFlags.Public|BindingFlags.Static|BindingFlags.NonPublic|BindingFlags.Instance);

                        if (newMethod != null)
                        {
                            _ctorValue = Expression.Call(newMethod);
                        }
                        else
                        {
                            _ctorValue = BaseOperators.New(mapping.Key);
                        }

                    }


                    expressions.Add(Assign(pm.SubEntity, _ctorValue));
                }

                var variables = new List<ParameterExpression>();

                if (readDelegate == null)
                {
                    variables.Add(pm.SubEntity);
                }
                if (mapping.Value.UseMask)
                {
                    checkAAAlign.Clear();
                    pm.SetBitMask(mapping.Value.MapMembers.Count);
                    variables.AddRange(pm.BitMask.GetIntVariables());
                    // The count byte is the member count the writer sent.
                    expressions.Add(Assign(pm.MaskSize, pm.GetByte()));

                    // The count becomes a byte count through the formula below: 8 members give 1
                    // byte, 9 give 2, 17 give 3. r1 saves Position because mask bytes move Shift
                    // instead of the fixed layout.
                    var r1 = pm.Position;
                    // readSize = (index - 1) / 8 + 1
                    checkAAAlign.Add(Assign(pm.MaskSize, Add(Expression.Divide(Subtract(pm.MaskSize, ConstantOne), ConstantEight), ConstantOne)));

                    var memberMask = Expression.PropertyOrField(pm.SubEntity, "SerializeMask");

                    // SerializeMask is given BitMask.Size bytes only if it is writable and still
                    // null.
                    if (!BaseOperators.IsReadOnly(memberMask))
                        expressions.Add(BaseOperators.IfNull(memberMask, Assign(memberMask, BaseOperators.New<byte[]>(Constant(pm.BitMask.Size)))));

                    // Each mask byte is stored in SerializeMask[i] and packed into an int mask,
                    // four bytes per int: byte i goes into IntMasks[i / 4] shifted left by (i % 4)
                    // * 8, so byte 5 adds value << 8 to IntMasks[1].
                    for (var i = 0; i < pm.BitMask.Size; i++)
                    {
                        var v = pm.GetByte();
                        Expression exp = Assign(Expression.ArrayAccess(memberMask, Constant(i)), v);

                        if (i % 4 > 0)
                        {
                            v = Expression.LeftShift(BaseOperators.Convert<int>(v), Constant(i % 4 * 8));
                            v = AddAssign(pm.BitMask.IntMasks[i / 4], v);
                        }
                        else
                        {
                            v = Assign(pm.BitMask.IntMasks[i / 4], v);
                        }

                        // Bytes after the first are read only when the incoming mask is longer
                        // than i bytes, so a shorter mask leaves the remaining bytes as they were.
                        if (i > 0)
                        {
                            exp = IfThen(Expression.GreaterThan(pm.MaskSize, Constant(i)), Expression.Block(exp, v));
                            checkAAAlign.Add(exp);
                        }
                        else
                        {
                            checkAAAlign.Add(exp);
                            checkAAAlign.Add(v);
                        }
                    }
                    // Shift moves by the actual mask length, and the whole block is skipped when
                    // the count byte is zero.
                    checkAAAlign.Add(AddAssign(pm.Shift, pm.MaskSize));
                    expressions.Add(IfThen(Expression.GreaterThan(pm.MaskSize, ConstantZero), BaseOperators.Block(checkAAAlign)));

                    // Position is restored because the reads above advanced it, while their bytes
                    // are already counted through Shift.
                    pm.Position = r1;
                }
                else if (mapping.Value.HasFakeMask)
                {
                    // A fake mask is a single byte that is skipped without being read.
                    pm.Position += 1;
                    pm.SetBitMask(0);
                }
                else
                {
                    pm.SetBitMask(0);
                }

                ProcessMap(mapping.Value, mapping.Value.MapMembers, expressions, pm, 
                    name =>
                    {
                        // With a read delegate, a member name that matches a parameter gets a
                        // fresh local that takes that argument's place; other members get null.
                        if (readArguments != null && readVariables != null)
                        {
                            ParameterExpression targetVariable = null;
                            KeyValuePair<int, Type> t;
                            if (readArguments.TryGetValue(name, out t))
                            {
                                targetVariable = Expression.Variable(t.Value, name);
                                variables.Add(targetVariable);
                                readVariables[t.Key] = targetVariable;
                            }

                            return targetVariable;
                        }

                        return pm.GetMember(name);
                        },
                    o => o.Read);
                
                if (readDelegate != null)
                {
                    var rm = Expression.Call(readDelegate, readVariables);
                    expressions.Add(rm);
                }

                // The record length comes from the two bytes at Start, low byte first: 0x0A, 0x01
                // gives 10 + 256 = 266.
                var sizeConstant = BaseOperators.Convert<int>(Expression.ArrayAccess(pm.Bytes, pm.Start));
                var packetSizeConstant = Multiply(Expression.ArrayAccess(pm.Bytes, Add(pm.Start, 1)), 256);
                var size = Add(sizeConstant, packetSizeConstant);

                var log = mapping.Value.LogData;
                if (_logData != null)
                {
                    log = _logData(mapping.Value.Code, mapping.Value.Name, log);
                }

                // When members can hold nested entities, Start moves to the further of two points:
                // the declared length, or the cursor after everything read (Shift + Position).
                if (mapping.Value.MapMembers.Any(o=>o.IsEntity))
                {
                    expressions.Add(Assign(pm.Start, Expression.Call(typeof(Math), "Max", null, Add(pm.Start, size), Add(pm.Shift, Constant(pm.Position)))));
                }
                else
                {
                    expressions.Add(AddAssign(pm.Start, size));
                }

                // Member logging is skipped with a read delegate, since no entity instance exists.
                if (log > 0 && readDelegate == null)
                {
                    expressions.Add(_baseBuilder.LoggingMembers(log, mapping.Value, pm.SubEntity, _section, "Read"));
                }

                // With a read delegate the record yields null; otherwise it yields the instance
                // cast to T. A nested level stores it in pm.Entity and jumps to LabelBottom.
                var returnExpression = Expression.Return(exit, readDelegate == null ? BaseOperators.Convert<T>(pm.SubEntity) : ConstantNull);
                if (pm.HasLabel)
                {
                    expressions.Add(IfThen(Equal(pm.LabelState, ConstantZero), returnExpression, Assign(pm.Entity, readDelegate == null ? (Expression)pm.SubEntity : ConstantNull)));
                    expressions.Add(Expression.Goto(pm.LabelBottom.Target));
                }
                else
                {
                    expressions.Add(returnExpression);
                }


                // Read cases are keyed by mapping code rather than type hash, because the type is
                // known only from the bytes.
                switchs[pos++] = Expression.SwitchCase(
                    Expression.Block(variables, expressions),
                    Expression.Constant((int)mapping.Value.Code));

                pm.Il.Emit(OpCodes.Ldloc, 1);
                pm.Il.Emit(OpCodes.Ret);

                expressions.Clear();
            }

            if (switchs.Any())
            {
                pm.Tap(Expression.Switch(typeResolve, switchs));
            }

            
#region Postlude
            {
                if (setFunc != null)
                {
                    var exps = max == 2 ? expressions : pm.Expressions;
                    exps.Add(BaseOperators.Ctor(pm.Types));
                    pm.FillTypes(exps, types);

                    // Runs when a code matched no case. It reads the mapping for that code and
                    // returns the type pm already holds under that name, or builds a new one in
                    // which the mapping answers for its own name and other names are read from the
                    // file. A code with no mapping gives null.
                    Func<int, Type> entityTypeResolver = (entityCode) =>
                    {
                        var mapping = _readerAdFile.ReadMapping(_protocolPath, _protocolVersion, (ushort) entityCode);

                        Type t = null;
                        if (mapping != null && !pm.TryGetType(mapping.Name, out t))
                        {
                            return BaseOperators.CreateType(s => mapping.Name == s ? mapping : _readerAdFile.ReadMapping(_protocolPath, _protocolVersion, s), mapping.Name);
                        }
                        return t;
                    };

                    var createType = Expression.Invoke(Expression.Constant(entityTypeResolver), typeResolve);
                    pm.Tap(BaseOperators.Assign(pm.Type, createType));

                    // A null type means the code is unknown: start is set to the buffer length,
                    // which consumes the rest, and null is returned.
                    pm.Tap(IfThen(BaseOperators.IsNull(pm.Type), Expression.Block(BaseOperators.Assign(pm.Start, Expression.Property(pm.Bytes, "Length")), Expression.Return(exit, Expression.Constant(null, typeof(T))))));
                    
                    
                    var add = Expression.Call(pm.Types, "Add", null, pm.Type);
                    pm.Function = Expression.Parameter(typeof(Read<T>), "readT");

                    Expression e = BaseOperators.Assign(pm.Function, Expression.Call(Expression.Constant(this), "GetRead",
                        new[] { typeof(T) }, Expression.Constant(setFunc, typeof(Action<Read<T>>)), pm.Types));

                    if (max == 2)
                    {
                        pm.Tap(IfThen(Equal(pm.Types, ConstantNull), BaseOperators.Block(exps)));
                        pm.Tap(IfThen(Expression.Not(Expression.Call(pm.Types, "Contains", null, pm.Type)), Expression.Block(add, e)));
                    }
                    else
                    {
                        pm.Tap(add);
                        pm.Tap(e);
                    }

                    var inv = Expression.Invoke(pm.Function, pm.Bytes, pm.Start);
                    pm.Tap(pm.HasLabel ? Assign(pm.Entity, inv) : Expression.Return(exit, inv));
                }
                
                if (pm.HasLabel)
                    pm.Tap(pm.LabelBottom)
                        .Add(pm.GetSwitch(Expression.Return(exit, pm.Entity)));
                pm.Tap(Expression.Label(exit, Expression.Constant(null, typeof(T))));

                // The entity and type are locals of the block here, since Read takes only the
                // buffer and start.
                var lambda = Expression.Lambda<Read<T>>(
                    pm.GetBlock(pm.CurrentEntity(), pm.CurrentType()), 
                    true, pm.Bytes, pm.Start);

                _baseBuilder.LogScript(1, "Read", lambda);

                return SetFunc(setFunc, lambda);
            }
#endregion
        }

        /// <summary>
        /// Builds Text&lt;T&gt;(writer, entity, type), which writes one entity as fixed-width text
        /// columns, adding a header line and timestamp when output is near its start.
        /// </summary>
        public Text<T> GetText<T>(Action<Text<T>> setFunc = null, ICollection<Type> types = null)
        {
            var exit = Expression.Label(typeof(void), "exit");

            var pm = new ParameterManager<T>();

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = GetMappings(types, (t, e) => exceptions.Add(new KeyValuePair<Type, Exception>(t, e)));


            var max = mappings
                .SelectMany(o => o.Value.MapMembers)
                .Select(o => o.IsEntity ? (o.IsArray ? 2 : 1) : 0)
                .DefaultIfEmpty()
                .Max();

            if (pm.InitLabels(max)) pm.Tap(pm.LabelTop);

            var expressions = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());

            // A null entity writes the null marker in a 4-wide field and returns.
            pm.TextWriterWrite(expressions, Constant(4), ConstantStringTextNull);
            
            expressions.Add(Expression.Return(exit));
            pm.Tap(IfNull(pm.Entity, BaseOperators.Block(expressions)));

            pm.Tap(IfNull(pm.Type,
                Assign(pm.Type, BaseOperators.GetType(pm.Entity))
            ));

            var pos = 0;
            var switchs = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var o in exceptions)
            {
                switchs[pos++] = Expression.SwitchCase(
                    Expression.Throw(Expression.Constant(o.Value)),
                    Constant(o.Key.GetHashCode()));
            }

            foreach (var mapping in mappings)
            {
                pm.Position = 2;

                expressions.Clear();

                // For each mapping, Headers collects the column titles and Parse collects text
                // with Substring expressions for the columns; Parse is later logged under
                // Scripts\Parse.
                pm.Headers.Clear();
                pm.Parse.Clear();
                pm.Parse.AppendFormat("{0}\r\n", mapping);

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);
                expressions.Add(Assign(pm.SubEntity, pm.Entity));
                pm.TextWriterInitBufer(expressions, true);

                var variables = new List<ParameterExpression> { pm.SubEntity };


                if (mapping.Value.UseMask)
                {
                    var memberMask = Expression.PropertyOrField(pm.SubEntity, "SerializeMask");
                    var methodInfo = (typeof(Convert)).GetMethod("ToBase64String", new [] { typeof(byte[]), typeof(int), typeof(int), typeof(Base64FormattingOptions) });
                    var expMask = Expression.Call(methodInfo, memberMask, ConstantZero, Expression.Property(memberMask, "Length"), Expression.Constant(Base64FormattingOptions.None));
                    // The mask is written as base64 in a 20-wide column, and the header gets
                    // "Mask" padded to 20 characters.
                    pm.TextWriterWrite(expressions, Constant(20), expMask);
                    pm.Parse.AppendFormat("\r\nMask = o.str.Substring({0},{1}),", 16, 20);
                    pm.Headers.Append("Mask".PadRight(20).Substring(0, 20));
                }

                // Arrays and byte arrays are moved after the scalar members by adding the member
                // count to their index: with 5 members, an array at index 1 sorts as 6, after
                // index 4.
                Func<MapRow, int> mapOrderingExpression = (m) =>
                {

                    if (m.IsArray || m.Type == "bytearray") return m.Index + mapping.Value.MapMembers.Count;
                    return m.Index;
                };

                ProcessMap(mapping.Value,
                    mapping.Value.MapMembers.OrderBy(mapOrderingExpression),
                    expressions, pm, pm.GetMember, o => o.Text);

                _logger.AddInfo(pm.Parse.ToString(), "Scripts\\Parse");

                pm.TextWriterFlush(expressions, true);
                if (pm.HasLabel)
                {
                    expressions.Add(IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit),
                        Expression.Goto(pm.LabelBottom.Target)));
                }
                else
                {
                    expressions.Add(Expression.Return(exit));
                }


                // msg, including the time of day, is fixed when the delegate is built, not each
                // time it runs.
                var msg = $"{pm.Headers}{Environment.NewLine}{DateTime.Now:HH:mm:ss.ffff}\t";
                var tempExpressions = new List<Expression>();
                pm.TextWriterWrite(tempExpressions, Constant(msg.Length), Expression.Constant(msg));

                // Inserted at index 2 so it runs early in the case: the header and timestamp are
                // written only while TextWriterPos and the stream position are both below 20.
                expressions.Insert(2, IfThen(
                    Expression.AndAlso(
                        Expression.LessThan(pm.TextWriterPos, Constant(20)),
                        Expression.LessThan(
                            pm.TextWriterStreamPosition,
                            BaseOperators.Convert<long>(Constant(20)))),
                    BaseOperators.Block(tempExpressions)));
                

                switchs[pos++] = Expression.SwitchCase(
                    Expression.Block(variables, expressions),
                    Constant(mapping.Key.GetHashCode()));

            }

            if (switchs.Any())
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, "GetHashCode", null), switchs));
            }

            {
                if (setFunc != null)
                {

                    // In Debug mode the fallback statements are collected separately and wrapped
                    // in TryCatch; otherwise they go straight into the main body. Here the type is
                    // added and the delegate rebuilt every time this point is reached.
                    var exps = pm.Debug ? new List<Expression>() : pm.Expressions;
                    exps.Add(BaseOperators.Ctor(pm.Types));
                    pm.FillTypes(exps, types);

                    exps.Add(Expression.Call(pm.Types, "Add", null, pm.Type));
                    pm.Function = Expression.Parameter(typeof(Text<T>), "textT");

                    exps.Add(BaseOperators.Assign(pm.Function, Expression.Call(Expression.Constant(this), "GetText",
                        new[] { typeof(T) }, Expression.Constant(setFunc, typeof(Action<Text<T>>)), pm.Types)));

                    var inv = Expression.Invoke(pm.Function, pm.TextWriter, pm.Entity, pm.Type);
                    exps.Add(inv);
                    if (pm.HasLabel)
                    {
                        exps.Add(IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit)));
                    }
                    else
                    {
                        exps.Add(Expression.Return(exit));
                    }

                    if (pm.Debug)
                    {
                        pm.Tap(TryCatch(exps, Expression.Constant("Exception")));
                    }
                    
                }
                if (pm.HasLabel)
                {
                    pm.Tap(pm.LabelBottom);
                    pm.Tap(pm.GetSwitch());
                }

                pm.Tap(Expression.Label(exit));

                var lambda = Expression.Lambda<Text<T>>(pm.GetBlock(), true, pm.TextWriter, pm.Entity, pm.Type);

                _baseBuilder.LogScript(1, "Text", lambda);

                return SetFunc(setFunc, lambda);
            }
        }

        /// <summary>
        /// Builds ToString&lt;T&gt;(builder, entity, type), which appends "Name(Code): {", an
        /// optional base64 Mask entry, each member's text and "}" to the StringBuilder; a null
        /// entity appends the null marker.
        /// </summary>
        public ToString<T> GetToString<T>(Action<ToString<T>> setFunc = null, ICollection<Type> types = null)
        {
            var exit = Expression.Label(typeof(void), "exit");

            var pm = new ParameterManager<T>();

            var exceptions = new List<KeyValuePair<Type, Exception>>();
            var mappings = GetMappings(types, (t, e) => exceptions.Add(new KeyValuePair<Type, Exception>(t, e)));


            var max = mappings
                .SelectMany(o => o.Value.MapMembers)
                .Select(o => o.IsEntity ? (o.IsArray ? 2 : 1) : 0)
                .DefaultIfEmpty()
                .Max();

            if (pm.InitLabels(max)) pm.Tap(pm.LabelTop);

            var exps = new List<Expression>(mappings.Select(o => o.Value.MapMembers.Count).DefaultIfEmpty().Max());

            pm.StringBuilderAppend(exps, ConstantStringTextNull);
            exps.Add(Expression.Return(exit));
            pm.Tap(IfNull(pm.Entity, BaseOperators.Block(exps)));

            pm.Tap(IfNull(pm.Type,
                Assign(pm.Type, BaseOperators.GetType(pm.Entity))
            ));

            var pos = 0;
            var switchs = new SwitchCase[mappings.Count + exceptions.Count];

            foreach (var o in exceptions)
            {
                switchs[pos++] = Expression.SwitchCase(
                    Expression.Throw(Expression.Constant(o.Value)),
                    Constant(o.Key.GetHashCode()));
            }

            foreach (var mapping in mappings)
            {
                pm.Position = 2;
                exps.Clear();

                pm.SubEntity = Expression.Parameter(mapping.Key, mapping.Key.Name);

                exps.Add(Assign(pm.SubEntity, pm.Entity));

                pm.StringBuilderAppend(exps, Expression.Constant(mapping.Value.Name + $"({mapping.Value.Code}): {{"));

                var variables = new List<ParameterExpression> { pm.SubEntity };


                if (mapping.Value.UseMask)
                {
                    var memberMask = Expression.PropertyOrField(pm.SubEntity, "SerializeMask");
                    var methodInfo = (typeof(Convert)).GetMethod("ToBase64String", new[] { typeof(byte[]), typeof(int), typeof(int), typeof(Base64FormattingOptions) });
                    var expMask = Expression.Call(methodInfo, memberMask, ConstantZero, Expression.Property(memberMask, "Length"), Expression.Constant(Base64FormattingOptions.None));
                    pm.StringBuilderAppend(exps, Expression.Constant("Mask: "));
                    pm.StringBuilderAppend(exps, expMask);
                    pm.StringBuilderAppend(exps, Expression.Constant(", "));
                    // Unlike in GetText, the bit mask variables are loaded from SerializeMask here
                    // and declared in the case block.
                    pm.SetBitMask(mapping.Value.MapMembers.Count);
                    pm.BitMask.GetInit(exps, memberMask);
                    variables.AddRange(pm.BitMask.GetIntVariables());
                }
                else
                {
                    pm.SetBitMask(0);
                }

                ProcessMap(mapping.Value, mapping.Value.MapMembers, exps, pm, pm.GetMember, o => o.ToString);

                pm.StringBuilderAppend(exps, Expression.Constant("}"));

                if (pm.HasLabel)
                {
                    exps.Add(IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit),
                        Expression.Goto(pm.LabelBottom.Target)));
                }
                else
                {
                    exps.Add(Expression.Return(exit));
                }

                switchs[pos++] = Expression.SwitchCase(
                    Expression.Block(variables, exps),
                    Constant(mapping.Key.GetHashCode()));
                
                
            }
            

            if (switchs.Any())
            {
                pm.Tap(Expression.Switch(Expression.Call(pm.Type, "GetHashCode", null), switchs));
            }

            {
                // Same fallback as GetText: add the type, rebuild through GetToString with the
                // larger list, and invoke the result.
                if (setFunc != null)
                {
                    var exp = pm.Debug ? new List<Expression>() : pm.Expressions;
                    exp.Add(BaseOperators.Ctor(pm.Types));
                    pm.FillTypes(exp, types);
                    exp.Add(Expression.Call(pm.Types, "Add", null, pm.Type));
                    pm.Function = Expression.Parameter(typeof(ToString<T>), "toStringT");

                    exp.Add(BaseOperators.Assign(pm.Function, Expression.Call(Expression.Constant(this), "GetToString",
                        new[] { typeof(T) }, Expression.Constant(setFunc, typeof(Action<ToString<T>>)), pm.Types)));

                    var inv = Expression.Invoke(pm.Function, pm.StringBuilder, pm.Entity, pm.Type);
                    exp.Add(inv);
                    if (pm.HasLabel)
                    {
                        exp.Add(IfThen(Equal(pm.LabelState, ConstantZero), Expression.Return(exit)));
                    }
                    else
                    {
                        exp.Add(Expression.Return(exit));
                    }

                    if (pm.Debug)
                    {
                        pm.Tap(TryCatch(exp, Expression.Constant("Exception")));
                    }
                    
                }
                

                if (pm.HasLabel)
                {
                    pm.Tap(pm.LabelBottom);
                    pm.Tap(pm.GetSwitch());
                }

                pm.Tap(Expression.Label(exit));

                var lambda = Expression.Lambda<ToString<T>>(pm.GetBlock(), true, pm.StringBuilder, pm.Entity, pm.Type);

                _baseBuilder.LogScript(1, "ToString", lambda);

                return SetFunc(setFunc, lambda);
            }
        }
    }
}
