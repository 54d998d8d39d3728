/*
 * Reads an XML protocol specification and builds Mapping objects that describe how each entity is
 * laid out: ordered field rows with widths, signedness, array and nullable flags, logging levels,
 * and resolved references to enums and nested messages. A lookup by numeric code first finds the
 * entity name in the EntityType enum and then builds by name. Built mappings are shared through
 * two instance caches, one by name and one by code, filled with GetOrAdd; PushMapping overwrites
 * entries and ClearCache empties them. CreateMaping builds a mapping in a fixed order: it merges
 * inherited parent fields up the parent chain, drops fields by serialize flag and protocol
 * version, sorts the rows, and then has ReferenceCalculation fill in widths and references. A
 * thread-static table of mappings still being built lets messages that refer to themselves or to
 * each other reuse the unfinished instance instead of recursing without end.
 */
#region using

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

#endregion

namespace NetProtocol.Managers
{
    /// <summary>
    /// Instance state is limited to the two caches and the two cached versions; every XML helper
    /// below is static and takes the document as a parameter.
    /// </summary>
    sealed internal class ReaderAdFile : IReaderAdFile
    {
		#region Fields

        /// <summary>
        /// Keyed case-insensitively, to match the case-folded XPath name lookups, so "Foo" and
        /// "foo" share one entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, Mapping> _cacheMapping = new ConcurrentDictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// When a code has no EntityType item, the factory in ReadMapping returns null and GetOrAdd
        /// stores it, so later lookups of that code return null without reading the file again.
        /// </summary>
        private readonly ConcurrentDictionary<ushort, Mapping> _cacheMappingByCode = new ConcurrentDictionary<ushort, Mapping>();

        /// <summary>
        /// Each thread has its own table, created on first use in CreateMaping, so parallel builds
        /// on different threads do not see each other's unfinished mappings.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<string, Mapping> _mappingsInProgress;

        private Version _version;

        private Version _maxVersion;

        /// <summary>
        /// When set, GetXmlDocument returns an empty document, so every later XPath query finds
        /// nothing.
        /// </summary>
        public static volatile bool DesignMode;
		#endregion

		#region Interface Implementations

		#region IReaderAdFile

        /// <summary>
        /// A new document is loaded on every call, with no caching here, so each cache miss in
        /// ReadMapping reads the file again.
        /// </summary>
        public XmlDocument GetXmlDocument(string fileName)
        {
            XmlDocument xmlDocument;
            try
            {
                xmlDocument = new XmlDocument();
                // With the resolver cleared, the load does not fetch external DTDs or entities
                // that the file refers to.
                xmlDocument.XmlResolver = null;
                if (!DesignMode)
                {
                    xmlDocument.Load(fileName);
                }
            }
            catch (Exception ex)
            {
                // Any load or parse failure is rethrown as a plain Exception that names the file
                // and carries the original error as the inner exception.
                throw new Exception(string.Format("Ошибка загрузки файла '{0}' .", fileName), ex);
            }
            return xmlDocument;
        }

        /// <summary>
        /// Packs "major.minor" into one int; negative results mark bad input: -2 for null or empty,
        /// -3 unless there are exactly two dot-separated parts (so "2" or "2.1.3"), and -4 when
        /// either part is not an int.
        /// </summary>
        public int ConvertVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return -2;
            }
            var elems = version.Split('.');
            if (elems.Length != 2)
            {
                return -3;
            }

