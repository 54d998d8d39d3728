using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Core;
using FrontEnd;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;
using BaseForm = global::GUI.BaseForm;

namespace DormeVio.Tests.GUI
{
	/// <summary>
	/// A terminal signed in to the front end stand-in on 127.0.0.1 (as FrontEndTests signs in), with
	/// its start bar built and preloaded as Program does, so the windows find the sub-accounts.
	/// </summary>
	public sealed class SignedInTerminal : IDisposable
	{
		public const string Login = "tester";
		public readonly FrontEndServer Server;
		// orders accepted since are this stand-in's (the terminal keeps an earlier session's)
		public readonly DateTime Start = DateTime.Now;

		public SignedInTerminal()
		{
			DormeVio.Tests.Core.CoreSetup.Prepare();
			Server = new FrontEndServer(Login, "secret", 0);
			Server.Start();
			AppConfig.Connection.DefaultTcpPort = (ushort)Server.Port;
			AppConfig.Connection.UseSSL = false;
			var hosts = new Dictionary<FrontEndType, string>
			{
				{ FrontEndType.Web, "127.0.0.1" }, { FrontEndType.Trade, "127.1" }, { FrontEndType.Info, "127.0.1" },
				{ FrontEndType.InfoDelayed, "127.0.1" }, { FrontEndType.Arch, "2130706433" },
			};
			foreach (var host in hosts)
				ConnectionInfo.Instance.ConnectionIPs[host.Key] = new List<ConnectionIP> { new ConnectionIP(host.Value) };
			if (global::GUI.MainForm.Instance == null)
				new global::GUI.MainForm(null).PreLoad();
			SignIn();
		}

