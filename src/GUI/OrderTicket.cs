using System.Drawing;
using System.Windows.Forms;
using Core.Enums.MetricaEnums;

namespace GUI
{
    /// <summary>
    /// Opens the order ticket (NewOrderControl) from a click in a screen's row: the ticket takes the
    /// row's instrument and price and opens under the cell clicked, as a pop-up that closes when it
    /// loses focus.
    /// </summary>
    public static class OrderTicket
    {
        public class Params
        {
            public int IdFI { get; set; }
            public double Price { get; set; }
            /// <summary>
            /// The clicked cell, in screen coordinates.
            /// </summary>
            public Rectangle Rect { get; set; }
            /// <summary>
            /// Where the order comes from (tracking).
            /// </summary>
            public OrderSendFrom SendFrom { get; set; }
        }

        public static void CreateOrder(Params p)
        {
            var filter = new Filter();
            filter.Subscribe(p.IdFI);
            var form = new BaseForm(FormType.NewOrder, filter, false, true);
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(p.Rect.Left, p.Rect.Bottom);
            var ticket = form.control as NewOrderControl;
            if (ticket != null && p.Price > 0)
                ticket.newOrderInstrumentSelection.SetPriceOutSide(p.Price);
            form.Show();
        }
    }
}
