/*
 * Decides an indicator row's update action by comparing the local hash with the site hash,
 * ignoring case: Add when only the site has a hash, Update when the two differ, otherwise None.
 */
using SELRABEX.Common.DataStructures;
using System;

namespace GUI.MAT
{
    public class IndicatorRow : BaseRow<TorlafenScriptEntity>
    {
        public IndicatorRow(TorlafenScriptEntity siteIndicatorEntity) : base(siteIndicatorEntity) { }

        public override UpdateAction UpdateActionField
        {
            get
            {
                // Only an exactly empty site hash counts as "nothing on the site" here. A
                // whitespace hash goes on to be compared.
                if (SiteItem.Hash == string.Empty)
                    return UpdateAction.None;
                if (string.IsNullOrWhiteSpace(LocalHash)) return UpdateAction.Add;
                if (LocalHash.ToUpper() != SiteItem.Hash.ToUpper()) return UpdateAction.Update;
                return UpdateAction.None;
            }
        }
    }
}
