/*
 * Client-side personal message that adds a read state, which starts as New. It can also be built
 * from a base message by copying that message's fields.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	public sealed class ClientPersonalMessageEntity:PersonalMessageEntity
	{
		public override EntityType TypeID {get { return EntityType.PersonalMessageEntity;} }

		public ClientPersonalMessageEntity()
		{
			WasRead = PersonalMessageState.New;
		}

		/// <summary>состояние сообщения</summary>
		public PersonalMessageState WasRead { get; set; }

		/// <summary>
		/// A null parent leaves only the New state. Otherwise six fields are copied from the
		/// parent, and WasRead stays New because the chained constructor sets it.
		/// </summary>
		public ClientPersonalMessageEntity( PersonalMessageEntity parent=null):this()
			{
				if(parent == null) 
					return;
				DtPersonalMessage = parent.DtPersonalMessage;
				IdPersonalMessage = parent.IdPersonalMessage;
				Operation = parent.Operation;
				PersonalMessageFlags = parent.PersonalMessageFlags;
				Text = parent.Text;
				Version = parent.Version;			
		}
	}	
}
