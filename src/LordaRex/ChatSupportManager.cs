/*
 * Coordinates the support chat. It wires the message service's events and the three view models'
 * requests together, and it switches between the message list, the image view and the feedback
 * form by setting their Visibility and IsEnabled. Incoming messages are converted to chat items
 * and pushed into the message view model. Outgoing text, images, read confirmations and feedback
 * are built as Message objects stamped with the user's pin and name and handed to the service.
 * StartServices enables input after starting the service; StopServices leaves the image view,
 * stops the service and empties the list.
 */
using System;
using System.Linq;
using System.Text;
using LordaRex.ChatMessage;
using LordaRex.Infrastructure;
using LordaRex.Infrastructure.Dto;

namespace LordaRex
{
    public class ChatSupportManager
    {
        /// <summary>
        /// 1024 * 1024 * 10 = 10,485,760 bytes. A file of exactly that size passes the check in
        /// MessageViewAttachImage; one byte more is refused.
        /// </summary>
        private const long MAX_IMAGE_FILE_SIZE = 1024 * 1024 * 10;
        private readonly IConnectionManager connectionManager;
        private readonly ILog log;
        private readonly ChatMessageConverter messageConverter;

        /// <summary>
        /// All subscriptions to service and view-model events are made here, and this class removes
        /// none of them.
        /// </summary>
        public ChatSupportManager(
            IMessageService messageService,
            IConnectionManager connectionManager,
            IOpenFileDialogHost fileDialogHost,
            ChatSupportMessageViewModel messageViewModel,
            ChatSupportFeedbackViewModel feedbackViewModel,
            ChatSupportImageViewModel imageViewModel,
            ChatSupportViewModel supportViewModel,
            ILog log)
        {
            MessageService = messageService;
            MessageService.MessageReceived += MessageReceived;
            MessageService.HistoryReceived += MessageHistoryReceived;
            MessageService.MessagesRecovered += UndeliveredMessagesRecovered;
            this.connectionManager = connectionManager;
            FileDialogHost = fileDialogHost;
            MessageViewModel = messageViewModel;
            FeedbackViewModel = feedbackViewModel;
            ImageViewModel = imageViewModel;
            SupportViewModel = supportViewModel;

            MessageViewModel.SendMessageRequested += MessageViewSendMessage;
            MessageViewModel.ShowImageRequested += MessageViewShowImage;
            MessageViewModel.AttachImageRequested += MessageViewAttachImage;
            MessageViewModel.ShowFeedbackRequested += MessageViewShowFeedback;
            MessageViewModel.ConfirmMessageReadRequested += MessageViewConfirmMessage;
            MessageViewModel.HistoryRequested += MessageViewHistoryRequested;
            ImageViewModel.ReturnRequested += ImageViewReturn;
            FeedbackViewModel.SendFeedbackRequested += FeedbackViewSendFeedback;

            // Start state: only the message list is shown. The feedback state leaves the list
            // visible but disabled, while the image state collapses the list.
            MessageViewModel.Visibility = System.Windows.Visibility.Visible;
            FeedbackViewModel.Visibility = System.Windows.Visibility.Collapsed;
            ImageViewModel.Visibility = System.Windows.Visibility.Collapsed;

            this.log = log;
            messageConverter = new ChatMessageConverter();
        }

        public IMessageService MessageService { get; }

        public IOpenFileDialogHost FileDialogHost { get; }

        public ChatSupportMessageViewModel MessageViewModel { get; }

        public ChatSupportFeedbackViewModel FeedbackViewModel { get; }

        public ChatSupportImageViewModel ImageViewModel { get; }

        public ChatSupportViewModel SupportViewModel { get; }

        public void StartServices(string user)
        {
            // The service is started with the user before input is enabled.
            MessageService.Start(user);
            MessageViewModel.IsEnabled = true;
        }

        public void StopServices()
        {
            // Leaving the image view first restores the list's visibility and resets
            // IgnoreConnectionStatus, so the next start does not begin with the list hidden.
            if (ImageViewModel.Visibility == System.Windows.Visibility.Visible)
            {
                ImageViewReturn(null, null);
            }
            MessageService.Stop();
            MessageViewModel.ClearMessages();
            MessageViewModel.IsEnabled = false;
        }

        private void MessageReceived(
            object sender,
            EventArgs<Message[]> args)
        {
            // The client's own messages are added to the list locally when sent (see
            // MessageViewSendMessage and MessageViewAttachImage), so here they go to
            // UpdateMessages; senders of every other type are appended with AddMessages.
            var messages = args.Content.Where(x => x.Sender.Type == "CLIENT");
            var items = messageConverter.Convert(messages).ToArray();
            MessageViewModel.UpdateMessages(items);

            messages = args.Content.Where(x => x.Sender.Type != "CLIENT");
            items = messageConverter.Convert(messages).ToArray();
            MessageViewModel.AddMessages(items);
        }

