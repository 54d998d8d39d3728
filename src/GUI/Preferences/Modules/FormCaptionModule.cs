/*
 * Preference page that loads a form's title and caption visibility into its editors and writes
 * them back; LoadSettings fills the editors before StoreSettings reads them.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace GUI.Preferences.Modules
{
    public partial class FormCaptionModule : DevExpress.XtraEditors.XtraUserControl, IPreferencesModule
    {
        public FormCaptionModule()
        {
            InitializeComponent();
        }

        public void LoadSettings(BaseForm form)
        {
            textEditFormName.Text = form.Text;
            // The checkbox means "show caption", so it holds the inverse of HideFormCaption.
            checkEditFormCaption.Checked = !form.HideFormCaption;
            // The checkbox cannot be changed while the form is maximized, though StoreSettings
            // still applies whatever it shows.
            checkEditFormCaption.Enabled = form.WindowState != FormWindowState.Maximized;

        }

        public void StoreSettings(BaseForm form)
        {
            form.Text = textEditFormName.Text;
            form.HideFormCaption = !checkEditFormCaption.Checked;
        }

        public Control GetControl()
        {
            return this;
        }
    }
}
