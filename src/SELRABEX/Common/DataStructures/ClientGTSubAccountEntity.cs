using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Guarantee total per client
    /// </summary>
    public sealed class ClientGTSubAccountEntity : EntityBase
    {
        /// <summary>
        /// Gets the type id.
        /// </summary>
        /// <value>The type id.</value>
        public override Helpers.EntityType TypeID
        {
            // The enum member is ClientGTSubAccount, without an Entity suffix, which matches the
            // case in ClientADFactory.
            get { return Helpers.EntityType.ClientGTSubAccount; }
        }

        /// <summary>
        /// Gets or sets the id margin requirement.
        /// </summary>
        /// <value>The id margin requirement.</value>
        public int IdMarginRequirement { get; set; }

        /// <summary>
        /// Gets or sets the id razdel group.
        /// </summary>
        /// <value>The id razdel group.</value>
        public RazdelGroupType IdRazdelGroup { get; set; }

        /// <summary>
        /// Gets or sets the id account.
        /// </summary>
        /// <value>The id account.</value>
        public int IdAccount { get; set; }

        /// <summary>
        /// Gets or sets the id sub account.
        /// </summary>
        /// <value>The id sub account.</value>
        public int IdSubAccount { get; set; }

        /// <summary>
        /// PortfolioCost, MarginInitial and MarginRequirement are plain values taken from the
        /// message. Nothing is computed from them here.
        /// </summary>
        public double PortfolioCost { get; set; }

        /// <summary>
        /// Начальная маржа
        /// </summary>
        /// <value>
        /// The margin initial.
        /// </value>
        public double MarginInitial { get; set; }

        /// <summary>
        /// Маржинальное обеспечение
        /// </summary>
        /// <value>The margin requirement.</value>
        public double MarginRequirement { get; set; }

        /// <summary>
        /// Funding Cost
        /// </summary>
        /// <value>
        /// The funding cost.
        /// </value>
        public double FundingCost { get; set; }
    }
}
