/*
 * Seven button kinds, from preferences and pinning to trading, filter and toolbar.
 */
namespace GUI
{
    public enum ButtonKind
    {
        Preferences,
        Pin,
        UnPin,
        Link,
        Trading,
        Filter,
        ToolBar
    }
}
