/*
 * Turns a robot's signal into a broker recommendation sent to the trade front end, or into a plain
 * chat message when the order type carries no price worth recommending. SendRecommendation checks
 * the signal text and order type, then builds a trial order through the order manager to get
 * checked prices, quantity and board, and copies them into the recommendation packet.
 * CancelRecommendation and SendMessage report through chat, addressed to the current user's own
 * chat identity.
 */
namespace MTS
{
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;
    using Core;
    using Core.Managers.ChatManager;
    using System.Collections.ObjectModel;
    using System.Linq;
    using TA.Script;

    public class BrokerReportSender
    {
        /// <summary>
        /// A RealOrderManager; the order it returns only supplies prices, quantity, lifetime, order
        /// type and board for the recommendation.
        /// </summary>
        private readonly IOrderManager orderManager;

        private readonly ReadOnlyCollection<OrderType> typesForRecommendation;

        /// <summary>
        /// Orders are made as the real robots make them; a recommendation carries a limit or a
        /// stop price, so only limit and stop orders are recommended.
        /// </summary>
        public BrokerReportSender()
        {
            this.orderManager = new RealOrderManager();
            this.typesForRecommendation = new ReadOnlyCollection<OrderType>(new[] { OrderType.Limit, OrderType.Stop });
        }

        /// <summary>
        /// A signal without a text comment produces nothing, because the comment is the body of
        /// both the recommendation and the chat message.
        /// </summary>
        public void SendRecommendation(SignalPoint signalPoint, OrderDirection orderDirection, OrderType ordType, LifeTime lifeTime, AdsSecurity tradingSecurity, double additionalPrice, int idSubAccount)
        {
            if (string.IsNullOrWhiteSpace(signalPoint.SignalTextComment))
            {
                return;
            }

            // For any order type other than limit and stop, only the comment text goes out, as a
            // chat message.
            if (!this.typesForRecommendation.Contains(ordType))
            {
                this.SendMessage(signalPoint.SignalTextComment);
                return;
            }

            // CreateOrder returns null when size is zero, price is not positive or the security is
            // not initialised, and then no recommendation is sent.
            ClientOrderEntity order = this.CreateOrder(signalPoint, orderDirection, ordType, lifeTime, tradingSecurity, additionalPrice, idSubAccount);
            if (order == null)
            {
                return;
            }

            System.DateTime serverTime = Core.ConnectionManager.Instance.GetServerTime();
            var recommendation = new BrokerRecommendationEntity();
            recommendation.AcceptTime = serverTime;
            recommendation.BuySell = orderDirection;
            recommendation.Comment = signalPoint.SignalTextComment;
            recommendation.Flags = BrokerRecommendationFlags.None;
            // Exit is checked after Enter, so an action listed in both sets ends with the Exit
            // flag, and one in neither keeps None.
            if (SignalPoint.EnterActions.Contains(signalPoint.ActionType))
            {
                recommendation.Flags = BrokerRecommendationFlags.Enter;
            }

            if (SignalPoint.ExitActions.Contains(signalPoint.ActionType))
            {
                recommendation.Flags = BrokerRecommendationFlags.Exit;
            }

            recommendation.IdChatGroup = 0;
            recommendation.IdFi = tradingSecurity.IdFI;
            recommendation.IdLifeTime = order.IdLifeTime;
            recommendation.IdOrderType = order.IdOrderType;
            // Stop and enter-stop actions recommend the order's stop price; every other action
            // recommends its limit price.
            recommendation.Price = (SignalPoint.StopActions.Union(SignalPoint.EnterStopActions).Contains(signalPoint.ActionType) ? order.StopPrice : order.LimitPrice);
            recommendation.Quantity = order.Quantity;
            recommendation.IdMarketBoard = order.IdMarketBoard;
            // The sub-account here is read from the signal's robot; the order above was built with
            // the idSubAccount argument.
            recommendation.IdSubAccount = signalPoint.MTS.IdSubAccount;
            recommendation.IdQuantityType = QuantityType.InLots;
            this.SendRecommendation(recommendation);
        }

        /// <summary>
        /// Sends the cancellation at most once per signal, because the notified flag is set after
        /// the message and later calls skip it. The text is the signal comment with the Russian
        /// word for "signal" replaced by the phrase for "signal cancellation".
        /// </summary>
        internal void CancelRecommendation(SignalPoint signalPoint)
        {
            if (!signalPoint.OrderCancelledNotified)
            {
                SendMessage(signalPoint.SignalTextComment.Replace("Сигнал", "Отмена сигнала"));
                signalPoint.OrderCancelledNotified = true;
            }
        }

        private void SendRecommendation(BrokerRecommendationEntity newRecommendation)
        {
            Core.ConnectionManager.Instance.SendPacket(newRecommendation, FrontEndType.Trade);
        }

        /// <summary>
        /// Blank messages are dropped. Each message goes to group 0 with the current chat user as
        /// both sender and recipient, and is sent to the arbitrage back end rather than the trade
        /// front end.
        /// </summary>
        internal void SendMessage(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            ChatMessageEntity chatMessageEntity = new ChatMessageEntity();
            chatMessageEntity.Text = message;
            chatMessageEntity.IdSender = ChatManager.Instance.MyInfo.IdChatUser;
            chatMessageEntity.SenderNickname = ChatManager.Instance.MyInfo.NickName;
            chatMessageEntity.IdChatGroup = 0;
            chatMessageEntity.IdRecipient = ChatManager.Instance.MyInfo.IdChatUser;
            chatMessageEntity.RecipientNickname = ChatManager.Instance.MyInfo.NickName;
            Core.ConnectionManager.Instance.SendPacket(chatMessageEntity, FrontEndType.BackEndArbitrageServer);
        }

        /// <summary>
        /// Returns null unless the signal has a nonzero size and a positive order price and the
        /// security is initialised.
        /// </summary>
        private ClientOrderEntity CreateOrder(SignalPoint signal, OrderDirection orderDirection, OrderType ordType, LifeTime lifeTime, AdsSecurity tradingSecurity, double additionalPrice, int idSubAccount)
        {
            ClientOrderEntity order = null;
            if (signal.OperationSize != 0
                && signal.OrderPrice > 0
                && tradingSecurity.WasInited)
            {
                // The signal's own additional price overrides the argument and is rounded to the
                // security's price step.
                if (signal.PriceAdditional.HasValue)
                {
                    additionalPrice = ADUtils.Round(signal.PriceAdditional.Value, tradingSecurity.PriceStep);
                }

                // Quantity is the signal size divided by the lot size, so 100 units with a lot of
                // 10 become 10 lots. Prices are passed with the order price first and the
                // additional price second.
                order = orderManager.TryCreateOrder(
                    ordType,
                    orderDirection,
                    tradingSecurity.IdFI,
                    idSubAccount,
                    signal.OperationSize / tradingSecurity.LotSize,
                    new double[]
                    {
                        signal.OrderPrice,
                        additionalPrice
                    },
                    true,
                    lifeTime);
            }
            return order;
        }
    }
}
