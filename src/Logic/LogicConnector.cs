/*
 * Declares the overall connection states and the callback that receives each new one.
 */
using Core;

namespace Logic
{
	public delegate void ConnectionChangedHandler(LogicConnectionStatus newStatus);
	public enum LogicConnectionStatus
	{
		LoggedOff,
		ConnectingToWeb,
		ConnectingToClientFrontServers,
		HalfConnected,
		Conneceted
	}
}
