using SELRABEX.Common.Helpers;
using System;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
    public class SDocumentEntity : EntityBaseMasked, IDLockable
    {
        public override EntityType TypeID
        {
            get{ return EntityType.SDocumentEntity;}
        }


        #region Properties
        //обязательные по библиотечному протоколу - идентификаторы
        public CommandType IdCommandType { get; set; }
        /// <summary>
        /// Base form of IdCommandType, taken from AsBaseCommandType.
        /// </summary>
        public CommandType IdCommandTypeBase {
            get { return IdCommandType.AsBaseCommandType(); }
        }

        public DocTypes DocType { get; set; }

        public int IdAccount { get; set; }      //обязательно элемент КлиентЗаявка - чтобы задавать привязку телефонии клиента и заявки

        // для библиотеки
        public int IdLock
        {
            get { return IdAccount; }
        } 


        //для разбора ответа Stock (Не Ф)
        public uint ClientOrderNum { get; set; }


        // идентификатор заявки
        public string ClientNumEDocument { get; set; }       // NumSDocument определяется после подтверждения заявки по SMS, SessionId+ TSStamp

        //чиловой идентификатор - если сервер не отдал ответа за заданное время клиенту - с ним идет запрос/обработка ответа
        public long NumSDocument { get; set; }

        //закрепляется только после подтверждения смс
        public DateTime AcceptTime { get; set; }

        public string DocText { get; set; }

        public string ConfirmationCode { get; set; }    // номер заявки полученного по SMS


        // для Call ответов в библиотеке
        public long SystemCode { get; set; }

        public string MobilePhone { get; set; }

        // это все что не обязательно
        public DateTime DtSign { get; set; }

        public string Reference { get; set; }

        public DateTime DtDocCreate { get; set; }

        public DateTime DtSendConfCode { get; set; }

        public long NumEDocumentBase { get; set; } // Document NumSafeDocument связка StockClientCode/SessionId/TSStamp

        public int IdLogin { get; set; }

        public int IdTradeServer { get; set; }

        public string DebugLog { get; set; }

        public long SessionId { get; set; }
        #endregion

        /// <summary>
        /// Two documents are the same one when both the server and the client number match. Other
        /// fields may differ.
        /// </summary>
        public override bool IsIDsEquals(object obj)
         {
             //do not check Status here... because it is not important
             var doc = obj as SDocumentEntity;
             return doc != null && (doc.NumSDocument == NumSDocument && doc.ClientNumEDocument == ClientNumEDocument );
        }


        /// <summary>
        /// Copies the document fields. Place, mobile phone, reference and the dates other than
        /// AcceptTime are not copied.
        /// </summary>
        public void CopySDocument(SDocumentEntity from)
        {
            IdAccount = from.IdAccount;
            ClientNumEDocument = from.ClientNumEDocument;
            NumSDocument = from.NumSDocument;
            AcceptTime = from.AcceptTime;
            DocText = from.DocText;
            ConfirmationCode = from.ConfirmationCode;
            NumEDocumentBase = from.NumEDocumentBase;
            IdLogin = from.IdLogin;
            IdTradeServer = from.IdTradeServer;
            ClientOrderNum = from.ClientOrderNum;
            DebugLog = from.DebugLog;
            IdCommandType = from.IdCommandType;
            DocType = from.DocType;
            SessionId = from.SessionId;
        }

    }
}
