namespace GUI
{
    partial class FocusedRowModule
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
            this.colorEditFocusedRow = new GUI.ExtendedColorEdit();
            DevExpress.XtraEditors.LabelControl labelControl44 = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // labelControl44
            // 
            labelControl44.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            labelControl44.Location = new System.Drawing.Point(7, 4);
            labelControl44.Name = "labelControl44";
            labelControl44.Size = new System.Drawing.Size(102, 13);
            labelControl44.TabIndex = 46;
            labelControl44.Text = "Выделенная строка";
            // 
            // colorEditFocusedRow
            // 
            this.colorEditFocusedRow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditFocusedRow.ControlValue = System.Drawing.Color.Empty;
            this.colorEditFocusedRow.EditValue = System.Drawing.Color.Empty;
            this.colorEditFocusedRow.Location = new System.Drawing.Point(158, 3);
            this.colorEditFocusedRow.Name = "colorEditFocusedRow";
            this.colorEditFocusedRow.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFocusedRow.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditFocusedRow.Properties.ShowWebColors = false;
            this.colorEditFocusedRow.Size = new System.Drawing.Size(180, 20);
            this.colorEditFocusedRow.TabIndex = 0;
            // 
            // FocusedRowModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(labelControl44);
            this.Controls.Add(this.colorEditFocusedRow);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FocusedRowModule";
            this.Size = new System.Drawing.Size(350, 26);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GUI.ExtendedColorEdit colorEditFocusedRow;

    }
}
