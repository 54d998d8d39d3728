/*
 * Carries a message id and its parameters to a client as a binary-serialized entity. MessageId,
 * Objects (with compact primitive encoding) and IdLogin are written in Order 0, 1 and 2.
 * ClientMessageFlags and TypeID are excluded from serialization, so flags do not survive a round
 * trip. Every constructor chains to the default one, which sets Show and an empty list first.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.ShadowCopyStrategies;

namespace SELRABEX.Common.DataStructures
{
	[BinarySerializeable(SerializeHeader=false)]
	[Serializable]
	public sealed class ClientMessageEntity:EntityBase
	{
		/// <summary>
		/// Получить код типа постоянной IEntity
		/// </summary>
		[BinarySerialize(Ignore = true)]
		public override EntityType TypeID { get { return EntityType.ClientMessageEntity; } }


		/// <summary>
		/// Идентификатор сообщения
		/// </summary>
		[BinarySerialize(Order=0)]
		public Messages MessageId { get; set; }

		/// <summary>
		/// Параметры сообщения
		/// </summary>
		[BinarySerialize(Order = 1, PrimitiveBinaryType = PrimitiveBinaryType.Compact)]
		public List<object> Objects { get; set; }

		/// <summary>
		/// Сообщение флагов клиенту. По умолчанию означает отображение сообщения.
		/// </summary>
		[BinarySerialize(Ignore = true)] 
		public ClientMessageFlags ClientMessageFlags { get; set; }

		[BinarySerialize(Order = 2)]
		public int IdLogin { get; set; }

		#region Constructors
		public ClientMessageEntity()
		{
			ClientMessageFlags = ClientMessageFlags.Show;
			Objects = new List<object>();
		}

		/// <summary>
		/// A null msgParams keeps the empty list. Otherwise the caller's list itself is stored, so
		/// later changes to it show in the message.
		/// </summary>
		public ClientMessageEntity( Messages msgId, List<object> msgParams ) : this()
		{
			MessageId = msgId;
			if ( msgParams != null ) {
				Objects = msgParams; 
			}
		}

		/// <summary>
		/// A null msgParam still yields a one-element list holding null.
		/// </summary>
		public ClientMessageEntity( Messages msgId, object msgParam ): this()
		{
			MessageId = msgId;
			Objects = new List<object>() {msgParam};
		}

		/// <summary>
		/// The object[] argument binds to the array constructor below. Flags are assigned
		/// afterwards, replacing the default Show.
		/// </summary>
		public ClientMessageEntity( Messages msgId, object[] msgParams, ClientMessageFlags flags) : this(msgId, msgParams)
		{
			ClientMessageFlags = flags;
		}

		/// <summary>
		/// Array elements are copied into a new list. A null array leaves the empty list.
		/// </summary>
		public ClientMessageEntity( Messages msgId, object[] msgParams ): this()
		{
			MessageId = msgId;
			if ( msgParams != null ) {
				Objects = new List<object>();
				foreach ( var d in msgParams ) {
					Objects.Add( d ); 
				}
			}
		}
		#endregion
	}
}
