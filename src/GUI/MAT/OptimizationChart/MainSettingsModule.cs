/*
 * A preferences page for four chart colours of an optimization report control: label background,
 * label font, caption and crosshair. LoadSettings copies these colours from the form's control
 * into four colour editors, and StoreSettings writes the editors' colours back the same way.
 * GetControl hands the page itself to the host. Both methods cast form.control, so they expect it
 * to hold an MtsOptimizationReportControl.
 */
using DevExpress.XtraEditors;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.MAT.OptimizationChart
{
    public class MainSettingsModule : DevExpress.XtraEditors.XtraUserControl, IPreferencesModule
    {
        private System.ComponentModel.IContainer components;

        private ExtendedColorEdit LabelBackgroundColor;
        private ExtendedColorEdit LabelFontColor;
        private ExtendedColorEdit CaptionColor;
        private ExtendedColorEdit CrosshairColor;

        public MainSettingsModule()
        {
            InitializeComponent();
        }

        public void LoadSettings(BaseForm form)
        {
            // If form.control holds any other type, this cast throws InvalidCastException before
            // any editor changes.
            MtsOptimizationReportControl control = (MtsOptimizationReportControl)form.control;

            LabelBackgroundColor.Color = control.LabelBackgroundColor;
            LabelFontColor.Color = control.LabelFontColor;
            CaptionColor.Color = control.ChartCaptionColor;
            CrosshairColor.Color = control.ChartCrosshairColor;
        }

        public void StoreSettings(BaseForm form)
        {
            MtsOptimizationReportControl control = (MtsOptimizationReportControl)form.control;

            control.LabelBackgroundColor = LabelBackgroundColor.Color;
            control.LabelFontColor = LabelFontColor.Color;
            control.ChartCaptionColor = CaptionColor.Color;
            control.ChartCrosshairColor = CrosshairColor.Color;
        }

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

        /// <summary>
        /// Each editor starts at Color.Empty and shows its prompt text until LoadSettings fills it.
        /// </summary>
        private void InitializeComponent()
        {
            CaptionColor = new ExtendedColorEdit();
            LabelBackgroundColor = new ExtendedColorEdit();
            LabelFontColor = new ExtendedColorEdit();
            CrosshairColor = new ExtendedColorEdit();
            DevExpress.XtraEditors.LabelControl labelControl2 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl33 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl31 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl1 = new DevExpress.XtraEditors.LabelControl();
            DevExpress.XtraEditors.LabelControl labelControl3 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(CaptionColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(LabelBackgroundColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(LabelFontColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(CrosshairColor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl2
            // 
            labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            labelControl2.Location = new System.Drawing.Point(7, 9);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(109, 16);
            labelControl2.TabIndex = 142;
            labelControl2.Text = "Легенда графиков";
            // 
            // labelControl33
            // 
            labelControl33.Location = new System.Drawing.Point(26, 32);
            labelControl33.Name = "labelControl33";
            labelControl33.Size = new System.Drawing.Size(36, 13);
            labelControl33.TabIndex = 140;
            labelControl33.Text = "Шрифт";
            // 
            // labelControl31
            // 
            labelControl31.Location = new System.Drawing.Point(26, 58);
            labelControl31.Name = "labelControl31";
            labelControl31.Size = new System.Drawing.Size(20, 13);
            labelControl31.TabIndex = 141;
            labelControl31.Text = "Фон";
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(26, 85);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(43, 13);
            labelControl1.TabIndex = 147;
            labelControl1.Text = "Подпись";
            // 
            // labelControl3
            // 
            labelControl3.Location = new System.Drawing.Point(26, 112);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(66, 13);
            labelControl3.TabIndex = 149;
            labelControl3.Text = "Перекрестье";
            // 
            // CaptionColor
            // 
            this.CaptionColor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.CaptionColor.ControlValue = Color.Empty;
            this.CaptionColor.EditValue = Color.Empty;
            this.CaptionColor.Location = new System.Drawing.Point(158, 82);
            this.CaptionColor.Name = "CaptionColor";
            this.CaptionColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.CaptionColor.Properties.NullValuePrompt = "по умолчанию";
            this.CaptionColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.CaptionColor.Size = new System.Drawing.Size(180, 20);
            this.CaptionColor.TabIndex = 148;
            // 
            // LabelBackgroundColor
            // 
            this.LabelBackgroundColor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.LabelBackgroundColor.ControlValue = Color.Empty;
            this.LabelBackgroundColor.EditValue = Color.Empty;
            this.LabelBackgroundColor.Location = new System.Drawing.Point(158, 55);
            this.LabelBackgroundColor.Name = "LabelBackgroundColor";
            this.LabelBackgroundColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.LabelBackgroundColor.Properties.NullValuePrompt = "по умолчанию";
            this.LabelBackgroundColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.LabelBackgroundColor.Size = new System.Drawing.Size(180, 20);
            this.LabelBackgroundColor.TabIndex = 145;
            // 
            // LabelFontColor
            // 
            this.LabelFontColor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.LabelFontColor.ControlValue = Color.Empty;
            this.LabelFontColor.EditValue = Color.Empty;
            this.LabelFontColor.Location = new System.Drawing.Point(158, 29);
            this.LabelFontColor.Name = "LabelFontColor";
            this.LabelFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.LabelFontColor.Properties.NullValuePrompt = "по умолчанию";
            this.LabelFontColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.LabelFontColor.Size = new System.Drawing.Size(180, 20);
            this.LabelFontColor.TabIndex = 144;
            // 
            // CrosshairColor
            // 
            this.CrosshairColor.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.CrosshairColor.ControlValue = Color.Empty;
            this.CrosshairColor.EditValue = Color.Empty;
            this.CrosshairColor.Location = new System.Drawing.Point(158, 109);
            this.CrosshairColor.Name = "CrosshairColor";
            this.CrosshairColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.CrosshairColor.Properties.NullValuePrompt = "по умолчанию";
            this.CrosshairColor.Properties.NullValuePromptShowForEmptyValue = true;
            this.CrosshairColor.Size = new System.Drawing.Size(180, 20);
            this.CrosshairColor.TabIndex = 150;
            // 
            // MainSettingsModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CrosshairColor);
            this.Controls.Add(labelControl3);
            this.Controls.Add(this.CaptionColor);
            this.Controls.Add(labelControl1);
            this.Controls.Add(this.LabelBackgroundColor);
            this.Controls.Add(this.LabelFontColor);
            this.Controls.Add(labelControl2);
            this.Controls.Add(labelControl33);
            this.Controls.Add(labelControl31);
            this.Name = "MainSettingsModule";
            this.Size = new System.Drawing.Size(350, 136);
            ((System.ComponentModel.ISupportInitialize)(CaptionColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(LabelBackgroundColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(LabelFontColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(CrosshairColor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
