/*
 * Binary-serialized greeting that identifies a service by type, number and zone name, written in
 * that order. The zone uses a signed 8-bit length prefix and a declared length of 50.
 */
using System;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.ShadowCopyStrategies;

namespace SELRABEX.Common.DataStructures
{
	[Serializable]
	[BinarySerializeable(SerializeHeader = false)]
	public class HelloEntity : EntityBase
	{
		[BinarySerialize(Ignore = true)]
		public override EntityType TypeID { get { return EntityType.HelloEntity; } }

		[BinarySerialize(Order=0)]
		public ServiceType ServiceType { get; set; }

		[BinarySerialize(Order=1)]
		public int ServiceNumber { get; set; }

		[BinarySerialize(Order=2, Length = 50, LengthType = LengthPrefixType.Signed8bits)]
		public string ServiceTypeZone { get; set; }

		public HelloEntity()
		{
			
		}
	}
}
