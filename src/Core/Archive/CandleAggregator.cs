/*
 * Builds higher-timeframe candles from base-timeframe candle points. Add files each point into a
 * Candle bucket keyed by its TimeFrame-aligned start, creating the bucket with one empty slot per
 * TimeFrameBase step on first use. Retrieve merges each bucket in a range into one point stamped
 * with the bucket start and then drops it. Both run under one write lock.
 */
using SELRABEX.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Core.Archive
{
    /// <summary>
    /// Агрегатор верхних таймфреймов на основе свечей максимального базового
    /// </summary>
    internal class CandleAggregator
    {
        /// <summary>
        /// One higher-timeframe bucket whose slots map each base step start to its point, null
        /// until that point arrives.
        /// </summary>
        internal class Candle
        {
            private readonly Dictionary<DateTime, ICandlePoint> _Points = new Dictionary<DateTime, ICandlePoint>();
            private int _Count;
            private readonly DateTime _Time;

            public bool IsReady { get; private set; }

            public Candle(DateTime time, TradeFrame timeFrame, TradeFrame timeFrameBase)
            {
                // end is the first frame boundary after time; e.g. if the frame aligns to hours
                // and the base to 15 minutes, time 10:20 gives slots 10:00, 10:15, 10:30 and
                // 10:45.
                var end = timeFrame.AlignToNext(time.AddTicks(1));
                for (var t = _Time = timeFrame.AlignToBegin(time); t < end; t = timeFrameBase.AlignToNext(t.AddTicks(1)))
                    _Points[t] = null;
            }

            public bool Add(ICandlePoint point)
            {
                ICandlePoint curr;
                // Points whose time is not exactly a slot start are ignored; a repeat for a filled
                // slot replaces it without counting again, so IsReady turns true once every slot
                // has been filled once.
                if (_Points.TryGetValue(point.Time, out curr))
                {
                    _Points[point.Time] = point;
                    if (curr == null && ++_Count == _Points.Count)
                        IsReady = true;
                }
                return IsReady;
            }

            public ICandlePoint Build()
            {
                ICandlePoint candle = null;
                // Starts from a new entity built from the first present point, then adds the rest
                // into it; a bucket with no points yields null.
                foreach (var p in _Points.Values.Where(p => p != null))
                {
                    if (candle == null)
                    {
                        var cO = p as OhlcvDataPointEntity;
                        if (cO != null)
                        {
                            candle = new OhlcvDataPointEntity(cO);
                        }
                        else
                        {
                            var cM = p as MpvDataPointEntity;
                            if (cM != null)
                                candle = new MpvDataPointEntity(cM);
                            else
                                throw new InvalidOperationException($"{p.GetType()} not supported");
                        }
                    }
                    else
                        candle.Add(p);
                }
                // The merged point takes the bucket start, not the time of its first point.
                if (candle != null)
                    candle.Time = _Time;
                return candle;
            }
        }

        private readonly Dictionary<DateTime, Candle> _Candles = new Dictionary<DateTime, Candle>();
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        public CandleAggregator(TradeFrame timeFrame, TradeFrame timeFrameBase)
        {
            TimeFrame = timeFrame;
            TimeFrameBase = timeFrameBase;
        }

        public TradeFrame TimeFrame { get; }
        public TradeFrame TimeFrameBase { get; }

        public void Add(IEnumerable<ICandlePoint> points)
        {
            _lock.EnterWriteLock();
            try
            {
                foreach (var p in points)
                {
                    // Creates the bucket on its first point; the readiness result of Candle.Add is
                    // not used here.
                    var time = TimeFrame.AlignToBegin(p.Time);
                    Candle candle;
                    if (!_Candles.TryGetValue(time, out candle))
                        _Candles[time] = candle = new Candle(time, TimeFrame, TimeFrameBase);
                    candle.Add(p);
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Возарщает завершённые в указанном диапазоне свечи.
        /// </summary>
        /// <param name="from">Начало диапазона.</param>
        /// <param name="before">Конец диапазона.</param>
        public IEnumerable<ICandlePoint> Retrieve(DateTime from, DateTime before)
        {
            var candles = new List<ICandlePoint>(_Candles.Count);
            // A write lock is needed because buckets are removed: each bucket starting in [from,
            // before) is built in ascending order and removed whether or not it is ready, and
            // empty ones yield nothing.
            _lock.EnterWriteLock();
            try
            {
                var sorted = _Candles
                    .Where(p => p.Key >= from && p.Key < before)
                    .OrderBy(p => p.Key)
                    .ToArray();
                foreach (var p in sorted)
                {
                    var candle = p.Value.Build();
                    if (candle != null)
                        candles.Add(candle);
                    _Candles.Remove(p.Key);
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }
            return candles;
        }
    }
}
