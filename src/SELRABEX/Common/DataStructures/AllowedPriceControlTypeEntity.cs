using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Разрешенный тип контроля цены для режима торгов
    /// </summary>
    public sealed class AllowedPriceControlTypeEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.AllowedPriceControlTypeEntity; }
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int IdAllowedPriceControlType { get; set; }

        /// <summary>
        /// Режим торгов
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }

        /// <summary>
        /// Тип контроля цены
        /// </summary>
        public PriceControlType IdPriceControlType { get; set; }

        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public int IdCompressed
        {
            // Compression keys on the record id. These are the values that GetPrice in
            // ExchangeQuoteClient switches on.
            get { return IdAllowedPriceControlType; }
        }
    }
}
