/*
 * Chat user record with a nickname and an integer LockWeight. It is tagged ChatUserInfo so that
 * ClientADFactory.Create can rebuild it.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public sealed class ChatUserInfoEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.ChatUserInfo; }
        }

        public Int32 IdChatUser { get; set; }
        public String NickName { get; set; }
        public Int32 LockWeight { get; set; }
    }
}
