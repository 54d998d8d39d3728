/*
 * Preferences panel that edits a font and three colors held by a form's control. `LoadSettings`
 * copies the values from that control, cast to `IIssuerInfoSettings`, into the editors.
 * `StoreSettings` writes them back, rebuilding the font from the name, size and bold/italic
 * editors through `GetFont`. The constructor runs `InitializeComponent` first, so the editors
 * exist before either call.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace GUI
{
    public class IssuerInfoFontModule : DevExpress.XtraEditors.XtraUserControl, IPreferencesModule
    {
        private bool ShowFontSelect;

        private System.ComponentModel.IContainer components;

        private FontEdit mainFontEdit;
        private LabelControl labelControlFont;
        private ExtendedColorEdit mainFontColor;
        private ExtendedColorEdit linkColor;
        private ExtendedColorEdit backgroundColor;
        private TableLayoutPanel tableLayoutPanel1;
        private ComboBoxEdit mainFontSize;
        private CheckButton fontItalic;
        private CheckButton fontBold;
        protected DevExpress.XtraEditors.LabelControl labelControCaption;
        protected DevExpress.XtraEditors.LabelControl labelControlLinkColor;
        protected DevExpress.XtraEditors.LabelControl labelControlBackground;

        public IssuerInfoFontModule(bool showFontSelect = false, bool showColorSelect = true)
        {
            InitializeComponent();
        }

        public virtual void LoadSettings(BaseForm form)
        {
            // The cast throws InvalidCastException if the form's control does not implement
            // `IIssuerInfoSettings`.
            var set = (IIssuerInfoSettings)form.control;

            this.mainFontColor.Color = set.IssuerInfoFontColor;
            // The size is truncated to a whole number, e.g. 10.5 shows as "10", so a load followed
            // by a store loses the fraction.
            this.mainFontSize.Text = ((int)set.IssuerInfoFont.Size).ToString();
            this.fontBold.Checked = set.IssuerInfoFont.Bold;
            this.fontItalic.Checked = set.IssuerInfoFont.Italic;
            this.mainFontEdit.SelectedItem = set.IssuerInfoFont.Name;
            this.linkColor.Color = set.LinkColor;
            this.backgroundColor.Color = set.BackgroundColor;
        }

        public virtual void StoreSettings(BaseForm form)
        {
            var set = (IIssuerInfoSettings)form.control;

            set.IssuerInfoFontColor = this.mainFontColor.Color;
            set.LinkColor = this.linkColor.Color;
            set.BackgroundColor = this.backgroundColor.Color;
            set.IssuerInfoFont = this.GetFont();
        }

        private System.Drawing.Font GetFont()
        {
            // `int.Parse` expects whole-number text; the size list holds only integers and typing
            // in that editor is disabled.
            var size = int.Parse(this.mainFontSize.Text);
            var style = System.Drawing.FontStyle.Regular;

            if (fontBold.Checked)
            {
                style |= System.Drawing.FontStyle.Bold;
            }

            if (fontItalic.Checked)
            {
                style |= System.Drawing.FontStyle.Italic;
            }

            // Only bold and italic survive here; any underline or strikeout on the loaded font is
            // dropped on store.
            return new System.Drawing.Font((string)this.mainFontEdit.SelectedItem, size, style);
        }

        /// <summary>
        /// The host embeds the panel itself as the preferences page.
        /// </summary>
        public Control GetControl()
        {
            return this;
        }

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
            mainFontEdit = new FontEdit();
            labelControlFont = new LabelControl();
            tableLayoutPanel1 = new TableLayoutPanel();
            mainFontColor = new ExtendedColorEdit();
            linkColor = new ExtendedColorEdit();
            backgroundColor = new ExtendedColorEdit();
            mainFontSize = new ComboBoxEdit();
            fontItalic = new CheckButton();
            fontBold = new CheckButton();
            labelControCaption = new LabelControl();
            labelControlLinkColor = new LabelControl();
            labelControlBackground = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)mainFontEdit.Properties).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)mainFontColor.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)linkColor.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)backgroundColor.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)mainFontSize.Properties).BeginInit();
            SuspendLayout();
            // 
            // mainFontEdit
            // 
            mainFontEdit.Dock = DockStyle.Fill;
            mainFontEdit.Location = new System.Drawing.Point(0, 0);
            mainFontEdit.Margin = new Padding(0, 0, 3, 0);
            mainFontEdit.Name = "MainFontEdit";
            mainFontEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            mainFontEdit.Size = new System.Drawing.Size(102, 22);
            mainFontEdit.TabIndex = 10;
            // 
            // labelControlFont
            // 
            labelControlFont.Location = new System.Drawing.Point(8, 45);
            labelControlFont.Margin = new Padding(3, 4, 3, 4);
            labelControlFont.Name = "labelControlFont";
            labelControlFont.Size = new System.Drawing.Size(42, 16);
            labelControlFont.TabIndex = 20;
            labelControlFont.Text = "Шрифт";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(mainFontEdit, 0, 0);
            tableLayoutPanel1.Controls.Add(mainFontColor, 1, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(184, 40);
            tableLayoutPanel1.Margin = new Padding(3, 4, 3, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(211, 27);
            tableLayoutPanel1.TabIndex = 10;
            // 
            // mainFontColor
            // 
            mainFontColor.ControlValue = System.Drawing.Color.Empty;
            mainFontColor.Dock = DockStyle.Fill;
            mainFontColor.EditValue = System.Drawing.Color.Empty;
            mainFontColor.Location = new System.Drawing.Point(108, 0);
            mainFontColor.Margin = new Padding(3, 0, 0, 0);
            mainFontColor.Name = "MainFontColor";
            mainFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            mainFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            mainFontColor.Properties.ShowWebColors = false;
            mainFontColor.Size = new System.Drawing.Size(103, 22);
            mainFontColor.TabIndex = 20;
            // 
            // linkColor
            // 
            linkColor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            linkColor.ControlValue = System.Drawing.Color.Empty;
            linkColor.EditValue = System.Drawing.Color.Empty;
            linkColor.Location = new System.Drawing.Point(184, 134);
            linkColor.Name = "LinkColor";
            linkColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            linkColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            linkColor.Properties.ShowWebColors = false;
            linkColor.Size = new System.Drawing.Size(180, 22);
            linkColor.TabIndex = 10;
            // 
            // backgroundColor
            // 
            backgroundColor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            backgroundColor.ControlValue = System.Drawing.Color.Empty;
            backgroundColor.EditValue = System.Drawing.Color.Empty;
            backgroundColor.Location = new System.Drawing.Point(184, 102);
            backgroundColor.Name = "backgroundColor";
            backgroundColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            backgroundColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            backgroundColor.Properties.ShowWebColors = false;
            backgroundColor.Size = new System.Drawing.Size(180, 22);
            backgroundColor.TabIndex = 10;
            // 
            // mainFontSize
            // 
            mainFontSize.EditValue = "12";
            mainFontSize.Location = new System.Drawing.Point(184, 70);
            mainFontSize.Margin = new Padding(3, 4, 3, 4);
            mainFontSize.Name = "MainFontSize";
            mainFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            mainFontSize.Properties.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24" });
            mainFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            mainFontSize.Size = new System.Drawing.Size(52, 22);
            mainFontSize.TabIndex = 30;
            mainFontSize.ToolTip = "Размер шрифта";
            // 
            // fontItalic
            // 
            fontItalic.AllowFocus = false;
            fontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
            fontItalic.Appearance.Options.UseFont = true;
            fontItalic.Location = new System.Drawing.Point(283, 70);
            fontItalic.Margin = new Padding(3, 4, 3, 4);
            fontItalic.Name = "FontItalic";
            fontItalic.Size = new System.Drawing.Size(33, 25);
            fontItalic.TabIndex = 50;
            fontItalic.Text = "I";
            // 
            // fontBold
            // 
            fontBold.AllowFocus = false;
            fontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            fontBold.Appearance.Options.UseFont = true;
            fontBold.Location = new System.Drawing.Point(244, 70);
            fontBold.Margin = new Padding(3, 4, 3, 4);
            fontBold.Name = "FontBold";
            fontBold.Size = new System.Drawing.Size(33, 25);
            fontBold.TabIndex = 40;
            fontBold.Text = "B";
            // 
            // labelControCaption
            // 
            labelControCaption.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            labelControCaption.Location = new System.Drawing.Point(7, 15);
            labelControCaption.Name = "labelControCaption";
            labelControCaption.Size = new System.Drawing.Size(156, 21);
            labelControCaption.TabIndex = 88;
            labelControCaption.Text = "Описание эмитента";
            // 
            // labelControlLinkColor
            // 
            labelControlLinkColor.Location = new System.Drawing.Point(8, 137);
            labelControlLinkColor.Margin = new Padding(3, 4, 3, 4);
            labelControlLinkColor.Name = "labelControlLinkColor";
            labelControlLinkColor.Size = new System.Drawing.Size(75, 16);
            labelControlLinkColor.TabIndex = 46;
            labelControlLinkColor.Text = "Цвет ссылок";
            // 
            // labelControlBackground
            // 
            labelControlBackground.Location = new System.Drawing.Point(8, 105);
            labelControlBackground.Margin = new Padding(3, 4, 3, 4);
            labelControlBackground.Name = "labelControlBackground";
            labelControlBackground.Size = new System.Drawing.Size(95, 16);
            labelControlBackground.TabIndex = 55;
            labelControlBackground.Text = "Цвет фона окна";
            // 
            // IssuerInfoFontModule
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(fontItalic);
            Controls.Add(fontBold);
            Controls.Add(mainFontSize);
            Controls.Add(linkColor);
            Controls.Add(backgroundColor);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(labelControlFont);
            Controls.Add(labelControCaption);
            Controls.Add(labelControlBackground);
            Controls.Add(labelControlLinkColor);
            Margin = new Padding(3, 4, 3, 4);
            Name = "IssuerInfoFontModule";
            Size = new System.Drawing.Size(408, 170);
            ((System.ComponentModel.ISupportInitialize)mainFontEdit.Properties).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)mainFontColor.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)linkColor.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)backgroundColor.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)mainFontSize.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
