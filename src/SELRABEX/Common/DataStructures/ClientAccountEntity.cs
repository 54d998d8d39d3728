using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Represents account entity
    /// </summary>
    public sealed class ClientAccountEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        /// <value>
        /// The type identifier.
        /// </value>
        public override EntityType TypeID
        {
            get
            {
                return EntityType.ClientAccountEntity;
            }
        }

        /// <summary>
        /// Id account
        /// </summary>
        public int IdAccount { get; set; }

        /// <summary>
        /// Gets or sets the marg Koef.
        /// </summary>
        /// <value>
        /// The marg Koef.
        /// </value>
        public double MargKoef { get; set; }

        /// <summary>
        /// Gets or sets the id tarif.
        /// </summary>
        /// <value>
        /// The id tarif.
        /// </value>
        public int IdTarif { get; set; }

        /// <summary>
        /// Gets or sets the tax rate.
        /// </summary>
        /// <value>
        /// The tax rate.
        /// </value>
        public double TaxRate { get; set; }

        /// <summary>
        /// Gets or sets the back tax saldo.
        /// </summary>
        /// <value>
        /// The back tax saldo.
        /// </value>
        public double BackTaxSaldo { get; set; }

        /// <summary>
        /// Gets or sets the id scheme.
        /// </summary>
        /// <value>
        /// The id scheme.
        /// </value>
        public int IdScheme { get; set; }

        /// <summary>
        /// Gets or sets the back date.
        /// </summary>
        /// <value>
        /// The back date.
        /// </value>
        public DateTime BackDate { get; set; }

        /// <summary>
        /// Gets the id compressed.
        /// </summary>
        /// <value>
        /// The id compressed.
        /// </value>
        public int IdCompressed
        {
            // The compressed id is IdAccount, so each account occurs only once.
            get { return IdAccount; }
        }
        /// <summary>
        /// Квал инвестор
        /// </summary>
        public int QLevel { get; set; }
        /// <summary>
        /// Тип ИИС
        /// </summary>
        public IIAType IIAType { get; set; }


        /// <summary>
        /// Размер ежемесячной комиссии ММВБ
        /// </summary>
        public double MICEX_FeeRate { get; set; }

        /// <summary>
        /// Размер ежемесячной комиссии СПБ
        /// </summary>
        public double SELT_FeeRate { get; set; }

        /// <summary>
        /// Размер ежемесячной комиссии за RPS
        /// </summary>
        public double SPBEX_RPSFeeRate { get; set; }

        /// <summary>
        /// Размер ежемесячной комиссии за Equity
        /// </summary>
        public double SPBEX_FeeRate { get; set; }

        /// <summary>
        /// Есть ли тариф "Оплачивать 1 коп" (для признака платы RPS)
        /// </summary>
        public bool SPBEX_OneCentFeeFlag { get; set; }

        /// <summary>
        /// Размер ежемесячной комиссии по ОТС
        /// </summary>
        public double OTC_FeeRate { get; set; }

        /// <summary>
        /// ЭЦП ВЭД
        /// </summary>
        public bool EFR { get; set; }

        /// <summary>
        /// Торговля микроинвесторами
        /// </summary>
        public bool MicroInvest { get; set; }
    }
}
