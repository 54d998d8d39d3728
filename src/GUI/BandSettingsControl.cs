/*
 * A user control that lays out editors for a band's caption and two cells: an upper one and a
 * lower one, which can be switched on. It defines no event handlers, and every editor is a public
 * field, so outside code fills in and reads the values directly. For each cell it offers a
 * drop-down, a colour, a font size, bold and italic toggles, and three alignment buttons.
 */
namespace GUI
{
    using DevExpress.XtraEditors;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class BandSettingsControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Конструктор, инициализирующий инструментарий
        /// </summary>
        public BandSettingsControl()
        {
            // Every public editor field stays null until this call builds it.
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the managed dispose path releases the container; finalizer calls skip it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Property setting is wrapped in BeginInit/SuspendLayout and EndInit/ResumeLayout so that
        /// layout is done once at the end. Check buttons sharing a GroupIndex behave as one
        /// exclusive choice: 1 for the upper cell and 2 for the lower. Font sizes are limited to
        /// the eleven listed strings from 8 to 24, because typing is disabled.
        /// </summary>
        private void InitializeComponent()
        {
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            checkButton4 = new DevExpress.XtraEditors.CheckButton();
            checkButton5 = new DevExpress.XtraEditors.CheckButton();
            checkButton6 = new DevExpress.XtraEditors.CheckButton();
            checkButton3 = new DevExpress.XtraEditors.CheckButton();
            checkEdit2 = new DevExpress.XtraEditors.CheckEdit();
            checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            checkButton2 = new DevExpress.XtraEditors.CheckButton();
            checkButton1 = new DevExpress.XtraEditors.CheckButton();
            ColumnName2 = new DevExpress.XtraEditors.LabelControl();
            FontItalic2 = new DevExpress.XtraEditors.CheckButton();
            FontBold2 = new DevExpress.XtraEditors.CheckButton();
            checkEditDoubleRow = new DevExpress.XtraEditors.CheckEdit();
            comboBoxEdit2 = new DevExpress.XtraEditors.ComboBoxEdit();
            FontSize2 = new DevExpress.XtraEditors.ComboBoxEdit();
            colorSecondRow = new ExtendedColorEdit();
            ColumnName1 = new DevExpress.XtraEditors.LabelControl();
            textEditBandCaption = new DevExpress.XtraEditors.TextEdit();
            checkEditShowBandCaption = new DevExpress.XtraEditors.CheckEdit();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            FontItalic1 = new DevExpress.XtraEditors.CheckButton();
            FontBold1 = new DevExpress.XtraEditors.CheckButton();
            FontSize1 = new DevExpress.XtraEditors.ComboBoxEdit();
            comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            colorFirstRow = new ExtendedColorEdit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkEdit2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditDoubleRow.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)FontSize2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)colorSecondRow.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEditBandCaption.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEditShowBandCaption.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)FontSize1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)colorFirstRow.Properties).BeginInit();
            SuspendLayout();
            // 
            // panelControl1
            // 
            panelControl1.Controls.Add(checkButton4);
            panelControl1.Controls.Add(checkButton5);
            panelControl1.Controls.Add(checkButton6);
            panelControl1.Controls.Add(checkButton3);
            panelControl1.Controls.Add(checkEdit2);
            panelControl1.Controls.Add(checkEdit1);
            panelControl1.Controls.Add(checkButton2);
            panelControl1.Controls.Add(checkButton1);
            panelControl1.Controls.Add(ColumnName2);
            panelControl1.Controls.Add(FontItalic2);
            panelControl1.Controls.Add(FontBold2);
            panelControl1.Controls.Add(checkEditDoubleRow);
            panelControl1.Controls.Add(comboBoxEdit2);
            panelControl1.Controls.Add(FontSize2);
            panelControl1.Controls.Add(colorSecondRow);
            panelControl1.Controls.Add(ColumnName1);
            panelControl1.Controls.Add(textEditBandCaption);
            panelControl1.Controls.Add(checkEditShowBandCaption);
            panelControl1.Controls.Add(labelControl1);
            panelControl1.Controls.Add(FontItalic1);
            panelControl1.Controls.Add(FontBold1);
            panelControl1.Controls.Add(FontSize1);
            panelControl1.Controls.Add(comboBoxEdit1);
            panelControl1.Controls.Add(colorFirstRow);
            panelControl1.Dock = DockStyle.Top;
            panelControl1.Location = new Point(0, 0);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new Size(411, 164);
            panelControl1.TabIndex = 93;
            // 
            // checkButton4
            // 
            checkButton4.AllowFocus = false;
            checkButton4.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            checkButton4.Appearance.Options.UseFont = true;
            checkButton4.GroupIndex = 2;
            checkButton4.Image = ProjectResources.align_right;
            checkButton4.Location = new Point(344, 107);
            checkButton4.Name = "checkButton4";
            checkButton4.Size = new Size(24, 20);
            checkButton4.TabIndex = 17;
            checkButton4.TabStop = false;
            checkButton4.Text = "B";
            // 
            // checkButton5
            // 
            checkButton5.AllowFocus = false;
            checkButton5.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            checkButton5.Appearance.Options.UseFont = true;
            checkButton5.GroupIndex = 2;
            checkButton5.Image = ProjectResources.align_center;
            checkButton5.Location = new Point(318, 107);
            checkButton5.Name = "checkButton5";
            checkButton5.Size = new Size(24, 20);
            checkButton5.TabIndex = 16;
            checkButton5.TabStop = false;
            // 
            // checkButton6
            // 
            checkButton6.AllowFocus = false;
            checkButton6.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            checkButton6.Appearance.Options.UseFont = true;
            checkButton6.GroupIndex = 2;
            checkButton6.Image = ProjectResources.align_left;
            checkButton6.Location = new Point(292, 107);
            checkButton6.Name = "checkButton6";
            checkButton6.Size = new Size(24, 20);
            checkButton6.TabIndex = 15;
            checkButton6.TabStop = false;
            // 
            // checkButton3
            // 
            checkButton3.AllowFocus = false;
            checkButton3.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            checkButton3.Appearance.Options.UseFont = true;
            checkButton3.GroupIndex = 1;
            checkButton3.Image = ProjectResources.align_right;
            checkButton3.Location = new Point(344, 50);
            checkButton3.Name = "checkButton3";
            checkButton3.Size = new Size(24, 20);
            checkButton3.TabIndex = 6;
            checkButton3.TabStop = false;
            checkButton3.Text = "B";
            // 
            // checkEdit2
            // 
            checkEdit2.EditValue = true;
            checkEdit2.Location = new Point(119, 133);
            checkEdit2.Name = "checkEdit2";
            checkEdit2.Properties.Caption = "Шрифт";
            checkEdit2.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            checkEdit2.Size = new Size(62, 19);
            checkEdit2.TabIndex = 18;
            // 
            // checkEdit1
            // 
            checkEdit1.EditValue = true;
            checkEdit1.Location = new Point(119, 75);
            checkEdit1.Name = "checkEdit1";
            checkEdit1.Properties.Caption = "Шрифт";
            checkEdit1.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            checkEdit1.Size = new Size(62, 19);
            checkEdit1.TabIndex = 7;
            // 
            // checkButton2
            // 
            checkButton2.AllowFocus = false;
            checkButton2.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            checkButton2.Appearance.Options.UseFont = true;
            checkButton2.GroupIndex = 1;
            checkButton2.Image = ProjectResources.align_center;
            checkButton2.Location = new Point(318, 50);
            checkButton2.Name = "checkButton2";
            checkButton2.Size = new Size(24, 20);
            checkButton2.TabIndex = 5;
            checkButton2.TabStop = false;
            // 
            // checkButton1
            // 
            checkButton1.AllowFocus = false;
            checkButton1.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            checkButton1.Appearance.Options.UseFont = true;
            checkButton1.GroupIndex = 1;
            checkButton1.Image = ProjectResources.align_left;
            checkButton1.Location = new Point(292, 50);
            checkButton1.Name = "checkButton1";
            checkButton1.Size = new Size(24, 20);
            checkButton1.TabIndex = 4;
            checkButton1.TabStop = false;
            // 
            // ColumnName2
            // 
            ColumnName2.Appearance.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            ColumnName2.Location = new Point(135, 108);
            ColumnName2.Name = "ColumnName2";
            ColumnName2.Size = new Size(46, 16);
            ColumnName2.TabIndex = 13;
            ColumnName2.Text = "Шрифт";
            // 
            // FontItalic2
            // 
            FontItalic2.AllowFocus = false;
            FontItalic2.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Italic);
            FontItalic2.Appearance.Options.UseFont = true;
            FontItalic2.Location = new Point(318, 133);
            FontItalic2.Name = "FontItalic2";
            FontItalic2.Size = new Size(24, 20);
            FontItalic2.TabIndex = 22;
            FontItalic2.Text = "I";
            // 
            // FontBold2
            // 
            FontBold2.AllowFocus = false;
            FontBold2.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            FontBold2.Appearance.Options.UseFont = true;
            FontBold2.Location = new Point(292, 133);
            FontBold2.Name = "FontBold2";
            FontBold2.Size = new Size(24, 20);
            FontBold2.TabIndex = 21;
            FontBold2.Text = "B";
            // 
            // checkEditDoubleRow
            // 
            checkEditDoubleRow.EditValue = true;
            checkEditDoubleRow.Location = new Point(5, 105);
            checkEditDoubleRow.Name = "checkEditDoubleRow";
            checkEditDoubleRow.Properties.Appearance.Font = new Font("Tahoma", 10F);
            checkEditDoubleRow.Properties.Appearance.Options.UseFont = true;
            checkEditDoubleRow.Properties.Caption = "Нижняя ячейка";
            checkEditDoubleRow.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            checkEditDoubleRow.Size = new Size(124, 21);
            checkEditDoubleRow.TabIndex = 12;
            // 
            // comboBoxEdit2
            // 
            comboBoxEdit2.Location = new Point(135, 107);
            comboBoxEdit2.Name = "comboBoxEdit2";
            comboBoxEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxEdit2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboBoxEdit2.Size = new Size(151, 20);
            comboBoxEdit2.TabIndex = 14;
            // 
            // FontSize2
            // 
            FontSize2.EditValue = "12";
            FontSize2.Location = new Point(241, 133);
            FontSize2.Name = "FontSize2";
            FontSize2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            FontSize2.Properties.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24" });
            FontSize2.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            FontSize2.Size = new Size(45, 20);
            FontSize2.TabIndex = 20;
            FontSize2.ToolTip = "Размер шрифта";
            // 
            // colorSecondRow
            // 
            colorSecondRow.ControlValue = Color.Empty;
            colorSecondRow.EditValue = Color.Empty;
            colorSecondRow.Location = new Point(187, 133);
            colorSecondRow.Name = "colorSecondRow";
            colorSecondRow.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            colorSecondRow.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            colorSecondRow.Properties.ShowWebColors = false;
            colorSecondRow.Size = new Size(48, 20);
            colorSecondRow.TabIndex = 19;
            // 
            // ColumnName1
            // 
            ColumnName1.Appearance.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            ColumnName1.Location = new Point(135, 52);
            ColumnName1.Name = "ColumnName1";
            ColumnName1.Size = new Size(46, 16);
            ColumnName1.TabIndex = 137;
            ColumnName1.Text = "Шрифт";
            // 
            // textEditBandCaption
            // 
            textEditBandCaption.EditValue = "Заголовок";
            textEditBandCaption.Location = new Point(55, 5);
            textEditBandCaption.Name = "textEditBandCaption";
            textEditBandCaption.Size = new Size(107, 20);
            textEditBandCaption.TabIndex = 1;
            // 
            // checkEditShowBandCaption
            // 
            checkEditShowBandCaption.Location = new Point(5, 5);
            checkEditShowBandCaption.Name = "checkEditShowBandCaption";
            checkEditShowBandCaption.Properties.Caption = "Имя";
            checkEditShowBandCaption.Size = new Size(44, 19);
            checkEditShowBandCaption.TabIndex = 0;
            // 
            // labelControl1
            // 
            labelControl1.Appearance.Font = new Font("Tahoma", 10F);
            labelControl1.Location = new Point(25, 52);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(93, 16);
            labelControl1.TabIndex = 2;
            labelControl1.Text = "Верхняя ячейка";
            // 
            // FontItalic1
            // 
            FontItalic1.AllowFocus = false;
            FontItalic1.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Italic);
            FontItalic1.Appearance.Options.UseFont = true;
            FontItalic1.Location = new Point(318, 76);
            FontItalic1.Name = "FontItalic1";
            FontItalic1.Size = new Size(24, 20);
            FontItalic1.TabIndex = 11;
            FontItalic1.Text = "I";
            // 
            // FontBold1
            // 
            FontBold1.AllowFocus = false;
            FontBold1.Appearance.Font = new Font("Tahoma", 11F, FontStyle.Bold);
            FontBold1.Appearance.Options.UseFont = true;
            FontBold1.Location = new Point(292, 76);
            FontBold1.Name = "FontBold1";
            FontBold1.Size = new Size(24, 20);
            FontBold1.TabIndex = 10;
            FontBold1.Text = "B";
            // 
            // FontSize1
            // 
            FontSize1.EditValue = "12";
            FontSize1.Location = new Point(241, 75);
            FontSize1.Name = "FontSize1";
            FontSize1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            FontSize1.Properties.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24" });
            FontSize1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            FontSize1.Size = new Size(45, 20);
            FontSize1.TabIndex = 9;
            FontSize1.ToolTip = "Размер шрифта";
            // 
            // comboBoxEdit1
            // 
            comboBoxEdit1.Location = new Point(135, 50);
            comboBoxEdit1.Name = "comboBoxEdit1";
            comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxEdit1.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboBoxEdit1.Size = new Size(151, 20);
            comboBoxEdit1.TabIndex = 3;
            // 
            // colorFirstRow
            // 
            colorFirstRow.ControlValue = Color.Empty;
            colorFirstRow.EditValue = Color.Empty;
            colorFirstRow.Location = new Point(187, 75);
            colorFirstRow.Name = "colorFirstRow";
            colorFirstRow.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            colorFirstRow.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            colorFirstRow.Properties.ShowWebColors = false;
            colorFirstRow.Size = new Size(48, 20);
            colorFirstRow.TabIndex = 8;
            // 
            // BandSettingsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelControl1);
            Name = "BandSettingsControl";
            Size = new Size(411, 164);
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkEdit2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditDoubleRow.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)FontSize2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)colorSecondRow.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEditBandCaption.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEditShowBandCaption.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)FontSize1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)colorFirstRow.Properties).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Панель инструментов
        /// </summary>
        public DevExpress.XtraEditors.PanelControl panelControl1;

        /// <summary>
        /// Свойство имени поля
        /// </summary>
        public DevExpress.XtraEditors.LabelControl ColumnName1;

        /// <summary>
        /// Свойство заглавия поля
        /// </summary>
        public DevExpress.XtraEditors.TextEdit textEditBandCaption;

        /// <summary>
        /// Свойство отображения шапки поля
        /// </summary>
        public DevExpress.XtraEditors.CheckEdit checkEditShowBandCaption;

        public DevExpress.XtraEditors.LabelControl labelControl1;

        /// <summary>
        /// It has no GroupIndex, so it toggles on its own, separately from FontBold1.
        /// </summary>
        public DevExpress.XtraEditors.CheckButton FontItalic1;

        public DevExpress.XtraEditors.CheckButton FontBold1;

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public DevExpress.XtraEditors.ComboBoxEdit FontSize1;

        /// <summary>
        /// No items are added here and typing is disabled, so choices must be supplied from
        /// outside.
        /// </summary>
        public DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit1;

        /// <summary>
        /// Starts as Color.Empty.
        /// </summary>
        public ExtendedColorEdit colorFirstRow;

        /// <summary>
        /// Свойство имени поля
        /// </summary>
        public DevExpress.XtraEditors.LabelControl ColumnName2;

        /// <summary>
        /// Свойство шрифта
        /// </summary>
        public DevExpress.XtraEditors.CheckButton FontItalic2;

        /// <summary>
        /// Свойство шрифта
        /// </summary>
        public DevExpress.XtraEditors.CheckButton FontBold2;

        /// <summary>
        /// Starts checked.
        /// </summary>
        public DevExpress.XtraEditors.CheckEdit checkEditDoubleRow;

        public DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit2;

        /// <summary>
        /// Размер шрифта
        /// </summary>
        public DevExpress.XtraEditors.ComboBoxEdit FontSize2;

        /// <summary>
        /// Цвет второй строки
        /// </summary>
        public ExtendedColorEdit colorSecondRow;

        /// <summary>
        /// Выравнивание к правому краю
        /// </summary>
        public DevExpress.XtraEditors.CheckButton checkButton3;

        /// <summary>
        /// Starts checked; sits on the lower-cell row.
        /// </summary>
        public DevExpress.XtraEditors.CheckEdit checkEdit2;

        /// <summary>
        /// Starts checked; sits on the upper-cell row.
        /// </summary>
        public DevExpress.XtraEditors.CheckEdit checkEdit1;

        /// <summary>
        /// Выравнивание по центру
        /// </summary>
        public DevExpress.XtraEditors.CheckButton checkButton2;

        /// <summary>
        /// Выравнивание к левом краю
        /// </summary>
        public DevExpress.XtraEditors.CheckButton checkButton1;

        /// <summary>
        /// Выравнивание к правому краю
        /// </summary>
        public DevExpress.XtraEditors.CheckButton checkButton4;

        /// <summary>
        /// Centre alignment in group 2.
        /// </summary>
        public DevExpress.XtraEditors.CheckButton checkButton5;

        /// <summary>
        /// Left alignment in group 2.
        /// </summary>
        public DevExpress.XtraEditors.CheckButton checkButton6;
    }
}
