using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Core;
using FrontEnd;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Xunit;
using BaseForm = global::GUI.BaseForm;
using Filter = global::GUI.Filter;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The market-data windows on a terminal signed in to the front end stand-in (127.0.0.1, a
    /// free port): instruments chosen in the picker, quotes with their change fields, order
    /// books, news with their text, the option desk of an underlying.
    /// </summary>
    [Collection("Signed-in terminal")]
    public class MarketDataJobsTests
    {
        private const int Sber = 1001, Gazp = 1002, Lkoh = 1003;

        private readonly SignedInTerminal _signedIn;

        public MarketDataJobsTests(SignedInTerminal signedIn)
        {
            _signedIn = signedIn;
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

        private static List<DataRow> Rows(global::GUI.ADControl control)
        {
            return ((DataTable)control.GridControl.DataSource).Rows.Cast<DataRow>().ToList();
        }

        private static void Click(Control button)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        internal static IEnumerable<T> All<T>(Control control) where T : Control
        {
            return control.Controls.Cast<Control>().SelectMany(c => (c is T ? new[] { (T)c } : new T[0]).Concat(All<T>(c)));
        }

        // The picker has a tab per object group; the shares tab finds GAZP by a part of its code and
        // OK returns the rows selected; a search that matches nothing chooses nothing.
        [Fact]
        public void Picker_finds_shares_and_returns_the_chosen_rows()
        {
            var picker = new global::GUI.InstrumentsControl(null);
            var tabs = All<TabPage>(picker).Select(p => p.Text).ToList();
            Assert.Equal(new[] { "Акции", "Опционы", "Индексы" }, tabs);
            var shares = All<global::GUI.ObjectGroupSymbolListControl>(picker).First();
            var view = (DevExpress.XtraGrid.Views.Grid.GridView)All<DevExpress.XtraGrid.GridControl>(shares).First().MainView;
            var search = All<DevExpress.XtraEditors.TextEdit>(shares).First();
            var ok = All<DevExpress.XtraEditors.SimpleButton>(shares).First(b => b.Text == "OK");

            // the search's continuation runs on the pool here (the test thread pumps no window messages)
            SynchronizationContext.SetSynchronizationContext(null);
            search.Text = "xyz";
            Assert.True(WaitFor(() => view.RowCount == 0), "a search for nothing shows rows");
            Click(ok);
            Assert.Null(picker.Selected);

            search.Text = "gaz";
            Assert.True(WaitFor(() => view.RowCount == 1), "the search does not find GAZP");
            view.SelectRow(0);
            Click(ok);
            Assert.Equal(new[] { Gazp }, picker.Selected.PapersList);
        }

        // Группы инструментов: a list is made, gets two shares from the shares tab, takes the name
        // typed in its combo and is deleted, from the window's buttons.
        [Fact]
        public void Instrument_lists_are_created_renamed_and_deleted()
        {
            var form = new BaseForm();
            using (var groups = new global::GUI.InstrumentsControl(form))
            {
                var lists = SubscriptionManager.Instance.SymbolLists;
                Func<Control, string, Control> button = (parent, text) => All<DevExpress.XtraEditors.SimpleButton>(parent).First(b => b.Text == text);
                var combo = All<FlowLayoutPanel>(groups).SelectMany(p => p.Controls.OfType<DevExpress.XtraEditors.ComboBoxEdit>()).Single();
                var shares = All<global::GUI.ObjectGroupSymbolListControl>(groups).First();
                var view = (DevExpress.XtraGrid.Views.Grid.GridView)All<DevExpress.XtraGrid.GridControl>(shares).First().MainView;
                var search = All<DevExpress.XtraEditors.TextEdit>(shares).First();
                SynchronizationContext.SetSynchronizationContext(null);

                Click(button(groups, "Создать"));
                string created = groups.CurrentListName;
                Assert.Equal(created, combo.Text);
                foreach (var code in new[] { "sber", "gazp" })
                {
                    search.Text = code;
                    Assert.True(WaitFor(() => view.RowCount == 1 && (string)view.GetDataRow(0)["issue"] == code.ToUpperInvariant()), "the search does not find " + code);
                    Click(button(shares, "Добавить все"));
                }
                Assert.Equal(new[] { Sber, Gazp }, lists.GetList(created));

                combo.Text = "Мои акции";
                Click(button(groups, "Переименовать"));
                Assert.DoesNotContain(created, lists.GetListNames());
                Assert.Equal(new[] { Sber, Gazp }, lists.GetList("Мои акции"));

                Click(button(groups, "Удалить"));
                Assert.DoesNotContain("Мои акции", lists.GetListNames());
            }
        }

        // One-row quotes: the change fields, volume and trade count move; "Удалить инструмент"
        // takes the focused row out.
        [Fact]
        public void Quotes_show_changes_and_the_menu_removes_an_instrument()
        {
            var form = new BaseForm();
            using (var quotes = new global::GUI.QuotesControl(form))
            {
                form.Filter = new Filter(Sber + ";" + Gazp);
                Assert.True(WaitFor(() => Rows(quotes).All(r => r["PrevLast"] is double p && p > 0 && r["Change"] is double
                    && r["VolToday"] is long v && v > 0 && r["NumTrades"] is long n && n > 0)), "no change fields, volume or trade count");
                var row = Rows(quotes)[0];
                Assert.Equal((double)row["Last"] - (double)row["PrevLast"], (double)row["Change"], 6);

                quotes.gridView.FocusedRowHandle = 0;
                quotes._removeInstrumentItem.PerformClick();
                Assert.Equal(new[] { Gazp }, Rows(quotes).Select(r => (int)r["IdFI"]));
            }
        }

        // Торговать on a row whose instrument has no last price yet opens the order ticket (with no price).
        [Fact]
        public void Quotes_trade_click_without_a_last_price_opens_the_ticket()
        {
            var form = new BaseForm();
            using (var quotes = new global::GUI.QuotesControl(form))
            {
                var row = ((DataTable)quotes.GridControl.DataSource).NewRow();
                row["IdFI"] = Sber;
                var before = Application.OpenForms.OfType<BaseForm>().ToList();
                typeof(global::GUI.QuotesControl).GetMethod("OnClickActionHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(quotes, new object[] { global::GUI.OnClickAction.Trade, new System.Drawing.Rectangle(0, 0, 10, 10), row, quotes.gridView });
                var ticket = Application.OpenForms.OfType<BaseForm>().Except(before).SingleOrDefault();
                Assert.IsType<global::GUI.NewOrderControl>(ticket?.control);
                ticket.Close();
            }
        }

        // The order book of LKOH: sell levels over buy levels, and they move.
        [Fact]
        public void Queue_shows_the_book_levels_that_move()
        {
            var form = new BaseForm();
            using (var queue = new global::GUI.QueueControl(form, null))
            {
                // a window with its handle, as on screen: the book's updates come on its thread
                Assert.NotEqual(IntPtr.Zero, queue.Handle);
                form.Filter = new Filter(Lkoh);
                Func<string> levels = () => string.Join(";", Rows(queue).Select(r => r["BuyQty"] + "/" + r["Price"] + "/" + r["SellQty"]));
                Assert.True(SignedInTerminal.WaitFor(() => Rows(queue).Count >= 10), "no levels");
                var first = levels();
                var prices = Rows(queue).Select(r => (double)r["Price"]).ToList();
                Assert.Equal(prices.OrderByDescending(p => p), prices);
                Assert.True(SignedInTerminal.WaitFor(() => levels() != first), "the levels do not move");
            }
        }

        // Центрировать: in a window shorter than the book the best ask and bid come to the middle, and
        // stay there while the book refills.
        [Fact]
        public void Queue_centres_the_spread_and_keeps_it_there()
        {
            var form = new BaseForm();
            using (var host = new Form { ClientSize = new System.Drawing.Size(300, 140) })
            using (var queue = new global::GUI.QueueControl(form, null) { Dock = DockStyle.Fill })
            {
                host.Controls.Add(queue);
                host.Show();
                form.Filter = new Filter(Lkoh);
                Assert.True(SignedInTerminal.WaitFor(() => Rows(queue).Count >= 10), "no levels");
                var grid = All<DataGridView>(queue).Single();
                Func<int, System.Drawing.Rectangle> at = i => grid.GetRowDisplayRectangle(i, false);
                Func<string> shown = () => string.Join(",", Enumerable.Range(0, grid.RowCount).Where(i => !at(i).IsEmpty && at(i).Y >= 0 && at(i).Bottom <= grid.ClientSize.Height));
                // the book is laid out longer than its window (its scroll bar shown) before it is centred
                Assert.True(SignedInTerminal.WaitFor(() => grid.Controls.OfType<VScrollBar>().Any(b => b.Visible)), "no scroll bar");
                queue.CenterQueue();
                int bestAsk = Rows(queue).FindLastIndex(r => r["SellQty"] is int);
                string centred = shown();
                var rows = centred.Split(',').Select(int.Parse).ToList();
                Assert.True(rows.Count < 10 && rows[0] > 0 && rows.Last() < 9 && rows.Contains(bestAsk) && rows.Contains(bestAsk + 1), "rows shown: " + centred);
                var prices = Rows(queue)[0]["Price"];
                Assert.True(SignedInTerminal.WaitFor(() => !Equals(Rows(queue)[0]["Price"], prices)), "the book does not refill");
                Assert.Equal(centred, shown());
            }
        }

        // A level clicked in the book opens the order ticket on the book's instrument at that price.
        [Fact]
        public void A_level_clicked_in_the_book_opens_the_ticket_on_it()
        {
            var form = new BaseForm();
            using (var queue = new global::GUI.QueueControl(form, null))
            {
                Assert.NotEqual(IntPtr.Zero, queue.Handle);
                form.Filter = new Filter(Lkoh);
                Assert.True(SignedInTerminal.WaitFor(() => Rows(queue).Count >= 10), "no levels");
                var grid = All<DataGridView>(queue).Single();
                // a level of a whole price (the ticket's rounding to the price step is not what is asked here)
                int level = Enumerable.Range(5, 5).First(i => (double)Rows(queue)[i]["Price"] % 1 == 0);
                double price = (double)Rows(queue)[level]["Price"];
                var before = Application.OpenForms.OfType<BaseForm>().ToList();
                typeof(DataGridView).GetMethod("OnCellMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(1, level, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)) });
                using (var ticketForm = Application.OpenForms.OfType<BaseForm>().Except(before).Single())
                {
                    var ticket = Assert.IsType<global::GUI.NewOrderControl>(ticketForm.control);
                    Assert.Equal(Lkoh, ticket.GroupInstrument);
                    Assert.Equal((decimal)price, SignedInTerminal.Field<global::GUI.NewOrderInstrumentSelection>(ticket, "newOrderInstrumentSelection").PriceLimit);
                }
            }
        }

        // The scalper's book (Создать окно > Скальперский стакан), centred: a level clicked by the mouse opens
        // the ticket and the book stays centred through its refills.
        [Fact]
        public void A_level_clicked_in_the_centred_book_leaves_it_centred()
        {
            using (var form = new BaseForm(global::GUI.FormType.Queue, new Filter(Gazp), false, false) { ClientSize = new System.Drawing.Size(300, 160) })
            {
                form.Show();
                var queue = (global::GUI.QueueControl)form.control;
                var grid = All<DataGridView>(queue).Single();
                Assert.True(SignedInTerminal.WaitFor(() => Rows(queue).Count >= 10 && grid.Controls.OfType<VScrollBar>().Any(b => b.Visible)), "no levels over the window");
                queue.CenterQueue();
                int top = grid.FirstDisplayedScrollingRowIndex, level = top + 2;
                Assert.True(top > 0, "not centred");
                var before = Application.OpenForms.OfType<BaseForm>().ToList();
                var cell = grid.GetCellDisplayRectangle(1, level, false);
                foreach (var name in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                    typeof(DataGridView).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0) });
                using (var ticketForm = Application.OpenForms.OfType<BaseForm>().Except(before).Single())
                {
                    var prices = Rows(queue)[0]["Price"];
                    Assert.True(SignedInTerminal.WaitFor(() => !Equals(Rows(queue)[0]["Price"], prices)), "the book does not refill");
                    Application.DoEvents();
                    Assert.Equal(top, grid.FirstDisplayedScrollingRowIndex);
                }
            }
        }

        // The news window subscribes the news: the headlines come, and an item's text on request.
        [Fact]
        public void News_window_gets_the_headlines_and_their_text()
        {
            var form = new BaseForm();
            var news = new global::GUI.NewsControl(form);
            Assert.True(WaitFor(() => ((System.Collections.IList)news.GridControl.DataSource).Count >= 3), "no headlines in the window");
            string body = null;
            Action<NewsEntity> onBody = n => body = n.BodyNews;
            global::Core.Managers.NewsManager.Instance.OnNewsBodyUpdate += onBody;
            try
            {
                global::Core.Managers.NewsManager.Instance.RequestNewsBody(1);
                Assert.True(WaitFor(() => body != null), "no news text");
                Assert.Contains("dividend", body);
            }
            finally
            {
                global::Core.Managers.NewsManager.Instance.OnNewsBodyUpdate -= onBody;
            }
        }

        // A news window holding rows before the news flows came (as one restored from a layout
        // before sign-in) gets every row's source when the NewsFlow table loads.
        [Fact]
        public void News_rows_get_their_source_when_the_news_flows_load()
        {
            NewsFlowEntity flow;
            Assert.True(DataStorageShared.NewsFlows.TryRemove(1, out flow), "no news flow");
            System.Collections.IList rows;
            try
            {
                rows = (System.Collections.IList)new global::GUI.NewsControl(new BaseForm()).GridControl.DataSource;
                Assert.True(WaitFor(() => rows.Count >= 3), "no headlines in the window");
            }
            finally
            {
                DataStorageShared.NewsFlows[1] = flow;
            }
            Func<bool> allSourced = () => rows.Cast<object>().All(r => r.GetType().GetProperty("DescNewsFlow").GetValue(r) != null);
            Assert.False(allSourced(), "the rows had their source already");
            global::Core.ADCore.Instance.NotifyOnTableLoaded(EntityType.NewsFlow);
            Assert.True(SignedInTerminal.WaitFor(allSourced), "a row without its source");
        }

        // News that come after the first load pop up, each in its own window with its news id and
        // headline, the second stacked above the first at the bottom right.
        [Fact]
        public void Arriving_news_pop_up_stacked()
        {
            // the news window subscribes the news
            var news = new global::GUI.NewsControl(new BaseForm());
            Assert.True(WaitFor(() => ((System.Collections.IList)news.GridControl.DataSource).Count >= 3), "no headlines in the window");
            _signedIn.Server.Market.AddNews("First typed headline");
            _signedIn.Server.Market.AddNews("Second typed headline");
            // the open forms are read again when a pop-up made meanwhile changed them
            Func<List<global::GUI.PopupMessage>> popups = () =>
            {
                try { return Application.OpenForms.OfType<global::GUI.PopupMessage>().Where(p => p.IDNews > 3).OrderBy(p => p.Order).ToList(); }
                catch (InvalidOperationException) { return new List<global::GUI.PopupMessage>(); }
            };
            List<global::GUI.PopupMessage> shown = null;
            Assert.True(SignedInTerminal.WaitFor(() => (shown = popups()).Count == 2), "no news pop-ups");
            Assert.Equal(new[] { "First typed headline", "Second typed headline" }, shown.Select(p => All<Label>(p).Single().Text));
            Assert.Equal(new[] { "Новости", "Новости" }, shown.Select(p => All<GroupBox>(p).Single().Text));
            Assert.Equal(shown[0].Top, shown[1].Bottom);
            foreach (var popup in shown)
                popup.Close();
        }

        // The option desk of SBER lists its calls and puts.
        [Fact]
        public void Option_desk_shows_the_calls_and_puts_of_its_underlying()
        {
            var form = new BaseForm();
            using (var desk = new global::GUI.OptionDeskControl(form))
            {
                // the quotes reach the desk on its own thread, as on a shown window
                desk.CreateControl();
                form.Filter = new Filter(Sber);
                var rows = Rows(desk);
                Assert.Equal(3, rows.Count(r => (string)r["Kind"] == "Call"));
                Assert.Equal(3, rows.Count(r => (string)r["Kind"] == "Put"));
                Assert.True(SignedInTerminal.WaitFor(() => Rows(desk).All(r => r["Last"] is double p && p > 0)), "no option quotes");
            }
        }
    }
}
