/*
 * Builds a client-side view of an order book. Under the book's lock it copies every non-empty
 * level into a LocalQueue and stamps timing fields. It also finds the local best buy and sell, and
 * adds running quantity and average-price totals for each side.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SELRABEX.Common.DataStructures
{
	public sealed class OrderBookClient : OrderBook
	{
		/// <summary>
		/// PacketTime and ClientTime are set by the caller; a zero tick count turns off the time
		/// differences that use them.
		/// </summary>
		public DateTime PacketTime;
		public DateTime ClientTime;

		public LocalQueue GetClientQueue()
		{
		    bool saleFound = false;
            bool buyFound = false;

			LocalQueue receivedOrderBook = new LocalQueue();
			lock (CacheLock)
			{
				receivedOrderBook.BaTime = BaTime;
				DateTime exchange = BaTime;
				DateTime packtime = PacketTime;
				DateTime clienttime = ClientTime;
				receivedOrderBook.Revision = Revision;
				receivedOrderBook.IdFi = IdFI;
			    SortedList<double, OrderBookLevelEntity> data;
			    // QueueLines is used when it has entries. Otherwise the non-empty slots are keyed
			    // by price, and for a repeated price the later slot wins.
			    if (this.QueueLines.Count > 0)
			    {
                    data = new SortedList<double,OrderBookLevelEntity>(this.QueueLines);
			    }
			    else
			    {
			        data = new SortedList<double, OrderBookLevelEntity>(Size);
			        foreach (var item in Data.Where(item => item.BuyQty + item.SellQty > 0))
			            data[item.Price] = item;
			    }
				int i = 0;
                foreach (var kvp in data)
				{
				    OrderBookLevelEntity entity = kvp.Value;
				    LocalOrderBookLevel item = entity.GetCopy();
					item.ExchangeTime = exchange;
					item.BaTime = receivedOrderBook.BaTime;
					// The time gaps are stored in whole milliseconds, and each one is set only
					// when both of its times are non-zero. TimeDif2 is packet time minus BaTime,
					// TimeDif1 is BaTime minus ExchangeTime, and TimeDif3 is client time minus
					// packet time.
					if (packtime.Ticks != 0)
					{
						if (item.BaTime.Ticks != 0)
						{
							item.TimeDif2 = (int)(packtime - item.BaTime).TotalMilliseconds;
						}
					}
					if (item.BaTime.Ticks != 0)
					{
						if (item.ExchangeTime.Ticks != 0)
						{
							item.TimeDif1 = (int)(item.BaTime - item.ExchangeTime).TotalMilliseconds;
						}
					}
					if (clienttime.Ticks != 0 && packtime.Ticks != 0)
					{
						item.TimeDif3 = (int)(clienttime - packtime).TotalMilliseconds;
					}
					receivedOrderBook.QueueLines.Add(entity.Price, item);
					receivedOrderBook.SumBuy += item.BuyQty;
					receivedOrderBook.SumSell += item.SellQty;

					// Levels come in ascending price. Each buy level seen before any sell level
					// overwrites LocalBestBuy, so the highest such price is kept. The first sell
					// level sets LocalBestSell. Example: buys at 99 and 100 followed by sells at
					// 101 and 102 give LocalBestBuy 100 and LocalBestSell 101.
					if (item.BuyQty != 0)
					{
					    if (!saleFound)
					        receivedOrderBook.LocalBestBuy = item.Price;
					    buyFound = false;
					}
				    if (item.SellQty != 0)
				    {
				        saleFound = true;
				        if (!buyFound)
				        {
				            buyFound = true;
				            receivedOrderBook.LocalBestSell = item.Price;
				        }
				    }
				    i++;
				}
                // With no sell level found, LocalBestSell is set to double.MaxValue, which also
                // skips the sell totals below.
                if (!buyFound)
                    receivedOrderBook.LocalBestSell = double.MaxValue;

                if (receivedOrderBook.QueueLines.Count > 0)
                {
                    // Buy totals run from the highest price down, giving quantities and average
                    // prices that accumulate. Example: buys of 5 at 100 and 3 at 99 give sum 5 and
                    // average 100 at 100, then sum 8 and average 99.625 at 99.
                    if (receivedOrderBook.LocalBestBuy != double.MinValue)
                    {
                        int buyQuantity = 0;
                        double buyValue = 0;
                        for (i = receivedOrderBook.QueueLines.Keys.Count - 1; i >= 0; i--)
                        {
                            LocalOrderBookLevel level = receivedOrderBook.QueueLines[receivedOrderBook.QueueLines.Keys[i]];
                            if (level.BuyQty > 0)
                            {
                                buyQuantity += level.BuyQty;
                                buyValue += level.Price * level.BuyQty;
                                level.SumQuantity = buyQuantity;
                                level.SumBuyQuantity = buyQuantity;
                                level.PriceAverage = buyValue / buyQuantity;
                            }
                        }
                    }
                    if (receivedOrderBook.LocalBestSell != double.MaxValue)
                    {
                        int sellQuantity = 0;
                        double sellValue = 0;
                        // Sell totals run upward from the lowest price. Example: 2 at 101 and 2 at
                        // 102 give sum 4 and average 101.5 at 102.
                        foreach (var item in receivedOrderBook.QueueLines)
                        {
                            LocalOrderBookLevel level = item.Value;
                            if (level.SellQty > 0)
                            {
                                sellQuantity += level.SellQty;
                                sellValue += level.Price * level.SellQty;
                                level.SumQuantity = sellQuantity;
                                level.SumSellQuantity = sellQuantity;
                                level.PriceAverage = sellValue / sellQuantity;
                            }
                        }
                    }
                }
			}
			return receivedOrderBook;
		}
	}
}
