/*
 * A combo box that lists pen widths of 1 to 5 px and draws each entry itself. Each item's value is
 * an object array holding the integer width and a Pen. SetPen selects the item whose width matches
 * and applies the colour. GetSelectedPen rebuilds a pen from ImageForeColor and the selected
 * width. DrawOneItem restyles the stored pen with the current colour and dash settings, paints the
 * background and the selection frame, then writes the width as text with _brush, which follows
 * ForeColor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraEditors.Controls;

namespace GUI.Charting.Controls
{
    using ComboBoxItem = DevExpress.XtraEditors.Controls.ComboBoxItem;
    public class PenWidth : ComboBoxWithDrawing
    {
        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PenWidth
            // 
            this.Name = "PenWidth";
            this.Size = new System.Drawing.Size(40, 25);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Brush used for the item text; the constructor and the ForeColor setter replace it so it
        /// matches ForeColor.
        /// </summary>
        Brush _brush = Brushes.White;

        public PenWidth()
        {
            InitializeComponent();
            SetStyles();

            _brush = new SolidBrush(this.ForeColor);
        }

        public void SetStyles()
        {
            try
            {
                Properties.Items.Clear();
                // Runs i = 1..5, giving five items, each holding { width, Pen }.
                for (int i = 1; i < 6; i++)
                {
                    Pen pen = null;
                    pen = new Pen(ImageForeColor, (float)i);
                    // The Pen stays in the item and is reused and modified by DrawOneItem.
                    Properties.Items.Add(new ImageComboBoxItem(new object[] { i, pen }));
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the list may be left partly filled or empty.
                LogFileManager.AddError("PenWidth.SetStyles", ex, "error");
            }
        
        }

        /// <summary>
        /// The int width is compared as a float, so a width of 2.0 selects item "2" while 2.5 or 7
        /// matches nothing. With no match the selection is left as it was, but the colour is still
        /// applied.
        /// </summary>
        public void SetPen(Pen pen)
        {
            this.ImageForeColor = pen.Color;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                object[] values = (object[])((ComboBoxItem)Properties.Items[i]).Value;
                if ((int)values[0] == pen.Width)
                {
                    this.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Same matching as the Pen overload; a width outside 1..5 leaves the selection unchanged.
        /// </summary>
        public void SetPen(Color penColor, int penWidth)
        {
            this.ImageForeColor = penColor;
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                object[] values = (object[])((ComboBoxItem)Properties.Items[i]).Value;
                if ((int)values[0] == penWidth)
                {
                    this.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// SelectedIndex must be a valid index; each call returns a new Pen coloured from
        /// ImageForeColor.
        /// </summary>
        public Pen GetSelectedPen()
        {
            object[] values = (object[])((ComboBoxItem)Properties.Items[SelectedIndex]).Value;
            return new Pen(ImageForeColor, (int)values[0]);
        }

        public void GetSelectedPen(out Color penColor, out int penWidth)
        {
            penColor = ImageForeColor;
            object[] values = (object[])((ComboBoxItem)Properties.Items[SelectedIndex]).Value;
            penWidth = (int)values[0];
        }

        /// <summary>
        /// A new brush is made only when the colour actually changes.
        /// </summary>
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                if (base.ForeColor != value)
                    _brush = new SolidBrush(value);
                base.ForeColor = value;
            }
        }

        protected override void DrawOneItem(Graphics canvas, Rectangle rect, int index,
            DrawItemState state, bool ineditor)
        {
            // The stored pen is changed in place, so its colour and dash style always reflect the
            // latest draw.
            object[] values = (object[])((ComboBoxItem)Properties.Items[index]).Value;
            Pen pen = (Pen)values[1];
            pen.Color = ImageForeColor;
            pen.DashStyle = this.DashStyle;
            // DashPattern is only applied for Custom; the other dash styles use their built-in
            // patterns.
            if (pen.DashStyle == DashStyle.Custom)
                pen.DashPattern = this.DashPattern;
            
            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
                canvas.FillRectangle(backBrush, rect);
            if ((state & DrawItemState.Selected) == DrawItemState.Selected &&
                (!ineditor))
            {
                // lastRect holds the frame drawn for the previously selected item; it is redrawn
                // in BackColor to erase it before the new frame goes on.
                if (lastRect != null)
                    canvas.DrawRectangle(new Pen(BackColor), lastRect.Value);
                // The frame is inset by 1 px on each side, e.g. rect (0,0,40,20) gives
                // (1,1,38,18).
                lastRect = new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
                canvas.DrawRectangle(new Pen(this.ForeColor), lastRect.Value);
            }

            // Invariant culture keeps the label stable across locales, e.g. a width of 3 renders
            // as "3 px".
            string text = pen.Width.ToString(System.Globalization.CultureInfo.InvariantCulture) + " px";
            Size renderedTextSize = TextRenderer.MeasureText(text, this.Font);
            canvas.DrawString(text, this.Font, _brush, rect.Left + 1, rect.Top);
        }
    }
}
