/*
 * Border around a caption button: none, a simple frame, or a delimiter.
 */
namespace GUI
{
    public enum CaptionButtonBorderStyle
    {
        None,
        Simple,
        Delimiter
    }
}
