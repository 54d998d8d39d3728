using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// One exchange trade, identified by trade number together with the gate. It holds price,
    /// quantity, side, repo terms and the timings used for sorting.
    /// </summary>
    public class AllTradeEntity : EntityBase, Identifiable, I_IdGate, ISortable
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtAllTrade; }
        }
        /// <summary>
        /// instrument code
        /// </summary>
        public int IdFI { get; set; }

        /// <summary>
        /// board
        /// </summary>
        public MarketBoardType IdBoard { get; set; }

        /// <summary>
        /// data resource
        /// </summary>
        public Gate IdGate { get; set; }
        /// <summary>
        /// Frame Revision
        /// </summary>
        public long Revision { get; set; }
        /// <summary>
        /// session id
        /// </summary>
        public int IdSession { get; set; }
        /// <summary>
        /// Transaction Number
        /// </summary>
        public long TradeNo { get; set; }

        /// <summary>
        /// trade period
        /// </summary>
        public TradePeriodType IdTradePeriodStatus { get; set; }

        /// <summary>
        /// settelment variant
        /// </summary>
        public string SettleCode { get; set; }

        /// <summary>
        /// trade type
        /// </summary>
        public TradeType IdTradeType { get; set; }

        /// <summary>
        /// Date and trade time
        /// </summary>
        public DateTime TradeTime { get; set; }

        /// <summary>
        /// Price
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// side of the orderbook
        /// </summary>
        public OrderDirection BuySell { get; set; }

        /// <summary>
        /// (Yield)
        /// <remarks>\<0 - 0 does not take part in the calculation of the weighted average price\\0 - the standard account participation (by volume transaction)\\>0 – coefficient of transaction participation in the calculation of the weighted average value equal</remarks>
        /// </summary>
        public double Yield { get; set; }

        /// <summary>
        /// transaction volume
        /// </summary>
        public long Qty { get; set; }

        /// <summary>
        /// Total Cost
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// rate on REPO
        /// </summary>
        public double RepoRate { get; set; }

        /// <summary>
        /// Term REPO
        /// </summary>
        public int RepoDays { get; set; }

        /// <summary>
        /// position on the Exchange taking part in the trade
        /// </summary>
        public int Pos { get; set; }

        /// <summary>
        /// PriceChangeLocal
        ///     4.0.2196.0 добавлен;
        ///     устанавливается при обработке пачки трейдов; по ходу пачки с последними ценами сравнивается текущая цена;
        ///     если она меняется, то в это поле записывается разница цен (т.е. отлична от нуля - новый уровень).
        /// </summary>
        public double PriceChangeLocal { get; set; }

        /// <summary>
        /// trade insert time in the queue
        /// </summary>
        public DateTime BaTime { get; set; }

        /// <summary>
        /// Migration has occurred before 4.0.2176.1334
        /// </summary>
        public long VolAsk
        {
            get
            {
                // Only sell-side trades count toward ask volume. Buy-side trades and trades with
                // no direction give 0.
                if (this.BuySell != OrderDirection.btDirSell)
                {
                    return 0;
                }
                return Qty;
            }
        }

        /// <summary>
        /// Exposes the trade number as the generic id. The gate is not included here, unlike in
        /// IsIDsEquals.
        /// </summary>
        public IComparable Id
        {
            get { return TradeNo; }
        }

        #region ISortable

        public DateTime ClientTime { get; set; }

        public DateTime ServerTime { get; set; }

        /// <summary>
        /// The argument must be an AllTradeEntity, or the cast throws. Two trades match only when
        /// both the trade number and the gate are equal.
        /// </summary>
        public override bool IsIDsEquals(object obj)
        {
            var e = (AllTradeEntity)obj;
            return e.TradeNo == TradeNo && e.IdGate == IdGate;
        }
        #endregion

    }

    /// <summary>
    /// Aggregated traded amount at one price level, used for volume-by-price.
    /// </summary>
    public sealed class VolumeForPrice
    {
        /// <summary>
        /// Цена
        /// </summary>
        public double Price { get; set; }

        /// <summary>
        /// Объем денег (в валюте цены) по данной цене
        /// </summary>
        public long Volume { get; set; }

        /// <summary>
        /// Объем ask (объем денег, пересчитанный в объем инструмента) по данной цене
        /// </summary>
        public long VolumeAsk { get; set; }

        public override string ToString()
        {
            // Pipe-separated price, volume and ask volume, in that order.
            return string.Format("{0}|{1}|{2}", Price, Volume, VolumeAsk);
        }
    }
}
