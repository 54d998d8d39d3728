/*
 * Wraps one market trade for the aggregated items: AsCandle opens a candle from it, AddToPoint
 * folds it into an existing one, and Validate lets only trades with positive price and quantity
 * through.
 */
using System;
using SELRABEX.Common.DataStructures;

namespace Core.DataAggregation
{
    /// <summary>
    /// One market trade as a tick for the aggregated items: its price and quantity open a candle
    /// or are folded into one.
    /// </summary>
    public class TradeTick : ITickUpdate
    {
        private readonly AllTradeEntity _trade;

        public TradeTick(AllTradeEntity trade)
        {
            _trade = trade;
        }

        public bool Validate()
        {
            return _trade.Price > 0 && _trade.Qty > 0;
        }

        public int IdFi { get { return _trade.IdFI; } }

        public DateTime Time { get { return _trade.TradeTime; } }

        public long TradeNo { get { return _trade.TradeNo; } }

        /// <summary>
        /// The quantity counts as ask volume only for a Sell trade; any other side adds 0.
        /// </summary>
        private long AskVolume { get { return _trade.BuySell == OrderDirection.Sell ? _trade.Qty : 0; } }

        public DataPoint AsCandle(DataPointsEnum type, DateTime time)
        {
            // Other point types get the point DataPoint.Create makes; the trade's values are not
            // put into it.
            if (type != DataPointsEnum.OHLCV)
                return DataPoint.Create(type, time);
            return new OhlcvDataPointEntity(time, _trade.Price, _trade.Qty, 0, AskVolume, _trade.TradeNo) { TradesCount = 1 };
        }

        public void AddToPoint(ICandlePoint candle)
        {
            var ohlcv = candle as OhlcvDataPointEntity;
            if ((object)ohlcv == null)
                return;
            // Zero Open or Low counts as unset: Low 0 with price 101.5 becomes 101.5, Low 100 with
            // price 99 becomes 99.
            if (ohlcv.Open == 0) ohlcv.Open = _trade.Price;
            ohlcv.High = Math.Max(ohlcv.High, _trade.Price);
            ohlcv.Low = ohlcv.Low == 0 ? _trade.Price : Math.Min(ohlcv.Low, _trade.Price);
            ohlcv.Close = _trade.Price;
            ohlcv.Volume += _trade.Qty;
            ohlcv.VolumeAsk += AskVolume;
            ohlcv.TradesCount++;
        }
    }
}
