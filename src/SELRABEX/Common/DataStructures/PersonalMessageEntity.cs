using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Персональные сообщения из трейдинга клиенту-адресату.
    /// </summary>
    [Serializable, DataContract]
    public class PersonalMessageEntity : EntityBase, IPersonalMessage
    {
        #region Реализация EntityBase

        /// <summary>
        /// The entity type is fixed per class, and the type ID decides how the entity is routed.
        /// </summary>
        public override EntityType TypeID
        {
            get
            {
                // Тип сущности
                return EntityType.MC25_PersonalMsg;
            }
        }
   
        #endregion

        /// <summary>
        ///  Идентификатор сообщения
        /// </summary>
        [DataMember]
        public Int32 IdPersonalMessage { get; set; }
        
        /// <summary>
        /// Текст сообщения
        /// </summary>
        [DataMember]
        public String Text { get; set; }
        
        /// <summary>
        /// Дополнительные параметры сообщения
        /// </summary>
        [DataMember]
        public PersonalMessageFlags PersonalMessageFlags { get; set; }

        /// <summary>
        /// Дата-время создания/отправки сообщения.
        /// </summary>
        [DataMember]
        public DateTime DtPersonalMessage { get; set; }
    }
}
