using System.Collections.Generic;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Presence masks, equality, copying and the message catalogue of the entities described in
	/// ad.xml (PackManager).
	/// </summary>
	public interface IPackManager
	{
		string InitMask<T>(bool buildCode = false);
		Dictionary<int, Message> GetMessages();
		bool Equals<T>(T thisItem, object item);
		void Copy<T>(T thisItem, object item);
	}
}
