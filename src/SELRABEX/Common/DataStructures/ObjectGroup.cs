/*
 * Groups of instruments and entities: the core codes run from None as 0 to Spread as 18, the
 * extended ones start at 101, and the extra names either alias a core member or take codes 104 and
 * 106 to 109.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum ObjectGroup
    {
        None,
        Stocks,
        Bonds,
        EquityParticipations,
        Futures,
        Options,
        Receipts,
        Indexes,
        Currency,
        Assets,
        Emitents,
        Others,
        Rates,
        Sector,
        Contract,
        Repo,
        Swap,
        Basket,
        Spread,

        #region Extended groups

        StockRf = 101,
        StockUsa,
        #endregion
        // Names Core uses: the groups above under their names, codes past them otherwise.
        DR = Receipts,
        Forward = 104,
        Index = Indexes,
        LSE = 106,
        LiquidBonds = 107,
        NotSet = 108,
        NullValue = 109,
        /// <summary>
        /// Aliases compare equal to the member they name, so a switch cannot hold case labels for
        /// both.
        /// </summary>
        Share = Stocks,
        Shares = Stocks,
        Shares_of_mutual_investing_funds = EquityParticipations,
    }
}
