/*
 * Turns a protocol description, a list of messages and their fields, into mapping tables and into
 * the runtime types used for sending and receiving. GetMapping walks Messages in list order,
 * building one Mapping per message whose rows come from PopulateFields. A struct field must name a
 * nested message accepted earlier in the list, or its whole message is dropped. Nested messages
 * are kept only as references for later messages; the rest are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures.Entities;
using NetProtocol.Containers;
using SELRABEX.Common.Helpers;
using NetProtocol.Entities;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ProtocolInfoEntity : EntityBase
    {
        public readonly List<AdMessage> Messages = new List<AdMessage>();
        /// <summary>
        /// GetMapping skips messages named here, ignoring case.
        /// </summary>
        private readonly HashSet<string> _exception = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DataCacheQueryNextReplyEntity" };

        public override EntityType TypeID { get { return EntityType.ProtocolInfoEntity; } }
        public string ProtocolVersion { get; set; }

        /// <summary>
        /// Appends one MapRow per field, with Index counting from 0. Width starts as the declared
        /// Size and is replaced by the fixed width of numeric, boolean, date and double types.
        /// Returns false at the first struct name that getReference rejects, leaving earlier rows
        /// in mapMembers.
        /// </summary>
        public bool PopulateFields(List<ADField> fields, List<MapRow> mapMembers, Func<string, bool> getReference)
        {
            var offset = 0;
            foreach (var field in fields)
            {
                var row = new MapRow { Index = offset++, Source = field.Name, SourceType = field.Type.ToString().ToLower(), IsArray = field.Array, Width = field.Size, SourceWidth = field.Size, MaxSize = field.Size, Nullable = field.Nullable};
                switch (field.Type)
                {
                case AdFieldType.Boolean:
                    row.Width = 1;
                    break;
                case AdFieldType.Uint8:
                    row.Signed = false;
                    row.Width = 1;
                    break;
                case AdFieldType.Int8:
                    row.Signed = true;
                    row.Width = 1;
                    break;
                case AdFieldType.Uint16:
                    row.Signed = false;
                    row.Width = 2;
                    break;
                case AdFieldType.Int16:
                    row.Signed = true;
                    row.Width = 2;
                    break;
                case AdFieldType.Uint32:
                    row.Signed = false;
                    row.Width = 4;
                    break;
                case AdFieldType.Int32:
                    row.Signed = true;
                    row.Width = 4;
                    break;
                case AdFieldType.Uint64:
                    row.Signed = false;
                    row.Width = 8;
                    break;
                case AdFieldType.Int64:
                    row.Signed = true;
                    row.Width = 8;
                    break;
                case AdFieldType.Datetime:
                    row.Width = 8;
                    break;
                case AdFieldType.Double:
                    row.Width = 8;
                    break;
                // Struct rows point at the nested message by path.
                case AdFieldType.Struct:
                    row.SourceType = "/messages/" + field.StructTypeName;
                    if (!getReference(field.StructTypeName)) return false;
                    break;
                }
                // Every type whose enum value lies between Uint8 and Int64 becomes "integer",
                // while others keep the lowercase enum name; an Int16 field of size 0 ends with
                // Width 2, Signed true, SourceType "integer".
                if (field.Type >= AdFieldType.Uint8 && field.Type <= AdFieldType.Int64) row.SourceType = "integer";
                mapMembers.Add(row);
            }
            return true;
        }

        public List<Mapping> GetMapping()
        {
            var result = new List<Mapping>();
            var references = new Dictionary<string, Mapping>(StringComparer.OrdinalIgnoreCase);
            foreach (var message in Messages)
            {
                if (_exception.Contains(message.Name)) continue;
                // Mask kind Fake sets HasFakeMask, Regular sets UseMask, and any other kind sets
                // neither.
                var map = new Mapping
                              {
                                  Code = (ushort) message.Id,
                                  Name = message.Name,
                                  HasFakeMask = message.Mask == AdMessageMaskType.Fake,
                                  UseMask = message.Mask == AdMessageMaskType.Regular
                              };
                // Looks up the struct by name, ignoring case, and copies it and its own references
                // into this map, so a struct B holding struct C gives the message both B and C.
                var isValid = PopulateFields(message.Fields, map.MapMembers, name =>
                                                                                 {
                                                                                     Mapping structMap;
                                                                                     if (!references.TryGetValue(name, out structMap)) return false;
                                                                                     map.References[name] = structMap;
                                                                                     foreach (var element in structMap.References)
                                                                                         map.References[element.Key] = element.Value;
                                                                                     return true;
                                                                                 });
                if (isValid)
                {
                    if (message.Direction == ADMessageDirection.Nested)
                    {
                        // The first valid nested message with a given name wins; later ones are
                        // ignored.
                        if (!references.ContainsKey(message.Name)) references.Add(message.Name, map);
                    }
                    else
                        result.Add(map);
                }
            }
            return result;
        }

        /// <summary>
        /// Tries both namespace prefixes in each loaded assembly, ignoring case, and returns the
        /// first match or null.
        /// </summary>
        private Type GetType(string name)
        {
            var prefixes = new[] { "SELRABEX.Common.DataStructures.", "SELRABEX.Common.Helpers." };
            // ReSharper disable LoopCanBeConvertedToQuery
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var prefix in prefixes)
                {
                    var type = assembly.GetType(prefix + name, false, true);
                    if (type != null) return type;
                }
            }
            // ReSharper restore LoopCanBeConvertedToQuery
            return null;
        }
        /// <summary>
        /// Messages going Out or Both; a name with no matching type gives a null entry.
        /// </summary>
        public ICollection<Type> GetReceiveTypes()
        {
            return Messages.Where(o => o.Direction == ADMessageDirection.Out || o.Direction == ADMessageDirection.Both).Select(message => GetType(message.Name)).ToArray();
        }

        /// <summary>
        /// Messages going In or Both, resolved the same way.
        /// </summary>
        public ICollection<Type> GetSendTypes()
        {
            return Messages.Where(o => o.Direction == ADMessageDirection.In || o.Direction == ADMessageDirection.Both).Select(message => GetType(message.Name)).ToArray();
        }
    }
}
