using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Represent client money account
    /// </summary>
    public sealed class ClientMoneyAccountEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        /// <value>
        /// The type identifier.
        /// </value>
        public override EntityType TypeID
        {
            // This is the code that ClientADFactory.Create maps back to this class.
            get
            {
                return EntityType.ClientMoneyAccountEntity;
            }
        }

        /// <summary>
        /// Gets or sets the id money account.
        /// </summary>
        /// <value>
        /// The id money account.
        /// </value>
        public int IdMoneyAccount { get; set; }

        //Идентификатор клиента
        public int IdAccount { get; set; }

        /// <summary>
        /// Gets or sets the id object currency.
        /// </summary>
        /// <value>
        /// The id object currency.
        /// </value>
        public TsObjectCurrency IdObjectCurrency { get; set; }

        /// <summary>
        /// Gets or sets the money account.
        /// </summary>
        /// <value>
        /// The money account.
        /// </value>
        public string MoneyAccount { get; set; }

        /// <summary>
        /// This is the display name. MoneyAccount holds the account number string.
        /// </summary>
        public string MoneyAccountName { get; set; }

        /// <summary>
        /// Gets or sets the id razdel group.
        /// </summary>
        /// <value>
        /// The id razdel group.
        /// </value>
        public RazdelGroupType IdRazdelGroup { get; set; }

        /// <summary>
        /// Gets the id compressed.
        /// </summary>
        /// <value>
        /// The id compressed.
        /// </value>
        public int IdCompressed
        {
            // The compressed id is IdMoneyAccount, not IdAccount, because one client can have
            // several money accounts.
            get { return IdMoneyAccount; }
        }
    }
}
