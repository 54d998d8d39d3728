namespace GUI
{
    partial class TwoRowQuoteMiniChartBandPreferencesModule
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl23 = new DevExpress.XtraEditors.LabelControl();
            this.QuotesExChartLineColor = new GUI.ExtendedColorEdit();
            this.QuotesExChartRegionColor = new GUI.ExtendedColorEdit();
            this.labelControl59 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.QuotesExChartLineColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuotesExChartRegionColor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(15, 29);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(31, 13);
            this.labelControl15.TabIndex = 66;
            this.labelControl15.Text = "Линия";
            // 
            // labelControl23
            // 
            this.labelControl23.Location = new System.Drawing.Point(15, 55);
            this.labelControl23.Name = "labelControl23";
            this.labelControl23.Size = new System.Drawing.Size(42, 13);
            this.labelControl23.TabIndex = 67;
            this.labelControl23.Text = "Заливка";
            // 
            // QuotesExChartLineColor
            // 
            this.QuotesExChartLineColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.QuotesExChartLineColor.ControlValue = System.Drawing.Color.Empty;
            this.QuotesExChartLineColor.EditValue = System.Drawing.Color.Empty;
            this.QuotesExChartLineColor.Location = new System.Drawing.Point(159, 26);
            this.QuotesExChartLineColor.Name = "QuotesExChartLineColor";
            this.QuotesExChartLineColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QuotesExChartLineColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QuotesExChartLineColor.Properties.ShowWebColors = false;
            this.QuotesExChartLineColor.Size = new System.Drawing.Size(180, 20);
            this.QuotesExChartLineColor.TabIndex = 0;
            // 
            // QuotesExChartRegionColor
            // 
            this.QuotesExChartRegionColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.QuotesExChartRegionColor.ControlValue = System.Drawing.Color.Empty;
            this.QuotesExChartRegionColor.EditValue = System.Drawing.Color.Empty;
            this.QuotesExChartRegionColor.Location = new System.Drawing.Point(158, 52);
            this.QuotesExChartRegionColor.Name = "QuotesExChartRegionColor";
            this.QuotesExChartRegionColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QuotesExChartRegionColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QuotesExChartRegionColor.Properties.ShowWebColors = false;
            this.QuotesExChartRegionColor.Size = new System.Drawing.Size(180, 20);
            this.QuotesExChartRegionColor.TabIndex = 1;
            // 
            // labelControl59
            // 
            this.labelControl59.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl59.Location = new System.Drawing.Point(7, 7);
            this.labelControl59.Name = "labelControl59";
            this.labelControl59.Size = new System.Drawing.Size(79, 16);
            this.labelControl59.TabIndex = 70;
            this.labelControl59.Text = "Мини-график";
            // 
            // TwoRowQuoteMiniChartBandPreferencesModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl15);
            this.Controls.Add(this.labelControl23);
            this.Controls.Add(this.QuotesExChartLineColor);
            this.Controls.Add(this.QuotesExChartRegionColor);
            this.Controls.Add(this.labelControl59);
            this.Name = "TwoRowQuoteMiniChartBandPreferencesModule";
            this.Size = new System.Drawing.Size(345, 82);
            ((System.ComponentModel.ISupportInitialize)(this.QuotesExChartLineColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuotesExChartRegionColor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        private DevExpress.XtraEditors.LabelControl labelControl15;
        private DevExpress.XtraEditors.LabelControl labelControl23;
        private ExtendedColorEdit QuotesExChartLineColor;
        private ExtendedColorEdit QuotesExChartRegionColor;
        private DevExpress.XtraEditors.LabelControl labelControl59;
    }
}
