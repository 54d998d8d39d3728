namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Интерфейс менаджера событий
    /// </summary>
    public interface BaseEventManager
    {
        /// <summary>
        ///  Добавляет событие в менаджер событий 
        /// </summary>
        bool Add(BaseEvent baseEvent);
    }
}
