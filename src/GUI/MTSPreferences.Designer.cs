namespace GUI
{
    partial class MTSPreferences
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
            this.ceSelectedRowColor = new GUI.ExtendedColorEdit();
            this.labelControl83 = new DevExpress.XtraEditors.LabelControl();
            this.ceSecondRowColor = new GUI.ExtendedColorEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.cbxSecondRowFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ceFirstRowColor = new GUI.ExtendedColorEdit();
            this.labelControl72 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.cbxFirstRowFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ceCounterColor = new GUI.ExtendedColorEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.cbxCounterFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ceGroupingColor = new GUI.ExtendedColorEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.cbxGroupingFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ceSelectedRowColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSecondRowColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxSecondRowFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceFirstRowColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxFirstRowFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceCounterColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxCounterFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceGroupingColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxGroupingFontSize.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ceSelectedRowColor
            // 
            this.ceSelectedRowColor.ControlValue = System.Drawing.Color.Empty;
            this.ceSelectedRowColor.EditValue = System.Drawing.Color.Empty;
            this.ceSelectedRowColor.Location = new System.Drawing.Point(131, 171);
            this.ceSelectedRowColor.Name = "ceSelectedRowColor";
            this.ceSelectedRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ceSelectedRowColor.Properties.NullValuePrompt = "по умолчанию";
            this.ceSelectedRowColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.ceSelectedRowColor.Size = new System.Drawing.Size(99, 20);
            this.ceSelectedRowColor.TabIndex = 15;
            // 
            // labelControl83
            // 
            this.labelControl83.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl83.Location = new System.Drawing.Point(12, 171);
            this.labelControl83.Name = "labelControl83";
            this.labelControl83.Size = new System.Drawing.Size(115, 16);
            this.labelControl83.TabIndex = 14;
            this.labelControl83.Text = "Выделенная строка";
            // 
            // ceSecondRowColor
            // 
            this.ceSecondRowColor.ControlValue = System.Drawing.Color.Empty;
            this.ceSecondRowColor.EditValue = System.Drawing.Color.Empty;
            this.ceSecondRowColor.Location = new System.Drawing.Point(131, 53);
            this.ceSecondRowColor.Name = "ceSecondRowColor";
            this.ceSecondRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ceSecondRowColor.Properties.NullValuePrompt = "по умолчанию";
            this.ceSecondRowColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.ceSecondRowColor.Size = new System.Drawing.Size(48, 20);
            this.ceSecondRowColor.TabIndex = 5;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(22, 58);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(74, 13);
            this.labelControl1.TabIndex = 4;
            this.labelControl1.Text = "Вторая строка";
            // 
            // cbxSecondRowFontSize
            // 
            this.cbxSecondRowFontSize.EditValue = "12";
            this.cbxSecondRowFontSize.Location = new System.Drawing.Point(185, 53);
            this.cbxSecondRowFontSize.Name = "cbxSecondRowFontSize";
            this.cbxSecondRowFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxSecondRowFontSize.Properties.Items.AddRange(new object[] {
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
            this.cbxSecondRowFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxSecondRowFontSize.Size = new System.Drawing.Size(45, 20);
            this.cbxSecondRowFontSize.TabIndex = 6;
            this.cbxSecondRowFontSize.ToolTip = "Размер шрифта";
            // 
            // ceFirstRowColor
            // 
            this.ceFirstRowColor.ControlValue = System.Drawing.Color.Empty;
            this.ceFirstRowColor.EditValue = System.Drawing.Color.Empty;
            this.ceFirstRowColor.Location = new System.Drawing.Point(131, 27);
            this.ceFirstRowColor.Name = "ceFirstRowColor";
            this.ceFirstRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ceFirstRowColor.Properties.NullValuePrompt = "по умолчанию";
            this.ceFirstRowColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.ceFirstRowColor.Size = new System.Drawing.Size(48, 20);
            this.ceFirstRowColor.TabIndex = 2;
            // 
            // labelControl72
            // 
            this.labelControl72.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl72.Location = new System.Drawing.Point(12, 3);
            this.labelControl72.Name = "labelControl72";
            this.labelControl72.Size = new System.Drawing.Size(42, 16);
            this.labelControl72.TabIndex = 0;
            this.labelControl72.Text = "Шрифт";
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(22, 32);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(75, 13);
            this.labelControl25.TabIndex = 1;
            this.labelControl25.Text = "Первая строка";
            // 
            // cbxFirstRowFontSize
            // 
            this.cbxFirstRowFontSize.EditValue = "12";
            this.cbxFirstRowFontSize.Location = new System.Drawing.Point(185, 27);
            this.cbxFirstRowFontSize.Name = "cbxFirstRowFontSize";
            this.cbxFirstRowFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxFirstRowFontSize.Properties.Items.AddRange(new object[] {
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
            this.cbxFirstRowFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxFirstRowFontSize.Size = new System.Drawing.Size(45, 20);
            this.cbxFirstRowFontSize.TabIndex = 3;
            this.cbxFirstRowFontSize.ToolTip = "Размер шрифта";
            // 
            // ceCounterColor
            // 
            this.ceCounterColor.ControlValue = System.Drawing.Color.Empty;
            this.ceCounterColor.EditValue = System.Drawing.Color.Empty;
            this.ceCounterColor.Location = new System.Drawing.Point(131, 137);
            this.ceCounterColor.Name = "ceCounterColor";
            this.ceCounterColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ceCounterColor.Properties.NullValuePrompt = "по умолчанию";
            this.ceCounterColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.ceCounterColor.Size = new System.Drawing.Size(48, 20);
            this.ceCounterColor.TabIndex = 12;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(22, 142);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(43, 13);
            this.labelControl2.TabIndex = 11;
            this.labelControl2.Text = "Счетчик";
            // 
            // cbxCounterFontSize
            // 
            this.cbxCounterFontSize.EditValue = "12";
            this.cbxCounterFontSize.Location = new System.Drawing.Point(185, 137);
            this.cbxCounterFontSize.Name = "cbxCounterFontSize";
            this.cbxCounterFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxCounterFontSize.Properties.Items.AddRange(new object[] {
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
            this.cbxCounterFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxCounterFontSize.Size = new System.Drawing.Size(45, 20);
            this.cbxCounterFontSize.TabIndex = 13;
            this.cbxCounterFontSize.ToolTip = "Размер шрифта";
            // 
            // ceGroupingColor
            // 
            this.ceGroupingColor.ControlValue = System.Drawing.Color.Empty;
            this.ceGroupingColor.EditValue = System.Drawing.Color.Empty;
            this.ceGroupingColor.Location = new System.Drawing.Point(131, 111);
            this.ceGroupingColor.Name = "ceGroupingColor";
            this.ceGroupingColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ceGroupingColor.Properties.NullValuePrompt = "по умолчанию";
            this.ceGroupingColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.ceGroupingColor.Size = new System.Drawing.Size(48, 20);
            this.ceGroupingColor.TabIndex = 9;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(22, 116);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(53, 13);
            this.labelControl4.TabIndex = 8;
            this.labelControl4.Text = "Заголовок";
            // 
            // cbxGroupingFontSize
            // 
            this.cbxGroupingFontSize.EditValue = "12";
            this.cbxGroupingFontSize.Location = new System.Drawing.Point(185, 111);
            this.cbxGroupingFontSize.Name = "cbxGroupingFontSize";
            this.cbxGroupingFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxGroupingFontSize.Properties.Items.AddRange(new object[] {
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
            this.cbxGroupingFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbxGroupingFontSize.Size = new System.Drawing.Size(45, 20);
            this.cbxGroupingFontSize.TabIndex = 10;
            this.cbxGroupingFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl3.Location = new System.Drawing.Point(12, 89);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(75, 16);
            this.labelControl3.TabIndex = 7;
            this.labelControl3.Text = "Группировка";
            // 
            // MTSPreferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.ceCounterColor);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.cbxCounterFontSize);
            this.Controls.Add(this.ceGroupingColor);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.cbxGroupingFontSize);
            this.Controls.Add(this.ceSelectedRowColor);
            this.Controls.Add(this.labelControl83);
            this.Controls.Add(this.ceSecondRowColor);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.cbxSecondRowFontSize);
            this.Controls.Add(this.ceFirstRowColor);
            this.Controls.Add(this.labelControl72);
            this.Controls.Add(this.labelControl25);
            this.Controls.Add(this.cbxFirstRowFontSize);
            this.Name = "MTSPreferences";
            this.Size = new System.Drawing.Size(255, 211);
            ((System.ComponentModel.ISupportInitialize)(this.ceSelectedRowColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSecondRowColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxSecondRowFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceFirstRowColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxFirstRowFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceCounterColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxCounterFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceGroupingColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxGroupingFontSize.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ExtendedColorEdit ceSelectedRowColor;
        private DevExpress.XtraEditors.LabelControl labelControl83;
        private ExtendedColorEdit ceSecondRowColor;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ComboBoxEdit cbxSecondRowFontSize;
        private ExtendedColorEdit ceFirstRowColor;
        private DevExpress.XtraEditors.LabelControl labelControl72;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.ComboBoxEdit cbxFirstRowFontSize;
        private ExtendedColorEdit ceCounterColor;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.ComboBoxEdit cbxCounterFontSize;
        private ExtendedColorEdit ceGroupingColor;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.ComboBoxEdit cbxGroupingFontSize;
        private DevExpress.XtraEditors.LabelControl labelControl3;
    }
}
