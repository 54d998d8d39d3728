/*
 * Reads the protocol specification XML held in AdFileStatic.Content and turns each message
 * description into a Mapping. A Mapping holds an ordered list of MapRow fields, filtered by
 * protocol version, with inherited parent fields spliced in where the message places its parent
 * element. It also holds a References table of the enums and nested messages those fields use. The
 * public ReadMapping overloads look a message up by entity name or by its numeric code from the
 * EntityType enum, through two per-instance caches (by name and by code); PushMapping can
 * overwrite these caches and ClearCache empties them. CreateMaping builds a mapping and hands it
 * to ReferenceCalculation, which recurses into nested messages; a thread-static table of mappings
 * under construction lets cyclic references reuse one instance. The specification version
 * attributes are cached in static fields that ClearCache does not touch.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using NetProtocol.Entities;
using NetProtocol.Interfaces;


namespace NetProtocol.Managers
{
	public sealed class ReaderAdFile : IReaderAdFile
	{
		/// <summary>
		/// When set, GetXmlDocument returns an empty document, so lookups find nothing: GetVersion
		/// returns null, FindEntityCode throws, and ReadMapping by code yields null.
		/// </summary>
		public static volatile bool DesignMode;

		/// <summary>
		/// Loads a fresh XmlDocument on every call, so callers that make several queries pass one
		/// instance along rather than calling this repeatedly.
		/// </summary>
		public XmlDocument GetXmlDocument()
		{
			try
			{
				var xmlDocument = new XmlDocument();
				if (!DesignMode)
				{
					xmlDocument.LoadXml(AdFileStatic.Content);
				}
				return xmlDocument;
			}
			catch (Exception e)
			{
				// Any load or parse failure is rethrown wrapped, with the original exception kept
				// as the inner exception.
				throw new Exception(string.Format("Ошибка загрузки файла '{0}' .", "ad.xml"), e);
			}
		}
		/// <summary>
		/// Packs a "major.minor" string into one integer, returning negative codes for empty input
		/// (-2), a wrong number of parts (-3) or a non-numeric part (-4).
		/// </summary>
		public int ConvertVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return -2;
			}
			var s = version.Split('.');
			if (s.Length != 2)
			{
				return -3;
			}
			if (!int.TryParse(s[0], out var major) || !int.TryParse(s[1], out var minor))
			{
				return -4;
			}

			// For example, "3.12" gives 300012. ReadMapping(int, ...) splits this back with / and
			// % 100000, so the round trip holds only while minor is below 100000.
			return major * 100000 + minor;
		}

		/// <summary>
		/// Shared by all instances; only a successful parse is cached, so a missing or bad
		/// attribute is re-read and logged on every call.
		/// </summary>
		private static Version _version = null;

		public Version GetVersion()
		{
			if (_version != null)
			{
				return _version;
			}
			// The XPath is relative to the document node, so it addresses the root element named
			// specification.
			var xmlNode = GetXmlDocument().SelectSingleNode("./specification/@version");
			
			if (xmlNode == null || string.IsNullOrEmpty(xmlNode.Value) )
			{
			    Logger.Instace.AddInfo("GetXmlDocument() failed or node ./specification/@version is empty:\r\n" + Environment.StackTrace,
			        "ReaderAdFileVersion");
			    return null;
			}


		    if (!Version.TryParse(xmlNode.Value, out var tmp))
		    {
		        Logger.Instace.AddInfo("Parse version is failed. Value = " + xmlNode.Value + "\r\n"+ Environment.StackTrace,
		            "ReaderAdFileVersion");
		        return null;
		    }
			return _version = tmp;
		}

		private static Version _maxVersion = null;
		/// <summary>
		/// Same caching rule as GetVersion, but failures return null without logging.
		/// </summary>
		public Version GetMaxVersion()
		{
			if (_maxVersion != null)
			{
				return _maxVersion;
			}
			var xmlNode = GetXmlDocument().SelectSingleNode("./specification/@maxversion");
			if (xmlNode == null || string.IsNullOrEmpty(xmlNode.Value) || !Version.TryParse(xmlNode.Value, out var tmp))
			{
				return null;
			}
			return _maxVersion = tmp;
		}

		/// <summary>
		/// The document is loaded once, eagerly, but the Select is lazy, so FindEntityCode runs,
		/// and may throw for an unknown name, only when the result is enumerated. fixName, when
		/// given, replaces type.Name as the entity name.
		/// </summary>
		public IEnumerable<ushort> GetCodes(string fileName, IEnumerable<Type> types, Func<Type, string> fixName = null)
		{
			var xmlDocument = GetXmlDocument();
			return types.Select(type => FindEntityCode(xmlDocument, fixName == null ? type.Name : fixName(type)));
		}

		/// <summary>
		/// Keyed by entity name, ignoring case, so "Foo" and "foo" share one entry.
		/// </summary>
		private readonly ConcurrentDictionary<string, Mapping> _cacheMapping = new ConcurrentDictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Keyed by entity code. An entry may hold null for a code with no name in EntityType.
		/// </summary>
		private readonly ConcurrentDictionary<ushort, Mapping> _cacheMappingByCode = new ConcurrentDictionary<ushort, Mapping>();
		/// <summary>
		/// Per-thread registry of mappings whose ReferenceCalculation is still running; used by
		/// FindMappingInProgress to close reference cycles.
		/// </summary>
		[ThreadStatic]
		private static Dictionary<string, Mapping> _mappingsInProgress;

		/// <summary>
		/// Unpacks a value from ConvertVersion, e.g. 300012 becomes Version(3, 12).
		/// </summary>
		public Mapping ReadMapping(int protocolVersion, ushort code)
		{
			return ReadMapping(new Version(protocolVersion / 100000, protocolVersion % 100000), code);
		}
		public Mapping ReadMapping(int protocolVersion, string name)
		{
			return ReadMapping(new Version(protocolVersion / 100000, protocolVersion % 100000), name);
		}
		/// <summary>
		/// Neither cache is keyed by version, so whichever protocolVersion first builds an entry
		/// fixes its field set for every later caller until ClearCache or PushMapping.
		/// </summary>
		public Mapping ReadMapping(Version protocolVersion, ushort code)
		{
			return _cacheMappingByCode.GetOrAdd(code, c=>
			{
				Logger.Instace.AddInfo("Code: " + code, "ReaderAdFile");
				var xmlDocument = GetXmlDocument();
				// Matches the code against EntityType item values exactly as text.
				var name = FindEntityName(xmlDocument, code);
				if (name == null)
				{
					// GetOrAdd stores this null too, so later calls for the same code return null
					// without rereading the document.
					return null;
				}
				// Reuses an entry already cached under the name. Under contention,
				// ConcurrentDictionary may run a factory more than once, but only one result is
				// stored.
				return _cacheMapping.GetOrAdd(name, s => CreateMaping(xmlDocument, protocolVersion, name));
			});
		}

		/// <summary>
		/// getXmlDocument is called only on a cache miss, so a cached name costs no XML load.
		/// </summary>
		public Mapping ReadMapping(Func<XmlDocument> getXmlDocument, Version protocolVersion, string name)
		{
			return _cacheMapping.GetOrAdd(name, s =>
			                                    {
				                                    var mapping = CreateMaping(getXmlDocument(), protocolVersion, name);
			                                        // TryAdd keeps any mapping already stored under this
			                                        // code. A mapping whose name has no EntityType item
			                                        // gets code 0 from GetCode.
			                                        _cacheMappingByCode.TryAdd(mapping.Code, mapping);
				                                    return mapping;
			                                    });
		}

		/// <summary>
		/// Overwrites both caches with the given mappings; if two share a name or code, the later
		/// one in the list wins.
		/// </summary>
		public void PushMapping(List<Mapping> mappings)
		{
			foreach (var mapping in mappings)
			{
				_cacheMapping.AddOrUpdate(mapping.Name, mapping, (key,value)=>mapping);
				_cacheMappingByCode.AddOrUpdate(mapping.Code, mapping, (key,value)=>mapping);
			}
		}

		public Mapping ReadMapping(Version protocolVersion, string name)
		{
			// The lambda defers loading the document until the name is missing from the cache.
			return ReadMapping(() => GetXmlDocument(), protocolVersion, name);
		}

		public void ClearCache()
		{
			_cacheMapping.Clear();
			_cacheMappingByCode.Clear();
		}

		/// <summary>
		/// Order matters: UseMask decides whether the message or messageWithMask element is read by
		/// every later step, and ParentPostion must be known before rows are merged.
		/// </summary>
		private Mapping CreateMaping(XmlDocument xmlDocument, Version protocolVersion, string entityName)
		{
			var result = new Mapping
			{
				Name = entityName,
				Code = GetCode(xmlDocument, entityName),
			};
			result.UseMask = UseMask(xmlDocument, result.Name);
			// GetParentPosition counts every field before the parent element;
			// CountKeptParentFields recounts only those that survive the serialize and version
			// filters, so the position matches the indices GetMapMemebers assigns.
			result.ParentPostion = CountKeptParentFields(xmlDocument, protocolVersion, result.Name, result.UseMask, GetParentPosition(xmlDocument, result.Name, result.UseMask));
			result.HasFakeMask = HasFakeMask(xmlDocument, result.Name, result.UseMask, result.ParentPostion);
			result.LogEvent = GetLogEvent(xmlDocument, result.Name, result.UseMask);
			result.LogStat = GetLogStat(xmlDocument, result.Name, result.UseMask);
			result.LogData = GetLogData(xmlDocument, result.Name, result.UseMask);
			result.LogScripts = GetLogScripts(xmlDocument, result.Name, result.UseMask);
			result.LogPackets = GetLogPackets(xmlDocument, result.Name, result.UseMask);

			result.MapMembers.Clear();
			if (result.ParentPostion != -1)
			{
				// Parent rows start at index 0 and are shifted to begin at the insertion point.
				foreach (var mapRow in GetParentMapMemebers(
					xmlDocument,
					protocolVersion,
					result.Name,
					result.UseMask))
				{
					mapRow.Index += result.ParentPostion;
					result.MapMembers.Add(mapRow);
				}
			}
			// Own rows at or after the insertion point are pushed back by the number of parent
			// rows. For example, own fields a, b, parent, c with parent fields x, y give
			// ParentPostion 2 and the order a0, b1, x2, y3, c4.
			var count = result.MapMembers.Count;
			foreach (var mapRow in GetMapMemebers(
				xmlDocument,
				protocolVersion,
				result.Name,
				result.UseMask))
			{
				if (result.ParentPostion != -1 && mapRow.Index >= result.ParentPostion)
				{
					mapRow.Index += count;
				}
				result.MapMembers.Add(mapRow);
			}
			// The merged indices are distinct, so sorting by Index yields one ordering with no
			// ties.
			result.MapMembers.Sort((x, y) => x.Index - y.Index);
			if (_mappingsInProgress == null)
			{
				_mappingsInProgress = new Dictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);
			}
			// Registered before ReferenceCalculation so that a nested message referring back to
			// this entity gets this same instance instead of recursing without end.
			_mappingsInProgress[entityName] = result;
			try
			{
				ReferenceCalculation(xmlDocument, protocolVersion, result);
			}
			finally
			{
				// Removed even when ReferenceCalculation throws, so a failed build does not leave
				// a stale entry on this thread.
				_mappingsInProgress.Remove(entityName);
			}

			return result;
		}

		/// <summary>
		/// Looks up the EntityType item by name, ignoring case, and throws if it is absent or its
		/// value is not a ushort.
		/// </summary>
		private static ushort FindEntityCode(XmlNode xmlDocument, string name)
		{
			var xpath = $"./specification/enums/enum[@name='EntityType']/item[{XpathConditionForEntityName(name)}]/@value";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null || !ushort.TryParse(xmlNode.Value, out var result))
			{
				throw new Exception($"Для типа '{name}' не найден код сущности.");
			}
			return result;
		}

		private static string FindEntityName(XmlNode xmlDocument, ushort code)
		{
			var xpath = $"./specification/enums/enum[@name='EntityType']/item[@value='{code}']/@name";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				return null;
			}
			return xmlNode.Value;
		}

		/// <summary>
		/// Same lookup as FindEntityCode, but returns 0 instead of throwing.
		/// </summary>
		private static ushort GetCode(XmlNode xmlDocument, string entityName)
		{
			var xpath = $"./specification/enums/enum[@name='EntityType']/item[{XpathConditionForEntityName(entityName)}]/@value";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null || !ushort.TryParse(xmlNode.Value, out var result))
			{
				return 0;
			}
			return result;
		}

		private static string XpathConditionForEntityName(string entityName)
		{
			// translate folds only ASCII capitals on the XML side, while ToLower lowers the given
			// name with the current culture's rules.
			return $"translate(@name,'ABCDEFGHIJKLMNOPQRSTUVWXYZ','abcdefghijklmnopqrstuvwxyz')='{entityName.ToLower()}'";
		}

		/// <summary>
		/// A plain message element takes precedence over a messageWithMask element with the same
		/// name; throws when neither exists.
		/// </summary>
		private static bool UseMask(XmlNode xmlDocument, string entityName)
		{
			var xpathWithoutMask = $"./specification/messages/message[{XpathConditionForEntityName(entityName)}]";
			if (xmlDocument.SelectSingleNode(xpathWithoutMask) != null)
			{
				return false;
			}

			var xpathWithMask = $"./specification/messages/messageWithMask[{XpathConditionForEntityName(entityName)}]";
			if (xmlDocument.SelectSingleNode(xpathWithMask) == null)
			{
				throw new Exception($"Не найдено описание сущности '{entityName}'(./specification/messages/message).");
			}

			return true;
		}

		/// <summary>
		/// parentPostion is used only to tell whether a parent exists (-1 means none).
		/// </summary>
		private static bool HasFakeMask(XmlNode xmlDocument, string entityName, bool hasMask, int parentPostion)
		{
			var xpath = $"./specification/messages/message{(hasMask?"WithMask":string.Empty)}[{XpathConditionForEntityName(entityName)}]/@fake-mask";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);

			// An explicit fake-mask attribute decides the result, and "true" counts, ignoring
			// case; with no attribute and no parent the answer is false.
			if (parentPostion == -1 || xmlNode != null)
			{
				return xmlNode != null && xmlNode.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
			}

			// Without its own attribute, the value is inherited by walking up the chain named by
			// each parent attribute.
			var xpathParent = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@parent";
			var xmlNodeParent = xmlDocument.SelectSingleNode(xpathParent);
			if (xmlNodeParent == null)
			{
				throw new Exception($"Не найдено имя родителя для типа '{entityName}'.");
			}
			var parent = xmlNodeParent.Value;
			var parentUseMask = UseMask(xmlDocument, parent);
			var parentParentPosition = GetParentPosition(xmlDocument, parent, parentUseMask);
			return HasFakeMask(xmlDocument, parent, parentUseMask, parentParentPosition);
		}
		/// <summary>
		/// Returns -1 when the message has no parent child element, otherwise the number of field
		/// siblings before it, counted without filtering.
		/// </summary>
		private static int GetParentPosition(XmlNode xmlDocument, string entityName, bool hasMask = false)
		{
			var xpathParent = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/parent";
			if (xmlDocument.SelectSingleNode(xpathParent) == null)
			{
				return -1;
			}

			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/parent/preceding-sibling::field";
			var xmlNode = xmlDocument.SelectNodes(xpath);
			return xmlNode?.Count ?? throw new Exception($"Ошибка определения позиции родителя для типа {entityName}.");
		}

		/// <summary>
		/// Keeps the -1 "no parent" marker, otherwise counts only the preceding fields that
		/// GetMapMemebers would emit for this protocol version; this can throw on a malformed
		/// field.
		/// </summary>
		private static int CountKeptParentFields(XmlNode xmlDocument, Version protocolVersion, string entityName, bool hasMask, int parentPostion)
		{
			if (parentPostion == -1)
			{
				return -1;
			}
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/parent/preceding-sibling::field";
			return GetMapMemebers(xmlDocument.SelectNodes(xpath), protocolVersion, entityName).Count();
		}

		/// <summary>
		/// Returns null when nothing is in progress on the calling thread.
		/// </summary>
		private static Mapping FindMappingInProgress(string name)
		{
			return _mappingsInProgress != null && _mappingsInProgress.TryGetValue(name, out var inProgress) ? inProgress : null;
		}

		/// <summary>
		/// GetLogEvent and the four getters below it read one integer attribute each and return -1
		/// when it is absent or not an integer.
		/// </summary>
		private static int GetLogEvent(XmlNode xmlDocument, string entityName, bool hasMask = false)
		{
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@LogEvent";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
            if (xmlNode == null)
			{
				return -1;
			}
            if (!int.TryParse(xmlNode.Value, out var result))
			{
				return -1;
			}
			return result;
		}

		private static int GetLogStat(XmlNode xmlDocument, string entityName, bool hasMask = false)
		{
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@LogStat";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				return -1;
			}
			if (!int.TryParse(xmlNode.Value, out var result))
			{
				return -1;
			}
			return result;
		}

		private static int GetLogData(XmlNode xmlDocument, string entityName, bool hasMask = false)
		{
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@LogData";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				return -1;
			}
			if (!int.TryParse(xmlNode.Value, out var result))
			{
				return -1;
			}
			return result;
		}

		private static int GetLogScripts(XmlNode xmlDocument, string entityName, bool hasMask = false)
		{
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@LogScripts";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				return -1;
			}
			if (!int.TryParse(xmlNode.Value, out var result))
			{
				return -1;
			}
			return result;
		}
		private static int GetLogPackets(XmlNode xmlDocument, string entityName, bool hasMask = false)
		{
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@LogPackets";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				return -1;
			}
			if (!int.TryParse(xmlNode.Value, out var result))
			{
				return -1;
			}
			return result;
		}

		/// <summary>
		/// Returns an empty list when the message has no field children.
		/// </summary>
		private static IEnumerable<MapRow> GetMapMemebers(XmlNode xmlDocument, Version protocolVersion, string entityName, bool hasMask)
		{
			var xpath = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/field";
			var xmlNodeList = xmlDocument.SelectNodes(xpath);
			if (xmlNodeList == null || xmlNodeList.Count == 0)
			{
				return new List<MapRow>();
			}
			return GetMapMemebers(xmlNodeList, protocolVersion, entityName);
		}

		/// <summary>
		/// index advances only for fields that are kept, so the emitted rows are numbered 0..n-1
		/// with no gaps.
		/// </summary>
		private static IEnumerable<MapRow> GetMapMemebers(System.Collections.IEnumerable xmlNodeList, Version protocolVersion, string entityName)
		{
			var result = new List<MapRow>();
			var index = 0;
			foreach (XmlNode xmlNode in xmlNodeList)
			{
				// Missing name or type throws even for fields that serialize would skip, since
				// these checks come first.
				if (xmlNode.Attributes == null || xmlNode.Attributes.Count == 0)
				{
					throw new Exception($"Найдено поле без атрибутов для типа '{entityName}'.");
				}
				var name = xmlNode.Attributes["name"];
				if (name == null)
				{
					throw new Exception($"Не найден атрибут 'name' для типа '{entityName}'.");
				}

				var sourceType = xmlNode.Attributes["type"];
				if (sourceType == null)
				{
					throw new Exception($"У поля '{name.Value}' не найден атрибут 'type' для типа '{entityName}'.");
				}

				var serialize = xmlNode.Attributes["serialize"];
				// A field is kept when serialize is absent or "true" (ignoring case); any other
				// value drops it.
				if (serialize == null || serialize.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
				{
					var fieldVersion = xmlNode.Attributes["version"];
					// A version filter is an operator followed by a version, e.g. "<2.5" keeps the
					// field only for protocols below 2.5, "=2.5" only at 2.5, and ">2.5" only
					// above 2.5. Values of two characters or fewer apply no filter.
					if (fieldVersion != null && !string.IsNullOrEmpty(fieldVersion.Value) && fieldVersion.Value.Length > 2)
					{
						// An unparseable version or an unknown operator drops the field.
						if (!Version.TryParse(fieldVersion.Value.Substring(1), out var version))
						{
							continue;
						}
						switch (fieldVersion.Value[0])
						{
							case '<':
								if (protocolVersion >= version)
								{
									continue;
								}
								break;
							case '=':
								if (protocolVersion != version)
								{
									continue;
								}
								break;
							case '>':
								if (protocolVersion <= version)
								{
									continue;
								}
								break;
							default:
								continue;
						}
					}
					var type = sourceType.Value;
					var width = -1;
					var signed = true;
					var isArray = false;
					var nullable = false;
					// For "integer", width and signed come from attributes; signed stays true
					// unless the attribute is "false".
					if (type == "integer")
					{
						var widthNode = xmlNode.Attributes["width"];
						if (widthNode != null)
						{
							int.TryParse(widthNode.Value, out width);
						}
						var signedNode = xmlNode.Attributes["signed"];
						if (signedNode != null)
						{
							signed = !signedNode.Value.Equals("false", StringComparison.OrdinalIgnoreCase);
						}
					}
					else if (type == "double")
					{
						width = 8;
					}
					else
					{
						// Sized names are normalized to "integer", e.g. "Int16" gives signed width
						// 2 and "UInt32" gives unsigned width 4, since the bit count is divided by
						// 8.
						var isInt = type.StartsWith("Int", StringComparison.OrdinalIgnoreCase);
						var isUInt = type.StartsWith("UInt", StringComparison.OrdinalIgnoreCase);
						if (isInt || isUInt)
						{
							signed = isInt;
							if(int.TryParse(type.Substring(isInt?3:4),out width))
							{
								width /= 8;
							}
							type = "integer";
						}
					}
					var sourceWidth = width;
					// When the array attribute is present, sourceWidth becomes 1 whatever its
					// value, while Width keeps the element width.
					var arrayAttribute = xmlNode.Attributes["array"];
					if (arrayAttribute != null)
					{
						isArray = arrayAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
						sourceWidth = 1;
					}
					var nullableAttribute = xmlNode.Attributes["nullable"];
					if (nullableAttribute != null)
					{
						nullable = nullableAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
					}
					// -1 means no size attribute was given.
					var maxSize = -1;
					var maxSizeNode = xmlNode.Attributes["size"];
					if (maxSizeNode != null)
					{
						int.TryParse(maxSizeNode.Value, out maxSize);
					}
					result.Add(new MapRow
					{
						Index = index++,
						Source = name.Value,
						SourceType = type,
						Width = width,
						SourceWidth = sourceWidth,
						Signed = signed,
						IsArray = isArray,
						Nullable = nullable,
						MaxSize = maxSize
					});
				}

			}
			return result;
		}
		/// <summary>
		/// Builds the full row list of the entity's parent, named by its parent attribute,
		/// including the parent's own ancestors, using the same splice as CreateMaping; the indices
		/// it returns start at 0.
		/// </summary>
		private static IEnumerable<MapRow> GetParentMapMemebers(XmlNode xmlDocument, Version protocolVersion, string entityName, bool hasMask = false)
		{
			var xpathParent = $"./specification/messages/message{(hasMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(entityName)}]/@parent";
			var xmlNodeParent = xmlDocument.SelectSingleNode(xpathParent);
			if (xmlNodeParent == null)
			{
				throw new Exception($"Не найдено имя родителя для типа '{entityName}'.");
			}
			var parent = xmlNodeParent.Value;
			var parentUseMask = UseMask(xmlDocument, parent);
			// The parent's own mask flag and kept-field count are used, not the child's.
			var parentParentPosition = CountKeptParentFields(xmlDocument, protocolVersion, parent, parentUseMask, GetParentPosition(xmlDocument, parent, parentUseMask));

			var result = new List<MapRow>();

			if (parentParentPosition != -1)
			{
				foreach (var mapRow in GetParentMapMemebers(
					xmlDocument,
					protocolVersion,
					parent,
					parentUseMask))
				{
					mapRow.Index += parentParentPosition;
					result.Add(mapRow);
				}
			}
			var xpath = $"./specification/messages/message{(parentUseMask ? "WithMask" : string.Empty)}[{XpathConditionForEntityName(parent)}]/field";
			var xmlNodeList = xmlDocument.SelectNodes(xpath);
			if (xmlNodeList == null)
			{
				throw new Exception($"Не найдены поля для типа '{entityName}' из родителя '{parent}'.");
			}
			var count = result.Count;
			foreach(var mapRow in GetMapMemebers(xmlNodeList, protocolVersion, parent))
			{
				if (parentParentPosition != -1 && mapRow.Index >= parentParentPosition)
				{
					mapRow.Index += count;
				}
				result.Add(mapRow);
			}
			return result;
		}
		
		/// <summary>
		/// Resolves each row's width, collects the enums and messages the rows use into References,
		/// and marks the first and last rows.
		/// </summary>
		private void ReferenceCalculation(XmlDocument xmlDocument, Version protocolVersion, Mapping mapping)
		{
			mapping.References.Clear();

			// Default widths by type name, applied only when a row still has SourceWidth -1, e.g.
			// an integer without a width attribute becomes 4.
			var basicSources = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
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
				{"entity", 0}
			};

			MapRow prevMapRow = null;
			foreach (var mapRow in mapping.MapMembers)
			{
				var sourceType = mapRow.SourceType;
				if (basicSources.ContainsKey(sourceType))
				{
					if (mapRow.SourceWidth == -1)
					{
						mapRow.SourceWidth = basicSources[sourceType];
						mapRow.Width = mapRow.SourceWidth;
					}
				}
				else if (mapRow.IsEnum)
				{
					// The enum name is the type string with its first seven characters removed.
					// The enum's width attribute is required, and signed defaults to true.
					var enumName = sourceType.Substring(7);
					mapRow.SourceWidth = GetWidthForEnum(xmlDocument, enumName);
					mapRow.Width = mapRow.SourceWidth;
					mapRow.Signed = GetSignedForEnum(xmlDocument, enumName);
					// Each enum is added once, as a pseudo-Mapping whose rows hold item values in
					// Index and item names in Source.
					if (!mapping.References.ContainsKey(mapRow.ShortTypeName))
					{
						var enumValues = new Mapping { Name = mapRow.ShortTypeName };
						mapping.References.Add(mapRow.ShortTypeName, enumValues);
						foreach (var item in GetItemsForEnum(xmlDocument, mapRow.ShortTypeName))
						{
							enumValues.MapMembers.Add(new MapRow { Index = item.Key, Source = item.Value });
						}
					}

				}
				else if (mapRow.IsMessage)
				{
					if (!mapping.References.ContainsKey(mapRow.ShortTypeName))
					{
						// Nested messages are built recursively and bypass the cache. A message
						// already being built on this thread is referenced as that same instance.
						mapping.References.Add(mapRow.ShortTypeName, FindMappingInProgress(mapRow.ShortTypeName) ?? CreateMaping(xmlDocument, protocolVersion, mapRow.ShortTypeName));
					}
					// The row itself carries a width of 1 whatever the nested message contains.
					mapRow.SourceWidth = 1;
				}
				else
				{
					// A type that is not basic, enum or message throws, which stops the whole
					// CreateMaping.
					throw new Exception($"Не опознанный тип '{sourceType}' члена.");
				}
				// Each row is marked last and cleared when the next row arrives, so only the final
				// row keeps IsLast.
				if (prevMapRow == null)
				{
					mapRow.IsFirst = true;
				}
				if (prevMapRow != null)
				{
					prevMapRow.IsLast = false;
				}
				mapRow.IsLast = true;
				prevMapRow = mapRow;
			}

			// Lifts messages used by the referenced mappings' rows into this mapping's References
			// as well. For example, A -> B -> C gives A both B and C. This goes one level beyond
			// the direct references, and these entries come from the shared name cache.
			var nested = mapping.References.SelectMany(o => o.Value.MapMembers).Where(o => o.IsMessage).Select(o => o.ShortTypeName).ToList();
			foreach (var referenceName in nested)
			{
				if(!mapping.References.ContainsKey(referenceName))
				{
					mapping.References.Add(referenceName, FindMappingInProgress(referenceName) ?? _cacheMapping.GetOrAdd(referenceName, s => CreateMaping(xmlDocument, protocolVersion, referenceName)));
				}
			}

		}

		/// <summary>
		/// Throws when the enum or its integer width attribute is missing.
		/// </summary>
		private static int GetWidthForEnum(XmlNode xmlDocument, string enumName)
		{
			var xpath = $"./specification/enums/enum[{XpathConditionForEntityName(enumName)}]/@width";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null || !int.TryParse(xmlNode.Value, out var result))
			{
				throw new Exception($"Не удалось получить ширину перечисления '{enumName}'.");
			}
			return result;
		}
		/// <summary>
		/// bool.TryParse accepts only "true" or "false", ignoring case; anything else, or no
		/// attribute, counts as signed.
		/// </summary>
		private static bool GetSignedForEnum(XmlNode xmlDocument, string enumName)
		{
			var xpath = $"./specification/enums/enum[{XpathConditionForEntityName(enumName)}]/@signed";
			var xmlNode = xmlDocument.SelectSingleNode(xpath);
			if (xmlNode == null || !bool.TryParse(xmlNode.Value, out var result))
			{
				return true;
			}
			return result;
		}

		/// <summary>
		/// Returns item value and name pairs in document order; duplicate values stay as separate
		/// pairs.
		/// </summary>
		private static IList<KeyValuePair<int, string>> GetItemsForEnum(XmlNode xmlDocument, string enumName)
		{
			var xpath = $"./specification/enums/enum[{XpathConditionForEntityName(enumName)}]/item";
			var xmlNodeList = xmlDocument.SelectNodes(xpath);
			if (xmlNodeList == null)
			{
				throw new Exception($"Коллекция возможных значений для перечисления '{enumName}' не найдена в файле '{xmlDocument}'.");
			}
			var list = new List<KeyValuePair<int, string>>();
			foreach (var xmlNode in xmlNodeList.OfType<XmlNode>())
			{
				if (xmlNode.Attributes == null)
				{
					continue;
				}
				var name = xmlNode.Attributes["name"];
				var value = xmlNode.Attributes["value"];
				// Items lacking a name, a value, or an integer value are skipped, not reported.
				if (name == null || value == null || !int.TryParse(value.Value, out var name_value))
				{
					continue;
				}
				list.Add(new KeyValuePair<int, string> (name_value, name.Value));
			}
			return list;
		}

		/// <summary>
		/// Reads items of the enum named Messages, ignoring case, into value-keyed message texts;
		/// link is optional.
		/// </summary>
		public Dictionary<int, Interfaces.Message> GetMessages()
		{
			var xpath = $"./specification/enums/enum[{XpathConditionForEntityName("Messages")}]/item";
			var xmlNodeList = GetXmlDocument().SelectNodes(xpath);
			if (xmlNodeList == null)
			{
				throw new Exception("Коллекция 'messages' не найдена в файле 'ad.xml'.");
			}
			var list = new Dictionary<int, Interfaces.Message>(xmlNodeList.Count);
			foreach (var xmlNode in xmlNodeList.OfType<XmlNode>())
			{
				if (xmlNode.Attributes == null)
				{
					continue;
				}
				var value = xmlNode.Attributes["value"];
				var comment = xmlNode.Attributes["comment"];
				var link = xmlNode.Attributes["link"];
				// Items without a value or comment, or with a non-integer value, are skipped.
				if (value == null || comment == null || !int.TryParse(value.Value, out var value_j))
				{
					continue;
				}
				var item = new Interfaces.Message
				{
					Text = comment.Value,
					Link = link?.Value
				};
				// Dictionary.Add throws if two items share a value.
				list.Add(value_j, item);
			}

			return list;
		}
	}
}
