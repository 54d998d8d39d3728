/*
 * Sample data for the message view at design time: a subclass of ChatSupportMessageViewModel built
 * with a null constructor argument and filled with fixed items, so the layout can be seen without
 * a service. It shows a date separator, three operator messages, two client messages, a robot
 * feedback prompt and thank-you, and a client image, with the scroll-down button visible and a
 * count of 3 new messages.
 */
using System;
using System.Windows;
using LordaRex.ChatMessage;
using LordaRex.Infrastructure;
using WpfControls.Common;

namespace LordaRex
{
    public class ChatSupportMessageViewDesignData :
        ChatSupportMessageViewModel
    {
        /// <summary>
        /// No dependency is given to the base constructor; only properties and the Messages
        /// collection are filled here.
        /// </summary>
        public ChatSupportMessageViewDesignData() : base(null)
        {
            IsScrollDownVisible = true;
            NewMessagesCount = 3;
            // Disabled, so the input looks as it does before StartServices or while the feedback
            // form is open.
            IsEnabled = false;
            DraftMessage = "Диалоговое окно с консультантами чата это верх неудобства. Файлы с копиями файлов не отправляются по 15 минут, после отправки пакета документов файлы не открываются.Убедительная просьба оперативно исправить.";

            Messages.Add(new ChatItemDate
            {
                Date = new DateTime(2021, 5, 12, 18, 45, 28)
            });

            // The three operator items show how grouping looks: only the first shows its header,
            // and only the last shows its logo.
            Messages.Add(new ChatItemMessageText
            {
                Origin = ChatItemMessage.Source.Operator,
                Header = "Консультант",
                Text = "Добрый день",
                IsHeaderVisible = true,
                IsLogoVisible = false,
            });
            Messages.Add(new ChatItemMessageText
            {
                Origin = ChatItemMessage.Source.Operator,
                Header = "Консультант",
                Text = "Сейчас все проверю",
                IsHeaderVisible = false,
                IsLogoVisible = false
            });
            Messages.Add(new ChatItemMessageText
            {
                Origin = ChatItemMessage.Source.Operator,
                Header = "Консультант",
                Text = "Напишу вам в течение пары минут",
                IsHeaderVisible = false,
                IsLogoVisible = true
            });
            // Client items set neither the header flag nor the logo flag, so both keep their
            // defaults.
            Messages.Add(new ChatItemMessageText
            {
                Origin = ChatItemMessage.Source.Client,
                Text = "У меня вопрос"
            });
            Messages.Add(new ChatItemMessageText
            {
                Origin = ChatItemMessage.Source.Client,
                Text = "Где можно снимать деньги без комиссии?"
            });

            Messages.Add(new ChatItemMessageFeedback
            {
                Origin = ChatItemMessage.Source.Robot,
                Header = "Ассистент",
                Text = "Пожалуйста, оцените работу специалиста. Ваше мнение важно для нас.",
                IsHeaderVisible = true,
                IsLogoVisible = false,
            });

            Messages.Add(new ChatItemMessageText
            {
                Origin = ChatItemMessage.Source.Robot,
                Header = "Ассистент",
                Text = "Спасибо за обратную связь! Ваша служба поддержки.",
                IsHeaderVisible = false,
                IsLogoVisible = true
            });

            // The same relative resource path serves as both the full image and the preview.
            Messages.Add(new ChatItemMessageImage
            {
                Origin = ChatItemMessage.Source.Client,
                ImageSource = "Resources/kazankremlin.jpg",
                ImagePreviewSource = "Resources/kazankremlin.jpg"
            });
        }
    }
}
