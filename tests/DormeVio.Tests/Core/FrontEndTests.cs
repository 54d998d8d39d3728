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
	[Xunit.Collection("Front end")]
	public class FrontEndTests : IDisposable
	{
		private const string Login = "tester";
		private const string Password = "secret";
		private FrontEndServer _server;

		public FrontEndTests()
		{
			CoreSetup.Prepare();
			_server = new FrontEndServer(Login, Password, 0);
			_server.Start();
			AppConfig.Connection.DefaultTcpPort = (ushort)_server.Port;
			// the stand-in speaks plain TCP (the trade zone would use TLS)
			AppConfig.Connection.UseSSL = false;
			// Every zone at 127.0.0.1 on the one port. The client names a connection's receive thread
			// "<host>:<port>" and refuses a second thread of a name, so each zone's host is another
			// spelling of 127.0.0.1.
			var hosts = new Dictionary<FrontEndType, string>
			{
				{ FrontEndType.Web, "127.0.0.1" }, { FrontEndType.Trade, "127.1" }, { FrontEndType.Info, "127.0.1" },
				{ FrontEndType.InfoDelayed, "127.0.1" }, { FrontEndType.Arch, "2130706433" },
			};
			foreach (var host in hosts)
				ConnectionInfo.Instance.ConnectionIPs[host.Key] = new List<ConnectionIP> { new ConnectionIP(host.Value) };
		}

		public void Dispose()
		{
			ADConnection.Instance.Disconnect();
			DormeVio.Tests.GUI.SignedInTerminal.AfterSignOut();
			_server.Dispose();
			// The login's logging started LogFileManager's queue writer (a loop until Stop); it ends
			// here, long before the runner unloads the domain (see CommonSetup).
			LogFileManager.Instance.Stop();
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

		private static void SignIn(string password)
		{
			Assert.NotNull(ADConnection.Instance);
			var request = new AuthenticationRequestEntity
			{
				ClientIp = "unknown", Login = Login, Password = password, ClientVersion = "1.0", DeveloperCode = "0_DEVELOPER-CODE-PLACEHOLDER",
				ProtocolVersion = ConnectionManager.Instance.GetProtocolVersion(), OsVersion = "10.0", OsType = OsType.Windows, CryptoType = CryptoType.Standard,
				CpuType = "x86", ClientType = ClientType.ElteRex, LocalTime = DateTime.Now, HomeDir = ApplicationPaths.Bin, FilesDir = ApplicationPaths.ElteRexDataFolder,
				UserName = Environment.UserName, DeviceModel = "test",
			};
			ConnectionManager.Instance.Authorize(ConnectionInfo.Instance.ConnectionIPs[FrontEndType.Web], request, false);
		}

		private static bool ZonesAuthorized()
		{
			return new[] { FrontEndType.Trade, FrontEndType.Info, FrontEndType.Arch }.All(zone => ConnectionManager.Instance.GetAuthorizedFrontEnd(zone) != null);
		}

		[Fact]
		public void RightPasswordAfterWrongOneSignsInAtOnce()
		{
			UserCredentialsEntity refused = null;
			Action<UserCredentialsEntity> onCredentials = c => { if (c.MessageId != Messages.Ok) refused = c; };
			ConnectionManager.Instance.OnUserCredentials += onCredentials;
			try
			{
				SignIn("wrong");
				Assert.True(WaitFor(() => refused != null), "wrong password not refused");
				// the refused web link is still up: the new sign-in must not wait for it to time out (60 s)
				SignIn(Password);
				Assert.True(WaitFor(ZonesAuthorized, 10000), "not signed in after the refusal");
			}
			finally
			{
				ConnectionManager.Instance.OnUserCredentials -= onCredentials;
			}
		}

		// A program on this machine (the client SDK over the terminal's pipe) is let in with the
		// signed-in user's login and password only.
		[Fact]
		public void SdkAuthorizationTakesOnlyTheSignedInUsersPassword()
		{
			SignIn(Password);
			Assert.True(WaitFor(ZonesAuthorized), "not authorized");
			string message, key;
			Assert.False(new ClientConnection().AuthorizeConnection(Login, "wrong", out message, out key));
			Assert.True(new ClientConnection().AuthorizeConnection(Login, Password, out message, out key));
		}

		// Disconnect returns once the teardown has run (the settings' clearing of the dictionaries
		// follows it at once).
		[Fact]
		public void DisconnectReturnsSignedOut()
		{
			SignIn(Password);
			Assert.True(WaitFor(() => ZonesAuthorized() && ADConnection.Instance.Status != LogicConnectionStatus.LoggedOff), "status " + ADConnection.Instance.Status);
			ADConnection.Instance.Disconnect();
			Assert.Equal(LogicConnectionStatus.LoggedOff, ADConnection.Instance.Status);
		}

		// Настройки > Очистить справочники: signed out, the terminal clears its dictionaries and tells
		// every listener; the next sign-in brings them back.
		[Fact]
		public void ClearedDictionariesAreToldToEveryListenerAndComeBackAtSignIn()
		{
			SignIn(Password);
			Assert.True(WaitFor(() => ZonesAuthorized() && DataStorageShared.FinInstruments[3260] != null, 60000), "no dictionaries");
			ADConnection.Instance.Disconnect();
			DormeVio.Tests.GUI.SignedInTerminal.AfterSignOut();
			var told = new CountdownEvent(2);
			EventHandler first = (s, e) => told.Signal(), second = (s, e) => told.Signal();
			ADCore.Instance.DictionariesCleared += first;
			ADCore.Instance.DictionariesCleared += second;
			try
			{
				ADCore.Instance.ClearDictionaries();
				Assert.True(told.Wait(10000), "a listener is not told");
			}
			finally
			{
				ADCore.Instance.DictionariesCleared -= first;
				ADCore.Instance.DictionariesCleared -= second;
			}
			SignIn(Password);
			Assert.True(WaitFor(() => ZonesAuthorized() && DataStorageShared.FinInstruments[3260] != null, 60000), "no dictionaries after the clearing");
		}

		[Fact]
		public void TerminalSignsBackInAfterFrontEndRestart()
		{
			SignIn(Password);
			Assert.True(WaitFor(ZonesAuthorized), "not authorized");
			var port = _server.Port;
			_server.Dispose();
			Assert.True(WaitFor(() => !ZonesAuthorized()), "zones still authorized");
			// down for longer than a round of retries (ReconnectDelay x ConnectionTries per host)
			Thread.Sleep(5000);
			// the restarted front end knows none of the old session keys: the web sign-in is repeated
			_server = new FrontEndServer(Login, Password, port);
			_server.Start();
			Assert.True(WaitFor(ZonesAuthorized, 60000), "not signed back in: " + string.Join(", ", new[] { FrontEndType.Web, FrontEndType.Trade, FrontEndType.Info, FrontEndType.Arch }
				.Select(zone => zone + " " + ConnectionManager.Instance.GetConnectionStatus(zone))));
		}

		// A chart's history request (the chart asks through ChartManager.RequestArchive) brings the day's bars from the
		// archive zone into the aggregation.
		[Fact]
		public void ArchiveZoneAnswersAChartsHistoryRequest()
		{
			int received = -1;
			global::Core.DataAggregation.OnArchiveDataAggregatedEventHandler onHistory = (id, idFi, period, type, begin, end, count, final) => { if (id == 424242 && final) received = count; };
			global::Core.DataAggregation.DataAggregator.Instance.OnArchiveDataAggregated += onHistory;
			try
			{
				SignIn(Password);
				Assert.True(WaitFor(ZonesAuthorized), "not authorized");
				global::Core.DataAggregation.DataAggregator.Instance.ChartRequestByDays(CandleType.Standard, 424242, 1001, DateTime.Today.AddDays(-1).AddHours(12), 5, -1, true, "test");
				Assert.True(WaitFor(() => received >= 0), "no history");
				Assert.True(received > 0);
			}
			finally
			{
				global::Core.DataAggregation.DataAggregator.Instance.OnArchiveDataAggregated -= onHistory;
			}
		}

		[Fact]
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
				// ADConnection.LoginThread builds this request (it also reads Assembly.GetEntryAssembly(), which
				// the runner's test domain lacks) and hands it to ConnectionManager.Authorize; ADConnection
				// connects the zones when the credentials come.
				// The zones connect with the keys of the credentials and authorize themselves.
				SignIn(Password);
				Assert.True(WaitFor(ZonesAuthorized), "not authorized");
				Assert.True(WaitFor(() => DataStorageShared.FinInstruments[1001] != null && DataStorageShared.SubAccountRazdels.Values.Any(r => r?.CodeSubAccount == Login + "-000")), "no dictionaries");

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
