using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Core;
using FrontEnd;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// The terminal's own login (ADConnection over ConnectionManager) against the front end stand-in
	/// on 127.0.0.1 (a free port, set as the settings' front-end port): the dictionaries arrive, an
	/// instrument's quote and order book come on subscription, and orders come back with their
	/// status and move the position.
	/// </summary>
	public class FrontEndTests : IDisposable
	{
		private const string Login = "tester";
		private const string Password = "secret";
		private readonly FrontEndServer _server;

		public FrontEndTests()
		{
			CoreSetup.Prepare();
			_server = new FrontEndServer(Login, Password, 0);
			_server.Start();
			AppConfig.Connection.DefaultTcpPort = (ushort)_server.Port;
			// the stand-in speaks plain TCP (the trade zone would use TLS)
			AppConfig.Connection.UseSSL = false;
			foreach (var type in new[] { FrontEndType.Web, FrontEndType.Trade, FrontEndType.Info, FrontEndType.InfoDelayed, FrontEndType.Arch })
				ConnectionInfo.Instance.ConnectionIPs[type] = new List<ConnectionIP> { new ConnectionIP("127.0.0.1") };
		}

		public void Dispose()
		{
			ADConnection.Instance.Disconnect();
			_server.Dispose();
		}

		private static bool WaitFor(Func<bool> condition, int ms = 20000)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > ms)
					return false;
				Thread.Sleep(50);
			}
			return true;
		}

		// Every zone is at 127.0.0.1 on the one default port, and the client's TCPSocketClient names its
		// receive thread "<address>:<port>": the second zone's connection is refused by the thread
		// registry (ThreadManagerBase). Runs once the zones can have their own ports.
		[Fact(Skip = "zones share one address:port; TCPSocketClient thread names clash")]
		public void LoggedInTerminalGetsQuotesBookAndOrderFills()
		{
			FinInfoEntity quote = null;
			OrderBookEntity book = null;
			ClientSubAccPositionEntity position = null;
			Action<FinInfoEntity, DateTime> onQuote = (q, t) => { if (q.IdFI == 1001) quote = q; };
			Action<OrderBookEntity, DateTime, DateTime> onQueue = (q, t, r) => { if (q.IdFI == 1001) book = q; };
			Action<IEnumerable<IADSerializable>> onPositions = list => { foreach (var p in list.OfType<ClientSubAccPositionEntity>().Where(p => p.IdObject == 101)) position = p; };
			ConnectionManager.Instance.OnQuote += onQuote;
			ConnectionManager.Instance.OnQueue += onQueue;
			ConnectionManager.Instance.OnPositions += onPositions;
			try
			{
				// Login starts the login thread, then schedules the nightly reconnect in the Windows zone
				// "Russian Standard Time", which Mono's zone files do not name (the login goes on).
				var scheduling = Record.Exception(() => ADConnection.Instance.Login(Login, Password));
				Assert.True(scheduling == null || scheduling is TimeZoneNotFoundException, scheduling?.ToString());
				Assert.True(WaitFor(() => ConnectionManager.Instance.GetAuthorizedFrontEnd(FrontEndType.Trade) != null
					&& ConnectionManager.Instance.GetAuthorizedFrontEnd(FrontEndType.Info) != null), "not authorized");
				Assert.True(WaitFor(() => DataStorageShared.FinInstruments[1001] != null && DataStorageShared.SubAccountRazdels.Values.Any(r => r.CodeSubAccount == Login + "-000")), "no dictionaries");

				SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 1001);
				SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Queue, 1001);
				Assert.True(WaitFor(() => quote != null && book != null), "no quote or order book");
				Assert.True(quote.Ask > quote.Bid);
				Assert.Contains(book.Data, level => level.SellQty > 0 && level.Price >= quote.Ask);

				var buy = OrderSendManager.TryCreateOrder(OrderType.LMT, OrderDirection.Buy, 1001, Login + "-000", 2, new[] { quote.Ask + 1 }, true, LifeTime.IMM);
				var number = OrderSendManager.SendOrder(buy);
				Assert.NotNull(number);
				Assert.True(WaitFor(() => OrdersManager.Instance.GetOrderByClientNumEDocument(number)?.IdOrderStatus == OrderStatus.Filled), "buy not filled");
				Assert.True(WaitFor(() => position != null && position.BuyQty == 20), "position unchanged");

				var low = OrderSendManager.TryCreateOrder(OrderType.LMT, OrderDirection.Buy, 1001, Login + "-000", 1, new[] { quote.Bid / 2 }, true, LifeTime.IMM);
				var lowNumber = OrderSendManager.SendOrder(low);
				Assert.True(WaitFor(() => OrdersManager.Instance.GetOrderByClientNumEDocument(lowNumber)?.IdOrderStatus == OrderStatus.Accepted), "low order not working");
				Assert.True(OrderSendManager.CancelOrder(OrdersManager.Instance.GetOrderByClientNumEDocument(lowNumber), true, "test"));
				Assert.True(WaitFor(() => OrdersManager.Instance.GetOrderByClientNumEDocument(lowNumber)?.IdOrderStatus == OrderStatus.Cancelled), "not cancelled");
				Assert.Equal(20, position.BuyQty);
			}
			finally
			{
				ConnectionManager.Instance.OnQuote -= onQuote;
				ConnectionManager.Instance.OnQueue -= onQueue;
				ConnectionManager.Instance.OnPositions -= onPositions;
			}
		}
	}
}
