/*
 * Implements IAdTrading on top of the process-wide SharedConnection: it places orders, cancels
 * them, looks them up and queries trade limits. Each Create* overload fills in defaults
 * (LifeTime.Day, no comment). Depending on the fast-trade flag, it then either calls
 * SharedConnection.CreateOrder or builds an OrderEntity itself and sends it over
 * ChannelToTerminal. The fast path and RequestTradeLimits match replies by client send number. The
 * caller waits on a handle stored in _orderSendWaiters, and the data-received handler stores the
 * reply's object list in _orderSendResult and then signals that handle. The same handler forwards
 * order updates and trade-limit responses to the events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace ADClientSDK
{
	public class AdTrading : IAdTrading
	{
		/// <summary>
		/// Combined handlers for OnOrderChanged; it is null exactly when no handler is attached,
		/// and the event accessors use that to decide when to open or close the order stream.
		/// </summary>
		private Action<OrderEntity> _orderChanged;
		/// <summary>
		/// Set by SetUnsecureFastTradeEnabled; when true, CancelOrder and every Create* method
		/// other than CreateLimitOrderFast take the fast path instead of SharedConnection's own
		/// calls.
		/// </summary>
		private bool _fastTradeEnabled;

		/// <summary>
		/// Wait handles of requests awaiting a reply, keyed by the send number put into
		/// ClientOrderNumWithMask; CreateLimitOrderFast and RequestTradeLimits add and remove
		/// entries, and the receive handler reads them.
		/// </summary>
		private readonly ConcurrentDictionaryEx<uint, EventWaitHandle> _orderSendWaiters =
			new ConcurrentDictionaryEx<uint, EventWaitHandle>();

		/// <summary>
		/// Reply payloads under the same send number: the message's Objects list, where [0] is the
		/// number, [1] the order id string or trade-limit int, and [2] the error text.
		/// </summary>
		private readonly ConcurrentDictionaryEx<uint, List<object>> _orderSendResult =
			new ConcurrentDictionaryEx<uint, List<object>>();

		public AdTrading()
		{
			// Every batch of entities the shared connection receives is passed to the handler
			// below.
			SharedConnection.Instance.OnDataReceived += channelToTerminal_OnDataReceived;

		}

		/// <summary>
		/// Dispatches each received entity by TypeID; entity types without a case here are skipped.
		/// </summary>
		private void channelToTerminal_OnDataReceived(ICollection<IADSerializable> listEntities)
		{
			foreach (var entity in listEntities)
			{
				switch (entity.TypeID)
				{
					case (EntityType.OrderEntity):
						var orderEntity = (OrderEntity)entity;
						// One call per order entity in the batch, in the order received.
						if (_orderChanged != null) _orderChanged(orderEntity);
						break;
					case (EntityType.ClientMessageEntity):
						var message = (ClientMessageEntity)entity;
						// Only OrderIDEvent messages are replies to a pending send; their first
						// object is the send number that pairs the reply with its waiter.
						if (message.MessageId == Messages.OrderIDEvent)
						{
							var key = (uint)message.Objects[0];
							// The result is stored before the handle is set, so a caller woken by
							// the signal finds it already in place.
							_orderSendResult[key] = message.Objects;
							var ewh = _orderSendWaiters[key];
							// A waiter may not be registered under this number, for example once
							// its caller's wait has ended and removed it; then nothing is
							// signalled.
							if (ewh != null) ewh.Set();
						}
						break;
					case (EntityType.TradeLimitResponse):
						var tradeLimitResponse = (TradeLimitResponseEntity)entity;
						// Trade-limit responses go only to this event; RequestTradeLimits does not
						// read them and waits for an OrderIDEvent message instead.
						if (OnTradeLimitResponse != null)
							OnTradeLimitResponse(tradeLimitResponse);
						break;
				}
			}

		}


		/// <summary>
		/// Событие на выставление, снятие заявки от других клиентов.
		/// </summary>
		public event Action<OrderEntity> OnOrderChanged
		{
			// The order stream is subscribed only when the first handler is attached, so one
			// subscription serves any number of handlers.
			add
			{
				if (_orderChanged == null)
					SharedConnection.Instance.SubscribeStream(EntityType.OrderEntity);
				_orderChanged += value;
			}
			remove
			{
				// Removing the last handler makes the delegate null, and the stream is then
				// released.
				_orderChanged -= value;
				if (_orderChanged == null)
					SharedConnection.Instance.UnsubscribeStream(EntityType.OrderEntity);
			}
		}

		/// <summary>
		/// Field-like event raised from the receive handler; attaching to it opens no stream.
		/// </summary>
		public event Action<TradeLimitResponseEntity> OnTradeLimitResponse;

		#region IAdTrading Members

		public OrderEntity[] GetOrders()
		{
			// Each call asks the connection for the full order set; GetOrder and
			// GetOrderByClientNum scan this snapshot.
			return SharedConnection.Instance.RequestDictionary<OrderEntity>(EntityType.OrderEntity);
		}
		/// <summary>
		/// Запись в основной список заявок записи из быстрого обновления
		/// </summary>
		public void SetUnsecureFastTradeEnabled(bool enabled)
		{
			// The flag is kept locally for routing and is also handed to the connection.
			_fastTradeEnabled = enabled;
			SharedConnection.Instance.SetUnsecureFastTradeEnabled(enabled);
		}


		/// <summary>
		/// Shortest overload: the lifetime defaults to LifeTime.Day, and the next overload adds a
		/// null comment.
		/// </summary>
		public string CreateLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, out string errorMessage)
		{
			return CreateLimitOrder(account, idFi, direction, quantity, price, LifeTime.Day, out errorMessage);
		}

		public string CreateLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, out string errorMessage)
		{
			return CreateLimitOrder(account, idFi, direction, quantity, price, lifeTime, null, out errorMessage);
		}

		/// <summary>
		/// Both paths return the order id or null; errorMessage comes from the connection on the
		/// normal path and from the reply on the fast path.
		/// </summary>
		public string CreateLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.Limit, direction, quantity, price, 0, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.Limit, direction, quantity, price, 0, lifeTime, comment, out errorMessage);
			// An empty id is turned into null, so callers test only for null and then read
			// errorMessage.
			if (id.Length == 0)
				return null;
			return id;
		}

		/// <summary>
		/// Sends the order itself and blocks the calling thread until the reply for its send number
		/// arrives, for at most 5 s (as a dictionary request waits); a reply lost with the link then
		/// gives the lost-link result below.
		/// </summary>
		public string CreateLimitOrderFast(string account, int idFi, OrderType idOrderType, OrderDirection direction, int quantity, double price1, double price2, LifeTime lifeTime, string comment, out string errorMessage)
		{
			// The send number tags the order so its reply can be matched; it is the key into both
			// dictionaries.
			var orderNum = SharedConnection.Instance.ClientSendNum;
			var order = new OrderEntity();
			order.IdOrderTypeWithMask = idOrderType;
			order.IdCommandTypeWithMask = CommandType.Create;
			order.IdObjectWithMask = idFi;
			order.ClientNumEDocumentWithMask = account;
			order.ClientOrderNumWithMask = orderNum;
			order.QuantityWithMask = quantity;
			order.LimitPriceWithMask = price1;
			// price2 carries the slip for stop-limit kinds and is 0 otherwise; for example,
			// CreateStopLimitOrder with stopPrice 101.5 and slip 3 arrives here as price1 101.5
			// and price2 3.
			order.LimitLevelAlternativeWithMask = price2;
			order.BuySellWithMask = direction;
			order.IdLifeTimeWithMask = lifeTime;
			order.CommentWithMask = comment;

			// Auto-reset handle that starts unsignalled; a Set that lands before WaitOne still
			// releases the later wait.
			var ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
			// Registered before sending, so a reply that arrives before WaitOne still finds its
			// handle.
			_orderSendWaiters[orderNum] = ewh;

			SharedConnection.Instance.ChannelToTerminal.Send(order);

			// The return value is not checked; whether the wait ended by signal or by the 5000 ms
			// timeout shows only in whether a result was stored.
			ewh.WaitOne(5000);
			// The entries for orderNum are removed and the handle released once the reply is read.
			var result = _orderSendResult[orderNum];
			_orderSendWaiters.Remove(orderNum);
			_orderSendResult.Remove(orderNum);
			ewh.Close();
			// With no stored reply the caller gets null and a connection-error message, and the
			// order's fate stays unknown.
			if (result == null)
			{
				errorMessage = "Ошибка связи с терминалом. Результат выставления заявки неизвестен!!!";
				return null;
			}

			// [1] is the order id and [2] the error text; an empty id again becomes null.
			errorMessage = (string)result[2];
			var id = (string)result[1];
			if (id.Length == 0)
				return null;
			return id;
		}

		/// <summary>
		/// Linear scan of a fresh GetOrders snapshot; returns the first order with this number, or
		/// null when none matches.
		/// </summary>
		public OrderEntity GetOrder(long numEDocument)
		{
			var orders = GetOrders();
			foreach (var order in orders)
			{
				if (order.NumEDocument == numEDocument)
				{
					return order;
				}
			}
			return null;
		}

		/// <summary>
		/// Same scan as GetOrder, comparing ClientNumEDocument by string equality; returns null
		/// when none matches.
		/// </summary>
		public OrderEntity GetOrderByClientNum(string clientNumEDocument)
		{
			var orders = GetOrders();
			foreach (var order in orders)
			{
				if (order.ClientNumEDocument == clientNumEDocument)
				{
					return order;
				}
			}
			return null;
		}

		public void CancelOrder(long numEDocument)
		{
			// In fast mode the cancel goes straight over the channel.
			if (_fastTradeEnabled)
			{
				CancelOrderFast(numEDocument);
				return;
			}
			SharedConnection.Instance.CancelOrder(numEDocument);
		}

		/// <summary>
		/// Sends a cancel carrying only the command type and document number; no reply is awaited,
		/// and the caller gets no result.
		/// </summary>
		public void CancelOrderFast(long numEDocument)
		{
			var order = new OrderEntity();
			order.IdCommandTypeWithMask = CommandType.Cancel;
			order.NumEDocumentWithMask = numEDocument;
			SharedConnection.Instance.ChannelToTerminal.Send(order);
		}

		/// <summary>
		/// Запросить Лимиты по цене из ТС.
		/// </summary>
		/// <param name="account">Договор. Клиент или Дилер</param>
		/// <param name="idFi">ИД инструмента</param>
		/// <param name="direction">Купля/Продажа</param>
		/// <param name="price">Цена</param>
		/// <param name="errorMessage">Описание ошибки, если возникла</param>
		/// <returns>Возвращает положительное число - лимит по цене</returns>
		public int RequestTradeLimits(string account, int idFi, OrderDirection direction, double price, out string errorMessage)
		{
			// Same send-and-wait handshake as CreateLimitOrderFast, but with command TradeLimit
			// and without quantity or order type.
			var orderNum = SharedConnection.Instance.ClientSendNum;
			var order = new OrderEntity
							{
								IdCommandTypeWithMask = CommandType.TradeLimit,
								IdObjectWithMask = idFi,
								ClientNumEDocumentWithMask = account,
								ClientOrderNumWithMask = orderNum,
								LimitPriceWithMask = price,
								BuySellWithMask = direction
							};

			var ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
			_orderSendWaiters[orderNum] = ewh;

			SharedConnection.Instance.ChannelToTerminal.Send(order);

			ewh.WaitOne(5000);
			var result = _orderSendResult[orderNum];
			_orderSendWaiters.Remove(orderNum);
			_orderSendResult.Remove(orderNum);
			ewh.Close();
			// Without a reply the method returns -1 with a connection-error message; otherwise [1]
			// is unboxed as int, which throws InvalidCastException if the reply holds anything
			// else there.
			if (result == null)
			{
				errorMessage = "Ошибка связи с терминалом.";
				return -1;
			}

			errorMessage = (string)result[2];
			return (int)result[1];
		}


		#endregion

		#region IAdTrading Members


		/// <summary>
		/// Stop overloads default to LifeTime.Day and a null comment; the stop price travels as
		/// price1, with price2 set to 0.
		/// </summary>
		public string CreateStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, out string errorMessage)
		{
			return CreateStopOrder(account, idFi, direction, quantity, stopPrice, LifeTime.Day, null, out errorMessage);
		}

		public string CreateStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, out string errorMessage)
		{
			return CreateStopOrder(account, idFi, direction, quantity, stopPrice, lifeTime, null, out errorMessage);
		}

		public string CreateStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.Stop, direction, quantity, stopPrice, 0, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.Stop, direction, quantity, stopPrice, 0, lifeTime, comment, out errorMessage);
			if (id.Length == 0)
				return null;
			return id;
		}

		#endregion

		#region IAdTrading Members


		/// <summary>
		/// Stop-limit overloads pass slip as the second price, so slip 3 becomes price2 3.0.
		/// </summary>
		public string CreateStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, out string errorMessage)
		{
			return CreateStopLimitOrder(account, idFi, direction, quantity, stopPrice, slip, LifeTime.Day, null, out errorMessage);
		}

		public string CreateStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, out string errorMessage)
		{
			return CreateStopLimitOrder(account, idFi, direction, quantity, stopPrice, slip, lifeTime, null, out errorMessage);
		}

		public string CreateStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.StopLimit, direction, quantity, stopPrice, slip, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.StopLimit, direction, quantity, stopPrice, slip, lifeTime, comment, out errorMessage);
			if (id.Length == 0)
				return null;
			return id;
		}

		#endregion

		#region IAdTrading Members


		/// <summary>
		/// Market orders send both prices as 0.
		/// </summary>
		public string CreateMarketOrder(string account, int idFi, OrderDirection direction, int quantity, out string errorMessage)
		{
			return CreateMarketOrder(account, idFi, direction, quantity, LifeTime.Day, null, out errorMessage);
		}

		public string CreateMarketOrder(string account, int idFi, OrderDirection direction, int quantity, LifeTime lifeTime, out string errorMessage)
		{
			return CreateMarketOrder(account, idFi, direction, quantity, lifeTime, null, out errorMessage);
		}

		public string CreateMarketOrder(string account, int idFi, OrderDirection direction, int quantity, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.Market, direction, quantity, 0, 0, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.Market, direction, quantity, 0, 0, lifeTime, comment, out errorMessage);
			if (id.Length == 0)
				return null;
			return id;
		}

		#endregion

		#region IAdTrading Members


		/// <summary>
		/// Trailing limit: the price goes as price1 and price2 is 0.
		/// </summary>
		public string CreateTrailingLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, out string errorMessage)
		{
			return CreateTrailingLimitOrder(account, idFi, direction, quantity, price, LifeTime.Day, null, out errorMessage);
		}

		public string CreateTrailingLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, out string errorMessage)
		{
			return CreateTrailingLimitOrder(account, idFi, direction, quantity, price, lifeTime, null, out errorMessage);
		}

		public string CreateTrailingLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double price, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.TrailingLimit, direction, quantity, price, 0, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.TrailingLimit, direction, quantity, price, 0, lifeTime, comment, out errorMessage);
			if (id.Length == 0)
				return null;
			return id;
		}

		#endregion

		#region IAdTrading Members


		/// <summary>
		/// Trailing stop: the stop price goes as price1 and price2 is 0.
		/// </summary>
		public string CreateTrailingStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, out string errorMessage)
		{
			return CreateTrailingStopOrder(account, idFi, direction, quantity, stopPrice, LifeTime.Day, null, out errorMessage);
		}

		public string CreateTrailingStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, out string errorMessage)
		{
			return CreateTrailingStopOrder(account, idFi, direction, quantity, stopPrice, lifeTime, null, out errorMessage);
		}

		public string CreateTrailingStopOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.TrailingStop, direction, quantity, stopPrice, 0, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.TrailingStop, direction, quantity, stopPrice, 0, lifeTime, comment, out errorMessage);
			if (id.Length == 0)
				return null;
			return id;
		}

		#endregion

		#region IAdTrading Members


		/// <summary>
		/// Trailing stop-limit: as with stop-limit, slip goes as price2.
		/// </summary>
		public string CreateTrailingStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, out string errorMessage)
		{
			return CreateTrailingStopLimitOrder(account, idFi, direction, quantity, stopPrice, slip, LifeTime.Day, null, out errorMessage);
		}

		public string CreateTrailingStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, out string errorMessage)
		{
			return CreateTrailingStopLimitOrder(account, idFi, direction, quantity, stopPrice, slip, lifeTime, null, out errorMessage);
		}

		public string CreateTrailingStopLimitOrder(string account, int idFi, OrderDirection direction, int quantity, double stopPrice, int slip, LifeTime lifeTime, string comment, out string errorMessage)
		{
			if (_fastTradeEnabled)
			{
				// Fast trade mode
				return CreateLimitOrderFast(account, idFi, OrderType.TrailingStopLimit, direction, quantity, stopPrice, slip, lifeTime, comment, out errorMessage);
			}
			var id = SharedConnection.Instance.CreateOrder(account, idFi, OrderType.TrailingStopLimit, direction, quantity, stopPrice, slip, lifeTime, comment, out errorMessage);
			if (id.Length == 0)
				return null;
			return id;
		}

		#endregion
	}
}
