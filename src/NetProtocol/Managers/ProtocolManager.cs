using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Reflection;
using System.Collections;
using NetProtocol.Entities;
using System.Configuration;
using System.Collections.Generic;
using System.Collections.Concurrent;
using NetProtocol.Interfaces;
using NetProtocol.Converting;

namespace NetProtocol.Managers
{
    //Получение информации о конвертируемом типе сущности из файла замапивания
    internal sealed class ProtocolManager : BaseOperators, IProtocolManager
    {
        private readonly IReaderAdFile _readerAdFile = new ReaderAdFile();
        private readonly ISelectConvert _selectConvert = new SelectConvert();

        /// <summary>
        /// Mapping, полученные по отражению
        /// </summary>
        private static readonly ConcurrentDictionary<int, Mapping> Mappings = new ConcurrentDictionary<int, Mapping>();

        private readonly bool _useProtocolFile;
        /// <summary>
        /// Логгировать ли протокол
        /// </summary>
        private readonly bool _logProtocol;
        /// <summary>
        /// Путь к файлу ad.xml
        /// </summary>
        private readonly string _protocolPath;
        /// <summary>
        /// Версия протокола
        /// </summary>
        private Version _protocolVersion;
        public Version ProtocolVersion { get { return _protocolVersion; } }
        public Version MaxProtocolVersion { get { return _readerAdFile.GetMaxVersion(_protocolPath); } }
        /// <summary>
        /// Условие получения Mapping для кода ключа и имени члена типа
        /// </summary>
        private readonly Func<ushort, string, int, string, bool> _needMapRow;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="useProtocolFile">использовать файл для маппинга, в противном случае маппинг по отражению</param>
        /// <param name="logProtocol">логгировать ли протокол</param>
        /// <param name="protocolPath">папь размещения файла протокола</param>
        /// <param name="protocolVersion">версия протокола (файла протокола)</param>
        /// <param name="needMapRow">условие получения Mapping для кода ключа и имени члена типа</param>
        public ProtocolManager(bool useProtocolFile = true, bool logProtocol = false, string protocolPath = null, Version protocolVersion = null, Func<ushort, string, int, string, bool> needMapRow = null)
        {
            _useProtocolFile = useProtocolFile;
            _logProtocol = logProtocol;
            _protocolPath = protocolPath;
            if (string.IsNullOrEmpty(_protocolPath) || !File.Exists(_protocolPath))
            {
                _protocolPath = ConfigurationManager.AppSettings["NetProtocol.AdPath"];
                if (string.IsNullOrEmpty(_protocolPath) || !File.Exists(_protocolPath))
                {
                    // Final fallback when neither the argument nor the "NetProtocol.AdPath" app
                    // setting names an existing file: ad.xml beside the executing assembly. Its
                    // existence is not checked here.
                    _protocolPath = string.Format(@"{0}\ad.xml", Path.GetDirectoryName(global::System.Reflection.Assembly.GetExecutingAssembly().Location));
                }
            }
            // An explicit version wins; otherwise the version is read from the mapping file just
            // resolved, so the path must be settled first.
            _protocolVersion = protocolVersion ?? _readerAdFile.GetVersion(_protocolPath);
            _needMapRow = needMapRow;
        }
        /// <summary>
        /// Попытка сменить версию протокола. Происходит при получении запроса версии от клиента.
        /// </summary>
        /// <param name="protocolVersion">версия клиентского протокола</param>
        /// <param name="instaledVersion">версия протокола после смены</param>
        /// <returns>была ли выполнена смена версии</returns>
        public bool TryChangeProtocolVersion(Version protocolVersion, out Version instaledVersion)
        {
            instaledVersion = _protocolVersion;
            // A null request or the version already in use changes nothing; instaledVersion keeps
            // the current version.
            if (protocolVersion == null) return false;
            if (_protocolVersion == protocolVersion) return false;

            Version maxProtocolVersion = _readerAdFile.GetMaxVersion(_protocolPath);
            // A client asking for more than the file supports is capped at the file's maximum,
            // e.g. client 3.0 with max 2.5 installs 2.5. A null maximum means no cap, and the
            // client version is taken as is.
            if (maxProtocolVersion != null && protocolVersion > maxProtocolVersion)
            {
                // Already at the maximum, so nothing changes and false is returned while
                // instaledVersion still reports the current version.
                if (_protocolVersion != maxProtocolVersion)
                {
                    instaledVersion = _protocolVersion = maxProtocolVersion;
                    // Cached mappings were read for the previous version and are dropped so later
                    // reads use the new one.
                    _readerAdFile.ClearCache();
                    return true;
                }
                return false;
            }

            instaledVersion = _protocolVersion = protocolVersion;
            _readerAdFile.ClearCache();
            return true;
        }
        /// <summary>
        /// Попытка сменить версию протокола. Происходит при получении запроса версии от клиента.
        /// </summary>
        /// <param name="protocolVersion">версия клиентского протокола</param>
        /// <param name="instaledVersion">версия протокола после смены</param>
        /// <returns>была ли выполнена смена версии</returns>
        public bool TryChangeProtocolVersion(string protocolVersion, out string instaledVersion)
        {
            Version version, instaled;
            // Unparsable text and a refused change both give false with a null instaledVersion,
            // unlike the Version overload, which reports the current version.
            if (Version.TryParse(protocolVersion, out version) && TryChangeProtocolVersion(version, out instaled))
            {
                instaledVersion = instaled.ToString();
                return true;
            }
            instaledVersion = null;
            return false;
        }
        /// <summary>
        /// Переопределяет Mapping, полученный из файла маппинга
        /// </summary>
        /// <param name="mappings"></param>
        public void PushMapping(List<Mapping> mappings)
        {
            _readerAdFile.PushMapping(mappings);
        }
        /// <summary>
        /// Создание экземпляра типа по имени типа. Если файл маппинга не содержит описания для указанного типа, то будет создан динамический тип.
        /// Если сущность не зарегистрирована через PushMapping.
        /// </summary>
        public Type CreateType(string typeName)
        {
            return BaseOperators.CreateType(s => _readerAdFile.ReadMapping(_protocolPath, _protocolVersion, s), typeName);
        }
        /// <summary>
        /// Исправление определенных имен типов сущностей
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private static string FixTypeName(string typeName)
        {
            switch (typeName)
            {
                case "ArchiveRequestEx": return "ArchiveRequestEntity";
                case "ExchangeQuoteClient": return "FinInfoEntity";
                case "OrderEntityEx": return "OrderEntity";
                case "OrderBook":
                case "OrderBookClient": return "OrderBookEntity";
                case "OperationEntityClient": return "ClientOperationEntity";
                case "ServerTradeLimitRequestEntity": return "TradeLimitRequestEntity";
                default: return typeName;
            }
        }
        /// <summary>
        /// Необходимо ли передавать по сети данный тип? По настройке протокола
        /// </summary>
        /// <param name="isReadOnly"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool NeedType(bool isReadOnly, Type type)
        {
            if (type == typeof(TimeSpan))
            {
                return false;
            }
            if (type.IsSubclassOf(typeof(Delegate)))
            {
                return false;
            }
            if (isReadOnly)
            {
                if (type.IsGenericType)
                {
                    if (!IsCollection(type))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Необходимо ли передавать член класса?
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private static bool NeedMember(MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    {
                        FieldInfo field = (FieldInfo)member;
                        return NeedType(field.IsInitOnly, field.FieldType);
                    }
                case MemberTypes.Property:
                    {
                        PropertyInfo property = (PropertyInfo)member;
                        // Properties ending in "Mask", in any case, are excluded whatever their
                        // type.
                        if (property.Name.EndsWith("Mask", StringComparison.OrdinalIgnoreCase)) return false;
                        return NeedType(!property.CanWrite, property.PropertyType);
                    }
            }
            // Only fields and properties are mapped; methods, events and other members are
            // dropped.
            return false;
        }
        /// <summary>
        /// Получить Mapping для типа сущности созданного с помощью отражения.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Mapping GetMappingByReflection(Type type)
        {
            if (type == null) return null;
            int hashCode = type.GetHashCode();
            Mapping mapping;
            // Reflected mappings are cached for the process lifetime, keyed by the type's hash
            // code and shared by all instances.
            if (Mappings.TryGetValue(hashCode, out mapping)) return mapping;
            // The code folds the hash's upper bits into the low ones before truncating to 16 bits,
            // e.g. hash 0x00012345 gives 0x00012345 ^ 0x00000123 = 0x00012266, kept as 0x2266.
            // Different types can still yield the same code.
            mapping = new Mapping { Name = type.Name, Code = (ushort)(hashCode ^ hashCode >> 8), UseMask = false };
            List<MemberInfo> memberInfos = type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).ToList();
            // Interface members of base interfaces are not returned by GetMembers, so they are
            // collected explicitly.
            if (type.IsInterface)
            {
                foreach (Type t in type.GetInterfaces())
                {
                    memberInfos.AddRange(t.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase));
                }
            }
            // Indices count only the members that pass NeedMember, so skipping a member shifts the
            // indices of every later one.
            int j = 0;
            foreach (MemberInfo memberInfo in memberInfos)
            {
                if (!NeedMember(memberInfo)) continue; //Пропускаем члены, которые не нужно упаковывать по каким-либо причинам
                mapping.MapMembers.Add(new MapRow(memberInfo, j++, t =>
                {
                    // References are filled lazily when a member of type t is processed, once per
                    // type name.
                    if (!mapping.References.ContainsKey(t.Name))
                    {
                        // A self-reference reuses the mapping under construction instead of
                        // recursing, which would not end because the mapping is only cached after
                        // this method returns.
                        if (t == type)
                        {
                            mapping.References.Add(t.Name, mapping);
                        }
                        else
                        {
                            mapping.References.Add(t.Name, GetMappingByReflection(t)); //Рекурсивно рассчитываем члены класса
                        }
                    }
                }));
            }
            // TryAdd keeps whichever mapping was stored first if two threads build the same type
            // concurrently.
            Mappings.TryAdd(hashCode, mapping);
            return mapping;
        }

