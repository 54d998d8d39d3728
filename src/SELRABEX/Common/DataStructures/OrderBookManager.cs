/*
 * Keeps order books per instrument and serves them to packet-queue requests. Updates with IdFI 0
 * either clear the group, on Init, or are passed to every stored book. Single-instrument updates
 * go to that book, whose price-keyed levels are then copied into Lines in price order. Requests
 * and GetInitById answer with the stored book under its CacheLock, or with an empty Init book when
 * the id is 0 or unknown.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	public class OrderBookManager<T, TPacket> : BaseInitManager<T,TPacket > , IFinInfoManager
		where T : OrderBook, new()
		where TPacket : PacketItem, new()
	{
		OrderBookEntity[] _orderBookCache;

		void InitializeOrderBookCache()
		{
			// One cache entry is allocated for each output of the packet queue, each with a size
			// of zero.
			_orderBookCache = new OrderBookEntity[PacketOperationQueue.DataOutCount];
			for (int i = 0; i < PacketOperationQueue.DataOutCount; i++)
			{
				_orderBookCache[i] = new OrderBookEntity(0);
			}
		}

		protected OrderBookManager(ExceptionHandlerDelegate handlerDelegate)
			: base("OrderBookInquiry", handlerDelegate)
		{
			Initialize(SendInitEntity);
			InitializeOrderBookCache();
		}

		public override QueueOperationResult PacketOperationHandler(TPacket item)
		{
			switch (item.Operation)
			{
				case PacketOperation.Update:
					// An update goes through the manager Update, which handles group ids and
					// rebuilds Lines.
					Update(item.Entity as OrderBookEntity);
					break;
				case PacketOperation.Create:
					// Order books are never created through the queue, so this case throws.
					throw new NotSupportedException();
				case PacketOperation.Request:
					if (!((item.IdFI == 0 || this[item.IdFI] == null)))
					{
						T orderBook = this[item.IdFI];
						lock (orderBook.CacheLock)
						{
							SendInitEntityDelegate(item, orderBook);
						}
						break;
					}
					// A new book's Count equals its full size of 40. ZeroSendingCount sets it to 0
					// so the empty reply reports no lines.
					T translit = new T { IdFI = item.IdFI, Flags = InitFlagType.Init };
					translit.ZeroSendingCount();
					SendInitEntityDelegate(item, translit);
					break;
				default:
					PacketOperationQueue.ExceptionHandler("Unknown operation", null, PacketOperationQueue.Name);
					break;
			}
			return QueueOperationResult.Processed;
		}

		public T Update(OrderBookEntity orderBookEntity)
		{
			if (orderBookEntity.IdFI == 0)
			{
				if (orderBookEntity.Flags == InitFlagType.Init)
				{
					GroupClear(orderBookEntity);
				}
				else
				{
					foreach (var item in this)
					{
						((OrderBook)item.Value).Update(orderBookEntity);
					}
				}
				// Group updates return null instead of a book.
				return null;
			}
            T orderBook = Get(orderBookEntity);
			orderBook.Update(orderBookEntity);

	        int i = 0;
	        // The lock covers only the copy loop. Lines are filled by position from the
	        // price-ordered map, and levels beyond Lines.Length are not copied.
	        lock (orderBook.CacheLock)
	        foreach (var line in orderBook.QueueLines.Values)
	        {
	            if (orderBook.Lines != null && i < orderBook.Lines.Length)
	            {
                    orderBook.Set(i++, line);
	            }
	        }
	        return orderBook;
		}

		public new byte[] GetInitById(int idFi)
		{
            // Unlike the Request path, the empty book packed here keeps its default Count.
            if (idFi == 0 || this[idFi] == null)
            {
                T ob = new T { IdFI = idFi, Flags = InitFlagType.Init };
                return Packer.CreatePacket(ob);
			}
			lock (this[idFi].CacheLock)
			{
				return Packer.CreatePacket(this[idFi]);
			}
		}
	}
}
