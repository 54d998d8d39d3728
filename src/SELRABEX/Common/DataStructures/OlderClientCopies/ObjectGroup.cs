/*
 * Object group codes; None is zero and 1 to 18 are set explicitly.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ObjectGroup
    {
        None = 0,

        // BackOffice tsObjectGroup values:
        Stocks = 1,
        Bonds = 2,
        EquityParticipations = 3,
        Futures = 4,
        Options = 5,
        Receipts = 6,
        Indexes = 7,
        Currency = 8,
        Assets = 9,
        Emitents = 10,
        Others = 11,
        Rates = 12,
        Sector = 13,
        Contract = 14,
        Repo = 15,
        Swap = 16,
        Basket = 17,
        Spread = 18,


        /// <summary>
        /// Evaluates to 101. StockUsa, declared without a value, follows at 102, and StockEU is set
        /// to 108, leaving 103 to 107 unassigned.
        /// </summary>
        StockRf = Stocks + 100,

        // US stocks
        StockUsa,

        // EU stocks
        StockEU = 108
    }

    
}
