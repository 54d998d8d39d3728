using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// A broker's trade recommendation for an instrument, sent to clients, optionally via a chat
    /// group.
    /// </summary>
    public class BrokerRecommendationEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.BrokerRecommendation; }
        }

        /// <summary>
        /// Идентификатор брокерской рекомендации
        /// </summary>
        public Int32 IdBrokerRecommendation { get; set; }
        /// <summary>
        /// Moment the recommendation was accepted.
        /// </summary>
        public DateTime AcceptTime { get; set; }
        /// <summary>
        /// Links the recommendation to a client strategy, as ChatGroupEntity does.
        /// </summary>
        public Int32 IdClientStrategy { get; set; }
        /// <summary>
        /// Идентификатор финансового инструмента
        /// </summary>
        public Int32 IdFi { get; set; }
        /// <summary>
        /// Маркет-борд
        /// </summary>
        public MarketBoardType IdMarketBoard { get; set; }
        /// <summary>
        /// Тип операции
        /// </summary>
        public OrderDirection BuySell { get; set; }
        /// <summary>
        /// Тип заявки
        /// </summary>
        public OrderType IdOrderType { get; set; }
        /// <summary>
        /// Цена за единицу финансового инструмента
        /// </summary>
        public Double Price { get; set; }
        /// <summary>
        /// Количество ФИ
        /// </summary>
        public Int32 Quantity { get; set; }
        /// <summary>
        /// Срок жизни
        /// </summary>
        public LifeTime IdLifeTime { get; set; }
        /// <summary>
        /// Комментарий к рекомендации
        /// </summary>
        public String Comment { get; set; }
        /// <summary>
        /// Флаги
        /// </summary>
        public BrokerRecommendationFlags Flags { get; set; }
        /// <summary>
        /// Идентификатор группы чата
        /// </summary>
        public Int32 IdChatGroup { get; set; }
        /// <summary>
        /// Единица измерения количества в рекомендации
        /// </summary>
        public QuantityType IdQuantityType { get; set; }
        /// <summary>
        /// Идентификатор суб-счета
        /// </summary>
        public Int32 IdSubAccount { get; set; }
        /// <summary>
        /// См. описание
        /// </summary>
        public Double StopPrice { get; set; }
        /// <summary>
        /// См. описание
        /// </summary>
        public Double LimitLevelAlternative { get; set; }
    }
}
