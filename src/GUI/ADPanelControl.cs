namespace GUI
{
    using DevExpress.XtraEditors;

    /// <summary>
    /// Panel of the terminal's forms (the order ticket's rows).
    /// </summary>
    public class ADPanelControl : PanelControl
    {
    }
}
