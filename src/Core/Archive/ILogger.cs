/*
 * Extends the shared helper logger with lazy info, trace and error calls. Each call names a target
 * file that defaults to the name of its level.
 */
using System;

namespace Core.Archive
{
	public interface ILoggerFactory
	{
		ILogger CreateLogger();
	}

	/// <summary>
	/// The base interface is fully qualified because both interfaces are named ILogger.
	/// </summary>
	public interface ILogger : SELRABEX.Common.Helpers.ILogger
	{
		/// <summary>
		/// The text is a Func&lt;string&gt;, so the message is built only when the implementation
		/// invokes the delegate.
		/// </summary>
		void AddInfo(Func<string> text, string fileName = "info");
		void AddTrace(Func<string> text, string fileName = "trace");
		void AddError(Func<string> text, Exception exception = null, string fileName = "error");
	}
}
