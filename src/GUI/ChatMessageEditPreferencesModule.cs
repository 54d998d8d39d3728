/*
 * Preferences page for the chat control's message editor font and background, buy, sell and
 * personal message colours, and the number of text lines per cell. The host gets the page through
 * GetControl, calls LoadSettings to copy current values from the form's ChatControl into the
 * editors, and calls StoreSettings to write the edited values back. GetFont rebuilds the editor
 * font from the size list and the bold and italic toggles.
 */
namespace GUI
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;

    public partial class ChatMessageEditPreferencesModule : XtraUserControl, IPreferencesModule
    {
        public ChatMessageEditPreferencesModule()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the page itself, so the host shows the same instance whose editors LoadSettings
        /// and StoreSettings read and write.
        /// </summary>
        public Control GetControl()
        {
            return this;
        }

        #region IPreferencesModule Members

        public void LoadSettings(BaseForm form)
        {
            // The cast throws InvalidCastException when form.control is not a ChatControl, and
            // StoreSettings makes the same assumption.
            var control = (ChatControl)form.control;

            this.MessageEditFontColor.Color = control.MessageEditForeColor;
            // The size is truncated to a whole number for the size list, so 10.5 shows as 10 and
            // StoreSettings writes back 10.
            this.MessageEditFontSize.Text = ((int)control.MessageEditFont.Size).ToString();
            this.MessageEditFontBold.Checked = control.MessageEditFont.Bold;
            this.MessageEditFontItalic.Checked = control.MessageEditFont.Italic;

            this.MessageEditColor.Color = control.MessageEditColor;

            this.colorEditOperationsBuy.Color = control.BuyColor;
            this.colorEditOperationsSell.Color = control.SellColor;
            this.сolorEditPersonalMessage.Color = control.PersonalBrokerMessageColor;

            // The spin edit is set up with a maximum of 10 and whole-number formatting.
            this.spinEditRowLines.Value = control.RowLines;
        }

        public void StoreSettings(BaseForm form)
        {
            var control = (ChatControl)form.control;

            control.MessageEditForeColor = this.MessageEditFontColor.Color;
            // The font is rebuilt rather than copied, so its family comes from control.MainFont
            // and not from the previous editor font.
            control.MessageEditFont = GetFont(control, this.MessageEditFontSize, this.MessageEditFontBold, this.MessageEditFontItalic);

            control.MessageEditColor = this.MessageEditColor.Color;

            control.BuyColor = this.colorEditOperationsBuy.Color;
            control.SellColor = this.colorEditOperationsSell.Color;
            control.PersonalBrokerMessageColor = this.сolorEditPersonalMessage.Color;

            // The decimal spin value is cast to int, which drops any fraction.
            control.RowLines = (int)this.spinEditRowLines.Value;
        }

        /// <summary>
        /// Combines the two toggles into a FontStyle. Both checked gives Bold | Italic, and neither
        /// gives Regular.
        /// </summary>
        private static System.Drawing.Font GetFont(ADControl control, ComboBoxEdit Size, DevExpress.XtraEditors.CheckButton Bold, DevExpress.XtraEditors.CheckButton Italic)
        {
            var style = System.Drawing.FontStyle.Regular;
            if (Bold.Checked)
            {
                style |= System.Drawing.FontStyle.Bold;
            }
            if (Italic.Checked)
            {
                style |= System.Drawing.FontStyle.Italic;
            }
            // int.Parse throws FormatException if the text is not a whole number. The list
            // disables free typing and offers sizes 8 to 24, so "12" becomes 12f.
            float size = int.Parse(Size.Text);
            return new System.Drawing.Font(control.MainFont, size, style);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MessageEditFontItalic = new DevExpress.XtraEditors.CheckButton();
            this.MessageEditFontBold = new DevExpress.XtraEditors.CheckButton();
            this.MessageEditFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl25 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl74 = new DevExpress.XtraEditors.LabelControl();
            this.MessageEditFontColor = new ExtendedColorEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.MessageEditColor = new ExtendedColorEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.colorEditOperationsSell = new ExtendedColorEdit();
            this.lSell = new DevExpress.XtraEditors.LabelControl();
            this.colorEditOperationsBuy = new ExtendedColorEdit();
            this.lBuy = new DevExpress.XtraEditors.LabelControl();
            this.сolorEditPersonalMessage = new ExtendedColorEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditRowLines = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.MessageEditFontSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MessageEditFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MessageEditColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsSell.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsBuy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.сolorEditPersonalMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowLines.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // MessageEditFontItalic
            // 
            this.MessageEditFontItalic.AllowFocus = false;
            this.MessageEditFontItalic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageEditFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            this.MessageEditFontItalic.Appearance.Options.UseFont = true;
            this.MessageEditFontItalic.Location = new System.Drawing.Point(313, 171);
            this.MessageEditFontItalic.Name = "MessageEditFontItalic";
            this.MessageEditFontItalic.Size = new System.Drawing.Size(28, 20);
            this.MessageEditFontItalic.TabIndex = 5;
            this.MessageEditFontItalic.Text = "I";
            // 
            // MessageEditFontBold
            // 
            this.MessageEditFontBold.AllowFocus = false;
            this.MessageEditFontBold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageEditFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.MessageEditFontBold.Appearance.Options.UseFont = true;
            this.MessageEditFontBold.Location = new System.Drawing.Point(279, 171);
            this.MessageEditFontBold.Name = "MessageEditFontBold";
            this.MessageEditFontBold.Size = new System.Drawing.Size(28, 20);
            this.MessageEditFontBold.TabIndex = 4;
            this.MessageEditFontBold.Text = "B";
            // 
            // MessageEditFontSize
            // 
            this.MessageEditFontSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageEditFontSize.EditValue = "12";
            this.MessageEditFontSize.Location = new System.Drawing.Point(228, 171);
            this.MessageEditFontSize.Name = "MessageEditFontSize";
            this.MessageEditFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MessageEditFontSize.Properties.Items.AddRange(new object[] {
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
            this.MessageEditFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.MessageEditFontSize.Size = new System.Drawing.Size(45, 20);
            this.MessageEditFontSize.TabIndex = 3;
            this.MessageEditFontSize.ToolTip = "Размер шрифта";
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(15, 174);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(36, 13);
            this.labelControl25.TabIndex = 1;
            this.labelControl25.Text = "Шрифт";
            // 
            // labelControl74
            // 
            this.labelControl74.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl74.Location = new System.Drawing.Point(7, 149);
            this.labelControl74.Name = "labelControl74";
            this.labelControl74.Size = new System.Drawing.Size(124, 16);
            this.labelControl74.TabIndex = 0;
            this.labelControl74.Text = "Редактор сообщения";
            // 
            // MessageEditFontColor
            // 
            this.MessageEditFontColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageEditFontColor.ControlValue = System.Drawing.Color.Empty;
            this.MessageEditFontColor.EditValue = System.Drawing.Color.Empty;
            this.MessageEditFontColor.Location = new System.Drawing.Point(88, 171);
            this.MessageEditFontColor.Name = "MessageEditFontColor";
            this.MessageEditFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MessageEditFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.MessageEditFontColor.Properties.ShowWebColors = false;
            this.MessageEditFontColor.Size = new System.Drawing.Size(134, 20);
            this.MessageEditFontColor.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 200);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(20, 13);
            this.labelControl1.TabIndex = 6;
            this.labelControl1.Text = "Фон";
            // 
            // MessageEditColor
            // 
            this.MessageEditColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MessageEditColor.ControlValue = System.Drawing.Color.Empty;
            this.MessageEditColor.EditValue = System.Drawing.Color.Empty;
            this.MessageEditColor.Location = new System.Drawing.Point(88, 197);
            this.MessageEditColor.Name = "MessageEditColor";
            this.MessageEditColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MessageEditColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.MessageEditColor.Properties.ShowWebColors = false;
            this.MessageEditColor.Size = new System.Drawing.Size(134, 20);
            this.MessageEditColor.TabIndex = 7;
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl2.Location = new System.Drawing.Point(7, 41);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(212, 16);
            this.labelControl2.TabIndex = 8;
            this.labelControl2.Text = "Сообщения персонального брокера";
            // 
            // colorEditOperationsSell
            // 
            this.colorEditOperationsSell.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditOperationsSell.ControlValue = System.Drawing.Color.Empty;
            this.colorEditOperationsSell.EditValue = System.Drawing.Color.Empty;
            this.colorEditOperationsSell.Location = new System.Drawing.Point(161, 115);
            this.colorEditOperationsSell.Name = "colorEditOperationsSell";
            this.colorEditOperationsSell.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditOperationsSell.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditOperationsSell.Properties.ShowWebColors = false;
            this.colorEditOperationsSell.Size = new System.Drawing.Size(180, 20);
            this.colorEditOperationsSell.TabIndex = 55;
            // 
            // lSell
            // 
            this.lSell.Location = new System.Drawing.Point(15, 118);
            this.lSell.Name = "lSell";
            this.lSell.Size = new System.Drawing.Size(61, 13);
            this.lSell.TabIndex = 57;
            this.lSell.Text = "На продажу";
            // 
            // colorEditOperationsBuy
            // 
            this.colorEditOperationsBuy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditOperationsBuy.ControlValue = System.Drawing.Color.Empty;
            this.colorEditOperationsBuy.EditValue = System.Drawing.Color.Empty;
            this.colorEditOperationsBuy.Location = new System.Drawing.Point(161, 89);
            this.colorEditOperationsBuy.Name = "colorEditOperationsBuy";
            this.colorEditOperationsBuy.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditOperationsBuy.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditOperationsBuy.Properties.ShowWebColors = false;
            this.colorEditOperationsBuy.Size = new System.Drawing.Size(180, 20);
            this.colorEditOperationsBuy.TabIndex = 54;
            // 
            // lBuy
            // 
            this.lBuy.Location = new System.Drawing.Point(15, 92);
            this.lBuy.Name = "lBuy";
            this.lBuy.Size = new System.Drawing.Size(58, 13);
            this.lBuy.TabIndex = 56;
            this.lBuy.Text = "На покупку";
            // 
            // сolorEditPersonalMessage
            // 
            this.сolorEditPersonalMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.сolorEditPersonalMessage.ControlValue = System.Drawing.Color.Empty;
            this.сolorEditPersonalMessage.EditValue = System.Drawing.Color.Empty;
            this.сolorEditPersonalMessage.Location = new System.Drawing.Point(161, 62);
            this.сolorEditPersonalMessage.Name = "сolorEditPersonalMessage";
            this.сolorEditPersonalMessage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.сolorEditPersonalMessage.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.сolorEditPersonalMessage.Properties.ShowWebColors = false;
            this.сolorEditPersonalMessage.Size = new System.Drawing.Size(180, 20);
            this.сolorEditPersonalMessage.TabIndex = 58;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(15, 65);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(43, 13);
            this.labelControl3.TabIndex = 59;
            this.labelControl3.Text = "Клиенту";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl4.Location = new System.Drawing.Point(7, 14);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(146, 16);
            this.labelControl4.TabIndex = 60;
            this.labelControl4.Text = "Строчек текста в ячейке";
            // 
            // spinEditRowLines
            // 
            this.spinEditRowLines.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinEditRowLines.Location = new System.Drawing.Point(158, 13);
            this.spinEditRowLines.Name = "spinEditRowLines";
            this.spinEditRowLines.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEditRowLines.Properties.EditFormat.FormatString = "d";
            this.spinEditRowLines.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.spinEditRowLines.Properties.Mask.EditMask = "d";
            this.spinEditRowLines.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinEditRowLines.Size = new System.Drawing.Size(56, 20);
            this.spinEditRowLines.TabIndex = 61;
            // 
            // ChatMessageEditPreferencesModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.spinEditRowLines);
            this.Controls.Add(this.сolorEditPersonalMessage);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.colorEditOperationsSell);
            this.Controls.Add(this.lSell);
            this.Controls.Add(this.colorEditOperationsBuy);
            this.Controls.Add(this.lBuy);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.MessageEditColor);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.labelControl74);
            this.Controls.Add(this.MessageEditFontColor);
            this.Controls.Add(this.MessageEditFontItalic);
            this.Controls.Add(this.MessageEditFontBold);
            this.Controls.Add(this.MessageEditFontSize);
            this.Controls.Add(this.labelControl25);
            this.Name = "ChatMessageEditPreferencesModule";
            this.Size = new System.Drawing.Size(350, 227);
            ((System.ComponentModel.ISupportInitialize)(this.MessageEditFontSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MessageEditFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MessageEditColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsSell.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditOperationsBuy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.сolorEditPersonalMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditRowLines.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private ExtendedColorEdit MessageEditFontColor;
        private DevExpress.XtraEditors.CheckButton MessageEditFontItalic;
        private DevExpress.XtraEditors.CheckButton MessageEditFontBold;
        private DevExpress.XtraEditors.ComboBoxEdit MessageEditFontSize;
        private DevExpress.XtraEditors.LabelControl labelControl25;
        private DevExpress.XtraEditors.LabelControl labelControl74;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private ExtendedColorEdit MessageEditColor;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private ExtendedColorEdit colorEditOperationsSell;
        private DevExpress.XtraEditors.LabelControl lSell;
        private ExtendedColorEdit colorEditOperationsBuy;
        private DevExpress.XtraEditors.LabelControl lBuy;
        private ExtendedColorEdit сolorEditPersonalMessage;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.SpinEdit spinEditRowLines;

        /// <summary>
        /// When disposing, releases the components container if one exists, then lets the base
        /// class dispose the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
