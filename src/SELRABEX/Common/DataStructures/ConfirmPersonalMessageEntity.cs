using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Confirmation that a personal message was read.
    /// </summary>
    public sealed class ConfirmPersonalMessageEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ConfirmPersonalMessageEntity; }
        }
    }
}
