using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Location of client's assets on accounts
    /// </summary>
    public sealed class ClientObjectBalanceIdFiEntity : EntityBase
    {
        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        /// <value>The type identifier.</value>
        public override EntityType TypeID
        {
            get
            {
                // The code ClientObjectBalanceIdFi has no Entity suffix, which matches the case in
                // the factory.
                return EntityType.ClientObjectBalanceIdFi;
            }
        }

        /// <summary>
        /// Gets or sets the id object.
        /// </summary>
        /// <value>The id object.</value>
        public int IdObject { get; set; }

        /// <summary>
        /// Gets or sets the id fi balance.
        /// </summary>
        /// <value>The id fi balance.</value>
        public int IdFiBalance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is marginable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is marginable; otherwise, <c>false</c>.
        /// </value>
        public bool IsMarginable { get; set; }
    }
}
