namespace NetProtocol.Interfaces
{
	/// <summary>
	/// A TCP socket manager (SocketManager, SocketManagerSsl); no caller uses one through this type.
	/// </summary>
	public interface ISocketManager
	{
	}
}
