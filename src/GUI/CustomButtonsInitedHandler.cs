/*
 * Raised with the form once its custom buttons have been set up.
 */
namespace GUI
{
    public delegate void CustomButtonsInitedHandler(BaseForm form);
}
