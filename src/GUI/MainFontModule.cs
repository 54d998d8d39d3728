/*
 * A settings panel that copies a grid control's font family, color, size, bold and italic style,
 * row-height correction and horizontal indent into editors and writes them back. The constructor
 * can hide the size and style row, moving the lower rows up, and can hide the color picker.
 * LoadSettings and StoreSettings then read or write only the values whose editors are shown.
 * Controls implementing ITwoRowsControl are handled through their ControlSettings. Other controls
 * use their own properties and the grid main view's row appearance. StoreSettings ends both
 * branches with RefreshControl.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public partial class MainFontModule : XtraUserControl, IPreferencesModule
    {
        /// <summary>
        /// Set once in the constructor; decides whether size and style come from the editors or
        /// stay as the caller passes them.
        /// </summary>
        private bool ShowFontSelect = false;
        public MainFontModule(bool showFontSelect = false, bool showColorSelect = true)
        {
            ShowFontSelect = showFontSelect;

            InitializeComponent();

            if (!ShowFontSelect)
            {
                MainFontSize.Visible = false;
                FontBold.Visible = false;
                FontItalic.Visible = false;

                // Distance from the size row to the row-height row; with the designer tops 33 and
                // 59 this is 26, so the lower rows move up 26 pixels and the panel shrinks from
                // 117 to 91.
                int sub = spinEditRowHeighCorrection.Top - MainFontSize.Top;

                spinEditRowHeighCorrection.Top -= sub;
                labelControl1.Top -= sub;

                spinEditHorizontalIndent.Top -= sub;
                labelControl43.Top -= sub;

                Height -= sub;
            }

            if (!showColorSelect)
            {
                MainFontColor.Visible = false;
            }
        }

        public virtual void LoadSettings(BaseForm form)
        {
            spinEditRowHeighCorrection.Value = (decimal)form.control.MinRowHeightCorrection;
            spinEditHorizontalIndent.Value = (decimal)form.control.HorizontalIndent;

            MainFontEdit.SelectedItem = form.control.MainFont;

            // A hidden picker leaves the color unread here and unwritten in StoreSettings.
            if(MainFontColor.Visible)
            {
                if (form.control is ITwoRowsControl)
                {
                    MainFontColor.Color = ((ITwoRowsControl)form.control).ControlSettings.FirstRowColor;
                }
                else
                {
                    MainFontColor.Color = form.control.MainFontColor;
                }
            }

            if (ShowFontSelect)
            {
                if (form.control is ITwoRowsControl)
                {
                    MainFontSize.Text = ((ITwoRowsControl)form.control).ControlSettings.FirstRowFontSize.ToString(); ;
                    FontBold.Checked = ((ITwoRowsControl)form.control).ControlSettings.FirstRowFont.Bold;
                    FontItalic.Checked = ((ITwoRowsControl)form.control).ControlSettings.FirstRowFont.Italic;
                }
                else
                {
                    // Requires the form's main view to be an ADGridView, otherwise the cast
                    // throws.
                    ADGridView MainView = (ADGridView)form.GridControl.MainView;

                    MainFontSize.Text = ((int)form.control.MainFontSize).ToString();
                    FontBold.Checked = MainView.Appearance.Row.Font.Bold;
                    FontItalic.Checked = MainView.Appearance.Row.Font.Italic;
                }
            }
        }

        private Font GetCurrentFont(int fontSize, System.Drawing.FontStyle fontStyle)
        {
            if (ShowFontSelect)
            {
                // Throws FormatException if the text is not an integer.
                int newSize = int.Parse(MainFontSize.Text);

                FontStyle newFontStyle = FontStyle.Regular;
                if (FontBold.Checked) newFontStyle |= FontStyle.Bold;
                if (FontItalic.Checked) newFontStyle |= FontStyle.Italic;

                return new Font((string)MainFontEdit.SelectedItem, newSize, newFontStyle);
            }
            else
            {
                return new Font((string)MainFontEdit.SelectedItem, fontSize, fontStyle);
            }
        }

        /// <summary>
        /// The indent is written first for both kinds of control; the row-height correction is
        /// written just before each RefreshControl.
        /// </summary>
        public virtual void StoreSettings(BaseForm form)
        {
            form.control.HorizontalIndent = (int)spinEditHorizontalIndent.Value;
            if (form.control is ITwoRowsControl)
            {
                ITwoRowsControlSettings settings = ((ITwoRowsControl)form.control).ControlSettings;
                if (MainFontColor.Visible)
                {
                    if (settings is TwoRowsControlHelper)
                        ((TwoRowsControlHelper)settings).ApplyForeColorToAll = true;
                    settings.FirstRowColor = MainFontColor.Color;

                    if (settings is TwoRowsControlHelper)
                        ((TwoRowsControlHelper)settings).ApplyForeColorToAll = true;
                    settings.SecondRowColor = MainFontColor.Color;
                }

                if (settings is TwoRowsControlHelper)
                    ((TwoRowsControlHelper)settings).ApplyFontToAll = true;
                // Each row passes its own size and style, so with size selection hidden the rows
                // keep their differing sizes and styles, and with it shown both rows get the same
                // ones.
                settings.FirstRowFont = GetCurrentFont(settings.FirstRowFontSize, settings.FirstRowFont.Style);

                if (settings is TwoRowsControlHelper)
                    ((TwoRowsControlHelper)settings).ApplyFontToAll = true;
                settings.SecondRowFont = GetCurrentFont(settings.SecondRowFontSize, settings.SecondRowFont.Style);

                // The double cast needs EditValue to hold a boxed decimal, as the designer sets
                // it.
                form.control.MinRowHeightCorrection = (int)(decimal)spinEditRowHeighCorrection.EditValue;
                form.control.RefreshControl();
            }
            else
            {
                form.control.MainFont = (string)MainFontEdit.SelectedItem;
                if (MainFontColor.Visible)
                {
                    form.control.MainFontColor = MainFontColor.Color;
                }

                if (ShowFontSelect)
                {
                    form.control.MainFontSize = int.Parse(MainFontSize.Text);

                    ADGridView MainView = (ADGridView)form.GridControl.MainView;
                    // Regular is ignored here because this branch only runs when size selection is
                    // shown, so the toggles decide the style.
                    MainView.Appearance.Row.Font = GetCurrentFont((int)form.control.MainFontSize, FontStyle.Regular);
                }
                form.control.MinRowHeightCorrection = (int)(decimal)spinEditRowHeighCorrection.EditValue;
                form.control.RefreshControl();
            }
        }

        /// <summary>
        /// Hands the panel itself to whatever hosts IPreferencesModule instances.
        /// </summary>
        public Control GetControl()
        {
            return this;
        }
    }
}
