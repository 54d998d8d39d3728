using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Тип расчетов
    /// </summary>
    public sealed class SettleTypeEntity : EntityBase
    {
        /// <summary>
        /// Type tag for settlement-type reference records.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.STTY; }
        }

        /// <summary>
        /// Идентификатор типа расчетов
        /// </summary>
        public int IdSettleType { get; set; }

        /// <summary>
        /// Буквенный идентификатор типа расчетов
        /// </summary>
        public string CodeSettleType { get; set; }

        /// <summary>
        /// Описание типа расчетов
        /// </summary>
        public string DescSettleType { get; set; }
    }
}
