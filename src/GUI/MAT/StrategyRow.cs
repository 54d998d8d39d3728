/*
 * Decides a strategy row's update action the same way as for indicators. The local and site hashes
 * are compared ignoring case, giving Add, Update or None.
 */
using SELRABEX.Common.DataStructures;
using System;

namespace GUI.MAT
{
    public class StrategyRow : BaseRow<TorlafenScriptEntity>
    {

        public StrategyRow(TorlafenScriptEntity siteStrategyEntity) : base(siteStrategyEntity) { }

        public override UpdateAction UpdateActionField
        {
            get
            {
                // A null, empty or whitespace site hash all yield None, which is broader than the
                // indicator row's exact empty-string test.
                if (string.IsNullOrWhiteSpace(SiteItem.Hash)) return UpdateAction.None;
                if (string.IsNullOrWhiteSpace(LocalHash)) return UpdateAction.Add;
                if (LocalHash.ToUpper() != SiteItem.Hash.ToUpper()) return UpdateAction.Update;
                return UpdateAction.None;
            }
        }
    }
}