        private void MessageHistoryReceived(
            object sender,
            EventArgs<Message[]> args)
        {
            // Drops messages already on screen and sorts the rest oldest first, so messages[0] is
            // the earliest new message.
            var messages =
                (from x in args.Content
                 where !MessageViewModel.MessageExists(x.MessageId)
                 orderby x.Created
                 select x).ToArray();
            if (messages.Length == 0)
            {
                return;
            }

            // Taken before adding, so it still refers to the item that was at the top before this
            // history batch arrived.
            var firstMessage = MessageViewModel.GetFirstMessage();
            var items = messageConverter.Convert(messages).ToArray();
            MessageViewModel.AddMessages(items);
            // If the earliest new message is no later than the old top item, the batch is older
            // history loaded above it, so the view stays on that item. For example, a top item at
            // 12:00 and new messages from 11:50 keep the view in place. With an empty list or only
            // newer messages, the view goes to the first unread message.
            if (firstMessage != null
                && messages[0].Created <= firstMessage.Date)
            {
                MessageViewModel.NavigateToMessage(firstMessage);
            }
            else
            {
                MessageViewModel.NavigateToUnreadMessage();
            }
        }

        private void UndeliveredMessagesRecovered(
            object sender,
            EventArgs<Message[]> args)
        {
            // Recovered messages are added as they come, without the sender split or the
            // MessageExists filter used above.
            var items = messageConverter.Convert(args.Content).ToArray();
            MessageViewModel.AddMessages(items);
            MessageViewModel.NavigateToUnreadMessage();

        }

        /// <summary>
        /// Every form field is reset before showing, so each rating starts blank apart from the
        /// rating taken from the message view.
        /// </summary>
        private void MessageViewShowFeedback(object sender, int rating)
        {
            FeedbackViewModel.RatingValue = rating;
            FeedbackViewModel.MediocreSpeed = false;
            FeedbackViewModel.PoorKnowledge = false;
            FeedbackViewModel.ProblemNotSolved = false;
            FeedbackViewModel.Message = string.Empty;
            log.Info("chat manager switching to state FeedbackView");
            // The list's Visibility is left unchanged; it is only disabled, and
            // FeedbackViewSendFeedback enables it again.
            MessageViewModel.IsEnabled = false;
            FeedbackViewModel.Visibility = System.Windows.Visibility.Visible;
        }

        private void MessageViewAttachImage(object sender, EventArgs e)
        {
            var file = FileDialogHost.GetFilePath("Файлы изображений(*.bmp;*.jpg;*.gif;*.png;*.icm)|*.bmp;*.jpg;*.gif;*.png;*.icm");
            // A null or empty path stops here, with nothing added or sent.
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            if (FileDialogHost.GetFileLength(file) > MAX_IMAGE_FILE_SIZE)
            {
                FileDialogHost.ShowError("Размер файла не должен превышать 10 Mb");
                return;
            }

            // One Guid and one timestamp serve both the local item and the outgoing Message, so
            // both carry the same id.
            var id = Guid.NewGuid();
            // The list shows local time; the sent message carries the same instant converted to
            // UTC.
            var date = DateTime.Now;

            // The item is shown at once, with the picked local path as both full and preview
            // source, before the service is asked to send it.
            var imageMessage = new ChatItemMessageImage
            {
                Id = id,
                Date = date,
                ImageSource = file,
                ImagePreviewSource = file,
                Origin = ChatItemMessage.Source.Client,
                IsHeaderVisible = true,
                IsLogoVisible = true,
                IsRead = true
            };
            MessageViewModel.AddMessages(new ChatItemMessage[] { imageMessage });
            MessageViewModel.NavigateToMessage(imageMessage);

            // Url and PreviewUrl hold the local file path exactly as picked in the dialog.
            MessageService.SendImage(
                new Message
                {
                    MessageId = id,
                    Created = date.ToUniversalTime(),
                    SourceChannelId = "AD_CHAT",
                    ChannelApp = "AD",
                    Sender =
                        new Sender
                        {
                            Id = connectionManager.UserPin,
                            Name = connectionManager.UserName,
                            Type = "CLIENT"
                        },
                    IsRead = true,
                    FeedElements =
                        new FeedElement[]
                        {
                            new FeedElement
                            { 
                                Type = "image",
                                Body = 
                                    new Body
                                    { 
                                        Url = file,
                                        PreviewUrl = file
                                    }
                            }
                        }
                });
        }

