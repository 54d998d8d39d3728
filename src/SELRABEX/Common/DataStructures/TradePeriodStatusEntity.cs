using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Статус торгового периода
    /// </summary>
    public sealed class TradePeriodStatusEntity : EntityBase
    {
        /// <summary>
        /// Type tag for trading period status reference records.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.TPST; }
        }

        /// <summary>
        /// Идентификатор статуса торгового периода
        /// </summary>
        public int IdTradePeriodStatus { get; set; }

        /// <summary>
        /// Код типа торговой сессии (буквенный)
        /// </summary>
        public string CodeTradePeriodStatus { get; set; }

        /// <summary>
        /// Название типа торговой сессии
        /// </summary>
        public string NameTradePeriodStatus { get; set; }

        /// <summary>
        /// Описание типа торговой сессии
        /// </summary>
        public string DescTradePeriodStatus { get; set; }
    }
}
