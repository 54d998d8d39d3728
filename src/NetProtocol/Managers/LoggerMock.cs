using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
	/// <summary>
	/// Mock logger
	/// </summary>
	internal sealed class LoggerMock : ILogger
	{
		#region Properties
		/// <summary>
		/// Get/Set
		/// Log path
		/// </summary>
		public string LogPath { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// Add information message to log
		/// </summary>
		/// <param name="info">Messeage</param>
		/// <param name="file">File name</param>
		public void AddInfo(string info, string file = "info")
		{
		}
		/// <summary>
		/// Add information message to log
		/// </summary>
		/// <param name="info">Messeage</param>
		/// <param name="file">File name</param>
		/// <param name="objects">Message arguments</param>
		public void AddInfo(string info, string file = "info", params object[] objects)
		{
		}
		/// <summary>
		/// Add object to log
		/// </summary>
		/// <param name="obj">Object</param>
		/// <param name="file">File name</param>
		public void AddObject(object obj, string file = "info")
		{
		}
		/// <summary>
		/// Write error message in log
		/// </summary>
		/// <param name="error">Error message</param>
		/// <param name="exception">Exception</param>
		public void AddError(string error, System.Exception exception)
		{
		}
		/// <summary>
		/// Add packet to log
		/// </summary>
		/// <param name="packet">Packet</param>
		/// <param name="startPosition">Packet start position</param>
		/// <param name="size">Packet body size</param>
		/// <param name="file">File name</param>
		public void AddPacket(byte[] packet, int startPosition, int size, string file = "packets")
		{
		}
		#endregion
	}
}
