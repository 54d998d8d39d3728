/*
 * Builds an IADSerializable for an EntityType code and lists its supported types.
 */
using System;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
	public interface IADFactory
	{
		IADSerializable Create(EntityType type);
        System.Collections.Generic.List<Type> GetTypes();
	}
}
