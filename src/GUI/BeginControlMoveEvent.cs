/*
 * Parameterless void callback used to signal that a control move begins.
 */
namespace GUI
{
    public delegate void BeginControlMoveEvent();
}
