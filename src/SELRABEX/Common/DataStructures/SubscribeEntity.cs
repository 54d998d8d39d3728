/*
 * A hello entity that carries raw subscription bytes under its own entity type.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	public sealed class SubscribeEntity : HelloEntity
	{
		public override EntityType TypeID { get { return EntityType.SubscribeEntity; } }
		public byte[] SubscribeData { get; set; }
	}
}
