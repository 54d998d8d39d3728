/*
 * Reports that a toolbar action's button was shown or hidden, per the bool.
 */
namespace GUI
{
    using Core;

    public delegate void ButtonVisibilityChangedHandler(ToolBarActionAndData button, bool visible);
}
