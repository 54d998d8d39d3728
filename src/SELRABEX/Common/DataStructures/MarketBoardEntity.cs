using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Market board description, tied to a market type and a gate. It holds the board's exchange
    /// code, its default settlement code and its trading currency.
    /// </summary>
    public sealed class MarketBoardEntity : EntityBase, IIdCompressed<MarketBoardType>
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtMarketBoard; }
        }
        /// <summary>
        /// market board code
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }
        /// <summary>
        /// market code
        /// </summary>
        public MarketType IdMarketType { get; set; }
        /// <summary>
        /// gateway
        /// </summary>
        public Gate IdGate { get; set; }
        /// <summary>
        /// market board type
        /// </summary>
        public int IdBoardType { get; set; }
        /// <summary>
        /// board code on the exchange
        /// </summary>
        public string CodeMarketBoard { get; set; }
        /// <summary>
        /// Код рынка, общий для всех площадок (Core DataStorageShared)
        /// </summary>
        public string UniversalMarketCode { get; set; }
        /// <summary>
        ///  Name of the board
        /// </summary>
        public string NameMarketBoard { get; set; }
        /// <summary>
        /// Description of the board
        /// </summary>
        public string DescMarketBoard { get; set; }
        /// <summary>
        /// Settlement code by default
        /// </summary>
        public int IdSettleCode { get; set; }
        /// <summary>
        /// Schedule realization code
        /// </summary>
        public string RCode { get; set; }
        /// <summary>
        /// currency on the board
        /// </summary>
        public int IdObjectCurrency { get; set; }

        /// <summary>
        /// The compressed id is the board code itself.
        /// </summary>
        public MarketBoardType IdCompressed
        {
            get { return IdMarketBoard; }
        }
    }
}
