using DevExpress.XtraEditors;

namespace GUI
{
	partial class DetailedQuoteFont
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.ValuesFontColor = new GUI.ExtendedColorEdit();
            this.ValuesFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.ValuesFontBold = new DevExpress.XtraEditors.CheckButton();
            this.ValuesFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.HeaderFontColor = new GUI.ExtendedColorEdit();
            this.HeaderFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.HeaderFontBold = new DevExpress.XtraEditors.CheckButton();
            this.HeaderFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.QuoteFontColor = new GUI.ExtendedColorEdit();
            this.QuoteFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.QuoteFontBold = new DevExpress.XtraEditors.CheckButton();
            this.QuoteFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.BuyColor = new GUI.ExtendedColorEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.SellColor = new GUI.ExtendedColorEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.ChartLineColor = new GUI.ExtendedColorEdit();
            this.ChartRegionColor = new GUI.ExtendedColorEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.InactiveColor = new GUI.ExtendedColorEdit();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ValuesFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValuesFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuoteFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuoteFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BuyColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SellColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChartLineColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChartRegionColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.InactiveColor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // ValuesFontColor
            // 
            this.ValuesFontColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.ValuesFontColor.ControlValue = System.Drawing.Color.Empty;
            this.ValuesFontColor.EditValue = System.Drawing.Color.Empty;
            this.ValuesFontColor.Location = new System.Drawing.Point(158, 9);
            this.ValuesFontColor.Name = "ValuesFontColor";
            this.ValuesFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ValuesFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.ValuesFontColor.Properties.ShowWebColors = false;
            this.ValuesFontColor.Size = new System.Drawing.Size(134, 20);
            this.ValuesFontColor.TabIndex = 0;
            // 
            // ValuesFontItalic
            // 
            this.ValuesFontItalic.AllowFocus = false;
            this.ValuesFontItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ValuesFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.ValuesFontItalic.Appearance.Options.UseFont = true;
            this.ValuesFontItalic.Location = new System.Drawing.Point(383, 9);
            this.ValuesFontItalic.Name = "ValuesFontItalic";
            this.ValuesFontItalic.Size = new System.Drawing.Size(28, 20);
            this.ValuesFontItalic.TabIndex = 3;
            this.ValuesFontItalic.Text = "I";
            // 
            // ValuesFontBold
            // 
            this.ValuesFontBold.AllowFocus = false;
            this.ValuesFontBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ValuesFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.ValuesFontBold.Appearance.Options.UseFont = true;
            this.ValuesFontBold.Location = new System.Drawing.Point(349, 9);
            this.ValuesFontBold.Name = "ValuesFontBold";
            this.ValuesFontBold.Size = new System.Drawing.Size(28, 20);
            this.ValuesFontBold.TabIndex = 2;
            this.ValuesFontBold.Text = "B";
            // 
            // ValuesFontSize
            // 
            this.ValuesFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ValuesFontSize.EditValue = "12";
            this.ValuesFontSize.Location = new System.Drawing.Point(298, 9);
            this.ValuesFontSize.Name = "ValuesFontSize";
            this.ValuesFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ValuesFontSize.Properties.Items.AddRange(new object[] {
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
            this.ValuesFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ValuesFontSize.Size = new System.Drawing.Size(45, 20);
            this.ValuesFontSize.TabIndex = 1;
            this.ValuesFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(7, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(81, 13);
            this.labelControl1.TabIndex = 138;
            this.labelControl1.Text = "Значения полей";
            // 
            // HeaderFontColor
            // 
            this.HeaderFontColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.HeaderFontColor.ControlValue = System.Drawing.Color.Empty;
            this.HeaderFontColor.EditValue = System.Drawing.Color.Empty;
            this.HeaderFontColor.Location = new System.Drawing.Point(158, 35);
            this.HeaderFontColor.Name = "HeaderFontColor";
            this.HeaderFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.HeaderFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.HeaderFontColor.Properties.ShowWebColors = false;
            this.HeaderFontColor.Size = new System.Drawing.Size(134, 20);
            this.HeaderFontColor.TabIndex = 4;
            // 
            // HeaderFontItalic
            // 
            this.HeaderFontItalic.AllowFocus = false;
            this.HeaderFontItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.HeaderFontItalic.Appearance.Options.UseFont = true;
            this.HeaderFontItalic.Location = new System.Drawing.Point(383, 35);
            this.HeaderFontItalic.Name = "HeaderFontItalic";
            this.HeaderFontItalic.Size = new System.Drawing.Size(28, 20);
            this.HeaderFontItalic.TabIndex = 7;
            this.HeaderFontItalic.Text = "I";
            // 
            // HeaderFontBold
            // 
            this.HeaderFontBold.AllowFocus = false;
            this.HeaderFontBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.HeaderFontBold.Appearance.Options.UseFont = true;
            this.HeaderFontBold.Location = new System.Drawing.Point(349, 35);
            this.HeaderFontBold.Name = "HeaderFontBold";
            this.HeaderFontBold.Size = new System.Drawing.Size(28, 20);
            this.HeaderFontBold.TabIndex = 6;
            this.HeaderFontBold.Text = "B";
            // 
            // HeaderFontSize
            // 
            this.HeaderFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderFontSize.EditValue = "12";
            this.HeaderFontSize.Location = new System.Drawing.Point(298, 35);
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
            this.HeaderFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.HeaderFontSize.Size = new System.Drawing.Size(45, 20);
            this.HeaderFontSize.TabIndex = 5;
            this.HeaderFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(7, 38);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(64, 13);
            this.labelControl25.TabIndex = 133;
            this.labelControl25.Text = "Имена полей";
            // 
            // QuoteFontColor
            // 
            this.QuoteFontColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.QuoteFontColor.ControlValue = System.Drawing.Color.Empty;
            this.QuoteFontColor.EditValue = System.Drawing.Color.Empty;
            this.QuoteFontColor.Location = new System.Drawing.Point(158, 61);
            this.QuoteFontColor.Name = "QuoteFontColor";
            this.QuoteFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QuoteFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.QuoteFontColor.Properties.ShowWebColors = false;
            this.QuoteFontColor.Size = new System.Drawing.Size(134, 20);
            this.QuoteFontColor.TabIndex = 8;
            // 
            // QuoteFontItalic
            // 
            this.QuoteFontItalic.AllowFocus = false;
            this.QuoteFontItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.QuoteFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.QuoteFontItalic.Appearance.Options.UseFont = true;
            this.QuoteFontItalic.Location = new System.Drawing.Point(383, 61);
            this.QuoteFontItalic.Name = "QuoteFontItalic";
            this.QuoteFontItalic.Size = new System.Drawing.Size(28, 20);
            this.QuoteFontItalic.TabIndex = 11;
            this.QuoteFontItalic.Text = "I";
            // 
            // QuoteFontBold
            // 
            this.QuoteFontBold.AllowFocus = false;
            this.QuoteFontBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.QuoteFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.QuoteFontBold.Appearance.Options.UseFont = true;
            this.QuoteFontBold.Location = new System.Drawing.Point(349, 61);
            this.QuoteFontBold.Name = "QuoteFontBold";
            this.QuoteFontBold.Size = new System.Drawing.Size(28, 20);
            this.QuoteFontBold.TabIndex = 10;
            this.QuoteFontBold.Text = "B";
            // 
            // QuoteFontSize
            // 
            this.QuoteFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.QuoteFontSize.EditValue = "12";
            this.QuoteFontSize.Location = new System.Drawing.Point(298, 61);
            this.QuoteFontSize.Name = "QuoteFontSize";
            this.QuoteFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.QuoteFontSize.Properties.Items.AddRange(new object[] {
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
            this.QuoteFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.QuoteFontSize.Size = new System.Drawing.Size(45, 20);
            this.QuoteFontSize.TabIndex = 9;
            this.QuoteFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(7, 64);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(86, 13);
            this.labelControl2.TabIndex = 143;
            this.labelControl2.Text = "Текст котировки";
            // 
            // BuyColor
            // 
            this.BuyColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.BuyColor.ControlValue = System.Drawing.Color.Empty;
            this.BuyColor.EditValue = System.Drawing.Color.Empty;
            this.BuyColor.Location = new System.Drawing.Point(158, 87);
            this.BuyColor.Name = "BuyColor";
            this.BuyColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.BuyColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.BuyColor.Properties.ShowWebColors = false;
            this.BuyColor.Size = new System.Drawing.Size(134, 20);
            this.BuyColor.TabIndex = 12;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(7, 90);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(52, 13);
            this.labelControl3.TabIndex = 148;
            this.labelControl3.Text = "Рост цены";
            // 
            // SellColor
            // 
            this.SellColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.SellColor.ControlValue = System.Drawing.Color.Empty;
            this.SellColor.EditValue = System.Drawing.Color.Empty;
            this.SellColor.Location = new System.Drawing.Point(158, 113);
            this.SellColor.Name = "SellColor";
            this.SellColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.SellColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.SellColor.Properties.ShowWebColors = false;
            this.SellColor.Size = new System.Drawing.Size(134, 20);
            this.SellColor.TabIndex = 13;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(7, 116);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(73, 13);
            this.labelControl4.TabIndex = 150;
            this.labelControl4.Text = "Падение цены";
            // 
            // labelControl5
            // 
            this.labelControl5.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl5.Location = new System.Drawing.Point(3, 143);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(45, 16);
            this.labelControl5.TabIndex = 152;
            this.labelControl5.Text = "График";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(7, 165);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(59, 13);
            this.labelControl6.TabIndex = 153;
            this.labelControl6.Text = "Цвет линии";
            // 
            // ChartLineColor
            // 
            this.ChartLineColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.ChartLineColor.ControlValue = System.Drawing.Color.Empty;
            this.ChartLineColor.EditValue = System.Drawing.Color.Empty;
            this.ChartLineColor.Location = new System.Drawing.Point(158, 162);
            this.ChartLineColor.Name = "ChartLineColor";
            this.ChartLineColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ChartLineColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.ChartLineColor.Properties.ShowWebColors = false;
            this.ChartLineColor.Size = new System.Drawing.Size(134, 20);
            this.ChartLineColor.TabIndex = 14;
            // 
            // ChartRegionColor
            // 
            this.ChartRegionColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.ChartRegionColor.ControlValue = System.Drawing.Color.Empty;
            this.ChartRegionColor.EditValue = System.Drawing.Color.Empty;
            this.ChartRegionColor.Location = new System.Drawing.Point(158, 188);
            this.ChartRegionColor.Name = "ChartRegionColor";
            this.ChartRegionColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ChartRegionColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.ChartRegionColor.Properties.ShowWebColors = false;
            this.ChartRegionColor.Size = new System.Drawing.Size(134, 20);
            this.ChartRegionColor.TabIndex = 15;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(7, 191);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(55, 13);
            this.labelControl7.TabIndex = 155;
            this.labelControl7.Text = "Цвет фона";
            // 
            // InactiveColor
            // 
            this.InactiveColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.InactiveColor.ControlValue = System.Drawing.Color.Empty;
            this.InactiveColor.EditValue = System.Drawing.Color.Empty;
            this.InactiveColor.Location = new System.Drawing.Point(158, 214);
            this.InactiveColor.Name = "InactiveColor";
            this.InactiveColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.InactiveColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.InactiveColor.Properties.ShowWebColors = false;
            this.InactiveColor.Size = new System.Drawing.Size(134, 20);
            this.InactiveColor.TabIndex = 16;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(7, 217);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(64, 13);
            this.labelControl8.TabIndex = 157;
            this.labelControl8.Text = "Цвет фона 2";
            // 
            // DetailedQuoteFont
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.InactiveColor);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.ChartRegionColor);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.ChartLineColor);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.SellColor);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.BuyColor);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.QuoteFontColor);
            this.Controls.Add(this.QuoteFontItalic);
            this.Controls.Add(this.QuoteFontBold);
            this.Controls.Add(this.QuoteFontSize);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.ValuesFontColor);
            this.Controls.Add(this.ValuesFontItalic);
            this.Controls.Add(this.ValuesFontBold);
            this.Controls.Add(this.ValuesFontSize);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.HeaderFontColor);
            this.Controls.Add(this.HeaderFontItalic);
            this.Controls.Add(this.HeaderFontBold);
            this.Controls.Add(this.HeaderFontSize);
            this.Controls.Add(this.labelControl25);
            this.Name = "DetailedQuoteFont";
            this.Size = new System.Drawing.Size(425, 247);
            ((System.ComponentModel.ISupportInitialize)(this.ValuesFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ValuesFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuoteFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QuoteFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BuyColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SellColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChartLineColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChartRegionColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.InactiveColor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private ExtendedColorEdit ValuesFontColor;
		private DevExpress.XtraEditors.CheckButton ValuesFontItalic;
		private DevExpress.XtraEditors.CheckButton ValuesFontBold;
		private DevExpress.XtraEditors.ComboBoxEdit ValuesFontSize;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private ExtendedColorEdit HeaderFontColor;
		private DevExpress.XtraEditors.CheckButton HeaderFontItalic;
		private DevExpress.XtraEditors.CheckButton HeaderFontBold;
		private DevExpress.XtraEditors.ComboBoxEdit HeaderFontSize;
		private DevExpress.XtraEditors.LabelControl labelControl25;
		private ExtendedColorEdit QuoteFontColor;
		private DevExpress.XtraEditors.CheckButton QuoteFontItalic;
		private DevExpress.XtraEditors.CheckButton QuoteFontBold;
		private DevExpress.XtraEditors.ComboBoxEdit QuoteFontSize;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private ExtendedColorEdit BuyColor;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private ExtendedColorEdit SellColor;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private ExtendedColorEdit ChartLineColor;
		private ExtendedColorEdit ChartRegionColor;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private ExtendedColorEdit InactiveColor;
		private DevExpress.XtraEditors.LabelControl labelControl8;
	}
}
