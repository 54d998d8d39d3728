using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Trading account settings: margin ratio, tariff, tax data; keyed by the account id.
    /// </summary>
    public sealed class ClientAccountEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.ClientAccount; }
        }

        /// <summary>
        /// Идентификатор счета
        /// </summary>
        public Int32 IdAccount { get; set; }
        /// <summary>
        /// Значение маржинального коэффициента
        /// </summary>
        public Double MargKoef { get; set; }
        /// <summary>
        /// Идентификатор тарифа
        /// </summary>
        public Int32 IdTarif { get; set; }
        /// <summary>
        /// Налоговая ставка
        /// </summary>
        public Double TaxRate { get; set; }
        /// <summary>
        /// См. описание
        /// </summary>
        public Double BackTaxSaldo { get; set; }
        /// <summary>
        /// Для внутреннего использования
        /// </summary>
        public Int32 IdScheme { get; set; }

        /// <summary>
        /// Date paired with the back-tax balance above.
        /// </summary>
        public DateTime BackDate { get; set; }

        public Int32 IdCompressed
        {
            get { return IdAccount; }
        }
    }
}
