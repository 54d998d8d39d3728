using System.Collections.Generic;
using SELRABEX.Common.Helpers;
using AD.NetProtocol.Message;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Класс, представляющий ответ на запрос сервера неторговой информации.
    /// </summary>
    public sealed class ClientSdkAnswerEntity : EntityBase
    {
        /// <summary>
        /// Reports ClientSdkAnswerEntity as the type used for this answer.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ClientSdkAnswerEntity; }
        }

        /// <summary>
        /// Идентификатор запроса, на который этот ответ.
        /// </summary>
        public uint RequestId { get; set; }

        /// <summary>
        /// Коллекция полученных с сервера объектов.
        /// </summary>
        public IList<IADSerializable> Data { get; set; }

        /// <summary>
        /// Признак того, что это последнее сообщение в пачке.
        /// </summary>
        public bool IsFinal { get; set; }

        /// <summary>
        /// Тип сущности, содержащейся в коллекции.
        /// <see cref="Data"/>
        /// </summary>
        public EntityType CollectionType { get; set; }
    }
}
