namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// The Enum for quotation groups with quotations of the same type.
    /// </summary>
    public enum ObjectGroup
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        None,
        /// <summary>
        /// Group of stocks quotations.
        /// </summary>
        Stocks,
        /// <summary>
        /// Group of bonds quotations.
        /// </summary>
        Bonds,
        /// <summary>
        /// Group of equity participation quotations.
        /// </summary>
        EquityParticipations,
        /// <summary>
        /// Group of futures quotations.
        /// </summary>
        Futures,
        /// <summary>
        /// Group of options quotations.
        /// </summary>
        Options,
        /// <summary>
        /// Group of receipts quotations.
        /// </summary>
        Receipts,
        /// <summary>
        /// Group of indexes quotations.
        /// </summary>
        Indexes,
        /// <summary>
        /// Group of currency quotations.
        /// </summary>
        Currency,
        /// <summary>
        /// Group of assets quotations.
        /// </summary>
        Assets,
        /// <summary>
        /// Group of emitents quotations.
        /// </summary>
        Emitents,
        /// <summary>
        /// Group of other quotations.
        /// </summary>
        Others,
        /// <summary>
        /// Group of rate quotations.
        /// </summary>
        Rates,
        /// <summary>
        /// Group of sector quotations.
        /// </summary>	
        Sector,
        /// <summary>
        /// Group of contract quotations.
        /// </summary>
        Contract,
        /// <summary>
        /// Group of repo quotations.
        /// </summary>
        Repo,
        /// <summary>
        /// Group of swap quotations.
        /// </summary>
        Swap,
        /// <summary>
        /// Group of basket quotations.
        /// </summary>
        Basket,
        /// <summary>
        /// Group of spread quotations.
        /// </summary>
        Spread,

        /// <summary>
        /// Group of stock rf quotations.
        /// </summary>
        StockRf = 101,

        /// <summary>
        /// Group of stock USA quotations.
        /// </summary>
        StockUsa = 102,
    }
}
