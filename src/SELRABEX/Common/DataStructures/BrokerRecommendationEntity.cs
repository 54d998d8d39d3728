/*
 * Carries one broker recommendation as a flat set of settable properties with no logic of its own;
 * only TypeID ties it to the entity type system. Unlike most entities nearby, it does not
 * implement IIdCompressed, so it exposes no IdCompressed key.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Рекомендация брокера
    /// </summary>
    public class BrokerRecommendationEntity : EntityBase
    {
        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        public override EntityType TypeID
        {
            // ClientADFactory.Create has no case for this value, so building this entity goes
            // through the default branch to parentFactory.
            get { return EntityType.BrokerRecommendationEntity; }
        }

        public int IdBrokerRecommendation { get; set; }

        public DateTime AcceptTime { get; set; }

        public int IdClientStrategy { get; set; }

        public int IdFi { get; set; }

        public MarketBoardType IdMarketBoard { get; set; }

        public OrderDirection BuySell { get; set; }

        public OrderType IdOrderType { get; set; }

        public double Price { get; set; }

        public int Quantity { get; set; }

        public LifeTime IdLifeTime { get; set; }

        public string Comment { get; set; }

        public BrokerRecommendationFlags Flags { get; set; }

        public int IdChatGroup { get; set; }

        public QuantityType IdQuantityType { get; set; }

        public int IdSubAccount { get; set; }

        public double StopPrice { get; set; }

        public double LimitLevelAlternative { get; set; }
    }
}
