/*
 * Signature for handlers that receive a changed OrderDirection.
 */
namespace GUI
{
    using SELRABEX.Common.DataStructures;

    public delegate void OrderBuySellChangedHandler(OrderDirection buySell);
}
