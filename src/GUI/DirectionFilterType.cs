/*
 * Filter on trade direction: no filter, only buy, or only sell.
 */
namespace GUI
{
    public enum DirectionFilterType
    {
        None,
        Buy,
        Sell
    }
}
