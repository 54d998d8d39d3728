using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Разрешенный тип дисконта для режима торгов
    /// </summary>
    public sealed class AllowedDiscountTypeEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.AllowedDiscountTypeEntity; }
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int IdAllowedDiscountType { get; set; }

        /// <summary>
        /// Режим торгов
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }

        /// <summary>
        /// Тип дисконта
        /// </summary>
        public DiscountType IdDiscountType { get; set; }

        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public int IdCompressed
        {
            // Compression keys on the record id, not on the pair of board and discount type.
            get { return IdAllowedDiscountType; }
        }
    }
}
