using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Instrument record linking an instrument id to its object, market board and gate.
    /// </summary>
    public class FinInstrumentEntity : EntityBase, I_IdGate, IIdCompressed<int>
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtFinInstrument; }
        }
        /// <summary>
        /// instrument code
        /// </summary>
        public int IdFi { get; set; }
        /// <summary>
        /// object code
        /// </summary>
        public int IdObject { get; set; }
        /// <summary>
        /// board instrument
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }
        /// <summary>
        /// gateway
        /// </summary>
        public Gate IdGate { get; set; }

        /// <summary>
        /// The compressed id is the instrument id itself.
        /// </summary>
        public int IdCompressed
        {
            get { return IdFi; }
        }
    }
}
