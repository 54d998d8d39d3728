/*
 * Keeps the current user's chat messages in an indexed in-memory store and turns incoming server
 * updates into a list of pending changes. Message batches and user-info updates are applied under
 * the store's lock and added to that list. TryGetChanges later drains the list, grouped by group
 * id or by the other party of a direct message, and readers then fetch the messages through the
 * two indexers. The per-user index is rebuilt whenever the user's own info arrives, because which
 * side of a direct message counts as the other user depends on MyInfo. A communicator disconnect
 * empties the store and raises OnChatCleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
	public class ChatManager
    {
        /// <summary>
        /// Positions of the indexes inside ChatMessages; Primary and Group match the order of the
        /// index list passed to the constructor below.
        /// </summary>
        public enum ChatMessagesIndexNumber
        {
            Primary = 0,
            Group = 1,
            ByUser = 2
        }

        /// <summary>
        /// Created once by the static constructor, so every caller of Instance shares the same
        /// store and connection subscription.
        /// </summary>
        private static readonly ChatManager instance;

        public ChatUserInfoEntity MyInfo;
        /// <summary>
        /// Latest user info that TryGetChanges has not yet handed out; it is set back to null once
        /// taken.
        /// </summary>
        private ChatUserInfoEntity MyInfoUpdate;
        public long Version;

        public static ChatManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Message store with a unique index on the message id and a group index that takes only
        /// messages with a non-zero IdChatGroup; direct messages (group 0) reach only the user
        /// index built in CreateUserIndex.
        /// </summary>
        public IndexedListManager<int, ChatMessageEntity> ChatMessages = new IndexedListManager<int, ChatMessageEntity>(
            new List<ChatMessageEntity>(),
            new List<IIndex<ChatMessageEntity>>
            {
                new UniqueIndexedList<int, ChatMessageEntity>("Primary key", delegate(ChatMessageEntity m)
                                                                                 {
                                                                                     return m.IdChatMessage;
                                                                                 }),
                new IndexedFilteredList<int, ChatMessageEntity>("Group", delegate(ChatMessageEntity m)
                                                                             {
                                                                                 return m.IdChatGroup;
                                                                             }, delegate(ChatMessageEntity mm)
                                                                                    {
                                                                                        return mm.IdChatGroup != 0;
                                                                                    })
            });


        static ChatManager()
        {
            instance = new ChatManager();
        }

        /// <summary>
        /// Messages changed since the last TryGetChanges, in arrival order; guarded by
        /// ChatMessages.Locker and replaced with a new list when drained.
        /// </summary>
        private List<ChatMessageEntity> changes;

        private ChatManager()
        {
            MyInfo = new ChatUserInfoEntity();
            changes = new List<ChatMessageEntity>();
            ConnectionManager.Instance.ConnectionStatusChanged += Instance_ConnectionStatusChanged;
        }

        public event EventHandler OnChatCleared;

        /// <summary>
        /// Only a communicator disconnect resets state: MyInfo and the stored messages are reset
        /// together under the lock, and the event is raised after the lock is released.
        /// </summary>
        void Instance_ConnectionStatusChanged(Helpers.FrontEndType type, ConnectionStatus status)
        {
            if (type == Helpers.FrontEndType.Communicator)
            {
                if (status == ConnectionStatus.Disconnected)
                {
                    lock (ChatMessages.Locker)
                    {
                        MyInfo = new ChatUserInfoEntity();
                        ChatMessages.Values.Clear();
                    }
                    if (OnChatCleared != null) OnChatCleared(this, EventArgs.Empty);
                }
            }
        }



        /// <summary>
        /// Applies a server batch: LoadAll entries and items that are not messages are skipped. A
        /// delete removes the stored copy only if one exists. Any other entry is stored unless a
        /// copy with an equal or higher Version is already there, so with version 5 stored, an
        /// incoming 5 is ignored and an incoming 6 replaces it. Each applied entry is queued in
        /// changes.
        /// </summary>
        public void OnChatMessages(IEnumerable<IADSerializable> incomingMessages)
        {
            var UpdateHelper = new IndexedUpdateHelper<int, ChatMessageEntity>(ChatMessages, 0);
            lock (ChatMessages.Locker)
            {
                foreach (var msg in incomingMessages.OfType<ChatMessageEntity>())
                {
                    if (msg.Operation == Operation.LoadAll)
                        continue;
                    if (msg.Operation == Operation.Delete)
                    {
                        if (UpdateHelper.FindValue(msg))
                        {
                            UpdateHelper.RemoveValue();
                            changes.Add(msg);
                        }
                    }
                    else if (!(UpdateHelper.FindValue(msg) && UpdateHelper.Value.Version >= msg.Version))
                    {
                        UpdateHelper.ApplyValueWithReplace(msg);
                        changes.Add(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the other party of a direct message: the recipient when there is one and it
        /// isn't me, otherwise the sender. Example with MyInfo.IdChatUser 7: a message 7→9 gives 9,
        /// a message 9→7 gives 9, and a message with IdRecipient 0 gives its sender.
        /// </summary>
        public int GetUserIndexValue(ChatMessageEntity m)
        {
            return (m.IdRecipient != 0 && MyInfo.IdChatUser != m.IdRecipient) ? m.IdRecipient : m.IdSender;
        }

        /// <summary>
        /// Makes the same choice as GetUserIndexValue, but returns a new message that carries only
        /// the other party's id and nickname, in the sender fields.
        /// </summary>
        public ChatMessageEntity GetOtherUserInfo(ChatMessageEntity m)
        {
            return (m.IdRecipient != 0 && MyInfo.IdChatUser != m.IdRecipient)
                       ? new ChatMessageEntity {IdSender = m.IdRecipient, SenderNickname = m.RecipientNickname}
                       : new ChatMessageEntity {IdSender = m.IdSender, SenderNickname = m.SenderNickname};
        }

        /// <summary>
        /// The user index in use; it is null until the first OnChatUserInfo, and until then every
        /// read keyed by user returns empty.
        /// </summary>
        private IIndex<ChatMessageEntity> currentUserIndex;

        private IIndex<ChatMessageEntity> UserIndex
        {
            get { return currentUserIndex; }
        }

        private IIndex<ChatMessageEntity> GroupIndex
        {
            get { return ChatMessages[(int) ChatMessagesIndexNumber.Group]; }
        }

        /// <summary>
        /// Builds a user index keyed by GetUserIndexValue that takes only direct messages (group
        /// 0), adds and subscribes it on ChatMessages, and makes it current. Its keys depend on
        /// MyInfo, so MyInfo must be set first.
        /// </summary>
        private IIndex<ChatMessageEntity> CreateUserIndex()
        {
            IIndex<ChatMessageEntity> idx = new IndexedFilteredList<int, ChatMessageEntity>("UserIndex", GetUserIndexValue, mm => mm.IdChatGroup == 0);
            ChatMessages.AddIndex(idx);
            ChatMessages.SubscribeIndex(idx, GetHashCode());
            currentUserIndex = idx;
            return idx;
        }

        /// <summary>
        /// Unsubscribes with the same GetHashCode token that CreateUserIndex used; currentUserIndex
        /// keeps pointing at the old index until CreateUserIndex replaces it.
        /// </summary>
        private void FreeUserIndex()
        {
            IIndex<ChatMessageEntity> idx = UserIndex;
            if (idx != null)
            {
                ChatMessages.UnSubscribeIndex(idx, GetHashCode());
            }
        }

        /// <summary>
        /// Takes the first ChatUserInfoEntity in the list, and Enumerable.First throws if there is
        /// none. It queues delete entries for every message in the old user index, swaps MyInfo,
        /// builds a new index and then queues every message that index holds, so consumers regroup
        /// them under the new keys.
        /// </summary>
        public void OnChatUserInfo(IEnumerable<IADSerializable> list)
        {
            lock (ChatMessages.Locker)
            {
                MyInfoUpdate = list.OfType<ChatUserInfoEntity>().First();
                var x = UserIndex;
                if (x!=null)
                {
                    // The delete entries are new objects holding only the id fields, so the stored
                    // messages themselves are left unchanged.
                    changes.AddRange(x.Values().Select(m => new ChatMessageEntity { IdChatMessage = m.IdChatMessage, IdSender = m.IdSender, IdRecipient = m.IdRecipient, IdChatGroup = m.IdChatGroup, Operation = Operation.Delete }));
                    FreeUserIndex();
                }
                MyInfo = MyInfoUpdate;
                CreateUserIndex();
                changes.AddRange(UserIndex.Values());
            }
        }



        /// <summary>
        /// Drains pending work under the lock. Queued messages are grouped per group id with User
        /// 0, or for direct messages per other user with Group 0; for example group 4 gives (4,0)
        /// and a direct chat with user 9 gives (0,9). Each key maps to id/operation pairs. Pending
        /// user info is handed out once. Returns false with both outputs null when there is nothing
        /// pending.
        /// </summary>
        public bool TryGetChanges(out IDictionary<ChatGroupUserKey, IEnumerable<KeyValuePair<int, Operation>>> updates, out ChatUserInfoEntity chatUserInfoEntity)
        {
            updates = null;
            chatUserInfoEntity = null;
            lock (ChatMessages.Locker)
            {
                if (changes.Count > 0)
                {
                    updates = new Dictionary<ChatGroupUserKey, IEnumerable<KeyValuePair<int, Operation>>>();
                    foreach (var group in changes.GroupBy(m => new ChatGroupUserKey(m.IdChatGroup, m.IdChatGroup != 0 ? 0 : GetUserIndexValue(m))))
                        updates.Add(group.Key, @group.Select(m => new KeyValuePair<int, Operation>(m.IdChatMessage, m.Operation)).ToList());
                    changes = new List<ChatMessageEntity>();
                }
                if (MyInfoUpdate != null)
                {
                    chatUserInfoEntity = MyInfoUpdate;
                    MyInfoUpdate = null;
                }
            }
            return (updates != null || chatUserInfoEntity != null);
        }


        /// <summary>
        /// Turns drained id/operation pairs into messages: deletes and ids no longer stored come
        /// back as bare delete entries, others as the stored entity. The lock stays held between
        /// yields until the enumeration ends or is disposed.
        /// </summary>
        public IEnumerable<ChatMessageEntity> this[IEnumerable<KeyValuePair<int, Operation>> keys]
        {
            get
            {
                lock (this.ChatMessages.Locker)
                {
                    foreach (var key in keys)
                    {
                        if (key.Value == Operation.Delete)
                        {
                            yield return new ChatMessageEntity { IdChatMessage = key.Key, Operation = Operation.Delete };
                            continue;
                        }
                        var i = 0;
                        if (this.ChatMessages.Primary.TryGetIndex(key.Key, out i))
                            yield return this.ChatMessages.Values[i];
                        else
                            yield return new ChatMessageEntity { IdChatMessage = key.Key, Operation = Operation.Delete };
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copied list for one conversation: with Group 0 it reads the user index by
        /// User, otherwise the group index by Group; the list is empty when no user index exists
        /// yet.
        /// </summary>
        public IEnumerable<ChatMessageEntity> this[ChatGroupUserKey key]
        {
            get
            {
                var ss = Enumerable.Empty<ChatMessageEntity>();
                lock (ChatMessages.Locker)
                {
                    if (key.Group == 0)
                    {
                        var x = UserIndex;
                        if (x!=null)
                            ss = ((IIndexedEnumerable<int, ChatMessageEntity>)x)[key.User].OfType<ChatMessageEntity>().ToList();
                    }
                    else
                    {
                        var g = GroupIndex;
                        if (g != null)
                            ss = ((IIndexedEnumerable<int, ChatMessageEntity>)g)[key.Group].OfType<ChatMessageEntity>().ToList();
                    }
                }
                return ss;
            }
        }

        /// <summary>
        /// Returns one key per group that the group index reports, each with User 0.
        /// </summary>
        public IEnumerable<ChatGroupUserKey> GetUserGroupKeys()
        {
            lock (ChatMessages.Locker)
            {
                return ((IIndexedEnumerable<int, ChatMessageEntity>)ChatMessages[(int)ChatMessagesIndexNumber.Group]).Count().Select(c => new ChatGroupUserKey(c.Key, 0)).ToList();
            }
        }

        /// <summary>
        /// Returns one key per other user in the current user index, each with Group 0; the result
        /// is empty before the first user info arrives.
        /// </summary>
        public IEnumerable<ChatGroupUserKey> GetChatUserKeys()
        {
            lock (ChatMessages.Locker)
            {
                var x = UserIndex;
                return x == null
                    ? Enumerable.Empty<ChatGroupUserKey>()
                    : ((IIndexedEnumerable<int, ChatMessageEntity>)x).Count().Select(c => new ChatGroupUserKey(0, c.Key)).ToList();
            }
        }


    }

    /// <summary>
    /// Identifies a conversation, either a group id with User 0 or Group 0 with the other user's
    /// id; TryGetChanges uses it as a dictionary key.
    /// </summary>
    public struct ChatGroupUserKey : IEquatable<ChatGroupUserKey>
    {
        public readonly int Group;
        public readonly int User;

        public ChatGroupUserKey(int group, int user)
        {
            Group = group;
            User = user;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ChatGroupUserKey))
                return false;
            var other = (ChatGroupUserKey)obj;
            return other.Group == Group && other.User == User;
        }

        /// <summary>
        /// Hashes on the group when it is set, otherwise on the user; this agrees with Equals,
        /// because equal keys share both fields.
        /// </summary>
        public override int GetHashCode()
        {
            return Group != 0 ? Group : User;
        }

        public bool Equals(ChatGroupUserKey other)
        {
            return other.Group == Group && other.User == User;
        }
    }
}
