/*
 * Combo box whose items are pens, each item's value an array of a width and a ColorTransparency
 * level, drawn as sample lines in ImageForeColor. The items are built once, when the control first
 * gets a parent outside the designer; SetPen selects the item matching a pen's width and alpha,
 * and GetSelectedPen turns the selection back into a new pen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
    public partial class PenWidthEx : ComboBoxWithDrawing
    {
        /// <summary>
        /// Keeps reparenting from rebuilding the list.
        /// </summary>
        bool inited;
        public PenWidthEx()
        {
            InitializeComponent();
            this.ParentChanged += PenWidthEx_ParentChanged;
        }

        private void PenWidthEx_ParentChanged(object sender, EventArgs e)
        {
            if (!inited && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                inited = true;
                SetStyles();
            }
        }

        public void SetStyles()
        {
            try
            {
                Properties.Items.Clear();
                // Five width-1 items differ only in transparency; the level is later cast to a
                // byte and used as the alpha.
                Properties.Items.Add(new ImageComboBoxItem(new object[] { 1, ColorTransparency.Minumum }));
                Properties.Items.Add(new ImageComboBoxItem(new object[] { 1, ColorTransparency.BelowMedium }));
                Properties.Items.Add(new ImageComboBoxItem(new object[] { 1, ColorTransparency.Medium }));
                Properties.Items.Add(new ImageComboBoxItem(new object[] { 1, ColorTransparency.UpperMedium }));
                Properties.Items.Add(new ImageComboBoxItem(new object[] { 1, ColorTransparency.Maximum }));

                for (int i = 1; i <= 3; i++)
                    Properties.Items.Add(new ImageComboBoxItem(new object[] { i, ColorTransparency.None }));
                // Shows every item without scrolling.
                Properties.DropDownRows = Properties.Items.Count;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("PenWidth.SetStyles", e, "error");
            }
        }

        protected override void DrawOneItem(Graphics canvas, Rectangle rect, int index, DrawItemState state, bool ineditor)
        {
            object[] variants = (object[])((DevExpress.XtraEditors.Controls.ComboBoxItem)Properties.Items[index]).Value;
            // variants[0] becomes the width and variants[1] the alpha, so an item {2, None} draws
            // a 2-pixel line.
            Pen p = new Pen(Color.FromArgb((byte)(ColorTransparency)variants[1], ImageForeColor), (int)variants[0]);
            p.DashStyle = DashStyle;
            if (p.DashStyle == DashStyle.Custom)
                p.DashPattern = DashPattern;
            canvas.FillRectangle(new SolidBrush(BackColor), rect);

            if ((state & DrawItemState.Selected) == DrawItemState.Selected && !ineditor)
            {
                // Erases the previous highlight in the background colour before outlining the new
                // row one pixel inside its bounds.
                if (lastRect.HasValue)
                    canvas.DrawRectangle(new Pen(BackColor), lastRect.Value);
                lastRect = new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
                canvas.DrawRectangle(new Pen(ForeColor), lastRect.Value);
            }

            // The sample line runs across the middle of the row, 4 pixels from the left edge and 6
            // from the right.
            Point p1 = new Point(rect.Left + 4, rect.Top + (rect.Height / 2)), p2 = new Point(rect.Left + rect.Width - 6, rect.Top + (rect.Height / 2));
            canvas.DrawLine(p, p1, p2);
        }
        public void SetPen(Pen pen)
        {
            ImageForeColor = pen.Color;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                object[] variants = (object[])((DevExpress.XtraEditors.Controls.ComboBoxItem)Properties.Items[i]).Value;
                // The first item whose width and alpha both equal the pen's is selected; with no
                // match the selection is unchanged.
                if ((int)variants[0] == pen.Width)
                    if (pen.Color.A == (byte)(ColorTransparency)variants[1])
                    {
                        SelectedIndex = i;
                        return;
                    }
            }
        }
        public Pen GetSelectedPen()
        {
            // Reads the item at SelectedIndex, so an item must be selected; the colour uses the
            // current ImageForeColor.
            object[] values = (object[])((DevExpress.XtraEditors.Controls.ComboBoxItem)Properties.Items[SelectedIndex]).Value;
            return new Pen(Color.FromArgb((byte)(ColorTransparency)values[1], ImageForeColor), (int)values[0]);
        }
    }
}
