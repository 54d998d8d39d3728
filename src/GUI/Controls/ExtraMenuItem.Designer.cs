using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.Controls
{
    public class ExtraMenuItem : DevExpress.XtraEditors.XtraUserControl
    {
        public ExtraMenuItem()
        {
            InitializeComponent();
        }

        public string RightText
        {
            get { return this.sbRightButton.Text; }
            set { this.sbRightButton.Text = value; }
        }

        public Image LeftImage
        {
            get { return this.sbLeftButton.Image; }
            set { this.sbLeftButton.Image = value; }
        }

        public event EventHandler LeftButtonClick;
        public event EventHandler RightButtonClick;

        void sbLeftButton_Click(object sender, EventArgs e)
        {
            if (LeftButtonClick != null)
            {
                LeftButtonClick(sender, e);
            }
        }

        void sbRightButton_Click(object sender, EventArgs e)
        {
            if (RightButtonClick != null)
            {
                RightButtonClick(sender, e);
            }
        }

        #region Designer
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SimpleButton sbLeftButton;
        private SimpleButton sbRightButton;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sbLeftButton = new DevExpress.XtraEditors.SimpleButton();
            this.sbRightButton = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // sbLeftButton
            // 
            this.sbLeftButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.sbLeftButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.sbLeftButton.Image = global::GUI.ProjectResources.RemoveIt;
            this.sbLeftButton.Location = new System.Drawing.Point(0, 0);
            this.sbLeftButton.Name = "sbLeftButton";
            this.sbLeftButton.Size = new System.Drawing.Size(30, 20);
            this.sbLeftButton.TabIndex = 0;
            this.sbLeftButton.Click += new System.EventHandler(this.sbLeftButton_Click);
            // 
            // sbRightButton
            // 
            this.sbRightButton.Appearance.Options.UseTextOptions = true;
            this.sbRightButton.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.sbRightButton.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this.sbRightButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sbRightButton.Location = new System.Drawing.Point(30, 0);
            this.sbRightButton.Name = "sbRightButton";
            this.sbRightButton.Size = new System.Drawing.Size(120, 20);
            this.sbRightButton.TabIndex = 1;
            this.sbRightButton.Text = "Test";
            this.sbRightButton.Click += new System.EventHandler(this.sbRightButton_Click);
            // 
            // ExtraMenuItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sbRightButton);
            this.Controls.Add(this.sbLeftButton);
            this.Name = "ExtraMenyItem";
            this.Size = new System.Drawing.Size(150, 20);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
