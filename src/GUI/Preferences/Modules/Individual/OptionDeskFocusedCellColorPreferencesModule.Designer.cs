namespace GUI.Preferences.Modules.Individual
{
    partial class OptionDeskFocusedCellColorPreferencesModule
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
            this.colorEditFocusedCell = new GUI.ExtendedColorEdit();
            DevExpress.XtraEditors.LabelControl labelControl44 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFocusedCell.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl44
            // 
            labelControl44.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            labelControl44.Location = new System.Drawing.Point(7, 4);
            labelControl44.Name = "labelControl44";
            labelControl44.Size = new System.Drawing.Size(102, 13);
            labelControl44.TabIndex = 46;
            labelControl44.Text = "Выделенная ячейка";
            // 
            // colorEditFocusedCell
            // 
            this.colorEditFocusedCell.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditFocusedCell.ControlValue = System.Drawing.Color.Empty;
            this.colorEditFocusedCell.EditValue = System.Drawing.Color.Empty;
            this.colorEditFocusedCell.Location = new System.Drawing.Point(158, 3);
            this.colorEditFocusedCell.Name = "colorEditFocusedCell";
            this.colorEditFocusedCell.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFocusedCell.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditFocusedCell.Properties.ShowWebColors = false;
            this.colorEditFocusedCell.Size = new System.Drawing.Size(180, 20);
            this.colorEditFocusedCell.TabIndex = 0;
            // 
            // OptionDeskFocusedCellColorPreferencesModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(labelControl44);
            this.Controls.Add(this.colorEditFocusedCell);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "OptionDeskFocusedCellColorPreferencesModule";
            this.Size = new System.Drawing.Size(350, 26);
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFocusedCell.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GUI.ExtendedColorEdit colorEditFocusedCell;

    }
}
