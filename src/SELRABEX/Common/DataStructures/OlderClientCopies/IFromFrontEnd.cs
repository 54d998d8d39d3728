namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// данный интерфейс предоставляет св-ва для работы с сообщениями,
    /// которые могут приходить только от FE (с определённым входящим номером). т.е. Tr280,282,283,284,285
    /// </summary>
    public interface IFromFrontEnd
    {
        /// <summary>
        /// Holds the incoming number attached by the front end to the message.
        /// </summary>
        int FromFrontEndNumber { get; set; }
    }
}
