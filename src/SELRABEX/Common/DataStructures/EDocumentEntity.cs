/*
 * Holds the fields shared by electronic documents, identifies a document by its server and client
 * document numbers, uses the account id as its lock key, and copies those fields from another
 * document through CopyEDocument.
 */
using System;
using SELRABEX.Common.Helpers;


namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// Базовый реквизит электронного документа
	/// </summary>
	public class EDocumentEntity : EntityBaseMasked, IDLockable
	{
		#region Public Properties: Реквизиты
		#region Overrides of EntityBase

		public override EntityType TypeID
		{
			get { return EntityType.EDocument; }
		}

		#endregion

		public CommandType IdCommandType { get; set; }

		public CommandType IdCommandTypeBase
		{
			get
			{
				// Derived from IdCommandType on every read, so it has no setter and needs no
				// copying.
				return IdCommandType.AsBaseCommandType();
			}
		}

		public DocumentType IdDocumentType { get; set; }

		public Int32 IdAccount { get; set; }

		/// <summary>
		/// The lock key is the account id, so every document of one account gives the same lock
		/// value.
		/// </summary>
		public Int32 IdLock
		{
			get { return IdAccount; }
		}

		public UInt32 ClientOrderNum { get; set; }
		public string ClientNumEDocument { get; set; }

		public Int64 NumEDocument { get; set; }
		public DateTime AcceptTime { get; set; }
		public byte[] BinaryEDocument { get; set; }
		public Int64 IdCertificate { get; set; }
		public Int64 NumEDocumentBase { get; set; }

		public Int32 IdLogin { get; set; }

			public Int32 IdTradeServer { get; set; }

		public string DebugLog { get; set; }

		public Int64 SessionId { get; set; }
		#endregion


		#region Overrided from EntityBase

		///<summary>
		/// Equals by NumEDocument and ClientNumEDocument
		///</summary>
		///<param name="obj">EdocumentEntity</param>
		///<returns>true if both numbers match</returns>
		public override Boolean IsIDsEquals(object obj)
		{
			var eDocumentEntity = obj as EDocumentEntity;
			// A null or non-EDocumentEntity argument gives false; ClientNumEDocument is compared
			// by string value, so two null client numbers count as equal.
			return eDocumentEntity != null &&
					 eDocumentEntity.NumEDocument == NumEDocument &&
					 eDocumentEntity.ClientNumEDocument == ClientNumEDocument;
		}
		#endregion

		public void CopyEDocument(EDocumentEntity from)
		{
			IdAccount = from.IdAccount;
			ClientNumEDocument = from.ClientNumEDocument;
			NumEDocument = from.NumEDocument;
			AcceptTime = from.AcceptTime;
			// Copies the array reference, so both documents share one byte array afterwards.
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
