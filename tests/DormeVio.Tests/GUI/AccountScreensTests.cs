using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Core;
using Core.Managers;
using DormeVio.Tests.Core;
using GUI;
using SELRABEX.Common.DataStructures;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// Rules of the trading and account windows: which orders and operations a window lists, and
    /// the money the balance window shows.
    /// </summary>
    public class AccountScreensTests
    {
        public AccountScreensTests()
        {
            CoreSetup.Prepare();
        }

        // The status boxes of the orders window: each state of an order falls in one box.
        [Theory]
        [InlineData(OrderStatus.Filled, OrderFilterType.Filled)]
        [InlineData(OrderStatus.ExchangeFilled, OrderFilterType.Filled)]
        [InlineData(OrderStatus.Cancelled, OrderFilterType.Canceled)]
        [InlineData(OrderStatus.Expired, OrderFilterType.Canceled)]
        [InlineData(OrderStatus.ExchangeRejected, OrderFilterType.Rejected)]
        [InlineData(OrderStatus.Pending, OrderFilterType.Parked)]
        [InlineData(OrderStatus.PartFilled, OrderFilterType.Active)]
        [InlineData(OrderStatus.None, OrderFilterType.None)]
        public void Order_state_falls_in_its_status_box(OrderStatus status, OrderFilterType box)
        {
            Assert.Equal(box, OrdersControl.StateOf(new OrderEntityEx { IdOrderStatus = status }));
        }

        // The operations window lists trades; its repo and transfer kinds list only their own.
        [Theory]
        [InlineData(OrderGlobalFilterType.Trade, OperationType.TRD, true)]
        [InlineData(OrderGlobalFilterType.Trade, OperationType.MON, false)]
        [InlineData(OrderGlobalFilterType.Trade, OperationType.REPO, false)]
        [InlineData(OrderGlobalFilterType.Repo, OperationType.REPO, true)]
        [InlineData(OrderGlobalFilterType.Repo, OperationType.TRD, false)]
        [InlineData(OrderGlobalFilterType.Transactions, OperationType.DEP_INTRA, true)]
        [InlineData(OrderGlobalFilterType.Transactions, OperationType.S1, false)]
        public void Operations_window_lists_its_kind_of_operation(OrderGlobalFilterType kind, OperationType type, bool listed)
        {
            using (var control = new OperationsControl { GlobalFilter = kind })
                Assert.Equal(listed, control.Accepts(new OperationEntityClient { IdOperationType = type }));
        }

        // Операции (its repo kind, so that it lists these six deals only), its window at each height from
        // 260 to 120 px: the grid paints and the window's thread goes on (at the heights where the rows
        // fit only without a horizontal bar the grid showed and hid its scroll bars in turn from inside
        // its paint and never returned).
        [Fact]
        public void Operations_window_answers_at_every_height()
        {
            var deals = Enumerable.Range(0, 6).Select(i => new OperationEntityClient { IdOperation = 900100 + i, IdOperationType = OperationType.REPO, TimeOperation = DateTime.Now }).ToList();
            lock (OperationsManager.Instance.Operations.Locker)
                deals.ForEach(OperationsManager.Instance.Operations.Add);
            var window = new Thread(() =>
            {
                using (var host = new Form { ClientSize = new Size(900, 260) })
                using (var control = new OperationsControl { GlobalFilter = OrderGlobalFilterType.Repo, Dock = DockStyle.Fill })
                {
                    host.Controls.Add(control);
                    host.Show();
                    for (var height = 260; height >= 120; height -= 2)
                    {
                        host.ClientSize = new Size(900, height);
                        Application.DoEvents();
                    }
                }
            });
            try
            {
                window.Start();
                var answered = window.Join(30000);
                if (!answered)
                    window.Abort();
                Assert.True(answered, "the window's thread stays in the grid's paint");
            }
            finally
            {
                lock (OperationsManager.Instance.Operations.Locker)
                    deals.ForEach(d => OperationsManager.Instance.Operations.Remove(d));
            }
        }

        // Each operations command opens the operations window of its kind.
        [Theory]
        [InlineData(FormType.Operations, OrderGlobalFilterType.Trade)]
        [InlineData(FormType.OperationsRepo, OrderGlobalFilterType.Repo)]
        [InlineData(FormType.OperationsTransfer, OrderGlobalFilterType.Transactions)]
        public void Operations_command_opens_the_window_of_its_kind(FormType type, OrderGlobalFilterType kind)
        {
            using (var form = new BaseForm(type, new Filter(), false, false))
                Assert.Equal(kind, Assert.IsAssignableFrom<OperationsControl>(form.control).GlobalFilter);
        }

        // The balance window shows each sub-account's money as PositionManager computes it.
        [Fact]
        public void Balance_window_shows_the_money_of_the_sub_account()
        {
            var balance = new ClientSubAccountBalance { IdSubAccount = 900001, IdAccount = 900000, MoneyInitial = 1000, MoneyTrnIn = 250, MoneyTrnOut = 50 };
            lock (PositionManager.Instance.Balances.Locker)
                PositionManager.Instance.Balances.Add(balance);
            try
            {
                using (var control = new BalanceControl(null))
                {
                    var table = (DataTable)control.GridControl.DataSource;
                    var row = table.Rows.Cast<DataRow>().Single(r => ((PositionManager.BalanceKey)r["BalanceKey"]).IdSubAccount == 900001);
                    Assert.Equal(1200.0, row["Money"]);
                }
            }
            finally
            {
                lock (PositionManager.Instance.Balances.Locker)
                    PositionManager.Instance.Balances.Remove(balance);
            }
        }

        // A balance of two short positions weighs their cost prices by their own quantities: 10 at
        // 100 and 30 at 110 give 107.5.
        [Fact]
        public void Balance_of_two_short_positions_weighs_their_cost_prices_by_their_quantities()
        {
            var balance = new ClientTradePosition { ShortPosition = 10, UchPriceShort = 100 }.CreateBalance();

            balance.Merge(new ClientTradePosition { ShortPosition = 30, UchPriceShort = 110 });

            Assert.Equal(107.5, balance.UchPriceShort, 6);
            Assert.Equal(40, balance.ShortPosition);
        }

        // A balance begun on a short takes a long's cost price, and each side weighs its own
        // quantities as they come: longs 10 at 100 and 30 at 110, shorts likewise, give 107.5.
        [Fact]
        public void Balance_of_long_and_short_positions_weighs_each_sides_cost_prices()
        {
            var balance = new ClientTradePosition { ShortPosition = 10, UchPriceShort = 100 }.CreateBalance();

            balance.Merge(new ClientTradePosition { LongPosition = 10, UchPriceLong = 100 });
            balance.Merge(new ClientTradePosition { LongPosition = 30, UchPriceLong = 110, ShortPosition = 30, UchPriceShort = 110 });

            Assert.Equal(107.5, balance.UchPriceLong, 6);
            Assert.Equal(40, balance.LongPosition);
            Assert.Equal(107.5, balance.UchPriceShort, 6);
        }

        // The pound's rate for valuing positions is read from the instrument the positions
        // subscribe to.
        [Fact]
        public void Pound_rate_is_read_from_a_subscribed_instrument()
        {
            var manager = PositionManager.Instance;
            var idFi = (int)typeof(PositionManager).GetMethod("GetCurrencyIdFi", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, new object[] { (int)TsObjectCurrency.GBP });
            var subscriptions = (System.Collections.IDictionary)typeof(SubscriptionManager).GetField("_subscriptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SubscriptionManager.Instance);

            lock (subscriptions)
                Assert.True(subscriptions.Contains(new SubscriptionKey(SELRABEX.Common.Helpers.EntityType.FinInfoEntity, idFi)));
        }
    }
}
