/*
 * Adds IdFI, board and gate ids, a revision and init flags to masked entities, with a revision
 * stamp helper and the group match used by the init managers.
 */
using System;
using System.Collections.Concurrent;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    public abstract class IdentifiableEntity : EntityBaseMasked, Identifiable, I_IdGate
    {
        public int IdFI { get; set; }

        public MarketBoardType IdBoard { get; set; }

        public Gate IdGate { get; set; }

        public long Revision { get; set; }

        public InitFlagType Flags { get; set; }

        /// <summary>
        /// Puts DaysSince1990 plus seed in the upper 32 bits and adds rev below: 12000 days, seed 0
        /// and rev 5 give (12000 &lt;&lt; 32) + 5.
        /// </summary>
        public void SetRevision1990(long rev, int seed = 0)
        {
            Revision = DateTimer.DaysSince1990 + seed;
            Revision <<= 32;
            Revision += rev;
        }

        public static bool GroupCheck(Identifiable item, Identifiable group)
        {
            return (group.IdGate == 0 || item.IdGate == group.IdGate) &&
                   (group.IdBoard == 0 || item.IdBoard == group.IdBoard);
        }
    }
}
