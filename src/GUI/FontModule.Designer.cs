namespace GUI
{
    partial class FontModule
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            AcInteger acInteger1 = new AcInteger();
            this.MainFontEdit = new DevExpress.XtraEditors.FontEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.MainFontColor = new ExtendedColorEdit();
            this.MainFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.FontItalic = new DevExpress.XtraEditors.CheckButton();
            this.FontBold = new DevExpress.XtraEditors.CheckButton();
            this.spinEditRowHeighCorrection = new ADSpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontEdit.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowHeighCorrection.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // MainFontEdit
            // 
            this.MainFontEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainFontEdit.Location = new System.Drawing.Point(0, 0);
            this.MainFontEdit.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.MainFontEdit.Name = "MainFontEdit";
            this.MainFontEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MainFontEdit.Size = new System.Drawing.Size(87, 20);
            this.MainFontEdit.TabIndex = 10;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(7, 12);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(83, 13);
            this.labelControl5.TabIndex = 20;
            this.labelControl5.Text = "Шрифт таблицы";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(7, 62);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(135, 13);
            this.labelControl1.TabIndex = 55;
            this.labelControl1.Text = "Междустрочный интервал";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.MainFontEdit, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.MainFontColor, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(158, 9);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(181, 22);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // MainFontColor
            // 
            this.MainFontColor.ControlValue = System.Drawing.Color.Empty;
            this.MainFontColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainFontColor.EditValue = System.Drawing.Color.Empty;
            this.MainFontColor.Location = new System.Drawing.Point(93, 0);
            this.MainFontColor.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.MainFontColor.Name = "MainFontColor";
            this.MainFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MainFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.MainFontColor.Properties.ShowWebColors = false;
            this.MainFontColor.Size = new System.Drawing.Size(88, 20);
            this.MainFontColor.TabIndex = 20;
            // 
            // MainFontSize
            // 
            this.MainFontSize.EditValue = "12";
            this.MainFontSize.Location = new System.Drawing.Point(158, 33);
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
            this.MainFontSize.TabIndex = 30;
            this.MainFontSize.ToolTip = "Размер шрифта";
            // 
            // FontItalic
            // 
            this.FontItalic.AllowFocus = false;
            this.FontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.FontItalic.Appearance.Options.UseFont = true;
            this.FontItalic.Location = new System.Drawing.Point(243, 33);
            this.FontItalic.Name = "FontItalic";
            this.FontItalic.Size = new System.Drawing.Size(28, 20);
            this.FontItalic.TabIndex = 50;
            this.FontItalic.Text = "I";
            // 
            // FontBold
            // 
            this.FontBold.AllowFocus = false;
            this.FontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.FontBold.Appearance.Options.UseFont = true;
            this.FontBold.Location = new System.Drawing.Point(209, 33);
            this.FontBold.Name = "FontBold";
            this.FontBold.Size = new System.Drawing.Size(28, 20);
            this.FontBold.TabIndex = 40;
            this.FontBold.Text = "B";
            // 
            // spinEditRowHeighCorrection
            // 
            acInteger1.Value = 0;
            this.spinEditRowHeighCorrection.ControlValue = acInteger1;
            this.spinEditRowHeighCorrection.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditRowHeighCorrection.Location = new System.Drawing.Point(158, 59);
            this.spinEditRowHeighCorrection.Name = "spinEditRowHeighCorrection";
            this.spinEditRowHeighCorrection.NeedSelectAll = false;
            this.spinEditRowHeighCorrection.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEditRowHeighCorrection.Properties.IsFloatValue = false;
            this.spinEditRowHeighCorrection.Properties.Mask.EditMask = "N00";
            this.spinEditRowHeighCorrection.Properties.MaxValue = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.spinEditRowHeighCorrection.Size = new System.Drawing.Size(45, 20);
            this.spinEditRowHeighCorrection.TabIndex = 60;
            // 
            // FontModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FontItalic);
            this.Controls.Add(this.FontBold);
            this.Controls.Add(this.MainFontSize);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.spinEditRowHeighCorrection);
            this.Controls.Add(this.labelControl1);
            this.Name = "FontModule";
            this.Size = new System.Drawing.Size(350, 84);
            ((System.ComponentModel.ISupportInitialize)(this.MainFontEdit.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MainFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowHeighCorrection.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.FontEdit MainFontEdit;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private ADSpinEdit spinEditRowHeighCorrection;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private ExtendedColorEdit MainFontColor;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.ComboBoxEdit MainFontSize;
        private DevExpress.XtraEditors.CheckButton FontItalic;
        private DevExpress.XtraEditors.CheckButton FontBold;
    }
}
