/*
 * Bit flags for Color, Style and Width that can be combined in one byte.
 */
namespace ChartEngines
{
	using System;
	[Flags]
	public enum PenLinks : byte { Color = 1, Style = 2, Width = 4 };
}
