using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Разрешенные параметры заявки
    /// </summary>
    public class AllowedOrderParamEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            get { return EntityType.AllowedOrderParamEntity; }
        }

        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public int IdAllowedOrderParams { get; set; }

        /// <summary>
        /// Группа объектов
        /// </summary>
        public ObjectGroup IdObjectGroup { get; set; }

        /// <summary>
        /// Режим торгов
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }

        /// <summary>
        /// Тип документа
        /// </summary>
        public DocumentType IdDocumentType { get; set; }

        /// <summary>
        /// Тип заявки
        /// </summary>
        public OrderType IdOrderType { get; set; }

        /// <summary>
        /// Тип количества
        /// </summary>
        public QuantityType IdQuantityType { get; set; }

        /// <summary>
        /// Тип цены
        /// </summary>
        public PriceType IdPriceType { get; set; }

        /// <summary>
        /// Время жизни заявки
        /// </summary>
        public LifeTime IdLifeTime { get; set; }

        /// <summary>
        /// Тип исполнения
        /// </summary>
        public ExecutionType IdExecutionType { get; set; }

        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public virtual int IdCompressed
        {
            // The property is virtual, so a derived class may compress under a different key.
            get { return IdAllowedOrderParams; }
        }

        /// <summary>
        /// Сравнивает сущности без учета версии
        /// </summary>
        protected override bool IsEqualsWithoutVersionInternal(object obj)
        {
            // Equality compares the record id and every parameter. If a field is added to the
            // class, it must be added here as well, or two entities that differ in that field will
            // compare equal.
            var other = obj as AllowedOrderParamEntity;
            return other != null
                   && IdAllowedOrderParams == other.IdAllowedOrderParams
                   && IdObjectGroup == other.IdObjectGroup
                   && IdMarketBoard == other.IdMarketBoard
                   && IdDocumentType == other.IdDocumentType
                   && IdOrderType == other.IdOrderType
                   && IdQuantityType == other.IdQuantityType
                   && IdPriceType == other.IdPriceType
                   && IdLifeTime == other.IdLifeTime
                   && IdExecutionType == other.IdExecutionType;
        }
    }
}
