namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Send or receive counters of a socket manager; Read takes a snapshot and resets them.
	/// </summary>
	public interface INetStat
	{
		int Entities { get; }
		int Packets { get; }
		int Data { get; }
		int Net { get; }
		int Work { get; }
		int EmptyPackets { get; }
		void Add(int entities, int packets, int data, int net, int work, int emptyPackets);
		INetStat Read();
	}
}