        public List<KeyValuePair<Type, Mapping>> GetMappings(ICollection<Type> types = null, Action<Type, Exception> processException = null)
        {
            var ret = new List<KeyValuePair<Type, Mapping>>(types == null ? 0 : types.Count);
            if (types == null) return ret;

            XmlDocument xmlDocument = null;
            // The XML document is loaded at most once per call, and only if some type actually
            // needs the file.
            Func<XmlDocument> getXmlDocument = () => xmlDocument ?? (xmlDocument = _readerAdFile.GetXmlDocument(_protocolPath));

            // Duplicate types are mapped once; null entries are skipped.
            foreach (Type type in types.Distinct())
            {
                if (type == null) continue;
                if (_useProtocolFile)
                {
                    try
                    {
                        // File entries are looked up under the renamed entity name, so a client
                        // type like OrderBookClient uses the OrderBookEntity mapping.
                        ret.Add(new KeyValuePair<Type, Mapping>(type, _readerAdFile.ReadMapping(getXmlDocument, _protocolVersion, FixTypeName(type.Name))));
                    }
                    catch (Exception exception)
                    {
                        // With a handler the failing type is reported and left out of the result;
                        // without one it falls back to reflection.
                        if (processException != null)
                        {
                            processException(type, exception);
                        }
                        else
                        {
                            ret.Add(new KeyValuePair<Type, Mapping>(type, GetMappingByReflection(type))); //Например, колекция коллекций или динамический тип. Такой маппинг нельзя разместить.
                        }
                    }
                }
                else
                {
                    ret.Add(new KeyValuePair<Type, Mapping>(type, GetMappingByReflection(type)));
                }
            }

            return ret;
        }

