// Stand-in for the broker's trading front end (not available): the chat its trading zone carries.
// The signed-in user is chat user 1 under the login; the broker's common chat is group 1. A message
// a session sends gets its number, time and sender here, is kept, and goes to every trade session
// (the group's members; a private message's sender and recipient are the one user here).
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace FrontEnd
{
    public sealed class Chat
    {
        public const int CommonGroup = 1;
        private readonly object _lock = new object();
        private readonly List<ChatMessageEntity> _messages = new List<ChatMessageEntity>();
        private int _lastId;

        public Chat(string login)
        {
            User = new ChatUserInfoEntity { IdChatUser = 1, NickName = login, Version = 1 };
        }

        public ChatUserInfoEntity User { get; }

        /// <summary>
        /// What a trade session gets once it is authorized: who the user is in the chat and the
        /// messages kept, the user's entry into the common group last.
        /// </summary>
        public IList<IADSerializable> Join()
        {
            Post(new ChatMessageEntity { SenderNickname = "Чат", IdChatGroup = CommonGroup, Text = User.NickName + " в чате" });
            var list = new List<IADSerializable> { User };
            lock (_lock)
                list.AddRange(_messages);
            return list;
        }

        /// <summary>
        /// A message the user sent, as it goes back to the chat.
        /// </summary>
        public ChatMessageEntity Send(ChatMessageEntity message)
        {
            message.IdSender = User.IdChatUser;
            message.SenderNickname = User.NickName;
            return Post(message);
        }

        private ChatMessageEntity Post(ChatMessageEntity message)
        {
            lock (_lock)
            {
                message.IdChatMessage = ++_lastId;
                message.DtChatMessage = DateTime.Now;
                message.Version = _lastId;
                message.Operation = Operation.Inserted;
                _messages.Add(message);
            }
            return message;
        }
    }
}
