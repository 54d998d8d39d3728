/*
 * Enumerates the date/time grid choices Main (0), Major (1) and None (2).
 */
namespace ChartEngines
{
	public enum DateTimeGrid : int { Main = 0, Major = 1, None = 2 };
}
