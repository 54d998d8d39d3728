using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Balance figures for one sub-account as returned to the client SDK.
    /// </summary>
    public sealed class ClientSdkSubAccountBalance : EntityBase
    {
        /// <summary>
        /// Reports ClientSdkSubAccountBalance as the entity type.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.ClientSdkSubAccountBalance; }
        }

        /// <summary>
        /// Key and IdRazdelGroupType are plain carried values; nothing here ties them to each other
        /// or checks them.
        /// </summary>
        public long Key { get; set; }
        public RazdelGroupType IdRazdelGroupType { get; set; }
        public double Balance { get; set; }
        public double DailyPl { get; set; }
        public double DailyPlPercent { get; set; }
        public double NKD { get; set; }
        public double NPL { get; set; }
        public double NPLPercent { get; set; }
        public double LongPositionRur { get; set; }
        /// <summary>
        /// Short positions are kept as a separate value from the long side.
        /// </summary>
        public double ShortPositionRurMinus { get; set; }
        public int IdSubAccount { get; set; }

        /// <summary>
        /// Денежные средства
        /// </summary>
        public double Money { get; set; }

        /// <summary>
        /// Стоимость портфеля
        /// </summary>
        public double PortfolioValue { get; set; }

        /// <summary>
        /// Начальная маржа
        /// </summary>
        public double InitialMargin { get; set; }

        /// <summary>
        /// Минимальная маржа
        /// </summary>
        public double MinimumMargin { get; set; }

        /// <summary>
        /// Требования
        /// </summary>
        public double Requirements { get; set; }

        /// <summary>
        /// Непосредственные требования
        /// </summary>
        public double ImmediateRequirements { get; set; }

        /// <summary>
        /// Поручения
        /// </summary>
        public double Instructions { get; set; }

        /// <summary>
        /// Код субсчета
        /// </summary>
        public string CodeSubAccount { get; set; }

        public double MarginRequirement { get; set; } // Требования по марже

        /// <summary>
        /// Стоимость портфеля с заявками
        /// </summary>
        public double PortfolioValueWithOrders { get; set; }

        /// <summary>
        /// Начальная маржа с заявками
        /// </summary>
        public double InitialMarginWithOrders { get; set; }
    }
}
