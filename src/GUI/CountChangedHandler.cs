/*
 * Reports an orders control's new count together with the control that sent it.
 */
namespace GUI
{
    public delegate void CountChangedHandler(OrdersControl sender, int Count);
}
