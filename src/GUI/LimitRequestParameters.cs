using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI
{
    /// <summary>
    /// What a trade-limit request of the order ticket is asked for: the direction, price,
    /// instrument, market and the section of the sub-account trading there.
    /// </summary>
    public class LimitRequestParameters
    {
        public OrderDirection BuySell { get; set; }
        public int IdAccount { get; set; }
        public int IdRazdel { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public int IdObject { get; set; }
        public double Price { get; set; }
        public RazdelGroupType IdRazdelGroup { get; set; }
        public RazdelType IdRazdelType { get; set; }
        public int IdSubAccount { get; set; }

        /// <summary>
        /// The section the limit is counted on: the one of IdRazdel unless another is set.
        /// </summary>
        public SubAccountRazdelEntity SubAccountRazdel
        {
            get { return _subAccountRazdel ?? Core.DataStorageShared.SubAccountRazdels.Primary[IdRazdel]; }
            set { _subAccountRazdel = value; }
        }

        private SubAccountRazdelEntity _subAccountRazdel;
    }
}
