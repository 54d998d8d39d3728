namespace GUI
{
    using System.ComponentModel;
    using DevExpress.XtraBars;

    /// <summary>
    /// Drop-down panel of the main window (news and menu pop-ups).
    /// </summary>
    public class ADPopupControlContainer : PopupControlContainer
    {
        public ADPopupControlContainer(IContainer container)
            : base(container)
        {
        }
    }
}