		public static void SignIn()
		{
			var request = new AuthenticationRequestEntity
			{
				ClientIp = "unknown", Login = Login, Password = "secret", ClientVersion = "1.0", DeveloperCode = "0_DEVELOPER-CODE-PLACEHOLDER",
				ProtocolVersion = ConnectionManager.Instance.GetProtocolVersion(), OsVersion = "10.0", OsType = OsType.Windows, CryptoType = CryptoType.Standard,
				CpuType = "x86", ClientType = ClientType.ElteRex, LocalTime = DateTime.Now, HomeDir = ApplicationPaths.Bin, FilesDir = ApplicationPaths.ElteRexDataFolder,
				UserName = Environment.UserName, DeviceModel = "test",
			};
			Assert.NotNull(ADConnection.Instance);
			AfterSignOut();
			ConnectionManager.Instance.Authorize(ConnectionInfo.Instance.ConnectionIPs[FrontEndType.Web], request, false);
			// after an earlier sign-out in this process the zones may first wait out their reconnect delay (15 s)
			var zones = new[] { FrontEndType.Trade, FrontEndType.Info, FrontEndType.Arch };
			Assert.True(WaitFor(() => zones.All(z => ConnectionManager.Instance.GetAuthorizedFrontEnd(z) != null), 60000), "not authorized");
			Assert.True(WaitFor(() => DataStorageShared.AllowedOrderParams.Count > 0 && global::GUI.MainForm.Instance.SubAccountRazdelsIdx != null
				&& DataStorageShared.FinInstruments[3260] != null && DataStorageShared.ObjectTypes[ObjectType.PI] != null
				&& DataStorageShared.ObjectGroups[ObjectGroup.Options] != null, 60000), "no dictionaries");
			SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 1001);
			Assert.True(WaitFor(() => QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) > 0), "no quote");
		}

		public void Dispose()
		{
			ADConnection.Instance.Disconnect();
			AfterSignOut();
			Server.Dispose();
		}

		/// <summary>
		/// ADConnection.Disconnect returns before its teardown ends, and the teardown's reconnect of
		/// a dropped zone comes 2 s later: a sign-in of the same process waits for both.
		/// </summary>
		public static void AfterSignOut()
		{
			WaitFor(() => new[] { FrontEndType.Web, FrontEndType.Trade, FrontEndType.Info, FrontEndType.Arch }.All(z => ConnectionManager.Instance.GetConnectionStatus(z) != ConnectionStatus.Connected));
			Thread.Sleep(3000);
		}

		/// <summary>
		/// Waits for the condition, letting the windows' queued work run meanwhile.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int ms = 20000)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > ms)
					return false;
				Application.DoEvents();
				Thread.Sleep(50);
			}
			return true;
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
		}
	}

	/// <summary>
	/// The market-data windows' jobs share one sign-in, made before the first of them.
	/// </summary>
	[CollectionDefinition("Signed-in terminal", DisableParallelization = true)]
	public class SignedInTerminalCollection : ICollectionFixture<SignedInTerminal>
	{
	}

	/// <summary>
	/// The order ticket, the orders, positions, balances, operations and certificates windows of a
	/// signed-in terminal, on the stand-in's market.
	/// </summary>
	public class OrdersTests : IClassFixture<SignedInTerminal>
	{
		private readonly SignedInTerminal _terminal;

		public OrdersTests(SignedInTerminal terminal)
		{
			_terminal = terminal;
		}

		// A restart (the terminal holds no orders), Заявки opened, a second sign-in: the window lists
		// the day's orders from the sign-in's snapshot, each once, and cancels a working one.
		[Fact]
		public void Sign_in_lists_the_days_orders_once()
		{
			var filled = WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			var working = WaitForStatus(SendFromTicket(1001, 20, 100), OrderStatus.Accepted);
			ADConnection.Instance.Disconnect();
			OrdersManager.Instance.Clear();
			SignedInTerminal.SignIn();
			using (var form = new BaseForm(global::GUI.FormType.Orders, new global::GUI.Filter(), false, false))
			{
				ADConnection.Instance.Disconnect();
				SignedInTerminal.SignIn();
				Func<OrderEntityEx, string> state = o => string.Join(",", Rows(form).Rows.Cast<System.Data.DataRow>().Where(r => (long)r["NumEDocument"] == o.NumEDocument).Select(r => r["IdOrderStatus"]));
				Assert.True(SignedInTerminal.WaitFor(() => OrdersManager.Instance.IsInitFinished && state(filled) == "Filled" && state(working) == "Accepted"), "listed: " + state(filled) + " / " + state(working));
				var view = (DevExpress.XtraGrid.Views.Grid.GridView)((global::GUI.OrdersControl)form.control).GridControl.MainView;
				typeof(global::GUI.OrdersControl).GetMethod("OnRowCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.control, new object[] { view, new DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs(
					new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), view.LocateByValue("NumEDocument", working.NumEDocument), SignedInTerminal.Field<DevExpress.XtraGrid.Columns.GridColumn>(form.control, "Delete")) });
				WaitForStatus(working.ClientNumEDocument, OrderStatus.Cancelled);
			}
		}

		// Торговый приказ: a limit buy of SBER above the ask fills, a market buy fills, quantity 0
		// is refused.
		private static string SendFromTicket(int idFi, decimal quantity, decimal price, bool market = false)
		{
			using (var form = new BaseForm(global::GUI.FormType.NewOrder, new global::GUI.Filter(), false, false))
			{
				var ticket = Assert.IsType<global::GUI.NewOrderControl>(form.control);
				var selection = SignedInTerminal.Field<global::GUI.NewOrderInstrumentSelection>(ticket, "newOrderInstrumentSelection");
				ticket.GroupSubAccount = Market.IdSubAccount;
				ticket.GroupInstrument = idFi;
				selection.BuySell = OrderDirection.Buy;
				SignedInTerminal.Field<global::GUI.ADSpinEdit>(selection, "eQuantity").Value = quantity;
				selection.PriceLimit = price;
				typeof(global::GUI.NewOrderInstrumentSelection).GetProperty("IsMarket", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(selection, market);
				return ticket.SendOrder();
			}
		}

		private static OrderEntityEx WaitForStatus(string number, OrderStatus status)
		{
			Assert.True(SignedInTerminal.WaitFor(() => OrdersManager.Instance.GetOrderByClientNumEDocument(number)?.IdOrderStatus == status), number + " not " + status);
			return OrdersManager.Instance.GetOrderByClientNumEDocument(number);
		}

		// Заявки: the orders with readable texts, the count of active ones; a working order is
		// moved by price steps and cancelled from its cells; a filled one offers neither.
		[Fact]
		public void Orders_window_shows_moves_and_cancels_orders()
		{
			var filled = WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			var working = WaitForStatus(SendFromTicket(1001, 10, 100), OrderStatus.Accepted);
			Assert.False(OrderSendManager.IsOrderKillable(filled.NumEDocument));
			using (var form = new BaseForm(global::GUI.FormType.Orders, new global::GUI.Filter(), false, false))
			{
				var orders = Assert.IsType<global::GUI.OrdersControl>(form.control);
				var table = (System.Data.DataTable)orders.GridControl.DataSource;
				Func<OrderEntityEx, System.Data.DataRow> row = o => table.Rows.Cast<System.Data.DataRow>().Single(r => (long)r["NumEDocument"] == o.NumEDocument);
				Assert.Equal("Filled", row(filled)["IdOrderStatus"]);
				Assert.Equal("Купить", row(filled)["BuySell"]);
				Assert.Equal("Лимит", row(filled)["IdOrderType"]);
				Assert.Equal(10, row(filled)["Executed"]);
				Assert.Equal(SignedInTerminal.Login + "-000", row(filled)["CodeSubAccount"]);
				var active = SignedInTerminal.Field<DevExpress.XtraEditors.CheckEdit>(orders, "isActive");
				int count = OrdersManager.Instance.AllOrders.Values.Count(o => o.IsActive());
				Assert.Equal("Активные (" + count + ")", active.Text);

				// + 1 step: the stand-in's SBER steps by 0.01
				Assert.True(SignedInTerminal.WaitFor(() => DataStorageShared.GetPriceStep(1001) > 0), "no price step");
				typeof(global::GUI.OrdersControl).GetField("_editNumEDocument", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(orders, working.NumEDocument);
				SignedInTerminal.Field<DevExpress.XtraBars.BarButtonItem>(orders, "barButtonItem1").PerformClick();
				Assert.True(SignedInTerminal.WaitFor(() => Math.Abs(OrdersManager.Instance[working.NumEDocument].LimitPrice - 100.01) < 1e-6), "price not moved");

				var view = orders.GridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
				var click = typeof(global::GUI.OrdersControl).GetMethod("OnRowCellClick", BindingFlags.Instance | BindingFlags.NonPublic);
				var delete = SignedInTerminal.Field<DevExpress.XtraGrid.Columns.GridColumn>(orders, "Delete");
				click.Invoke(orders, new object[] { view, new DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), view.LocateByValue("NumEDocument", working.NumEDocument), delete) });
				WaitForStatus(working.ClientNumEDocument, OrderStatus.Cancelled);
				Assert.True(SignedInTerminal.WaitFor(() => { Application.DoEvents(); return active.Text == "Активные (" + (count - 1) + ")"; }), "active count not updated");
			}
		}

		private static System.Data.DataTable Rows(BaseForm form)
		{
			return (System.Data.DataTable)((global::GUI.ADControl)form.control).GridControl.DataSource;
		}

		// Позиции, Балансы, Операции: each fill shows as the position, the money it took and the trade.
		[Fact]
		public void Positions_balances_and_operations_show_fills_and_money()
		{
			SubscriptionManager.Instance.SubscribeStream(SubscribeFilterType.Quotes, 1003);
			Assert.True(SignedInTerminal.WaitFor(() => QuotesManager.Instance.GetPrice(1003, PriceControlType.Ask) > 0), "no quote");
			OrderEntityEx filled = null;
			using (var positions = new BaseForm(global::GUI.FormType.Positions, new global::GUI.Filter(), false, false))
			using (var balances = new BaseForm(global::GUI.FormType.Balance, new global::GUI.Filter(), false, false))
			{
				positions.Show();
				// the grid is what the window shows: no other control lies over it
				var grid = ((global::GUI.ADControl)positions.control).GridControl;
				Assert.Same(grid, grid.Parent.GetChildAtPoint(new System.Drawing.Point(grid.Left + grid.Width / 2, grid.Top + grid.Height / 2)));
				Func<System.Data.DataRow> micex = () => Rows(balances).Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => Equals(r["NameBalanceGroup"], "РЦБ"));
				// the money the fills took: each filled buy's quantity at its trade price, less each sale's
				Func<double> spent = () => OrdersManager.Instance.AllOrders.Values.Where(o => o.IdOrderStatus == OrderStatus.Filled && o.AcceptTime >= _terminal.Start).Sum(o => (o.BuySell == OrderDirection.Buy ? 1 : -1) * o.Quantity * o.Price);
				// the money shows from the sign-in on, before any fill
				for (var lots = 0; lots <= 2; lots++)
				{
					if (lots > 0)
					{
						filled = WaitForStatus(SendFromTicket(1003, lots, (decimal)QuotesManager.Instance.GetPrice(1003, PriceControlType.Ask) + 10), OrderStatus.Filled);
						var held = OrdersManager.Instance.AllOrders.Values.Where(o => o.IdObject == 103 && o.IdOrderStatus == OrderStatus.Filled && o.AcceptTime >= _terminal.Start).Sum(o => (o.BuySell == OrderDirection.Buy ? 1 : -1) * o.Quantity);
						Assert.True(SignedInTerminal.WaitFor(() => Rows(positions).Rows.Cast<System.Data.DataRow>().Any(r => Equals(r["IdObject"], 103) && Convert.ToDouble(r["TorgPos"]) == held)), "no LKOH position of " + held);
					}
					Assert.True(SignedInTerminal.WaitFor(() => micex() != null && Math.Abs(Convert.ToDouble(micex()["Money"]) - (1000000 - spent())) < 0.01, 30000),
						"money " + (micex() == null ? "none" : micex()["Money"]) + ", spent " + spent());
				}
				Assert.Equal(1000000.0, Convert.ToDouble(micex()["MoneyInitial"]));
			}
			// a window opened later shows the same rows: the sub-account's group, no sums
			using (var later = new BaseForm(global::GUI.FormType.Balance, new global::GUI.Filter(), false, false))
				Assert.Equal(new object[] { "РЦБ" }, Rows(later).Rows.Cast<System.Data.DataRow>().Select(r => r["NameBalanceGroup"]).ToArray());
			using (var operations = new BaseForm(global::GUI.FormType.Operations, new global::GUI.Filter(), false, false))
				Assert.True(SignedInTerminal.WaitFor(() => Rows(operations).Rows.Cast<System.Data.DataRow>().Any(r => Equals(r["NumEDocument"], filled.NumEDocument))), "no trade operation");
			using (var transfers = new BaseForm(global::GUI.FormType.OperationsTransfer, new global::GUI.Filter(), false, false))
				Assert.True(SignedInTerminal.WaitFor(() => Rows(transfers).Rows.Cast<System.Data.DataRow>().Any(r => Convert.ToDouble(r["Quantity"]) == 1000000)), "no money operation");
		}

		// Балансы: a securities group's Баланс is the worth of its positions, so a fill shows in it.
		[Fact]
		public void Securities_group_balance_is_its_positions_worth_after_a_fill()
		{
			using (var balances = new BaseForm(global::GUI.FormType.Balance, new global::GUI.Filter(), false, false))
			{
				WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
				Func<double> worth = () => global::Core.Managers.PositionManager.Instance.GetPositions("IdSubAccount key", Market.IdSubAccount)
					.Where(p => p.SubAccountRazdel?.IdRazdelGroup == RazdelGroupType.MICEX).Sum(p => p.TorgPosCostRur + p.NKD);
				Func<System.Data.DataRow> micex = () => Rows(balances).Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => Equals(r["NameBalanceGroup"], "РЦБ"));
				Assert.True(SignedInTerminal.WaitFor(() => micex() != null && worth() > 0 && Math.Abs(Convert.ToDouble(micex()["Balance"]) - worth()) < 0.01, 30000),
					"balance " + micex()?["Balance"] + ", worth " + worth());
			}
		}

		// Позиции: a held position's Цена follows the market's moves, and its НПУ with it (the repricing pass
		// runs once the front end has loaded the positions' tables).
		[Fact]
		public void Position_price_and_unrealized_result_follow_the_market()
		{
			WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			var manager = global::Core.Managers.PositionManager.Instance;
			// read under the positions' lock, as the pass rewrites them
			Func<ClientTradePosition> sber = () => { lock (manager.Positions.Locker) return manager.GetPositions("IdSubAccount key", Market.IdSubAccount).FirstOrDefault(p => p.IdObject == 101); };
			Assert.True(SignedInTerminal.WaitFor(() => sber()?.TorgPos == Held(101)), "no SBER position of " + Held(101));
			var first = sber().Price;
			Assert.True(SignedInTerminal.WaitFor(() => sber().Price != first && sber().Price == QuotesManager.Instance.GetSafeLast(1001)
				&& Math.Abs(sber().NPLtoMarketCurPrice - sber().TorgPos * (sber().Price - sber().UchPriceLong)) < 0.01, 30000),
				"Цена " + sber().Price + " (first " + first + ", market " + QuotesManager.Instance.GetSafeLast(1001) + "), НПУ " + sber().NPLtoMarketCurPrice);
		}

		// Позиции: a position moved to a balance instrument the price cache does not hold yet (as a
		// multi-market asset update does) gets that instrument's price and follows its market.
		[Fact]
		public void Position_on_a_balance_instrument_new_to_the_price_cache_follows_the_market()
		{
			WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			var manager = global::Core.Managers.PositionManager.Instance;
			Func<ClientTradePosition> sber = () => { lock (manager.Positions.Locker) return manager.GetPositions("IdSubAccount key", Market.IdSubAccount).FirstOrDefault(p => p.IdObject == 101); };
			Assert.True(SignedInTerminal.WaitFor(() => sber()?.TorgPos == Held(101)), "no SBER position of " + Held(101));
			var recalc = typeof(global::Core.Managers.PositionManager).GetMethod("RecalcTradePositionsOnClientPositions", BindingFlags.Instance | BindingFlags.NonPublic);
			lock (manager.Positions.Locker)
			{
				SignedInTerminal.Field<ConcurrentDictionaryEx<int, double>>(manager, "_finInfoPrice").TryRemove(1001, out _);
				recalc.Invoke(manager, new object[] { sber() });
			}
			var first = sber().Price;
			Assert.True(SignedInTerminal.WaitFor(() => sber().Price != first && sber().Price == QuotesManager.Instance.GetSafeLast(1001), 30000),
				"Цена " + sber().Price + " (first " + first + ", market " + QuotesManager.Instance.GetSafeLast(1001) + ")");
		}

		// Балансы after a purchase: П/У дня is the day's result, Баланс less Баланс на начало (the money
		// spent is no loss: the rouble row's П/У дня is 0).
		[Fact]
		public void Balances_day_result_leaves_out_the_money_spent()
		{
			using (var balances = new BaseForm(global::GUI.FormType.Balance, new global::GUI.Filter(), false, false))
			{
				balances.Show();
				WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
				var lower = (System.Data.DataTable)SignedInTerminal.Field<global::GUI.ADGridControl>(balances.control, "gridControlPositions").DataSource;
				Func<System.Data.DataRow> micex = () => Rows(balances).Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => Equals(r["NameBalanceGroup"], "РЦБ"));
				Func<string, double> value = c => Convert.ToDouble(micex()[c]);
				Func<double> rub = () => lower.Rows.Cast<System.Data.DataRow>().Where(r => Equals(r["SymbolObject"], "RUB")).Select(r => Convert.ToDouble(r["DailyPL"])).DefaultIfEmpty(double.NaN).First();
				// the fills' money shows, and with it the day's result
				Func<double> spent = () => OrdersManager.Instance.AllOrders.Values.Where(o => o.IdOrderStatus == OrderStatus.Filled && o.AcceptTime >= _terminal.Start).Sum(o => (o.BuySell == OrderDirection.Buy ? 1 : -1) * o.Quantity * o.Price);
				Assert.True(SignedInTerminal.WaitFor(() => micex() != null && Math.Abs(value("Money") - (1000000 - spent())) < 0.01
					&& rub() == 0 && Math.Abs(value("DailyPL") - (value("Balance") - value("BalanceInitial"))) < 0.01, 30000),
					micex() == null ? "no row" : "Деньги " + micex()["Money"] + ", П/У дня " + micex()["DailyPL"] + ", Баланс " + micex()["Balance"] + " on " + micex()["BalanceInitial"] + ", RUB " + rub());
				// Портфель holds the shares' value beside the money (the stand-in's shares have a discount), as Баланс does
				Assert.True(SignedInTerminal.WaitFor(() => Math.Abs(value("PortfolioValue") - value("Balance")) < 0.01, 30000), "Портфель " + micex()["PortfolioValue"] + ", Баланс " + micex()["Balance"]);
			}
		}

		// The ticket of SBER for the sub-account, buying.
		private static BaseForm Ticket(out global::GUI.NewOrderInstrumentSelection selection)
		{
			var form = new BaseForm(global::GUI.FormType.NewOrder, new global::GUI.Filter(), false, false);
			var ticket = Assert.IsType<global::GUI.NewOrderControl>(form.control);
			selection = SignedInTerminal.Field<global::GUI.NewOrderInstrumentSelection>(ticket, "newOrderInstrumentSelection");
			ticket.GroupSubAccount = Market.IdSubAccount;
			ticket.GroupInstrument = 1001;
			selection.BuySell = OrderDirection.Buy;
			var seeded = selection;
			Assert.True(SignedInTerminal.WaitFor(() => seeded.PriceLimit > 0), "no price");
			return form;
		}

		// The quantity menu's item (По лимиту, По позиции, По деньгам) at a percent, clicked.
		private static decimal ClickQuantity(global::GUI.NewOrderInstrumentSelection selection, string menu, double percent)
		{
			var link = SignedInTerminal.Field<DevExpress.XtraBars.BarSubItem>(selection, menu).ItemLinks.Single(l => Equals(l.Item.Tag, percent));
			typeof(DevExpress.XtraBars.BarItem).GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(DevExpress.XtraBars.BarItemLink) }, null).Invoke(link.Item, new object[] { link });
			return SignedInTerminal.Field<global::GUI.ADSpinEdit>(selection, "eQuantity").Value;
		}

		private static double Held(int idObject)
		{
			return global::Core.Managers.PositionManager.Instance.GetSubAccountPositionsByObject(idObject).Sum(p => p.GetPosition().TorgPos);
		}

		// Торговый приказ at 250: Cash and Lim show what the money buys in whole lots; По деньгам 50 %
		// gives half of it, at once.
		[Fact]
		public void Ticket_quantity_on_cash_is_what_the_money_buys()
		{
			using (var form = Ticket(out var selection))
			{
				// the request for the seeded price answered, the one for 250 goes out
				Assert.True(SignedInTerminal.WaitFor(() => !SignedInTerminal.Field<bool>(selection, "_limitRequestSended")), "the trade limit is not answered");
				selection.PriceLimit = 250;
				var all = (int)(Held(Market.IdMoney) / 2500) * 10;
				var cash = SignedInTerminal.Field<Control>(selection, "labelCashLimits");
				var limit = SignedInTerminal.Field<Control>(selection, "labelLimits");
				Assert.True(SignedInTerminal.WaitFor(() => cash.Text == "Cash: " + all && limit.Text == " Lim: " + all), cash.Text + limit.Text + ", not " + all);
				Assert.Equal(all / 20 * 10, ClickQuantity(selection, "barSubItem3", 0.5));
			}
		}

		// По позиции 50 % with SBER held: half the position in whole lots.
		[Fact]
		public void Ticket_quantity_on_position_is_a_share_of_the_position()
		{
			WaitForStatus(SendFromTicket(1001, 40, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			var bought = OrdersManager.Instance.AllOrders.Values.Where(o => o.IdObject == 101 && o.IdOrderStatus == OrderStatus.Filled && o.AcceptTime >= _terminal.Start).Sum(o => (o.BuySell == OrderDirection.Buy ? 1 : -1) * o.Quantity);
			Assert.True(SignedInTerminal.WaitFor(() => Held(101) == bought), "held " + Held(101) + ", not " + bought);
			using (var form = Ticket(out var selection))
				Assert.Equal((int)(bought * 0.5 / 10) * 10, ClickQuantity(selection, "setQuantityBuPosition", 0.5));
		}

		// Торговый приказ shown, its price cleared to 0 (as an instrument picked outside market mode
		// clears it): Цена carries no red deviation from the last price.
		[Fact]
		public void Ticket_price_cleared_to_zero_shows_no_deviation()
		{
			using (var form = Ticket(out var selection))
			{
				form.Show();
				selection.PriceLimit = 0;
				Assert.DoesNotContain("%", SignedInTerminal.Field<Control>(selection, "lPrice").Text);
			}
		}

		// Торговый приказ with a second price typed: a new price step of the instrument rounds that
		// price, and leaves it the user's.
		[Fact]
		public void Ticket_second_price_stays_when_the_price_step_changes()
		{
			using (var form = Ticket(out var selection))
			{
				var second = SignedInTerminal.Field<global::GUI.ADSpinEdit>(selection, "ePrice2");
				second.Value = Math.Round(selection.PriceLimit) + 10;
				var typed = second.Value;
				selection.SetPriceStep(0.05);
				Assert.Equal(typed, second.Value);
			}
		}

		// Торговый приказ's board box on an instrument, then on one of the same object on another board
		// (as a linked window picks it): the box selects that board and tells the ticket.
		[Fact]
		public void Ticket_board_box_reports_the_board_of_an_instrument_of_the_same_object()
		{
			const int IdObject = 990001, OnShares = 990011, OnMoney = 990012;
			const ObjectType Type = (ObjectType)9901;
			const ObjectGroup Group = (ObjectGroup)9901;
			DataStorageShared.Objects[IdObject] = new ObjectEntity { IdObject = IdObject, IdObjectType = Type, SymbolObject = "TWOB" };
			DataStorageShared.ObjectTypes[Type] = new ObjectTypeEntity { IdObjectType = Type, IdObjectGroup = Group };
			DataStorageShared.FinInstruments[OnShares] = new FinInstrumentEntity { IdFi = OnShares, IdObject = IdObject, IdMarketBoard = MarketBoardType.EQxx };
			DataStorageShared.FinInstruments[OnMoney] = new FinInstrumentEntity { IdFi = OnMoney, IdObject = IdObject, IdMarketBoard = MarketBoardType.MONY };
			DataStorageShared.IdFiForObjects[IdObject] = new List<int> { OnShares, OnMoney };
			DataStorageShared.AllowedOrderParamsEx[Group] = new ConcurrentDictionaryEx<MarketBoardType, ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>>
			{
				[MarketBoardType.EQxx] = new ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>(),
				[MarketBoardType.MONY] = new ConcurrentDictionaryEx<DocumentType, ConcurrentDictionaryEx<int, AllowedOrderParamEntity>>(),
			};
			try
			{
				using (var box = new global::GUI.MarketBoardControl())
				{
					box.Symbol = OnShares;
					var reported = new List<int>();
					box.MarketBoardChanged += (s, e) => reported.Add(e.NewSymbol);
					box.Symbol = OnMoney;

					Assert.Equal(MarketBoardType.MONY, box.MarketBoard);
					Assert.Equal(new[] { (int)MarketBoardType.EQxx, (int)MarketBoardType.MONY }, reported);
				}
			}
			finally
			{
				DataStorageShared.AllowedOrderParamsEx.Remove(Group);
				DataStorageShared.IdFiForObjects.Remove(IdObject);
				DataStorageShared.FinInstruments.Remove(OnMoney);
				DataStorageShared.FinInstruments.Remove(OnShares);
				DataStorageShared.ObjectTypes.Remove(Type);
				DataStorageShared.Objects.Remove(IdObject);
			}
		}

		// Позиции: Закр., Рев. and ×2 each show in a column of their own, in that order.
		[Fact]
		public void Positions_show_the_close_reverse_and_double_columns()
		{
			using (var positions = new BaseForm(global::GUI.FormType.Positions, new global::GUI.Filter(), false, false))
			{
				var view = SignedInTerminal.Field<DevExpress.XtraGrid.Views.BandedGrid.BandedGridView>(positions.control, "gridView");
				var buttons = new[] { "btnKillPosition", "btnRevers", "btnDouble" }.Select(n => SignedInTerminal.Field<DevExpress.XtraGrid.Columns.GridColumn>(positions.control, n)).ToList();
				Assert.Equal(buttons, view.VisibleColumns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().Where(buttons.Contains));
			}
		}

		// Позиции sorted by Доля активов: a share of 9 comes before one of 10 (numbers, not text).
		[Fact]
		public void Positions_sort_by_the_asset_share_as_numbers()
		{
			using (var positions = new BaseForm(global::GUI.FormType.Positions, new global::GUI.Filter(), false, false))
			{
				var view = SignedInTerminal.Field<DevExpress.XtraGrid.Views.BandedGrid.BandedGridView>(positions.control, "gridView");
				var share = SignedInTerminal.Field<DevExpress.XtraGrid.Columns.GridColumn>(positions.control, "AssetsPercent");
				foreach (var value in new[] { 10.0, 9.0 })
				{
					var row = Rows(positions).NewRow();
					row["IdObject"] = -1;
					row[share.FieldName] = value;
					Rows(positions).Rows.Add(row);
				}
				view.SortInfo.ClearAndAddRange(new[] { new DevExpress.XtraGrid.Columns.GridColumnSortInfo(share, DevExpress.Data.ColumnSortOrder.Ascending) });
				Assert.Equal(new object[] { 9.0, 10.0 }, Enumerable.Range(0, view.RowCount).Where(h => Equals(view.GetRowCellValue(h, "IdObject"), -1)).Select(h => view.GetRowCellValue(h, share)).ToArray());
			}
		}

		// Позиции: the money row offers no Закр., Рев. or ×2; a share's row does.
		[Fact]
		public void Money_row_of_positions_is_not_closed()
		{
			WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			using (var positions = new BaseForm(global::GUI.FormType.Positions, new global::GUI.Filter(), false, false))
			{
				positions.Show();
				var allow = typeof(global::GUI.PositionsControl).GetMethod("AllowKillPosition", BindingFlags.Instance | BindingFlags.NonPublic);
				Func<int, System.Data.DataRow> row = id => Rows(positions).Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => Equals(r["IdObject"], id) && Convert.ToDouble(r["TorgPos"]) != 0);
				Assert.True(SignedInTerminal.WaitFor(() => row(Market.IdMoney) != null && row(101) != null), "no money or SBER row: " + string.Join("; ", Rows(positions).Rows.Cast<System.Data.DataRow>().Select(r => r["IdObject"] + " " + r["TorgPos"])));
				Assert.False((bool)allow.Invoke(positions.control, new object[] { row(Market.IdMoney) }));
				Assert.True((bool)allow.Invoke(positions.control, new object[] { row(101) }));
			}
		}

		// Позиции opened while the data pump pushes a changed position: the row is written on the window's
		// thread (Mono tells a handle's thread only once the handle is made).
		[Fact]
		public void Position_pushed_while_the_positions_window_is_made_is_written_on_its_thread()
		{
			WaitForStatus(SendFromTicket(1001, 10, (decimal)QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask) + 1), OrderStatus.Filled);
			var manager = global::Core.Managers.PositionManager.Instance;
			Func<ClientTradePosition> sber = () => { lock (manager.Positions.Locker) return manager.GetPositions("IdSubAccount key", Market.IdSubAccount).FirstOrDefault(p => p.IdObject == 101); };
			Assert.True(SignedInTerminal.WaitFor(() => sber()?.TorgPos == Held(101)), "no SBER position of " + Held(101));
			var changed = typeof(global::Core.Managers.PositionManager).GetMethod("AddToUpdates", BindingFlags.Instance | BindingFlags.NonPublic);
			var push = typeof(global::GUI.Engine).GetMethod("OnTimer", BindingFlags.Instance | BindingFlags.NonPublic);
			var ui = Thread.CurrentThread;
			var writers = new List<Thread>();
			using (var positions = new BaseForm(global::GUI.FormType.Positions, new global::GUI.Filter(), false, false))
			{
				SignedInTerminal.Field<System.Data.DataTable>(positions.control, "dataTable").RowChanging += (s, e) => { lock (writers) writers.Add(Thread.CurrentThread); };
				positions.control.HandleCreated += (s, e) =>
				{
					changed.Invoke(manager, new object[] { sber() });
					System.Threading.Tasks.Task.Run(() => push.Invoke(global::GUI.Engine.Instance, new object[] { null })).Wait(5000);
				};
				positions.Show();
				Assert.True(SignedInTerminal.WaitFor(() => Rows(positions).Rows.Cast<System.Data.DataRow>().Any(r => Equals(r["IdObject"], 101))), "no SBER row");
			}
			lock (writers)
				Assert.DoesNotContain(writers, t => t != ui);
		}

		[Fact]
		public void Order_ticket_sends_limit_and_market_orders()
		{
			using (var form = new BaseForm(global::GUI.FormType.NewOrder, new global::GUI.Filter(), false, false))
			{
				var ticket = Assert.IsType<global::GUI.NewOrderControl>(form.control);
				var selection = SignedInTerminal.Field<global::GUI.NewOrderInstrumentSelection>(ticket, "newOrderInstrumentSelection");
				var quantity = SignedInTerminal.Field<global::GUI.ADSpinEdit>(selection, "eQuantity");
				ticket.GroupSubAccount = Market.IdSubAccount;
				ticket.GroupInstrument = 1001;
				selection.BuySell = OrderDirection.Buy;
				var ask = QuotesManager.Instance.GetPrice(1001, PriceControlType.Ask);
				// the instrument's price step and lot come with its FinInfoExt, the price is seeded from its quote
				var price = SignedInTerminal.Field<global::GUI.ADSpinEdit>(selection, "ePriceLimit");
				Assert.True(SignedInTerminal.WaitFor(() => price.Properties.Increment == 0.01m && selection.PriceLimit > 0), "no price step or price: " + price.Properties.Increment + " " + selection.PriceLimit);
				Assert.Equal(10, SignedInTerminal.Field<int>(selection, "Lot"));

				// refused by the ticket's checks (asked without the warning's flash: its worker waits for
				// the start bar's thread, which no message loop runs in a test)
				// a 0 typed over a quantity set in code
				quantity.Value = 20;
				quantity.Text = "0";
				Assert.Null(selection.GetNewOrder(false));

				quantity.Value = 20;
				selection.PriceLimit = (decimal)ask + 1;
				// the summary shows the price set in code
				Assert.Contains("@ " + price.Text, SignedInTerminal.Field<DevExpress.XtraEditors.LabelControl>(ticket, "labelOrder").Text);
				var limit = ticket.SendOrder();
				Assert.NotNull(limit);
				Assert.True(SignedInTerminal.WaitFor(() => OrdersManager.Instance.GetOrderByClientNumEDocument(limit)?.IdOrderStatus == OrderStatus.Filled), "limit buy not filled");
				var order = OrdersManager.Instance.GetOrderByClientNumEDocument(limit);
				Assert.Equal(OrderType.LMT, order.IdOrderType);
				Assert.Equal(ask + 1, order.LimitPrice, 6);

				ticket.GroupInstrument = 1002;
				quantity.Value = 10;
				typeof(global::GUI.NewOrderInstrumentSelection).GetProperty("IsMarket", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(selection, true);
				var market = ticket.SendOrder();
				Assert.True(SignedInTerminal.WaitFor(() => OrdersManager.Instance.GetOrderByClientNumEDocument(market)?.IdOrderStatus == OrderStatus.Filled), "market buy not filled");
				Assert.Equal(OrderType.MKT, OrdersManager.Instance.GetOrderByClientNumEDocument(market).IdOrderType);
			}
		}
	}
}
