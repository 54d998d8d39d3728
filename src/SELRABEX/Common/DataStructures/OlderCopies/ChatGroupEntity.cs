/*
 * Chat group record carrying its name, the ifEnable integer, IdLoginChatGroup, a
 * reading-confirmation switch, a user role and a client strategy id with its name.
 * ClientADFactory.Create builds it for TypeID ChatGroup, and it has no IdCompressed key.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ChatGroupEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ChatGroup; }
        }

        public Int32 IdChatGroup { get; set; }
        public String NameChatGroup { get; set; }
        public Int32 ifEnable { get; set; }
        public Int32 IdLoginChatGroup { get; set; }

        public Boolean ConfirmReading { get; set; }

        public ChatUserRoleType IdRole { get; set; }

        public int IdClientStrategy { get; set; }

        public string NameClientStrategy { get; set; }
    }
}
