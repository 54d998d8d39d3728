/*
 * Base electronic-document record, extended by ClientOrderEntity, that is binary-serialized by the
 * Order values of its properties. As IDLockable it exposes the account id as its lock key.
 * IsIDsEquals identifies a document by its storage and client numbers. CopyEDocument transfers
 * every field declared here from another document.
 */
using System;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.ShadowCopyStrategies;

namespace SELRABEX.Common.DataStructures
{
	[Serializable]
	[BinarySerializeable(SerializeHeader = false)]
	public class EDocumentEntity : EntityBase, IDLockable
	{
		[BinarySerialize( Ignore = true )]
		public override EntityType TypeID { get { return EntityType.EDocumentEntity; } }

		#region Properties
		[BinarySerialize( Order = 1 )]
		public CommandType IdCommandType { get; set; }
		/// <summary>
		/// Computed on each read from IdCommandType and never serialized.
		/// </summary>
		[BinarySerialize( Ignore = true )]
		public CommandType IdCommandTypeBase { get { return IdCommandType.AsBaseCommandType(); } }

		[BinarySerialize( Order = 2 )]
		public DocumentType IdDocumentType { get; set; }
		/// <summary>
		/// Идентификатор счета клиента
		/// </summary>
		[BinarySerialize( Order = 3 )]
		public int IdAccount { get; set; }
		
		/// <summary>
		/// Documents of the same account return the same lock id, so locking by IdLock groups them
		/// per account.
		/// </summary>
		public int IdLock { get { return IdAccount; } }

		/// <summary>
		/// Клиентский номер заявки
		/// </summary>
		[BinarySerialize( Order = 4 )]
		public uint ClientOrderNum { get; set; }
		
		/// <summary>
		/// Номер документа
		/// </summary>
		[BinarySerialize( Order = 5, Length = 128, LengthType = LengthPrefixType.Signed8bits )]
		public string ClientNumEDocument { get; set; }
		
		/// <summary>
		/// Номер документа в хранилище
		/// </summary>
		[BinarySerialize( Order = 6 )]
		public long NumEDocument { get; set; }
		
		/// <summary>
		/// Время принятия документа
		/// </summary>
		[BinarySerialize( Order = 7 )]
		public DateTime AcceptTime { get; set; }
		
		/// <summary>
		/// Тело документа
		/// </summary>
		[BinarySerialize( Order = 8, LengthType = LengthPrefixType.Signed16bits )]
		public byte[] BinaryEDocument { get; set; }

		/// <summary>
		/// Идентификатор электронного ключа подписи
		/// </summary>
		[BinarySerialize( Order = 9 )]
		public long IdCertificate { get; set; }
		
		/// <summary>
		/// Номер документа в хранилище
		/// </summary>
		[BinarySerialize( Order = 10 )]
		public long NumEDocumentBase { get; set; }
		
		/// <summary>
		/// Идентификатор логина клиента
		/// </summary>
		[BinarySerialize( Order = 11 )]
		public int IdLogin { get; set; }

		[BinarySerialize(Order = 12)]
		public int IdTradeServer { get; set; }

		/// <summary>
		/// Written with a signed 16-bit length prefix and a declared length of 2048.
		/// </summary>
		[BinarySerialize( Order = 14, Length = 2048, LengthType = LengthPrefixType.Signed16bits )]
		public string DebugLog { get; set; }

	    /// <summary>
	    /// Идентификатор сессии клиента, в рамках которого создан документ
	    /// </summary>
		[BinarySerialize(Order = 15)]
        public long SessionId { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Returns false when obj is null or not an EDocumentEntity, including subclasses such as
		/// ClientOrderEntity. Both NumEDocument and ClientNumEDocument must match, and string ==
		/// compares by value, so two null client numbers count as equal.
		/// </summary>
		public override bool IsIDsEquals( object obj )
		{
			var b = obj as EDocumentEntity;
			return b != null && b.NumEDocument == this.NumEDocument &&
			    b.ClientNumEDocument == this.ClientNumEDocument;
		}

		/// <summary>
		/// Unlike ClientOrderEntity.CopyFrom, this also copies IdLogin, DebugLog and SessionId.
		/// BinaryEDocument is assigned by reference, so both documents then share one byte array. A
		/// null argument throws NullReferenceException.
		/// </summary>
		public void CopyEDocument( EDocumentEntity from )
		{
			this.IdAccount = from.IdAccount;
			this.ClientNumEDocument = from.ClientNumEDocument;
			this.NumEDocument = from.NumEDocument;
			this.AcceptTime = from.AcceptTime;
			this.BinaryEDocument = from.BinaryEDocument;
			this.IdCertificate = from.IdCertificate;
			this.NumEDocumentBase = from.NumEDocumentBase;
			this.IdLogin = from.IdLogin;
			this.IdTradeServer = from.IdTradeServer;
			this.ClientOrderNum = from.ClientOrderNum;
			this.DebugLog = from.DebugLog;
			this.IdCommandType = from.IdCommandType;
			this.IdDocumentType = from.IdDocumentType;
		    this.SessionId = from.SessionId;
		}

		/// <summary>
		/// Leaves every property at its default, with null strings and a null byte array.
		/// </summary>
		public EDocumentEntity()
		{
			
		}
		#endregion

	}
}
