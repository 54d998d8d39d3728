using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// Модуль настроек: цвет выделенной (текущей) строки окна.
    /// </summary>
    public partial class FocusedRowModule : UserControl, IPreferencesModule
    {
        public FocusedRowModule()
        {
            InitializeComponent();
        }

        public void LoadSettings(BaseForm form)
        {
            colorEditFocusedRow.Color = form.control.FocusedRowColor;
        }

        public void StoreSettings(BaseForm form)
        {
            form.control.FocusedRowColor = colorEditFocusedRow.Color;
        }

        public Control GetControl()
        {
            return this;
        }
    }
}
