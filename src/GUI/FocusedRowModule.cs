/*
 * Edits two colours of the window's control: the focused row, and that row while the grid lacks
 * focus. LoadSettings reads them into two colour editors, and StoreSettings writes them back to
 * the control and to its grid view's appearance, then refreshes the control.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI
{
    /// <summary>
    /// Модуль настроек выделенной строки: the colour of the focused row of the window's grid and
    /// of that row when the window is not active (ADControl.FocusedRowColor, InactiveRowColor).
    /// </summary>
    public class FocusedRowModule : XtraUserControl, IPreferencesModule
    {
        private ExtendedColorEdit FocusedRowColor;
        private ExtendedColorEdit InactiveRowColor;

        public FocusedRowModule()
        {
            FocusedRowColor = new ExtendedColorEdit { Location = new System.Drawing.Point(158, 6), Size = new System.Drawing.Size(180, 20) };
            InactiveRowColor = new ExtendedColorEdit { Location = new System.Drawing.Point(158, 32), Size = new System.Drawing.Size(180, 20) };
            var focusedLabel = new LabelControl { Location = new System.Drawing.Point(8, 9), Text = "Выделенная строка" };
            var inactiveLabel = new LabelControl { Location = new System.Drawing.Point(8, 35), Text = "В неактивном окне" };
            Controls.AddRange(new Control[] { FocusedRowColor, InactiveRowColor, focusedLabel, inactiveLabel });
            Name = "FocusedRowModule";
            Size = new System.Drawing.Size(350, 60);
        }

        public void LoadSettings(BaseForm form)
        {
            // form.control must be set; both calls read or write it without a null check.
            FocusedRowColor.Color = form.control.FocusedRowColor;
            InactiveRowColor.Color = form.control.InactiveRowColor;
        }

        public void StoreSettings(BaseForm form)
        {
            form.control.FocusedRowColor = FocusedRowColor.Color;
            form.control.InactiveRowColor = InactiveRowColor.Color;
            var view = form.control.GridView;
            // A control without a grid view still keeps the colours in its properties, and only
            // its RefreshControl call follows.
            if (view != null)
            {
                view.Appearance.FocusedRow.BackColor = FocusedRowColor.Color;
                // UseBackColor is turned on so the view uses these colours rather than its default
                // appearance.
                view.Appearance.FocusedRow.Options.UseBackColor = true;
                view.Appearance.HideSelectionRow.BackColor = InactiveRowColor.Color;
                view.Appearance.HideSelectionRow.Options.UseBackColor = true;
            }
            form.control.RefreshControl();
        }

        public Control GetControl()
        {
            // The module is its own editor panel.
            return this;
        }
    }
}
