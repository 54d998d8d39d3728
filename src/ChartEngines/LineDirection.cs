/*
 * Bit flags, one bit per member, so a point, horizontal or vertical kind can be combined with
 * left/right and up/down directions.
 */
using System;

namespace ChartEngines
{
	[Flags]
	public enum LineDirection : byte
	{
		Empty = 0,
		Point = 1,
		Horizontal = 2, Vertical = 4,
		LeftToRight = 8, RightToLeft = 16,
		UpToDown = 32, DownToUp = 64
	}
}
