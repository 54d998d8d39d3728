/*
 * Declares cursor and menu-panel enumerations and a delegate taking a timeframe as an int.
 */
using SELRABEX.Common.DataStructures;
using ChartEngines;
using ChartEngines.Interfaces;
using System.Windows.Forms;


namespace GUI.Charting
{
	public enum ChartCursorType
	{
		Default,
		Target,
		TargetWithInfo
	}


	public enum ChartMenuPanel
	{
		[EnumDescription("Слева", ChartMenuPanel.cmpLeft)] cmpLeft,
		[EnumDescription("Сверху", ChartMenuPanel.cmpTop)] cmpTop
	}


	public delegate void TimeFrameSelectedHandler(int timeframe);
}
