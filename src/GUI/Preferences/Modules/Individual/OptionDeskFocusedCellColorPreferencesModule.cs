/*
 * Preference page that edits the focused-cell color of a form's hosted OptionDeskControl, reading
 * it in LoadSettings and writing it back in StoreSettings.
 */
using System.Windows.Forms;

namespace GUI.Preferences.Modules.Individual
{
    public partial class OptionDeskFocusedCellColorPreferencesModule : UserControl, IPreferencesModule
    {
        public OptionDeskFocusedCellColorPreferencesModule()
        {
            InitializeComponent();
        }

        public void LoadSettings(BaseForm form)
        {
            // The cast throws if form.control holds another control type, so this page only suits
            // forms that host an OptionDeskControl.
            OptionDeskControl child = (OptionDeskControl)form.control;
            colorEditFocusedCell.Color = child.FocusedCellColor;
        }

        public void StoreSettings(BaseForm form)
        {
            OptionDeskControl child = (OptionDeskControl)form.control;
            child.FocusedCellColor = colorEditFocusedCell.Color;
        }

        public Control GetControl()
        {
            return this;
        }
    }
}
