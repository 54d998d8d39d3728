/*
 * Handles a toolbar action and its data for a control, returning a bool.
 */
namespace GUI
{
    using Core;

    public delegate bool ButtonActionHandler(GUI.ADControl control, ToolBarActionAndData action);
}
