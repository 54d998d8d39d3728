/*
 * Declares the archive server link. Request ids come from GetRequestId, and SendRequest reports an
 * ArchiveError at once. Later data, per-request errors and connection changes arrive through the
 * three events.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
	public delegate void ArchiveConnectionHandler(bool connected);

	public enum ArchiveError
	{
		/// <summary>
		/// NoError is the first member, so default(ArchiveError) is NoError.
		/// </summary>
		NoError,
		RequestError,
		TimeOut,
		ConnectionError,
		ServerError,
		OverflowError
	}

	public delegate void ArchiveErrorHandler(int requestId, ArchiveError error);

	/// <summary>
	/// Unlike ArchiveErrorHandler, it carries no request id, so a handler gets only the entities.
	/// </summary>
	public delegate void ArchivePeriodHandler(IEnumerable<ChartArchiveEntity> entities);

	public interface IArchiveServerConnection
	{
		ClientRestrictions Restrictions { get; }
		int GetRequestId();
		ArchiveError SendRequest(ArchiveRequestEntity request);
		event ArchivePeriodHandler ResponseReceived;
		event ArchiveErrorHandler ErrorReceived;
		event ArchiveConnectionHandler ArchiveConnected;
	}

	public interface IArchiveServerConnectionFactory
	{
		IArchiveServerConnection CreateArchiveServerConnection();
	}
}
