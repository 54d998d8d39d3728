/*
 * Font page with color, size, bold and italic editors for header and main text, laid out by the
 * designer.
 */
namespace GUI.Preferences.Modules.Individual
{
    public partial class NewsControlMainPreferencesModule : DevExpress.XtraEditors.XtraUserControl
    {
        public NewsControlMainPreferencesModule()
        {
            InitializeComponent();
        }
    }
}
