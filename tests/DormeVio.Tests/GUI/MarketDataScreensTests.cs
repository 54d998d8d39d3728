/*
 * Tests that the queue, quotes and market trades controls fill their grid tables with what the
 * Core managers hold for the instrument in their form's filter. Each test first pushes entities
 * into a process-wide manager, then builds a BaseForm with a control, sets the form's Filter and
 * reads the DataTable behind the grid. The managers outlive each test, so every test uses its own
 * instrument ids (90501, 90603 and so on) to keep its data apart from the others'. Changing the
 * Filter reloads the table, as the first test shows by switching to an instrument with no book.
 */
using System;
using System.Data;
using System.Linq;
using Core;
using QueueManager = Core.QueueManager;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;
using BaseForm = global::GUI.BaseForm;
using Filter = global::GUI.Filter;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The market-data screens show what their managers hold for the window's instrument.
    /// </summary>
    public class MarketDataScreensTests
    {
        public MarketDataScreensTests()
        {
            // xUnit builds a new instance for each test, so this setup runs before every test, not
            // once for the class.
            DormeVio.Tests.Core.CoreSetup.Prepare();
        }

        private static DataTable Rows(global::GUI.ADControl control)
        {
            // The cast throws if the control's grid is bound to anything other than a DataTable.
            return (DataTable)control.GridControl.DataSource;
        }

        // The queue shows the order book of its instrument, highest price on top.
        [Fact]
        public void Queue_shows_the_order_book_of_its_instrument()
        {
            // Levels go in with ascending prices, and the assertions expect them descending, so
            // the ordering must come from the control and not from the order they were added.
            var book = new OrderBookEntity(3) { IdFI = 90501, Flags = InitFlagType.IsInit };
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 10.0, BuyQty = 5, Revision = 1 });
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 10.5, BuyQty = 2, Revision = 1 });
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 11.0, SellQty = 7, Revision = 1 });
            QueueManager.Instance.Update(book);

            var form = new BaseForm();
            var queue = new global::GUI.QueueControl(form, null);
            form.Filter = new Filter(90501);

            var rows = Rows(queue).Rows.Cast<DataRow>().ToList();
            // Traced: the 11.0 level carries the only sell quantity (7) and comes first, then the
            // 10.5 level (buy 2), then the 10.0 level (buy 5).
            Assert.Equal(new[] { 11.0, 10.5, 10.0 }, rows.Select(r => (double)r["Price"]));
            Assert.Equal(7, (int)rows[0]["SellQty"]);
            Assert.Equal(new[] { 2, 5 }, rows.Skip(1).Select(r => (int)r["BuyQty"]));

            // No book was pushed for 90502, so an empty table shows that the control drops the
            // rows of the earlier instrument.
            form.Filter = new Filter(90502);
            Assert.Empty(Rows(queue).Rows);
        }

        // Two levels a price step apart whose prices round to one single-precision value
        // (200000.01 and 200000.02) are both in the queue.
        [Fact]
        public void Queue_shows_two_levels_a_step_apart_at_a_high_price()
        {
            // The two prices are 0.01 apart, and both must come back as distinct doubles, with the
            // higher one first.
            var book = new OrderBookEntity(2) { IdFI = 90504, Flags = InitFlagType.IsInit };
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 200000.01, BuyQty = 5, Revision = 1 });
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 200000.02, SellQty = 7, Revision = 1 });
            QueueManager.Instance.Update(book);

            var form = new BaseForm();
            var queue = new global::GUI.QueueControl(form, null);
            form.Filter = new Filter(90504);

            Assert.Equal(new[] { 200000.02, 200000.01 }, Rows(queue).Rows.Cast<DataRow>().Select(r => (double)r["Price"]));
        }

        // After a reset, a level updated before the new snapshot and missing from it stays out of
        // the queue.
        [Fact]
        public void Queue_leaves_out_a_level_older_than_the_snapshot_that_dropped_it()
        {
            // The sequence is: a Clear, then an Update at revision 3 adding 12.0, then an Init
            // snapshot at revision 5 holding only 10.0 and 11.0. Since 12.0 is older than the
            // snapshot and missing from it, only 11.0 and 10.0 may remain.
            QueueManager.Instance.Update(new OrderBookEntity(0) { IdFI = 90503, Flags = InitFlagType.Clear });
            var update = new OrderBookEntity(1) { IdFI = 90503, Flags = InitFlagType.Update };
            update.Add(new OrderBookLevelEntity { LineId = -1, Price = 12.0, SellQty = 4, Revision = 3 });
            QueueManager.Instance.Update(update);
            var book = new OrderBookEntity(2) { IdFI = 90503, Flags = InitFlagType.Init };
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 10.0, BuyQty = 5, Revision = 5 });
            book.Add(new OrderBookLevelEntity { LineId = -1, Price = 11.0, SellQty = 7, Revision = 5 });
            QueueManager.Instance.Update(book);

            var form = new BaseForm();
            var queue = new global::GUI.QueueControl(form, null);
            form.Filter = new Filter(90503);

            Assert.Equal(new[] { 11.0, 10.0 }, Rows(queue).Rows.Cast<DataRow>().Select(r => (double)r["Price"]));
        }

        // The quotes table shows one row per instrument with its quote.
        [Fact]
        public void Quotes_show_the_quote_of_each_instrument()
        {
            // Only 90601 gets a quote, yet the filter's semicolon list has two ids and both get a
            // row, so an instrument with no quote still shows.
            QuotesManager.Instance.UpdateWithMask(new FinInfoEntity { IdFiWithMask = 90601, LastWithMask = 101.5 });

            var form = new BaseForm();
            var quotes = new global::GUI.QuotesControl(form);
            form.Filter = new Filter("90601;90602");

            var rows = Rows(quotes).Rows.Cast<DataRow>().ToList();
            Assert.Equal(new[] { 90601, 90602 }, rows.Select(r => (int)r["IdFI"]));
            Assert.Equal(101.5, (double)rows[0]["Last"]);
        }

        // A full quote (Full flags) replaces the prices the table held for its instrument.
        [Fact]
        public void Quotes_take_the_prices_of_a_full_quote()
        {
            QuotesManager.Instance.UpdateWithMask(new FinInfoEntity { IdFiWithMask = 90603, LastWithMask = 100, BidWithMask = 99 });
            // Reads the non-public OnQuote delegate of the ConnectionManager singleton by
            // reflection and calls it, so the quote goes through ConnectionManager rather than
            // straight into QuotesManager.
            var onQuote = (Action<FinInfoEntity, DateTime>)typeof(ConnectionManager).GetField("OnQuote", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ConnectionManager.Instance);
            onQuote(new FinInfoEntity { IdFiWithMask = 90603, LastWithMask = 102, FlagsWithMask = InitFlagType.Full }, DateTime.Now);

            var form = new BaseForm();
            var quotes = new global::GUI.QuotesControl(form);
            form.Filter = new Filter("90603");

            var row = Rows(quotes).Rows.Cast<DataRow>().Single();
            // Traced: Last goes from 100 to 102, and Bid keeps its 99 because the full quote
            // carried no bid.
            Assert.Equal(102, (double)row["Last"]);
            Assert.Equal(99, (double)row["Bid"]);
        }

        // With the row highlight on (the quotes' Настройки), the row whose price just changed is
        // drawn in the highlight.
        [Fact]
        public void Quotes_highlight_the_row_whose_price_changed()
        {
            QuotesManager.Instance.UpdateWithMask(new FinInfoEntity { IdFiWithMask = 90605, LastWithMask = 100 });
            var form = new BaseForm();
            var quotes = new global::GUI.QuotesControl(form) { HighlightRow = true };
            form.Filter = new Filter("90605");
            // The form is shown before the quote arrives, so the price change happens while the
            // window is on screen.
            form.Show();
            var onQuote = (Action<FinInfoEntity, DateTime>)typeof(ConnectionManager).GetField("OnQuote", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ConnectionManager.Instance);
            onQuote(new FinInfoEntity { IdFiWithMask = 90605, LastWithMask = 101 }, DateTime.Now);

            // GetCellAppearance is a non-public GridView method, called here for row handle 0 and
            // the Last column.
            var appearance = typeof(DevExpress.XtraGrid.Views.Grid.GridView).GetMethod("GetCellAppearance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Func<System.Drawing.Color> back = () => ((DevExpress.Utils.AppearanceObject)appearance.Invoke(quotes.gridView, new object[] { 0, quotes.Last, false })).BackColor;
            var lit = back();
            quotes.HighlightRow = false;
            // No particular colour is asserted: the background with HighlightRow on only has to
            // differ from the one after it is turned off.
            Assert.NotEqual(lit, back());
            form.Close();
        }

        // The trades feed adds the market trades of its instruments, newest on top, and no others.
        [Fact]
        public void Trades_feed_shows_the_market_trades_of_its_instruments()
        {
            var form = new BaseForm();
            var trades = new global::GUI.MarketTradesControl(form, true);
            // The filter is set before any trade arrives, so the rows checked below come from live
            // updates, not from an initial load.
            form.Filter = new Filter(90701);

            MarketTradesManager.Instance.Update(new AllTradeEntity { IdFI = 90701, Price = 5, Qty = 1, BuySell = OrderDirection.Buy, TradeTime = DateTime.Now });
            // This trade is for 90799, outside the filter, and must not appear; of the two others,
            // price 7 arrived last and is expected on top.
            MarketTradesManager.Instance.Update(new AllTradeEntity { IdFI = 90799, Price = 6, Qty = 1, TradeTime = DateTime.Now });
            MarketTradesManager.Instance.Update(new AllTradeEntity { IdFI = 90701, Price = 7, Qty = 3, BuySell = OrderDirection.Sell, TradeTime = DateTime.Now });

            Assert.Equal(new[] { 7.0, 5.0 }, Rows(trades).Rows.Cast<DataRow>().Select(r => (double)r["Price"]));
        }

        // The market mood settings saved for an instrument go into the layout and come back for it.
        [Fact]
        public void Queue_defaults_of_an_instrument_survive_the_layout()
        {
            var form = new BaseForm();
            var queue = new global::GUI.QueueControl(form, null);
            form.Filter = new Filter(90801);
            queue.TradesCount = 42;
            queue.BuySellRatioInterval = 5000;
            // Stores TradesCount 42 and BuySellRatioInterval 5000 as the defaults for instrument
            // 90801.
            queue.SaveDefaults();

            string saved = global::GUI.QueueControl.GetInstrumetDefaults();
            // The defaults are replaced by an empty string and then by the saved one, so the
            // values the new control reads must survive the round trip through the string.
            global::GUI.QueueControl.SetInstrumetDefaults("");
            global::GUI.QueueControl.SetInstrumetDefaults(saved);

            var form2 = new BaseForm();
            var other = new global::GUI.QueueControl(form2, null);
            form2.Filter = new Filter(90801);
            // A fresh form and control on the same instrument start with the saved values rather
            // than their own.
            Assert.Equal(42, other.TradesCount);
            Assert.Equal(5000, other.BuySellRatioInterval);
        }
    }
}
