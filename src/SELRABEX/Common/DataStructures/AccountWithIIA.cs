namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Счет клиента с типом доступа и типом ИИС
    /// </summary>
    public class AccountWithIIA
    {
        /// <summary>
        /// Идентификатор счета
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Тип доступа
        /// </summary>
        public AccessType IdAccessType { get; set; }

        /// <summary>
        /// Тип ИИС
        /// </summary>
        public IIAType IIAType { get; set; }
    }
}
