using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Разрешенный код расчетов для режима торгов
    /// </summary>
    public sealed class AllowedSettleCodeEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.AllowedSettleCodeEntity; }
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int IdAllowedSettleCode { get; set; }

        /// <summary>
        /// Режим торгов
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }

        /// <summary>
        /// Код расчетов
        /// </summary>
        public int IdSettleCode { get; set; }

        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public int IdCompressed
        {
            // Compression keys on the record id. IdSettleCode is a plain int here, not an enum.
            get { return IdAllowedSettleCode; }
        }
    }
}
