namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Log of the protocol engine (Logger, LoggerMock).
	/// </summary>
	public interface ILogger
	{
		string LogPath { get; }
		void AddInfo(string info, string file = "info");
		void AddInfo(string info, string file = "info", params object[] objects);
	}
}
