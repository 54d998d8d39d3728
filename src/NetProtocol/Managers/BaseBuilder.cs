using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
	{
	/// <summary>
	/// Класс поиска сущностей.
	/// </summary>
	internal sealed class BaseBuilder : IBaseBuilder
		{
		/// <summary>
		/// Created eagerly by the static constructor, after the dictionaries it depends on, so
		/// Instance is never null.
		/// </summary>
		private static BaseBuilder _instance;

		/// <summary>
		/// Сборки в которых могут находится сущности.
		/// </summary>
		private static readonly Dictionary<string, List<string>> AssembliesAndNamespaces;

		/// <summary> Инициализаия сборок в которых могут находится сущности. </summary>
		static
			BaseBuilder()
			{
			// Keys are assembly simple names compared case-insensitively; each value lists
			// namespaces tried in order when resolving a type name.
			AssembliesAndNamespaces = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
				{
					{"ClientStructures", new List<string> {"AD.Common.DataStructures"}},
					{"BaseStructures", new List<string> {"AD.Common.DataStructures", "AD.Common.Helpers"}},
					{"ServerStructures", new List<string> {"AD.Common.DataStructures", "AD.Common.Helpers"}},
					{
						"BaseSocketUtils", new List<string>
							{
								"AD.Common.DataStructures"
							}
					},
					{"TestNetProtocol", new List<string> {"TestNetProtocol"}}
				};

			// These must be assigned before the instance is created, since the static constructor
			// runs in textual order and the Stat methods use them.
			AggregationSerialize = new ConcurrentDictionary<string, Stat>();
			AggregationWrite = new ConcurrentDictionary<string, Stat>();
			AggregationDeserialize = new ConcurrentDictionary<string, Stat>();
			// Created last so the constructor can merge configured assemblies into the
			// already-built default table.
			_instance = new BaseBuilder();
			}

		private BaseBuilder()
			{
			// Expected form is pairs such as "{Asm}(Ns1,Ns2)[Asm2]<Ns3>": bracket characters split
			// into alternating assembly and namespace-list tokens.
			var names = ConfigurationManager.AppSettings[@"NetProtocol.Assemblies"];
			if (string.IsNullOrEmpty(names))
				{
				// A missing or empty setting leaves only the built-in assembly table.
				return;
				}
			var stringSplitter = new[] {'{', '}', '(', ')', '[', ']', '<', '>'};
			var spliter = new[] {',', ':', ';', '|', '/', '\\', '*', '\'', '?', '!'};
			var ss = names.Trim().Split(stringSplitter, StringSplitOptions.RemoveEmptyEntries);
			// Tokens are taken in pairs; an odd trailing token with no namespace list is ignored.
			// For "{A}(X;Y){B}" three tokens give one pair, so B is dropped.
			for (var i = 0; i < ss.Length / 2; i++)
				{
				var assemblyName = ss[i * 2].Trim();
				var nss = ss[i * 2 + 1].Trim().Split(spliter, StringSplitOptions.RemoveEmptyEntries);
				foreach (var ns in nss)
					{
					List<string> strings;
					if (!AssembliesAndNamespaces.TryGetValue(assemblyName, out strings))
						{
						AssembliesAndNamespaces.Add(assemblyName, new List<string> {ns});
						continue;
						}
					// Duplicate namespaces for the same assembly are skipped, so each is searched
					// once.
					if (strings.Contains(ns))
						{
						continue;
						}
					strings.Add(ns);
					}
				}
			}

		/// <summary>
		/// Экземпляр.
		/// </summary>
		public static IBaseBuilder Instance => _instance;

		/// <summary>
		/// Логгер.
		/// </summary>
		private readonly ILogger _logger = Logger.Instace;

		/// <summary>
		/// Билдеръ логов.
		/// </summary>
		public Boolean LogBuilder
			{
			// Read on every access, so a config change is seen without restart; any unparsable or
			// non-positive value means false.
			get
				{
				Int32 value;
				return Int32.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogBuilder"], out value) && value > 0;
				}
			}

		/// <summary>
		/// Remembers the last successful assembly and namespace so repeated lookups for the same
		/// group skip the full scan.
		/// </summary>
		private Assembly _lastAssemblie;
		private string _lasNameSpace;

		/// <summary>
		/// Найти тип сущности по её наименованию.
		/// </summary>
		/// <param name="entityType">Наименование сущности.</param>
		/// <returns>Найденный тип сущности.</returns>
		/// <exception cref="Exception">
		/// Если не удается найти тип сущности или
		/// произошла какая-либо ошибка загрузки сборки.
		/// </exception>
		public Type GetMainType(string entityType)
			{
			// The cache is tried first; a miss falls through to the full search rather than
			// failing.
			if (_lastAssemblie != null && _lasNameSpace != null)
				{
				var key = _lastAssemblie.GetType(_lasNameSpace + "." + entityType, false, true);
				if (key != null)
					{
					return key;
					}
				}
			// Only assemblies already loaded into the AppDomain whose simple name appears in the
			// table are considered here.
			var lAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(o => AssembliesAndNamespaces.ContainsKey(o.GetName().Name)).ToDictionary(o => o.GetName().Name, o => o);
			foreach (var assembliesAndNamespace in AssembliesAndNamespaces)
				{
				Assembly assembly;
				if (!lAssemblies.TryGetValue(assembliesAndNamespace.Key, out assembly))
					{
					// An assembly not yet loaded is loaded by name only when its dll sits in the
					// current directory; otherwise the entry assembly is searched in its place.
					if (File.Exists(assembliesAndNamespace.Key + ".dll"))
						{
						assembly = Assembly.Load(assembliesAndNamespace.Key);
						}
					if (assembly == null)
						{
						assembly = Assembly.GetEntryAssembly();
						}
					if (assembly == null)
						{
						continue;
						}
					}
				try
					{
					foreach (var ns in assembliesAndNamespace.Value)
						{
						// Lookup ignores case and returns null instead of throwing, so the next
						// namespace is tried.
						var type = assembly.GetType($"{ns}.{entityType}", false, true);
						if (type == null)
							{
							continue;
							}
						_lastAssemblie = assembly;
						_lasNameSpace = ns;
						return type;
						}
					}
				catch (Exception exception)
					{
					throw new Exception($"Ошибка загрузки сборки:'{assembliesAndNamespace.Key}' при поиске типа '{entityType}'.", exception);
					}
				}
			// Reached only when no configured assembly and namespace yields the type.
			throw new Exception($"Тип '{entityType}' в проекте не найден.");
			}

		/// <summary>
		/// Найти член.
		/// </summary>
		/// <param name="mainType"></param>
		/// <param name="memberName">Наименование сущности.</param>
		/// <returns></returns>
		public MemberInfo GetMember(IReflect mainType, string memberName)
			{
			// Ambiguous matches, such as overloads or names differing only by case, count as not
			// found and give null.
			var members = mainType.GetMember(memberName, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
			if (members.Length != 1)
				{
				return null;
				}
			return members[0];
			}

		/// <summary>
		/// Найти тип члена.
		/// </summary>
		/// <param name="memberInfo"></param>
		/// <returns></returns>
		public Type GetMemberType(MemberInfo memberInfo)
			{
			var propertyInfo = memberInfo as PropertyInfo;
			if (propertyInfo != null)
				{
				return propertyInfo.PropertyType;
				}
			var fieldInfo = memberInfo as FieldInfo;
			if (fieldInfo != null)
				{
				return fieldInfo.FieldType;
				}
			// Methods, events and other member kinds have no value type and give null.
			return null;
			}

		/// <summary>
		/// Выражение записи в лог.
		/// </summary>
		/// <param name="logData"></param>
		/// <param name="mapping"></param>
		/// <param name="type"></param>
		/// <param name="entity"></param>
		/// <param name="section"></param>
		/// <param name="catalogName"></param>
		/// <returns>Выражение записи в лог.</returns>
		public Expression LoggingMembers(Int32 logData, Mapping mapping, Type type, Expression entity, String section, String catalogName)
			{
			// A null section or non-positive level disables logging entirely; an empty section
			// falls back to the Data folder.
			if (section == null || logData <= 0)
				{
				return Expression.Empty();
				}
			if (section.Length == 0)
				{
				section = @"Data\";
				}
			// Levels 3, 4, 7 and 8 log a shallow copy, so later changes to the entity do not alter
			// what was queued for logging.
			if (logData == 3 || logData == 4 || logData == 7 || logData == 8)
				{
				entity = Expression.Call(entity, "MemberwiseClone", null);
				}
			if (entity.Type != type)
				{
				entity = Expression.Convert(entity, type);
				}
			// Even levels pass true as the first argument; levels below 5 add a per-mapping
			// subfolder. For level 2, section "Data\" and catalog "In" the path is
			// "Data\In\Name(Code)".
			return Expression.Call(Expression.Constant(Logger.Instace), "AddObject", new[] {type}, Expression.Constant(logData%2 == 0), entity, Expression.Constant(section + catalogName + (logData < 5 ? "\\" + mapping.Name + "(" + mapping.Code + ")" : "")));
			}

		/// <summary>
		/// Запишем в лог скрипт.
		/// </summary>
		/// <param name="logScript"></param>
		/// <param name="scriptName"></param>
		/// <param name="expression"></param>
		public void LogScript(Int32 logScript, String scriptName, Expression expression)
			{
			if (logScript < 1)
				{
				return;
				}
			// DebugView is a non-public property of Expression, read by reflection to obtain the
			// readable tree text.
			var view = (String)typeof(Expression).GetProperty("DebugView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(expression, null);
			_logger.AddInfo(view, scriptName);
			}

		/// <summary>
		/// Добавим событие записи в лог.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventSerialize(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			_logger.AddInfo("{0}\t{1}", $@"Log\Write\{entityName}({entityType})", size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				{
				AddEventSerializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
				}
			}

		/// <summary>
		/// Добавим событие записи в лог в единый файл.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventSerializeInOneFile(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			_logger.AddInfo("{0}({1})\t{2}\t{3}", @"Log\Write", entityName, entityType, size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				{
				AddEventSerializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
				}
			}

		/// <summary>
		/// Добавим событие записи в статистику.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventSerializeStat(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			// The key joins name and numeric type, for example "Order(12)". A new entry starts at
			// count 1 with this sample.
			AggregationSerialize.AddOrUpdate(entityName + "(" + entityType + ")",
												new Stat {Count = 1, AllSize = size, AllTime = elapsedTotalMilliseconds},
												(n, s) =>
													{
													// After statFrequency samples the totals are logged
													// and the window restarts with the current sample.
													// With frequency 100 a line is written on every
													// 101st call.
													if (s.Count == statFrequency)
														{
														_logger.AddInfo("{0}\tcount = {1}\tTime(min: {2:0.0000}\tavg: {3:0.0000}\tmax: {4:0.0000}\tall: {5:0.0000})\tSize(min: {6}\tavg: {7}\tmax: {8}\tall: {9})", $@"Stat\Write\{n}", "", s.Count, s.MinTime, s.AvgTime, s.MaxTime, s.AllTime, s.MinSize, s.AvgSize, s.MaxSize, s.AllSize);
														s.Count = 1;
														s.AllSize = size;
														s.AllTime = elapsedTotalMilliseconds;
														}
													else
														{
														s.Count++;
														s.AllSize += size;
														s.AllTime += elapsedTotalMilliseconds;
														}
													return s;
													});
			}

		/// <summary>
		/// Добавим событие записи в лог.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventWrite(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			_logger.AddInfo("{0}\t{1}", $@"Log\Write\{entityName}({entityType})", size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				{
				AddEventWriteStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
				}
			}

		/// <summary>
		/// Добавим событие записи в лог в единый файл.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventWriteInOneFile(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			_logger.AddInfo("{0}({1})\t{2}\t{3}", @"Log\Write", entityName, entityType, size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				{
				AddEventWriteStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
				}
			}

		/// <summary>
		/// Добавим событие записи в статистику.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventWriteStat(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			// Same windowed aggregation as the serialize statistics, kept in a separate
			// dictionary.
			AggregationWrite.AddOrUpdate(entityName + "(" + entityType + ")",
												new Stat {Count = 1, AllSize = size, AllTime = elapsedTotalMilliseconds},
												(n, s) =>
													{
													if (s.Count == statFrequency)
														{
														_logger.AddInfo("{0}\tcount = {1}\tTime(min: {2:0.0000}\tavg: {3:0.0000}\tmax: {4:0.0000}\tall: {5:0.0000})\tSize(min: {6}\tavg: {7}\tmax: {8}\tall: {9})", $@"Stat\Write\{n}", "", s.Count, s.MinTime, s.AvgTime, s.MaxTime, s.AllTime, s.MinSize, s.AvgSize, s.MaxSize, s.AllSize);
														s.Count = 1;
														s.AllSize = size;
														s.AllTime = elapsedTotalMilliseconds;
														}
													else
														{
														s.Count++;
														s.AllSize += size;
														s.AllTime += elapsedTotalMilliseconds;
														}
													return s;
													});
			}

		/// <summary>
		/// Добавим событие чтения в лог.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventDeserialize(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			_logger.AddInfo("{0}\t{1}", $@"Log\Read\{entityName}({entityType})", size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				{
				AddEventDeserializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
				}
			}

		/// <summary>
		/// Добавим событие чтения в лог в единый файл.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventDeserializeInOneFile(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			_logger.AddInfo("{0}({1})\t{2}\t{3}", @"Log\Read", entityName, entityType, size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				{
				AddEventDeserializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
				}
			}

		/// <summary>
		/// Добавим событие чтения в статистику.
		/// </summary>
		/// <param name="entityType"></param>
		/// <param name="entityName"></param>
		/// <param name="statFrequency"></param>
		/// <param name="size"></param>
		/// <param name="elapsedTotalMilliseconds"></param>
		public void AddEventDeserializeStat(ushort entityType, string entityName, Int32 statFrequency, Int32 size, Double elapsedTotalMilliseconds)
			{
			// Same windowed aggregation, for reads.
			AggregationDeserialize.AddOrUpdate(entityName + "(" + entityType + ")",
												new Stat { Count = 1, AllSize = size, AllTime = elapsedTotalMilliseconds },
												(n, s) =>
													{
													if (s.Count == statFrequency)
														{
														_logger.AddInfo("{0}\tcount = {1}\tTime(min: {2:0.0000}\tavg: {3:0.0000}\tmax: {4:0.0000}\tall: {5:0.0000})\tSize(min: {6}\tavg: {7}\tmax: {8}\tall: {9})", $@"Stat\Read\{n}", "", s.Count, s.MinTime, s.AvgTime, s.MaxTime, s.AllTime, s.MinSize, s.AvgSize, s.MaxSize, s.AllSize);
														s.Count = 1;
														s.AllSize = size;
														s.AllTime = elapsedTotalMilliseconds;
														}
													else
														{
														s.Count++;
														s.AllSize += size;
														s.AllTime += elapsedTotalMilliseconds;
														}
													return s;
													});
			}

		/// <summary>
		/// Количество записей в логе сериализации.
		/// </summary>
		private static readonly ConcurrentDictionary<string, Stat> AggregationSerialize;

		/// <summary>
		/// Количество записей в логе записи.
		/// </summary>
		private static readonly ConcurrentDictionary<string, Stat> AggregationWrite;

		/// <summary>
		/// Количество записей в логе десериализации.
		/// </summary>
		private static readonly ConcurrentDictionary<string, Stat> AggregationDeserialize;
		}
	}
