/*
 * Asked whether the button for a toolbar action shows as checked.
 */
namespace GUI
{
    using Core;

    public delegate bool ButtonIsCheckedHandler(ToolBarActionAndData action);
}
