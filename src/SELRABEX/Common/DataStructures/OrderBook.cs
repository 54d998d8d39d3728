/*
 * Holds one instrument's order book in two forms: a fixed pool of indexed level slots (Data) and a
 * price-keyed map of levels (QueueLines). Snapshot, clear and incremental messages are applied to
 * both under CacheLock. A Clear message empties the book and sets WaitingInit, so later updates
 * are buffered in _updates. The next Init snapshot rebuilds the book and replays the buffered
 * updates that are still newer. UpdateDiff works the other way: it compares a full new set of
 * levels with the stored slots and returns only the slots that changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	public class OrderBook : OrderBookEntity
	{
        /// <summary>
        /// Stack of unused slot indices in Data.
        /// </summary>
        private readonly Stack<int> _free;
        internal bool WaitingInit = false;
        /// <summary>
        /// The default book has 40 slots.
        /// </summary>
        public OrderBook():this(40)
        {
        }

        readonly List<OrderBookLevelEntity> _updates = new List<OrderBookLevelEntity>();

        public readonly object CacheLock = new object();

        private OrderBook(int size)
            : base(size)
        {
            _free = new Stack<int>(size);
            Clear();

            // Count starts at the full size.
            Count = size;
            Flags = InitFlagType.Init;
            WaitingInit = false;
        }

	    private void Clear()
	    {
	        _free.Clear();
	        QueueLines.Clear();
	        // Indices are pushed from Size-1 down to 0, so AcquireIndex hands out 0 first. For
	        // size 40 the pops return 0, 1, 2 and so on.
	        for (int i = Size - 1; i >= 0; i--)
	        {
	            Data[i].Clear();
	            _free.Push(i);
	        }
	    }

        public void ZeroSendingCount() { Count = 0; }
	    public void ClearWithLock()
		{
			lock (CacheLock)
			{
				Clear();
			}
		}

		/// <summary>
		/// Stack.Pop throws InvalidOperationException once all Size slots are in use.
		/// </summary>
		public int AcquireIndex()
		{
			return _free.Pop();
		}

		public void ReleaseIndex(int index)
		{
			_free.Push(index);
		}

	    /// <summary>
	    /// With no buy levels bestBid stays 0, and with no sell levels bestAsk stays
	    /// double.MaxValue. In those cases the crossing checks in Update cannot fire for that side.
	    /// </summary>
	    static void CalcBestBidAsk(OrderBookLevelEntity[] lines, out double bestBid, out double bestAsk)
	    {
            bestBid = 0;
            bestAsk = double.MaxValue;
            foreach (var l in lines)
            {
                var price = l.Price;
                if (l.BuyQty > 0 && price > bestBid) bestBid = price;
                if (l.SellQty > 0 && price < bestAsk) bestAsk = price;
            }
	    }

	    public void Update(OrderBookEntity orderBookEntity)
		{
			if (orderBookEntity.IdFI == 0)
			{
				if (IdGate == Gate.None)
					return;
                // A group message is applied only to books with a gate that GroupCheck accepts.
                if(!GroupCheck(this,orderBookEntity))
					return;
			}

			lock (CacheLock)
			{
				switch (orderBookEntity.Flags)
				{
					case InitFlagType.Update:
				        {
				            double bestBid;
				            double bestAsk;
				            // Best prices are taken before the update is applied, so the stored
				            // book's side can be compared with the incoming side.
				            CalcBestBidAsk(Data, out bestBid, out bestAsk);

				            double bestBidNew;
				            double bestAskNew;
				            CalcBestBidAsk(orderBookEntity.Data, out bestBidNew, out bestAskNew);

                            for (int i = 0; i < orderBookEntity.Count; i++)
                            {
                                OrderBookLevelEntity updItem = orderBookEntity.Data[i];
                                // LineId -1 means a price-keyed level that goes through Merge. Any
                                // other value addresses a fixed slot and is applied only if its
                                // revision is newer.
                                if (updItem.LineId == -1)
                                {
                                    if (WaitingInit)
                                        _updates.Add(updItem);
                                    else
                                        Merge(updItem);
                                }
                                else if (Data[updItem.LineId].Revision < updItem.Revision)
                                {
                                    Replace(updItem.LineId, updItem);
                                    // During WaitingInit, slot updates are applied at once and
                                    // also buffered. The Init snapshot clears the slots, and the
                                    // buffered copy can then be replayed.
                                    if(WaitingInit)
                                        _updates.Add(updItem);
                                }
                            }

							// Removes stale asks that the new bid has crossed. Example: stored
							// best ask 101 and new best bid 102 zero every sell line priced at or
							// below 102.
							if (bestBidNew >= bestAsk)
							{
                                foreach (var item in Lines)
                                {
                                    if (item.SellQty > 0 && item.Price <= bestBidNew)
                                    {
                                        item.SellQty = 0;
                                        item.Price = 0;
                                    }
                                }
							}
							// Removes stale bids the same way when the new best ask is at or below
							// the stored best bid.
							if (bestAskNew <= bestBid)
							{
                                foreach (var item in Lines)
                                {
                                    if (item.BuyQty > 0 && item.Price >= bestAskNew)
                                    {
                                        item.BuyQty = 0;
                                        item.Price = 0;
                                    }
                                }
							}
						}
						break;
					case InitFlagType.Clear:
						Clear();
                        _updates.Clear();
                        // Until the next Init, price-keyed updates are kept in _updates instead of
                        // merged.
                        WaitingInit = true;
						break;
					case InitFlagType.Init:
						Clear();
						WaitingInit = false;
						// The highest revision found in the snapshot decides which buffered
						// price-keyed updates are newer than it.
						long snapshotRevision = 0;
						for (int i = 0; i < orderBookEntity.Count; i++)
						{
							OrderBookLevelEntity updItem = orderBookEntity.Data[i];
							snapshotRevision = Math.Max(snapshotRevision, updItem.Revision);
							if (updItem.LineId == -1)
							{
								Merge(updItem);
							}
							else
							{
								Replace(updItem.LineId, updItem);
							}
						}

                        foreach (var updItem in _updates)
                        {
                            if (updItem.LineId == -1)
                            {
                                // A buffered level is merged if it is newer than the snapshot or
                                // its price is already present. Merge itself still drops it if the
                                // existing level has an equal or higher revision.
                                if (updItem.Revision > snapshotRevision || QueueLines.ContainsKey(updItem.Price))
                                    Merge(updItem);
                            }
                            else if (Data[updItem.LineId].Revision < updItem.Revision)
                                Replace(updItem.LineId, updItem);
                        }
                        // The buffer is emptied so a later Init does not replay the same updates
                        // again.
                        _updates.Clear();
						break;
				}
			}
		}

		/// <summary>
		/// Adds, changes or removes a price-keyed level. A new price is added only if it has a
		/// non-zero quantity. An existing price changes only if the incoming revision is higher,
		/// and a zero quantity on both sides removes it.
		/// </summary>
		void Merge(OrderBookLevelEntity item)
		{
			int index = QueueLines.IndexOfKey(item.Price);
			if (index < 0)
			{
				if (item.BuyQty != 0 || item.SellQty != 0)
				{
					OrderBookLevelEntity levelEntity = new OrderBookLevelEntity();
					levelEntity.Copy(item);
					QueueLines.Add(item.Price, levelEntity);
				}
			}
			else
			{
				OrderBookLevelEntity levelEntity = QueueLines.Values[index];
				if (levelEntity.Revision < item.Revision)
				{
					if (item.BuyQty == 0 && item.SellQty == 0)
					{
						QueueLines.RemoveAt(index);
					}
					else
					{
						levelEntity.Copy(item);
					}
				}
			}

			// A level that moved carries its previous price in OldPrice. The entry at that old
			// price is dropped if it is older than the move.
			if (item.OldPrice != 0 && item.Price != item.OldPrice)
			{
				index = QueueLines.IndexOfKey(item.OldPrice);
				if (index >= 0 && QueueLines.Values[index].Revision < item.Revision)
				{
				    QueueLines.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Each new non-empty level gets the next revision from the caller's counter. Example: with
		/// revision 10, two new levels get 11 and 12, and one removed old level then gets 13.
		/// Prices must be unique within each side, because SortedList.Add throws on a duplicate
		/// key. Returns null when nothing changed.
		/// </summary>
		public OrderBookEntity UpdateDiff(OrderBookEntity orderBookEntity, ref long revision)
		{
			lock (CacheLock)
			{
				var oldSorted = new SortedList<double, OrderBookLevelEntity>(Size);
                foreach (var item in Data.Where(item => item.BuyQty + item.SellQty > 0))
                    oldSorted.Add(item.Price, item);

				var newSorted = new SortedList<double, OrderBookLevelEntity>(Size);
                foreach (var item in orderBookEntity.Data.Where(item => item.BuyQty + item.SellQty > 0))
				{
					item.Revision = ++revision;
					newSorted.Add(item.Price, item);
				}

				var updated = new SortedList<int, OrderBookLevelEntity>(Size);

                // Prices that are gone are zeroed, and their slot is released for reuse.
                foreach (var item in oldSorted.Where(item => !newSorted.ContainsKey(item.Key)))
				{
					item.Value.BuyQty = 0;
					item.Value.SellQty = 0;
					item.Value.Revision = ++revision;
					ReleaseIndex(item.Value.LineId);
					updated.Add(item.Value.LineId, item.Value);
				}

				foreach (var item in newSorted)
				{
					if (!oldSorted.ContainsKey(item.Key))
					{
                        // A new price may reuse a slot released just above. In that case the
                        // ContainsKey branch below overwrites the removal entry in updated with
                        // the new level.
                        item.Value.LineId = AcquireIndex();
					}
					else
					{
                        item.Value.LineId = oldSorted[item.Key].LineId;
						// Unchanged quantities at the same price produce no update.
						if (Data[item.Value.LineId].BuyQty == item.Value.BuyQty && Data[item.Value.LineId].SellQty == item.Value.SellQty)
						{
							continue;
						}
					}
					Replace(item.Value.LineId, item.Value);
					if (updated.ContainsKey(item.Value.LineId))
						updated[item.Value.LineId].Copy(item.Value);
					else
						updated.Add(item.Value.LineId, item.Value);
				}

				if (updated.Count == 0)
					return null;

				// The result holds the changed slots ordered by LineId.
				OrderBookEntity resultEntity = new OrderBookEntity(Size);
				foreach (var item in updated)
				{
					resultEntity.Add(item.Value);
				}
				return resultEntity;
			}
		}

        public byte[] SafeSerialize()
        {
            lock (CacheLock)
            {
                // Returns null when the map is empty and no slot has both a price and a quantity,
                // so an empty book is never packed.
                if (QueueLines.Count == 0
                    && !Data.Any(item => item.Price != 0 && (item.BuyQty != 0 || item.SellQty != 0)))
                    return null;
                return Packer.CreatePacket(this);
            }
        }
	}
}
