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

        /// <summary>
        /// Extended groups start at 101, so StockUsa is 102; base values end at 18.
        /// </summary>
        StockRf = 101,
        StockUsa
        #endregion
    }
}
