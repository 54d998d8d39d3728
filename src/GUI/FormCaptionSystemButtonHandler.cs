/*
 * Callback that receives a system caption button of a form.
 */
namespace GUI
{
    public delegate void FormCaptionSystemButtonHandler(ADCaptionButtonSystem button);
}
