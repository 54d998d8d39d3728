/*
 * Collects user-facing notifications and robot messages and hands them to a display that polls for
 * changes. Notifications forwards each message to NewMessage subscribers, then, unless popups are
 * disabled for it, stores a numbered display copy both in a bounded history and in a pending list
 * that TryGetMessagesUpdate hands over and resets. ShowMessage wraps plain text in a message and
 * drops calls whose time is not later than the last one shown. OrderNotifications is a second,
 * independent instance of the same behavior. RobotsNotifications keeps robot messages by id and
 * queues every addition and deletion as an update for the same polling scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using SELRABEX.Common.DataStructures;
using Core.Model.ClientMessages;

namespace Core
{
    public class Notifications : IMessagesManager
    {
        private static Notifications instance = new Notifications();
        public static Notifications Instance
        {
            get { return instance; }
        }

        //массив сообщений в кончном формате (выводим в ГУЙ)
        private List<DisplayMessage> Messages;

        //массив обновлений, который запрашивает гуй с определенной периодичностью
        private List<DisplayMessage> MessageUpdates;
        /// <summary>
        /// Source of display ids, incremented atomically so concurrent callers get distinct, rising
        /// ids.
        /// </summary>
        private int LocalIdMessage;

        protected Notifications()
        {
            Messages = new List<DisplayMessage>();
            MessageUpdates = new List<DisplayMessage>();
            LocalIdMessage = 0;
        }

        /// <summary>
        /// Shared empty result returned when no updates are pending.
        /// </summary>
        private readonly List<DisplayMessage> emptyChanges = new List<DisplayMessage>(0);
        private readonly object updatesLocker = new object();
        /// <summary>
        /// Holds at most one time, the one last accepted by ShowMessage.
        /// </summary>
        private readonly List<DateTime> dates = new List<DateTime>();


        public event NewMessageHandler NewMessage;

        public void AddMessage(ClientMessageEntity msg, ClientMessageOptions messageOptions = null)
        {
            // Subscribers are called synchronously, before the popup filter, so they receive every
            // message, including ones never displayed; an exception from a handler stops the
            // message from being stored.
            if (NewMessage != null)
                NewMessage(msg, messageOptions);

            if ((msg.ClientMessageFlags & ClientMessageFlags.DisablePopup) == ClientMessageFlags.DisablePopup)
                return;

            var text = SELRABEX.Common.Helpers.ADMessages.Instance.GetMessage(msg);

            var m = new DisplayMessage
            {
                IdMessage = Interlocked.Increment(ref LocalIdMessage),
                Message = msg,
                TextDisplayMessage = text.Text,
                Time = DateTime.Now
            };

            lock (updatesLocker)
            {
                Messages.Add(m);
                // Keeps only the newest 1000 in the history, e.g. 1001 entries drop the oldest
                // one; MessageUpdates has no cap and grows until polled.
                if (Messages.Count > 1000)
                {
                    int delete = Messages.Count - 1000;
                    Messages.RemoveRange(0, delete);
                }
                MessageUpdates.Add(m);
            }
        }

        public bool TryGetMessagesUpdate(out IEnumerable<DisplayMessage> messageUpdates)
        {
            lock (updatesLocker)
            {
                messageUpdates = emptyChanges;
                if (MessageUpdates.Count > 0)
                {
                    // Hands over the pending list itself and starts a fresh one, so the caller
                    // owns what it received and later messages go to the new list.
                    messageUpdates = MessageUpdates;
                    MessageUpdates = new List<DisplayMessage>();
                    return true;
                }
            }

            return false;
        }

        public List<DisplayMessage> GetAllMessages()
        {
            lock (updatesLocker)
            {
                return new List<DisplayMessage>(Messages);
            }
        }


        public void ShowMessage(DateTime currentTime, string text, bool popup, ClientMessageFlags type)
        {
            lock (dates)
            {
                // Показываем только последние ошибки
                if (currentTime.Ticks >= dates.DefaultIfEmpty().Max(x => x.Ticks) && !dates.Contains(currentTime))
                {
                    ClientMessageEntity message = new ClientMessageEntity(SELRABEX.Common.DataStructures.Messages.PlainText, new object[] { text });
                    message.ClientMessageFlags = ClientMessageFlags.DisableMail;  // дефолтные сообщения о взаимодействии с ботом должны содержать только этот флаг - DisableMail.
                    if (popup)
                        message.ClientMessageFlags |= SELRABEX.Common.DataStructures.ClientMessageFlags.DisableLog | type; // вариант с отключением записи сообщения в файл лога.
                    else
                        message.ClientMessageFlags |= type;
                    // Called while the dates lock is held, so event handlers and the update lock
                    // run inside it.
                    AddMessage(message);

                    // заносим текущее время, чтобы не посылать дубликаты 
                    dates.Clear();
                    dates.Add(currentTime);
                }
            }
        }
    }

    public class OrderNotifications : Notifications
    {
        private static OrderNotifications instance = new OrderNotifications();

        /// <summary>
        /// Hides the base property, so Notifications.Instance and OrderNotifications.Instance are
        /// different objects with separate message lists.
        /// </summary>
        new public static OrderNotifications Instance
        {
            get { return instance; }
        }

        protected OrderNotifications() : base() { }
    }

    public class RobotsNotifications : IRobotsMessagesSubscriber
    {
        private static RobotsNotifications instance = new RobotsNotifications();

        //массив сообщений в кончном формате (выводим в ГУЙ)
        private SortedList<int, RobotMessageEntity> Messages;
        //массив обновлений, который запрашивает гуй с определенной периодичностью
        private List<RobotMessageEntity> MessageUpdates;

        public static RobotsNotifications Instance { get { return instance; } }

        protected RobotsNotifications()
        {
            Messages = new SortedList<int, RobotMessageEntity>();
            MessageUpdates = new List<RobotMessageEntity>();
        }

        private readonly List<RobotMessageEntity> emptyChanges = new List<RobotMessageEntity>(0);
        private readonly object changesLocker = new object();

        public bool TryGetMessagesUpdate(out IEnumerable<RobotMessageEntity> messageUpdates)
        {
            lock (changesLocker)
            {
                messageUpdates = emptyChanges;
                if (MessageUpdates.Count > 0)
                {
                    messageUpdates = MessageUpdates;
                    MessageUpdates = new List<RobotMessageEntity>();
                    return true;
                }
            }
            return false;
        }

        public List<RobotMessageEntity> GetAllMessages()
        {
            lock (changesLocker)
            {
                return new List<RobotMessageEntity>(Messages.Values);
            }
        }


        /// <summary>
        /// Queues a deletion for each id even when it was not stored; removing a missing key does
        /// not throw.
        /// </summary>
        void IRobotsMessagesSubscriber.MessageClear(List<int> messageIds)
        {
            lock (changesLocker)
            {
                foreach (var id in messageIds)
                {
                    Messages.Remove(id);
                    MessageUpdates.Add(new RobotMessageEntity(id, SELRABEX.Common.Helpers.Operation.Deleted));
                }
            }
        }

        void IRobotsMessagesSubscriber.MessageReload(List<IPersonalMessage> messages)
        {
            lock (changesLocker)
            {
                // Queues deletions for all current messages before the new set, so a display
                // applying updates in order ends with exactly the reloaded messages.
                MessageUpdates.AddRange(Messages.Values.Select(m => new RobotMessageEntity((int)m, SELRABEX.Common.Helpers.Operation.Deleted)));

                Messages = new SortedList<int, RobotMessageEntity>();
                // Items that are not RobotMessageEntity are skipped; a repeated id keeps the last
                // item in Messages, but each one is queued as an update.
                foreach (RobotMessageEntity m in messages.OfType<RobotMessageEntity>())
                {
                    Messages[m.IdPersonalMessage] = m;
                    MessageUpdates.Add(m);
                }
            }
        }
        void IRobotsMessagesSubscriber.MessageAdded(RobotMessageEntity m)
        {
            lock (changesLocker)
            {
                // Setting by key replaces any stored message with the same id instead of adding a
                // second one.
                Messages[(int)m] = m;
                MessageUpdates.Add(m);
            }
        }
    }
}
