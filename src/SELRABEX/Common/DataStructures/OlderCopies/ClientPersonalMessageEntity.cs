/*
 * A client-side copy of a PersonalMessageEntity, with its own TypeID and a WasRead state that
 * every constructor starts at New. The copying constructor chains to the parameterless one. Unless
 * the parent is null, it then copies date, id, operation, flags, text and version.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ClientPersonalMessageEntity : PersonalMessageEntity
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientPersonalMessageEntity; }
        }

        public ClientPersonalMessageEntity()
        {
            WasRead = PersonalMessageState.New;
        }

        public PersonalMessageState WasRead { get; set; }

        public ClientPersonalMessageEntity(PersonalMessageEntity parent = null) : this()
        {
            if (parent == null)
                return;
            DtPersonalMessage  = parent.DtPersonalMessage;
            IdPersonalMessage  = parent.IdPersonalMessage;
            Operation          = parent.Operation;
            PersonalMessageFlags    = parent.PersonalMessageFlags;
            Text               = parent.Text;
            Version            = parent.Version;
        }
    }
}
