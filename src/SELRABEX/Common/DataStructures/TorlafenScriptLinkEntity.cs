using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Связь стратегии и индикатора
    /// </summary>
    public class TorlafenScriptLinkEntity : EntityBase
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            // This entity is not listed in ClientADFactory.Create, so the client factory does not
            // build it from its wire code.
            get { return EntityType.TorlafenScriptLinkEntity; }
        }

        /// <summary>
        /// Идентификатор стратегии
        /// </summary>
        public int StrategyId { get; set; }

        /// <summary>
        /// Идентификатор индикатора
        /// </summary>
        public int IndicatorId { get; set; }
    }
}
