namespace GUI
{
    partial class MainBuySellColorModule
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
            this.lSell = new DevExpress.XtraEditors.LabelControl();
            this.lBuy = new DevExpress.XtraEditors.LabelControl();
            this.colorEditOperationsSell = new GUI.ExtendedColorEdit();
            this.colorEditOperationsBuy = new GUI.ExtendedColorEdit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsSell.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsBuy.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lSell
            // 
            this.lSell.Location = new System.Drawing.Point(7, 36);
            this.lSell.Name = "lSell";
            this.lSell.Size = new System.Drawing.Size(46, 13);
            this.lSell.TabIndex = 53;
            this.lSell.Text = "Продажа";
            // 
            // lBuy
            // 
            this.lBuy.Location = new System.Drawing.Point(7, 10);
            this.lBuy.Name = "lBuy";
            this.lBuy.Size = new System.Drawing.Size(43, 13);
            this.lBuy.TabIndex = 51;
            this.lBuy.Text = "Покупка";
            // 
            // colorEditOperationsSell
            // 
            this.colorEditOperationsSell.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditOperationsSell.ControlValue = System.Drawing.Color.Empty;
            this.colorEditOperationsSell.EditValue = System.Drawing.Color.Empty;
            this.colorEditOperationsSell.Location = new System.Drawing.Point(158, 33);
            this.colorEditOperationsSell.Name = "colorEditOperationsSell";
            this.colorEditOperationsSell.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditOperationsSell.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditOperationsSell.Properties.ShowWebColors = false;
            this.colorEditOperationsSell.Size = new System.Drawing.Size(180, 20);
            this.colorEditOperationsSell.TabIndex = 1;
            // 
            // colorEditOperationsBuy
            // 
            this.colorEditOperationsBuy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditOperationsBuy.ControlValue = System.Drawing.Color.Empty;
            this.colorEditOperationsBuy.EditValue = System.Drawing.Color.Empty;
            this.colorEditOperationsBuy.Location = new System.Drawing.Point(158, 7);
            this.colorEditOperationsBuy.Name = "colorEditOperationsBuy";
            this.colorEditOperationsBuy.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditOperationsBuy.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditOperationsBuy.Properties.ShowWebColors = false;
            this.colorEditOperationsBuy.Size = new System.Drawing.Size(180, 20);
            this.colorEditOperationsBuy.TabIndex = 0;
            // 
            // MainBuySellColorModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.colorEditOperationsSell);
            this.Controls.Add(this.lSell);
            this.Controls.Add(this.colorEditOperationsBuy);
            this.Controls.Add(this.lBuy);
            this.Name = "MainBuySellColorModule";
            this.Size = new System.Drawing.Size(350, 55);
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsSell.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsBuy.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ExtendedColorEdit colorEditOperationsSell;
        private DevExpress.XtraEditors.LabelControl lSell;
        private ExtendedColorEdit colorEditOperationsBuy;
        private DevExpress.XtraEditors.LabelControl lBuy;
    }
}
