/*
 * Signature for a handler that receives an idFI and the NewOrderInstrumentSelection that raised
 * it.
 */
namespace GUI
{
    public delegate void IdFiChangedHandler(int idFI, NewOrderInstrumentSelection sender);
}
