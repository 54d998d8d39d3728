/*
 * Reports a caption button's checked state change, passing the old and new values.
 */
namespace GUI
{
    public delegate void ButtonChecked(ADCaptionButton button, bool from, bool to);
}
