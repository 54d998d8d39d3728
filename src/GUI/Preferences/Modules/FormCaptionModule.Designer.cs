namespace GUI.Preferences.Modules
{
    partial class FormCaptionModule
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
            this.checkEditFormCaption = new DevExpress.XtraEditors.CheckEdit();
            this.textEditFormName = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditFormCaption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditFormName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkEditFormCaption
            // 
            this.checkEditFormCaption.Location = new System.Drawing.Point(9, 14);
            this.checkEditFormCaption.Name = "checkEditFormCaption";
            this.checkEditFormCaption.Properties.Caption = "Заголовок окна";
            this.checkEditFormCaption.Size = new System.Drawing.Size(103, 19);
            this.checkEditFormCaption.TabIndex = 0;
            // 
            // textEditFormName
            // 
            this.textEditFormName.EditValue = "Стакан 1";
            this.textEditFormName.Location = new System.Drawing.Point(116, 14);
            this.textEditFormName.Name = "textEditFormName";
            this.textEditFormName.Size = new System.Drawing.Size(214, 20);
            this.textEditFormName.TabIndex = 1;
            // 
            // FormCaptionModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkEditFormCaption);
            this.Controls.Add(this.textEditFormName);
            this.Name = "FormCaptionModule";
            this.Size = new System.Drawing.Size(346, 45);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditFormCaption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditFormName.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit checkEditFormCaption;
        private DevExpress.XtraEditors.TextEdit textEditFormName;
    }
}
