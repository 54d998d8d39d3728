/*
 * Builds compiled delegates from expression trees that compare or copy two instances of the entity
 * type described by a Mapping, and sets up the bit positions used by per-member masks. Equals and
 * Copy follow the same path: resolve the entity type from mapping.Name through
 * BaseBuilder.GetMainType, declare the lambda parameters and block locals, add one expression per
 * mapped member, pass the tree to LogScript, then compile it. Each call rebuilds and recompiles,
 * so callers are expected to keep the returned delegate. InitMask works by reflection on T
 * instead, writing static bit-byte and bit-mask members and optionally returning C# source text.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
	/// <summary>
	/// Построитель специальных выражений (в основном для Copy, Equals)
	/// </summary>
	internal sealed class CommonBuilder : ICommonBuilder
	{
		/// <summary>
		/// Построитель базовых выражений
		/// </summary>
		private readonly IBaseBuilder _baseBuilder = BaseBuilder.Instance;

		/// <summary>
		/// Логировать в виде информации
		/// </summary>
		private readonly Logger.InfoFormat _info;

		/// <summary>
		/// Конструктор
		/// </summary>
		public CommonBuilder()
		{
			// _info starts out null. Both branches attach a handler with an empty body, so the
			// _info call in Copy always has a delegate to invoke.
			if (_baseBuilder.LogBuilder)
				_info += (s, o) => { };
			else
				_info += delegate { };
		}

		/// <summary>
		/// Построить функцию сравнения
		/// </summary>
		/// <typeparam name="T">Тип функции сравнения</typeparam>
		/// <param name="mapping">Протокол построения</param>
		/// <param name="equals">Выражение сравнения 2 объектов определённого типа</param>
		/// <returns>Построенная функция сравнения</returns>
		public Func<T, object, bool> Equals<T>(Mapping mapping, Func<object, object, bool> equals)
		{
// ReSharper disable InconsistentNaming
			Type type = _baseBuilder.GetMainType(mapping.Name);
			// entity is the typed view of the first argument. objectEntity is a block local that
			// holds the second argument after the type test.
			ParameterExpression entity = Expression.Parameter(type, "entity");
			ParameterExpression @object = Expression.Parameter(typeof (object), "object");
			ParameterExpression objectEntity = Expression.Parameter(type, "objectEntity");
			ParameterExpression intrantEntity = Expression.Parameter(typeof (T), "intrantEntity");
			List<ParameterExpression> blockParameters = new List<ParameterExpression> {objectEntity};
			List<Expression> blockExpressions = new List<Expression>
				{
					Expression.Assign(objectEntity, Expression.TypeAs(@object, type)),
				};
			// When T is already the entity type, entity itself becomes the lambda's first
			// parameter and no conversion is needed. Otherwise entity is added as a local and
			// assigned from a cast of intrantEntity.
			if (typeof (T) == type)
				intrantEntity = entity;
			else
			{
				blockParameters.Add(entity);
				blockExpressions.Add(Expression.Assign(entity, Expression.Convert(intrantEntity, type)));
			}

			// The accumulated condition starts with objectEntity != null. TypeAs gives null for an
			// argument of another type, so such an argument makes the result false. Example:
			// members Id (int), Name (string), Items (List<int>) and Version give objectEntity !=
			// null && entity.Id == objectEntity.Id && entity.Name == objectEntity.Name, because
			// Items and Version are skipped.
			BinaryExpression notEquals = Expression.NotEqual(objectEntity, Expression.Constant(null));
			foreach (MapRow row in mapping.MapMembers)
			{
				// Version and Operation never take part in the comparison. Members that GetMember
				// cannot resolve to exactly one public instance member are skipped too.
				if (row.Name.Equals("Version", StringComparison.OrdinalIgnoreCase) || row.Name.Equals("Operation", StringComparison.OrdinalIgnoreCase) || _baseBuilder.GetMember(entity.Type, row.Name) == null)
					continue;
				MemberExpression entityProperty = Expression.PropertyOrField(entity, row.Name);
				MemberExpression objectEntityProperty = Expression.PropertyOrField(objectEntity, row.Name);

				// Non-string class members that are neither arrays nor generic go to the supplied
				// equals delegate when one is given. The member matches if both sides hold the
				// same reference, which includes both being null. Otherwise both must be non-null
				// and the delegate must return true.
				if (equals != null && !entityProperty.Type.IsValueType && entityProperty.Type != typeof(string) && !entityProperty.Type.IsGenericType && !entityProperty.Type.IsArray)
				{
					var bothSet = Expression.AndAlso(Expression.NotEqual(entityProperty, Expression.Constant(null)), Expression.NotEqual(objectEntityProperty, Expression.Constant(null)));
					var equal = Expression.Invoke(Expression.Constant(equals), Expression.Convert(entityProperty, typeof(object)), Expression.Convert(objectEntityProperty, typeof(object)));
					notEquals = Expression.AndAlso(notEquals, Expression.OrElse(Expression.ReferenceEqual(entityProperty, objectEntityProperty), Expression.AndAlso(bothSet, equal)));
				}
				else if (!entityProperty.Type.IsGenericType && !entityProperty.Type.IsArray)
					notEquals = Expression.AndAlso(notEquals, Expression.Equal(entityProperty, objectEntityProperty));
			}
			// The last expression of a block is the block's value, so the accumulated condition
			// becomes the lambda's return value.
			blockExpressions.Add(notEquals);

			Expression<Func<T, object, bool>> equalsFunction = Expression.Lambda<Func<T, object, bool>>(Expression.Block(blockParameters, blockExpressions), new[] {intrantEntity, @object});
			// When LogScripts is 1, every tree is logged under one name. Any higher value logs
			// under a name that includes the entity name and code.
			_baseBuilder.LogScript(mapping.LogScripts, "Scripts\\Equals" + (mapping.LogScripts == 1 ? "" : "\\" + mapping.Name + "(" + mapping.Code + ")"), equalsFunction);
			return equalsFunction.Compile();
// ReSharper restore InconsistentNaming
		}

		/// <summary>
		/// Построить функцию копирования
		/// </summary>
		/// <typeparam name="T">Тип функции копирования</typeparam>
		/// <param name="mapping">Протокол построения</param>
		/// <param name="copy">Выражение копирования полей между 2 объектами определённого типа</param>
		/// <returns>Построенная функция копирования</returns>
		public Action<T, object> Copy<T>(Mapping mapping, Action<object, object> copy)
		{
// ReSharper disable InconsistentNaming
			Type type = _baseBuilder.GetMainType(mapping.Name);

			#region Параметры и их инициализация веременными

			ParameterExpression entity = Expression.Parameter(type, "entity");
			ParameterExpression @object = Expression.Parameter(typeof (object), "object");
			ParameterExpression objectEntity = Expression.Parameter(type, "objectEntity");
			ParameterExpression intrantEntity = Expression.Parameter(typeof (T), "intrantEntity");
			List<ParameterExpression> blockParameters = new List<ParameterExpression> {objectEntity};
			// Unlike Equals, this step uses Convert. An argument of the wrong type therefore
			// raises an InvalidCastException when the delegate runs, instead of being rejected
			// quietly.
			List<Expression> blockExpressions = new List<Expression>
				{
					Expression.Assign(objectEntity, Expression.Convert(@object, type)),
				};
			if (typeof (T) == type)
				intrantEntity = entity;
			else
			{
				blockParameters.Add(entity);
				blockExpressions.Add(Expression.Assign(entity, Expression.Convert(intrantEntity, type)));
			}

			#endregion

			#region Построение конструкций для работы с битовыми масками

			BitMask entityMaskMask = null;

			// Построение конструкций для работы с битовыми масками
			if (mapping.UseMask)
				if (type.GetMember("SerializeMask", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase).Length != 0)
				{
					// This branch handles types that have a SerializeMask member. The BitMask
					// locals are initialised from the source's mask, and each target mask element
					// is ORed with the source's. Flags set on either side survive the copy, and
					// the masks are merged before any field is assigned.
					entityMaskMask = new BitMask(mapping.MapMembers.Count, false, null);
					blockParameters.AddRange(entityMaskMask.Masks);
					MemberExpression objectMask = Expression.PropertyOrField(objectEntity, "SerializeMask");
					entityMaskMask.GetInit(blockExpressions, objectMask, null);
					MemberExpression entityMask = Expression.PropertyOrField(entity, "SerializeMask");
					for (int i = 0; i < entityMaskMask.Size; i++)
					{
						ConstantExpression index = Expression.Constant(i);
						blockExpressions.Add(Expression.OrAssign(Expression.ArrayAccess(entityMask, index), Expression.ArrayAccess(objectMask, index)));
					}
				}
				else
				{
					// Without SerializeMask, numbered mask members are merged instead. The code
					// tries Mask{i} and then _mask{i}, and skips an index when neither exists.
					// Example: Size 6 gives 6/4+1 = 2 iterations, i = 0 and 1.
					entityMaskMask = new BitMask(mapping.MapMembers.Count, false, objectEntity);
					for (int i = 0; i < entityMaskMask.Size / 4 + 1; i++)
					{
						string fieldName = "Mask" + i;
						if (type.GetMember(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase).Length == 0)
						{
							fieldName = "_mask" + i;
							if (type.GetMember(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase).Length == 0)
								continue;
						}

						MemberExpression objectMask = Expression.PropertyOrField(objectEntity, fieldName);
						MemberExpression entityMask = Expression.PropertyOrField(entity, fieldName);
						blockExpressions.Add(Expression.OrAssign(entityMask, objectMask));
					}
				}

			#endregion

			#region Построение инициализации полей

			foreach (MapRow row in mapping.MapMembers)
			{
				// A mapped member that is missing from the type is reported through _info and left
				// out, rather than failing the build.
				if (_baseBuilder.GetMember(entity.Type, row.Name) == null)
				{
					_info("Copy: Для сущности {0}({1}) не найден член '{2}' из протокола.", mapping.Name, mapping.Code, row.Name);
					continue;
				}
				MemberExpression entityProperty = Expression.PropertyOrField(entity, row.Name);
				MemberExpression objectEntityProperty = Expression.PropertyOrField(objectEntity, row.Name);
				Expression objectEntityCopy;

				// Without a mask every member is assigned unconditionally. With a mask, the
				// assignment runs only when the BitMask condition for row.Index holds.
				if (entityMaskMask == null)
					objectEntityCopy = Expression.Assign(entityProperty, objectEntityProperty);
				else
					objectEntityCopy = Expression.IfThen(entityMaskMask.GetCondition(row.Index, 0, row.Name),
					                                     Expression.Assign(entityProperty, objectEntityProperty));
				blockExpressions.Add(objectEntityCopy);
			}

			#endregion

			Expression<Action<T, object>> copyFunction = Expression.Lambda<Action<T, object>>(Expression.Block(blockParameters, blockExpressions), new[] {intrantEntity, @object});
			_baseBuilder.LogScript(mapping.LogScripts, "Scripts\\Copy" + (mapping.LogScripts == 1 ? "" : "\\" + mapping.Name + "(" + mapping.Code + ")"), copyFunction);
			return copyFunction.Compile();
// ReSharper restore InconsistentNaming
		}

		/// <summary>
		/// Инициализация полей, участвующих в сериализации
		/// (int entityVersion, string entityName, ushort entityCode, Operation entityOperation, bool useMask, int i, string member)
		/// </summary>
		/// <typeparam name="T">Тип сериализуемой сущности</typeparam>
		/// <param name="mapping">Протокол построения</param>
		/// <param name="buildCode">Сгенерировать код</param>
		/// <returns>Код инициализации полей (C#)</returns>
		public string InitMask<T>(Mapping mapping, bool buildCode = false)
		{
			// Mappings without masks need no setup, so an empty string is returned.
			if (!mapping.UseMask)
				return string.Empty;
			// One byte holds eight member bits. Example: 10 members give (10-1)/8+1 = 2 bytes.
			string result = buildCode
				                ? string.Format("private byte[] SerializeMask = new byte[{0}];", (mapping.MapMembers.Count - 1) / 8 + 1)
				                : string.Empty;
			foreach (MapRow row in mapping.MapMembers)
			{
				// The static Name+"BitByte" member receives the byte index row.Index/8. This runs
				// whether or not code is being generated. The boxed value is a byte, so the member
				// must be byte-typed.
				MemberInfo[] bitBytes = typeof (T).GetMember(row.Name + "BitByte", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
				if (bitBytes.Length > 0)
				{
					byte index = (byte) (row.Index/8);
					FieldInfo fieldInfo = bitBytes[0] as FieldInfo;
					if (fieldInfo != null)
						fieldInfo.SetValue(null, index);
					PropertyInfo propertyInfo = bitBytes[0] as PropertyInfo;
					if (propertyInfo != null && propertyInfo.CanWrite)
						propertyInfo.SetValue(null, index, null);
				}
				MemberInfo[] bitMasks = typeof (T).GetMember(row.Name + "BitMask", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
				if (bitMasks.Length > 0)
				{
					// Example: row.Index 10 gives byte 10/8 = 1 and mask 1 << (10%8) = 4.
					byte mask = (byte) (1 << (row.Index%8));
					FieldInfo fieldInfo = bitMasks[0] as FieldInfo;
					if (fieldInfo != null)
						fieldInfo.SetValue(null, mask);
					PropertyInfo propertyInfo = bitMasks[0] as PropertyInfo;
					if (propertyInfo != null && propertyInfo.CanWrite)
						propertyInfo.SetValue(null, mask, null);
				}

				// Source is generated only for members that GetMember resolves. Each adds a bool
				// {Name}Mask property that reads and sets the bit, a {Name}WithMask property whose
				// setter also sets the bit, and the two static fields.
				MemberInfo member = _baseBuilder.GetMember(typeof (T), row.Name);
				// ReSharper disable once InconsistentNaming
				if (member != null && buildCode)
					result +=
						string.Format(
							"\r\npublic bool {0}Mask{{get{{return(SerializeMask[{0}BitByte]&{0}BitMask)>0;}}set{{if (value){{SerializeMask[{0}BitByte] |= {0}BitMask;}}else{{SerializeMask[{0}BitByte] &= (byte)~{0}BitMask;}}}}}}public {1} {0}WithMask{{get{{return {0};}}set{{{0}=value;SerializeMask[{0}BitByte]|={0}BitMask;}}}}private static readonly byte {0}BitByte;private static readonly byte {0}BitMask;",
							member.Name, _baseBuilder.GetMemberType(member));
			}
			return result;
		}
	}
}
