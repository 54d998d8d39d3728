namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Log names are file name stems chosen by the log manager; renaming one moves that log to a
    /// new file.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Файл для записи логов общего приложения.
        /// </summary>
        public const string LogApp = "app";

        /// <summary>
        /// Файл для записи логов вывода товара на торги.
        /// </summary>
        public const string LogSend = "send";

        /// <summary>
        /// Файл для записи логов статистики вызовов серверных старых методов.
        /// </summary>
        public const string LogStat = "StatResposeServer";

        /// <summary>
        /// Файл для записи логов статистики вызовов серверных команд.
        /// </summary>
        public const string LogStatCommands = "StatCommands";

        /// <summary>
        /// Файл для записи логов статистики вызовов серверных команд для каждого подключения.
        /// </summary>
        public const string LogStatCommandsPerConnection = "StatCommandsPerConnection";

        /// <summary>
        /// Файл для записи логов ошибок.
        /// </summary>
        public const string LogError = "error";

        /// <summary>
        /// Файл для записи логов ошибок прорисовки графиков.
        /// </summary>
        public const string LogErrorCharts = "charting";

        /// <summary>
        /// Файл для записи логов БД начинок.
        /// </summary>
        public const string LogDB = "db";

        /// <summary>
        /// Файл для записи логов приема и отправки данных клиентом.
        /// </summary>
        public const string LogDataProcess = "data";

        /// <summary>
        /// Файл для записи логов приема данных.
        /// </summary>
        public const string LogDataReceived = "datadump";

        // Файл для записи логов чата.
        public const string LogChat = "chat";

        /// <summary>
        /// Файл для записи логов работы клиентской SDK.
        /// </summary>
        public const string LogSDK = "ClientSDK";

        /// <summary>
        /// Верхний отступ от заголовков маркета.
        /// </summary>
        public const int TopMargin = 20;

        /// <summary>
        /// Окантовка заголовков.
        /// </summary>
        public const int EdgeMargin = 3;

        /// <summary>
        /// Таймаут ожидания подтверждения от стороннего объекта.
        /// </summary>
        public static readonly int WaitingTimeout = 5000;
    }
}
