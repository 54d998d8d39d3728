using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Разрешенный тип штрафа для режима торгов
    /// </summary>
    public sealed class AllowedPenaltyTypeEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.AllowedPenaltyTypeEntity; }
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int IdAllowedPenaltyType { get; set; }

        /// <summary>
        /// Режим торгов
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }

        /// <summary>
        /// Тип штрафа
        /// </summary>
        public PenaltyType IdPenaltyType { get; set; }

        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public int IdCompressed
        {
            // Compression keys on the record id, not on the pair of board and penalty type.
            get { return IdAllowedPenaltyType; }
        }
    }
}
