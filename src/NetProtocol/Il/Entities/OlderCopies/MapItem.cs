/*
 * Pairs a reflected member with the type Compiler uses to size and store it.
 */
using System;
using System.Reflection;

namespace NetProtocol.Il.Entities
{
	public sealed class MapItem
	{
		public MemberInfo Member;
		public Type Type;
	}
}
