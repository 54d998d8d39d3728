namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Счет клиента с типом доступа
    /// </summary>
    public class Account
    {
        /// <summary>
        /// Идентификатор счета
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Тип доступа
        /// </summary>
        public AccessType IdAccessType { get; set; }
    }
}
