/*
 * Abstract base adding a long Revision number to masked entities.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public abstract class RevisionEntityBase : EntityBaseMasked
    {
        public long Revision { get; set; }
    }
}
