/*
 * Compiles, from a Mapping, a diagnostic delegate that walks a serialized message and returns a
 * text report of its bytes and decoded members, not the entity itself. AnalyzeEntity sets up the
 * lambda and a header, and GetPopulateMembers emits the per-member report statements. When a
 * member is a referenced nested message, the work passes to GetInitMembers, which builds a
 * recursive MemberInit that decodes it. The ref parameter shift is the read offset committed at
 * run time, while the build-time integer position holds fixed-width bytes read relative to shift
 * but not yet added to it. Variable-length fields must advance shift at run time, since their
 * length is known only from the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using NetProtocol.Interfaces;
using NetProtocol.Delegates;
using NetProtocol.Entities;

namespace NetProtocol.Managers
{
    /// <summary>
    /// Строитель основанный на анализе исходных данных.
    /// </summary>
    internal sealed class AnalyzeBuilder : IAnalyzeBuilder
    {
        /// <summary>
        /// Хранит экземпляр интерфейса <see cref="ILogger"/>.
        /// </summary>
        private readonly ILogger _logger = Logger.Instace;
        /// <summary>
        /// Хранит контракт доступа к базовой сущности построителя типов.
        /// </summary>
        private readonly IBaseBuilder _baseBuilder = Managers.BaseBuilder.Instance;
        /// <summary>
        /// Хранит экземпляр интерфейса <see cref="IBindings"/>.
        /// </summary>
        private readonly IBindings _bindings = new Bindings();
        /// <summary>
        /// Выполняет формирование лямба выражения анализа байт по переданному маппингу.
        /// </summary>
        /// <typeparam name="T">Тип полезной нагрузки, составляющая тело сообщения, экстрактор десериализации в тип которой должен быть скомпилирован.</typeparam>
        /// <param name="mapping">Маппинг</param>
        /// <returns>Скомпилированый делегат для текущего типа полезной нагрузки.</returns>
        public AnalyzeEntity AnalyzeEntity<T>(Mapping mapping)
        {
            BitMask bitMask = null;
            // Starts past the entity type header; for example EntityTypeSize 2 with both mask
            // flags set gives 4. It goes to GetPopulateMembers by value, so changes made there do
            // not flow back here.
            var position = _baseBuilder.EntityTypeSize;
            if (mapping.HasFakeMask)
            {
                ++position;
            }
            if (mapping.UseMask)
            {
                // One bit per mapped member, addressed by MapMember.Index; a null mask selects the
                // no-mask paths in both helpers.
                bitMask = new BitMask(mapping.MapMembers.Count, false);
                ++position;
            }
            var fingerType = typeof(T);
            var mappingType = _baseBuilder.GetMainType(mapping.Name);
            var bytes = Expression.Parameter(typeof(Byte[]), "bytes");
            // shift is passed by reference, so the advances made inside the delegate are visible
            // to its caller.
            var shift = Expression.Parameter(typeof(Int32).MakeByRefType(), "shift");
            var stringBuilder = Expression.Parameter(typeof(StringBuilder), "stringBuilder");
            var startPosition = Expression.Parameter(typeof(Int32), "startPosition");
            var entity = Expression.Parameter(mappingType, "entity");
            // Either direction of assignability is accepted, so T may be a base or a derived type
            // of the mapped entity; unrelated types fail at build time rather than when the
            // delegate runs.
            var flag = fingerType.IsAssignableFrom(mappingType) || mappingType.IsAssignableFrom(fingerType);
            if (flag == false) throw new Exception($"Типы: '{mappingType}' и '{fingerType}' несовместимы.");
            // Member statements are generated first so that the header and mask setup can be
            // inserted in front of them.
            var populates = GetPopulateMembers(mapping, bytes, shift, bitMask, entity, mappingType, stringBuilder, startPosition, position);
            var variables = new List<ParameterExpression> { stringBuilder, startPosition };
            if (bitMask != null)
            {
                variables.AddRange(bitMask.GetVariables());
                // Mask bits are decoded from EntityTypeSize + 1 before any member statement runs,
                // because masked conditions read these variables; the three inserts below push
                // this statement down to index 3.
                populates.Insert(0, bitMask.GetInitDeserialization(
                  bytes, shift, _baseBuilder.EntityTypeSize + 1 /*Index*/));
            }
            var stringBuilderCtor = typeof (StringBuilder).GetConstructor(new Type[0]);
            if (stringBuilderCtor == null) throw new Exception("Не найден конструктор для типа 'StringBuilder' без параметров.");
            // Must stay at index 0, because the header calls inserted at indices 1 and 2 append to
            // this builder.
            populates.Insert(0, Expression.Assign(stringBuilder, Expression.New(stringBuilderCtor)));
            // Builds the ruler '00-01-02-...-31' in the same 'XX-XX' layout that
            // BitConverter.ToString produces, so the byte dump printed under it lines up with byte
            // indices.
            var commonFormat = Enumerable.Range(0, 32).Select(o => (o % 100).ToString("D2")).Aggregate((o, n) => o + "-" + n);
            // The dump starts two bytes before shift and uses the Int16 stored there as its
            // length; for example, shift 2 with bytes 0-1 decoding to 10 dumps ten bytes from
            // index 0. A negative or too large length makes BitConverter throw, and no try block
            // surrounds this call.
            populates.Insert(1, Expression.Call(stringBuilder, "AppendFormat", null,
                Expression.Constant("        '{0}'\r\nbytes = '{1}'\r\nbytes.length = '{2}'"),
                Expression.Convert(Expression.Constant(commonFormat), typeof(Object)),
                Expression.Convert(Expression.Call(typeof(BitConverter), "ToString", null, bytes, Expression.Add(shift, Expression.Constant(-2)), Expression.Convert(Expression.Call(typeof(BitConverter), "ToInt16", null, bytes, Expression.Add(shift, Expression.Constant(-2))), typeof(Int32))), typeof(Object)),
                Expression.Convert(Expression.Property(bytes, "Length"), typeof(Object))));
            // The mapping text is interpolated now and fixed in the compiled delegate, while {0}
            // and {1} stay placeholders because they sit in the non-interpolated part; braces
            // inside the mapping text would break AppendFormat. The two bytes shown, as hex and as
            // a UInt16, end just before shift + position.
            populates.Insert(2, Expression.Call(stringBuilder, "AppendFormat", null,
                                      Expression.Constant($"\r\nmapping:{mapping}" + "\r\ntype = '{0}'({1})"),
                                      Expression.Convert(
                                          Expression.Call(typeof(BitConverter), "ToString", null, bytes,
                                              Expression.Add(shift, Expression.Constant(position - 2)),
                                              Expression.Constant(2)), typeof(Object)),
                                      Expression.Convert(
                                          Expression.Call(typeof(BitConverter), "ToUInt16", null, bytes,
                                              Expression.Add(shift, Expression.Constant(position - 2))), typeof(Object))));
            // As the block's last expression, this ToString call is the value the compiled
            // delegate returns.
            populates.Add(Expression.Call(stringBuilder, "ToString", Type.EmptyTypes));
            var block = Expression.Block(variables, populates);
            var lambda = Expression.Lambda<AnalyzeEntity>(block, bytes, shift);
            // The tree is handed to LogScript under the 'Analyze' label, with mapping.LogScripts,
            // before it is compiled.
            _baseBuilder.LogScript(mapping.LogScripts, "Analyze", lambda);
            return lambda.Compile();
        }
        /// <summary>
        /// Выполняет формирование инициализации членов сущности на основании переданного маппинга.
        /// </summary>
        /// <param name="mapping">Маппинг.</param>
        /// <param name="bytes">Параметр байтовой последовательности.</param>
        /// <param name="shift">Параметр смещения.</param>
        /// <param name="bitMask">Битовая маска сериализации сообщения.</param>
        /// <param name="entityType">Тип сущности инициализатора.</param>
        /// <param name="member">Признак, установа ли инициализация сущности в члене.</param>
        /// <param name="position">Ссылка на член смещения.</param>
        /// <returns>Выражение инициализации сущности.</returns>
        private Expression GetInitMembers(Mapping mapping, Expression bytes, Expression shift, BitMask bitMask, Type entityType, Boolean member = false, Int32 position = 0)
        {
            // Kept so that a nested call (member true) commits only the bytes of its own members
            // to shift, excluding the offset it was entered with.
            var startPosition = position;
            var bindings = new List<MemberBinding>();
            // Collects run-time skip statements for unmapped members; they are put in front of the
            // next mapped member's expression so they run just before its read.
            var variables = new List<Expression>();
            foreach (var mapMember in mapping.MapMembers)
            {
                // A null member means the source field has no counterpart on the entity type, but
                // its bytes still have to be stepped over.
                var info = _baseBuilder.GetMember(entityType, mapMember.Source);
                if (info == null)
                {
                    if (bitMask == null)
                        // не члены - считаем длинну типа
                        switch (mapMember.SourceType)
                        {
                            case "boolean":
                            case "integer":
                            case "double":
                            case "datetime":
                            case "datetime2":
                                // Fixed-width unmapped field: no code is emitted, its width is
                                // only folded into the build-time offset.
                                position += mapMember.SourceWidth;
                                break;
                            case "string":
                            case "bytearray":
                                // Variable-length layout is a presence byte at position, a UInt16
                                // length at position + 1, then the data; when present, shift jumps
                                // over length + 2 and the presence byte is counted into position
                                // below. A present 5-byte string advances shift by 7 and position
                                // by 1.
                                variables.Add(
                                    Expression.IfThen(
                                        _bindings.Boolean(bytes, shift, typeof(Boolean), position),
                                        Expression.AddAssign(shift,
                                            Expression.Add(
                                                Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift,
                                                    position + 1), typeof(Int32)),
                                                Expression.Constant(2)))));
                                ++position;
                                break;
                            default:
                                if (mapMember.IsEnum)
                                {
                                    position += mapMember.SourceWidth;
                                }
                                else
                                {
                                    if (mapMember.IsMessage)
                                    {
                                        // Unmapped nested messages use the same presence, length
                                        // and data layout as strings.
                                        variables.Add(
                                            Expression.IfThen(
                                                _bindings.Boolean(bytes, shift, typeof(Boolean), position),
                                                Expression.AddAssign(shift,
                                                    Expression.Add(
                                                        Expression.Convert(
                                                            _bindings.BitConverter("ToUInt16", bytes, shift,
                                                                position + 1),
                                                            typeof(Int32)),
                                                        Expression.Constant(2)))));
                                        ++position;
                                    }
                                }
                                break;
                        }
                    else
                    {
                        switch (mapMember.SourceType)
                        {
                            case "boolean":
                            case "integer":
                            case "double":
                            case "datetime":
                            case "datetime2":
                                // With a mask, position is not advanced for unmapped fields; a
                                // field consumes its width at run time only when its mask bit is
                                // set.
                                variables.Add(Expression.IfThen(bitMask.GetCondition(mapMember.Index), Expression.AddAssign(shift, Expression.Constant(mapMember.SourceWidth))));
                                break;
                            case "string":
                            case "bytearray":
                                // When its mask bit is set, the presence byte decides the size:
                                // true skips presence byte, 2-byte length and data (length + 3),
                                // false skips only the presence byte.
                                var longerBytes = Expression.IfThenElse(
                                    _bindings.Boolean(bytes, shift, typeof(Boolean), position),
                                    Expression.AddAssign(shift,
                                        Expression.Add(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1),
                                            Expression.Constant(3))),
                                    Expression.AddAssign(shift, Expression.Constant(1)));
                                variables.Add(Expression.IfThen(bitMask.GetCondition(mapMember.Index), longerBytes));
                                break;
                            default:
                                // Если enum
                                if (mapMember.IsEnum)
                                {
                                    variables.Add(Expression.IfThen(bitMask.GetCondition(mapMember.Index),
                                        Expression.AddAssign(shift, Expression.Constant(mapMember.SourceWidth))));
                                }
                                else if (mapMember.IsMessage)
                                {
                                    // Masked unmapped messages follow the same size rule as masked
                                    // strings.
                                    var messageBytes = Expression.IfThenElse(
                                        _bindings.Boolean(bytes, shift, typeof(Boolean), position),
                                        Expression.AddAssign(shift,
                                            Expression.Add(_bindings.BitConverter("ToUInt16", bytes, shift, position + 1), Expression.Constant(3))),
                                        Expression.AddAssign(shift, Expression.Constant(1)));
                                    variables.Add(Expression.IfThen(bitMask.GetCondition(mapMember.Index), messageBytes));
                                }
                                break;
                        }
                    }
                }
                // член не установлен
                if (info == null)
                {
                    continue;
                }
                var memberType = _baseBuilder.GetMemberType(info);
                // The read is built at shift + position; a null result means no binding exists for
                // this pair of source and member types.
                var expression = _bindings.FindBinding(mapMember, bytes, shift, memberType, position);
                // Может быть это сообщение и мы можем найти его в справочнике
                if (expression == null && mapMember.IsMessage && mapping.References.TryGetValue(mapMember.ShortTypeName, out Mapping refMap))
                {
                    // A referenced message is decoded per item: the item type is the array element
                    // type or, failing that, the type of the Item indexer.
                    var itemType = memberType.GetElementType() ?? memberType.GetProperty("Item").PropertyType;
                    // The nested call runs without a mask, starts after the presence byte at
                    // position, and passes member true so its final shift commit leaves out that
                    // starting offset.
                    var childExpression = GetInitMembers(refMap, bytes, shift, null, itemType, true, position + 1);
                    expression = _bindings.Message(bytes, shift, null, memberType, null, childExpression, position);
                }
                // Reaching here with no expression stops the whole build, naming the entity, the
                // member and both types.
                if (expression == null)
                    throw new Exception($"Ошибка десериализации сущности: '{entityType.Name}'. Для члена '{info.Name}'  не удалось связать тип источник '{mapMember.SourceType}'({mapMember.SourceWidth}) и тип получатель '{memberType}'.");
                if (bitMask == null)
                {
                    // Without a mask every mapped field is read at a fixed offset from an
                    // unchanged shift, so only position grows.
                    position += mapMember.SourceWidth;
                    // The last member commits the whole offset after its read: a top-level call
                    // from 0 with widths 4 and 8 adds 12, and a nested call entered at 5 with
                    // widths 4 and 2 reaches 11 and adds 11 - 5 = 6.
                    if (mapMember.IsLast && position != 0)
                    {
                        var outVariable = Expression.Parameter(memberType, mapMember.Source);
                        expression = Expression.Block(new[] { outVariable }, Expression.Assign(outVariable, expression),
                            Expression.AddAssign(shift, Expression.Constant(position - (member ? startPosition : 0))),
                            outVariable);
                    }
                    // Pending skips go in front, and the block still yields the member value
                    // because a block's value is its last expression.
                    if (variables.Any())
                    {
                        variables.Add(expression);
                        expression = Expression.Block(variables);
                        variables.Clear();
                    }
                    bindings.Add(Expression.Bind(info, expression));
                }
                else
                {
                    // With a mask each member is optional, and its bytes are consumed as soon as
                    // it is read.
                    var condition = bitMask.GetCondition(mapMember.Index);
                    var outVariable = Expression.Parameter(memberType, info.Name);
                    // Absent members get the default of a value type or null otherwise.
                    Expression @default = Expression.Constant(memberType.IsValueType
                        ? Activator.CreateInstance(memberType)
                        : null, memberType);
                    // A leftover offset, such as the header offset before the first mapped member,
                    // is consumed even when the member is absent so later reads stay aligned.
                    if (position != 0)
                    {
                        @default =
                            Expression.Block(Expression.AddAssign(shift, Expression.Constant(position)), @default);
                    }
                    // When present, the member is read at shift + position and shift then advances
                    // by width + position; position 2 with width 4 advances it by 6.
                    expression = Expression.Condition(condition,
                        Expression.Block(new[] { outVariable }, Expression.Assign(outVariable, expression),
                            Expression.AddAssign(shift,
                                Expression.Constant(mapMember.SourceWidth + position)), outVariable), @default);
                    if (variables.Any())
                    {
                        variables.Add(expression);
                        expression = Expression.Block(variables);
                        variables.Clear();
                    }
                    // The first member also binds the non-public SerializeMask property to an
                    // array of bitMask.Size built from the stream, and decodes the mask variables
                    // at EntityTypeSize + 1 before its own condition is checked; the SerializeMask
                    // binding precedes this member's binding.
                    if (mapMember.IsFirst)
                    {
                        var createSerializeArray = _bindings.Array(Expression.Constant(bitMask.Size), bytes, shift, position);
                        var serializeMask = entityType.GetProperty("SerializeMask", BindingFlags.NonPublic | BindingFlags.Instance);
                        bindings.Add(Expression.Bind(serializeMask, createSerializeArray));
                        expression = Expression.Block(
                            bitMask.GetInitDeserialization(bytes, shift, _baseBuilder.EntityTypeSize + 1 /*Index*/),
                            expression);
                    }
                    bindings.Add(Expression.Bind(info, expression));
                    // The offset is now part of shift, so the next member reads relative to the
                    // new shift.
                    position = 0;
                }
            }
            // Bindings run in list order on a new instance, so the reads follow mapping order as
            // the shift bookkeeping needs; Expression.New requires a parameterless constructor on
            // entityType.
            return Expression.MemberInit(Expression.New(entityType), bindings);
        }
        /// <summary>
        /// Выполняет формирование коллекции членов типа полезной нагрузки формирователя для сущности маппинга.
        /// </summary>
        /// <param name="mapping">Маппинг.</param>
        /// <param name="bytes">Параметр байтовой последовательности сообщения.</param>
        /// <param name="shift">Параметр смещения.</param>
        /// <param name="bitMask">Битовая маска сериализации.</param>
        /// <param name="entity">Объект сериализации.</param>
        /// <param name="entityType">Тип объекта сеаиализации.</param>
        /// <param name="sb">Параметр билдера строк.</param>
        /// <param name="startPosition">Параметр, хранящий начальную позицию в массиве байт, которые десериализуют текущий член.</param>
        /// <param name="position">Ссылка на член смещения.</param>
        /// <returns>Коллекцию членов.</returns>
        private List<Expression> GetPopulateMembers(Mapping mapping, Expression bytes, Expression shift, BitMask bitMask, Expression entity, Type entityType, Expression sb, Expression startPosition, Int32 position = 0)
        {
            // Statements run in order inside the analyzer block; mapped members never advance
            // shift here, only the final step does.
            var populateBytes = new List<Expression>();
            foreach (var mapMember in mapping.MapMembers)
            {
                var info = _baseBuilder.GetMember(entityType, mapMember.Source);
                if (info == null)
                {
                    if (bitMask == null)
                        // не члены - считаем длинну типа
                        switch (mapMember.SourceType)
                        {
                            case "boolean":
                            case "integer":
                            case "double":
                            case "datetime":
                            case "datetime2":
                                position += mapMember.SourceWidth;
                                break;
                            case "string":
                            case "bytearray":
                                // The presence byte of an unmapped variable field is counted in
                                // position; when present, shift moves past the prefix and data.
                                populateBytes.Add(
                                    Expression.IfThen(
                                        _bindings.Boolean(bytes, shift, typeof(Boolean), position),
                                        Expression.AddAssign(shift,
                                            Expression.Add(
                                                Expression.Convert(_bindings.BitConverter("ToUInt16", bytes, shift,
                                                    position + 1), typeof(Int32)),
                                                Expression.Constant(2)))));
                                ++position;
                                break;
                            // Unmapped enums only add their width; unmapped members of any other
                            // kind add neither an offset nor a statement.
                            default:
                                // Если enum
                                if (mapMember.IsEnum)
                                {
                                    position += mapMember.SourceWidth;
                                }
                                else if (!mapMember.IsMessage) continue;
                                break;
                        }
                    else
                    {
                        // In mask mode every unmapped member is dropped without any accounting for
                        // its bytes.
                        switch (mapMember.SourceType)
                        {
                            case "boolean":
                            case "integer":
                            case "double":
                            case "datetime":
                            case "datetime2":
                            case "string":
                            case "bytearray":
                                continue;
                            default:
                                if (mapMember.IsEnum || !mapMember.IsMessage)
                                {
                                    continue;
                                }
                                break;
                        }
                    }
                }
                // член не установлен
                if (info == null)
                {
                    continue;
                }
                var memberType = _baseBuilder.GetMemberType(info);
                // The value expression reads at shift + position, the same offset that
                // startPosition records below.
                var bindingExpression = _bindings.FindBinding(mapMember, bytes, shift, memberType, position);
                // Может быть это сообщение и мы можем найти его в справочнике
                if (bindingExpression == null && mapMember.IsMessage && mapping.References.TryGetValue(mapMember.ShortTypeName, out Mapping refMap))
                {
                    var itemType = memberType.GetElementType() ?? memberType.GetProperty("Item").PropertyType;
                    // Referenced nested messages are decoded through GetInitMembers, without a
                    // mask, starting after the presence byte.
                    var childExpression = GetInitMembers(refMap, bytes, shift, null, itemType, true, position + 1);
                    bindingExpression = _bindings.Message(bytes, shift, null, memberType, null, childExpression, position);
                }
                if (bindingExpression == null)
                    throw new Exception($"Ошибка десериализации сущности: '{entityType.Name}'. Для члена '{info.Name}'  не удалось связать тип источник '{mapMember.SourceType}'({mapMember.SourceWidth}) и тип получатель '{memberType}'.");
                if (bitMask == null)
                {
                    var exception = Expression.Parameter(typeof(Exception), "exception");
                    // startPosition is a block variable shared by all members; it marks where this
                    // member's bytes begin for both the range label and the hex dump.
                    populateBytes.Add(Expression.Assign(startPosition, Expression.Add(shift, Expression.Constant(position))));
                    // Index and name are fixed at build time; braces in them are harmless because
                    // Append does no formatting.
                    populateBytes.Add(Expression.Call(sb, "Append", null, Expression.Convert(Expression.Constant($"\r\n{mapMember.Index}. {info.Name} = "), typeof(Object))));
                    // Each member line reads 'value'(start->end) with an inclusive end: shift 10,
                    // position 4 and width 4 give (14->17). A decoding failure is caught and
                    // written as startPosition, the exception and its stack trace, so the report
                    // goes on with the next member.
                    populateBytes.Add(Expression.TryCatch(Expression.Block(
                        Expression.Call(sb, "AppendFormat", null,
                            Expression.Constant("'{0}'({1}->{2})"),
                            Expression.Convert(bindingExpression, typeof(Object)),
                            Expression.Convert(startPosition, typeof(Object)),
                            Expression.Convert(Expression.Add(shift, Expression.Constant(position + mapMember.SourceWidth - 1)), typeof(Object)))),
                        Expression.Catch(exception, Expression.Call(sb, "AppendFormat", null,
                            Expression.Constant($"\r\nstartPosition = '{{0}}'\r\n{{1}}\r\n{{2}}\r\n"),
                            Expression.Convert(startPosition, typeof(Object)),
                            Expression.Convert(exception, typeof(Object)),
                            Expression.Convert(Expression.Property(exception, "StackTrace"), typeof(Object))))));
                    // The raw bytes follow: the length is (shift + position + width) -
                    // startPosition, which equals the width, so the example above prints four
                    // bytes from index 14. Doubled braces keep {0} a placeholder beside the
                    // baked-in width.
                    populateBytes.Add(Expression.Call(sb, "AppendFormat", null, Expression.Constant($" '{mapMember.SourceWidth}'=[{{0}}]"),
                        Expression.Convert(
                            Expression.Call(typeof(BitConverter), "ToString", null, bytes, startPosition,
                                Expression.Subtract(Expression.Add(shift, Expression.Constant(position + mapMember.SourceWidth)), startPosition)), typeof(Object))));
                    // Moves the build-time offset to the start of the next member.
                    position += mapMember.SourceWidth;
                }
                else
                {
                    // In mask mode a mapped member gets no report statement; only position is
                    // reset.
                    var condition = bitMask.GetCondition(mapMember.Index);
                    position = 0;
                }
            }
            // Without a mask all fixed offsets reach shift in one step at the end, leaving it past
            // the member data for the caller; in mask mode nothing is added here.
            if (position != 0 && bitMask == null)
            {
                populateBytes.Add(Expression.AddAssign(shift, Expression.Constant(position)));
            }
            return populateBytes;
        }
    }
}
