using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using LordaRex.ChatMessage;
using LordaRex.Controls;
using LordaRex.Infrastructure;
using WpfControls.Common;

namespace LordaRex
{
    /// <summary>
    /// The message list with its date separators, the draft and the commands of the chat screen.
    /// Messages stay in date order; the visible range (from ScrollViewerBehavior) marks messages
    /// read and, at the top of the list, asks for older history. Calls from other threads run on
    /// the view's SynchronizationContext.
    /// </summary>
    public class ChatSupportMessageViewModel :
        BindableBase
    {
        private readonly ILog log;
        private Visibility visibility;
        private bool isEnabled;
        private string draftMessage;
        private bool isScrollDownVisible;
        private int newMessagesCount;
        private int indexFirstItem;
        private int indexLastItem;
        private int indexCurrentItem = -1;
        private Viewport viewport;
        private Guid historyRequestedFor;

        public ChatSupportMessageViewModel(ILog log)
        {
            this.log = log;
            Messages = new ObservableCollection<ChatItem>();
            SendCommand = new SimpleCommand(ExecuteSendCommand);
            AttachImageCommand = new SimpleCommand(() => AttachImageRequested?.Invoke(this, EventArgs.Empty));
            ShowImageCommand = new SimpleCommand(o => ShowImageRequested?.Invoke(this, o as string));
            ShowFeedbackCommand = new SimpleCommand(o => ShowFeedbackRequested?.Invoke(this, Convert.ToInt32(o)));
            ScrollDownCommand = new SimpleCommand(() => NavigateToMessage(Messages.OfType<ChatItemMessage>().LastOrDefault()));
        }

        public event EventHandler<string> SendMessageRequested;

        public event EventHandler<string> ShowImageRequested;

        public event EventHandler AttachImageRequested;

        public event EventHandler<int> ShowFeedbackRequested;

        public event EventHandler<Guid> ConfirmMessageReadRequested;

        public event EventHandler<Guid> HistoryRequested;

        public SynchronizationContext SynchronizationContext { get; set; }

        public ObservableCollection<ChatItem> Messages { get; }

        public ICommand SendCommand { get; }

        public ICommand AttachImageCommand { get; }

        public ICommand ShowImageCommand { get; }

        public ICommand ShowFeedbackCommand { get; }

        public ICommand ScrollDownCommand { get; }

        public Visibility Visibility
        {
            get => visibility;
            set => Set(ref visibility, value);
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set => Set(ref isEnabled, value);
        }

        public string DraftMessage
        {
            get => draftMessage;
            set => Set(ref draftMessage, value);
        }

        public bool IsScrollDownVisible
        {
            get => isScrollDownVisible;
            set => Set(ref isScrollDownVisible, value);
        }

        public int NewMessagesCount
        {
            get => newMessagesCount;
            set => Set(ref newMessagesCount, value);
        }

        /// <summary>
        /// First fully visible item, set by the view.
        /// </summary>
        public int IndexFirstItem
        {
            get => indexFirstItem;
            set
            {
                if (Set(ref indexFirstItem, value))
                {
                    ViewportChanged();
                }
            }
        }

        /// <summary>
        /// Last fully visible item, set by the view.
        /// </summary>
        public int IndexLastItem
        {
            get => indexLastItem;
            set
            {
                if (Set(ref indexLastItem, value))
                {
                    ViewportChanged();
                }
            }
        }

        /// <summary>
        /// The item the view brings into sight.
        /// </summary>
        public int IndexCurrentItem
        {
            get => indexCurrentItem;
            set => Set(ref indexCurrentItem, value);
        }

        public void ClearMessages()
        {
            Invoke(() =>
            {
                Messages.Clear();
                historyRequestedFor = Guid.Empty;
                UpdateCounters();
            });
        }

        /// <summary>
        /// Inserts the messages in date order; a message whose id is already listed is skipped.
        /// </summary>
        public void AddMessages(ChatItemMessage[] messages)
        {
            Invoke(() =>
            {
                var existing = new HashSet<Guid>(Messages.OfType<ChatItemMessage>().Select(x => x.Id));
                foreach (var message in messages.Where(x => !existing.Contains(x.Id)))
                {
                    Insert(message);
                }

                UpdateCounters();
            });
        }

        /// <summary>
        /// Replaces the listed items of the same id, keeping their place; messages not listed yet
        /// are added.
        /// </summary>
        public void UpdateMessages(ChatItemMessage[] messages)
        {
            Invoke(() =>
            {
                foreach (var group in messages.GroupBy(x => x.Id))
                {
                    var olds = Messages.OfType<ChatItemMessage>().Where(x => x.Id == group.Key).ToList();
                    var news = group.ToList();
                    for (var i = 0; i < Math.Min(olds.Count, news.Count); i++)
                    {
                        news[i].Date = olds[i].Date;
                        news[i].IsHeaderVisible = olds[i].IsHeaderVisible;
                        news[i].IsLogoVisible = olds[i].IsLogoVisible;
                        Messages[Messages.IndexOf(olds[i])] = news[i];
                    }

                    foreach (var message in news.Skip(olds.Count))
                    {
                        Insert(message);
                    }
                }

                UpdateCounters();
            });
        }

        public bool MessageExists(Guid id)
        {
            return Invoke(() => Messages.OfType<ChatItemMessage>().Any(x => x.Id == id));
        }

        public ChatItemMessage GetFirstMessage()
        {
            return Invoke(() => Messages.OfType<ChatItemMessage>().FirstOrDefault());
        }

        public void NavigateToMessage(ChatItemMessage message)
        {
            Invoke(() =>
            {
                var index = Messages.IndexOf(message);
                if (index < 0)
                {
                    return;
                }

                // Set twice, so the view scrolls even when the index is the one it had.
                IndexCurrentItem = -1;
                IndexCurrentItem = index;
            });
        }

        /// <summary>
        /// Scrolls so that the first unread message comes in at the top of the visible range; with
        /// nothing unread, to the last message.
        /// </summary>
        public void NavigateToUnreadMessage()
        {
            Invoke(() =>
            {
                var unread = Messages.OfType<ChatItemMessage>().FirstOrDefault(x => !x.IsRead);
                if (unread == null)
                {
                    NavigateToMessage(Messages.OfType<ChatItemMessage>().LastOrDefault());
                    return;
                }

                var index = Math.Min(Messages.IndexOf(unread) + viewport.Height, Messages.Count - 1);
                IndexCurrentItem = -1;
                IndexCurrentItem = index;
            });
        }

        private void ExecuteSendCommand(object obj)
        {
            if (string.IsNullOrWhiteSpace(DraftMessage))
            {
                return;
            }

            SendMessageRequested?.Invoke(this, DraftMessage.Trim());
        }

        /// <summary>
        /// Puts the message after the last item not later than it, with a date separator when it
        /// starts a day, and sets the header and logo flags of it and its neighbours.
        /// </summary>
        private void Insert(ChatItemMessage message)
        {
            var position = Messages.Count;
            while (position > 0 && Messages[position - 1].Date > message.Date)
            {
                position--;
            }

            var previous = position > 0 ? Messages[position - 1] : null;
            if (previous == null || previous.Date.Date != message.Date.Date)
            {
                previous = new ChatItemDate { Date = message.Date };
                Messages.Insert(position++, previous);
            }

            Messages.Insert(position, message);
            message.SetPreviousItemProperties(previous);

            if (position + 1 < Messages.Count)
            {
                var next = Messages[position + 1];
                if (next is ChatItemDate && next.Date.Date == message.Date.Date)
                {
                    Messages.RemoveAt(position + 1);
                    next = position + 1 < Messages.Count ? Messages[position + 1] : null;
                }
                else if (next is ChatItemMessage nextMessage && next.Date.Date != message.Date.Date)
                {
                    next = new ChatItemDate { Date = next.Date };
                    Messages.Insert(position + 1, next);
                    nextMessage.IsHeaderVisible = true;
                }

                if (next != null)
                {
                    message.SetNextItemProperties(next);
                }
            }
        }

        /// <summary>
        /// Marks the visible messages read (one confirmation each) and, when the first item is in
        /// sight, asks once for the history before the first message.
        /// </summary>
        private void ViewportChanged()
        {
            viewport = new Viewport { IndexFirstItem = IndexFirstItem, IndexLastItem = IndexLastItem };

            for (var i = Math.Max(0, IndexFirstItem); i <= IndexLastItem && i < Messages.Count; i++)
            {
                if (Messages[i] is ChatItemMessage message && !message.IsRead)
                {
                    message.IsRead = true;
                    ConfirmMessageReadRequested?.Invoke(this, message.Id);
                }
            }

            var first = Messages.OfType<ChatItemMessage>().FirstOrDefault();
            if (IndexFirstItem == 0 && first != null && first.Id != historyRequestedFor)
            {
                historyRequestedFor = first.Id;
                log?.Info("message view model requests the history before {0}", first.Id);
                HistoryRequested?.Invoke(this, first.Id);
            }

            UpdateCounters();
        }

        private void UpdateCounters()
        {
            NewMessagesCount = Messages.OfType<ChatItemMessage>().Count(x => !x.IsRead);
            IsScrollDownVisible = Messages.Count > 0 && IndexLastItem < Messages.Count - 1;
        }

        private void Invoke(Action action)
        {
            Invoke(() =>
            {
                action();
                return true;
            });
        }

        private T Invoke<T>(Func<T> func)
        {
            var context = SynchronizationContext;
            if (context == null || context == SynchronizationContext.Current)
            {
                return func();
            }

            var result = default(T);
            context.Send(_ => result = func(), null);
            return result;
        }
    }
}
