/*
 * Describes one chat group, together with a role value and a linked client strategy, as plain
 * settable properties.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Группа чата
    /// </summary>
    public class ChatGroupEntity : EntityBase
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            // ClientADFactory.Create maps this value to a new, empty ChatGroupEntity.
            get { return EntityType.ChatGroupEntity; }
        }

        public int IdChatGroup { get; set; }

        public string NameChatGroup { get; set; }

        public int ifEnable { get; set; }

        public int IdLoginChatGroup { get; set; }

        public bool ConfirmReading { get; set; }

        public ChatUserRoleType IdRole { get; set; }

        /// <summary>
        /// BrokerRecommendationEntity carries an IdClientStrategy of the same name and type.
        /// </summary>
        public int IdClientStrategy { get; set; }

        public string NameClientStrategy { get; set; }
    }
}
