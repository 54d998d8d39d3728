/*
 * Const strings are compiled into callers, so changing a value requires rebuilding dependents.
 */
namespace GUI.MAT.Helper
{
	public static class LineTypes
	{
		public const string HorizontalLine = "HorizontalLine";
		public const string Ray = "Ray";
		public const string Trend = "Trend";
		public const string Fibonacci = "Fibonacci";
	}
}
