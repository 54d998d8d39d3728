/*
 * Factory that extends Packer.DefaultADFactory with the client-side entity classes. GetTypes adds
 * them to the list from the base, and Create turns an EntityType into a new, empty instance of the
 * matching class. Create checks its own switch first and hands every other EntityType to
 * parentFactory, so a value handled here wins over the parent. The two lists are kept separately:
 * a class can appear in one and not the other, such as AuthenticationRequestEntity, which GetTypes
 * lists but whose EntityType goes on to parentFactory.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    public sealed class ClientADFactory : BaseADFactory
    {
        /// <summary>
        /// Passes Packer.DefaultADFactory to the base constructor; Create later forwards unmatched
        /// EntityType values to parentFactory.
        /// </summary>
        public ClientADFactory()
            : base(Packer.DefaultADFactory) { }

        public override List<Type> GetTypes()
        {
            // Appends to the list that base.GetTypes returns, keeping the base entries first and
            // these in the order written, with ClientMoneyAccountEntity last.
            var list = base.GetTypes();
            list.Add(typeof(TorlafenScriptEntity));
            list.Add(typeof(AllowedDiscountTypeEntity));
            list.Add(typeof(AllowedOrderParamEntity));
            list.Add(typeof(AllowedPenaltyTypeEntity));
            list.Add(typeof(AllowedPriceControlTypeEntity));
            list.Add(typeof(AllowedSettleCodeEntity));
            list.Add(typeof(AllowOrderStatusEntity));
            list.Add(typeof(AllTradeEntity));
            list.Add(typeof(ArchiveRequestEntity));
            list.Add(typeof(AuthenticationRequestEntity));
            list.Add(typeof(AuthorizeWithConnectionKeyEntity));
            list.Add(typeof(ChartArchiveEntity));
            list.Add(typeof(ChatMessageEntity));
            list.Add(typeof(ChatUserInfoEntity));
            list.Add(typeof(ClientAccountEntity));
            list.Add(typeof(ClientCertificateEntity));
            list.Add(typeof(ClientGTSubAccountEntity));
            list.Add(typeof(ClientMessageEntity));
            list.Add(typeof(ClientPersonalMessageEntity));
            list.Add(typeof(ClientRestrictions));
            list.Add(typeof(ClientSubAccountEntity));
            list.Add(typeof(ContragentEntity));
            list.Add(typeof(DataFlowSubscribeEntity));
            list.Add(typeof(ExchangeEntity));
            list.Add(typeof(FinInfoEntity));
            list.Add(typeof(FinInfoExtEntity));
            list.Add(typeof(FinInstrumentEntity));
            list.Add(typeof(HeartbeatEntity));
            list.Add(typeof(InitFinishedEntity));
            list.Add(typeof(MarketBoardEntity));
            list.Add(typeof(MarketEntity));
            // MpvDataPointEntity, OhlcvDataPointEntity, ProtocolInfoEntity and the TopVolume
            // request and response classes have no case in Create, so their EntityType values
            // reach parentFactory.
            list.Add(typeof(MpvDataPointEntity));
            list.Add(typeof(NewsFlowEntity));
            list.Add(typeof(ObjectEntity));
            list.Add(typeof(ObjectGroupEntity));
            list.Add(typeof(ObjectTypeEntity));
            list.Add(typeof(OhlcvDataPointEntity));
            list.Add(typeof(OrderBookEntity));
            list.Add(typeof(PersonalMessageEntity));
            list.Add(typeof(ProtocolInfoEntity));
            list.Add(typeof(ReadyRobotEntity));
            list.Add(typeof(SettleCodeEntity));
            list.Add(typeof(SubAccountRazdelEntity));
            list.Add(typeof(TopVolumeInstrumetsRequestEntity));
            list.Add(typeof(TopVolumeInstrumetsResponseEntity));
            list.Add(typeof(TradePeriodStatusEntity));
            list.Add(typeof(UserCredentialsEntity));
            list.Add(typeof(ClientMoneyAccountEntity));
            return list;
        }

        public override IADSerializable Create(EntityType type)
        {
            // Each case returns a newly constructed default instance and nothing is cached or
            // reused, so the caller owns what it gets. The switch has no default branch, so
            // unmatched values drop through to the line after it.
            switch (type)
            {
                // LimitsOverflowEntity, ClientOperationEntity, EDocumentEntity, SettleTypeEntity,
                // NewsEntity and several classes below are created here even though GetTypes does
                // not add them.
                case EntityType.LimitsOverflow:
                    return new LimitsOverflowEntity();
                case EntityType.ClientRestrictions:
                    return new ClientRestrictions();
                case EntityType.DataFlowSubscribe:
                    return new DataFlowSubscribeEntity();
                case EntityType.ClientOperation:
                    return new ClientOperationEntity();
                case EntityType.ClientSubAccount:
                    return new ClientSubAccountEntity();
                case EntityType.EDocument:
                    return new EDocumentEntity();
                case EntityType.Contragent:
                    return new ContragentEntity();
                case EntityType.SettleType:
                    return new SettleTypeEntity();
                case EntityType.SubAccountRazdel:
                    return new SubAccountRazdelEntity();
                case EntityType.AllowOrderStatus:
                    return new AllowOrderStatusEntity();
                case EntityType.News:
                    return new NewsEntity();
                case EntityType.TorlafenScript:
                    return new TorlafenScriptEntity();
                case EntityType.ReadyRobot:
                    return new ReadyRobotEntity();
                case EntityType.NewsFlow:
                    return new NewsFlowEntity();
                case EntityType.Object:
                    return new ObjectEntity();
                case EntityType.ObjectGroup:
                    return new ObjectGroupEntity();
                case EntityType.ObjectList:
                    return new ObjectListEntity();
                case EntityType.ObjectType:
                    return new ObjectTypeEntity();
                case EntityType.ClientGTSubAccount:
                    return new ClientGTSubAccountEntity();
                case EntityType.ChatUserInfo:
                    return new ChatUserInfoEntity();
                case EntityType.ChatMessage:
                    return new ChatMessageEntity();
                case EntityType.ClientPersonalMessage:
                    return new ClientPersonalMessageEntity();
                case EntityType.PersonalMessage:
                    return new PersonalMessageEntity();
                case EntityType.ClientMessage:
                    return new ClientMessageEntity();
                case EntityType.Exchange:
                    return new ExchangeEntity();
                case EntityType.FinInfo:
                    return new FinInfoEntity();
                case EntityType.FinInfoExt:
                    return new FinInfoExtEntity();
                case EntityType.FinInstrument:
                    return new FinInstrumentEntity();
                case EntityType.MarketBoard:
                    return new MarketBoardEntity();
                case EntityType.Market:
                    return new MarketEntity();
                case EntityType.OrderBook:
                    return new OrderBookEntity();
                case EntityType.TradePeriodStatus:
                    return new TradePeriodStatusEntity();
                case EntityType.SettleCode:
                    return new SettleCodeEntity();
                // These are two separate EntityType values: TradeAggregate builds a TradeAggregate
                // and TradeAggregateEntity builds a TradeAggregateEntity.
                case EntityType.TradeAggregate:
                    return new TradeAggregate();
                case EntityType.TradeAggregateEntity:
                    return new TradeAggregateEntity();
                case EntityType.AllTrade:
                    return new AllTradeEntity();
                case EntityType.ClientOrder:
                    return new ClientOrderEntity();
                case EntityType.Order:
                    return new OrderEntity();
                case EntityType.ChartArchive:
                    return new ChartArchiveEntity();
                case EntityType.ArchiveRequest:
                    return new ArchiveRequestEntity();
                case EntityType.TradeLimitRequest:
                    return new TradeLimitRequestEntity();
                case EntityType.TradeLimitResponse:
                    return new TradeLimitResponseEntity();
                case EntityType.Heartbeat:
                    return new HeartbeatEntity();
                case EntityType.UserCredentials:
                    return new UserCredentialsEntity();
                case EntityType.ClientCertificate:
                    return new ClientCertificateEntity();
                case EntityType.ClientAccount:
                    return new ClientAccountEntity();
                case EntityType.EnrollCertificate:
                    return new EnrollCertificateEntity();
                case EntityType.UpdateCertificate:
                    return new UpdateCertificateEntity();
                case EntityType.InitFinished:
                    return new InitFinishedEntity();
                case EntityType.AllowedOrderParam:
                    return new AllowedOrderParamEntity();
                case EntityType.AllowedPenaltyType:
                    return new AllowedPenaltyTypeEntity();
                case EntityType.AllowedSettleCode:
                    return new AllowedSettleCodeEntity();
                case EntityType.AllowedPriceControlType:
                    return new AllowedPriceControlTypeEntity();
                case EntityType.AllowedDiscountType:
                    return new AllowedDiscountTypeEntity();
                case EntityType.Disconnect:
                    return new DisconnectEntity();
                case EntityType.ClientSubAccPosition:
                    return new ClientSubAccPositionEntity();
                case EntityType.ClientObjectBalanceIdFi:
                    return new ClientObjectBalanceIdFiEntity();
                case EntityType.ClientMoneyAccount:
                    return new ClientMoneyAccountEntity();
                // ChatGroup is handled here although ChatGroupEntity is not in GetTypes.
                case EntityType.ChatGroup:
                    return new ChatGroupEntity();
            }
            // Reached for every EntityType without a case above, including ones whose class
            // GetTypes lists here, such as AuthorizeWithConnectionKeyEntity.
            return parentFactory.Create(type);
        }
    }
}
