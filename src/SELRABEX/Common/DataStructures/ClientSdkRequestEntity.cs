using SELRABEX.Common.Helpers;
using AD.NetProtocol.Message;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Запрос клиентского SDK к серверу неторговой информации.
    /// </summary>
    public sealed class ClientSdkRequestEntity : EntityBase
    {
        /// <summary>
        /// Reports ClientSdkRequestEntity as the type used for this request.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ClientSdkRequestEntity; }
        }

        /// <summary>
        /// Тип запрашиваемой сущности.
        /// </summary>
        public EntityType RequestedEntity { get; set; }

        /// <summary>
        /// Идентификатор запроса.
        /// </summary>
        public uint RequestId { get; set; }

        /// <summary>
        /// Строка фильтрации сущностей.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Объект подписки.
        /// </summary>
        public ObjectGroup ObjectGroup { get; set; }
    }
}
