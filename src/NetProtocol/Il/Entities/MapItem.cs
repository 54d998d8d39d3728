/*
 * Pairs a reflected member with the type used to size and store it.
 */
using System;
using System.Reflection.Emit;

namespace NetProtocol.Il.Entities
{
	public sealed class MapItem
	{
		public System.Reflection.MemberInfo Member;
		public Type Type;
	}
}
