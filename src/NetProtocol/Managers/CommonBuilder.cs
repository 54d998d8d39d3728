/*
 * Compiles per-entity delegates from a protocol Mapping with expression trees: a field-by-field
 * equality test, a field-by-field copy that can be limited by a change mask, and the setup of
 * static mask constants plus optional generated C# mask code. The entity type comes from the
 * shared BaseBuilder by the mapping's name, and BaseBuilder also resolves each mapped member. Each
 * built lambda is passed to LogScript before Compile, so with LogScripts set its debug view can be
 * written to the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
	{
	/// <summary>
	/// Строитель кода.
	/// </summary>
	internal sealed class CommonBuilder : ICommonBuilder
		{
		#region Реализация ICommonBuilder

		/// <summary>
		/// Вывод информационных сообщений.
		/// </summary>
		private readonly Logger.InfoFormat _info;

		/// <summary>
		/// Shared singleton used for type and member lookup and for script logging. It is read
		/// before the constructor body, which depends on its LogBuilder setting.
		/// </summary>
		private readonly IBaseBuilder _baseBuilder = BaseBuilder.Instance;

		/// <summary>
		/// Инициализация.
		/// </summary>
		public CommonBuilder()
			{
			if (_baseBuilder.LogBuilder)
				{
				_info += (string s, object[] o) => { };
				}
			else
				{
				_info += (format, args) => { };
				}
			}

		/// <summary>
		/// Создаём метод сравнения состояний.
		/// </summary>
		/// <typeparam name="T">Основное состояние</typeparam>
		/// <param name="mapping">Протокол.</param>
		/// <param name="equals">Метод сравнения для не системных объектов.</param>
		/// <returns></returns>
		public Func<T, object, bool> Equals<T>(Mapping mapping, Func<object, object, bool> equals)
			{
			var mainType = _baseBuilder.GetMainType(mapping.Name);
			var paramE = Expression.Parameter(mainType, "entity");
			var paramO = Expression.Parameter(typeof(object), "object");
			var paramOE = Expression.Parameter(mainType, "objectEntity");
			var paramIE = Expression.Parameter(typeof(T), "intrantEntity");
			var list = new List<ParameterExpression> {paramOE};
			// TypeAs yields null when the second argument is not the entity type. The null check
			// started below then makes the whole result false instead of throwing.
			var blockStatements = new List<Expression> {Expression.Assign(paramOE, Expression.TypeAs(paramO, mainType))};
			// When T is already the entity type, the lambda's own parameter is used directly.
			// Otherwise a local is declared and the incoming value is cast to the entity type,
			// which throws if it is not one.
			if (typeof(T) == mainType)
				{
				paramIE = paramE;
				}
			else
				{
				list.Add(paramE);
				blockStatements.Add(Expression.Assign(paramE, Expression.Convert(paramIE, mainType)));
				}

			Expression condition = Expression.NotEqual(paramOE, Expression.Constant(null));
			foreach (var member in mapping.MapMembers)
				{
				// Version and Operation never take part in the comparison. GetMember returns null
				// unless exactly one public instance member matches, so missing or ambiguous names
				// are skipped too.
				if (member.Name.Equals("Version", StringComparison.OrdinalIgnoreCase) ||
					member.Name.Equals("Operation", StringComparison.OrdinalIgnoreCase) ||
					_baseBuilder.GetMember(paramE.Type, member.Name) == null)
					{
					continue;
					}
				var memberE = Expression.PropertyOrField(paramE, member.Name);
				var memberOE = Expression.PropertyOrField(paramOE, member.Name);
				// Generic and array members are not compared at all, so two entities differing
				// only in such members still compare equal.
				if (memberE.Type.IsGenericType || memberE.Type.IsArray)
					{
					continue;
					}
				// Reference-typed members other than string count as equal when they are the same
				// reference, or when both are non-null and the supplied delegate says so. A null
				// on one side alone makes them unequal.
				if (equals != null && !memberE.Type.IsValueType && memberE.Type != typeof(string))
					{
					var bothSet = Expression.AndAlso(Expression.NotEqual(memberE, Expression.Constant(null)), Expression.NotEqual(memberOE, Expression.Constant(null)));
					var equal = Expression.Invoke(Expression.Constant(equals), Expression.Convert(memberE, typeof(object)), Expression.Convert(memberOE, typeof(object)));
					condition = Expression.AndAlso(condition, Expression.OrElse(Expression.ReferenceEqual(memberE, memberOE), Expression.AndAlso(bothSet, equal)));
					continue;
					}
				condition = Expression.AndAlso(condition, Expression.Equal(memberE, memberOE));
				}
			// The condition is the block's last expression, so its value is the lambda's result.
			blockStatements.Add(condition);
			var lambda = Expression.Lambda<Func<T, object, bool>>(Expression.Block(list, blockStatements), paramIE, paramO);
			// A LogScripts of 1 logs under "Scripts\Equals". Any higher value appends
			// "\Name(Code)", and values below 1 log nothing.
			_baseBuilder.LogScript(mapping.LogScripts, $"Scripts\\Equals{(mapping.LogScripts == 1 ? "" : @"\" + mapping.Name + "(" + mapping.Code + ")")}", lambda);
			return lambda.Compile();
			}

		/// <summary>
		/// Создать метод копирования состояния в объект не заполненный.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="mapping">Протокол.</param>
		/// <param name="copy">Метод копирования для не системных объектов.</param>
		/// <returns></returns>
		public Action<T, object> Copy<T>(Mapping mapping, Action<object, object> copy)
			{
			var mainType = _baseBuilder.GetMainType(mapping.Name);
			var paramE = Expression.Parameter(mainType, "entity");
			var paramO = Expression.Parameter(typeof(object), "object");
			var paramOE = Expression.Parameter(mainType, "objectEntity");
			var paramIE = Expression.Parameter(typeof(T), "intrantEntity");
			var list = new List<ParameterExpression> {paramOE};
			// Convert, unlike TypeAs in Equals, throws InvalidCastException when the source object
			// is not of the entity type.
			var blockStatements = new List<Expression> {Expression.Assign(paramOE, Expression.Convert(paramO, mainType))};
			if (typeof(T) == mainType)
				{
				paramIE = paramE;
				}
			else
				{
				list.Add(paramE);
				blockStatements.Add(Expression.Assign(paramE, Expression.Convert(paramIE, mainType)));
				}

			BitMask mask = null;
			if (mapping.UseMask)
				{
				// With UseMask, a SerializeMask member on the entity selects the byte-array path.
				// Otherwise the code looks for separate Mask{i} or _mask{i} members.
				var member = mainType.GetMember("SerializeMask", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
				if (member.Length != 0)
					{
					mask = new BitMask(mapping.MapMembers.Count, false, null);
					list.AddRange(mask.Masks);
					var memberOEMask = Expression.PropertyOrField(paramOE, "SerializeMask");
					mask.GetInit(blockStatements, memberOEMask, null, 0);
					var memberEMask = Expression.PropertyOrField(paramE, "SerializeMask");
					for (var i = 0; i < mask.Size; i++)
						{
						var idx = Expression.Constant(i);
						// Each byte of the source's SerializeMask is OR-ed into the target's, so
						// the target keeps its own bits and gains the source's.
						blockStatements.Add(Expression.OrAssign(Expression.ArrayAccess(memberEMask, idx), Expression.ArrayAccess(memberOEMask, idx)));
						}
					}
				else
					{
					mask = new BitMask(mapping.MapMembers.Count, false, paramOE);
					list.AddRange(mask.Masks);
					// Indices run from 0 to Size/4. For example, a Size of 8 probes indices 0, 1
					// and 2, and an index without a matching member is skipped.
					for (var i = 0; i < (mask.Size/4) + 1; i++)
						{
						var nameM = "Mask" + i;
						member = mainType.GetMember(nameM, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
						if (member.Length == 0)
							{
							member = mainType.GetMember(nameM = "_mask" + i, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
							}
						if (member.Length == 0)
							{
							continue;
							}
						var memberM = Expression.PropertyOrField(paramE, nameM);
						var memberOEM = Expression.PropertyOrField(paramOE, nameM);
						// The source's mask is stored in the local mask variable first. The same
						// value is then OR-ed into the target's mask member.
						blockStatements.Add(Expression.OrAssign(memberM, Expression.Assign(mask.Masks[i], memberOEM)));
						}
					}
				}
			foreach (var mapEntity in mapping.MapMembers)
				{
				if (_baseBuilder.GetMember(paramE.Type, mapEntity.Name) == null)
					{
					_info.Invoke("Copy: Для сущности {0}({1}) не найден член '{2}' из протокола.", new object[] {mapping.Name, mapping.Code, mapEntity.Name});
					continue;
					}
				var memberE = Expression.PropertyOrField(paramE, mapEntity.Name);
				var memberOE = Expression.PropertyOrField(paramOE, mapEntity.Name);
				if (mask == null)
					{
					blockStatements.Add(Expression.Assign(memberE, memberOE));
					}
				else
					{
					// With a mask, a member is copied only when the condition BitMask builds for
					// the member's index holds. Without a mask, every resolvable member is
					// assigned.
					blockStatements.Add(Expression.IfThen(mask.GetCondition(mapEntity.Index, 0, mapEntity.Name), Expression.Assign(memberE, memberOE)));
					}
				}
			var lambda = Expression.Lambda<Action<T, object>>(Expression.Block(list, blockStatements), paramIE, paramO);
			_baseBuilder.LogScript(mapping.LogScripts, $"Scripts\\Copy{(mapping.LogScripts == 1 ? "" : @"\" + mapping.Name + "(" + mapping.Code + ")")}", lambda);
			return lambda.Compile();
			}

		/// <summary>
		/// Инициализировать маску.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="mapping">Протокол.</param>
		/// <param name="buildCode">Создавать код, если он не создан.</param>
		/// <returns></returns>
		public String InitMask<T>(Mapping mapping, bool buildCode = false)
			{
			if (!mapping.UseMask)
				{
				return String.Empty;
				}

			// The array gets one byte per 8 mapped members, rounded up. For example, 17 members
			// give (16/8)+1 = 3 bytes.
			var code = buildCode ? $"private byte[] SerializeMask = new byte[{((mapping.MapMembers.Count - 1) / 8) + 1}];" : String.Empty;

			foreach (var mapEntity in mapping.MapMembers)
				{
				// Only static members of T are searched, and values are set with a null target.
				// They are set even when buildCode is false.
				var members = typeof(T).GetMember(mapEntity.Name + "BitByte", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);
				if (members.Length != 0)
					{
					// For example, index 10 gives byte 10/8 = 1 and mask 1 << (10 % 8) = 4.
					var value = (byte) (mapEntity.Index/8);
					var field = members[0] as FieldInfo;
					if (field != null)
						{
						field.SetValue(null, value);
						}
					var property = members[0] as PropertyInfo;
					if (property != null && property.CanWrite)
						{
						property.SetValue(null, value, null);
						}
					}

				members = typeof(T).GetMember(mapEntity.Name + "BitMask", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic);
				if (members.Length != 0)
					{
					var value = (byte) (1 << (mapEntity.Index%8));
					var field = members[0] as FieldInfo;
					if (field != null)
						{
						field.SetValue(null, value);
						}
					var property = members[0] as PropertyInfo;
					if (property != null && property.CanWrite)
						{
						property.SetValue(null, value, null);
						}
					}
				var memberInfo = _baseBuilder.GetMember(typeof(T), mapEntity.Name);
				// The single & evaluates both operands. Code is emitted only when buildCode is set
				// and the member resolves to exactly one public instance member.
				if (memberInfo != null & buildCode)
					{
					// Per member, the generated text contains a NameMask property that tests, sets
					// or clears the member's bit, and a NameWithMask property whose setter assigns
					// the value and sets the bit. It also declares the static NameBitByte and
					// NameBitMask fields that the reflection above fills.
					code += $"\r\npublic bool {memberInfo.Name}Mask{{get{{return(SerializeMask[{memberInfo.Name}BitByte]&{memberInfo.Name}BitMask)>0;}}set{{if (value){{SerializeMask[{memberInfo.Name}BitByte] |= {memberInfo.Name}BitMask;}}else{{SerializeMask[{memberInfo.Name}BitByte] &= (byte)~{memberInfo.Name}BitMask;}}}}}}public {_baseBuilder.GetMemberType(memberInfo)} {memberInfo.Name}WithMask{{get{{return {memberInfo.Name};}}set{{{memberInfo.Name}=value;SerializeMask[{memberInfo.Name}BitByte]|={memberInfo.Name}BitMask;}}}}private static readonly byte {memberInfo.Name}BitByte;private static readonly byte {memberInfo.Name}BitMask;";
					}
				}

			return code;
			}

		#endregion
		}
	}
