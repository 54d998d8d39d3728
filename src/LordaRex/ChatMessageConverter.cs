using System.Collections.Generic;
using LordaRex.ChatMessage;
using LordaRex.Infrastructure.Dto;

namespace LordaRex
{
    /// <summary>
    /// Turns chat-server messages into list items: one item per feed element, all with the
    /// message's id. Elements of an unknown type are skipped.
    /// </summary>
    public class ChatMessageConverter
    {
        public IEnumerable<ChatItemMessage> Convert(IEnumerable<Message> messages)
        {
            foreach (var message in messages)
            {
                if (message.FeedElements == null)
                {
                    continue;
                }

                foreach (var element in message.FeedElements)
                {
                    var item = Convert(element);
                    if (item == null)
                    {
                        continue;
                    }

                    item.Id = message.MessageId;
                    // The server sends UTC; the list shows local time, as the items the client adds itself.
                    item.Date = message.Created.ToLocalTime();
                    item.IsRead = message.IsRead;
                    item.Origin = GetOrigin(message.Sender?.Type);
                    item.Header = GetHeader(item.Origin, message.Sender?.Name);
                    yield return item;
                }
            }
        }

        private static ChatItemMessage Convert(FeedElement element)
        {
            var body = element.Body ?? new Body();
            switch (element.Type)
            {
                case FeedElementType.MESSAGE:
                    return new ChatItemMessageText { Text = body.Text };
                case FeedElementType.IMAGE:
                    return new ChatItemMessageImage { ImageSource = body.Url, ImagePreviewSource = body.PreviewUrl ?? body.Url };
                case FeedElementType.MESSAGE_WITH_ICON:
                    return new ChatItemMessageFeedback { Text = body.Text };
                default:
                    return null;
            }
        }

        private static ChatItemMessage.Source GetOrigin(string senderType)
        {
            switch (senderType)
            {
                case SenderType.CLIENT:
                    return ChatItemMessage.Source.Client;
                case SenderType.SUPPORT:
                    return ChatItemMessage.Source.Operator;
                default:
                    return ChatItemMessage.Source.Robot;
            }
        }

        /// <summary>
        /// The client's own messages carry no header, as those the client adds itself, so they
        /// group with them; others show the sender's name.
        /// </summary>
        private static string GetHeader(ChatItemMessage.Source origin, string name)
        {
            switch (origin)
            {
                case ChatItemMessage.Source.Client:
                    return null;
                case ChatItemMessage.Source.Operator:
                    return string.IsNullOrEmpty(name) ? "Консультант" : name;
                default:
                    return string.IsNullOrEmpty(name) ? "Ассистент" : name;
            }
        }
    }
}
