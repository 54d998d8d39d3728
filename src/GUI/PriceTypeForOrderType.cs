/*
 * Price type choices for an order type; None is 0, the default.
 */
namespace GUI
{
    public enum PriceTypeForOrderType
    {
        None,
        Average,
        United
    }
}
