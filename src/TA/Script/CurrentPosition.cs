/*
 * Holds a trading position as separate long and short amounts, together with UchPrice and profit
 * figures, and folds the two amounts into one signed Position. Null is a shared instance compared
 * by reference.
 */
using SELRABEX.Common.DataStructures;
using ChartEngines;

namespace TA.Script
{
    public class CurrentPosition
    {
        /// <summary>
        /// IsNull compares references, so a new CurrentPosition(0, 0, 0) is not IsNull although it
        /// is IsEmpty.
        /// </summary>
        public static readonly CurrentPosition Null = new CurrentPosition(0, 0, 0);

        public bool IsNull
        {
            get { return this == CurrentPosition.Null; }
        }

        public bool IsEmpty
        {
            get
            {
                return Position.IsZero();
            }
        }

        public bool IsNullOrEmpty
        {
            get
            {
                return IsNull || IsEmpty;
            }
        }

        public CurrentPosition(decimal shortPosition, decimal longPosition, decimal uchPrice)
        {
            LongPosition = longPosition;
            ShortPosition = shortPosition;
            UchPrice = uchPrice;
        }

        /// <summary>
        /// Copies every figure from the client position and converts each to decimal; the other
        /// constructor leaves NPL and the daily figures at zero.
        /// </summary>
        public CurrentPosition(ClientTradePosition clientTradePosition)
        {
            ShortPosition = (decimal)clientTradePosition.ShortPosition;
            LongPosition = (decimal)clientTradePosition.LongPosition;
            UchPrice = (decimal)clientTradePosition.UchPrice;
            NPL = (decimal)clientTradePosition.NPL;
            NPLPercent = (decimal)clientTradePosition.NPLPercent;
            DailyPL = (decimal)clientTradePosition.DailyPL;
            DailyPLPercent = (decimal)clientTradePosition.DailyPLPercent;
        }

        public decimal UchPrice { get; set; }
        public decimal LongPosition { get; private set; }
        public decimal ShortPosition { get; private set; }

        public double Position
        {
            get
            {
                // A non-zero long amount wins and the short amount is then ignored; otherwise the
                // short amount is negated, so long 0 and short 5 give -5, and long 3 and short 2
                // give 3.
                return (double)(LongPosition != 0 ? LongPosition : -1 * ShortPosition);
            }
        }

        public double Price
        {
            get
            {
                return (double)UchPrice;
            }
        }

        public decimal NPL { get; private set; }

        public decimal NPLPercent { get; private set; }

        public decimal DailyPL { get; private set; }

        public decimal DailyPLPercent { get; private set; }

        public override string ToString()
        {
            return string.Format("Position = {0}; Price = {1}", Position, Price);
        }

    }
}
