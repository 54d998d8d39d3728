using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using GUI;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The windows' right-click menus and hotkeys on a signed-in terminal: clone, link group and
    /// ticket, Автопрокрутка, the feed's pick, the chart's and the book's hotkeys, the grid's
    /// column fit and header sort, the caption after Скрыть.
    /// </summary>
    [Collection("Signed-in terminal")]
    public class WindowMenusTests
    {
        private const int Sber = 1001, Gazp = 1002, Lkoh = 1003;

        public WindowMenusTests(SignedInTerminal signedIn)
        {
        }

        // Клонировать окно on Котировки: the clone lists the same instruments.
        [Fact]
        public void The_quotes_clone_lists_the_same_instruments()
        {
            var form = BaseForm.BuildForm(FormType.FinInfo);
            var quotes = (QuotesControl)form.control;
            quotes.FilterEx = new Filter(Lkoh + ";" + Sber + ";" + Gazp).Serialize();
            quotes.barButtonItemClone.PerformClick();
            var clone = PageControl.Instance.SelectedPage.Forms.Last();
            Assert.NotSame(form, clone);
            Assert.Equal(quotes.FilterEx, ((QuotesControl)clone.control).FilterEx);
            clone.Close();
            form.Close();
        }

        // Котировки and Детальная котировка in one link group: a row chosen in the quotes moves the
        // other window to it, and the quotes' Новая заявка opens on it.
        [Fact]
        public void A_quotes_row_moves_its_link_group_and_the_ticket_takes_it()
        {
            var form = BaseForm.BuildForm(FormType.FinInfo);
            var detailed = BaseForm.BuildForm(FormType.DetailedQuote, new Filter(Sber));
            form.LinkGroup = detailed.LinkGroup = BaseForm.LinkGroupEnum.Red;
            var quotes = (QuotesControl)form.control;
            quotes.FilterEx = new Filter(Sber + ";" + Gazp).Serialize();
            quotes.gridView.FocusedRowHandle = 1;
            Assert.True(SignedInTerminal.WaitFor(() => detailed.Filter.SecurityID == Gazp, 3000), "the linked window stays on " + detailed.Filter.SecurityID);
            quotes.bbiNewOrder.PerformClick();
            var ticket = Application.OpenForms.OfType<BaseForm>().Last(f => f.Type == FormType.NewOrder);
            Assert.Equal(Gazp, ticket.Filter == null ? 0 : ticket.Filter.SecurityID);
            foreach (var f in new[] { ticket, detailed, form })
                f.Close();
        }

        // Закрепить окно on a row's pop-up ticket: the pop-up lets go of the ticket it hands over,
        // and the ticket's pick moves the link group of the window now holding it.
        [Fact]
        public void A_pinned_ticket_moves_the_link_group_of_its_new_window()
        {
            var popup = new BaseForm(FormType.NewOrder, new Filter(Sber), false, true);
            popup.Show();
            var ticket = (NewOrderControl)popup.control;
            ticket.bbiAttach.PerformClick();
            var pinned = (BaseForm)popup.Tag;
            Assert.Same(ticket, pinned.control);
            Assert.Null(popup.control);
            var detailed = BaseForm.BuildForm(FormType.DetailedQuote, new Filter(Sber));
            pinned.LinkGroup = detailed.LinkGroup = BaseForm.LinkGroupEnum.Red;
            ticket.GroupInstrument = Gazp;
            Assert.True(SignedInTerminal.WaitFor(() => detailed.Filter.SecurityID == Gazp, 3000), "the linked window stays on " + detailed.Filter.SecurityID);
            foreach (var f in new[] { detailed, pinned, popup })
                if (!f.IsDisposed)
                    f.Close();
        }

        // Автопрокрутка on the scalper: scrolled to its top, it comes back to its centre as the book
        // refills.
        [Fact]
        public void The_scalper_with_autoscroll_comes_back_to_its_centre()
        {
            var form = new BaseForm();
            using (var host = new Form { ClientSize = new Size(300, 140) })
            using (var queue = new QueueControl(form, null) { Dock = DockStyle.Fill })
            {
                host.Controls.Add(queue);
                host.Show();
                form.Filter = new Filter(Lkoh);
                var view = queue.gridView;
                Assert.True(SignedInTerminal.WaitFor(() => view.RowCount >= 10 && view.IsRowVisible(0) == RowVisibleState.Visible
                    && view.IsRowVisible(view.RowCount - 1) != RowVisibleState.Visible), "no levels longer than the window");
                queue.bbiAutoScroll.PerformClick();
                view.TopRowIndex = 0;
                // the best ask and bid shown again, the book scrolled down to them
                Func<int> bestAsk = () => ((System.Data.DataTable)queue.GridControl.DataSource).Rows.Cast<System.Data.DataRow>().ToList().FindLastIndex(r => r["SellQty"] is int);
                Assert.True(SignedInTerminal.WaitFor(() => view.TopRowIndex > 0 && view.IsRowVisible(bestAsk()) == RowVisibleState.Visible
                    && view.IsRowVisible(bestAsk() + 1) == RowVisibleState.Visible), "the book stays at row " + view.TopRowIndex);
            }
        }

        // Лента сделок as time and sales on GAZP, then Выбрать инструменты… LKOH: it follows LKOH.
        [Fact]
        public void Time_and_sales_takes_the_second_pick_in_place_of_the_first()
        {
            using (var form = new BaseForm(FormType.TimeAndSales, new Filter(Gazp), false, false))
            {
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var picker = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<InstrumentsControl>()).FirstOrDefault();
                    if (picker == null)
                        return;
                    timer.Stop();
                    typeof(InstrumentsControl).GetMethod("Choose", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(picker, new object[] { new[] { Lkoh } });
                };
                timer.Start();
                // the trades reach the window on its own thread, as on a shown window
                var handle = form.control.Handle;
                ((MarketTradesControl)form.control).bbiMultipleChoice.PerformClick();
                Assert.Equal(Lkoh, form.Filter.SecurityID);
            }
        }

        // Переключение вида курсора and Скрыть / открыть торговую область pressed over the chart: the
        // next cursor kind, the trading area shown.
        [Fact]
        public void Chart_hotkeys_switch_its_cursor_and_trading_area()
        {
            using (var form = new BaseForm(FormType.Chart, new Filter(Sber), false, false))
            {
                var chart = (global::GUI.Charting.ChartingControl)form.control;
                var cursor = chart.CursorType;
                var trading = chart.ChartEngine.ShowTradingObjects;
                global::GUI.Services.IHotkeyReceiver receiver = chart;
                receiver.OnHotkey(global::GUI.Services.HotkeyAction.ChangeChartMode);
                receiver.OnHotkey(global::GUI.Services.HotkeyAction.ShowHideTradeArea);
                Assert.NotEqual(cursor, chart.CursorType);
                Assert.NotEqual(trading, chart.ChartEngine.ShowTradingObjects);
            }
        }

        // Заявки (columns fitted to the window): Подбор ширины колонок changes their widths, and a left
        // click on a header sorts by its column.
        [Fact]
        public void Orders_grid_fits_its_columns_and_sorts_by_a_header_click()
        {
            var form = BaseForm.BuildForm(FormType.Orders);
            form.Show();
            var grid = MarketDataJobsTests.All<DataGridView>(form).First(g => g.Visible && g.ColumnCount > 1);
            Func<string> widths = () => string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Width));
            string before = widths();
            form.control.bbiBestFit.PerformClick();
            Application.DoEvents();
            Assert.NotEqual(before, widths());

            var column = grid.Columns.Cast<DataGridViewColumn>().Select(c => (DevExpress.XtraGrid.Columns.GridColumn)c.Tag)
                .First(c => c.OptionsColumn.AllowSort != DevExpress.Utils.DefaultBoolean.False && c.SortOrder == DevExpress.Data.ColumnSortOrder.None);
            var header = grid.GetCellDisplayRectangle(grid.Columns.Cast<DataGridViewColumn>().First(c => c.Tag == column).Index, -1, false);
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, header.X + header.Width / 2, header.Y + header.Height / 2, 0) });
            Assert.Equal(DevExpress.Data.ColumnSortOrder.Ascending, column.SortOrder);
            form.Close();
        }

        // Скрыть, then a click on the 5 px strip: the caption comes back at once, the window's content
        // below it.
        [Fact]
        public void The_caption_comes_back_after_a_click_on_the_strip()
        {
            var form = BaseForm.BuildForm(FormType.Orders);
            form.Show();
            form.DoHideFormCaption();
            var content = SignedInTerminal.Field<Control>(form, "panelControl1");
            Assert.Equal(0, content.Top);
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(SignedInTerminal.Field<Control>(form, "panelHideCaption"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 2, 0) });
            Assert.True(content.Top > 0 && content.Top == form.DisplayRectangle.Top, "the content at " + content.Top + ", the caption " + form.DisplayRectangle.Top);
            form.Close();
        }
    }
}
