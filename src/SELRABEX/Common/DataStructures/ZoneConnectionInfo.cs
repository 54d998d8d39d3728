using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Информация о сервере обработки подключений, к которому был подключен клиент
    /// </summary>
    public sealed class ZoneConnectionInfo : EntityBase
    {
        /// <summary>
        /// Тип подключения
        /// </summary>       
        public FrontEndType FrontEndType { get; set; }

        /// <summary>
        /// Ключ подключения
        /// </summary>       
        public long ConnectionKey { get; set; }
    }
}
