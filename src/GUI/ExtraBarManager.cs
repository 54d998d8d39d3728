namespace GUI
{
    using DevExpress.XtraBars;

    /// <summary>
    /// Bar manager of a BaseForm's borderless menus.
    /// </summary>
    public class ExtraBarManager : BarManager
    {
    }
}