        private void MessageViewSendMessage(object sender, string text)
        {
            // The draft box is cleared first; then the text is shown locally and sent with a
            // shared id, in the same way as images.
            MessageViewModel.DraftMessage = string.Empty;
            var id = Guid.NewGuid();
            var date = DateTime.Now;

            var textMessage = new ChatItemMessageText
            {
                Id = id,
                Date = date,
                Text = text,
                Origin = ChatItemMessage.Source.Client,
                IsHeaderVisible = true,
                IsLogoVisible = true,
                IsRead = true
            };
            MessageViewModel.AddMessages(new ChatItemMessage[] { textMessage });
            MessageViewModel.NavigateToMessage(textMessage);

            MessageService.SendMessage(
                new Message
                {
                    MessageId = id,
                    Created = date.ToUniversalTime(),
                    SourceChannelId = "AD_CHAT",
                    ChannelApp = "AD",
                    Sender =
                        new Sender
                        {
                            Id = connectionManager.UserPin,
                            Name = connectionManager.UserName,
                            Type = "CLIENT",
                        },
                    IsRead = true,
                    FeedElements =
                        new[]
                        {
                            new FeedElement
                            {
                                Type = "message",
                                Body =
                                    new Body
                                    {
                                        Text = text
                                    }
                            }
                        }
                });
        }

        private void MessageViewConfirmMessage(object sender, Guid id)
        {
            // A read confirmation carries only the message id and the fixed channel values.
            MessageService.SendConfirmation(new ReadingConfirmation
            {
                MessageId = id,
                SourceChannelId = "AD_CHAT",
                ChannelApp = "AD"
            });
        }

        private void MessageViewHistoryRequested(object sender, Guid id)
        {
            // The Guid is sent in its default hyphenated string form.
            MessageService.GetMessageHistory(id.ToString());
        }

        /// <summary>
        /// Image state: the list is collapsed, and IgnoreConnectionStatus keeps
        /// ChatSupportViewModel.IsConnected true while the picture is open.
        /// </summary>
        private void MessageViewShowImage(object sender, string imageSource)
        {
            log.Info("chat manager switching to state ImageView");
            MessageViewModel.Visibility = System.Windows.Visibility.Collapsed;
            ImageViewModel.ImageSource = imageSource;
            ImageViewModel.Visibility = System.Windows.Visibility.Visible;
            SupportViewModel.IgnoreConnectionStatus = true;
        }

        private void FeedbackViewSendFeedback(object sender, EventArgs e)
        {
            // The operator's rating goes as a message with an icon: the stars, the ticked
            // complaints and the user's words.
            var text = $"Оценка: {FeedbackViewModel.RatingValue}"
                + (FeedbackViewModel.RatingFeedback != RatingFeedback.None ? $" ({FeedbackViewModel.RatingFeedback})" : "")
                + (string.IsNullOrWhiteSpace(FeedbackViewModel.Message) ? "" : ". " + FeedbackViewModel.Message);
            // For example, rating 4 with PoorKnowledge ticked and the text "slow" gives "Оценка: 4
            // (PoorKnowledge). slow"; with nothing ticked and blank text it is just "Оценка: 4".
            // Created is taken in UTC directly.
            var message = new Message
            {
                MessageId = Guid.NewGuid(),
                Created = DateTime.UtcNow,
                SourceChannelId = "AD_CHAT",
                ChannelApp = "AD",
                Sender = new Sender { Id = connectionManager.UserPin, Name = connectionManager.UserName, Type = "CLIENT" },
                IsRead = true,
                FeedElements = new[] { new FeedElement { Type = FeedElementType.MESSAGE_WITH_ICON, Body = new Body { Text = text } } }
            };
            MessageService.SendMessage(message);
            // Unlike text and image messages, feedback is not added to the local list; the form is
            // only hidden and the list enabled again.
            FeedbackViewModel.Visibility = System.Windows.Visibility.Collapsed;
            MessageViewModel.IsEnabled = true;
        }

        /// <summary>
        /// StopServices also calls this directly with null arguments, which the method does not
        /// use.
        /// </summary>
        private void ImageViewReturn(object sender, EventArgs e)
        {
            log.Info("chat manager switching to state ChatMessage");
            ImageViewModel.ImageSource = null;
            ImageViewModel.Visibility = System.Windows.Visibility.Collapsed;
            MessageViewModel.Visibility = System.Windows.Visibility.Visible;
            SupportViewModel.IgnoreConnectionStatus = false;
        }
    }
}
