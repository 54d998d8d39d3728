using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Класс представляющий суб-счет клиента
    /// </summary>
    public sealed class ClientSubAccountEntity : EntityBase
    {
        /// <summary>
        /// Reported as the SubAccount entity type.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.SubAccount; }
        }

        /// <summary>Уникальный код из справочника</summary>
        public int IdSubAccount { get; set; }

        /// <summary>Код Счета </summary>
        public int IdAccount { get; set; }

        /// <summary>Дата проведения резервной выверки</summary>
        public DateTime BackDate { get; set; }

        /// <summary>Денежный остаток на момент резервной выверки</summary>
        public double BackBal { get; set; }

        /// <summary>P&amp;L на момент резервной выверки</summary>
        public double BackPL { get; set; }
    }
}
