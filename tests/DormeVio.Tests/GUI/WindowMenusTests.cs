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
    }
}
