/*
 * Defines stream enums and the callback type for aggregated archive data; the delegate is the type
 * of IDataAggregator.OnArchiveDataAggregated.
 */
using System;
using SELRABEX.Common.DataStructures;
using Core.Archive;
using SELRABEX.Common.Helpers;

namespace Core.DataAggregation
{
	#region enum DataStreams : int

	/// <summary>
	/// Numbering starts at 1, so default(DataStreams) is 0 and names no stream.
	/// </summary>
	public enum DataStreams : int
	{
		dsOHLCV = 1,
		dsTAIndicator = 2,
		dsStatic = 3
	}

	#endregion

	public enum OhlcStreams : int
	{
		osOpen,
		osHigh,
		osLow,
		osClose,
		osVolume,
		osOpenInterest,
		/// <summary>
		/// Values are implicit: ocNone is 6 and ocOHLC is 7, after the six single-field streams
		/// numbered 0 to 5.
		/// </summary>
		ocNone,
		ocOHLC
	}

	#region ArchiveRequests

	public delegate void OnArchiveDataAggregatedEventHandler(int RequestId, int IdFi, int Period, DataPointsEnum PointType, DateTime Begin, DateTime End, int Count, bool Final);

	#endregion
}
