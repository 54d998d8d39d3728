using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Extended trading details for one instrument on a board and gate. These cover the session,
    /// lot size, price step, price limits and bond data such as coupon, accrued interest and
    /// yields. IdFI identifies the instrument. IdGate and IdBoard tie the record to a data source
    /// and market board. Dates left unset stay at DateTime.MinValue.
    /// </summary>
    public sealed class FinInfoExtEntity : EntityBase, Identifiable, I_IdGate, IFinInfoExt
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtFinInfoExt; }
        }
        /// <summary>
        /// Instrument Code
        /// </summary>
        public int IdFI { get; set; }
        /// <summary>
        /// Data Resource
        /// </summary>
        public Gate IdGate { get; set; }
        /// <summary>
        /// Market of instrument
        /// </summary>
        public int IdMarket { get; set; }
        /// <summary>
        /// market board
        /// </summary>
        public MarketBoardType IdBoard { get; set; }
        /// <summary>
        /// Trade Period
        /// </summary>
        public int IdTradePeriodStatus { get; set; }
        /// <summary>
        /// Status of allow order
        /// </summary>
        public int IdAllowOrderStatus { get; set; }
        /// <summary>
        /// Id of current session
        /// </summary>
        public int IdSession { get; set; }
        /// <summary>
        /// Session Date
        /// </summary>
        public DateTime SessionDate { get; set; }
        /// <summary>
        /// lot size
        /// </summary>
        public int Lot { get; set; }
        /// <summary>
        /// Price Step
        /// </summary>
        public double PriceStep { get; set; }
        /// <summary>
        /// Price Step Cost
        /// </summary>
        public double PriceStepCost { get; set; }
        /// <summary>
        /// Currency of settlement
        /// </summary>
        public int IdObjectCurrency { get; set; }
        /// <summary>
        /// currency rate
        /// </summary>
        public double Rate { get; set; }
        /// <summary>
        /// price of an instrument with an accrued interest
        /// </summary>
        public double PSTNKD { get; set; }
        /// <summary>
        /// Maximum Price
        /// </summary>
        public double UpPrice { get; set; }
        /// <summary>
        /// Minimum Price
        /// </summary>
        public double DownPrice { get; set; }
        /// <summary>
        /// Minimum buy counterprice
        /// </summary>
        public double GtBuy { get; set; }
        /// <summary>
        /// Maximum buy counterprice
        /// </summary>
        public double GtSell { get; set; }
        /// <summary>
        ///                         Agent Code
        /// </summary>
        public string AgentCode { get; set; }
        /// <summary>
        /// Description of Session Auctions
        /// </summary>
        public DateTime AuctActivationDate { get; set; }
        /// <summary>
        /// Counter Price
        /// </summary>
        public double CounterPrice { get; set; }
        /// <summary>
        /// id of previous session
        /// </summary>
        public int PrevSessionId { get; set; }
        /// <summary>
        /// previous session Date
        /// </summary>
        public DateTime PrevSessionDate { get; set; }
        /// <summary>
        /// price of previous quotes
        /// </summary>
        public double PrevQuote { get; set; }
        /// <summary>
        /// Latest Tradeddate 
        /// </summary>
        public DateTime PrevLastDate { get; set; }
        /// <summary>
        /// Latest Price
        /// </summary>
        public double PrevLast { get; set; }

        /// <summary>
        /// Справедливая цена и дата её расчёта (Core MathHelper: оценка позиции без биржевых сделок)
        /// </summary>
        public double FairPrice { get; set; }
        public DateTime PrevFairPriceDate { get; set; }
        /// <summary>
        /// Next Coupon Date
        /// </summary>
        public DateTime NextCoupon { get; set; }
        /// <summary>
        /// DatePut Option
        /// </summary>
        public DateTime BuyBackDate { get; set; }
        /// <summary>
        /// Maturity Date
        /// </summary>
        public DateTime MatDate { get; set; }
        /// <summary>
        /// Coupon Period
        /// </summary>
        public int CouponPeriod { get; set; }
        /// <summary>
        /// Calculation price of the Conversion factor (Duration)
        /// </summary>
        public double Duration { get; set; }
        /// <summary>
        /// Accumulated coupon Income
        /// </summary>
        public double AccruedInt { get; set; }
        /// <summary>
        /// face value of an instrument
        /// </summary>
        public double FaceValue { get; set; }
        /// <summary>
        /// coupon amount
        /// </summary>
        public double CouponValue { get; set; }
        /// <summary>
        /// yield
        /// </summary>
        public double CloseYield { get; set; }
        /// <summary>
        /// yield on the average weighted price
        /// </summary>
        public double YieldAtPrevWaPrice { get; set; }
    }
}
