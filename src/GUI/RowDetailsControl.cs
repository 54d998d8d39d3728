/*
 * Shows the captions and values of a chosen set of grid columns for one data row, and highlights
 * the row under the mouse pointer. ShowDialog copies appearance settings from the owning control
 * and creates or reuses one caption/value label pair per column. It fills the pairs from the
 * DataRow, then sizes the control to fit the last pair. ListLabels persists between calls, so
 * later calls reuse pairs by index. Mouse moves over the panel or any label turn the pointer
 * position into a row index using the shared maxHeight and InformerRowInterval. Setting
 * RowSelected recolours that pair, and Paint draws a translucent band with the same row geometry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using SELRABEX.Common.Helpers;

namespace GUI
{
    public class RowDetailsControl : XtraUserControl
    {
        public DataRow DataRow;
        public List<string> Columns;
        public ADControl mADControl;
        public ADGridView View;
        /// <summary>
        /// Vertical gap in pixels between rows; half of it (integer division) is added above the
        /// first row.
        /// </summary>
        public int InformerRowInterval = 0;
        /// <summary>
        /// Height of one label pair, overwritten by whichever pair was measured last; layout,
        /// painting and hit testing all depend on it.
        /// </summary>
        private int maxHeight = 0;
        /// <summary>
        /// Keyed by the runtime type of the cell value; if it is still null when first needed, it
        /// is created with double, DateTime and long entries.
        /// </summary>
        public IDictionary<Type, Func<BandedGridColumn, DataRow, string>> FieldFormatter;

        private System.ComponentModel.IContainer components = null;
        private PanelControl panelControl;

        #region Informer customization data
        /// <summary>
        /// Each entry is {caption label, value label}, and its index is the row position; the list
        /// only grows, and surplus pairs are hidden instead of removed.
        /// </summary>
        List<Label[]> ListLabels = new List<Label[]>();
        public Font InformerColumnFont = new Font("Tahoma", 8.25f);
        public Color InformerColumnColor = Color.Gray;
        public Font InformerValueFont = new Font("Tahoma", 8.25f, FontStyle.Bold);
        public Color InformerValueColor = Color.Gray;
        #endregion

        public Color FocusedRowColor = Color.Salmon;
        public Color InformerBackColor = Color.FromArgb(65, 65, 65);
        /// <summary>
        /// -1 means no row is highlighted.
        /// </summary>
        int rowSelected = -1;

        public RowDetailsControl()
        {
            InitializeComponent();

            // Labels are wired to the same handler in ShowDialog, because child controls receive
            // mouse events instead of the panel beneath them.
            panelControl.MouseMove += new MouseEventHandler(panelControl_MouseMove);
            panelControl.MouseLeave += new EventHandler(panelControl_MouseLeave);
            panelControl.Paint += PopupQuotesInfo_Paint;
        }

        void PopupQuotesInfo_Paint(object sender, PaintEventArgs e)
        {
            if (RowSelected != -1)
            {
                // Band top = 3 + row*(maxHeight+interval); height = maxHeight plus the interval
                // rounded down to even. Example: maxHeight 14, interval 5, row 2 gives top 41 and
                // height 18.
                var rectangle = new Rectangle(3, 3 + RowSelected * (maxHeight + InformerRowInterval), this.Width - 7, maxHeight + InformerRowInterval / 2 * 2);

                // Uses the owner's FocusedRowColor at alpha 60, so mADControl must already be set
                // by ShowDialog.
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(60, mADControl.FocusedRowColor)), rectangle);

                // The outline is drawn only when the gap is at least 2 px, leaving room for it
                // between rows.
                if (InformerRowInterval >= 2)
                    e.Graphics.DrawRectangle(new Pen(mADControl.FocusedRowColor), rectangle);
            }
        }

        public void UpdateData()
        {
            lock (this)
            {
            }
        }

        /// <summary>
        /// Reapplies the current fonts and colours to every existing pair, gives the highlighted
        /// pair the blended colour, and recomputes heights and tops.
        /// </summary>
        void UpdateLabels()
        {
            for (var i = 0; i < ListLabels.Count; i++)
            {
                var backColor = InformerBackColor;
                if (i == rowSelected)
                    backColor = GetSelectedRowBackColor();

                var labelElm = ListLabels[i];
                labelElm[0].ForeColor = InformerColumnColor;
                labelElm[0].Font = InformerColumnFont;
                labelElm[0].BackColor = backColor;

                labelElm[1].ForeColor = InformerValueColor;
                labelElm[1].Font = InformerValueFont;
                labelElm[1].BackColor = backColor;

                // Height is measured against a 1024x768 constraint and shared by both labels of
                // the pair.
                maxHeight = Math.Max(labelElm[0].GetPreferredSize(new Size(1024, 768)).Height, labelElm[1].GetPreferredSize(new Size(1024, 768)).Height);

                labelElm[0].Height = maxHeight;
                labelElm[1].Height = maxHeight;

                // Example: interval 4, maxHeight 15, i = 3 gives top 3 + 2 + 3*19 = 62.
                labelElm[0].Top = 3 + InformerRowInterval / 2 + i * (maxHeight + InformerRowInterval);
                labelElm[1].Top = labelElm[0].Top;
            }
        }

        /// <summary>
        /// Fills and lays out the label pairs for the given row; any exception is logged and
        /// swallowed, which leaves the layout as far as it got.
        /// </summary>
        public void ShowDialog(List<string> columns, DataRow dr, ADGridView view, ADControl control)
        {
            try
            {
                // The caption column takes half the panel width minus 10; a 205 px panel gives 92.
                int maxColumnWidth = panelControl.Width / 2 - 10;

                Columns = columns;
                DataRow = dr;
                View = view;

                this.SuspendLayout();

                bool updateInformer = false;
                // A restyle is needed only when pairs already exist and some setting differs,
                // because new pairs are created with the current settings.
                if (ListLabels.Count > 0)
                    if (
                        FocusedRowColor != control.FocusedRowColor ||
                        InformerBackColor != control.InformerBackColor ||
                        InformerColumnColor != control.InformerColumnColor ||
                        !InformerColumnFont.Equals(control.InformerColumnFont) ||
                        InformerRowInterval != control.InformerRowInterval ||
                        InformerValueColor != control.InformerValueColor ||
                        !InformerValueFont.Equals(control.InformerValueFont)
                        )
                        updateInformer = true;

                FocusedRowColor = control.FocusedRowColor;
                InformerBackColor = control.InformerBackColor;
                InformerColumnColor = control.InformerColumnColor;
                // Fonts are cloned so this control holds its own instances; the next call compares
                // them with Equals.
                InformerColumnFont = (Font)control.InformerColumnFont.Clone();
                InformerRowInterval = control.InformerRowInterval;
                InformerValueColor = control.InformerValueColor;
                InformerValueFont = (Font)control.InformerValueFont.Clone();

                mADControl = control;

                if (updateInformer)
                    UpdateLabels();

                panelControl.BackColor = InformerBackColor;

                panelControl.Appearance.BackColor = InformerBackColor;
                panelControl.Appearance.BorderColor = Color.Black;

                var width = 0;
                for (int i = 0; i < columns.Count; i++)
                {
                    Label label = null;
                    Label labelText = null;
                    // New pairs are created only for indexes beyond the existing count; the
                    // temporary "TEXT" gives GetPreferredSize something to measure.
                    if (ListLabels.Count <= i)
                    {
                        label = new Label();
                        label.Name = "Label_" + (i).ToString();
                        label.BackColor = InformerBackColor;
                        label.ForeColor = InformerColumnColor;
                        label.Font = InformerColumnFont;
                        label.Left = 10;
                        label.Text = "TEXT";
                        label.TextAlign = ContentAlignment.MiddleRight;
                        label.Height = label.GetPreferredSize(new Size(1024, 768)).Height;
                        panelControl.Controls.Add(label);

                        labelText = new Label();
                        labelText.Name = "LabelValue_" + (i).ToString();
                        labelText.Left = 170;
                        labelText.Height = 12;
                        labelText.TextAlign = ContentAlignment.MiddleLeft;
                        labelText.ForeColor = InformerValueColor;
                        labelText.Font = InformerValueFont;
                        labelText.BackColor = InformerBackColor;
                        labelText.Text = "TEXT";
                        labelText.Height = labelText.GetPreferredSize(new Size(1024, 768)).Height;
                        panelControl.Controls.Add(labelText);

                        // This pair's height becomes the shared row height for all later geometry.
                        maxHeight = Math.Max(labelText.Height, label.Height);

                        label.Height = maxHeight;
                        labelText.Height = maxHeight;

                        label.Top = 3 + InformerRowInterval / 2 + i * (maxHeight + InformerRowInterval);
                        labelText.Top = label.Top;

                        ListLabels.Add(new Label[2] { label, labelText });

                        label.MouseMove += new MouseEventHandler(panelControl_MouseMove);
                        labelText.MouseMove += new MouseEventHandler(panelControl_MouseMove);
                    }
                    else
                    {
                        label = ListLabels[i][0];
                        labelText = ListLabels[i][1];
                    }

                    string columnName = columns[i];

                    // Find column
                    BandedGridColumn column = null;
                    // Columns are matched on Name, not FieldName; an unmatched name hides that
                    // pair.
                    foreach (BandedGridColumn c in view.Columns)
                        if (c.Name == columnName)
                        {
                            column = c;
                            break;
                        }

                    if (column != null)
                    {
                        label.Visible = true;
                        labelText.Visible = true;

                        var text = column.Caption + ":";

                        if (label.Text != text)
                            label.Text = text;

                        var size = maxColumnWidth;
                        // Every caption label gets the same fixed column width.
                        label.Width = size;

                        if (maxColumnWidth < size)
                            maxColumnWidth = size;

                        // A null row shows "-" as the value.
                        if (dr == null)
                            labelText.Text = "-";
                        else
                        {
                            // For Change and ChangePercent on a QuotesControl, the value text is
                            // not set here, so the label keeps its previous text.
                            if (!(columnName == "ChangePercent" && control is QuotesControl) &&
                                !(columnName == "Change" && control is QuotesControl))
                            {
                                // Value text is chosen in this order: a display format string goes
                                // through FieldFormatter; otherwise the grid view info text is
                                // used when gridView exists; otherwise the raw field is converted
                                // with ToString.
                                if (!String.IsNullOrEmpty(column.DisplayFormat.FormatString))
                                {
                                    Func<BandedGridColumn, DataRow, string> format;
                                    if (FieldFormatter == null)
                                        FieldFormatter = new Dictionary<Type, Func<BandedGridColumn, DataRow, string>>
                                        {
                                            {typeof(double), (_col, _dr) => ((double)_dr[_col.ColumnHandle]).ToString(_col.DisplayFormat.FormatString)},
                                            {typeof(DateTime), (_col, _dr) => ((DateTime)_dr[_col.ColumnHandle]).ToString(_col.DisplayFormat.FormatString)},
                                            {typeof(long), (_col, _dr) => ((long)_dr[_col.ColumnHandle]).ToString(_col.DisplayFormat.FormatString)},
                                        };
                                    // A type with no entry, such as DBNull, falls back to
                                    // ToString. Example: a double 1.5 with format "N2" gives
                                    // "1.50".
                                    labelText.Text = FieldFormatter.TryGetValue(dr[column.ColumnHandle].GetType(), out format) ? format(column, dr) : dr[column.ColumnHandle].ToString();
                                }
                                else if (control.gridView != null)
                                {
                                    ADGridViewInfo viewInfo = control.gridView.GetViewInfo() as ADGridViewInfo;

                                    labelText.Text = viewInfo.GetText(dr, column);
                                }
                                else
                                    labelText.Text = dr[column.FieldName].ToString();
                            }

                            // Value labels are sized to their preferred width, so long values are
                            // not clipped.
                            size = labelText.PreferredSize.Width;
                            labelText.Width = size;

                            if (width < size)
                                width = size;
                        }
                    }
                    else
                    {
                        label.Visible = false;
                        labelText.Visible = false;
                    }
                }

                // Hide unused labels
                for (int i = columns.Count; i < ListLabels.Count; i++)
                {
                    ListLabels[i][0].Visible = false;
                    ListLabels[i][1].Visible = false;
                }

                // Value labels start 20 px right of the caption column; 92 gives 112.
                for (int i = 0; i < columns.Count; i++)
                    ListLabels[i][1].Left = maxColumnWidth + 20;

                // Updtae panel height
                if (columns.Count > 0)
                {
                    // Height = bottom of the last pair + 4 + interval/2. Example: bottom 58,
                    // interval 4 gives 64. A zero client height stays 0.
                    int Height = this.ClientSize.Height > 0 ? (ListLabels[columns.Count - 1][0].Bottom + 4 + InformerRowInterval / 2) : 0;

                    this.ClientSize = new Size(this.ClientSize.Width, Height);
                }
                else
                    this.ClientSize = new Size(this.ClientSize.Width, 4);

                this.ResumeLayout(true);

                Refresh();
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("RowDetailsControl.ShowDialog exception", ex, "error");
            }
        }

        /// <summary>
        /// Values at or above Columns.Count become -1, so Columns must be set before the setter
        /// runs.
        /// </summary>
        int RowSelected
        {
            set
            {
                if (value >= Columns.Count)
                    value = -1;

                if (rowSelected == value)
                    return;

                // Restore the previous pair's background before the new one is coloured, so only
                // one pair is highlighted at a time.
                if (rowSelected != -1 && rowSelected < ListLabels.Count)
                {
                    ListLabels[rowSelected][0].BackColor = InformerBackColor;
                    ListLabels[rowSelected][1].BackColor = InformerBackColor;
                }

                rowSelected = value;

                if (rowSelected != -1 && rowSelected < ListLabels.Count)
                {
                    var backColor = GetSelectedRowBackColor();

                    ListLabels[rowSelected][0].BackColor = backColor;
                    ListLabels[rowSelected][1].BackColor = backColor;
                }

                UpdateData();
            }
            get
            {
                return rowSelected;
            }
        }

        /// <summary>
        /// Paints the background and then the alpha-60 focus colour onto a 1x1 bitmap and reads the
        /// pixel back. This gives labels the same colour as the translucent band drawn in Paint.
        /// </summary>
        Color GetSelectedRowBackColor()
        {
            Bitmap image = ADUtils.CreateBitmap(1, 1);

            Graphics g = Graphics.FromImage(image);

            // The rectangle from -1,-1 with size 2x2 covers pixel 0,0.
            g.FillRectangle(new SolidBrush(InformerBackColor), new Rectangle(-1, -1, 2, 2));
            g.FillRectangle(new SolidBrush(Color.FromArgb(60, mADControl.FocusedRowColor)), new Rectangle(-1, -1, 2, 2));

            return image.GetPixel(0, 0);
        }

        void panelControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Converts from the sender's coordinates (panel or label) to panel client coordinates.
            Point pos = (sender as Control).PointToScreen(e.Location);
            pos = panelControl.PointToClient(pos);

            // Example: interval 4, maxHeight 15, y = 50 gives (50 - 5)/19 = 2. Integer division
            // truncates toward zero, so a point a few pixels above the first row still maps to row
            // 0.
            pos.Y -= (3 + InformerRowInterval / 2);
            if (maxHeight + InformerRowInterval != 0)
                RowSelected = pos.Y / (maxHeight + InformerRowInterval);
            else
                RowSelected = -1;
        }

        void panelControl_MouseLeave(object sender, EventArgs e)
        {
        }

        void PopupQuotesInfo_Deactivate(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Key char 27 is the Escape character.
        /// </summary>
        void PopupQuotesInfo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Hide on ESC
            if (e.KeyChar == 27)
                this.Hide();
        }

        /// <summary>
        /// Hides the control unconditionally.
        /// </summary>
        public void HideIfNotHighLight()
        {
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel fills the control with the Office2003 look; its initial orange background is
        /// replaced by InformerBackColor in ShowDialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControl = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.Appearance.BackColor = Color.FromArgb(255, 128, 0);
            this.panelControl.Appearance.BorderColor = Color.Black;
            this.panelControl.Appearance.Options.UseBackColor = true;
            this.panelControl.Appearance.Options.UseBorderColor = true;
            this.panelControl.Dock = DockStyle.Fill;
            this.panelControl.Location = new Point(0, 0);
            this.panelControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.panelControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new Size(205, 215);
            this.panelControl.TabIndex = 1;
            // 
            // RowDetailsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelControl);
            this.Name = "RowDetailsControl";
            this.Size = new Size(205, 215);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
