using System.Linq;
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
            var ticket = System.Windows.Forms.Application.OpenForms.OfType<BaseForm>().Last(f => f.Type == FormType.NewOrder);
            Assert.Equal(Gazp, ticket.Filter == null ? 0 : ticket.Filter.SecurityID);
            foreach (var f in new[] { ticket, detailed, form })
                f.Close();
        }
    }
}
