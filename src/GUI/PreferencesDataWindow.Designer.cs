using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace GUI
{
    public partial class PreferencesDataWindow
    {
        private IContainer components;
        private CheckEdit checkEditShowBand;
        private PanelControl panelControlCell1;
        private TorlafenList _settingsItems;
        private LabelControl labelControl65;
        private ExtendedColorEdit InformerBackColor;
        private ADSpinEdit InformerRowInterval;
        private LabelControl labelControl64;
        private LabelControl labelControl63;
        private CheckButton InformerValueBold;
        private CheckButton InformerValueItalic;
        private ComboBoxEdit InformerValueSize;
        private ExtendedColorEdit InformerValueColor;
        private LabelControl labelControl62;
        private CheckButton InformerColumnBold;
        private CheckButton InformerColumnItalic;
        private ComboBoxEdit InformerColumnSize;
        private ExtendedColorEdit InformerColumnColor;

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
            var acInteger1 = new AcInteger();
            checkEditShowBand = new CheckEdit();
            panelControlCell1 = new PanelControl();
            labelControl65 = new LabelControl();
            InformerBackColor = new ExtendedColorEdit();
            InformerRowInterval = new ADSpinEdit();
            labelControl64 = new LabelControl();
            labelControl63 = new LabelControl();
            InformerValueBold = new CheckButton();
            InformerValueItalic = new CheckButton();
            InformerValueSize = new ComboBoxEdit();
            InformerValueColor = new ExtendedColorEdit();
            labelControl62 = new LabelControl();
            InformerColumnBold = new CheckButton();
            InformerColumnItalic = new CheckButton();
            InformerColumnSize = new ComboBoxEdit();
            InformerColumnColor = new ExtendedColorEdit();
            _settingsItems = new TorlafenList();
            ((ISupportInitialize)checkEditShowBand.Properties).BeginInit();
            ((ISupportInitialize)panelControlCell1).BeginInit();
            panelControlCell1.SuspendLayout();
            ((ISupportInitialize)InformerBackColor.Properties).BeginInit();
            ((ISupportInitialize)InformerRowInterval.Properties).BeginInit();
            ((ISupportInitialize)InformerValueSize.Properties).BeginInit();
            ((ISupportInitialize)InformerValueColor.Properties).BeginInit();
            ((ISupportInitialize)InformerColumnSize.Properties).BeginInit();
            ((ISupportInitialize)InformerColumnColor.Properties).BeginInit();
            SuspendLayout();
            // 
            // checkEditShowBand
            // 
            checkEditShowBand.Location = new Point(25, 363);
            checkEditShowBand.Name = "checkEditShowBand";
            checkEditShowBand.Properties.Caption = "Отображать в таблице";
            checkEditShowBand.Size = new Size(157, 19);
            checkEditShowBand.TabIndex = 102;
            checkEditShowBand.Visible = false;
            // 
            // panelControlCell1
            // 
            panelControlCell1.BorderStyle = BorderStyles.NoBorder;
            panelControlCell1.Controls.Add(labelControl65);
            panelControlCell1.Controls.Add(InformerBackColor);
            panelControlCell1.Controls.Add(InformerRowInterval);
            panelControlCell1.Controls.Add(labelControl64);
            panelControlCell1.Controls.Add(labelControl63);
            panelControlCell1.Controls.Add(InformerValueBold);
            panelControlCell1.Controls.Add(InformerValueItalic);
            panelControlCell1.Controls.Add(InformerValueSize);
            panelControlCell1.Controls.Add(InformerValueColor);
            panelControlCell1.Controls.Add(labelControl62);
            panelControlCell1.Controls.Add(InformerColumnBold);
            panelControlCell1.Controls.Add(InformerColumnItalic);
            panelControlCell1.Controls.Add(InformerColumnSize);
            panelControlCell1.Controls.Add(InformerColumnColor);
            panelControlCell1.Dock = DockStyle.Top;
            panelControlCell1.Location = new Point(0, 0);
            panelControlCell1.Name = "panelControlCell1";
            panelControlCell1.Size = new Size(503, 121);
            panelControlCell1.TabIndex = 103;
            panelControlCell1.Visible = false;
            // 
            // labelControl65
            // 
            labelControl65.Location = new Point(8, 11);
            labelControl65.Name = "labelControl65";
            labelControl65.Size = new Size(55, 13);
            labelControl65.TabIndex = 0;
            labelControl65.Text = "Цвет фона";
            // 
            // InformerBackColor
            // 
            InformerBackColor.ControlValue = Color.Empty;
            InformerBackColor.EditValue = Color.Empty;
            InformerBackColor.Location = new Point(87, 8);
            InformerBackColor.Name = "InformerBackColor";
            InformerBackColor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            InformerBackColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            InformerBackColor.Properties.ShowWebColors = false;
            InformerBackColor.Size = new Size(121, 20);
            InformerBackColor.TabIndex = 1;
            // 
            // InformerRowInterval
            // 
            acInteger1.Value = 0;
            InformerRowInterval.ControlValue = acInteger1;
            InformerRowInterval.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            InformerRowInterval.Location = new Point(163, 86);
            InformerRowInterval.Name = "InformerRowInterval";
            InformerRowInterval.NeedSelectAll = false;
            InformerRowInterval.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            InformerRowInterval.Properties.IsFloatValue = false;
            InformerRowInterval.Properties.Mask.EditMask = "N00";
            InformerRowInterval.Properties.MaxValue = new decimal(new int[] { 20, 0, 0, 0 });
            InformerRowInterval.Size = new Size(45, 20);
            InformerRowInterval.TabIndex = 13;
            // 
            // labelControl64
            // 
            labelControl64.Location = new Point(8, 89);
            labelControl64.Name = "labelControl64";
            labelControl64.Size = new Size(135, 13);
            labelControl64.TabIndex = 12;
            labelControl64.Text = "Междустрочный интервал";
            // 
            // labelControl63
            // 
            labelControl63.Location = new Point(8, 63);
            labelControl63.Name = "labelControl63";
            labelControl63.Size = new Size(48, 13);
            labelControl63.TabIndex = 7;
            labelControl63.Text = "Значение";
            // 
            // InformerValueBold
            // 
            InformerValueBold.AllowFocus = false;
            InformerValueBold.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            InformerValueBold.Appearance.Options.UseFont = true;
            InformerValueBold.Location = new Point(265, 60);
            InformerValueBold.Name = "InformerValueBold";
            InformerValueBold.Size = new Size(28, 20);
            InformerValueBold.TabIndex = 10;
            InformerValueBold.Text = "B";
            // 
            // InformerValueItalic
            // 
            InformerValueItalic.AllowFocus = false;
            InformerValueItalic.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Italic);
            InformerValueItalic.Appearance.Options.UseFont = true;
            InformerValueItalic.Location = new Point(299, 60);
            InformerValueItalic.Name = "InformerValueItalic";
            InformerValueItalic.Size = new Size(28, 20);
            InformerValueItalic.TabIndex = 11;
            InformerValueItalic.Text = "I";
            // 
            // InformerValueSize
            // 
            InformerValueSize.EditValue = "12";
            InformerValueSize.Location = new Point(214, 60);
            InformerValueSize.Name = "InformerValueSize";
            InformerValueSize.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            InformerValueSize.Properties.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24" });
            InformerValueSize.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            InformerValueSize.Size = new Size(45, 20);
            InformerValueSize.TabIndex = 9;
            InformerValueSize.ToolTip = "Размер шрифта";
            // 
            // InformerValueColor
            // 
            InformerValueColor.ControlValue = Color.Empty;
            InformerValueColor.EditValue = Color.Empty;
            InformerValueColor.Location = new Point(87, 60);
            InformerValueColor.Name = "InformerValueColor";
            InformerValueColor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            InformerValueColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            InformerValueColor.Properties.ShowWebColors = false;
            InformerValueColor.Size = new Size(121, 20);
            InformerValueColor.TabIndex = 8;
            // 
            // labelControl62
            // 
            labelControl62.Location = new Point(8, 37);
            labelControl62.Name = "labelControl62";
            labelControl62.Size = new Size(73, 13);
            labelControl62.TabIndex = 2;
            labelControl62.Text = "Наименование";
            // 
            // InformerColumnBold
            // 
            InformerColumnBold.AllowFocus = false;
            InformerColumnBold.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            InformerColumnBold.Appearance.Options.UseFont = true;
            InformerColumnBold.Location = new Point(265, 34);
            InformerColumnBold.Name = "InformerColumnBold";
            InformerColumnBold.Size = new Size(28, 20);
            InformerColumnBold.TabIndex = 5;
            InformerColumnBold.Text = "B";
            // 
            // InformerColumnItalic
            // 
            InformerColumnItalic.AllowFocus = false;
            InformerColumnItalic.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Italic);
            InformerColumnItalic.Appearance.Options.UseFont = true;
            InformerColumnItalic.Location = new Point(299, 34);
            InformerColumnItalic.Name = "InformerColumnItalic";
            InformerColumnItalic.Size = new Size(28, 20);
            InformerColumnItalic.TabIndex = 6;
            InformerColumnItalic.Text = "I";
            // 
            // InformerColumnSize
            // 
            InformerColumnSize.EditValue = "12";
            InformerColumnSize.Location = new Point(214, 34);
            InformerColumnSize.Name = "InformerColumnSize";
            InformerColumnSize.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            InformerColumnSize.Properties.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24" });
            InformerColumnSize.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            InformerColumnSize.Size = new Size(45, 20);
            InformerColumnSize.TabIndex = 4;
            InformerColumnSize.ToolTip = "Размер шрифта";
            // 
            // InformerColumnColor
            // 
            InformerColumnColor.ControlValue = Color.Empty;
            InformerColumnColor.EditValue = Color.Empty;
            InformerColumnColor.Location = new Point(87, 34);
            InformerColumnColor.Name = "InformerColumnColor";
            InformerColumnColor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            InformerColumnColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            InformerColumnColor.Properties.ShowWebColors = false;
            InformerColumnColor.Size = new Size(121, 20);
            InformerColumnColor.TabIndex = 3;
            // 
            // _settingsItems
            // 
            _settingsItems.AllowDrop = true;
            _settingsItems.CollapsedHeight = 25;
            _settingsItems.Dock = DockStyle.Fill;
            _settingsItems.ExpandedItem = null;
            _settingsItems.Location = new Point(0, 121);
            _settingsItems.Name = "_settingsItems";
            _settingsItems.OnlyOneItemVisible = false;
            _settingsItems.Size = new Size(503, 313);
            _settingsItems.TabIndex = 105;
            _settingsItems.OnItemRemove += torlafenList1_OnItemRemove;
            _settingsItems.DragDrop += _settingsItems_DragDrop;
            _settingsItems.DragEnter += _settingsItems_DragEnter;
            // 
            // PreferencesDataWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_settingsItems);
            Controls.Add(checkEditShowBand);
            Controls.Add(panelControlCell1);
            Name = "PreferencesDataWindow";
            Size = new Size(503, 434);
            ((ISupportInitialize)checkEditShowBand.Properties).EndInit();
            ((ISupportInitialize)panelControlCell1).EndInit();
            panelControlCell1.ResumeLayout(false);
            panelControlCell1.PerformLayout();
            ((ISupportInitialize)InformerBackColor.Properties).EndInit();
            ((ISupportInitialize)InformerRowInterval.Properties).EndInit();
            ((ISupportInitialize)InformerValueSize.Properties).EndInit();
            ((ISupportInitialize)InformerValueColor.Properties).EndInit();
            ((ISupportInitialize)InformerColumnSize.Properties).EndInit();
            ((ISupportInitialize)InformerColumnColor.Properties).EndInit();
            ResumeLayout(false);
        }
    }
}
