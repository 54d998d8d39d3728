/*
 * Describes a script with its id, names, author, type, object type, hash, last update time,
 * indicator ids and script text, under type id MC268. ScriptLastUpdateStr turns the update time
 * into display text.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [Serializable]
    public class TorlafenScriptEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC268_TorlafenScript;
            }
        }

        public int Id { get; set; }
        public string ShortName { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string Type { get; set; }
        public string ObjectType { get; set; }
        public string Hash { get; set; }
        public DateTime ScriptLastUpdate { get; set; }

        public string ScriptLastUpdateStr
        {
            get
            {
                // DateTime.MinValue, which is also the default for an unset DateTime, maps to an
                // empty string. Any other value is formatted as a two-digit day and month, a
                // four-digit year, and 24-hour hours and minutes.
                if (ScriptLastUpdate == DateTime.MinValue)
                {
                    return string.Empty;    
                }

                else 
                {
                    return ScriptLastUpdate.ToString("dd.MM.yyyy HH:mm");
                }
            }
        }

        public List<int> IndicatorIds { get; set; }

        public string Script { get; set; }
    }
}
