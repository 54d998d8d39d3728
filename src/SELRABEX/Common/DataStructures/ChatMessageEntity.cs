/*
 * Represents one chat message under the EtChatMessage entity type: sender and recipient by id and
 * nickname, chat group, timestamp, text, and a broker recommendation id with a list of
 * recommendations. The class has no logic and never creates the list, so it stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    public class ChatMessageEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.EtChatMessage; }
        }

        public int IdChatMessage { get; set; }

        public int IdSender { get; set; }
        public string SenderNickname { get; set; }

        public int IdRecipient { get; set; }
        public string RecipientNickname { get; set; }

        public int IdChatGroup { get; set; }
        public DateTime DtChatMessage { get; set; }
        public string Text { get; set; }

        public int IdBrokerRecommendation { get; set; }
        public List<BrokerRecommendationEntity> BrokerRecommendation { get; set; }
    }
}
