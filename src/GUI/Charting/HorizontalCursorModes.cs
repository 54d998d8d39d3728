/*
 * Lists the horizontal cursor modes; None is the default value.
 */
namespace GUI.Charting
{
	public enum HorizontalCursorModes
	{
		None,
		MKT,
		LMT,
		STL1,
		STL2,
		STP
	}
}
