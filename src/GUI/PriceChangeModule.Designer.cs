namespace GUI
{
    partial class PriceChangeModule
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
            this.DrawChangeIcon = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditHighlightRow = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl66 = new DevExpress.XtraEditors.LabelControl();
            this.colorEditSellColorLabel = new DevExpress.XtraEditors.LabelControl();
            this.colorEditBuyColorLabel = new DevExpress.XtraEditors.LabelControl();
            this.labelControl67 = new DevExpress.XtraEditors.LabelControl();
            this.UseColorsForChangeColumns = new DevExpress.XtraEditors.CheckEdit();
            this.colorEditSellColor = new GUI.ExtendedColorEdit();
            this.colorEditBuyColor = new GUI.ExtendedColorEdit();
            this.adSpinEdit1 = new ADSpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.DrawChangeIcon.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditHighlightRow.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UseColorsForChangeColumns.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditSellColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBuyColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adSpinEdit1.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // DrawChangeIcon
            // 
            this.DrawChangeIcon.Location = new System.Drawing.Point(7, 118);
            this.DrawChangeIcon.Name = "DrawChangeIcon";
            this.DrawChangeIcon.Properties.Caption = "Отображать индикатор изменения цены";
            this.DrawChangeIcon.Size = new System.Drawing.Size(263, 19);
            this.DrawChangeIcon.TabIndex = 50;
            this.DrawChangeIcon.CheckedChanged += new System.EventHandler(this.UseColorsForChangeColumns_CheckedChanged);
            // 
            // checkEditHighlightRow
            // 
            this.checkEditHighlightRow.EditValue = true;
            this.checkEditHighlightRow.Location = new System.Drawing.Point(7, 94);
            this.checkEditHighlightRow.Name = "checkEditHighlightRow";
            this.checkEditHighlightRow.Properties.Caption = "Подсветка строк";
            this.checkEditHighlightRow.Size = new System.Drawing.Size(128, 19);
            this.checkEditHighlightRow.TabIndex = 30;
            this.checkEditHighlightRow.CheckedChanged += new System.EventHandler(this.checkEditHighlightRow_CheckedChanged);
            // 
            // labelControl66
            // 
            this.labelControl66.Location = new System.Drawing.Point(159, 96);
            this.labelControl66.Name = "labelControl66";
            this.labelControl66.Size = new System.Drawing.Size(64, 13);
            this.labelControl66.TabIndex = 86;
            this.labelControl66.Text = "Яркость (%)";
            // 
            // colorEditSellColorLabel
            // 
            this.colorEditSellColorLabel.Location = new System.Drawing.Point(24, 67);
            this.colorEditSellColorLabel.Name = "colorEditSellColorLabel";
            this.colorEditSellColorLabel.Size = new System.Drawing.Size(44, 13);
            this.colorEditSellColorLabel.TabIndex = 90;
            this.colorEditSellColorLabel.Text = "Падение";
            // 
            // colorEditBuyColorLabel
            // 
            this.colorEditBuyColorLabel.Location = new System.Drawing.Point(24, 41);
            this.colorEditBuyColorLabel.Name = "colorEditBuyColorLabel";
            this.colorEditBuyColorLabel.Size = new System.Drawing.Size(23, 13);
            this.colorEditBuyColorLabel.TabIndex = 89;
            this.colorEditBuyColorLabel.Text = "Рост";
            // 
            // labelControl67
            // 
            this.labelControl67.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelControl67.Location = new System.Drawing.Point(7, 16);
            this.labelControl67.Name = "labelControl67";
            this.labelControl67.Size = new System.Drawing.Size(98, 16);
            this.labelControl67.TabIndex = 88;
            this.labelControl67.Text = "Изменение цены";
            // 
            // UseColorsForChangeColumns
            // 
            this.UseColorsForChangeColumns.Location = new System.Drawing.Point(7, 142);
            this.UseColorsForChangeColumns.Name = "UseColorsForChangeColumns";
            this.UseColorsForChangeColumns.Properties.Caption = "Использовать цвета для колонок изменений";
            this.UseColorsForChangeColumns.Size = new System.Drawing.Size(263, 19);
            this.UseColorsForChangeColumns.TabIndex = 60;
            this.UseColorsForChangeColumns.CheckedChanged += new System.EventHandler(this.UseColorsForChangeColumns_CheckedChanged);
            // 
            // colorEditSellColor
            // 
            this.colorEditSellColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditSellColor.ControlValue = System.Drawing.Color.Empty;
            this.colorEditSellColor.EditValue = System.Drawing.Color.Empty;
            this.colorEditSellColor.Location = new System.Drawing.Point(158, 64);
            this.colorEditSellColor.Name = "colorEditSellColor";
            this.colorEditSellColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditSellColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditSellColor.Properties.ShowWebColors = false;
            this.colorEditSellColor.Size = new System.Drawing.Size(180, 20);
            this.colorEditSellColor.TabIndex = 20;
            // 
            // colorEditBuyColor
            // 
            this.colorEditBuyColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorEditBuyColor.ControlValue = System.Drawing.Color.Empty;
            this.colorEditBuyColor.EditValue = System.Drawing.Color.Empty;
            this.colorEditBuyColor.Location = new System.Drawing.Point(158, 38);
            this.colorEditBuyColor.Name = "colorEditBuyColor";
            this.colorEditBuyColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBuyColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.colorEditBuyColor.Properties.ShowWebColors = false;
            this.colorEditBuyColor.Size = new System.Drawing.Size(180, 20);
            this.colorEditBuyColor.TabIndex = 10;
            // 
            // adSpinEdit1
            // 
            acInteger1.Value = 5;
            this.adSpinEdit1.ControlValue = acInteger1;
            this.adSpinEdit1.EditValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.adSpinEdit1.Location = new System.Drawing.Point(230, 93);
            this.adSpinEdit1.Name = "adSpinEdit1";
            this.adSpinEdit1.NeedSelectAll = false;
            this.adSpinEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.adSpinEdit1.Properties.IsFloatValue = false;
            this.adSpinEdit1.Properties.Mask.EditMask = "N00";
            this.adSpinEdit1.Properties.MaxValue = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.adSpinEdit1.Properties.MinValue = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.adSpinEdit1.Size = new System.Drawing.Size(40, 20);
            this.adSpinEdit1.TabIndex = 40;
            // 
            // PriceChangeModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UseColorsForChangeColumns);
            this.Controls.Add(this.DrawChangeIcon);
            this.Controls.Add(this.colorEditSellColor);
            this.Controls.Add(this.checkEditHighlightRow);
            this.Controls.Add(this.colorEditBuyColor);
            this.Controls.Add(this.labelControl66);
            this.Controls.Add(this.colorEditSellColorLabel);
            this.Controls.Add(this.adSpinEdit1);
            this.Controls.Add(this.colorEditBuyColorLabel);
            this.Controls.Add(this.labelControl67);
            this.Name = "PriceChangeModule";
            this.Size = new System.Drawing.Size(350, 167);
            ((System.ComponentModel.ISupportInitialize)(this.DrawChangeIcon.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditHighlightRow.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UseColorsForChangeColumns.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditSellColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBuyColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adSpinEdit1.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected DevExpress.XtraEditors.CheckEdit checkEditHighlightRow;
        protected DevExpress.XtraEditors.LabelControl labelControl66;
        protected ADSpinEdit adSpinEdit1;
        protected DevExpress.XtraEditors.CheckEdit DrawChangeIcon;
        protected DevExpress.XtraEditors.CheckEdit UseColorsForChangeColumns;
        protected DevExpress.XtraEditors.LabelControl labelControl67;
        protected ExtendedColorEdit colorEditSellColor;
        protected ExtendedColorEdit colorEditBuyColor;
        protected DevExpress.XtraEditors.LabelControl colorEditSellColorLabel;
        protected DevExpress.XtraEditors.LabelControl colorEditBuyColorLabel;
    }
}
