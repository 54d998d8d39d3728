/*
 * Keeps one in-memory store of chat messages and reports what changed in it. Incoming messages are
 * merged by id and version through the primary index; group messages are also reachable through
 * the group index, and direct messages through a user index that is rebuilt whenever the logged
 * user's info arrives. Each change is queued in a shared list under the store's lock, and
 * TryGetChanges drains that list into keys per group or per user. Callers then read the messages
 * through the two indexers. A chat disconnect empties the store and raises OnChatCleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core.Managers.ChatManager
{
    #region **** ChatUserInfo Index ****

    public class ChatManager
    {
        /// <summary>
        /// Positions of the indexes inside _chatMessages. Primary (0) and Group (1) are built in
        /// the constructor; the ByUser (2) slot is filled only by CreateUserIndex, which runs from
        /// OnChatUserInfo.
        /// </summary>
        public enum ChatMessagesIndexNumber
        {
            Primary,
            Group,
            ByUser
        }

        #region *** Static Instance ***

        private static ChatManager _instance;

        public static ChatManager Instance
        {
            // Created on first access, and creating it also subscribes to connection status
            // changes.
            get { return _instance ?? (_instance = new ChatManager()); }
        }

        #endregion

        /// <summary>
        /// Logged-user info that has not yet been handed out; TryGetChanges returns it once and
        /// then sets it back to null.
        /// </summary>
        private ChatUserInfoEntity _myInfoUpdate;

        private readonly IndexedListManager<int, ChatMessageEntity> _chatMessages;
        /// <summary>
        /// Messages added, replaced or deleted since the last TryGetChanges. It is guarded by
        /// _chatMessages.Locker and replaced by a new list each time it is drained.
        /// </summary>
        private List<ChatMessageEntity> _changes;

        private int _countOfResultsInChatUserFullInfoRequest = 50;

        private ChatManager()
        {
            _chatMessages = new IndexedListManager<int, ChatMessageEntity>(
                new List<ChatMessageEntity>(),
                new List<IIndex<ChatMessageEntity>>
                {
                    new UniqueIndexedList<int, ChatMessageEntity>(
                        "Primary key",
                        m => m.IdChatMessage),
                    // Index by Chat Group Id
                    new IndexedFilteredList<int, ChatMessageEntity>("Group",
                        m => m.IdChatGroup,
                        mm => mm.IdChatGroup != 0)
                });

                MyInfo = new ChatUserInfoEntity();
                _changes = new List<ChatMessageEntity>();

            ConnectionManager.Instance.ConnectionStatusChanged += Instance_ConnectionStatusChanged;
        }

        public ChatUserInfoEntity MyInfo { get; set; }

        public long Version { get; set; }

        private IIndex<ChatMessageEntity> UserIndex
        {
            get { return _chatMessages[(int) ChatMessagesIndexNumber.ByUser]; }
        }

        private IIndex<ChatMessageEntity> GroupIndex
        {
            get { return _chatMessages[(int) ChatMessagesIndexNumber.Group]; }
        }

        public event EventHandler OnChatCleared;

        public void OnChatMessages(IEnumerable<IADSerializable> incomingMessages)
        {
            // The helper works against index 0, the unique primary key on IdChatMessage.
            var index = new IndexedUpdateHelper<int, ChatMessageEntity>(_chatMessages, 0);
            lock (_chatMessages.Locker)
            {
                foreach (
                    var newMessage in incomingMessages.OfType<ChatMessageEntity>())
                {
                    // ChatMessageEntity with Operation == NoOper should never arrive
                    if (newMessage.Operation == Operation.NoOper) continue;
                    
                    // A delete for an id that is not stored is ignored, so it is not reported as a
                    // change.
                    if (newMessage.Operation == Operation.Delete)
                    {
                        if (!index.FindValue(newMessage)) continue;

                        index.RemoveValue();
                        _changes.Add(newMessage);
                        continue;
                    }

                    // A message is stored when it is new, or when it is newer than the stored
                    // copy. For example, with version 5 stored, an incoming 5 is skipped and an
                    // incoming 6 replaces it. Short-circuiting means Value is read only after a
                    // successful FindValue.
                    if (!index.FindValue(newMessage) ||
                        index.Value.Version < newMessage.Version)
                    {
                        index.ApplyValueWithReplace(newMessage);
                        _changes.Add(newMessage);

                    }
                }
            }
        }

        /// <summary>
        /// Gets the user that is not MyInfo when the chat message is directed
        /// or the sender when the chat message is from a chatgroup
        /// The GetUser request is based on the current UserInfoIndex definition.
        /// </summary>
        public int GetUserIndexValue(ChatMessageEntity m)
        {
            // In the case of a directed message (Recipient), use the not MyInfo user.
            if (m.IdRecipient != 0 && MyInfo.IdChatUser != m.IdRecipient)
                return m.IdRecipient;
            // Group messages (recipient 0) and messages sent to the logged user are keyed by their
            // sender. With MyInfo id 7, a message from 7 to 9 gives 9, and a message from 9 to 7
            // also gives 9.
            return m.IdSender;
        }

        /// <summary>
        /// Uses the same choice as GetUserIndexValue, but returns a new entity that carries the
        /// other user's id and nickname in the sender fields.
        /// </summary>
        public ChatMessageEntity GetOtherUserInfo(ChatMessageEntity m)
        {
            // In the case of a directed message (Recipient), use the not MyInfo user.
            if (m.IdRecipient != 0 && MyInfo.IdChatUser != m.IdRecipient)
                return new ChatMessageEntity {IdSender = m.IdRecipient, SenderNickname = m.RecipientNickname};
            return new ChatMessageEntity {IdSender = m.IdSender, SenderNickname = m.SenderNickname};
        }

        /// <summary>
        /// Sets the ChatUseInfo entity that represents the logged user.
        /// This operation will clear all Users (not Groups) ChatMessages currently stored.
        /// </summary>
        public void OnChatUserInfo(IEnumerable<IADSerializable> list)
        {
            lock (_chatMessages.Locker)
            {
                // First throws InvalidOperationException when the list holds no
                // ChatUserInfoEntity.
                _myInfoUpdate = list.OfType<ChatUserInfoEntity>().First();

                var index = UserIndex;
                if (index != null)
                {
                    // adding message deletion to notification
                    _changes.AddRange(index.Values()
                        .Select(m => new ChatMessageEntity
                        {
                            IdChatMessage = m.IdChatMessage,
                            IdSender = m.IdSender,
                            IdRecipient = m.IdRecipient,
                            IdChatGroup = m.IdChatGroup,
                            Operation = Operation.Delete
                        }));
                    // The delete stubs queued above keep the sender, recipient and group, so
                    // TryGetChanges can still group them once the old index is gone.
                    FreeUserIndex();
                }
                // MyInfo must be set before CreateUserIndex, because the index key selector
                // GetUserIndexValue reads MyInfo.
                MyInfo = _myInfoUpdate;
                CreateUserIndex();
                // Every direct message, now keyed for the new user, is queued again as a change.
                _changes.AddRange(UserIndex.Values());
            }
        }

        public bool TryGetChanges(out IDictionary<ChatGroupUserKey, IEnumerable<KeyValuePair<int, Operation>>> updates,
            out ChatUserInfoEntity chatUserInfoEntity)
        {
            updates = null;
            chatUserInfoEntity = null;

            lock (_chatMessages.Locker)
            {
                if (_changes.Count > 0)
                {
                    updates = new Dictionary<ChatGroupUserKey, IEnumerable<KeyValuePair<int, Operation>>>();

                    // Group messages are keyed as (group, 0) and direct messages as (0, other
                    // user). For example, a change to message 1 in group 3 and a delete of message
                    // 2 from user 9 give (3,0)→[(1, its operation)] and (0,9)→[(2, Delete)].
                    foreach (var group in
                        _changes.GroupBy(
                            m =>
                                new ChatGroupUserKey(
                                    m.IdChatGroup,
                                    // 0 = Chat user from UserIndex
                                    m.IdChatGroup != 0 ? 0 : GetUserIndexValue(m))))
                    {
                        updates.Add(group.Key, group.Select(m => new KeyValuePair<int, Operation>(m.IdChatMessage, m.Operation)).ToList());
                    }

                    // A fresh list is assigned rather than calling Clear, because the groups were
                    // already copied with ToList.
                    _changes = new List<ChatMessageEntity>();
                }

                if (_myInfoUpdate != null)
                {
                    chatUserInfoEntity = _myInfoUpdate;
                    _myInfoUpdate = null;
                }
            }

            // True when either message changes or a new user info was pending; both out values
            // stay null otherwise.
            return updates != null || chatUserInfoEntity != null;
        }

        /// <summary>
        /// This is an iterator, so the lock is taken only when enumeration starts and is held
        /// across every yield until the caller finishes or disposes it. A delete yields a stub with
        /// only the id and Delete. An id no longer in the primary index is skipped.
        /// </summary>
        public IEnumerable<ChatMessageEntity> this[IEnumerable<KeyValuePair<int, Operation>> keys]
        {
            get
            {
                lock (_chatMessages.Locker)
                {
                    foreach (var key in keys)
                    {
                        var operation = key.Value;

                        if (operation == Operation.Delete)
                        {
                            yield return new ChatMessageEntity
                            {
                                IdChatMessage = key.Key,
                                Operation = Operation.Delete
                            };
                            continue;
                        }

                        int i;
                        if (!_chatMessages.Primary.TryGetIndex(key.Key, out i))
                        {
                            continue;
                        }

                        yield return _chatMessages.Values[i];
                    }
                }
            }
        }

        /// <summary>
        /// Group 0 selects the user index by key.User; any other group selects the group index.
        /// ToList copies the result inside the lock, and an empty sequence is returned when the
        /// index is null.
        /// </summary>
        public IEnumerable<ChatMessageEntity> this[ChatGroupUserKey key]
        {
            get
            {
                var values = Enumerable.Empty<ChatMessageEntity>();
                lock (_chatMessages.Locker)
                {
                    if (key.Group == 0)
                    {
                        var userIndex = UserIndex;
                        if (userIndex != null)
                            values = ((IIndexedEnumerable<int, ChatMessageEntity>) userIndex)[key.User].OfType<ChatMessageEntity>().ToList();
                    }
                    else
                    {
                        var chatGroupIndex = GroupIndex;
                        if (chatGroupIndex != null)
                            values = ((IIndexedEnumerable<int, ChatMessageEntity>) chatGroupIndex)[key.Group].OfType<ChatMessageEntity>().ToList();
                    }
                }

                return values;
            }
        }

        #region ** Index by Chat Groups **

        /// <summary>
        /// One key (group, 0) for each entry that Count() returns from the group index.
        /// </summary>
        public IEnumerable<ChatGroupUserKey> GetUserGroupKeys()
        {
            lock (_chatMessages.Locker)
            {
                return ((IIndexedEnumerable<int, ChatMessageEntity>) _chatMessages[(int) ChatMessagesIndexNumber.Group]).Count()
                    .Select(c => new ChatGroupUserKey(c.Key, 0)).ToList();
            }
        }

        #endregion

        #region ** Index by Users **

        /// <summary>
        /// Returns one key (0, user) for each entry in the user index, or empty before any user
        /// index exists.
        /// </summary>
        public IEnumerable<ChatGroupUserKey> GetChatUserKeys()
        {
            lock (_chatMessages.Locker)
            {
                var userIndex = UserIndex;
                if (userIndex == null)
                    return Enumerable.Empty<ChatGroupUserKey>();

                return
                    ((IIndexedEnumerable<int, ChatMessageEntity>) userIndex).Count()
                        .Select(c => new ChatGroupUserKey(0, c.Key)).ToList();
            }
        }

        #endregion

        #region * ConnectionStatusChanged Event Handlers *

        // Clear the Chats when the connection is disconnected (lost, or closed by the user: Idle)
        private void Instance_ConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            // Only a chat plugin connection going Disconnected or Idle clears the store; any other
            // type or status is ignored.
            if (type != FrontEndType.ChatPlugin || (status != ConnectionStatus.Disconnected && status != ConnectionStatus.Idle))
                return;

            // Empty the ChatMessage 
            lock (_chatMessages.Locker)
            {
                MyInfo = new ChatUserInfoEntity();
                _chatMessages.Values.Clear();
            }

            // Raise OnChatCleared event if any subscriber exists
            if (OnChatCleared != null)
            {
                // The event is raised after the lock is released.
                OnChatCleared(this, EventArgs.Empty);
            }
        }

        #endregion

        #region * Index util methods *

        /// <summary>
        /// The index holds only direct messages (group 0), keyed by GetUserIndexValue under the
        /// current MyInfo.
        /// </summary>
        private IIndex<ChatMessageEntity> CreateUserIndex()
        {
            var index = new IndexedFilteredList<int, ChatMessageEntity>("UserIndex",
                m => GetUserIndexValue(m), mm => mm.IdChatGroup == 0);
            _chatMessages.AddIndex(index);
            // The subscriber id GetHashCode() must match the one FreeUserIndex passes when
            // unsubscribing.
            _chatMessages.SubscribeIndex(index, GetHashCode());
            return index;
        }

        private void FreeUserIndex()
        {
            var index = UserIndex;
            if (index != null)
                _chatMessages.UnSubscribeIndex(index, GetHashCode());
        }

        #endregion
    }

    #endregion
}
