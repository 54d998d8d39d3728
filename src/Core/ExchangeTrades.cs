/*
 * Keeps a per-security record of market trades and serves views of it to readers.
 * ExchangeMarketTradesManager maps a security id to one ExchangeMarketTrades, creating it on the
 * first trade seen for that id, and routes each incoming trade to it. Each ExchangeMarketTrades
 * keeps three lists that Update changes together: the raw tape, a newest-first list merging
 * consecutive trades of the same price and side, and a list holding only the latest trade at each
 * price. The lists are changed and copied under a lock on the tape list, and readers get new lists
 * that still reference the shared trade objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    public class ExchangeMarketTrades
    {
        /// <summary>
        /// Cap on TradesGrouped; the oldest grouped row is dropped once a new row pushes the count
        /// past it.
        /// </summary>
        private const int LastTradesDeep = 150;
        public List<AllTradeEntity> Trades = new List<AllTradeEntity>();
        List<AllTradeEntity> UniqTrades = new List<AllTradeEntity>();
        List<AllTradeEntity> TradesGrouped = new List<AllTradeEntity>();
        /// <summary>
        /// Read from configuration once, when the type is first used; caps UniqTrades.
        /// </summary>
        public static int MaxUniqCount = AppConfig.Common.QueueTrailLength;

        public void Update(AllTradeEntity MarketTrade)
        {
            if (Trades.Count > 0)
            {
                // Change from the previous tape entry of any trade type, e.g. previous 100.5 and
                // new 100.7 give 0.2; the first trade keeps whatever PriceChangeLocal it arrived
                // with.
                MarketTrade.PriceChangeLocal = MarketTrade.Price - Trades[Trades.Count - 1].Price;
            }
            lock (Trades)
            {
                // Only real trades with a nonzero security id feed the grouped and unique lists;
                // other entries still go onto the tape below.
                if (MarketTrade.IdTradeType == TradeType.Trade && MarketTrade.IdFI != 0)
                {
                    bool AddNew = true;
                    if (TradesGrouped.Count > 0)
                    {
                        // Index 0 is the newest row, because new rows are inserted at the front.
                        AllTradeEntity Last = TradesGrouped[0];
                        if (Last.Price == MarketTrade.Price && Last.BuySell == MarketTrade.BuySell)
                        {
                            // Merges into the row's own copy, so the entry on the tape keeps its
                            // quantity; e.g. buy 10 at 100 then buy 5 at 100 gives one row of 15,
                            // while a sell at 100 starts a new row. The row keeps the first
                            // trade's time.
                            Last.Qty += MarketTrade.Qty;
                            AddNew = false;
                        }
                    }

                    if (AddNew)
                    {
                        var New = new AllTradeEntity()
                        {
                            Price = MarketTrade.Price,
                            TradeTime = MarketTrade.TradeTime,
                            BuySell = MarketTrade.BuySell,
                            Qty = MarketTrade.Qty
                        };
                        TradesGrouped.Insert(0, New);
                    }

                    if (TradesGrouped.Count > LastTradesDeep)
                    {
                        TradesGrouped.RemoveAt(TradesGrouped.Count - 1);
                    }
                }

                if (Trades.Count >= AppConfig.Common.MarketTradesQueueDeep)
                {
                    // Trims from the front so that after the Add the tape holds exactly the
                    // configured depth; e.g. depth 1000 with 1000 entries removes 1, and 1005
                    // entries removes 6.
                    Trades.RemoveRange(0, Trades.Count - (int)AppConfig.Common.MarketTradesQueueDeep + 1);
                }
                Trades.Add(MarketTrade);

                if (MarketTrade.IdTradeType == TradeType.Trade && MarketTrade.IdFI != 0)
                {
                    //лист эквивалентный тейпу, но без сделок по одинаковой цене
                    //т.е. если есть две сделки по одной цене, то их добавит после себя
                    //а затем удаляет старую (до себя)
                    //в итоге остается только одна сделка по этой цене, но последняя
                    if (UniqTrades.Count == 0 || UniqTrades[UniqTrades.Count - 1].Price != MarketTrade.Price)
                    {
                        UniqTrades.Add(MarketTrade);
                        // Scans every element except the one just added; prices in the list are
                        // kept distinct, so at most one match exists and the loop stops at it.
                        // E.g. [100,101,102] plus 101 becomes [100,102,101].
                        for (int i = 0; i < UniqTrades.Count - 1; ++i)
                        {
                            if (UniqTrades[i].Price == MarketTrade.Price)
                            {
                                UniqTrades.RemoveAt(i);
                                break;
                            }
                        }
                        // Only one element is removed per call, which keeps the count at the cap
                        // because each call adds at most one.
                        if (UniqTrades.Count > MaxUniqCount)
                            UniqTrades.RemoveAt(0);
                    }
                    else if (UniqTrades.Count > 0)
                    {
                        // Same price as the newest entry: replaces it so the latest trade at that
                        // price is kept without moving it.
                        UniqTrades[UniqTrades.Count - 1] = MarketTrade;
                    }
                }

            }
        }

        /// <summary>
        /// Returns the latest-trade-per-price list in order of last occurrence, copied under the
        /// lock so callers can iterate it freely.
        /// </summary>
        public List<AllTradeEntity> GetLastTrades()
        {
            var UniqTradesCopy = new List<AllTradeEntity>();
            lock (Trades)
            {
                foreach (var trade in UniqTrades)
                    UniqTradesCopy.Add(trade);
            }
            return UniqTradesCopy;
        }

        /// <summary>
        /// Newest tape entry of any type, or null when the tape is empty.
        /// </summary>
        public AllTradeEntity GetLastTrade()
        {
            lock (Trades)
            {
                if (Trades.Count > 0)
                {
                    return Trades[Trades.Count - 1];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null on an empty tape; otherwise up to TradesCount newest entries, oldest first,
        /// e.g. 5 entries and TradesCount 3 give indices 2, 3, 4. A count of zero or less yields an
        /// empty list.
        /// </summary>
        public LinkedList<AllTradeEntity> GetLastPrices(int TradesCount)
        {
            LinkedList<AllTradeEntity> LastTrades = null;
            lock (Trades)
            {
                if (Trades.Count > 0)
                {
                    LastTrades = new LinkedList<AllTradeEntity>();
                    int Count = Math.Min(Trades.Count, TradesCount);
                    for (int i = 0; i < Count; i++)
                    {
                        LastTrades.AddLast(Trades[Trades.Count - Count + i]);
                    }
                }
            }
            return LastTrades;
        }

        /// <summary>
        /// Newest-first grouped rows; when there are none, LastTrades stays null, the loop does
        /// nothing and null is returned.
        /// </summary>
        public List<AllTradeEntity> GetLastTradesGrouped()
        {
            List<AllTradeEntity> LastTrades = null;
            lock (Trades)
            {
                if (TradesGrouped.Count > 0)
                {
                    LastTrades = new List<AllTradeEntity>();
                }
                foreach (var trade in TradesGrouped)
                    LastTrades.Add(trade);
            }
            return LastTrades;
        }

        /// <summary>
        /// Walks back from the newest entry and returns, oldest first, the entries after the one
        /// whose TradeNo equals lastTradeNo, e.g. numbers 1 to 10 and lastTradeNo 7 give 8, 9, 10.
        /// If no entry matches, up to the GUI depth of newest entries come back.
        /// </summary>
        public List<AllTradeEntity> GetLastTrades(long lastTradeNo)
        {
            var LastTrades = new List<AllTradeEntity>();
            lock (Trades)
            {
                for (int i = Trades.Count - 1; i >= 0; --i)
                {
                    var trade = Trades[i];
                    if (lastTradeNo == trade.TradeNo)
                        break;

                    LastTrades.Insert(0, trade);
                    if (LastTrades.Count >= AppConfig.Common.MarketTradesQueueDeepGUI)
                        break;
                }
            }
            return LastTrades;
        }


        /// <summary>
        /// Sums buy and sell quantities of real trades whose time lies within the given
        /// milliseconds before the newest entry's time, not the current clock.
        /// </summary>
        internal void GetTradesCount(int milliseconds, out long TradesBuy, out long TradesSell)
        {
            TradesBuy = 0;
            TradesSell = 0;
            DateTime MinTime = new DateTime();
            lock (Trades)
            {
                for (int i = 0; i < Trades.Count; ++i)
                {
                    //внимание!!!!! для оптимизации предустанавливаем тут разворот
                    AllTradeEntity tr = Trades[Trades.Count - 1 - i];
                    // The first entry with a nonzero time anchors the window; e.g. newest at
                    // 12:00:05.000 and 2000 ms give a cutoff of 12:00:03.000, entries exactly at
                    // the cutoff still count, and the first older one ends the walk, which relies
                    // on the tape being in time order.
                    if (MinTime.Ticks == 0)
                    {
                        MinTime = tr.TradeTime;
                        if (MinTime.Ticks != 0)
                            MinTime = MinTime.AddMilliseconds(-milliseconds);
                    }
                    else if (tr.TradeTime < MinTime)
                        break;

                    if (tr.IdTradeType == TradeType.Trade)
                    {
                        switch (tr.BuySell)
                        {
                            case OrderDirection.Buy: TradesBuy += tr.Qty; break;
                            case OrderDirection.Sell: TradesSell += tr.Qty; break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null from the indexer is treated as no trades for that security.
    /// </summary>
    public class ExchangeMarketTradesManager : ConcurrentDictionaryEx<int, ExchangeMarketTrades>
    {
        public List<AllTradeEntity> GetLastTrades(int SecurityId)
        {
            var Trades = this[SecurityId];
            if (Trades != null)
            {
                return Trades.GetLastTrades();
            }
            else
            {
                // A missing security yields an empty list here but null from GetLastTradesGrouped,
                // so callers must handle both.
                return new List<AllTradeEntity>();
            }
        }

        public List<AllTradeEntity> GetLastTradesGrouped(int SecurityId)
        {
            var Trades = this[SecurityId];
            if (Trades != null)
            {
                return Trades.GetLastTradesGrouped();
            }
            else
            {
                return null;
            }
        }

        public void Update(AllTradeEntity MarketTrade)
        {
            try
            {
                var trades = this[MarketTrade.IdFI];
                if (trades == null)
                {
                    trades = new ExchangeMarketTrades();
                    this[MarketTrade.IdFI] = trades;
                }
                trades.Update(MarketTrade);
            }
            catch (Exception exp)
            {
                LogFileManager.AddError("MarketTradesManager.Update exception", exp, "error");
            }
        }
    }
}
