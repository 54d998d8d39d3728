namespace MTS
{
    /// <summary>
    /// Состояние работы MTS
    /// </summary>
    public enum ProgressState
    {
        /// <summary>
        /// Только что создан
        /// </summary>
        Create,
        /// <summary>
        /// Запущен
        /// </summary>
        Start,
        /// <summary>
        /// Следующий шаг
        /// </summary>
        Next,
        /// <summary>
        /// Остановлен
        /// </summary>
        Stop,
        /// <summary>
        /// Запустил обработку истории
        /// </summary>
        StartHistory,
        /// <summary>
        /// Обработка истории 
        /// </summary>
        NextHistory,
        /// <summary>
        /// Инциализация с текущей истории
        /// </summary>
        Initialization,
        /// <summary>
        /// Расчет
        /// </summary>
        Calculate,
        /// <summary>
        /// Завершено
        /// </summary>
        End,
        /// <summary>
        /// Ожидание
        /// </summary>
        None
    }
}
