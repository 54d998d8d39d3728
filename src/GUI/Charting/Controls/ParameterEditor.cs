/*
 * A one-row editor that pairs a label with a text box, and its PName and PValue properties read
 * and write their text directly. It keeps no state of its own beyond the two child controls.
 */
using System.ComponentModel;
using System.Drawing;

namespace GUI.Charting.Controls
{
    public class ParameterEditor : DevExpress.XtraEditors.XtraUserControl
    {
        #region Conponent Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private DevExpress.XtraEditors.LabelControl ParamName;
        private DevExpress.XtraEditors.TextEdit ParamValue;

        private void InitializeComponent()
        {
            this.ParamName = new DevExpress.XtraEditors.LabelControl();
            this.ParamValue = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.ParamValue.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ParamName
            // 
            this.ParamName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.ParamName.Location = new System.Drawing.Point(4, 4);
            this.ParamName.Name = "ParamName";
            this.ParamName.Size = new System.Drawing.Size(100, 13);
            this.ParamName.TabIndex = 0;
            // 
            // ParamValue
            // 
            this.ParamValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ParamValue.Location = new System.Drawing.Point(115, 1);
            this.ParamValue.Name = "ParamValue";
            this.ParamValue.Size = new System.Drawing.Size(120, 20);
            this.ParamValue.TabIndex = 25;
            // 
            // ParameterEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ParamValue);
            this.Controls.Add(this.ParamName);
            this.Name = "ParameterEditor";
            this.Size = new System.Drawing.Size(238, 23);
            ((System.ComponentModel.ISupportInitialize)(this.ParamValue.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public ParameterEditor()
        {
            InitializeComponent();
        }

        public string PName
        {
            get { return this.ParamName.Text; }
            set { this.ParamName.Text = value; }
        }

        /// <summary>
        /// Text is passed through as typed, with no parsing or validation here.
        /// </summary>
        public string PValue
        {
            get { return this.ParamValue.Text; }
            set { this.ParamValue.Text = value; }
        }


    }
}
