/*
 * Ordered list of MapItem entries that the IL compiler walks once per member.
 */
using System.Collections.Generic;

namespace NetProtocol.Il.Entities
{
	public sealed class Map
	{
		public readonly List<MapItem> Items = new List<MapItem>();
	}
}
