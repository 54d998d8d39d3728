/*
 * Ordered list of members; Compiler fills it with one item per public field of a type.
 */
using System.Collections.Generic;

namespace NetProtocol.Il.Entities
{
	public sealed class Map
	{
		public readonly List<MapItem> Items = new List<MapItem>();
	}
}
