/*
 * Carries what a login yields: the user's identity, PIN and tokens, protocol version, order
 * prefix, demo flag and a list of per-front-end connection entries. Callers look up an entry by
 * front-end type, and GetSessionId builds on that lookup to return the entry's connection key.
 */
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class UserCredentialsEntity : EntityBase
    {
        public List<ZoneConnectionInfo> ZoneConnectionInfos = new List<ZoneConnectionInfo>();
        public override EntityType TypeID => EntityType.UserCredentials;

        public string Login { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// PIN of the client and the passport tokens the web front end hands out with the
        /// credentials (ConnectionManager keeps the tokens).
        /// </summary>
        public string Pin { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public Messages MessageId { get; set; }

        public string ProtocolVersion { get; set; }
        public string OrderPrefix { get; set; }

        public bool Demo { get; set; }

        /// <summary>
        /// Returns 0 when no entry matches the front end; otherwise it returns the ConnectionKey of
        /// the matching entry.
        /// </summary>
        public long GetSessionId(FrontEndType frontEndType)
        {
            var info = GetZoneConnectionInfo(frontEndType);
            if (info == null)
                return 0;
            return info.ConnectionKey;
        }

        /// <summary>
        /// Only the first entry for a front end counts, and later duplicates are ignored. The
        /// result is null when nothing matches or when the list field has been set to null.
        /// </summary>
        public ZoneConnectionInfo GetZoneConnectionInfo(FrontEndType frontEndType)
        {
            return ZoneConnectionInfos?.FirstOrDefault(item => item.FrontEndType == frontEndType);
        }
    }
}
