/*
 * Signature for handlers of an EventCalcColumnBestWidth column-width calculation event.
 */
namespace GUI
{
    public delegate void OnCalcColumnBestWidthHandler(EventCalcColumnBestWidth e);
}