        /// <summary>
        /// Возвращает тип сущности по ее коду
        /// </summary>
        /// <param name="entityCode">код сущности</param>
        /// <returns></returns>
        public Type GetTypeByCode(int entityCode)
        {
            if (_useProtocolFile)
            {
                var mapping = _readerAdFile.ReadMapping(_protocolPath, _protocolVersion, (ushort)entityCode);
                if (mapping == null) return null;
                Type type;
                if (TryGetType(mapping.Name, out type)) return type;
                // The mapping just read is reused for its own name so the entity is not read
                // twice; other names are read from the file.
                return BaseOperators.CreateType(s => mapping.Name == s ? mapping : _readerAdFile.ReadMapping(_protocolPath, _protocolVersion, s), mapping.Name);
            }
            else
            {
                Mapping mapping = Mappings.Values.FirstOrDefault(m => m.Code == (ushort)entityCode);
                Type type;
                // This lookup finds only mappings already cached by GetMappingByReflection, matched
                // by their entity code rather than by the hash code that keys the cache.
                if (mapping != null && TryGetType(mapping.Name, out type)) return type;
                return null;
            }
        }
        /// <summary>
        /// Заполнения значений по умолчанию для члена сущности
        /// </summary>
        /// <param name="o"></param>
        private static void FixMapMember(MapRow o)
        {
            if ("string".Equals(o.Type, StringComparison.OrdinalIgnoreCase))
            {
                o.Nullable = true;
            }
            else if ("bytearray".Equals(o.Type, StringComparison.OrdinalIgnoreCase))
            {
                o.Nullable = true;
                o.IsArray = true;
            }
            else if (o.IsArray)
            {
                o.Nullable = true;
            }
        }
        /// <summary>
        /// Преобразования типа версии протокола
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="mapping"></param>
        /// <param name="mapMembers"></param>
        /// <param name="getMember"></param>
        /// <param name="process"></param>
        public void ProcessMap(Mapping mapping, IEnumerable<MapRow> mapMembers, IList<Expression> expressions, IParameterManager pm,
            Func<string, Expression> getMember, Func<ITypeConvert, Func<IList<Expression>, IParameterManager, MapRow, Expression, bool>> process)
        {
            pm.Mapping = mapping;
            // Members of referenced mappings get their defaults before conversion, since nested
            // types may be converted while the outer members are processed.
            foreach (var kv in mapping.References)
            {
                foreach (MapRow o in kv.Value.MapMembers)
                {
                    FixMapMember(o);
                }
            }
            foreach (MapRow o in mapMembers)
            {
                // When the filter rejects a row, a null member is passed so the converter handles
                // the row without reading the entity member.
                Expression member = _needMapRow != null && !_needMapRow(mapping.Code, mapping.Name, o.Index, o.Name) ? null : getMember(o.Name);
                FixMapMember(o);
                var tc = _selectConvert.GetTypeConvert(o, member);
                process(tc)(expressions, pm, o, member);
            }
        }
    }
}
