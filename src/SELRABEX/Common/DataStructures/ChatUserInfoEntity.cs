using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Информация о пользователе чата
    /// </summary>
    public sealed class ChatUserInfoEntity : EntityBase
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ChatUserInfoEntity; }
        }

        public int IdChatUser { get; set; }

        public string NickName { get; set; }

        /// <summary>
        /// This is the entity with the fewest fields. It holds only the id, the nickname and the
        /// weight.
        /// </summary>
        public int LockWeight { get; set; }
    }
}
