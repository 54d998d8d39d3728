/*
 * Compiles expression-tree readers that turn a byte array into entities described by Mapping
 * objects. FuncRead builds the top-level CreateEntity<T> delegate. It reads a two-byte size at
 * start and moves start past the entity. It then switches on the type code that follows and
 * creates and fills the matching type. PopulateEntity wraps the member statements from
 * GetPopulateMembers with mask setup, logging and timing, while GetInitMembers builds object
 * initializers for nested message elements. In the generated code, shift is the read cursor and
 * the build-time position is a byte offset from it not yet added to shift.
 */
namespace NetProtocol.Managers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Reflection;
  using System.Diagnostics;
  using NetProtocol.Entities;
  using NetProtocol.Interfaces;
  using NetProtocol.Delegates;

  internal sealed class DeserializeBuilder : IDeserializeBuilder
  {
    #region Fields

    /// <summary>
    /// Logging callback for build-time messages, set in the constructor either to forward to the
    /// logger or to do nothing, so callers need not check LogBuilder.
    /// </summary>
    private readonly Logger.InfoFormat _info;
    private readonly ILogger _logger = Logger.Instace;
    private readonly IBaseBuilder _baseBuilder = BaseBuilder.Instance;
    private readonly IBindings _bindings = new Bindings();
    /// <summary>
    /// Log path prefix passed to LoggingMembers; either empty or null, or ending in exactly one
    /// backslash.
    /// </summary>
    private readonly string _section;

    #endregion

    #region Constructors

    public DeserializeBuilder(string section = "")
    {
      // Normalizes the prefix: Net, Net\ and Net\\ all become Net\; an empty or null section is
      // kept as it is.
      _section = string.IsNullOrEmpty(section)
        ? section
        : section.TrimEnd('\\') + "\\";

      // Messages go under the Builder\Read category only when the base builder has LogBuilder set;
      // otherwise a no-op is installed so _info is not null.
      if (_baseBuilder.LogBuilder)
        _info += (string format, object[] args) =>
        {
          _logger.AddInfo(format, "Builder\\Read", args);
        };
      else
        _info += (string format, object[] args) => { };
    }

    #endregion

    #region Methods

    /// <summary>
    /// Builds the block that fills an already created entity. It computes the offset of the first
    /// member after the header, gets the member statements, then wraps them with mask reading,
    /// packet and data logging and timing. Statements inserted at index 0 run in reverse order of
    /// insertion. So at run time the stopwatch starts first, followed by the cast, the packet log,
    /// the mask-size read and the mask init, and the members come after.
    /// </summary>
    private Expression PopulateEntity<T>
    (
      Expression outEntity,
      ParameterExpression entity,
      ILabelManager labelManager,
      Mapping mapping,
      Expression bytes,
      Expression shift,
      Expression entitySize,
      Expression start
    )
    {
      BitMask bitMask = null;
      // Offset of the first byte after the size and type fields, relative to shift; one more byte
      // follows when HasFakeMask is set and another when a mask is used, e.g. if both sizes were
      // 2, UseMask alone gives 5.
      var position = mapping.EntitySizeSize + _baseBuilder.EntityTypeSize;
      if (mapping.HasFakeMask)
        position++;
      if (mapping.UseMask)
      {
        // One mask bit per mapped member; the byte at position - 1 holds the mask size read below.
        bitMask = new BitMask(mapping.MapMembers.Count);
        position++;
      }

      var variables = new List<ParameterExpression>();
      var body = GetPopulateMembers<T>(labelManager, mapping, bytes, shift, bitMask, entity, start, position);

      if (bitMask != null)
      {
        variables.Add(bitMask.MaskSize);
        variables.AddRange(bitMask.GetVariables());
        body.Insert(0, bitMask.GetInitDeserialization(Expression.PropertyOrField(entity, @"SerializeMask"), bytes, shift, position));
        // Inserted after the mask init so that, at run time, the mask size byte is read before the
        // mask itself.
        body.Insert(0, Expression.Assign(bitMask.MaskSize, Expression.Convert(_bindings.Byte(bytes, shift, position - 1), typeof(int))));
      }

      // The packet dump goes to Packets\Read when LogPackets is 1 and to a Name(Code) subfolder
      // for higher values.
      if (mapping.LogPackets > 0)
        body.Insert(0, Expression.Call(Expression.Constant(_logger), "AddPacket", null, bytes, shift, entitySize, Expression.Constant(@"Packets\Read" + (mapping.LogPackets == 1 ? "" : "\\" + mapping.Name + "(" + mapping.Code + ")"))));

      // When the caller passes a different input expression, a local typed as entity is declared
      // and assigned from it by cast; FuncRead passes the same parameter for both, so no cast is
      // emitted there.
      if (outEntity != entity)
      {
        variables.Add(entity);
        body.Insert(0, Expression.Assign(entity, Expression.Convert(outEntity, entity.Type)));
      }

      if (mapping.LogData > 0)
        body.Add(_baseBuilder.LoggingMembers(mapping, entity, _section, "Read"));

      // Timing wraps everything: the stopwatch starts before any other statement and the event is
      // recorded after data logging. LogEvent below 1 selects AddEventDeserializeStat, exactly 1
      // selects AddEventDeserializeInOneFile and above 1 plain AddEventDeserialize.
      if (mapping.LogEvent > 0 || mapping.LogStat > 0)
      {
        var stopWatch = Expression.Parameter(typeof(Stopwatch), "stopWatch");
        variables.Add(stopWatch);
        body.Insert(0, Expression.Assign(stopWatch, Expression.Call(typeof(Stopwatch), "StartNew", null)));
        body.Add(Expression.Call(stopWatch, "Stop", null));
        body.Add(Expression.Call(Expression.Constant(_baseBuilder), "AddEventDeserialize" + (mapping.LogEvent < 1 ? "Stat" : mapping.LogEvent == 1 ? "InOneFile" : ""), null, Expression.Constant(mapping.Code), Expression.Constant(mapping.Name), Expression.Constant(mapping.LogStat), entitySize, Expression.Property(Expression.Property(stopWatch, "Elapsed"), "TotalMilliseconds")));
      }

      // The mask and stopwatch locals are scoped to this block only.
      return Expression.Block(variables, body);
    }

    /// <summary>
    /// Builds and compiles a reader for entities whose type codes are listed in codes. The delegate
    /// takes the buffer and a ref start and advances start by the entity size before reading
    /// members. On a too-small size or an overrun it moves start to the buffer end instead. With
    /// codes null no cases are compiled, and if setNewFunction is given the first call builds a
    /// reader for the code it meets.
    /// </summary>
    public CreateEntity<T> FuncRead<T>
    (
      Func<ushort, Mapping> getMapping,
      Action<CreateEntity<T>> setNewFunction,
      ICollection<ushort> codes = null
    )
    {
      #region ParameterExpression

      var paramBytes = Expression.Parameter(typeof(byte[]), "bytes");
      var paramShift = Expression.Parameter(typeof(int), "shift");
      // Passed by reference: on entry it points at the entity's size field, and after the size is
      // read it points just past the entity.
      var paramStart = Expression.Parameter(typeof(int).MakeByRefType(), "start");

      // Every case returns through this label; falling off the end yields null.
      var labelTarget = Expression.Label(typeof(T), "Return");
      var paramOutEntity = Expression.Parameter(typeof(T), "outEntity");

      var paramTypes = Expression.Parameter(typeof(ushort[]), "types");
      var paramFunc = Expression.Parameter(typeof(CreateEntity<T>), "func");
      var paramEntitySize = Expression.Parameter(typeof(int), "entitySize");

      #endregion

      // shift is a local cursor that member reads advance, while start marks the expected end of
      // the entity.
      var variables = new List<ParameterExpression>() { paramTypes, paramFunc, paramEntitySize, paramShift };
      // Order matters: shift captures the entity's first byte before start is moved, and the size
      // read at shift is then added to start, e.g. start 100 with size 20 leaves shift 100 and
      // start 120.
      var body = new List<Expression>()
      {
        Expression.Assign(paramShift, paramStart),
        Expression.Assign(paramEntitySize, Expression.Convert(Expression.Call(typeof(BitConverter), "ToUInt16", null, paramBytes, paramShift), typeof(int))),
        Expression.AddAssign(paramStart, paramEntitySize)
      };

      // One slot for the code read from the stream plus one per distinct listed code, used to size
      // the types array below.
      var typeCount = 1;
      // Highest LogScripts among mapped codes; stays -1 when no code has a mapping.
      var maxScriptLevel = -1;
      // Created only when some mapping has child entity members; cases then store the entity in
      // outEntity and may jump to its bottom label.
      LabelManager<T> labelManager = null;
      var switchCases = new List<SwitchCase>();
      if (codes != null)
      {
        #region SwitchAccess

        var switchAccess = new List<KeyValuePair<Type, Mapping>>(codes.Count);
        // Duplicates are dropped so each code gets one switch case and one types slot.
        foreach (var code in codes.Distinct())
        {
          var mapping = getMapping(code);
          // A code without a mapping still gets a case: it sets shift to start and returns null,
          // so the entity's bytes are skipped and the code is not treated as new.
          if (mapping == null)
          {
            switchCases.Add(Expression.SwitchCase(
              Expression.Block
              (
                Expression.Assign(paramShift, paramStart),
                Expression.Return(labelTarget, Expression.Constant(null, paramOutEntity.Type))
              ),
              Expression.Constant((int)code)));
            typeCount++;
            continue;
          }

          // Определение макимального ScriptLevel
          if (maxScriptLevel < mapping.LogScripts)
            maxScriptLevel = mapping.LogScripts;

          // Resolves the type used to create entities of this code from the mapping name.
          var type = _baseBuilder.GetMainType(mapping.Name);
          switchAccess.Add(new KeyValuePair<Type, Mapping>(type, mapping));

          // Определение наличия дочерних сущностей и массивов
          if (labelManager == null)
            if (mapping.MapMembers.Any(o => o.IsEntity))
            {
              // outEntity is declared as a local only in this case, where cases hand the entity
              // over before jumping to the bottom.
              labelManager = new LabelManager<T>(paramOutEntity) { HasStart = true };
              variables.Add(paramOutEntity);
            }
          // HasArray is switched on once any mapped code has an entity array member.
          if (labelManager != null)
            if (!labelManager.HasArray)
              if (mapping.MapMembers.Any(o => o.IsEntity && o.IsArray))
                labelManager.HasArray = true;
        }

        // Rejects entities whose size is below 5 or whose end lies beyond the buffer: start is
        // moved to the buffer length and null is returned. Because this runs before the switch, no
        // type code is read from such an entity.
        body.Add(Expression.IfThen(Expression.OrElse(Expression.LessThan(paramEntitySize, Expression.Constant(5)), Expression.GreaterThan(paramStart, Expression.ArrayLength(paramBytes))), Expression.Block(Expression.Assign(paramStart, Expression.Property(paramBytes, "Length")), Expression.Return(labelTarget, Expression.Constant(null)))));

        #endregion

        #region GenerationDelegates

        foreach (var access in switchAccess)
        {
          var parameter = Expression.Parameter(access.Key, access.Key.Name);
          // Members are read straight into the typed local, so the same parameter is passed as
          // both outer and inner entity.
          var body_entity = PopulateEntity<T>(parameter, parameter, labelManager, access.Value, paramBytes, paramShift, paramEntitySize, paramStart);

          var ctor = typeof(object[]).GetConstructor(new[] { typeof(int) });
          if (ctor == null)
            return null;
          // Instances come from the type's constructor unless the type declares a static method
          // named New, matched in any case, public or not, which is then called with no arguments
          // instead.
          Expression function = Expression.New(_baseBuilder.GetConstructor(access.Key));

          var method = parameter.Type.GetMethod("New", BindingFlags.IgnoreCase |
                                                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
          if (method != null)
            function = Expression.Call(method);

          // Holds the three arguments for the size-mismatch message.
          var parameters = Expression.Parameter(typeof(object[]), "parameters");
          // Each case creates the entity, fills it, then compares shift with start. If they
          // differ, the message reports the bytes consumed, the declared size and the entity
          // offset, e.g. start 120, size 20 and shift 118 give 18, 20[100], and shift is forced to
          // start. Without a label manager the entity is returned. With one, it is returned only
          // while LabelState is 0; otherwise it is stored in outEntity and control jumps to
          // LabelBottom.
          var createEntity = Expression.Block
          (
            new[] { parameter },
            Expression.Assign(parameter, function),
            body_entity,
            Expression.IfThen(Expression.NotEqual(paramShift, paramStart),
            Expression.Block(new[] { parameters }, Expression.Assign(parameters, Expression.New(ctor, Expression.Constant(3))),
            Expression.Assign(Expression.ArrayAccess(parameters, Expression.Constant(0)), Expression.Convert(Expression.Subtract(paramShift, Expression.Subtract(paramStart, paramEntitySize)), typeof(object))),
            Expression.Assign(Expression.ArrayAccess(parameters, Expression.Constant(1)), Expression.Convert(paramEntitySize, typeof(object))),
            Expression.Assign(Expression.ArrayAccess(parameters, Expression.Constant(2)), Expression.Convert(Expression.Subtract(paramStart, paramEntitySize), typeof(object))),
            Expression.Call(Expression.Constant(_logger), "AddInfo", null, Expression.Constant("Wrong entity size in stream: {0}, the expected size: {1}[{2}]."), Expression.Constant(@"WrongEntitySize\" + access.Value.Name + "(" + access.Value.Code + ")"), parameters), Expression.Assign(paramShift, paramStart))),
            labelManager == null
              ? Expression.Return(labelTarget, Expression.Convert(parameter, paramOutEntity.Type))
              : (Expression)Expression.IfThenElse
              (
                Expression.Equal(labelManager.LabelState, Expression.Constant(0)),
                Expression.Return(labelTarget, Expression.Convert(parameter, paramOutEntity.Type)),
                Expression.Block
                (
                  Expression.Assign(paramOutEntity, parameter),
                  Expression.Goto(labelManager.LabelBottom)
                )
              )
          );
          // The case value is the code as int, matching the int conversion of the switch value.
          switchCases.Add(Expression.SwitchCase(createEntity, Expression.Constant((int)access.Value.Code)));
          typeCount++;
        }

        #endregion
      }
      else
        body.Add(Expression.IfThen(Expression.OrElse(Expression.LessThan(paramEntitySize, Expression.Constant(5)), Expression.GreaterThan(paramStart, Expression.ArrayLength(paramBytes))), Expression.Block(Expression.Assign(paramStart, Expression.Property(paramBytes, "Length")), Expression.Return(labelTarget, Expression.Constant(null)))));

      #region CreateFunc

      // The switch reads the type code two bytes after shift, past the size field. Every case
      // returns or jumps, so only codes absent from codes fall through to the statements after it.
      if (switchCases.Any())
        body.Add
        (
          Expression.Switch
          (
            Expression.Convert(_bindings.BitConverter("ToUint16", paramBytes, Expression.Add(paramShift, Expression.Constant(2))), typeof(int)),
            switchCases.ToArray()
          )
        );
      // Handles unknown codes: it compiles a new reader whose list includes the current code,
      // passes it to setNewFunction and invokes it on the same entity.
      if (setNewFunction != null)
      {
        // types[0] is the code from the stream; the listed codes fill the remaining slots.
        var func = new List<Expression>()
        {
          Expression.Assign(paramTypes, Expression.New(_baseBuilder.GetConstructor<ushort[]>(typeof(int)), Expression.Constant(typeCount)))
        };  
        func.Add(Expression.Assign(Expression.ArrayAccess(paramTypes, Expression.Constant(0)), _bindings.BitConverter("ToUint16", paramBytes, Expression.Add(paramShift, Expression.Constant(2)))));
        var parameters = func;
        
        // The assignments are built at build time with typeCount counting down: for two codes
        // typeCount is 3, so the first code goes to slot 2 and the second to slot 1.
        if (codes != null)
          parameters.AddRange(codes.Distinct().Select(type => Expression.Assign(Expression.ArrayAccess(paramTypes, Expression.Constant(typeCount -= 1)), Expression.Constant(type))));
        // The recursive FuncRead call runs inside the generated code with the same getMapping and
        // setNewFunction, so the new delegate is compiled when the code is first met.
        parameters.Add(Expression.Assign(paramFunc, Expression.Call(Expression.Constant(this), "FuncRead", new[] { typeof(T) }, Expression.Constant(getMapping), Expression.Constant(setNewFunction, typeof(Action<CreateEntity<T>>)), paramTypes)));
        // Calls setNewFunction on its target instance, or statically when it has none.
        parameters.Add(setNewFunction.Target != null ? Expression.Call(Expression.Constant(setNewFunction.Target), setNewFunction.Method, paramFunc) : Expression.Call(setNewFunction.Method, paramFunc));

        if (labelManager == null)
        {
          body.AddRange(parameters);
          // The new reader is invoked with shift, which still holds the entity's first byte, so it
          // rereads size and type; its result is this call's result.
          body.Add(Expression.Return(labelTarget, Expression.Invoke(paramFunc, paramBytes, paramShift)));
        }
        else
        {
          // A new reader is built only when types is still null or its first slot differs from the
          // current code; otherwise the func already held is reused.
          body.Add(Expression.IfThen(Expression.OrElse(Expression.Equal(paramTypes, Expression.Constant(null)), Expression.NotEqual(Expression.ArrayAccess(paramTypes, Expression.Constant(0)), _bindings.BitConverter("ToUint16", paramBytes, Expression.Add(paramShift, Expression.Constant(2))))), Expression.Block(parameters)));
          body.Add(Expression.Assign(paramOutEntity, Expression.Invoke(paramFunc, paramBytes, paramShift)));
          // Returns directly when LabelState is 0; otherwise execution continues to LabelBottom.
          body.Add(Expression.IfThen(Expression.Equal(labelManager.LabelState, Expression.Constant(0)), Expression.Return(labelTarget, paramOutEntity)));
        }
      }

      #endregion

      #region LabelManager

      // Label manager code is spliced in at index 1, after shift is set from start and before the
      // size is read, and its bottom label and switch follow all cases.
      if (labelManager != null)
      {
        body.InsertRange(1, labelManager.GetTop(_baseBuilder));
        body.Add(Expression.Label(labelManager.LabelBottom));
        body.Add(labelManager.GetSwitch());
        variables.AddRange(labelManager.GetVariables());
      }

      #endregion

      // Final return label with a null default, reached when no case or new-reader path returned.
      body.Add(Expression.Label(labelTarget, Expression.Constant(null)));
      Expression block = Expression.Block(variables, body);

      var expression = Expression.Lambda<CreateEntity<T>>(block,
        paramBytes, paramStart);

      // The lambda is logged at the highest script level found, then compiled.
      _baseBuilder.LogScript(maxScriptLevel, "Read", expression);
      return expression.Compile();
    }

    /// <summary>
    /// Builds a new entityType { ... } initializer for a nested message element, mirroring
    /// GetPopulateMembers but producing member bindings instead of statements. Because bindings are
    /// expressions, skip code for unmatched members is collected in list and prepended to the next
    /// binding. Pending offsets are added to shift inside a binding. When member is true, the entry
    /// offset is excluded from the final shift advance.
    /// </summary>
    private Expression GetInitMembers
    (
      ILabelManager labelManager,
      Expression entity,
      Mapping mapping,
      Expression bytes,
      Expression shift,
      Expression start,
      BitMask bitMask,
      Type entityType,
      bool member = false,
      int position = 0
    )
    {
      // Offset on entry, passed to the mask init and subtracted from the last shift advance when
      // member is true.
      var positionStart = position;
      #region Инициализация

      var bindings = new List<MemberBinding>();
      var list = new List<Expression>();

      #endregion

      foreach (var map in mapping.MapMembers)
      {
        #region Найти член сущности

        // Protocol members with no matching entity member are still consumed from the stream, so
        // later offsets stay aligned.
        var member_entity = _baseBuilder.GetMember(entityType, map.Source);
        if (member_entity == null)
        {
          _info("Для сущности {0}({1}) не найден член '{2}' из протокола.", mapping.Name, mapping.Code, map.Source);
          // Without a mask, fixed-width skips only grow position. A string, byte array or message
          // is a flag byte at position and, when set, a length at position + 1 whose two prefix
          // bytes and data are added to shift. E.g. a present 10-byte string adds 12 to shift and
          // 1 to position.
          if (bitMask == null)
            switch (map.SourceType)
            {
              case "boolean":
              case "integer":
              case "double":
              case "datetime":
              case "datetime2":
                position += map.SourceWidth;
                break;
              case "string":
              case "bytearray":
                list.Add(Expression.IfThen(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(2)))));

                position++;
                break;
              default:
                if (map.IsEnum)
                  position += map.SourceWidth;
                else if (map.IsMessage)
                {
                  list.Add(Expression.IfThen(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(2)))));
                  position++;
                }
                break;
            }
          else
            switch (map.SourceType)
            {
              case "boolean":
              case "integer":
              case "double":
              case "datetime":
              case "datetime2":
                // With a mask, each skip runs only if the member's bit is set and moves shift
                // directly; a string there costs 3 plus its length when the flag is set, else 1.
                list.Add(Expression.IfThen(bitMask.GetCondition(map.Index), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth))));
                break;
              case "string":
              case "bytearray":
                var ifThenElse_string = Expression.IfThenElse(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(3))), Expression.AddAssign(shift, Expression.Constant(1)));
                list.Add(Expression.IfThen(bitMask.GetCondition(map.Index), ifThenElse_string));
                break;
              default:
                if (map.IsEnum)
                  list.Add(Expression.IfThen(bitMask.GetCondition(map.Index), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth))));
                else if (map.IsMessage)
                {
                  var ifThenElse_message = Expression.IfThenElse(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(3))), Expression.AddAssign(shift, Expression.Constant(1)));
                  list.Add(Expression.IfThen(bitMask.GetCondition(map.Index), ifThenElse_message));
                }
                break;
            }
          continue;
        }

        #endregion

        var memberType = _baseBuilder.GetMemberType(member_entity);
        // FindBinding gets first try at a direct read at shift + position for the member's type;
        // the fallbacks below cover nullables, entities and messages.
        var bind = _bindings.FindBinding(map, bytes, shift, memberType, position);

        #region Nullable

        // Nullable<T> members are a flag byte followed by the value: if set, the value at position
        // + 1 is read and shift advances by SourceWidth; if not, the result is null. E.g. a 4-byte
        // int? adds 1 to position and 4 to shift only when present, since position is not later
        // grown for nullable maps.
        if (bind == null && map.Nullable && memberType.IsGenericType && (memberType.GetGenericTypeDefinition() == typeof(Nullable<>)))
        {
          bind = _bindings.FindBinding(map, bytes, shift, memberType.GetGenericArguments()[0], position + 1);
          var parameter = Expression.Parameter(memberType, memberType.Name);
          bind = Expression.Condition(_bindings.Boolean(bytes, shift, typeof(bool), position++), Expression.Block(new[] { parameter }, Expression.Assign(parameter, Expression.Convert(bind, memberType)), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth)), parameter), Expression.Constant(null, memberType));
        }

        #region Другие сущности и Массивы

        if (bind == null)
          if (map.SourceType == "entity")
          {
            // Child entities are read through the label manager; position is then reset, to -1
            // after an array and 0 after a single entity, so earlier offsets are not counted
            // again.
            bind = map.IsArray
              ? _bindings.ListOfEntities(labelManager, entity, Expression.PropertyOrField(entity, member_entity.Name), memberType, bytes, shift, start, position)
              : _bindings.Entity(labelManager, entity, member_entity.Name, memberType, bytes, shift, start, position);
            position = map.IsArray ? -1 : 0;
          }
          else
          {
            if (map.IsMessage)
            {
              Mapping type;
              // A message whose referenced type is missing from References gets no binding and
              // fails below.
              if (mapping.References.TryGetValue(map.ShortTypeName, out type))
              {
                // The element type is taken from an array or, for other collections, from the Item
                // indexer.
                var type_e = memberType.GetElementType() ?? memberType.GetProperty(@"Item").PropertyType;
                var bitMask_e = type.UseMask ? new BitMask(type.MapMembers.Count) : null;
                // The element reader starts at position + 1, after the presence flag, or at 1 when
                // the element has its own mask.
                var init_e = GetInitMembers(labelManager, entity, type, bytes, shift, start, bitMask_e, type_e, true, bitMask_e == null ? position + 1 : 1);
                bind = _bindings.Message(bytes, shift, null, memberType, bitMask_e, init_e, position);
              }
            }
          }

        #endregion

        #endregion

        // An unbindable member stops the whole build with an exception naming the entity, member,
        // source type, width and target type.
        if (bind == null)
          throw new Exception(string.Format(@"Ошибка десериализации сущности: '{0}'. Для члена '{1}'  не удалось связать тип источник '{2}'({3}) и тип получатель '{4}'.", entityType.Name, member_entity.Name, map.SourceType, map.SourceWidth, memberType));

        if (bitMask == null)
        {
          // Nullable members already counted their flag byte; their width was added to shift only
          // when present.
          if (!map.Nullable)
            position += map.SourceWidth;
          // The last member commits the pending offset into shift, e.g. in a nested call entered
          // at 3 with two 4-byte members, position reaches 11 and shift advances by 8.
          if (map.IsLast && position != 0)
          {
            var value = Expression.Parameter(memberType, map.Source);
            bind = Expression.Block(new[] { value }, Expression.Assign(value, bind), Expression.AddAssign(shift, Expression.Constant(position - (member ? positionStart : 0))), value);
            position = 0;
          }
          // Pending skips from unmatched members before this one run inside this member's binding,
          // ahead of its read.
          if (list.Any())
          {
            list.Add(bind);
            bind = Expression.Block(list);
            list.Clear();
          }
          bindings.Add(Expression.Bind(member_entity, bind));
          continue;
        }
        else
        {
          // In mask mode a member is read only if its bit is set; otherwise it gets its default
          // value or null. Any pending position is added to shift on both branches and then
          // restarts at 0, e.g. width 4 with position 2 adds 6 when set and 2 when not.
          var condition = bitMask.GetCondition(map.Index);
          var value = Expression.Parameter(memberType, member_entity.Name);
          Expression confault = memberType.IsValueType ? Expression.Constant(Activator.CreateInstance(memberType), memberType) : Expression.Constant(null, memberType);
          if (position != 0)
            confault = Expression.Block(Expression.AddAssign(shift, Expression.Constant(position)), confault);
          Expression reassignment = Expression.Condition(condition, Expression.Block(new[] { value }, Expression.Assign(value, bind), Expression.AddAssign(shift, Expression.Constant((map.Nullable ? 0 : map.SourceWidth) + position)), value), confault);

          if (list.Any())
          {
            list.Add(reassignment);
            reassignment = Expression.Block(list);
            list.Clear();
          }

          // For the first member, SerializeMask is bound from a mask array of bitMask.Size, and
          // the mask init at positionStart runs ahead of the member read, before any bit condition
          // is tested.
          if (map.IsFirst)
          {
            var size = _bindings.Array(Expression.Constant(bitMask.Size), bytes, shift, position);
            // Requires entityType to declare SerializeMask as a field or property, public or not;
            // otherwise indexing the empty result throws.
            var mask = entityType.GetMember(@"SerializeMask", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)[0];
            bindings.Add(Expression.Bind(mask, size));
            reassignment = Expression.Block(bitMask.GetInitDeserialization(bytes, shift, positionStart), reassignment);
          }
          bindings.Add(Expression.Bind(member_entity, reassignment));
          position = 0;
        }
      }

      // Skips or offsets left after the last matched member are attached to the last binding: its
      // value is stored in LastValue, the skips and the shift advance run, and the value is
      // returned. With no bindings there is nothing to attach them to, and they are not emitted.
      if (list.Any() || position > 0)
      {
        var lastAssignment = bindings.LastOrDefault() as MemberAssignment;
        if (lastAssignment != null)
        {
          bindings.Remove(lastAssignment);
          var value = Expression.Parameter(lastAssignment.Expression.Type, "LastValue");
          list.Insert(0, Expression.Assign(value, lastAssignment.Expression));
          if (position > 0)
            list.Add(Expression.AddAssign(shift, Expression.Constant(position)));
          list.Add(value);
          bindings.Add(lastAssignment.Update(Expression.Block(new[] { value }, list)));
        }
      }

      // Needs a parameterless constructor on entityType; the bindings run in list order.
      return Expression.MemberInit(Expression.New(entityType), bindings);
    }

    /// <summary>
    /// Produces the statements that read each mapped member into an existing entity, advancing
    /// shift as it goes. Unlike GetInitMembers it can assign members directly, so skips are
    /// standalone statements and any trailing offset is added to shift at the end.
    /// </summary>
    private List<Expression> GetPopulateMembers<T>
    (
      ILabelManager labelManager,
      Mapping mapping,
      Expression bytes,
      Expression shift,
      BitMask bitMask,
      Expression entity,
      Expression start,
      int position = 0
    )
    {
      var result = new List<Expression>();
      foreach (var map in mapping.MapMembers)
      {
        #region Найти член сущности

        // Protocol members with no entity member are skipped in the stream as in GetInitMembers,
        // except for masked messages handled below.
        var member_entity = _baseBuilder.GetMember(entity.Type, map.Source);
        if (member_entity == null)
        {
          _info("Для сущности {0}({1}) не найден член '{2}' из протокола.", mapping.Name, mapping.Code, map.Source);
          if(bitMask == null)
            switch (map.SourceType)
            {
              case "boolean":
              case "integer":
              case "double":
              case "datetime":
              case "datetime2":
                position += map.SourceWidth;
                break;
              case "string":
              case "bytearray":
                result.Add(Expression.IfThen(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(2)))));

                position++;
                break;
              default:
                if (map.IsEnum)
                  position += map.SourceWidth;
                else if (map.IsMessage)
                {
                  result.Add(Expression.IfThen(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(2)))));
                  position++;
                }
                break;
            }
          else
            switch (map.SourceType)
            {
              case "boolean":
              case "integer":
              case "double":
              case "datetime":
              case "datetime2":
                result.Add(Expression.IfThen(bitMask.GetCondition(map.Index), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth))));
                break;
              case "string":
              case "bytearray":
                var ifThenElse_string = Expression.IfThenElse(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.AddAssign(shift, Expression.Add(Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(3))), Expression.AddAssign(shift, Expression.Constant(1)));
                result.Add(Expression.IfThen(bitMask.GetCondition(map.Index), ifThenElse_string));
                break;
              default:
                if (map.IsEnum)
                  result.Add(Expression.IfThen(bitMask.GetCondition(map.Index), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth))));
                else if (map.IsMessage)
                {
                  // A masked message that is set and present advances by position + 3 + length;
                  // set but absent advances position + 1; when the mask bit is clear it does not
                  // advance.
                  var inner = Expression.Condition(_bindings.Boolean(bytes, shift, typeof(bool), position), Expression.Add(Expression.Convert(_bindings.BitConverter("ToInt16", bytes, shift, position + 1), typeof(int)), Expression.Constant(position + 3)), Expression.Constant(position + 1));
                  var ifThenElse_message = Expression.IfThen(bitMask.GetCondition(map.Index), Expression.AddAssign(shift, inner));
                  result.Add(ifThenElse_message);
                }
                break;
            }
          continue;
        }

        #endregion

        var memberType = _baseBuilder.GetMemberType(member_entity);
        var bind = _bindings.FindBinding(map, bytes, shift, memberType, position);

        #region Nullable

        if (bind == null && map.Nullable && memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
          bind = _bindings.FindBinding(map, bytes, shift, memberType.GetGenericArguments()[0], position + 1);
          var parameter = Expression.Parameter(memberType, memberType.Name);
          bind = Expression.Condition(_bindings.Boolean(bytes, shift, typeof(bool), position++), Expression.Block(new[] { parameter }, Expression.Assign(parameter, Expression.Convert(bind, memberType)), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth)), parameter), Expression.Constant(null, memberType));
        }

        #region Другие сущности и Массивы

        if (bind == null)
          if (map.SourceType == "entity")
          {
            bind = map.IsArray
              ? _bindings.ListOfEntities(labelManager, entity, Expression.PropertyOrField(entity, member_entity.Name), memberType, bytes, shift, start, position)
              : _bindings.Entity(labelManager, entity, member_entity.Name, memberType, bytes, shift, start, position);
            position = map.IsArray ? -1 : 0;
          }
          else
          {
            if (map.IsMessage)
            {
              Mapping type;
              if (mapping.References.TryGetValue(map.ShortTypeName, out type))
              {
                var type_e = memberType.GetElementType() ?? memberType.GetProperty(@"Item").PropertyType;
                var bitMask_e = type.UseMask ? new BitMask(type.MapMembers.Count) : null;
                var init_e = GetInitMembers(labelManager, entity, type, bytes, shift, start, bitMask_e, type_e, true, bitMask_e == null ? position + 1 : 1);
                bind = _bindings.Message(bytes, shift, Expression.PropertyOrField(entity, member_entity.Name), memberType, bitMask_e, init_e, position);
                if (bitMask_e != null)
                  position = -1;
              }
            }
          }

        #endregion

        #endregion

        if (bind == null)
          throw new Exception(String.Format(@"Ошибка десериализации сущности: '{0}'. Для члена '{1}'  не удалось связать тип источник '{2}'({3}) и тип получатель '{4}'.", entity.Type.Name, member_entity.Name, map.SourceType, map.SourceWidth, memberType));

        if (bitMask == null)
        {
          var field = member_entity as FieldInfo;
          // Void bindings write the member themselves; readonly fields cannot be assigned, so
          // their binding is only evaluated; otherwise the result is assigned to the member.
          if (bind.Type == typeof(void) || (field != null && field.IsInitOnly))
            result.Add(bind);
          else
            result.Add(Expression.Assign(Expression.PropertyOrField(entity, member_entity.Name), bind));
          if (!map.Nullable)
            position += map.SourceWidth;
        }
        else
        {
          var condition = bitMask.GetCondition(map.Index);
          // When no offset is pending, an unset bit needs no shift change; otherwise the pending
          // offset is added on both branches so the cursor stays aligned, and position then
          // restarts at 0.
          if (position == 0)
            if (bind.Type == typeof(void))
              result.Add(Expression.IfThen(condition, Expression.Block(bind, Expression.AddAssign(shift, Expression.Constant(map.SourceWidth + position)))));
            else
              result.Add(Expression.IfThen(condition, Expression.Block(Expression.Assign(Expression.PropertyOrField(entity, member_entity.Name), bind), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth + position)))));
          else
            if(bind.Type == typeof(void))
            result.Add(Expression.IfThenElse(condition, Expression.Block(bind, Expression.AddAssign(shift, Expression.Constant(map.SourceWidth + position))), Expression.AddAssign(shift, Expression.Constant(position))));
          else
            result.Add(Expression.IfThenElse(condition, Expression.Block(Expression.Assign(Expression.PropertyOrField(entity, member_entity.Name), bind), Expression.AddAssign(shift, Expression.Constant(map.SourceWidth + position))), Expression.AddAssign(shift, Expression.Constant(position))));
          position = 0;
        }
      }
      // Without a mask, offsets still pending after the last member are committed once here, e.g.
      // three 4-byte ints read from position 5 add 17.
      if (position != 0 && bitMask == null)
        result.Add(Expression.AddAssign(shift, Expression.Constant(position)));
      return result;
    }

    #endregion
  }
}
