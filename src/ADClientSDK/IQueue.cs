/*
 * Wraps an order book as a COM-visible object: Queue keeps the OrderBookEntity it is given, and
 * IdFi reads the IdFI of that book.
 */
using System.Runtime.InteropServices;
using SELRABEX.Common.DataStructures;

namespace ADClientSDK
{
	/// <summary>
	/// Текущий стакан по ц/б (IAdRealTime.GetQueue).
	/// </summary>
	[ComVisible(true), Guid("3C1C8B0E-6F0B-4C52-9D55-2E7B1A9E4F10"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IQueue
	{
		int IdFi { get; }
		OrderBookEntity OrderBook { get; }
	}

	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	public class Queue : IQueue
	{
		public Queue(OrderBookEntity orderBook)
		{
			OrderBook = orderBook;
		}

		/// <summary>
		/// Has no field of its own; the stored book is read on every call.
		/// </summary>
		public int IdFi { get { return OrderBook.IdFI; } }

		public OrderBookEntity OrderBook { get; private set; }
	}
}
