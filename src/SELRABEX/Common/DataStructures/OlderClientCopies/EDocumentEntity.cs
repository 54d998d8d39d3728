/*
 * Base electronic document entity with account, numbering, signature and server fields shared by
 * order documents. It implements IDLockable by using the account id as the lock key. Two documents
 * count as the same when their server and client document numbers match. CopyEDocument copies
 * every stored field declared here from another document.
 */
using SELRABEX.Common.Helpers;
using System;
using SELRABEX.Common.Helpers.Log;

namespace SELRABEX.Common.DataStructures
{
    public class EDocumentEntity : EntityBase, IDLockable
    {
        public override EntityType TypeID
        {
            get { return EntityType.EDocumentEntity; }
        }


        #region Interfaces Implementation
        #region Implementation of IDLockable

        /// <summary>
        /// Every document of the same account yields the same lock id, so they share one lock key.
        /// </summary>
        public int IdLock
        {
            get { return IdAccount; }
        }


        #endregion

        #endregion

        public CommandType IdCommandType { get; set; }
        /// <summary>
        /// Computed on each read from IdCommandType and never stored, so it always follows the
        /// current command type.
        /// </summary>
        public CommandType IdCommandTypeBase
        {
            get
            {
                return CommandTypeHelpers.AsBaseCommandType(IdCommandType);
            }
        }
        public DocumentType IdDocumentType { get; set; }
        public Int32 IdAccount { get; set; }
        public UInt32 ClientOrderNum { get; set; }

        public String ClientNumEDocument { get; set; }
        public Int64 NumEDocument { get; set; }
        public DateTime AcceptTime { get; set; }
        public Byte[] BinaryEDocument { get; set; }
        public Int64 IdCertificate { get; set; }
        public Int64 NumEDocumentBase { get; set; }
        public Int32 IdLogin { get; set; }
        public Int32 IdTradeServer { get; set; }

        public String DebugLog { get; set; }

        public Int64 SessionId { get; set; }

        /// <summary>
        /// True only for another EDocumentEntity, or a subclass, whose NumEDocument and
        /// ClientNumEDocument both equal this one's. The strings are compared by value, and two
        /// null strings count as equal, so two fresh documents with number 0 and no client number
        /// match.
        /// </summary>
        public override bool IsIDsEquals(Object obj)
        {
            EDocumentEntity eDocumentEntity = obj as EDocumentEntity;
            if (eDocumentEntity != null && (eDocumentEntity.NumEDocument == NumEDocument)
                && (eDocumentEntity.ClientNumEDocument == ClientNumEDocument))
                return true;
            return false;
        }

        /// <summary>
        /// Copies every stored field of this class, including IdLogin, DebugLog and SessionId,
        /// which ClientOrderEntity.CopyFrom omits. BinaryEDocument ends up shared by both
        /// documents. The derived IdCommandTypeBase follows IdCommandType without being copied.
        /// </summary>
        public void CopyEDocument(EDocumentEntity from)
        {
            IdAccount = from.IdAccount;
            ClientNumEDocument = from.ClientNumEDocument;
            NumEDocument = from.NumEDocument;
            AcceptTime = from.AcceptTime;
            BinaryEDocument = from.BinaryEDocument;
            IdCertificate = from.IdCertificate;
            NumEDocumentBase = from.NumEDocumentBase;
            IdLogin = from.IdLogin;
            IdTradeServer = from.IdTradeServer;
            ClientOrderNum = from.ClientOrderNum;
            DebugLog = from.DebugLog;
            IdCommandType = from.IdCommandType;
            IdDocumentType = from.IdDocumentType;
            SessionId = from.SessionId;

        }
    }

}
