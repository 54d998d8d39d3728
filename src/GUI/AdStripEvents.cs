/*
 * Two event kinds for a strip: closing it, or taking an action.
 */
namespace GUI
{
    public enum AdStripEvents
    {
        aseClosing,
        aseAction
    }
}
