/*
 * Base for pooled items. ArrayIndex is the item's slot in the pool, ReferenceCount counts its
 * holders, and ReleaseMe calls the Release delegate when one is set.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    public class SyncLinkedItem
    {
        public Action<SyncLinkedItem> Release { private get; set; }

        public int ArrayIndex;
        public int ReferenceCount;

        public void ReleaseMe()
        {
            if(Release!=null)
                Release(this);
        }
    }
}
