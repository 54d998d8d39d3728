/*
 * Deserializes an array of server messages with Json.NET and checks how ChatMessageConverter turns
 * it into chat items. Each feed element of a message becomes its own item. The sender type picks
 * the origin. CLIENT gives Client with no header, SUPPORT gives Operator headed by the sender's
 * name, and the bot sender gives Robot with a fixed header.
 */
using System;
using System.Linq;
using LordaRex;
using LordaRex.ChatMessage;
using LordaRex.Infrastructure.Dto;
using Newtonsoft.Json;
using Xunit;

namespace DormeVio.Tests.Wpf
{
    public class ChatMessageConverterTests
    {
        /// <summary>
        /// The second message holds a text, an image and a video element; the third has no sender
        /// name and a messageWithIcon element.
        /// </summary>
        private const string Json = @"[
            {""messageId"":""11111111-1111-1111-1111-111111111111"",""created"":""2021-05-12T15:45:28Z"",""sourceChannelId"":""AD_CHAT"",""channelApp"":""AD"",
             ""sender"":{""id"":""123"",""name"":""Иван"",""type"":""CLIENT""},""isRead"":true,
             ""feedElements"":[{""type"":""message"",""body"":{""text"":""У меня вопрос""}}]},
            {""messageId"":""22222222-2222-2222-2222-222222222222"",""created"":""2021-05-12T15:46:00Z"",
             ""sender"":{""id"":""7"",""name"":""Мария"",""type"":""SUPPORT""},""isRead"":false,
             ""feedElements"":[{""type"":""message"",""body"":{""text"":""Добрый день""}},
                               {""type"":""image"",""body"":{""url"":""/images/a.png"",""previewURL"":""/images/a_small.png""}},
                               {""type"":""video"",""body"":{""url"":""/v.mp4""}}]},
            {""messageId"":""33333333-3333-3333-3333-333333333333"",""created"":""2021-05-12T15:47:00Z"",
             ""sender"":{""id"":""bot"",""type"":""TORLAFEN_BOT""},""isRead"":false,
             ""feedElements"":[{""type"":""messageWithIcon"",""body"":{""text"":""Пожалуйста, оцените работу специалиста.""}}]}
        ]";

        [Fact]
        public void ServerMessagesBecomeChatItems()
        {
            var messages = JsonConvert.DeserializeObject<Message[]>(Json);

            var items = new ChatMessageConverter().Convert(messages).ToArray();

            // Four items, not five: the video element produces none.
            Assert.Equal(4, items.Length);

            var client = Assert.IsType<ChatItemMessageText>(items[0]);
            Assert.Equal("У меня вопрос", client.Text);
            Assert.Equal(ChatItemMessage.Source.Client, client.Origin);
            Assert.Null(client.Header);
            Assert.True(client.IsRead);
            // The JSON time is UTC; the item's Date is the same instant in local time.
            Assert.Equal(new DateTime(2021, 5, 12, 15, 45, 28, DateTimeKind.Utc).ToLocalTime(), client.Date);

            var operatorText = Assert.IsType<ChatItemMessageText>(items[1]);
            Assert.Equal(ChatItemMessage.Source.Operator, operatorText.Origin);
            Assert.Equal("Мария", operatorText.Header);
            Assert.False(operatorText.IsRead);

            var image = Assert.IsType<ChatItemMessageImage>(items[2]);
            // The image item keeps the messageId of the message it came from.
            Assert.Equal(new Guid("22222222-2222-2222-2222-222222222222"), image.Id);
            Assert.Equal("/images/a.png", image.ImageSource);
            Assert.Equal("/images/a_small.png", image.ImagePreviewSource);
            Assert.Equal(ChatItemMessage.Source.Operator, image.Origin);

            var feedback = Assert.IsType<ChatItemMessageFeedback>(items[3]);
            Assert.Equal("Пожалуйста, оцените работу специалиста.", feedback.Text);
            Assert.Equal(ChatItemMessage.Source.Robot, feedback.Origin);
            // The header is set even though this sender has no name.
            Assert.Equal("Ассистент", feedback.Header);
        }
    }
}
