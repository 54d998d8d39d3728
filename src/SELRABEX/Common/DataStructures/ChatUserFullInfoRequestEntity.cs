using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Запрос полной информации о пользователях чата
    /// </summary>
    public class ChatUserFullInfoRequestEntity : EntityBase
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ChatUserFullInfoRequestEntity; }
        }

        public int IdRequest { get; set; }

        public string SearchText { get; set; }

        public int NumberOfResults { get; set; }

        /// <summary>
        /// Ids is not initialized and can be null.
        /// </summary>
        public List<int> Ids { get; set; }
    }
}
