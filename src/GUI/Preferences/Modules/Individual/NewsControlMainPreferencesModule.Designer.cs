namespace GUI.Preferences.Modules.Individual
{
    partial class NewsControlMainPreferencesModule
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
            this.labelControl74 = new DevExpress.XtraEditors.LabelControl();
            this.HeaderFontColor = new GUI.ExtendedColorEdit();
            this.HeaderFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.HeaderFontBold = new DevExpress.XtraEditors.CheckButton();
            this.HeaderFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.MainFontColor = new GUI.ExtendedColorEdit();
            this.MainFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.MainFontBold = new DevExpress.XtraEditors.CheckButton();
            this.MainFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontSize.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl74
            // 
            this.labelControl74.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl74.Location = new System.Drawing.Point(7, 7);
            this.labelControl74.Name = "labelControl74";
            this.labelControl74.Size = new System.Drawing.Size(42, 16);
            this.labelControl74.TabIndex = 117;
            this.labelControl74.Text = "Шрифт";
            // 
            // HeaderFontColor
            // 
            this.HeaderFontColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontColor.ControlValue = System.Drawing.Color.Empty;
            this.HeaderFontColor.EditValue = System.Drawing.Color.Empty;
            this.HeaderFontColor.Location = new System.Drawing.Point(86, 30);
            this.HeaderFontColor.Name = "HeaderFontColor";
            this.HeaderFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.HeaderFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.HeaderFontColor.Properties.ShowWebColors = false;
            this.HeaderFontColor.Size = new System.Drawing.Size(134, 20);
            this.HeaderFontColor.TabIndex = 0;
            // 
            // HeaderFontItalic
            // 
            this.HeaderFontItalic.AllowFocus = false;
            this.HeaderFontItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.HeaderFontItalic.Appearance.Options.UseFont = true;
            this.HeaderFontItalic.Location = new System.Drawing.Point(311, 30);
            this.HeaderFontItalic.Name = "HeaderFontItalic";
            this.HeaderFontItalic.Size = new System.Drawing.Size(28, 20);
            this.HeaderFontItalic.TabIndex = 3;
            this.HeaderFontItalic.Text = "I";
            // 
            // HeaderFontBold
            // 
            this.HeaderFontBold.AllowFocus = false;
            this.HeaderFontBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.HeaderFontBold.Appearance.Options.UseFont = true;
            this.HeaderFontBold.Location = new System.Drawing.Point(277, 30);
            this.HeaderFontBold.Name = "HeaderFontBold";
            this.HeaderFontBold.Size = new System.Drawing.Size(28, 20);
            this.HeaderFontBold.TabIndex = 2;
            this.HeaderFontBold.Text = "B";
            // 
            // HeaderFontSize
            // 
            this.HeaderFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontSize.EditValue = "12";
            this.HeaderFontSize.Location = new System.Drawing.Point(226, 30);
            this.HeaderFontSize.Name = "HeaderFontSize";
            this.HeaderFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.HeaderFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
            this.HeaderFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.HeaderFontSize.Size = new System.Drawing.Size(45, 20);
            this.HeaderFontSize.TabIndex = 1;
            this.HeaderFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(8, 33);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(53, 13);
            this.labelControl1.TabIndex = 128;
            this.labelControl1.Text = "Заголовки";
            // 
            // MainFontColor
            // 
            this.MainFontColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.MainFontColor.ControlValue = System.Drawing.Color.Empty;
            this.MainFontColor.EditValue = System.Drawing.Color.Empty;
            this.MainFontColor.Location = new System.Drawing.Point(86, 56);
            this.MainFontColor.Name = "MainFontColor";
            this.MainFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MainFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.MainFontColor.Properties.ShowWebColors = false;
            this.MainFontColor.Size = new System.Drawing.Size(134, 20);
            this.MainFontColor.TabIndex = 4;
            // 
            // MainFontItalic
            // 
            this.MainFontItalic.AllowFocus = false;
            this.MainFontItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MainFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.MainFontItalic.Appearance.Options.UseFont = true;
            this.MainFontItalic.Location = new System.Drawing.Point(311, 56);
            this.MainFontItalic.Name = "MainFontItalic";
            this.MainFontItalic.Size = new System.Drawing.Size(28, 20);
            this.MainFontItalic.TabIndex = 7;
            this.MainFontItalic.Text = "I";
            // 
            // MainFontBold
            // 
            this.MainFontBold.AllowFocus = false;
            this.MainFontBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MainFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.MainFontBold.Appearance.Options.UseFont = true;
            this.MainFontBold.Location = new System.Drawing.Point(277, 56);
            this.MainFontBold.Name = "MainFontBold";
            this.MainFontBold.Size = new System.Drawing.Size(28, 20);
            this.MainFontBold.TabIndex = 6;
            this.MainFontBold.Text = "B";
            // 
            // MainFontSize
            // 
            this.MainFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MainFontSize.EditValue = "12";
            this.MainFontSize.Location = new System.Drawing.Point(226, 56);
            this.MainFontSize.Name = "MainFontSize";
            this.MainFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MainFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
            this.MainFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.MainFontSize.Size = new System.Drawing.Size(45, 20);
            this.MainFontSize.TabIndex = 5;
            this.MainFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(8, 59);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(49, 13);
            this.labelControl25.TabIndex = 123;
            this.labelControl25.Text = "Основной";
            // 
            // NewsControlMainPreferencesModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.HeaderFontColor);
            this.Controls.Add(this.HeaderFontItalic);
            this.Controls.Add(this.HeaderFontBold);
            this.Controls.Add(this.HeaderFontSize);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.MainFontColor);
            this.Controls.Add(this.MainFontItalic);
            this.Controls.Add(this.MainFontBold);
            this.Controls.Add(this.MainFontSize);
            this.Controls.Add(this.labelControl25);
            this.Controls.Add(this.labelControl74);
            this.Name = "NewsControlMainPreferencesModule";
            this.Size = new System.Drawing.Size(350, 104);
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontSize.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl74;
        private ExtendedColorEdit HeaderFontColor;
        private DevExpress.XtraEditors.CheckButton HeaderFontItalic;
        private DevExpress.XtraEditors.CheckButton HeaderFontBold;
        private DevExpress.XtraEditors.ComboBoxEdit HeaderFontSize;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private ExtendedColorEdit MainFontColor;
        private DevExpress.XtraEditors.CheckButton MainFontItalic;
        private DevExpress.XtraEditors.CheckButton MainFontBold;
        private DevExpress.XtraEditors.ComboBoxEdit MainFontSize;
        private DevExpress.XtraEditors.LabelControl labelControl25;
    }
}
