namespace Core
{
    /// <summary>
    /// Представляет хранилище для ожидающих обработку сообщений каналов и т.п.
    /// </summary>
    public class MessageStorage
    {
        #region Instance

        /// <summary>
        /// Представляет синглетон
        /// </summary>
        private static MessageStorage instance = new MessageStorage();

        /// <summary>
        /// The constructor is private, so Instance is the only way to reach the storage.
        /// </summary>
        private MessageStorage()
        {
        }

        /// <summary>
        /// Представляет свойство для доступа к экземпляру. Обычно, для внутреннего использования.
        /// </summary>
        public static MessageStorage Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion
    }
}
