/*
 * Keeps a rolling tape of up to 400 entries for one instrument, mixing trade entries with empty
 * time-tick entries so the tape keeps moving when nothing trades. OnTrade appends trades that pass
 * the volume filter and moves the internal clock to the trade time. BidAskUpdated runs
 * CheckForTimer, which appends one empty entry per elapsed frame and steps that clock forward.
 * Each entry snapshots the current Bid and Ask, AddCandle and GetLastCandles lock on the instance,
 * and Updated fires after each append.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using System.Diagnostics;
using SELRABEX.Common;

namespace Core
{
    /// <summary>
    /// One tape entry; Time holds DateTime ticks, and an entry with TradePrice 0 and Volume 0 is an
    /// empty time tick rather than a trade.
    /// </summary>
    public class QueueChartCandle
    {
        public long Time;
        public double Bid;
        public double Ask;
        public double TradePrice;
        public long Volume;

        public OrderDirection BuySell;
    }

    public class QueueChart
    {
        /// <summary>
        /// Upper bound on Candles.Count; AddCandle drops the oldest entry once it is exceeded.
        /// </summary>
        private const int MaximumDeep = 400;

        public LinkedList<QueueChartCandle> Candles = new LinkedList<QueueChartCandle>();
        public double Bid;
        public double Ask;
        public int IdFI;
        public int NextFrameMaximumTime;
        public int MinimumVolume = 0;
        public int Subscribers;
        public Stopwatch LastUpdated = new Stopwatch();
        /// <summary>
        /// Milliseconds left over from the last frame split, carried into the next CheckForTimer so
        /// partial frames add up instead of being lost.
        /// </summary>
        private int msToAdd = 0;
        /// <summary>
        /// Tape clock: starts at DateTime.MinValue (ticks 0), jumps to each accepted trade's time
        /// and advances by one frame per timer entry.
        /// </summary>
        private DateTime lastTime = DateTime.MinValue;

        public event EventHandler Updated;

        public QueueChart(int idFI, int nextFrameMaximumTime, int minimumVolume)
        {
            IdFI = idFI;
            NextFrameMaximumTime = nextFrameMaximumTime;
            MinimumVolume = minimumVolume;
            LocalQueue queue = QueueManager.Instance.GetCopy(idFI);
            if (queue != null)
            {
                Bid = queue.LocalBestBuy;
                Ask = queue.LocalBestSell;
                // Seeds the tape with one empty entry at tick 0 carrying the queue's best prices;
                // with no queue the tape starts empty.
                AddCandle(0, 0, OrderDirection.Buy, lastTime.Ticks);
            }
            LastUpdated.Restart();
        }

        public void CheckForTimer()
        {
            if (LastUpdated.ElapsedMilliseconds + msToAdd > NextFrameMaximumTime)
            {
                // Example: frame 500, elapsed 1200 and 100 carried gives 1300, so n is 2, 300 ms
                // is carried and two empty entries are appended at +500 and +1000 ms from
                // lastTime.
                int n = (int)(LastUpdated.ElapsedMilliseconds + msToAdd) / NextFrameMaximumTime;
                 msToAdd = (int)(LastUpdated.ElapsedMilliseconds + msToAdd) - n * NextFrameMaximumTime;
                for (int i = 0; i < n; i++)
                {
                    lastTime = lastTime.AddMilliseconds(NextFrameMaximumTime);
                    AddCandle(0, 0, OrderDirection.Buy, lastTime.Ticks);
                }
            }
        }

        /// <summary>
        /// Only the single last entry is checked for replacement, and the new entry takes the Bid
        /// and Ask stored at this moment.
        /// </summary>
        private void AddCandle(double Price, long Volume, OrderDirection buySell, long Time)
        {
            lock (this)
            {
                QueueChartCandle candle = new QueueChartCandle()
                {
                    Time = Time,
                    Ask = this.Ask,
                    Bid = this.Bid,
                    TradePrice = Price,
                    Volume = Volume,
                    BuySell = buySell,
                };
                // если последнему тику не была загружена сделка
                if (Candles.Last != null && Candles.Last.Value.Time > Time && Candles.Last.Value.Volume == 0)
                    Candles.RemoveLast();
                Candles.AddLast(candle);
                if (Candles.Count > MaximumDeep)
                {
                    Candles.RemoveFirst();
                }
                LastUpdated.Restart();
            }
            // Raised after the lock is released, with null event args.
            if (Updated != null)
                Updated(this, null);
        }

        /// <summary>
        /// Returns entries newest first, or null when the tape is empty: the newest count entries
        /// of any kind, then, walking further back, only trade entries until count +
        /// AdditionalWithTrades is reached or the list runs out. Example: count 3 and 2 extra take
        /// the last three entries plus the next two older trades, skipping empty ticks between
        /// them. The list holds the same entry objects as Candles.
        /// </summary>
        public List<QueueChartCandle> GetLastCandles(int count, int AdditionalWithTrades)
        {
            lock (this)
            {
                if (Candles.Count == 0)
                    return null;
                List<QueueChartCandle> result = new List<QueueChartCandle>(count);
                var c = Candles.Last;

                // копируем последние
                while (c != null && result.Count < count)
                {
                    result.Add(c.Value);
                    c = c.Previous;
                }
                //не закончили, дотягиваем кол.во сделок
                while (result.Count < AdditionalWithTrades + count && c != null)
                {
                    if (c.Value.TradePrice != 0)
                        result.Add(c.Value);
                    c = c.Previous;
                }

                return result;
            }
        }

        public void BidAskUpdated(double bid, double ask)
        {
            // Checking the timer before storing the new prices makes entries for frames that have
            // already elapsed carry the old Bid and Ask.
            CheckForTimer();
            this.Bid = bid;
            this.Ask = ask;
        }

        public void OnTrade(AllTradeEntity MarketTrade)
        {
            // Smaller trades are ignored entirely and do not move lastTime.
            if (MarketTrade.Qty >= MinimumVolume)
            {
                lastTime = MarketTrade.TradeTime;
                AddCandle(MarketTrade.Price, MarketTrade.Qty, MarketTrade.BuySell, MarketTrade.TradeTime.Ticks);
            }
        }

    }
}
