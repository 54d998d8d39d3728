/*
 * Builds client orders from instrument and sub-account lookups, numbers and sends them, and sends
 * kills and price edits for orders held by OrdersManager. The current OrderingMode picks the
 * command of a new order when it is built and of a kill when it is sent. A caller creates an order
 * with CreateClientOrderEntity or TryCreateOrder, may adjust it with SetOrderLifeTime, then passes
 * it to SendOrder. The counters are shared by all threads and change only through Interlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Enums;
using Core.Enums.MetricaEnums;
using Core.Model.InvestIdea;
using Core.Services;

namespace Core
{
    /// <summary>
    /// Builds client orders and sends them, their cancels and price edits to the trading front
    /// end. OrderingMode (set by the admin session) picks the command types: an order entered in
    /// a phone session or for a margin call carries its own command.
    /// </summary>
    public class OrderSendManager
    {
        private static readonly OrderSendManager _instance = new OrderSendManager();
        /// <summary>
        /// Starts at 0 each run, so the first order sent gets number 1; each SendOrder takes the
        /// next value.
        /// </summary>
        private static int _clientOrderNum;
        private static int _limitRequestNum;

        public static OrderSendManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Read each time a command is chosen: an order built before a mode change keeps the
        /// command it got, while kills take the mode current when they are sent.
        /// </summary>
        public OrdersSpecialModes OrderingMode { get; set; }

        /// <summary>
        /// Command of a new order in the current ordering mode.
        /// </summary>
        public static CommandType GetNewCommand()
        {
            switch (Instance.OrderingMode)
            {
                case OrdersSpecialModes.PhoneSession: return CommandType.NewPhone;
                case OrdersSpecialModes.MarginCall: return CommandType.NewMargincall;
                default: return CommandType.NEW;
            }
        }

        private static CommandType GetKillCommand()
        {
            switch (Instance.OrderingMode)
            {
                case OrdersSpecialModes.PhoneSession: return CommandType.KillPhone;
                case OrdersSpecialModes.MarginCall: return CommandType.KillMargincall;
                default: return CommandType.KILL;
            }
        }

        public static ClientOrderEntity NewClientOrder()
        {
            return new ClientOrderEntity { IdCommandType = GetNewCommand() };
        }

        public static int GetLimitRequestNum()
        {
            // Each call returns the next number from 1, also under concurrent calls.
            return Interlocked.Increment(ref _limitRequestNum);
        }

        /// <summary>
        /// A new order for the instrument and the sub-account (or trading-place) code; false with
        /// the reason when either is unknown.
        /// </summary>
        public static bool CreateClientOrderEntity(int idFi, OrderType orderType, QuantityType quantityType, string account, out string message, out ClientOrderEntity order, LifeTime lifeTime)
        {
            order = null;
            var instrument = DataStorageShared.FinInstruments[idFi];
            // A null instrument stops here with a message naming the id, and order stays null.
            if (instrument == null)
            {
                message = $"Инструмент {idFi} не найден";
                return false;
            }
            // The code may match either the sub-account code or the trading-place code; if several
            // entries match, the first one found is used.
            var razdel = DataStorageShared.SubAccountRazdels.Values.FirstOrDefault(r => r.CodeSubAccount == account || r.RCode == account);
            if (razdel == null)
            {
                message = $"Счёт {account} не найден";
                return false;
            }
            order = NewClientOrder();
            // Object and board come from the instrument, sub-account and razdel ids from the
            // matched entry; direction, quantity and prices are left for the caller.
            order.IdObject = instrument.IdObject;
            order.IdMarketBoard = instrument.IdMarketBoard;
            order.IdSubAccount = razdel.IdSubAccount;
            order.IdRazdel = razdel.IdRazdel;
            order.IdOrderType = orderType;
            order.IdQuantityType = quantityType;
            order.IdLifeTime = lifeTime;
            message = null;
            return true;
        }

        /// <summary>
        /// An order ready to send: prices[0] is the limit price, prices[1] the stop price.
        /// </summary>
        public static ClientOrderEntity TryCreateOrder(OrderType orderType, OrderDirection direction, int idFi, string subAccountCode, long quantity, double[] prices, bool useLot, LifeTime lifeTime)
        {
            ClientOrderEntity order;
            string message;
            // useLot picks lot or plain quantity; a failed lookup is logged to the send log and
            // gives null.
            if (!CreateClientOrderEntity(idFi, orderType, useLot ? QuantityType.Lot : QuantityType.Qty, subAccountCode, out message, out order, lifeTime))
            {
                LogFileManager.AddInfo("TryCreateOrder: " + message, "send");
                return null;
            }
            order.BuySell = direction;
            order.Quantity = (int)quantity;
            // prices may be null or short: null or empty leaves both prices unset, and one element
            // sets only the limit, e.g. {250.5} gives limit 250.5 and no stop.
            if (prices != null && prices.Length > 0) order.LimitPrice = prices[0];
            if (prices != null && prices.Length > 1) order.StopPrice = prices[1];
            return order;
        }

        public static bool SetOrderLifeTime(LifeTime lifeTime, ClientOrderEntity order, DateTime? withdrawTime = null)
        {
            if (order == null)
                return false;
            order.IdLifeTime = lifeTime;
            // A null order gives false; the withdraw time is only overwritten when one is given.
            if (withdrawTime.HasValue)
                order.WithDrawTime = withdrawTime.Value;
            return true;
        }

        /// <summary>
        /// Numbers the order and sends it; returns its client document number, or null when it
        /// could not be sent.
        /// </summary>
        public static string SendOrder(ClientOrderEntity order, bool userCommand = false, OrderSendFrom sendFrom = OrderSendFrom.Unknown, InvestIdeaModel idea = null, IdeaSendFromType? ideaSendFrom = null)
        {
            var credentials = ConnectionManager.Instance.UserCredentials;
            // The number is taken at send time, so sending the same order object again gives it a
            // new number and document number.
            order.ClientOrderNum = (uint)Interlocked.Increment(ref _clientOrderNum);
            // Built from the credentials' order prefix, or an empty prefix when there are no
            // credentials, plus the number.
            order.ClientNumEDocument = Templates.TextOrder.CreateClientNumEDocument(credentials == null ? string.Empty : credentials.OrderPrefix, order.ClientOrderNum);
            // An order built without a command gets the one for the current mode.
            if (order.IdCommandType == CommandType.Unknown)
                order.IdCommandType = GetNewCommand();
            order.SignTime = ConnectionManager.Instance.GetServerTime();
            var sent = ConnectionManager.Instance.SendPacket(order, FrontEndType.Trade);
            LogFileManager.AddInfo($"SendOrder {order.ClientNumEDocument} {order.IdCommandType} {order.BuySell} {order.Quantity}@{order.LimitPrice} user={userCommand} from={sendFrom} sent={sent}", "send");
            // Only user commands are tracked, together with the send result, so failed sends are
            // tracked too.
            if (userCommand)
                TorlafenMetricaService.Instance.TrackOrder(order, sendFrom, sent, idea, ideaSendFrom);
            // Null means SendPacket reported failure; the order still keeps the number it was
            // given.
            return sent ? order.ClientNumEDocument : null;
        }

        private static ClientOrderEntity CommandFor(OrderEntity order, CommandType command)
        {
            var request = new ClientOrderEntity();
            // The stored order is copied into a new request; the command is replaced, and
            // NumEDocument is set from the stored order after the copy.
            request.Copy(order);
            request.IdCommandType = command;
            request.NumEDocument = order.NumEDocument;
            return request;
        }

        public static bool CancelOrder(long numEDocument, bool userCommand, string reason)
        {
            var order = OrdersManager.Instance[numEDocument];
            // An unknown document number gives false.
            return order != null && CancelOrder(order, userCommand, reason);
        }

        public static bool CancelOrder(OrderEntityEx order, bool userCommand, string reason)
        {
            // Inactive orders are not sent and give false; active ones are logged with the reason
            // before the kill goes out.
            if (!order.IsActive())
                return false;
            LogFileManager.AddInfo($"CancelOrder {order.NumEDocument} user={userCommand}: {reason}", "send");
            return ConnectionManager.Instance.SendPacket(CommandFor(order, GetKillCommand()), FrontEndType.Trade);
        }

        public static void CancelOrders(IEnumerable<OrderEntityEx> orders, bool userCommand, Func<OrderEntityEx, string> reason)
        {
            // The reason is built per order; each result is ignored, so one failed kill does not
            // stop the rest.
            foreach (var order in orders)
                CancelOrder(order, userCommand, reason(order));
        }

        public static bool IsOrderKillable(long numEDocument)
        {
            var order = OrdersManager.Instance[numEDocument];
            return order != null && order.IsActive();
        }

        public static bool AllowEditOrderPrice(long numEDocument)
        {
            var order = OrdersManager.Instance[numEDocument];
            // Market orders can't have their price edited, and inactive orders can't be edited at
            // all.
            return order != null && order.IsActive() && order.IdOrderType != OrderType.Market;
        }

        /// <summary>
        /// Moves an active order to a new limit price (EDIT command).
        /// </summary>
        public static bool EditOrderPrice(long numEDocument, double price, bool userCommand, OrderSendFrom sendFrom)
        {
            var order = OrdersManager.Instance[numEDocument];
            if (order == null || !AllowEditOrderPrice(numEDocument))
                return false;
            var edit = CommandFor(order, CommandType.EDIT);
            // Only the limit price changes; the stop price and the other fields stay as copied
            // from the stored order.
            edit.LimitPrice = price;
            LogFileManager.AddInfo($"EditOrderPrice {numEDocument} -> {price} user={userCommand} from={sendFrom}", "send");
            return ConnectionManager.Instance.SendPacket(edit, FrontEndType.Trade);
        }
    }
}
