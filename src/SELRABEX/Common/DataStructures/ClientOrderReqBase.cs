using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{

    /// <summary>
    /// Fields shared by enter and cancel requests.
    /// </summary>
    public class ClientOrderReqBase : EntityBase
    {

        //Число, уникальное в рамках сессии приложения (или логина)
        public Int32 IdAccount { get; set; }
        /// <summary>
        /// The client uses it to match replies to its requests, so it must not repeat within a
        /// session.
        /// </summary>
        public UInt32 ClientOrderNum { get; set; }

        public Int32 IdSubAccount { get; set; }
        public Int32 IdRazdel { get; set; }
        public DateTime SignTime { get; set; }
        public SignType SignType { get; set; }

        /// <summary>
        /// Kept only for old callers; new code should not set it.
        /// </summary>
        [Obsolete]
        public OrderChannels OrderChannel { get; set; }
        public int IdFIActivate { get; set; }
        //Если равен 0 - значит тело отсутствует
        public Byte[] BinaryEDocument { get; set; }

        //ЭЦП
        public Int64 IdCertificate { get; set; }
        //Идентификатор БАЗОВОГО документа, по которому проходит операция; 0 в других случаях
        public Int64 NumEDocumentBase { get; set; }

        /// <summary>
        /// Copied into ClientOrderEntity.ClientNumStrategy.
        /// </summary>
        public Int32 ClientNumStrategy { get; set; }
    }
}
