/*
 * Enumerations for the chart engine: lock modes, date/time display choices, classes of drawing
 * primitives, channel views, and channel methods. Each channel method carries an EnumDescription
 * attribute that gives it a display name such as "Standard Error".
 */
using SELRABEX.Common.DataStructures;

namespace ChartEngines
{
	public enum LockingMode : int
	{
		lmReadLock = 0,
		lmWriteLock = 1,
		lmUpdatableReadLock = 2,
		// Names the chart window (GUI.Charting) uses: modes of its own that take no engine lock.
		smNoWait = 3,
		Custom = 4
	}
	public enum DateOrTime : int { dotTime = 0, dotDate = 1, dotDateTime = 2 };
	public enum AcPrimitiveClasses : int
	{
		/// <summary>
		/// pcText is 0 and each later member counts up by one, so pcChannel is 6 and
		/// pcAndrewsPitchfork is 7.
		/// </summary>
		pcText = 0, pcShape, pcSymbol, pcFibonacci,
		pcLevel, pcVertical, pcChannel,
		pcAndrewsPitchfork
	};
	public enum ChannelView : int
	{
		channelEqual = 0,
		channelLinearRegression = 1
	}
	public enum ChannelMethod : int
	{
		[EnumDescription("Regression", ChannelMethod.cmRegression)]
		cmRegression = 0,
		[EnumDescription("Standard Deviation", ChannelMethod.cmStandardDeviation)]
		cmStandardDeviation = 1,
		[EnumDescription("Standard Error", ChannelMethod.cmStandardError)]
		cmStandardError = 2,
		[EnumDescription("Max Deviation", ChannelMethod.cmMax)]
		cmMax = 3
	}
}
