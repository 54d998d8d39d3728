/*
 * Loads and stores settings on a BaseForm, and returns the Windows Forms control it works with.
 */
namespace GUI
{
    #region Using Directives

    using DevExpress.XtraGrid.Views.BandedGrid;
    using System.Windows.Forms;

    #endregion

    public interface IPreferencesModule
    {
        void LoadSettings(BaseForm form);

        void StoreSettings(BaseForm form);

        Control GetControl();
    }
}
