using LordaRex.Infrastructure;
using Core;

namespace LordaRex
{
    /// <summary>
    /// Параметры модуля чата.
    /// </summary>
    public class ChatMessageServiceParams : IMessageServiceParams
    {
        /// <summary>
        /// Время ожидания перед следующей попыткой переподключиться в миллисекундах.
        /// </summary>
        public int WaitInterval => AppConfig.Chat.ReconnectInterval * 1000;

        /// <summary>
        /// Период ожидания перед завершением работы с чатом в миллисекундах.
        /// </summary>
        public int ReconnectTimeout => AppConfig.Chat.ReconnectTimeout * 1000;

        /// <summary>
        /// Интервал между запросами непрочитанных сообщений от клиентов в миллисекундах.
        /// </summary>
        public int MessageCheckInterval => AppConfig.Chat.CheckInterval * 1000;

        /// <summary>
        /// Адрес истории сообщений.
        /// </summary>
        public string HistoryAddress => ConnectionInfo.Instance.ChatHistoryAddress;

        /// <summary>
        /// Адрес непрочитанные сообщений.
        /// </summary>
        public string UnreadAddress => ConnectionInfo.Instance.ChatUnreadAddress;

        /// <summary>
        /// Адрес отправки сообщение.
        /// </summary>
        public string MessageAddress => ConnectionInfo.Instance.ChatMessageAddress;

        /// <summary>
        /// Адрес отправки изображений.
        /// </summary>
        public string ImageUploadAddress => ConnectionInfo.Instance.ChatImageUploadAddress;

        /// <summary>
        /// Адрес загрузки изображений.
        /// </summary>
        public string ImageDownloadAddress => ConnectionInfo.Instance.ChatImageDownloadAddress;
    }
}
