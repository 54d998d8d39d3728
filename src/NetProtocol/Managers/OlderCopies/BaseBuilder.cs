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
	/// Работа с базовым функционалом
	/// </summary>
	internal sealed class BaseBuilder : IBaseBuilder
	{
		/// <summary>
		/// Построитль сущностей
		/// </summary>
		private static BaseBuilder _instance;

		/// <summary>
		/// Построитль сущностей
		/// </summary>
		public static IBaseBuilder Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Имена сборок и пространств имён
		/// </summary>
		private static readonly Dictionary<string, List<string>> AssembliesAndNamespaces = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
		{
			{"SytaNia.ClientStructures", new List<string> {"AD.Common.DataStructures"}},
			{"SytaNia.BaseStructures", new List<string> {"AD.Common.DataStructures", "AD.Common.Helpers"}},
			{"ServerStructures", new List<string> {"AD.Common.DataStructures", "AD.Common.Helpers"}},
			{"BaseSocketUtils", new List<string> {"AD.Common.DataStructures"}},
			{"TestNetProtocol", new List<string> {"TestNetProtocol"}},
		};

		/// <summary>
		/// Сборка и пространство имён последнего использованного типа
		/// </summary>
		private Assembly _lastAssemblie;

		/// <summary>
		/// Сборка и пространство имён последнего использованного типа
		/// </summary>
		private string _lasNameSpace;

		/// <summary>
		/// Логер
		/// </summary>
		private readonly ILogger _logger = Logger.Instace;

		/// <summary>
		/// Агрегированная статистика сериализации
		/// </summary>
		private static readonly ConcurrentDictionary<string, Stat> AggregationSerialize;

		/// <summary>
		/// Агрегированная статистика сериализации
		/// </summary>
		private static readonly ConcurrentDictionary<string, Stat> AggregationWrite;

		/// <summary>
		/// Агрегированная статистика десериализации
		/// </summary>
		private static readonly ConcurrentDictionary<string, Stat> AggregationDeserialize;

		/// <summary>
		/// This runs from the static constructor after the three statistics dictionaries exist. A
		/// missing or empty "NetProtocol.Assemblies" setting leaves only the built-in table.
		/// </summary>
		private BaseBuilder()
		{
			string builderAssemblies = ConfigurationManager.AppSettings["NetProtocol.Assemblies"];
			if (string.IsNullOrEmpty(builderAssemblies))
				return;

			// Each bracket pair is split off as its own token, so tokens come in pairs: first a
			// namespace, then its assembly list. With "{A}(X,Y)" the tokens are "A" and "X,Y". A
			// trailing odd token is ignored by the integer halving.
			string[] assemblies = builderAssemblies.Trim().Split(new[] {'{', '}', '(', ')', '[', ']', '<', '>'}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < assemblies.Length / 2; i++)
			{
				string namespaseName = assemblies[i * 2].Trim();
				foreach (string assemblyName in assemblies[i * 2 + 1].Trim().Split(new[] {',', ':', ';', '|', '/', '\\', '*', '\'', '?', '!'}, StringSplitOptions.RemoveEmptyEntries))
				{
					List<string> namespases;
					// The first token is used as the dictionary key and the listed names as its
					// values. This is the reverse of the static table, where the key is an
					// assembly and the values are namespaces. The comparison ignores case, so
					// differently cased keys merge.
					if (!AssembliesAndNamespaces.TryGetValue(namespaseName, out namespases))
						AssembliesAndNamespaces.Add(namespaseName, new List<string> {assemblyName});
					else if (!namespases.Contains(assemblyName))
						namespases.Add(assemblyName);
				}
			}
		}

		static BaseBuilder()
		{
			// Конкурентный словарь с агрегированной статистикой
			AggregationSerialize = new ConcurrentDictionary<string, Stat>();
			// Конкурентный словарь с агрегированной статистикой
			AggregationWrite = new ConcurrentDictionary<string, Stat>();
			// Конкурентный словарь с агрегированной статистикой
			AggregationDeserialize = new ConcurrentDictionary<string, Stat>();

			// The instance is created last, so its constructor can already use the static fields
			// set above.
			_instance = new BaseBuilder();
		}

		/// <summary>
		/// Включено ли логирование построения
		/// </summary>
		public bool LogBuilder
		{
			get
			{
				int res;
				// The setting is read again from configuration on every access. A missing,
				// non-numeric, zero or negative value means logging is off.
				return (int.TryParse(ConfigurationManager.AppSettings["NetProtocol.LogBuilder"], out res) && res > 0);
			}
		}

		/// <summary>
		/// Получить основной тип сущности
		/// </summary>
		/// <param name="entityType">Имя сущности</param>
		/// <returns>Основной тип сущности</returns>
		public Type GetMainType(string entityType)
		{
			// This is a fast path: it tries the assembly and namespace of the previous successful
			// lookup first. Both fields are written without locking, so concurrent callers may see
			// a mix from different lookups.
			if (_lastAssemblie != null && _lasNameSpace != null)
			{
				Type result = _lastAssemblie.GetType(_lasNameSpace + "." + entityType, false, true);
				if (result != null)
					return result;
			}
			// This uses only assemblies already loaded whose simple name is a configured key.
			// ToDictionary throws if two loaded assemblies share the same simple name.
			Dictionary<string, Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(o => AssembliesAndNamespaces.ContainsKey(o.GetName().Name)).ToDictionary(o => o.GetName().Name, o => o);
			foreach (KeyValuePair<string, List<string>> item in AssembliesAndNamespaces)
			{
				Assembly assemblie;
				if (!assemblies.TryGetValue(item.Key, out assemblie))
				{
					// An assembly that is not loaded is loaded only when a matching .dll sits in
					// the working directory. Otherwise the entry assembly is searched under that
					// key's namespaces.
					if (File.Exists(item.Key + ".dll"))
						assemblie = Assembly.Load(item.Key);
					if (assemblie == null)
						assemblie = Assembly.GetEntryAssembly();
				}
				try
				{
					foreach (string namespaceName in item.Value)
					{
						// The type name is matched without regard to case, so "order" finds
						// "Order". The first namespace that matches wins, in dictionary order.
						Type result = assemblie.GetType(namespaceName + "." + entityType, false, true);
						if (result != null)
						{
							_lastAssemblie = assemblie;
							_lasNameSpace = namespaceName;
							return result;
						}
					}
				}
				catch (Exception err)
				{
					// A failure inside the search is wrapped with the assembly key and the type
					// name.
					throw new Exception(string.Format("Ошибка загрузки сборки:'{0}' при поиске типа '{1}'.", item.Key, entityType), err);
				}
			}
			// This is reached only when no configured assembly and namespace holds the type.
			throw new Exception(string.Format("Тип '{0}' в проекте не найден.", entityType));
		}

		/// <summary>
		/// Член типа с заданным именем (участвует в сериализации)
		/// </summary>
		/// <param name="mainType">Тип содержащий член</param>
		/// <param name="memberName">Имя члена</param>
		/// <returns>Член типа с заданным именем</returns>
		public MemberInfo GetMember(IReflect mainType, string memberName)
		{
			// A name that is missing or ambiguous, such as an overload or members differing only
			// in case, gives null. Callers treat null as "skip this member".
			MemberInfo[] members = mainType.GetMember(memberName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			if (members.Length != 1)
				return null;
			return members[0];
		}

		/// <summary>
		/// Тип члена 
		/// </summary>
		/// <param name="memberInfo">Член</param>
		/// <returns>Тип члена</returns>
		public Type GetMemberType(MemberInfo memberInfo)
		{
			// ReSharper disable ConditionIsAlwaysTrueOrFalse
			PropertyInfo propertyInfo = memberInfo as PropertyInfo;
			if (propertyInfo != null)
				return propertyInfo.PropertyType;
			FieldInfo fieldInfo = memberInfo as FieldInfo;
			if (fieldInfo != null)
				return fieldInfo.FieldType;
			// ReSharper restore ConditionIsAlwaysTrueOrFalse
			return null;
		}

		/// <summary>
		/// Строит логирующее выражение в зависимости от настроек
		/// </summary>
		/// <param name="logData">Данные логировать до операции</param>
		/// <param name="mapping">Протокол сущности</param>
		/// <param name="type">Тип сущности</param>
		/// <param name="entity">Экземпляр сущности</param>
		/// <param name="section">Раздел логирования</param>
		/// <param name="catalogName">Каталог или имя файла логирования</param>
		/// <returns>Логирующее выражение</returns>
		public Expression LoggingMembers(int logData, Mapping mapping, Type type, Expression entity, string section, string catalogName)
		{
			// A null section or a logData of 0 or less turns logging off and gives a no-op
			// expression. An empty section falls back to "Data\\".
			if (section == null || logData <= 0)
				return Expression.Empty();
			if (section.Length == 0)
				section = "Data\\";
			// Modes 3, 4, 7 and 8 log a shallow copy, so later changes to the live entity do not
			// show in the logged data.
			if (logData == 3 || logData == 4 || logData == 7 || logData == 8)
				entity = Expression.Call(entity, "MemberwiseClone", null);
			if (entity.Type != type)
				entity = Expression.Convert(entity, type);
			// An even logData passes true as the first argument. A value of 5 or more drops the
			// per-entity subfolder, so all entities log to one path. For example, mode 2 with
			// mapping Foo(7) logs to section+catalog+"\\Foo(7)".
			return Expression.Call(Expression.Constant(Logger.Instace), "AddObject", new[] {type},
					Expression.Constant(logData % 2 == 0),
					entity,
					Expression.Constant(section + catalogName + (logData < 5 ? "\\" + mapping.Name + "(" + mapping.Code + ")" : ""))
				);
		}

		/// <summary>
		/// Сохраняем построенные выражения в лог
		/// </summary>
		/// <param name="logScript">Маска с параметрами в соответствии с которыми необходимо логировать выражения</param>
		/// <param name="scriptName">Имя выражения</param>
		/// <param name="expression">Логируемое выражение</param>
		public void LogScript(int logScript, string scriptName, Expression expression)
		{
			if (logScript < 1)
				return;

			// DebugView is a non-public property of Expression, read by reflection to get a
			// readable listing of the tree.
			string text = (string)typeof(Expression).GetProperty("DebugView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(expression, null);
			_logger.AddInfo(text, scriptName);
		}

		/// <summary>
		/// Добавляем информацию о сериализации сущности
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventSerialize(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			_logger.AddInfo("{0}\t{1}", "Log\\Write\\" + entityName + "(" + entityType + ")", size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				AddEventSerializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
		}

		/// <summary>
		/// Добавляем информацию о сериализации сущности в файл (часто используется совместно с логированем выражений)
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventSerializeInOneFile(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			_logger.AddInfo("{0}({1})\t{2}\t{3}", "Log\\Write", entityName, entityType, size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				AddEventSerializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
		}

		/// <summary>
		/// Добавляем статистику сериализации сущности
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventSerializeStat(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			// The key joins the name and the code, so the same name with different codes keeps
			// separate totals. AddOrUpdate may run the update delegate more than once under
			// contention, and it changes the shared Stat in place.
			AggregationSerialize.AddOrUpdate(entityName + "(" + entityType + ")",
			                                 n => new Stat {Count = 1, AllSize = size, AllTime = elapsedTotalMilliseconds},
			                                 (n, s) =>
			                                 {
				                                 // After statFrequency samples the summary is written
				                                 // and the counters restart with the current sample.
				                                 // With a frequency of 3, samples 1, 2 and 3 are
				                                 // summed, and the 4th triggers the log line and
				                                 // becomes the new first sample.
				                                 if (s.Count == statFrequency)
				                                 {
					                                 _logger.AddInfo("{0}\tcount = {1}\tTime(min: {2:0.0000}\tavg: {3:0.0000}\tmax: {4:0.0000}\tall: {5:0.0000})\tSize(min: {6}\tavg: {7}\tmax: {8}\tall: {9})", "Stat\\Write\\" + n,
					                                                     "", s.Count, s.MinTime, s.AvgTime, s.MaxTime, s.AllTime, s.MinSize, s.AvgSize, s.MaxSize, s.AllSize);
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
		/// Добавляем информацию о записи сущности
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventWrite(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			_logger.AddInfo("{0}\t{1}", "Log\\Write\\" + entityName + "(" + entityType + ")", size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				AddEventWriteStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
		}

		/// <summary>
		/// Добавляем информацию о записи сущности в файл (часто используется совместно с логированем выражений)
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventWriteInOneFile(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			_logger.AddInfo("{0}({1})\t{2}\t{3}", "Log\\Write", entityName, entityType, size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				AddEventWriteStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
		}

		/// <summary>
		/// Добавляем статистику записи сущности
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventWriteStat(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			// This follows the same reset-after-frequency rule as the serialize statistics, but
			// keeps its own dictionary.
			AggregationWrite.AddOrUpdate(entityName + "(" + entityType + ")",
			                             n => new Stat {Count = 1, AllSize = size, AllTime = elapsedTotalMilliseconds},
			                             (n, s) =>
			                             {
				                             if (s.Count == statFrequency)
				                             {
					                             _logger.AddInfo("{0}\tcount = {1}\tTime(min: {2:0.0000}\tavg: {3:0.0000}\tmax: {4:0.0000}\tall: {5:0.0000})\tSize(min: {6}\tavg: {7}\tmax: {8}\tall: {9})", "Stat\\Write\\" + n,
					                                             "", s.Count, s.MinTime, s.AvgTime, s.MaxTime, s.AllTime, s.MinSize, s.AvgSize, s.MaxSize, s.AllSize);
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
		/// Добавляем информацию об десериализации сущности
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventDeserialize(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			_logger.AddInfo("{0}\t{1}", "Log\\Read\\" + entityName + "(" + entityType + ")", size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				AddEventDeserializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
		}

		/// <summary>
		/// Добавляем информацию об десериализации сущности в файл (часто используется совместно с логированем выражений)
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventDeserializeInOneFile(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			_logger.AddInfo("{0}({1})\t{2}\t{3}", "Log\\Read", entityName, entityType, size, elapsedTotalMilliseconds);
			if (statFrequency > 0)
				AddEventDeserializeStat(entityType, entityName, statFrequency, size, elapsedTotalMilliseconds);
		}

		/// <summary>
		/// Добавляем статистику сериализации сущности
		/// </summary>
		/// <param name="entityType">Внутренний код типа сущности</param>
		/// <param name="entityName">Имя типа сущности</param>
		/// <param name="statFrequency">Частота накопления статистики. 0 - не накапливать</param>
		/// <param name="size">Размер пакета</param>
		/// <param name="elapsedTotalMilliseconds">Затрачено времени [ms]</param>
		public void AddEventDeserializeStat(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds)
		{
			// This follows the same reset-after-frequency rule, kept in the deserialize dictionary
			// and logged under "Stat\\Read".
			AggregationDeserialize.AddOrUpdate(entityName + "(" + entityType + ")",
			                                   n => new Stat {Count = 1, AllSize = size, AllTime = elapsedTotalMilliseconds},
			                                   (n, s) =>
			                                   {
				                                   if (s.Count == statFrequency)
				                                   {
					                                   _logger.AddInfo("{0}\tcount = {1}\tTime(min: {2:0.0000}\tavg: {3:0.0000}\tmax: {4:0.0000}\tall: {5:0.0000})\tSize(min: {6}\tavg: {7}\tmax: {8}\tall: {9})", "Stat\\Read\\" + n,
					                                                   "", s.Count, s.MinTime, s.AvgTime, s.MaxTime, s.AllTime, s.MinSize, s.AvgSize, s.MaxSize, s.AllSize);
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
	}
}
