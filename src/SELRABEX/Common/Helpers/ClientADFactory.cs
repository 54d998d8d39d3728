/*
 * Builds client-side entity instances from an EntityType code and reports which entity types the
 * client knows. Create switches over the codes it handles and returns a fresh object on each call.
 * Every other code falls to the default branch and goes to parentFactory, which comes from the
 * base class; the constructor passes Packer.DefaultADFactory to that base. ClientADFactoryWithSDK
 * wraps this factory: it tries its own SDK codes first, passes the rest here, and returns this
 * GetTypes list unchanged. GetTypes and Create are separate lists, so a new entity type has to be
 * added to each one it belongs in.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Фабрика клиентских сущностей
    /// </summary>
    public sealed class ClientADFactory : BaseADFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientADFactory"/> class.
        /// </summary>
        public ClientADFactory() : base(Packer.DefaultADFactory)
        {
        }

        /// <summary>
        /// Возвращает список типов, известных фабрике
        /// </summary>
        public override List<Type> GetTypes()
        {
            // Starts from the base list so that parent-known types stay included. The adds below
            // only extend it and do not replace or deduplicate, so a type the base already returns
            // would appear twice.
            List<Type> types = base.GetTypes();
            // Each Add appends, so the result lists the base entries first and then these types in
            // the order written here.
            types.Add(typeof(TorlafenScriptEntity));
            types.Add(typeof(AllowedDiscountTypeEntity));
            types.Add(typeof(AllowedOrderParamEntity));
            types.Add(typeof(AllowedPenaltyTypeEntity));
            types.Add(typeof(AllowedPriceControlTypeEntity));
            types.Add(typeof(AllowedSettleCodeEntity));
            types.Add(typeof(AllowOrderStatusEntity));
            types.Add(typeof(AllTradeEntity));
            types.Add(typeof(ArchiveRequestEntity));
            types.Add(typeof(AuthenticationRequestEntity));
            types.Add(typeof(AuthorizeWithConnectionKeyEntity));
            types.Add(typeof(ChartArchiveEntity));
            types.Add(typeof(ChatMessageEntity));
            types.Add(typeof(ChatUserInfoEntity));
            types.Add(typeof(ClientAccountEntity));
            types.Add(typeof(ClientCertificateEntity));
            types.Add(typeof(ClientGTSubAccountEntity));
            types.Add(typeof(ClientMessageEntity));
            types.Add(typeof(ClientPersonalMessageEntity));
            types.Add(typeof(ClientRestrictions));
            types.Add(typeof(ClientSubAccountEntity));
            types.Add(typeof(ContragentEntity));
            types.Add(typeof(DataFlowSubscribeEntity));
            types.Add(typeof(ExchangeEntity));
            types.Add(typeof(FinInfoEntity));
            types.Add(typeof(FinInfoExtEntity));
            types.Add(typeof(FinInstrumentEntity));
            types.Add(typeof(HeartbeatEntity));
            types.Add(typeof(InitFinishedEntity));
            types.Add(typeof(MarketBoardEntity));
            types.Add(typeof(MarketEntity));
            // MpvDataPointEntity has no case in Create, and neither do OhlcvDataPointEntity,
            // ProtocolInfoEntity, AuthenticationRequestEntity, AuthorizeWithConnectionKeyEntity or
            // the two TopVolume entities. Instances of these come from parentFactory through the
            // default branch.
            types.Add(typeof(MpvDataPointEntity));
            types.Add(typeof(NewsFlowEntity));
            types.Add(typeof(ObjectEntity));
            types.Add(typeof(ObjectExtEntity));
            types.Add(typeof(ObjectGroupEntity));
            types.Add(typeof(ObjectTypeEntity));
            types.Add(typeof(OhlcvDataPointEntity));
            types.Add(typeof(OrderBookEntity));
            types.Add(typeof(PersonalMessageEntity));
            types.Add(typeof(ProtocolInfoEntity));
            types.Add(typeof(ReadyRobotEntity));
            types.Add(typeof(SettleCodeEntity));
            types.Add(typeof(SubAccountRazdelEntity));
            types.Add(typeof(TopVolumeInstrumetsRequestEntity));
            types.Add(typeof(TopVolumeInstrumetsResponseEntity));
            types.Add(typeof(TradePeriodStatusEntity));
            types.Add(typeof(UserCredentialsEntity));
            // Each of the last four types added here also has its own case in Create.
            types.Add(typeof(ClientMoneyAccountEntity));
            types.Add(typeof(ChatUserFullInfoEntity));
            types.Add(typeof(ChatUserFullInfoRequestEntity));
            types.Add(typeof(ConfirmPersonalMessageEntity));
            return types;
        }

        /// <summary>
        /// Создает сущность по ее типу
        /// </summary>
        public override IADSerializable Create(EntityType type)
        {
            // Every case allocates a new instance, so two calls with the same code never share an
            // object, and nothing is cached between calls.
            switch (type)
            {
                // LimitsOverflowEntity, ClientOperationEntity, EDocumentEntity and several other
                // codes handled below can be built here even though they are not among the types
                // GetTypes appends.
                case EntityType.LimitsOverflowEntity:
                    return new LimitsOverflowEntity();
                case EntityType.ClientRestrictions:
                    return new ClientRestrictions();
                case EntityType.DataFlowSubscribeEntity:
                    return new DataFlowSubscribeEntity();
                case EntityType.ClientOperationEntity:
                    return new ClientOperationEntity();
                case EntityType.ClientSubAccountEntity:
                    return new ClientSubAccountEntity();
                case EntityType.EDocumentEntity:
                    return new EDocumentEntity();
                case EntityType.ContragentEntity:
                    return new ContragentEntity();
                case EntityType.SettleTypeEntity:
                    return new SettleTypeEntity();
                case EntityType.SubAccountRazdelEntity:
                    return new SubAccountRazdelEntity();
                case EntityType.AllowOrderStatusEntity:
                    return new AllowOrderStatusEntity();
                case EntityType.NewsEntity:
                    return new NewsEntity();
                case EntityType.TorlafenScriptEntity:
                    return new TorlafenScriptEntity();
                case EntityType.ReadyRobotEntity:
                    return new ReadyRobotEntity();
                case EntityType.NewsFlowEntity:
                    return new NewsFlowEntity();
                case EntityType.ObjectEntity:
                    return new ObjectEntity();
                case EntityType.ObjectExtEntity:
                    return new ObjectExtEntity();
                case EntityType.ObjectGroupEntity:
                    return new ObjectGroupEntity();
                case EntityType.ObjectListEntity:
                    return new ObjectListEntity();
                case EntityType.ObjectTypeEntity:
                    return new ObjectTypeEntity();
                // The code ClientGTSubAccount builds the class ClientGTSubAccountEntity. Because
                // the code name lacks the Entity suffix, searching by class name will not find
                // this case label.
                case EntityType.ClientGTSubAccount:
                    return new ClientGTSubAccountEntity();
                case EntityType.ChatUserInfoEntity:
                    return new ChatUserInfoEntity();
                case EntityType.ChatMessageEntity:
                    return new ChatMessageEntity();
                case EntityType.ClientPersonalMessageEntity:
                    return new ClientPersonalMessageEntity();
                case EntityType.PersonalMessageEntity:
                    return new PersonalMessageEntity();
                case EntityType.ClientMessageEntity:
                    return new ClientMessageEntity();
                case EntityType.ExchangeEntity:
                    return new ExchangeEntity();
                case EntityType.FinInfoEntity:
                    return new FinInfoEntity();
                case EntityType.FinInfoExtEntity:
                    return new FinInfoExtEntity();
                case EntityType.FinInstrumentEntity:
                    return new FinInstrumentEntity();
                case EntityType.MarketBoardEntity:
                    return new MarketBoardEntity();
                case EntityType.MarketEntity:
                    return new MarketEntity();
                case EntityType.OrderBookEntity:
                    return new OrderBookEntity();
                case EntityType.TradePeriodStatusEntity:
                    return new TradePeriodStatusEntity();
                case EntityType.SettleCodeEntity:
                    return new SettleCodeEntity();
                // TradeAggregate and TradeAggregateEntity are two distinct codes that produce two
                // distinct classes, not aliases of one another.
                case EntityType.TradeAggregate:
                    return new TradeAggregate();
                case EntityType.TradeAggregateEntity:
                    return new TradeAggregateEntity();
                case EntityType.AllTradeEntity:
                    return new AllTradeEntity();
                // ClientOrderEntity and OrderEntity are likewise separate codes with separate
                // classes.
                case EntityType.ClientOrderEntity:
                    return new ClientOrderEntity();
                case EntityType.OrderEntity:
                    return new OrderEntity();
                case EntityType.ChartArchiveEntity:
                    return new ChartArchiveEntity();
                case EntityType.ArchiveRequestEntity:
                    return new ArchiveRequestEntity();
                case EntityType.TradeLimitRequestEntity:
                    return new TradeLimitRequestEntity();
                case EntityType.TradeLimitResponseEntity:
                    return new TradeLimitResponseEntity();
                case EntityType.HeartbeatEntity:
                    return new HeartbeatEntity();
                case EntityType.UserCredentialsEntity:
                    return new UserCredentialsEntity();
                // The certificate entity is returned empty. Its X509 property decodes Certificate
                // on first read and keeps the result, so Certificate must be filled before X509 is
                // read, and later changes to Certificate are not reflected in X509.
                case EntityType.ClientCertificateEntity:
                    return new ClientCertificateEntity();
                case EntityType.ClientAccountEntity:
                    return new ClientAccountEntity();
                case EntityType.EnrollCertificateEntity:
                    return new EnrollCertificateEntity();
                case EntityType.UpdateCertificateEntity:
                    return new UpdateCertificateEntity();
                case EntityType.InitFinishedEntity:
                    return new InitFinishedEntity();
                // AllowedOrderParamEntity compares all nine of its Id fields when checking
                // equality without version, unlike the other Allowed entities, which do not
                // override that check.
                case EntityType.AllowedOrderParamEntity:
                    return new AllowedOrderParamEntity();
                case EntityType.AllowedPenaltyTypeEntity:
                    return new AllowedPenaltyTypeEntity();
                case EntityType.AllowedSettleCodeEntity:
                    return new AllowedSettleCodeEntity();
                case EntityType.AllowedPriceControlTypeEntity:
                    return new AllowedPriceControlTypeEntity();
                case EntityType.AllowedDiscountTypeEntity:
                    return new AllowedDiscountTypeEntity();
                case EntityType.DisconnectEntity:
                    return new DisconnectEntity();
                case EntityType.ClientSubAccPositionEntity:
                    return new ClientSubAccPositionEntity();
                // As with ClientGTSubAccount, the code ClientObjectBalanceIdFi lacks the Entity
                // suffix that its class ClientObjectBalanceIdFiEntity carries.
                case EntityType.ClientObjectBalanceIdFi:
                    return new ClientObjectBalanceIdFiEntity();
                case EntityType.ClientMoneyAccountEntity:
                    return new ClientMoneyAccountEntity();
                // ChatGroupEntity has a case here but is not among the types GetTypes appends.
                case EntityType.ChatGroupEntity:
                    return new ChatGroupEntity();
                case EntityType.ChatUserFullInfoRequestEntity:
                    return new ChatUserFullInfoRequestEntity();
                case EntityType.ChatUserFullInfoEntity:
                    return new ChatUserFullInfoEntity();
                case EntityType.ConfirmPersonalMessageEntity:
                    return new ConfirmPersonalMessageEntity();
                // Any code without a case is passed unchanged to parentFactory, and whatever that
                // factory returns, including for a code it does not know, is handed back as is.
                default:
                    // When ClientADFactoryWithSDK wraps this factory, a code passes through three
                    // levels: the SDK cases, then the cases here, then Packer.DefaultADFactory.
                    return parentFactory.Create(type);
            }
        }
    }
}
