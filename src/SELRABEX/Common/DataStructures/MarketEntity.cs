using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Market record: an id, the market's exchange code and name, and the exchange it belongs to.
    /// </summary>
    public sealed class MarketEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtMarket; }
        }
        /// <summary>
        /// market code
        /// </summary>
        public MarketType IdMarket { get; set; }
        /// <summary>
        /// market code on the exchange
        /// </summary>
        public string CodeMarket { get; set; }
        /// <summary>
        /// market name Имя рынка
        /// </summary>
        public string NameMarket { get; set; }
        /// <summary>
        /// Id of the Exchange
        /// </summary>
        public int IdExchange { get; set; }
    }
}
