/*
 * Joins a check box and a pen editor into one property editor whose value is a
 * ChartEngines.AcGridPen. Writing ControlValue splits an AcGridPen into the pen editor and the
 * check box. Reading ControlValue puts the two back together. Setting ShowIt.Checked to a
 * different state raises CheckedChanged, so assigning ControlValue can itself notify listeners.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI.Charting.Controls
{
    /// <summary>
    /// Shows a grid-line visibility check box next to a pen editor, and exchanges both as one
    /// ChartEngines.AcGridPen value.
    /// </summary>
    public class GridEdit : XtraUserControl, ITorlafenControl
    {
        private System.ComponentModel.IContainer components = null;
        public GridEdit()
        {
            InitializeComponent();

            // Both inner editors raise the same ControlValueChanged, so listeners re-read the
            // whole ControlValue whichever part changed.
            ShowIt.CheckedChanged += ShowIt_CheckedChanged;
            PenEdit.ControlValueChanged += PenEdit_ControlValueChanged;
        }

        

        void PenEdit_ControlValueChanged(object sender, EventArgs e)
        {
            if (ControlValueChanged != null) ControlValueChanged(this, new EventArgs());
        }

        void ShowIt_CheckedChanged(object sender, EventArgs e)
        {
            if (ControlValueChanged != null) ControlValueChanged(this, new EventArgs());
        }

        public object ControlValue
        {
            get
            {
                // Each read builds a new AcGridPen from the current pen and check state.
                return new ChartEngines.AcGridPen(PenEdit.VirtualPen, ShowIt.Checked);
            }
            // A null value or one of another type leaves data null, so reading data.Pen throws
            // NullReferenceException.
            set
            {
                // The value must be an AcGridPen.
                var data = value as ChartEngines.AcGridPen;
                // The pen is applied before the check state, so a listener woken by a check-state
                // change already reads the new pen.
                PenEdit.ControlValue = data.Pen;
                ShowIt.Checked = data.Visible;
            }
        }

        public event EventHandler ControlValueChanged;


        /// <summary>
        /// The property definition is ignored.
        /// </summary>
        public void PrepareControl(AcPropertyDefinition prop)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Lays out one row with ShowIt in a fixed 20 px column and PenEdit filling the rest: at
        /// the designed 196 px width PenEdit gets 176 px.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlGridPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ShowIt = new DevExpress.XtraEditors.CheckEdit();
            this.PenEdit = new GUI.ExtraPenEdit();
            this.tlGridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ShowIt.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tlGridPanel
            // 
            this.tlGridPanel.ColumnCount = 2;
            this.tlGridPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlGridPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlGridPanel.Controls.Add(this.ShowIt, 0, 0);
            this.tlGridPanel.Controls.Add(this.PenEdit, 1, 0);
            this.tlGridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlGridPanel.Location = new System.Drawing.Point(0, 0);
            this.tlGridPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tlGridPanel.Name = "tlGridPanel";
            this.tlGridPanel.RowCount = 1;
            this.tlGridPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlGridPanel.Size = new System.Drawing.Size(196, 22);
            this.tlGridPanel.TabIndex = 0;
            // 
            // ShowIt
            // 
            this.ShowIt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ShowIt.Location = new System.Drawing.Point(0, 0);
            this.ShowIt.Margin = new System.Windows.Forms.Padding(0);
            this.ShowIt.Name = "ShowIt";
            this.ShowIt.Properties.Caption = "";
            this.ShowIt.Size = new System.Drawing.Size(20, 19);
            this.ShowIt.TabIndex = 0;
            // 
            // PenEdit
            // 
            this.PenEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PenEdit.EditorWidth = 176;
            this.PenEdit.Location = new System.Drawing.Point(20, 0);
            this.PenEdit.Margin = new System.Windows.Forms.Padding(0);
            this.PenEdit.MinimumSize = new System.Drawing.Size(108, 22);
            this.PenEdit.Name = "PenEdit";
            this.PenEdit.PenColor = System.Drawing.Color.Empty;
            this.PenEdit.Size = new System.Drawing.Size(176, 22);
            this.PenEdit.TabIndex = 1;
            // 
            // GridEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlGridPanel);
            this.Name = "GridEdit";
            this.Size = new System.Drawing.Size(196, 22);
            this.tlGridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ShowIt.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        private TableLayoutPanel tlGridPanel;
        private CheckEdit ShowIt;
        private ExtraPenEdit PenEdit;


        /// <summary>
        /// The explicit interface member forwards to Control.Visible.
        /// </summary>
        bool ITorlafenControl.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }
    }
}
