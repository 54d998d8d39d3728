namespace Core.Events
{
    /// <summary>
    /// Действие, относящиеся к событию
    /// </summary>
    public enum EventActionEnum
    {
        /// <summary>
        /// Неопределённое значение
        /// </summary>
        None = 0,

        /// <summary>
        /// Флаг тестирования
        /// </summary>
        Testing = 2,

        /// <summary>
        /// Флаг оптимизации
        /// </summary>
        Optimization = 4,

        /// <summary>
        /// Флаг создания шаблона советника
        /// </summary>
        CreatedAdviser = 8,

        /// <summary>
        /// Флаг создания шаблона робота
        /// </summary>
        CreatedRobot = 16,

        /// <summary>
        /// Режим запуска советника
        /// </summary>
        RunAdviser = 32,

        /// <summary>
        /// Режим запуска робота
        /// </summary>
        RunRobot = 64,

        /// <summary>
        /// Флаг добавления линии к графику
        /// </summary>
        IsTrandLine = 128,

        /// <summary>
        /// Флаг отправки данных рейтинга
        /// </summary>
        IsRating = 256,

        /// <summary>
        /// Создать портфель
        /// </summary>
        CreatePortfolio = 512,

        /// <summary>
        /// Флаг открытия окна с тронд-лиями
        /// </summary>
        WindowGraphTrandLine = 8192,

        /// <summary>
        /// Флаг открытия окна с роботом
        /// </summary>
        WindowCreateRobot = 16384,

        /// <summary>
        /// Флаг открытия окна с роботом в быстром режиме
        /// </summary>
        WindowFastCreateRobot = 32768,

        /// <summary>
        /// Флаг открытия окна тестирования и оптимизации
        /// </summary>
        WindowTestOptimize = 65536,

        /// <summary>
        /// Флаг продолжения создания портфеля
        /// </summary>
        WindowCreatePortfolio = 131072,

        /// <summary>
        /// Names the strategy properties wizard logs its windows under.
        /// </summary>
        EmulateRobot = WindowTestOptimize,
        LaunchRobot = WindowCreateRobot,
        ManageTrandRobot = WindowGraphTrandLine,

        /// <summary>
        /// Набор флагов для события открытия окна
        /// </summary>
        ActionOpenWindow = 1073741824
    }
}
