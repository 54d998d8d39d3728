/*
 * A settings panel that copies a form control's table font settings into its editors and writes
 * them back. LoadSettings and StoreSettings each take one of two paths. Controls implementing
 * ITwoRowsControl are read and written through their ControlSettings, covering both rows. Any
 * other control goes through its MainFont, MainFontColor and MainFontSize members and the grid
 * view's row appearance. ShowFontSelect is fixed at construction and decides in all three methods
 * whether size, bold and italic come from the editors. MainFontColor.Visible decides whether
 * colour is read or written at all.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace GUI
{
    public partial class FontModule : DevExpress.XtraEditors.XtraUserControl, IPreferencesModule
    {
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        bool ShowFontSelect;

        public FontModule(bool showFontSelect=false, bool showColorSelect=true)
        {
            ShowFontSelect = showFontSelect;

            InitializeComponent();

            if (!ShowFontSelect)
            {
                MainFontSize.Visible = false;
                FontBold.Visible = false;
                FontItalic.Visible = false;
                // With the designer layout, the spin edit is at top 59 and the size combo at top
                // 33, so delta is 26. The spin edit and its label move up into the hidden row, and
                // the panel shrinks from 84 to 58.
                int delta = spinEditRowHeighCorrection.Top - MainFontSize.Top;
                spinEditRowHeighCorrection.Top -= delta;
                labelControl1.Top -= delta;
                this.Height -= delta;
                
            }

            // Hiding the colour editor is enough to disable colour, because LoadSettings and
            // StoreSettings only touch colour when MainFontColor.Visible is true.
            if (!showColorSelect)
            {
                MainFontColor.Visible = false;                
            }
        }

        public void LoadSettings(BaseForm form)
        {
            // The designer limits the spin edit to whole numbers with a maximum of 25.
            spinEditRowHeighCorrection.Value = (decimal)form.control.MinRowHeightCorrection;
            MainFontEdit.SelectedItem = form.control.MainFont;
            if (MainFontColor.Visible)
            {
                // A two-row control shows its first row's colour; the second row is not read.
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
                    // The editors show the first row's size, bold and italic only. StoreSettings
                    // later writes the same values to both rows.
                    MainFontSize.Text = ((ITwoRowsControl)form.control).ControlSettings.FirstRowFontSize.ToString();
                    FontBold.Checked = ((ITwoRowsControl)form.control).ControlSettings.FirstRowFont.Bold;
                    FontItalic.Checked = ((ITwoRowsControl)form.control).ControlSettings.FirstRowFont.Italic;
                }
                else
                {
                    var gridView = (ADGridView)form.GridControl.MainView;
                    MainFontSize.Text = ((int)form.control.MainFontSize).ToString();
                    FontBold.Checked = gridView.Appearance.Row.Font.Bold;
                    FontItalic.Checked = gridView.Appearance.Row.Font.Italic;
                }
            }            
        }

        /// <summary>
        /// When ShowFontSelect is true, both arguments are ignored and size and style come from the
        /// editors. Otherwise the caller's size and style are kept and only the family changes.
        /// MainFontSize.Text must parse as an int, or int.Parse throws.
        /// </summary>
        private System.Drawing.Font GetCurrentFont(int fontSize, FontStyle fontStyle)
        {
            if (ShowFontSelect)
            {
                int nFontSize = int.Parse(MainFontSize.Text);
                FontStyle fs = FontStyle.Regular;
                if (FontBold.Checked)
                    fs |= FontStyle.Bold;
                if (FontItalic.Checked)
                    fs |= FontStyle.Italic;
                return new System.Drawing.Font((string)MainFontEdit.SelectedItem, nFontSize, fs);
            }
            else
            {
                return new System.Drawing.Font((string)MainFontEdit.SelectedItem, fontSize, fontStyle);
            }            
        }

        public void StoreSettings(BaseForm form)
        {

            // ControlSettings must actually be a TwoRowsControlHelper, or the casts below throw
            // InvalidCastException.
            if (form.control is ITwoRowsControl)
            {
                var twoRowsControlSettings = ((ITwoRowsControl)form.control).ControlSettings;
                if (MainFontColor.Visible)
                {
                    ((TwoRowsControlHelper)twoRowsControlSettings).ApplyForeColorToAll = true;
                    twoRowsControlSettings.FirstRowColor = MainFontColor.Color;
                    ((TwoRowsControlHelper)twoRowsControlSettings).ApplyForeColorToAll = true;
                    twoRowsControlSettings.SecondRowColor = MainFontColor.Color;
                }
                ((TwoRowsControlHelper)twoRowsControlSettings).ApplyFontToAll = true;
                // Without font selection each row keeps its own size and style. For example, a
                // first row at size 10 bold and a second row at size 8 regular stay that way and
                // only get the new family. With font selection, both rows get identical size and
                // style from the editors.
                twoRowsControlSettings.FirstRowFont = GetCurrentFont(twoRowsControlSettings.FirstRowFontSize, twoRowsControlSettings.FirstRowFont.Style);
                ((TwoRowsControlHelper)twoRowsControlSettings).ApplyFontToAll = true;
                twoRowsControlSettings.SecondRowFont = GetCurrentFont(twoRowsControlSettings.SecondRowFontSize, twoRowsControlSettings.SecondRowFont.Style);

                // The boxed decimal EditValue must be unboxed as decimal before it can be
                // converted to Int32. The return skips the single-font path below.
                form.control.MinRowHeightCorrection = (Int32)(decimal)(spinEditRowHeighCorrection.EditValue);
                form.control.RefreshControl();
                return;
            }

            form.control.MainFont = (string)MainFontEdit.SelectedItem;

            if (MainFontColor.Visible)
            {
                form.control.MainFontColor = MainFontColor.Color;
            }

            if (ShowFontSelect)
            {
                form.control.MainFontSize = int.Parse(MainFontSize.Text);
                var gridView = (ADGridView)form.GridControl.MainView;
                // ShowFontSelect is true in this branch, so GetCurrentFont ignores
                // FontStyle.Regular and takes bold and italic from the buttons.
                gridView.Appearance.Row.Font = GetCurrentFont((int)form.control.MainFontSize, FontStyle.Regular);
                
            }
            form.control.MinRowHeightCorrection = (Int32)(decimal)(spinEditRowHeighCorrection.EditValue);            
            form.control.RefreshControl();
        }

        /// <summary>
        /// Returns the panel itself as the control for the host to place.
        /// </summary>
        public Control GetControl()
        {
            return this;
        }
    }
}
