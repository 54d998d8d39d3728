using GUI.Charting.Controls;

namespace GUI
{
    partial class PreferencesGridCommon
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
            AcInteger acInteger1 = new AcInteger();
            AcInteger acInteger2 = new AcInteger();
            AcInteger acInteger3 = new AcInteger();
            AcInteger acInteger4 = new AcInteger();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.QueueRowColor = new GUI.ExtendedColorEdit();
            this.checkEditVolume = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditRows = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl78 = new DevExpress.XtraEditors.LabelControl();
            this.QueueBestBuySellBackColor = new GUI.ExtendedColorEdit();
            this.labelControl77 = new DevExpress.XtraEditors.LabelControl();
            this.QueueSellBackColor = new GUI.ExtendedColorEdit();
            this.labelControl76 = new DevExpress.XtraEditors.LabelControl();
            this.QueueBuyBackColor = new GUI.ExtendedColorEdit();
            this.labelControl75 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl74 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl72 = new DevExpress.XtraEditors.LabelControl();
            this.QueueBestBuySellFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.QueueBestBuySellFontBold = new DevExpress.XtraEditors.CheckButton();
            this.QueueBestBuySellFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl73 = new DevExpress.XtraEditors.LabelControl();
            this.QueueBuySellFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.QueueBuySellFontBold = new DevExpress.XtraEditors.CheckButton();
            this.QueueBuySellFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.QueueSellColor = new GUI.ExtendedColorEdit();
            this.QueueBuyColor = new GUI.ExtendedColorEdit();
            this.QueueMainFontColor = new GUI.ExtendedColorEdit();
            this.QueueMainFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.QueueMainFontBold = new DevExpress.XtraEditors.CheckButton();
            this.QueueMainFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.checkEditShowBuySellHistogram = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl27 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl26 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.colorBigVolume = new GUI.ExtendedColorEdit();
            this.bigVolumeForHighlight = new GUI.ADSpinEdit();
            this.rowCountForHighlight = new GUI.ADSpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControlQueue = new DevExpress.XtraEditors.PanelControl();
            this.penWidthEx4 = new GUI.Charting.Controls.PenWidth();
            this.extendedColorEdit4 = new GUI.ExtendedColorEdit();
            this.checkEdit4 = new DevExpress.XtraEditors.CheckEdit();
            this.extendedColorEdit1 = new GUI.ExtendedColorEdit();
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl2Row = new DevExpress.XtraEditors.PanelControl();
            this.labelControl88 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditRowInnerIndent = new GUI.ADSpinEdit();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.spinEditHorizontalIndent = new GUI.ADSpinEdit();
            this.labelControl43 = new DevExpress.XtraEditors.LabelControl();
            this.fontEdit = new DevExpress.XtraEditors.FontEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditRowHeighCorrection = new GUI.ADSpinEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditVolume.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditRows.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bigVolumeForHighlight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowCountForHighlight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorBigVolume.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueRowColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBestBuySellBackColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueSellBackColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBuyBackColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBestBuySellFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBuySellFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueSellColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBuyColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueMainFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueMainFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowBuySellHistogram.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlQueue)).BeginInit();
            this.panelControlQueue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.penWidthEx4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.extendedColorEdit4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.extendedColorEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2Row)).BeginInit();
            this.panelControl2Row.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowInnerIndent.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditHorizontalIndent.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowHeighCorrection.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.QueueRowColor);
            this.panelControl1.Controls.Add(this.labelControl78);
            this.panelControl1.Controls.Add(this.QueueBestBuySellBackColor);
            this.panelControl1.Controls.Add(this.labelControl77);
            this.panelControl1.Controls.Add(this.QueueSellBackColor);
            this.panelControl1.Controls.Add(this.labelControl76);
            this.panelControl1.Controls.Add(this.QueueBuyBackColor);
            this.panelControl1.Controls.Add(this.labelControl75);
            this.panelControl1.Controls.Add(this.labelControl74);
            this.panelControl1.Controls.Add(this.labelControl72);
            this.panelControl1.Controls.Add(this.QueueBestBuySellFontItalic);
            this.panelControl1.Controls.Add(this.QueueBestBuySellFontBold);
            this.panelControl1.Controls.Add(this.QueueBestBuySellFontSize);
            this.panelControl1.Controls.Add(this.labelControl73);
            this.panelControl1.Controls.Add(this.QueueBuySellFontItalic);
            this.panelControl1.Controls.Add(this.QueueBuySellFontBold);
            this.panelControl1.Controls.Add(this.QueueBuySellFontSize);
            this.panelControl1.Controls.Add(this.QueueSellColor);
            this.panelControl1.Controls.Add(this.QueueBuyColor);
            this.panelControl1.Controls.Add(this.QueueMainFontColor);
            this.panelControl1.Controls.Add(this.QueueMainFontItalic);
            this.panelControl1.Controls.Add(this.QueueMainFontBold);
            this.panelControl1.Controls.Add(this.QueueMainFontSize);
            this.panelControl1.Controls.Add(this.checkEditShowBuySellHistogram);
            this.panelControl1.Controls.Add(this.labelControl27);
            this.panelControl1.Controls.Add(this.labelControl26);
            this.panelControl1.Controls.Add(this.labelControl25);
            this.panelControl1.Controls.Add(this.labelControl3);
            this.panelControl1.Controls.Add(this.colorBigVolume);
            this.panelControl1.Controls.Add(this.panel1);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 170);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(343, 375);
            this.panelControl1.TabIndex = 0;
            // 
            // QueueRowColor
            // 
            this.QueueRowColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueRowColor.EditValue = System.Drawing.Color.Empty;
            this.QueueRowColor.Location = new System.Drawing.Point(204, 228);
            this.QueueRowColor.Name = "QueueRowColor";
            this.QueueRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueRowColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueRowColor.Properties.ShowWebColors = false;
            this.QueueRowColor.Size = new System.Drawing.Size(134, 20);
            this.QueueRowColor.TabIndex = 1;
            // 
            // labelControl78
            // 
            this.labelControl78.Location = new System.Drawing.Point(24, 231);
            this.labelControl78.Name = "labelControl78";
            this.labelControl78.Size = new System.Drawing.Size(76, 13);
            this.labelControl78.TabIndex = 0;
            this.labelControl78.Text = "Пустые строки";
            // 
            // QueueBestBuySellBackColor
            // 
            this.QueueBestBuySellBackColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueBestBuySellBackColor.EditValue = System.Drawing.Color.Empty;
            this.QueueBestBuySellBackColor.Location = new System.Drawing.Point(204, 202);
            this.QueueBestBuySellBackColor.Name = "QueueBestBuySellBackColor";
            this.QueueBestBuySellBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueBestBuySellBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueBestBuySellBackColor.Properties.ShowWebColors = false;
            this.QueueBestBuySellBackColor.Size = new System.Drawing.Size(134, 20);
            this.QueueBestBuySellBackColor.TabIndex = 26;
            // 
            // labelControl77
            // 
            this.labelControl77.Location = new System.Drawing.Point(24, 205);
            this.labelControl77.Name = "labelControl77";
            this.labelControl77.Size = new System.Drawing.Size(82, 13);
            this.labelControl77.TabIndex = 25;
            this.labelControl77.Text = "Область спреда";
            // 
            // QueueSellBackColor
            // 
            this.QueueSellBackColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueSellBackColor.EditValue = System.Drawing.Color.Empty;
            this.QueueSellBackColor.Location = new System.Drawing.Point(204, 176);
            this.QueueSellBackColor.Name = "QueueSellBackColor";
            this.QueueSellBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueSellBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueSellBackColor.Properties.ShowWebColors = false;
            this.QueueSellBackColor.Size = new System.Drawing.Size(134, 20);
            this.QueueSellBackColor.TabIndex = 24;
            // 
            // labelControl76
            // 
            this.labelControl76.Location = new System.Drawing.Point(24, 179);
            this.labelControl76.Name = "labelControl76";
            this.labelControl76.Size = new System.Drawing.Size(46, 13);
            this.labelControl76.TabIndex = 23;
            this.labelControl76.Text = "Продажа";
            // 
            // QueueBuyBackColor
            // 
            this.QueueBuyBackColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueBuyBackColor.EditValue = System.Drawing.Color.Empty;
            this.QueueBuyBackColor.Location = new System.Drawing.Point(204, 150);
            this.QueueBuyBackColor.Name = "QueueBuyBackColor";
            this.QueueBuyBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueBuyBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueBuyBackColor.Properties.ShowWebColors = false;
            this.QueueBuyBackColor.Size = new System.Drawing.Size(134, 20);
            this.QueueBuyBackColor.TabIndex = 22;
            // 
            // labelControl75
            // 
            this.labelControl75.Location = new System.Drawing.Point(24, 153);
            this.labelControl75.Name = "labelControl75";
            this.labelControl75.Size = new System.Drawing.Size(43, 13);
            this.labelControl75.TabIndex = 21;
            this.labelControl75.Text = "Покупка";
            // 
            // labelControl74
            // 
            this.labelControl74.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl74.Location = new System.Drawing.Point(7, 130);
            this.labelControl74.Name = "labelControl74";
            this.labelControl74.Size = new System.Drawing.Size(24, 16);
            this.labelControl74.TabIndex = 20;
            this.labelControl74.Text = "Фон";
            // 
            // labelControl72
            // 
            this.labelControl72.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl72.Location = new System.Drawing.Point(7, 3);
            this.labelControl72.Name = "labelControl72";
            this.labelControl72.Size = new System.Drawing.Size(42, 16);
            this.labelControl72.TabIndex = 3;
            this.labelControl72.Text = "Шрифт";
            // 
            // QueueBestBuySellFontItalic
            // 
            this.QueueBestBuySellFontItalic.AllowFocus = false;
            this.QueueBestBuySellFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.QueueBestBuySellFontItalic.Appearance.Options.UseFont = true;
            this.QueueBestBuySellFontItalic.Location = new System.Drawing.Point(310, 102);
            this.QueueBestBuySellFontItalic.Name = "QueueBestBuySellFontItalic";
            this.QueueBestBuySellFontItalic.Size = new System.Drawing.Size(28, 20);
            this.QueueBestBuySellFontItalic.TabIndex = 19;
            this.QueueBestBuySellFontItalic.Text = "I";
            // 
            // QueueBestBuySellFontBold
            // 
            this.QueueBestBuySellFontBold.AllowFocus = false;
            this.QueueBestBuySellFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.QueueBestBuySellFontBold.Appearance.Options.UseFont = true;
            this.QueueBestBuySellFontBold.Location = new System.Drawing.Point(276, 102);
            this.QueueBestBuySellFontBold.Name = "QueueBestBuySellFontBold";
            this.QueueBestBuySellFontBold.Size = new System.Drawing.Size(28, 20);
            this.QueueBestBuySellFontBold.TabIndex = 18;
            this.QueueBestBuySellFontBold.Text = "B";
            // 
            // QueueBestBuySellFontSize
            // 
            this.QueueBestBuySellFontSize.EditValue = "12";
            this.QueueBestBuySellFontSize.Location = new System.Drawing.Point(225, 102);
            this.QueueBestBuySellFontSize.Name = "QueueBestBuySellFontSize";
            this.QueueBestBuySellFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueBestBuySellFontSize.Properties.Items.AddRange(new object[] {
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
            this.QueueBestBuySellFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.QueueBestBuySellFontSize.Size = new System.Drawing.Size(45, 20);
            this.QueueBestBuySellFontSize.TabIndex = 17;
            this.QueueBestBuySellFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl73
            // 
            this.labelControl73.Location = new System.Drawing.Point(23, 105);
            this.labelControl73.Name = "labelControl73";
            this.labelControl73.Size = new System.Drawing.Size(178, 13);
            this.labelControl73.TabIndex = 16;
            this.labelControl73.Text = "Строка лучшей покупки / продажи";
            // 
            // QueueBuySellFontItalic
            // 
            this.QueueBuySellFontItalic.AllowFocus = false;
            this.QueueBuySellFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.QueueBuySellFontItalic.Appearance.Options.UseFont = true;
            this.QueueBuySellFontItalic.Location = new System.Drawing.Point(310, 64);
            this.QueueBuySellFontItalic.Name = "QueueBuySellFontItalic";
            this.QueueBuySellFontItalic.Size = new System.Drawing.Size(28, 20);
            this.QueueBuySellFontItalic.TabIndex = 10;
            this.QueueBuySellFontItalic.Text = "I";
            // 
            // QueueBuySellFontBold
            // 
            this.QueueBuySellFontBold.AllowFocus = false;
            this.QueueBuySellFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.QueueBuySellFontBold.Appearance.Options.UseFont = true;
            this.QueueBuySellFontBold.Location = new System.Drawing.Point(276, 64);
            this.QueueBuySellFontBold.Name = "QueueBuySellFontBold";
            this.QueueBuySellFontBold.Size = new System.Drawing.Size(28, 20);
            this.QueueBuySellFontBold.TabIndex = 9;
            this.QueueBuySellFontBold.Text = "B";
            // 
            // QueueBuySellFontSize
            // 
            this.QueueBuySellFontSize.EditValue = "12";
            this.QueueBuySellFontSize.Location = new System.Drawing.Point(225, 64);
            this.QueueBuySellFontSize.Name = "QueueBuySellFontSize";
            this.QueueBuySellFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueBuySellFontSize.Properties.Items.AddRange(new object[] {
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
            this.QueueBuySellFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.QueueBuySellFontSize.Size = new System.Drawing.Size(45, 20);
            this.QueueBuySellFontSize.TabIndex = 8;
            this.QueueBuySellFontSize.ToolTip = "Размер шрифта";
            // 
            // QueueSellColor
            // 
            this.QueueSellColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueSellColor.EditValue = System.Drawing.Color.Empty;
            this.QueueSellColor.Location = new System.Drawing.Point(85, 77);
            this.QueueSellColor.Name = "QueueSellColor";
            this.QueueSellColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueSellColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueSellColor.Properties.ShowWebColors = false;
            this.QueueSellColor.Size = new System.Drawing.Size(134, 20);
            this.QueueSellColor.TabIndex = 12;
            // 
            // QueueBuyColor
            // 
            this.QueueBuyColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueBuyColor.EditValue = System.Drawing.Color.Empty;
            this.QueueBuyColor.Location = new System.Drawing.Point(85, 51);
            this.QueueBuyColor.Name = "QueueBuyColor";
            this.QueueBuyColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueBuyColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueBuyColor.Properties.ShowWebColors = false;
            this.QueueBuyColor.Size = new System.Drawing.Size(134, 20);
            this.QueueBuyColor.TabIndex = 7;
            // 
            // QueueMainFontColor
            // 
            this.QueueMainFontColor.ControlValue = System.Drawing.Color.Empty;
            this.QueueMainFontColor.EditValue = System.Drawing.Color.Empty;
            this.QueueMainFontColor.Location = new System.Drawing.Point(85, 25);
            this.QueueMainFontColor.Name = "QueueMainFontColor";
            this.QueueMainFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueMainFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QueueMainFontColor.Properties.ShowWebColors = false;
            this.QueueMainFontColor.Size = new System.Drawing.Size(134, 20);
            this.QueueMainFontColor.TabIndex = 2;
            // 
            // QueueMainFontItalic
            // 
            this.QueueMainFontItalic.AllowFocus = false;
            this.QueueMainFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.QueueMainFontItalic.Appearance.Options.UseFont = true;
            this.QueueMainFontItalic.Location = new System.Drawing.Point(310, 25);
            this.QueueMainFontItalic.Name = "QueueMainFontItalic";
            this.QueueMainFontItalic.Size = new System.Drawing.Size(28, 20);
            this.QueueMainFontItalic.TabIndex = 5;
            this.QueueMainFontItalic.Text = "I";
            // 
            // QueueMainFontBold
            // 
            this.QueueMainFontBold.AllowFocus = false;
            this.QueueMainFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.QueueMainFontBold.Appearance.Options.UseFont = true;
            this.QueueMainFontBold.Location = new System.Drawing.Point(276, 25);
            this.QueueMainFontBold.Name = "QueueMainFontBold";
            this.QueueMainFontBold.Size = new System.Drawing.Size(28, 20);
            this.QueueMainFontBold.TabIndex = 4;
            this.QueueMainFontBold.Text = "B";
            // 
            // QueueMainFontSize
            // 
            this.QueueMainFontSize.EditValue = "12";
            this.QueueMainFontSize.Location = new System.Drawing.Point(225, 25);
            this.QueueMainFontSize.Name = "QueueMainFontSize";
            this.QueueMainFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QueueMainFontSize.Properties.Items.AddRange(new object[] {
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
            this.QueueMainFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.QueueMainFontSize.Size = new System.Drawing.Size(45, 20);
            this.QueueMainFontSize.TabIndex = 3;
            this.QueueMainFontSize.ToolTip = "Размер шрифта";
            // 
            // checkEditShowBuySellHistogram
            // 
            this.checkEditShowBuySellHistogram.Location = new System.Drawing.Point(7, 254);
            this.checkEditShowBuySellHistogram.Name = "checkEditShowBuySellHistogram";
            this.checkEditShowBuySellHistogram.Properties.Caption = "Гистограмма спроса / предложения";
            this.checkEditShowBuySellHistogram.Size = new System.Drawing.Size(221, 19);
            this.checkEditShowBuySellHistogram.TabIndex = 2;
            // 
            // labelControl27
            // 
            this.labelControl27.Location = new System.Drawing.Point(24, 80);
            this.labelControl27.Name = "labelControl27";
            this.labelControl27.Size = new System.Drawing.Size(46, 13);
            this.labelControl27.TabIndex = 11;
            this.labelControl27.Text = "Продажа";
            // 
            // labelControl26
            // 
            this.labelControl26.Location = new System.Drawing.Point(24, 54);
            this.labelControl26.Name = "labelControl26";
            this.labelControl26.Size = new System.Drawing.Size(43, 13);
            this.labelControl26.TabIndex = 6;
            this.labelControl26.Text = "Покупка";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(7, 284);
            this.labelControl3.Name = "labelControl1";
            this.labelControl3.Size = new System.Drawing.Size(86, 13);
            this.labelControl3.TabIndex = 128;
            this.labelControl3.Text = "Цвет выделения";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.checkEditVolume);
            this.panel1.Controls.Add(this.checkEditRows);
            this.panel1.Controls.Add(this.labelControl2);
            this.panel1.Controls.Add(this.bigVolumeForHighlight);
            this.panel1.Controls.Add(this.rowCountForHighlight);
            this.panel1.Location = new System.Drawing.Point(7, 300);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(375, 150);
            this.panel1.TabIndex = 0;
            // 
            // checkEditRows
            // 
            this.checkEditRows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditRows.Location = new System.Drawing.Point(13, 20);
            this.checkEditRows.Name = "checkEditLot";
            this.checkEditRows.Properties.Caption = "Строк макс. объема";
            this.checkEditRows.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEditRows.Properties.RadioGroupIndex = 0;
            this.checkEditRows.Size = new System.Drawing.Size(143, 19);
            this.checkEditRows.TabIndex = 1;
            this.checkEditRows.TabStop = false;
            //
            // checkEditVolume
            //
            this.checkEditVolume.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkEditVolume.Location = new System.Drawing.Point(13, 45);
            this.checkEditVolume.Name = "checkEditLot";
            this.checkEditVolume.Properties.Caption = "Объем более";
            this.checkEditVolume.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEditVolume.Properties.RadioGroupIndex = 0;
            this.checkEditVolume.Size = new System.Drawing.Size(143, 19);
            this.checkEditVolume.TabIndex = 2;
            this.checkEditVolume.TabStop = false;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(0, 5);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(128, 13);
            this.labelControl2.TabIndex = 129;
            this.labelControl2.Text = "Подсветка";
            // 
            // bigVolumeForHighlight
            // 
            acInteger4.Value = 0;
            this.bigVolumeForHighlight.ControlValue = acInteger4;
            this.bigVolumeForHighlight.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.bigVolumeForHighlight.Name = "bigVolumeForHighlight";
            this.bigVolumeForHighlight.NeedSelectAll = false;
            this.bigVolumeForHighlight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.bigVolumeForHighlight.Properties.IsFloatValue = false;
            this.bigVolumeForHighlight.Properties.Mask.EditMask = "N00";
            this.bigVolumeForHighlight.Properties.MaxValue = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.bigVolumeForHighlight.Properties.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.bigVolumeForHighlight.Size = new System.Drawing.Size(135, 20);
            this.bigVolumeForHighlight.TabIndex = 130;
            this.bigVolumeForHighlight.Location = new System.Drawing.Point(195, 45);
            // 
            // rowCountForHighlight
            // 
            acInteger4.Value = 0;
            this.rowCountForHighlight.ControlValue = acInteger4;
            this.rowCountForHighlight.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.rowCountForHighlight.Name = "rowCountForHighlight";
            this.rowCountForHighlight.NeedSelectAll = false;
            this.rowCountForHighlight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rowCountForHighlight.Properties.IsFloatValue = false;
            this.rowCountForHighlight.Properties.Mask.EditMask = "N00";
            this.rowCountForHighlight.Properties.MaxValue = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.rowCountForHighlight.Properties.MinValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.rowCountForHighlight.Size = new System.Drawing.Size(135, 20);
            this.rowCountForHighlight.TabIndex = 130;
            this.rowCountForHighlight.Location = new System.Drawing.Point(195, 20);
            //
            // colorBigVolume
            //
            this.colorBigVolume.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorBigVolume.ControlValue = System.Drawing.Color.Empty;
            this.colorBigVolume.EditValue = System.Drawing.Color.Empty;
            this.colorBigVolume.Location = new System.Drawing.Point(203, 284);
            this.colorBigVolume.Name = "colorBigVolume";
            this.colorBigVolume.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorBigVolume.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorBigVolume.Properties.NullValuePrompt = "по умолчанию";
            this.colorBigVolume.Properties.NullValuePromptShowForEmptyValue = true;
            this.colorBigVolume.Properties.ShowWebColors = false;
            this.colorBigVolume.Size = new System.Drawing.Size(104, 20);
            this.colorBigVolume.TabIndex = 127;
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(24, 28);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(49, 13);
            this.labelControl25.TabIndex = 1;
            this.labelControl25.Text = "Основной";
            // 
            // panelControlQueue
            // 
            this.panelControlQueue.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlQueue.Controls.Add(this.penWidthEx4);
            this.panelControlQueue.Controls.Add(this.extendedColorEdit4);
            this.panelControlQueue.Controls.Add(this.checkEdit4);
            this.panelControlQueue.Controls.Add(this.extendedColorEdit1);
            this.panelControlQueue.Controls.Add(this.checkEdit1);
            this.panelControlQueue.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControlQueue.Location = new System.Drawing.Point(0, 111);
            this.panelControlQueue.Name = "panelControlQueue";
            this.panelControlQueue.Size = new System.Drawing.Size(343, 59);
            this.panelControlQueue.TabIndex = 3;
            // 
            // penWidthEx4
            // 
            this.penWidthEx4.DoRecalculation = false;
            this.penWidthEx4.ImageBackColor = System.Drawing.Color.Empty;
            this.penWidthEx4.ImageForeColor = System.Drawing.Color.Empty;
            this.penWidthEx4.Location = new System.Drawing.Point(257, 32);
            this.penWidthEx4.Name = "penWidthEx4";
            this.penWidthEx4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.penWidthEx4.Size = new System.Drawing.Size(81, 20);
            this.penWidthEx4.TabIndex = 4;
            // 
            // extendedColorEdit4
            // 
            this.extendedColorEdit4.ControlValue = System.Drawing.Color.Empty;
            this.extendedColorEdit4.EditValue = System.Drawing.Color.Empty;
            this.extendedColorEdit4.Location = new System.Drawing.Point(204, 32);
            this.extendedColorEdit4.Name = "extendedColorEdit4";
            this.extendedColorEdit4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.extendedColorEdit4.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.extendedColorEdit4.Properties.ShowWebColors = false;
            this.extendedColorEdit4.Size = new System.Drawing.Size(47, 20);
            this.extendedColorEdit4.TabIndex = 3;
            // 
            // checkEdit4
            // 
            this.checkEdit4.Location = new System.Drawing.Point(10, 32);
            this.checkEdit4.Name = "checkEdit4";
            this.checkEdit4.Properties.Caption = "Разделитель Bid/Ask";
            this.checkEdit4.Size = new System.Drawing.Size(165, 19);
            this.checkEdit4.TabIndex = 2;
            // 
            // extendedColorEdit1
            // 
            this.extendedColorEdit1.ControlValue = System.Drawing.Color.Empty;
            this.extendedColorEdit1.EditValue = System.Drawing.Color.Empty;
            this.extendedColorEdit1.Location = new System.Drawing.Point(204, 6);
            this.extendedColorEdit1.Name = "extendedColorEdit1";
            this.extendedColorEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.extendedColorEdit1.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.extendedColorEdit1.Properties.ShowWebColors = false;
            this.extendedColorEdit1.Size = new System.Drawing.Size(134, 20);
            this.extendedColorEdit1.TabIndex = 1;
            // 
            // checkEdit1
            // 
            this.checkEdit1.Location = new System.Drawing.Point(10, 6);
            this.checkEdit1.Name = "checkEdit1";
            this.checkEdit1.Properties.Caption = "Сетка";
            this.checkEdit1.Size = new System.Drawing.Size(142, 19);
            this.checkEdit1.TabIndex = 0;
            // 
            // panelControl2Row
            // 
            this.panelControl2Row.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2Row.Controls.Add(this.labelControl88);
            this.panelControl2Row.Controls.Add(this.spinEditRowInnerIndent);
            this.panelControl2Row.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2Row.Location = new System.Drawing.Point(0, 79);
            this.panelControl2Row.Name = "panelControl2Row";
            this.panelControl2Row.Size = new System.Drawing.Size(343, 32);
            this.panelControl2Row.TabIndex = 2;
            // 
            // labelControl88
            // 
            this.labelControl88.Location = new System.Drawing.Point(15, 6);
            this.labelControl88.Name = "labelControl88";
            this.labelControl88.Size = new System.Drawing.Size(213, 13);
            this.labelControl88.TabIndex = 0;
            this.labelControl88.Text = "Внутристрочный вертикальный интервал";
            // 
            // spinEditRowInnerIndent
            // 
            acInteger1.Value = 0;
            this.spinEditRowInnerIndent.ControlValue = acInteger1;
            this.spinEditRowInnerIndent.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditRowInnerIndent.Location = new System.Drawing.Point(293, 3);
            this.spinEditRowInnerIndent.Name = "spinEditRowInnerIndent";
            this.spinEditRowInnerIndent.NeedSelectAll = false;
            this.spinEditRowInnerIndent.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEditRowInnerIndent.Properties.IsFloatValue = false;
            this.spinEditRowInnerIndent.Properties.Mask.EditMask = "N00";
            this.spinEditRowInnerIndent.Properties.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.spinEditRowInnerIndent.Properties.MinValue = new decimal(new int[] {
            20,
            0,
            0,
            -2147483648});
            this.spinEditRowInnerIndent.Size = new System.Drawing.Size(45, 20);
            this.spinEditRowInnerIndent.TabIndex = 1;
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.spinEditHorizontalIndent);
            this.panelControl3.Controls.Add(this.labelControl43);
            this.panelControl3.Controls.Add(this.fontEdit);
            this.panelControl3.Controls.Add(this.labelControl5);
            this.panelControl3.Controls.Add(this.spinEditRowHeighCorrection);
            this.panelControl3.Controls.Add(this.labelControl1);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl3.Location = new System.Drawing.Point(0, 0);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(343, 79);
            this.panelControl3.TabIndex = 0;
            // 
            // spinEditHorizontalIndent
            // 
            acInteger2.Value = 0;
            this.spinEditHorizontalIndent.ControlValue = acInteger2;
            this.spinEditHorizontalIndent.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditHorizontalIndent.Location = new System.Drawing.Point(293, 55);
            this.spinEditHorizontalIndent.Name = "spinEditHorizontalIndent";
            this.spinEditHorizontalIndent.NeedSelectAll = false;
            this.spinEditHorizontalIndent.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEditHorizontalIndent.Properties.IsFloatValue = false;
            this.spinEditHorizontalIndent.Properties.Mask.EditMask = "N00";
            this.spinEditHorizontalIndent.Properties.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.spinEditHorizontalIndent.Size = new System.Drawing.Size(45, 20);
            this.spinEditHorizontalIndent.TabIndex = 5;
            // 
            // labelControl43
            // 
            this.labelControl43.Location = new System.Drawing.Point(15, 58);
            this.labelControl43.Name = "labelControl43";
            this.labelControl43.Size = new System.Drawing.Size(123, 13);
            this.labelControl43.TabIndex = 4;
            this.labelControl43.Text = "Горизонтальный отступ";
            // 
            // fontEdit
            // 
            this.fontEdit.Location = new System.Drawing.Point(204, 3);
            this.fontEdit.Name = "fontEdit";
            this.fontEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.fontEdit.Size = new System.Drawing.Size(134, 20);
            this.fontEdit.TabIndex = 1;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(15, 6);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(36, 13);
            this.labelControl5.TabIndex = 0;
            this.labelControl5.Text = "Шрифт";
            // 
            // spinEditRowHeighCorrection
            // 
            acInteger3.Value = 0;
            this.spinEditRowHeighCorrection.ControlValue = acInteger3;
            this.spinEditRowHeighCorrection.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEditRowHeighCorrection.Location = new System.Drawing.Point(293, 29);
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
            this.spinEditRowHeighCorrection.TabIndex = 3;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 32);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(135, 13);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "Междустрочный интервал";
            // 
            // PreferencesGridCommon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.panelControlQueue);
            this.Controls.Add(this.panelControl2Row);
            this.Controls.Add(this.panelControl3);
            this.Name = "PreferencesGridCommon";
            this.Size = new System.Drawing.Size(343, 555);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QueueRowColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBestBuySellBackColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueSellBackColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBuyBackColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBestBuySellFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBuySellFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueSellColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueBuyColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueMainFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueMainFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowBuySellHistogram.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlQueue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditVolume.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditRows.Properties)).EndInit();
            this.panelControlQueue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.penWidthEx4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extendedColorEdit4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extendedColorEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2Row)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorBigVolume.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bigVolumeForHighlight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowCountForHighlight.Properties)).EndInit();
            this.panelControl2Row.ResumeLayout(false);
            this.panelControl2Row.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowInnerIndent.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panelControl3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditHorizontalIndent.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowHeighCorrection.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelControl2Row;
        private DevExpress.XtraEditors.LabelControl labelControl88;
        private ADSpinEdit spinEditRowInnerIndent;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private ADSpinEdit spinEditHorizontalIndent;
        private DevExpress.XtraEditors.LabelControl labelControl43;
        private DevExpress.XtraEditors.FontEdit fontEdit;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private ADSpinEdit spinEditRowHeighCorrection;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControlQueue;
        private GUI.Charting.Controls.PenWidth penWidthEx4;
        private GUI.ExtendedColorEdit extendedColorEdit4;
        private DevExpress.XtraEditors.CheckEdit checkEdit4;
        private GUI.ExtendedColorEdit extendedColorEdit1;
        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private ExtendedColorEdit QueueRowColor;
        private DevExpress.XtraEditors.LabelControl labelControl78;
        private ExtendedColorEdit QueueBestBuySellBackColor;
        private DevExpress.XtraEditors.LabelControl labelControl77;
        private ExtendedColorEdit QueueSellBackColor;
        private DevExpress.XtraEditors.LabelControl labelControl76;
        private ExtendedColorEdit QueueBuyBackColor;
        private DevExpress.XtraEditors.LabelControl labelControl75;
        private DevExpress.XtraEditors.LabelControl labelControl74;
        private DevExpress.XtraEditors.LabelControl labelControl72;
        private DevExpress.XtraEditors.CheckButton QueueBestBuySellFontItalic;
        private DevExpress.XtraEditors.CheckButton QueueBestBuySellFontBold;
        private DevExpress.XtraEditors.ComboBoxEdit QueueBestBuySellFontSize;
        private DevExpress.XtraEditors.LabelControl labelControl73;
        private DevExpress.XtraEditors.CheckButton QueueBuySellFontItalic;
        private DevExpress.XtraEditors.CheckButton QueueBuySellFontBold;
        private DevExpress.XtraEditors.ComboBoxEdit QueueBuySellFontSize;
        private ExtendedColorEdit QueueSellColor;
        private ExtendedColorEdit QueueBuyColor;
        private ExtendedColorEdit QueueMainFontColor;
        private DevExpress.XtraEditors.CheckButton QueueMainFontItalic;
        private DevExpress.XtraEditors.CheckButton QueueMainFontBold;
        private DevExpress.XtraEditors.ComboBoxEdit QueueMainFontSize;
        private DevExpress.XtraEditors.CheckEdit checkEditShowBuySellHistogram;
        private DevExpress.XtraEditors.LabelControl labelControl27;
        private DevExpress.XtraEditors.LabelControl labelControl26;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private ExtendedColorEdit colorBigVolume;
        private ADSpinEdit bigVolumeForHighlight;
        private ADSpinEdit rowCountForHighlight;
        private DevExpress.XtraEditors.CheckEdit checkEditVolume;
        private DevExpress.XtraEditors.CheckEdit checkEditRows;
        private System.Windows.Forms.Panel panel1;

    }
}