            int major, minor;
            if (!int.TryParse(elems[0], out major) || !int.TryParse(elems[1], out minor))
            {
                return -4;
            }
            // For example, "2.15" gives 2 * 100000 + 15 = 200015. The ReadMapping overloads that
            // take an int reverse this packing, so a round trip is exact only while minor stays
            // below 100000.
            return major * 100000 + minor;
        }
        public Version GetVersion(string fileName)
        {
            // The parsed version is kept per instance (each load of the file makes its own reader),
            // so later calls ignore fileName; a missing or unparsable attribute is not cached and is
            // reread each time.
            if (_version != null)
            {
                return _version;
            }
            var xmlDocument = GetXmlDocument(fileName);
            // A relative path from the document node, so it reads the version attribute of the
            // root specification element.
            var versionAttribute = xmlDocument.SelectSingleNode("./specification/@version");
            if (versionAttribute == null || string.IsNullOrEmpty(versionAttribute.Value))
            {
                return null;
            }
            Version result;
            if (!Version.TryParse(versionAttribute.Value, out result))
            {
                return null;
            }
            // The assignment caches the parsed value and returns it in one step.
            return _version = result;
        }
        public Version GetMaxVersion(string fileName)
        {
            // Cached like _version: the instance's first successful read is returned for any later
            // file name.
            if (_maxVersion != null)
            {
                return _maxVersion;
            }
            var xmlDocument = GetXmlDocument(fileName);
            var maxVersionAttribute = xmlDocument.SelectSingleNode("./specification/@maxversion");
            if (maxVersionAttribute == null || string.IsNullOrEmpty(maxVersionAttribute.Value))
            {
                return null;
            }
            Version result;
            if (!Version.TryParse(maxVersionAttribute.Value, out result))
            {
                return null;
            }
            return _maxVersion = result;
        }
        /// <summary>
        /// The file is loaded at once, but Select is deferred, so FindEntityCode runs, and can
        /// throw for an unknown name, only when the result is enumerated. fixName turns a type into
        /// its entity name and defaults to type.Name.
        /// </summary>
        public IEnumerable<ushort> GetCodes(string fileName, IEnumerable<Type> types, Func<Type, string> fixName = null)
        {
            var xmlDocument = GetXmlDocument(fileName);
            return types.Select(type => FindEntityCode(xmlDocument, fixName == null ? type.Name : fixName(type)));
        }

        public Mapping ReadMapping(string fileName, int protocolVersion, ushort code)
        {
            // Unpacks the ConvertVersion encoding, for example 200015 becomes Version(2, 15).
            return ReadMapping(fileName, new Version(protocolVersion / 100000, protocolVersion % 100000), code);
        }

        public Mapping ReadMapping(string fileName, int protocolVersion, string name)
        {
            return ReadMapping(fileName, new Version(protocolVersion / 100000, protocolVersion % 100000), name);
        }

        public Mapping ReadMapping(string fileName, Version protocolVersion, ushort code)
        {
            // GetOrAdd may run the factory more than once under contention, but only one result is
            // stored. The log line and the file load happen only on a miss in the code cache.
            return _cacheMappingByCode.GetOrAdd(code, c =>
                {
                    Logger.Instace.AddInfo("Code: " + code, GetType().Name);
                    var xmlDocument = GetXmlDocument(fileName);
                    var entityName = FindEntityName(xmlDocument, code);
                    if (entityName == null)
                    {
                        return null;
                    }

                    // The build goes through the name cache, so the code and name lookups of one
                    // entity return the same instance.
                    return _cacheMapping.GetOrAdd(entityName, s => CreateMaping(xmlDocument, protocolVersion, entityName));
                });
        }

        /// <summary>
        /// The document is supplied as a getter, so the file is loaded only on a miss in the name
        /// cache.
        /// </summary>
        public Mapping ReadMapping(Func<XmlDocument> getXmlDocument, Version protocolVersion, string name)
        {
            return _cacheMapping.GetOrAdd(name, s =>
                {
                    var result = CreateMaping(getXmlDocument(), protocolVersion, name);
                    // TryAdd keeps any entry already stored for this code. An entity with no
                    // EntityType item gets Code 0 from GetCode and is registered under code 0.
                    _cacheMappingByCode.TryAdd(result.Code, result);
                    return result;
                });
        }

        public void PushMapping(List<Mapping> mappings)
        {
            foreach (var mapping in mappings)
            {
                // Unlike the GetOrAdd paths, this replaces existing entries in both caches with
                // the pushed instance.
                _cacheMapping.AddOrUpdate(mapping.Name, mapping, (key, value) => mapping);
                _cacheMappingByCode.AddOrUpdate(mapping.Code, mapping, (key, value) => mapping);
            }
        }

        public Mapping ReadMapping(string fileName, Version protocolVersion, string name)
        {
            return ReadMapping(() => GetXmlDocument(fileName), protocolVersion, name);
        }

        /// <summary>
        /// Only the mapping caches are emptied; the cached _version and _maxVersion stay as they
        /// are.
        /// </summary>
        public void ClearCache()
        {
            _cacheMapping.Clear();
            _cacheMappingByCode.Clear();
        }
		#endregion

		#endregion

        /// <summary>
        /// UseMask must come first, because every later query picks the message or messageWithMask
        /// element from it. ParentPostion is -1 when there is no parent; otherwise it is the number
        /// of kept fields that come before the parent marker.
        /// </summary>
        private Mapping CreateMaping(XmlDocument xmlDocument, Version protocolVersion, string entityName)
        {
            var mapping = new Mapping { Name = entityName, Code = GetCode(xmlDocument, entityName) };
            mapping.UseMask = UseMask(xmlDocument, mapping.Name);
            // The raw position counts every field before the parent marker; CountKeptParentFields
            // turns it into the count of those fields that pass the serialize and version filters,
            // so it lines up with row indexes.
            mapping.ParentPostion = CountKeptParentFields(xmlDocument, protocolVersion, mapping.Name, mapping.UseMask, GetParentPosition(xmlDocument, mapping.Name, mapping.UseMask));
            mapping.HasFakeMask = HasFakeMask(xmlDocument, mapping.Name, mapping.UseMask, mapping.ParentPostion);
            mapping.LogEvent = GetLogEvent(xmlDocument, mapping.Name, mapping.UseMask);
            mapping.LogStat = GetLogStat(xmlDocument, mapping.Name, mapping.UseMask);
            mapping.LogData = GetLogData(xmlDocument, mapping.Name, mapping.UseMask);
            mapping.LogScripts = GetLogScripts(xmlDocument, mapping.Name, mapping.UseMask);
            mapping.LogPackets = GetLogPackets(xmlDocument, mapping.Name, mapping.UseMask);
            mapping.MapMembers.Clear();
            int offsetPosition;
            // Example: own fields a, b, parent marker, c, and parent fields p1, p2. ParentPostion
            // is 2, so the parent rows get Index 2 and 3.
            if (mapping.ParentPostion != -1)
            {
                foreach (var map in GetParentMapMemebers(xmlDocument, protocolVersion, mapping.Name, mapping.UseMask))
                {
                    map.Index += mapping.ParentPostion;
                    mapping.MapMembers.Add(map);
                }
            }
            // offsetPosition is the number of inherited rows, which own fields after the marker
            // must skip over.
            offsetPosition = mapping.MapMembers.Count;
            foreach (var map in GetMapMemebers(xmlDocument, protocolVersion, mapping.Name, mapping.UseMask))
            {
                // Continuing the example: a and b keep 0 and 1, while c (own index 2, at or past
                // ParentPostion 2) moves to 4, giving a, b, p1, p2, c after the sort.
                if (mapping.ParentPostion != -1 && map.Index >= mapping.ParentPostion)
                {
                    map.Index += offsetPosition;
                }
                mapping.MapMembers.Add(map);
            }

            // Index subtraction does not overflow here, because indexes are small row counts.
            mapping.MapMembers.Sort((x, y) => x.Index - y.Index);
            if (_mappingsInProgress == null)
            {
                _mappingsInProgress = new Dictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);
            }
            // Registered before references are resolved, so a nested message that points back to
            // this entity gets this same, still unfinished, instance.
            _mappingsInProgress[entityName] = mapping;
            try
            {
                ReferenceCalculation(xmlDocument, protocolVersion, mapping);
            }
            finally
            {
                // Removed even when reference resolution throws, so a failed build leaves no stale
                // entry for later builds on this thread.
                _mappingsInProgress.Remove(entityName);
            }
            return mapping;
        }

        /// <summary>
        /// Throws when the item is missing or its value does not fit a ushort, unlike GetCode,
        /// which returns 0 in those cases.
        /// </summary>
        private static ushort FindEntityCode(XmlNode xmlDocument, string name)
        {
            var xpathQuery = string.Format("./specification/enums/enum[@name='EntityType']/item[{0}]/@value",
                               XpathConditionForEntityName(name));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            ushort parsedValue;
            if (result == null || !ushort.TryParse(result.Value, out parsedValue))
            {
                throw new Exception(string.Format("Для типа '{0}' не найден код сущности.", name));
            }
            return parsedValue;
        }
        private static string FindEntityName(XmlNode xmlDocument, ushort code)
        {
            // The code is formatted in decimal and compared as text, so it matches only an item
            // whose value attribute is written exactly that way (for example "5", not "05"). The
            // name comes back as spelled in the file.
            var xpathQuery = string.Format("./specification/enums/enum[@name='EntityType']/item[@value='{0}']/@name", code);
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            if (result == null)
            {
                return null;
            }
            return result.Value;
        }

        private static ushort GetCode(XmlNode xmlDocument, string entityName)
        {
            var xpathQuery = string.Format("./specification/enums/enum[@name='EntityType']/item[{0}]/@value", XpathConditionForEntityName(entityName));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            ushort parsedValue;
            return result == null || !ushort.TryParse(result.Value, out parsedValue) ? (ushort)0 : parsedValue;
        }

        /// <summary>
        /// XPath 1.0 has no lower-case function, so translate folds A–Z in the attribute, while the
        /// C# side lowers the name with the current culture. Letters outside A–Z in the attribute
        /// are compared as written.
        /// </summary>
        private static string XpathConditionForEntityName(string entityName)
        {
            return string.Format("translate(@name,'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')='{0}'", entityName.ToLower());
        }

        private static bool UseMask(XmlNode xmlDocument, string entityName)
        {
            var xpathQuery = string.Format("./specification/messages/message[{0}]", XpathConditionForEntityName(entityName));
            // hasMask is true only when there is no plain message element. If both elements exist,
            // the plain message wins and false is returned.
            var hasMask = xmlDocument.SelectSingleNode(xpathQuery) == null;

            xpathQuery = string.Format("./specification/messages/messageWithMask[{0}]", XpathConditionForEntityName(entityName));
            // An entity described by neither element causes an exception here, which stops any
            // CreateMaping that reaches this point.
            if (hasMask && xmlDocument.SelectSingleNode(xpathQuery) == null)
            {
                throw new Exception(string.Format("Не найдено описание сущности '{0}'(./specification/messages/message).", entityName));
            }
            return hasMask;
        }
        /// <summary>
        /// Reads the fake-mask attribute, where "true" in any case counts as set. parentPostion is
        /// only compared with -1 to decide whether the parent chain can be consulted.
        /// </summary>
        private static bool HasFakeMask(XmlNode xmlDocument, string entityName, bool hasMask, int parentPostion)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/@fake-mask", XpathConditionForEntityName(entityName),
                (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            // An entity with a parent but no attribute of its own inherits the value by recursing
            // up the chain; an entity with no parent and no attribute gets false.
            if (parentPostion != -1 && result == null)
            {
                var parentNode = xmlDocument.SelectSingleNode(string.Format("./specification/messages/message{1}[{0}]/@parent", XpathConditionForEntityName(entityName),
                                    (hasMask ? "WithMask" : string.Empty)));
                if (parentNode == null)
                {
                    throw new Exception(string.Format("Не найдено имя родителя для типа '{0}'.", entityName));
                }
                var parentName = parentNode.Value;
                var pMask = UseMask(xmlDocument, parentName);
                var parentPos = GetParentPosition(xmlDocument, parentName, pMask);
                return HasFakeMask(xmlDocument, parentName, pMask, parentPos);
            }
            return result != null && result.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The position comes from a parent child element, while GetParentMapMemebers and
        /// HasFakeMask read the parent name from a parent attribute, so an inheriting entity needs
        /// both.
        /// </summary>
        private static int GetParentPosition(XmlNode xmlDocument, string entityName, bool hasMask = false)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/parent", XpathConditionForEntityName(entityName),
                                           (hasMask ? "WithMask" : string.Empty));
            if (xmlDocument.SelectSingleNode(xpathQuery) == null)
            {
                return -1;
            }
            // Counts every field sibling before the marker, without version or serialize
            // filtering; CountKeptParentFields applies those filters.
            xpathQuery = string.Format("./specification/messages/message{1}[{0}]/parent/preceding-sibling::field", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectNodes(xpathQuery);
            if (result == null)
            {
                throw new Exception(string.Format("Ошибка определения позиции родителя для типа {0}.", entityName));
            }
            return result.Count;
        }

        /// <summary>
        /// Example: three fields before the marker, one of them serialize="false", gives 2, which
        /// matches how many rows GetMapMemebers produces before the marker.
        /// </summary>
        private static int CountKeptParentFields(XmlNode xmlDocument, Version protocolVersion, string entityName, bool hasMask, int parentPostion)
        {
            if (parentPostion == -1)
            {
                return -1;
            }
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/parent/preceding-sibling::field", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            return GetMapMemebers(xmlDocument.SelectNodes(xpathQuery), protocolVersion, entityName).Count();
        }

        private static Mapping FindMappingInProgress(string name)
        {
            Mapping inProgress;
            // Returns null when this thread has no build under way or the name is not in its
            // table.
            return _mappingsInProgress != null && _mappingsInProgress.TryGetValue(name, out inProgress) ? inProgress : null;
        }

        /// <summary>
        /// This and the four log getters below share one rule: the attribute is looked up on the
        /// entity's chosen element, and a missing or non-int value gives -1.
        /// </summary>
        private static int GetLogEvent(XmlNode xmlDocument, string entityName, bool hasMask = false)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/@LogEvent", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            if (result == null)
            {
                return -1;
            }
            int logValue;
            if (!int.TryParse(result.Value, out logValue))
            {
                return -1;
            }
            return logValue;
        }
        private static int GetLogStat(XmlNode xmlDocument, string entityName, bool hasMask = false)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/@LogStat", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            if (result == null)
            {
                return -1;
            }
            int logValue;
            if (!int.TryParse(result.Value, out logValue))
            {
                return -1;
            }
            return logValue;
        }
        private static int GetLogData(XmlNode xmlDocument, string entityName, bool hasMask = false)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/@LogData", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            if (result == null)
            {
                return -1;
            }
            int logValue;
            if (!int.TryParse(result.Value, out logValue))
            {
                return -1;
            }
            return logValue;
        }
        
        private static int GetLogScripts(XmlNode xmlDocument, string entityName, bool hasMask = false)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/@LogScripts", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            if (result == null)
            {
                return -1;
            }
            int logValue;
            if (!int.TryParse(result.Value, out logValue))
            {
                return -1;
            }
            return logValue;
        }

        private static int GetLogPackets(XmlNode xmlDocument, string entityName, bool hasMask = false)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/@LogPackets", XpathConditionForEntityName(entityName), (hasMask ? "WithMask" : string.Empty));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            if (result == null)
            {
                return -1;
            }
            int logValue;
            if (!int.TryParse(result.Value, out logValue))
            {
                return -1;
            }
            return logValue;
        }

        /// <summary>
        /// An entity with no field elements yields an empty list instead of an exception.
        /// </summary>
        private static IEnumerable<MapRow> GetMapMemebers(XmlNode xmlDocument, Version protocolVersion, string entityName, bool hasMask)
        {
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/field", XpathConditionForEntityName(entityName),
                (hasMask ? "WithMask" : string.Empty));
            var memebers = xmlDocument.SelectNodes(xpathQuery);
            if (memebers == null || memebers.Count == 0)
            {
                return new List<MapRow>();
            }
            return GetMapMemebers(memebers, protocolVersion, entityName);
        }

        /// <summary>
        /// index advances only for kept fields, so the rows are numbered 0..n-1 with no gaps,
        /// whatever fields are skipped.
        /// </summary>
        private static IEnumerable<MapRow> GetMapMemebers(IEnumerable xmlNodeList, Version protocolVersion, string entityName)
        {
            var result = new List<MapRow>();
            var index = 0;
            foreach (XmlNode item in xmlNodeList)
            {
                // Missing attributes, a missing name or a missing type throw, even on a field that
                // would later be dropped by serialize or version.
                if (item.Attributes == null || item.Attributes.Count == 0)
                {
                    throw new Exception(string.Format("Найдено поле без атрибутов для типа '{0}'.", entityName));
                }
                var attrName = item.Attributes["name"];
                if (attrName == null)
                {
                    throw new Exception(string.Format("Не найден атрибут 'name' для типа '{0}'.", entityName));
                }
                var attrType = item.Attributes["type"];
                if (attrType == null)
                {
                    throw new Exception(string.Format("У поля '{1}' не найден атрибут 'type' для типа '{0}'.", entityName, attrName.Value));
                }
                var serialize = item.Attributes["serialize"];
                // A field without the serialize attribute is kept; any value other than "true" (in
                // any case) drops it.
                if (serialize == null || serialize.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    var attrVersion = item.Attributes["version"];
                    // The version attribute is an operator character followed by a version, such
                    // as "<2.10". Values of two characters or fewer are ignored, and the field is
                    // kept.
                    if (attrVersion != null && !string.IsNullOrEmpty(attrVersion.Value) && attrVersion.Value.Length > 2)
                    {
                        Version itemVersion;
                        if (!Version.TryParse(attrVersion.Value.Substring(1), out itemVersion))
                        {
                            // An unparsable version, like an unknown operator below, drops the
                            // field instead of failing.
                            continue;
                        }
                        switch (attrVersion.Value[0])
                        {
                            // With protocol 2.15: "<2.10" drops the field, because 2.15 >= 2.10;
                            // ">2.10" keeps it; "=2.15" keeps it only on an exact match.
                            case '<':
                                if (protocolVersion >= itemVersion)
                                {
                                    continue;
                                }
                                break;
                            case '=':
                                if (protocolVersion != itemVersion)
                                {
                                    continue;
                                }
                                break;
                            case '>':
                                if (protocolVersion <= itemVersion)
                                {
                                    continue;
                                }
                                break;
                            default:
                                continue;
                        }
                    }
                    var sourceType = attrType.Value;
                    var sourceWidth = -1;
                    var signed = true;
                    var isArray = false;
                    var nullable = false;
                    if (sourceType == "integer")
                    {
                        var attrWidth = item.Attributes["width"];
                        if (attrWidth != null)
                        {
                            // int.TryParse sets the out value to 0 when it fails, so a non-numeric
                            // width gives 0, not -1. ReferenceCalculation fills in a default width
                            // only for -1.
                            int.TryParse(attrWidth.Value, out sourceWidth);
                        }
                        var attrSigned = item.Attributes["signed"];
                        if (attrSigned != null)
                        {
                            signed = !attrSigned.Value.Equals("false", StringComparison.OrdinalIgnoreCase);
                        }
                    }
                    else if (sourceType == "double")
                    {
                        sourceWidth = 8;
                    }
                    else
                    {
                        // Typed names such as "Int32" or "UInt16" become "integer", with
                        // signedness from the prefix. The check is case-insensitive and runs on
                        // any type that starts with those letters.
                        var sourceIsExt = sourceType.StartsWith("Int", StringComparison.OrdinalIgnoreCase);
                        var sourceIsUint = sourceType.StartsWith("UInt", StringComparison.OrdinalIgnoreCase);
                        if (sourceIsExt || sourceIsUint)
                        {
                            signed = sourceIsExt;
                            if (int.TryParse(sourceType.Substring(sourceIsExt ? 3 : 4), out sourceWidth))
                            {
                                // A bit count becomes bytes, so "Int32" gives 4. If the suffix
                                // does not parse, the width is left at 0.
                                sourceWidth /= 8;
                            }
                            sourceType = "integer";
                        }
                    }
                    var width = sourceWidth;
                    var attrArray = item.Attributes["array"];
                    if (attrArray != null)
                    {
                        isArray = attrArray.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                        // Whenever an array attribute is present, whatever its value, the local
                        // width becomes 1. The row below stores it as SourceWidth and keeps the
                        // element width in Width.
                        width = 1;
                    }
                    var attrNullable = item.Attributes["nullable"];
                    if (attrNullable != null)
                    {
                        nullable = attrNullable.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }
                    var maxSize = -1;
                    var attrMaxSize = item.Attributes["size"];
                    if (attrMaxSize != null)
                    {
                        // As with width, an unparsable size leaves maxSize at 0, while a missing
                        // size stays -1.
                        int.TryParse(attrMaxSize.Value, out maxSize);
                    }
                    result.Add(new MapRow
                    {
                        Index = index++,
                        Source = attrName.Value,
                        SourceType = sourceType,
                        Width = sourceWidth,
                        SourceWidth = width,
                        Signed = signed,
                        IsArray = isArray,
                        Nullable = nullable,
                        MaxSize = maxSize,
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the parent chain recursively, applying at each level the same index arithmetic as
        /// CreateMaping. The chain must be acyclic, because each step recurses into the next
        /// parent.
        /// </summary>
        private static IEnumerable<MapRow> GetParentMapMemebers(XmlNode xmlDocument, Version protocolVersion, string entityName, bool hasMask = false)
        {
            var result = xmlDocument.SelectSingleNode(string.Format("./specification/messages/message{1}[{0}]/@parent", XpathConditionForEntityName(entityName),
                (hasMask ? "WithMask" : string.Empty)));
            if (result == null)
            {
                throw new Exception(string.Format("Не найдено имя родителя для типа '{0}'.", entityName));
            }
            var parrentName = result.Value;
            var useMask = UseMask(xmlDocument, parrentName);
            // The parent's own kept position decides where the grandparent rows are placed inside
            // the parent's fields.
            var parentPostion = CountKeptParentFields(xmlDocument, protocolVersion, parrentName, useMask, GetParentPosition(xmlDocument, parrentName, useMask));
            var list = new List<MapRow>();
            if (parentPostion != -1)
            {
                foreach (var item in GetParentMapMemebers(xmlDocument, protocolVersion, parrentName, useMask))
                {
                    item.Index += parentPostion;
                    list.Add(item);
                }
            }

            // The parent's fields are read through the overload that does not return an empty list
            // on no match, so an empty node list just adds no rows.
            var xpathQuery = string.Format("./specification/messages/message{1}[{0}]/field", XpathConditionForEntityName(parrentName), (useMask ? "WithMask" : string.Empty));
            var members = xmlDocument.SelectNodes(xpathQuery);
            if (members == null)
            {
                throw new Exception(string.Format("Не найдены поля для типа '{1}' из родителя '{0}'.", parrentName, entityName));
            }
            var offsetPosition = list.Count;
            foreach (var map in GetMapMemebers(members, protocolVersion, parrentName))
            {
                if (parentPostion != -1 && map.Index >= parentPostion)
                {
                    map.Index += offsetPosition;
                }
                list.Add(map);
            }
            return list;
        }
        /// <summary>
        /// Runs on the sorted rows. It fills widths that are still unknown, resolves enum and
        /// message types into References, and marks the first and last rows.
        /// </summary>
        private void ReferenceCalculation(XmlDocument xmlDocument, Version protocolVersion, Mapping mapping)
        {
            const int UnknowNumberSize = -1;
            // These are default widths, applied only to rows whose width is still -1; widths set
            // from attributes, including a 0 from a failed parse, are kept.
            var dic = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
            {
                {"boolean", 1},
                {"integer", 4},
                {"double", 8},
                {"datetime", 8},
                {"datetime2", 8},
                {"string", 1},
                {"bytearray", 1},
                {"decimal", 16},
                {"variant", 1},
                {"listofvariants", 1},
                {"varint", 1},
                {"listofintegers", 1},
                {"entity", 0},
            };
            mapping.References.Clear();
            MapRow previousMapRow = null;
            foreach (var mapRow in mapping.MapMembers)
            {
                var typeName = mapRow.SourceType;
                if (dic.ContainsKey(typeName))
                {
                    if (mapRow.SourceWidth == UnknowNumberSize)
                    {
                        mapRow.SourceWidth = dic[typeName];
                        mapRow.Width = mapRow.SourceWidth;
                    }
                    
                }
                else if (mapRow.IsEnum)
                {
                    // Strips a fixed seven-character prefix from the type name to get the enum
                    // name used for the width and signedness lookups. Items are looked up by
                    // ShortTypeName.
                    var enumName = typeName.Substring(7);
                    mapRow.SourceWidth = GetWidthForEnum(xmlDocument, enumName);
                    mapRow.Width = mapRow.SourceWidth;
                    // Signedness defaults to true when the enum has no signed attribute or it is
                    // not "true"/"false". A missing or non-int width throws.
                    mapRow.Signed = GetSignedForEnum(xmlDocument, enumName);
                    if (!mapping.References.ContainsKey(mapRow.ShortTypeName))
                    {
                        // An enum reference is a small Mapping whose rows use Index for the enum
                        // value and Source for the item name, with one row per valid item.
                        var memberMapping = new Mapping { Name = mapRow.ShortTypeName };
                        mapping.References.Add(mapRow.ShortTypeName, memberMapping);
                        var items = GetItemsForEnum(xmlDocument, mapRow.ShortTypeName);
                        foreach (var item in items)
                        {
                            memberMapping.MapMembers.Add(new MapRow { Index = item.Key, Source = item.Value });
                        }
                    }
                }
                else if (mapRow.IsMessage)
                {
                    if (!mapping.References.ContainsKey(mapRow.ShortTypeName))
                    {
                        // Nested messages are built directly here, not through the cache, and each
                        // nested build resolves its own references; a message already being built
                        // on this thread is referenced as that same instance.
                        mapping.References.Add(mapRow.ShortTypeName,
                                    FindMappingInProgress(mapRow.ShortTypeName) ?? CreateMaping(xmlDocument, protocolVersion,
                                        mapRow.ShortTypeName));
                    }
                    // Message rows get SourceWidth 1 here, while their Width is left as
                    // GetMapMemebers set it.
                    mapRow.SourceWidth = 1;
                }
                else
                {
                    // Any type that is not a known scalar, an enum or a message aborts the whole
                    // build.
                    throw new Exception(string.Format("Не опознанный тип '{0}' члена.", typeName));
                }

                if (previousMapRow == null)
                {
                    mapRow.IsFirst = true;
                }

                if (previousMapRow != null)
                {
                    previousMapRow.IsLast = false;
                }
                // Each row is marked last and then cleared when the next row comes, so once the
                // loop ends only the final row has IsLast and only the first has IsFirst.
                mapRow.IsLast = true;
                previousMapRow = mapRow;
            }

            // ToList takes a snapshot, because the loop adds to References. Message types used by
            // fields of the direct references are lifted into this mapping, and unlike the loop
            // above they are built through the shared name cache.
            foreach (var referenceName in
                mapping.References.SelectMany(o => o.Value.MapMembers).Where(o => o.IsMessage).Select(o => o.ShortTypeName).ToList())
            {
                if (!mapping.References.ContainsKey(referenceName))
                {
                    mapping.References.Add(referenceName, FindMappingInProgress(referenceName) ?? _cacheMapping.GetOrAdd(referenceName, s => CreateMaping(xmlDocument, protocolVersion, referenceName)));
                }
            }
        }
        private static int GetWidthForEnum(XmlNode xmlDocument, string enumName)
        {
            var xpathQuery = string.Format("./specification/enums/enum[{0}]/@width", XpathConditionForEntityName(enumName));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            int parsedValue;
            if (result == null || !int.TryParse(result.Value, out parsedValue))
            {
                // A missing or non-int width attribute on the enum throws, which stops the current
                // build.
                throw new Exception(string.Format("Не удалось получить ширину перечисления '{0}'.", enumName));
            }
            return parsedValue;
        }

        private static bool GetSignedForEnum(XmlNode xmlDocument, string enumName)
        {
            var xpathQuery = string.Format("./specification/enums/enum[{0}]/@signed", XpathConditionForEntityName(enumName));
            var result = xmlDocument.SelectSingleNode(xpathQuery);
            bool parsedValue;
            if (result == null || !bool.TryParse(result.Value, out parsedValue))
            {
                return true;
            }
            return parsedValue;
        }

        /// <summary>
        /// Items without a name or with a non-int value are skipped. Duplicate values are all kept,
        /// in document order.
        /// </summary>
        private static IList<KeyValuePair<int, string>> GetItemsForEnum(XmlNode xmlDocument, string enumName)
        {
            var xpathQuery = string.Format("./specification/enums/enum[{0}]/item", XpathConditionForEntityName(enumName));
            var enumsConstants = xmlDocument.SelectNodes(xpathQuery);
            if (enumsConstants == null)
            {
                throw new Exception(string.Format("Коллекция возможных значений для перечисления '{0}' не найдена в файле '{1}'.", enumName, xmlDocument));
            }
            var result = new List<KeyValuePair<int, string>>();
            foreach (XmlNode item in enumsConstants.OfType<XmlNode>())
            {
                if (item.Attributes == null)
                {
                    continue;
                }
                var attrName = item.Attributes["name"];
                var attrValue = item.Attributes["value"];
                int value;
                if (attrName == null || attrValue == null || !int.TryParse(attrValue.Value, out value))
                {
                    continue;
                }
                result.Add(new KeyValuePair<int, string>(value, attrName.Value));
            }
            return result;
        }

        public Dictionary<int, Interfaces.Message> GetMessages(string fileName)
        {
            var xmlDocument = GetXmlDocument(fileName);
            // Reads the Messages enum as a value-to-message catalogue (comment and link); items
            // without a comment or an int value are skipped.
            var xpathQuery = string.Format("./specification/enums/enum[{0}]/item", XpathConditionForEntityName("Messages"));
            var messages = xmlDocument.SelectNodes(xpathQuery);
            if (messages == null)
            {
                throw new Exception(string.Format("Коллекция 'messages' не найдена в файле '{0}'.", fileName));
            }
            // Capacity is sized to the node count, since skipped items only make the dictionary
            // smaller.
            var result = new Dictionary<int, Interfaces.Message>(messages.Count);
            foreach (XmlNode item in messages.OfType<XmlNode>())
            {
                if (item.Attributes == null)
                {
                    continue;
                }
                var attrName = item.Attributes["value"];
                var attrValue = item.Attributes["comment"];
                var attrLink = item.Attributes["link"];
                int type;
                if (attrName == null || attrValue == null || !int.TryParse(attrName.Value, out type))
                {
                    continue;
                }
                // Dictionary.Add throws an ArgumentException on a repeated value, so two items
                // with the same value fail the whole call. The link is optional and stays null
                // when absent.
                result.Add(type, new Interfaces.Message { Text = attrValue.Value, Link = attrLink?.Value });
            }
            return result;
        }
    }
}
