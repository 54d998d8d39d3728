/*
 * Signature for handlers told of an update by a NewOrderInstrumentSelection.
 */
namespace GUI
{
    public delegate void OrderUpdatedHandler(NewOrderInstrumentSelection sender);
}
