namespace Core.Events
{
    /// <summary>
    /// Event type to go with EventActionEnum; Robot is the only declared value.
    /// </summary>
    public enum EventTypeEnum
    {
        /// <summary>
        /// Недикларированное значене
        /// </summary>
        None = 0,

        /// <summary>
        /// Действие с роботом
        /// </summary>
        Robot = 1,

        /// <summary>
        /// Открытие окна
        /// </summary>
        Window = 2
    }
}
