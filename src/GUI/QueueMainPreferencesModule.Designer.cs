using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
	public class QueueMainPreferencesModule : XtraUserControl, IPreferencesModule
	{
		private IContainer components;

		private ExtendedColorEdit QueueRowColor;

		private LabelControl labelControl78;

		private ExtendedColorEdit QueueBestBuySellBackColor;

		private LabelControl labelControl77;

		private ExtendedColorEdit QueueSellBackColor;

		private LabelControl labelControl76;

		private ExtendedColorEdit QueueBuyBackColor;

		private LabelControl labelControl75;

		private LabelControl labelControl74;

		private CheckButton QueueBestBuySellFontItalic;

		private CheckButton QueueBestBuySellFontBold;

		private ComboBoxEdit QueueBestBuySellFontSize;

		private LabelControl labelControl73;

		private CheckButton QueueBuySellFontItalic;

		private CheckButton QueueBuySellFontBold;

		private ComboBoxEdit QueueBuySellFontSize;

		private ExtendedColorEdit QueueSellColor;

		private ExtendedColorEdit QueueBuyColor;

		private ExtendedColorEdit QueueMainFontColor;

		private CheckButton QueueMainFontItalic;

		private CheckButton QueueMainFontBold;

		private ComboBoxEdit QueueMainFontSize;

		private CheckEdit checkEditShowBuySellHistogram;

		private LabelControl labelControl27;

		private LabelControl labelControl26;

		private LabelControl labelControl25;

		public QueueMainPreferencesModule()
		{
			InitializeComponent();
		}

		public void LoadSettings(BaseForm form)
		{
			QueueControl queueControl = (QueueControl)form.control;
            QueueMainFontColor.Color = queueControl.MainFontColor;
            QueueBuyColor.Color = queueControl.BuyColor;
            QueueSellColor.Color = queueControl.SellColor;
			QueueMainFontSize.Text = ((int)queueControl.MainRowFont.Size).ToString();
			QueueMainFontBold.Checked = queueControl.MainRowFont.Bold;
			QueueMainFontItalic.Checked = queueControl.MainRowFont.Italic;
			QueueBuySellFontSize.Text = ((int)queueControl.BuySellFont.Size).ToString();
			QueueBuySellFontBold.Checked = queueControl.BuySellFont.Bold;
			QueueBuySellFontItalic.Checked = queueControl.BuySellFont.Italic;
			QueueBestBuySellFontSize.Text = ((int)queueControl.BestBuySellFont.Size).ToString();
			QueueBestBuySellFontBold.Checked = queueControl.BestBuySellFont.Bold;
			QueueBestBuySellFontItalic.Checked = queueControl.BestBuySellFont.Italic;
            QueueBuyBackColor.Color = queueControl.BuyRegionColor;
            QueueSellBackColor.Color = queueControl.SellRegionColor;
			QueueBestBuySellBackColor.Color = queueControl.BestBuySellRegionColor;
            QueueRowColor.Color = queueControl.RowColor;
            checkEditShowBuySellHistogram.Checked = queueControl.ShowBuySellHistogram;
		}

		public void StoreSettings(BaseForm form)
		{
			QueueControl queueControl = (QueueControl)form.control;
            queueControl.MainFontColor = QueueMainFontColor.Color;
            queueControl.BuyColor = QueueBuyColor.Color;
            queueControl.SellColor = QueueSellColor.Color;
			queueControl.MainRowFont = GetFont(queueControl, QueueMainFontSize, QueueMainFontBold, QueueMainFontItalic);
			queueControl.BuySellFont = GetFont(queueControl, QueueBuySellFontSize, QueueBuySellFontBold, QueueBuySellFontItalic);
			queueControl.BestBuySellFont = GetFont(queueControl, QueueBestBuySellFontSize, QueueBestBuySellFontBold, QueueBestBuySellFontItalic);
            queueControl.BuyRegionColor = QueueBuyBackColor.Color;
            queueControl.SellRegionColor = QueueSellBackColor.Color;
            queueControl.BestBuySellRegionColor = QueueBestBuySellBackColor.Color;
            queueControl.RowColor = QueueRowColor.Color;
            queueControl.ShowBuySellHistogram = checkEditShowBuySellHistogram.Checked;
		}

		private static System.Drawing.Font GetFont(ADControl control, ComboBoxEdit Size, CheckButton Bold, CheckButton Italic)
		{
			System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
			if (Bold.Checked)
			{
				fontStyle |= System.Drawing.FontStyle.Bold;
			}
			if (Italic.Checked)
			{
				fontStyle |= System.Drawing.FontStyle.Italic;
			}
			float size = int.Parse(Size.Text);
			return new System.Drawing.Font(control.MainFont, size, fontStyle);
		}

		public System.Windows.Forms.Control GetControl()
		{
			return this;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			QueueRowColor = new ExtendedColorEdit();
			labelControl78 = new DevExpress.XtraEditors.LabelControl();
			QueueBestBuySellBackColor = new ExtendedColorEdit();
			labelControl77 = new DevExpress.XtraEditors.LabelControl();
			QueueSellBackColor = new ExtendedColorEdit();
			labelControl76 = new DevExpress.XtraEditors.LabelControl();
			QueueBuyBackColor = new ExtendedColorEdit();
			labelControl75 = new DevExpress.XtraEditors.LabelControl();
			labelControl74 = new DevExpress.XtraEditors.LabelControl();
			QueueBestBuySellFontItalic = new DevExpress.XtraEditors.CheckButton();
			QueueBestBuySellFontBold = new DevExpress.XtraEditors.CheckButton();
			QueueBestBuySellFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
			labelControl73 = new DevExpress.XtraEditors.LabelControl();
			QueueBuySellFontItalic = new DevExpress.XtraEditors.CheckButton();
			QueueBuySellFontBold = new DevExpress.XtraEditors.CheckButton();
			QueueBuySellFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
			QueueSellColor = new ExtendedColorEdit();
			QueueBuyColor = new ExtendedColorEdit();
			QueueMainFontColor = new ExtendedColorEdit();
			QueueMainFontItalic = new DevExpress.XtraEditors.CheckButton();
			QueueMainFontBold = new DevExpress.XtraEditors.CheckButton();
			QueueMainFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
			checkEditShowBuySellHistogram = new DevExpress.XtraEditors.CheckEdit();
			labelControl27 = new DevExpress.XtraEditors.LabelControl();
			labelControl26 = new DevExpress.XtraEditors.LabelControl();
			labelControl25 = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)QueueRowColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueBestBuySellBackColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueSellBackColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueBuyBackColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueBestBuySellFontSize.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueBuySellFontSize.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueSellColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueBuyColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueMainFontColor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)QueueMainFontSize.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkEditShowBuySellHistogram.Properties).BeginInit();
			base.SuspendLayout();
			QueueRowColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueRowColor.ControlValue = System.Drawing.Color.Empty;
			QueueRowColor.EditValue = System.Drawing.Color.Empty;
			QueueRowColor.Location = new System.Drawing.Point(158, 205);
			QueueRowColor.Name = "QueueRowColor";
			QueueRowColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueRowColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueRowColor.Properties.ShowWebColors = false;
			QueueRowColor.Size = new System.Drawing.Size(180, 20);
			QueueRowColor.TabIndex = 160;
			labelControl78.Location = new System.Drawing.Point(15, 208);
			labelControl78.Name = "labelControl78";
			labelControl78.Size = new System.Drawing.Size(76, 13);
			labelControl78.TabIndex = 123;
			labelControl78.Text = "Пустые строки";
			QueueBestBuySellBackColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueBestBuySellBackColor.ControlValue = System.Drawing.Color.Empty;
			QueueBestBuySellBackColor.EditValue = System.Drawing.Color.Empty;
			QueueBestBuySellBackColor.Location = new System.Drawing.Point(158, 179);
			QueueBestBuySellBackColor.Name = "QueueBestBuySellBackColor";
			QueueBestBuySellBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueBestBuySellBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueBestBuySellBackColor.Properties.ShowWebColors = false;
			QueueBestBuySellBackColor.Size = new System.Drawing.Size(180, 20);
			QueueBestBuySellBackColor.TabIndex = 150;
			labelControl77.Location = new System.Drawing.Point(15, 182);
			labelControl77.Name = "labelControl77";
			labelControl77.Size = new System.Drawing.Size(82, 13);
			labelControl77.TabIndex = 121;
			labelControl77.Text = "Область спреда";
			QueueSellBackColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueSellBackColor.ControlValue = System.Drawing.Color.Empty;
			QueueSellBackColor.EditValue = System.Drawing.Color.Empty;
			QueueSellBackColor.Location = new System.Drawing.Point(158, 153);
			QueueSellBackColor.Name = "QueueSellBackColor";
			QueueSellBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueSellBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueSellBackColor.Properties.ShowWebColors = false;
			QueueSellBackColor.Size = new System.Drawing.Size(180, 20);
			QueueSellBackColor.TabIndex = 140;
			labelControl76.Location = new System.Drawing.Point(15, 156);
			labelControl76.Name = "labelControl76";
			labelControl76.Size = new System.Drawing.Size(46, 13);
			labelControl76.TabIndex = 119;
			labelControl76.Text = "Продажа";
			QueueBuyBackColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueBuyBackColor.ControlValue = System.Drawing.Color.Empty;
			QueueBuyBackColor.EditValue = System.Drawing.Color.Empty;
			QueueBuyBackColor.Location = new System.Drawing.Point(158, 127);
			QueueBuyBackColor.Name = "QueueBuyBackColor";
			QueueBuyBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueBuyBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueBuyBackColor.Properties.ShowWebColors = false;
			QueueBuyBackColor.Size = new System.Drawing.Size(180, 20);
			QueueBuyBackColor.TabIndex = 130;
			labelControl75.Location = new System.Drawing.Point(15, 130);
			labelControl75.Name = "labelControl75";
			labelControl75.Size = new System.Drawing.Size(43, 13);
			labelControl75.TabIndex = 117;
			labelControl75.Text = "Покупка";
			labelControl74.Appearance.Font = new System.Drawing.Font("Tahoma", 10f);
			labelControl74.Location = new System.Drawing.Point(7, 105);
			labelControl74.Name = "labelControl74";
			labelControl74.Size = new System.Drawing.Size(24, 16);
			labelControl74.TabIndex = 116;
			labelControl74.Text = "Фон";
			QueueBestBuySellFontItalic.AllowFocus = false;
			QueueBestBuySellFontItalic.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueBestBuySellFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Italic);
			QueueBestBuySellFontItalic.Appearance.Options.UseFont = true;
			QueueBestBuySellFontItalic.Location = new System.Drawing.Point(310, 81);
			QueueBestBuySellFontItalic.Name = "QueueBestBuySellFontItalic";
			QueueBestBuySellFontItalic.Size = new System.Drawing.Size(28, 20);
			QueueBestBuySellFontItalic.TabIndex = 120;
			QueueBestBuySellFontItalic.Text = "I";
			QueueBestBuySellFontBold.AllowFocus = false;
			QueueBestBuySellFontBold.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueBestBuySellFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Bold);
			QueueBestBuySellFontBold.Appearance.Options.UseFont = true;
			QueueBestBuySellFontBold.Location = new System.Drawing.Point(276, 81);
			QueueBestBuySellFontBold.Name = "QueueBestBuySellFontBold";
			QueueBestBuySellFontBold.Size = new System.Drawing.Size(28, 20);
			QueueBestBuySellFontBold.TabIndex = 110;
			QueueBestBuySellFontBold.Text = "B";
			QueueBestBuySellFontSize.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueBestBuySellFontSize.EditValue = "12";
			QueueBestBuySellFontSize.Location = new System.Drawing.Point(225, 81);
			QueueBestBuySellFontSize.Name = "QueueBestBuySellFontSize";
			QueueBestBuySellFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueBestBuySellFontSize.Properties.Items.AddRange(new object[11]
			{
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
				"24"
			});
			QueueBestBuySellFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			QueueBestBuySellFontSize.Size = new System.Drawing.Size(45, 20);
			QueueBestBuySellFontSize.TabIndex = 100;
			QueueBestBuySellFontSize.ToolTip = "Размер шрифта";
			labelControl73.Location = new System.Drawing.Point(7, 84);
			labelControl73.Name = "labelControl73";
			labelControl73.Size = new System.Drawing.Size(178, 13);
			labelControl73.TabIndex = 111;
			labelControl73.Text = "Строка лучшей покупки / продажи";
			QueueBuySellFontItalic.AllowFocus = false;
			QueueBuySellFontItalic.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueBuySellFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Italic);
			QueueBuySellFontItalic.Appearance.Options.UseFont = true;
			QueueBuySellFontItalic.Location = new System.Drawing.Point(310, 42);
			QueueBuySellFontItalic.Name = "QueueBuySellFontItalic";
			QueueBuySellFontItalic.Size = new System.Drawing.Size(28, 20);
			QueueBuySellFontItalic.TabIndex = 80;
			QueueBuySellFontItalic.Text = "I";
			QueueBuySellFontBold.AllowFocus = false;
			QueueBuySellFontBold.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueBuySellFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Bold);
			QueueBuySellFontBold.Appearance.Options.UseFont = true;
			QueueBuySellFontBold.Location = new System.Drawing.Point(276, 42);
			QueueBuySellFontBold.Name = "QueueBuySellFontBold";
			QueueBuySellFontBold.Size = new System.Drawing.Size(28, 20);
			QueueBuySellFontBold.TabIndex = 70;
			QueueBuySellFontBold.Text = "B";
			QueueBuySellFontSize.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueBuySellFontSize.EditValue = "12";
			QueueBuySellFontSize.Location = new System.Drawing.Point(225, 42);
			QueueBuySellFontSize.Name = "QueueBuySellFontSize";
			QueueBuySellFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueBuySellFontSize.Properties.Items.AddRange(new object[11]
			{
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
				"24"
			});
			QueueBuySellFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			QueueBuySellFontSize.Size = new System.Drawing.Size(45, 20);
			QueueBuySellFontSize.TabIndex = 60;
			QueueBuySellFontSize.ToolTip = "Размер шрифта";
			QueueSellColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueSellColor.ControlValue = System.Drawing.Color.Empty;
			QueueSellColor.EditValue = System.Drawing.Color.Empty;
			QueueSellColor.Location = new System.Drawing.Point(85, 55);
			QueueSellColor.Name = "QueueSellColor";
			QueueSellColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueSellColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueSellColor.Properties.ShowWebColors = false;
			QueueSellColor.Size = new System.Drawing.Size(134, 20);
			QueueSellColor.TabIndex = 90;
			QueueBuyColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueBuyColor.ControlValue = System.Drawing.Color.Empty;
			QueueBuyColor.EditValue = System.Drawing.Color.Empty;
			QueueBuyColor.Location = new System.Drawing.Point(85, 29);
			QueueBuyColor.Name = "QueueBuyColor";
			QueueBuyColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueBuyColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueBuyColor.Properties.ShowWebColors = false;
			QueueBuyColor.Size = new System.Drawing.Size(134, 20);
			QueueBuyColor.TabIndex = 50;
			QueueMainFontColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			QueueMainFontColor.ControlValue = System.Drawing.Color.Empty;
			QueueMainFontColor.EditValue = System.Drawing.Color.Empty;
			QueueMainFontColor.Location = new System.Drawing.Point(85, 3);
			QueueMainFontColor.Name = "QueueMainFontColor";
			QueueMainFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueMainFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
			QueueMainFontColor.Properties.ShowWebColors = false;
			QueueMainFontColor.Size = new System.Drawing.Size(134, 20);
			QueueMainFontColor.TabIndex = 10;
			QueueMainFontItalic.AllowFocus = false;
			QueueMainFontItalic.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueMainFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Italic);
			QueueMainFontItalic.Appearance.Options.UseFont = true;
			QueueMainFontItalic.Location = new System.Drawing.Point(310, 3);
			QueueMainFontItalic.Name = "QueueMainFontItalic";
			QueueMainFontItalic.Size = new System.Drawing.Size(28, 20);
			QueueMainFontItalic.TabIndex = 40;
			QueueMainFontItalic.Text = "I";
			QueueMainFontBold.AllowFocus = false;
			QueueMainFontBold.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueMainFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Bold);
			QueueMainFontBold.Appearance.Options.UseFont = true;
			QueueMainFontBold.Location = new System.Drawing.Point(276, 3);
			QueueMainFontBold.Name = "QueueMainFontBold";
			QueueMainFontBold.Size = new System.Drawing.Size(28, 20);
			QueueMainFontBold.TabIndex = 30;
			QueueMainFontBold.Text = "B";
			QueueMainFontSize.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			QueueMainFontSize.EditValue = "12";
			QueueMainFontSize.Location = new System.Drawing.Point(225, 3);
			QueueMainFontSize.Name = "QueueMainFontSize";
			QueueMainFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			QueueMainFontSize.Properties.Items.AddRange(new object[11]
			{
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
				"24"
			});
			QueueMainFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			QueueMainFontSize.Size = new System.Drawing.Size(45, 20);
			QueueMainFontSize.TabIndex = 20;
			QueueMainFontSize.ToolTip = "Размер шрифта";
			checkEditShowBuySellHistogram.Location = new System.Drawing.Point(7, 230);
			checkEditShowBuySellHistogram.Name = "checkEditShowBuySellHistogram";
			checkEditShowBuySellHistogram.Properties.Caption = "Гистограмма спроса / предложения";
			checkEditShowBuySellHistogram.Size = new System.Drawing.Size(221, 19);
			checkEditShowBuySellHistogram.TabIndex = 170;
			labelControl27.Location = new System.Drawing.Point(7, 58);
			labelControl27.Name = "labelControl27";
			labelControl27.Size = new System.Drawing.Size(46, 13);
			labelControl27.TabIndex = 100;
			labelControl27.Text = "Продажа";
			labelControl26.Location = new System.Drawing.Point(7, 32);
			labelControl26.Name = "labelControl26";
			labelControl26.Size = new System.Drawing.Size(43, 13);
			labelControl26.TabIndex = 99;
			labelControl26.Text = "Покупка";
			labelControl25.Location = new System.Drawing.Point(7, 6);
			labelControl25.Name = "labelControl25";
			labelControl25.Size = new System.Drawing.Size(49, 13);
			labelControl25.TabIndex = 98;
			labelControl25.Text = "Основной";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(QueueRowColor);
			base.Controls.Add(labelControl78);
			base.Controls.Add(QueueBestBuySellBackColor);
			base.Controls.Add(labelControl77);
			base.Controls.Add(QueueSellBackColor);
			base.Controls.Add(labelControl76);
			base.Controls.Add(QueueBuyBackColor);
			base.Controls.Add(labelControl75);
			base.Controls.Add(labelControl74);
			base.Controls.Add(QueueBestBuySellFontItalic);
			base.Controls.Add(QueueBestBuySellFontBold);
			base.Controls.Add(QueueBestBuySellFontSize);
			base.Controls.Add(labelControl73);
			base.Controls.Add(QueueBuySellFontItalic);
			base.Controls.Add(QueueBuySellFontBold);
			base.Controls.Add(QueueBuySellFontSize);
			base.Controls.Add(QueueSellColor);
			base.Controls.Add(QueueBuyColor);
			base.Controls.Add(QueueMainFontColor);
			base.Controls.Add(QueueMainFontItalic);
			base.Controls.Add(QueueMainFontBold);
			base.Controls.Add(QueueMainFontSize);
			base.Controls.Add(checkEditShowBuySellHistogram);
			base.Controls.Add(labelControl27);
			base.Controls.Add(labelControl26);
			base.Controls.Add(labelControl25);
			base.Name = "QueueMainPreferencesModule";
			base.Size = new System.Drawing.Size(350, 253);
			((System.ComponentModel.ISupportInitialize)QueueRowColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueBestBuySellBackColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueSellBackColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueBuyBackColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueBestBuySellFontSize.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueBuySellFontSize.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueSellColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueBuyColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueMainFontColor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)QueueMainFontSize.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)checkEditShowBuySellHistogram.Properties).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
