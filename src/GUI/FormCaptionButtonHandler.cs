/*
 * Callback that receives one caption button of a form.
 */
namespace GUI
{
    public delegate void FormCaptionButtonHandler(ADCaptionButton button);
}
