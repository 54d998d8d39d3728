namespace GUI.MAT
{
    partial class ComplexGrid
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComplexGrid));
            this.chartPictureBox = new System.Windows.Forms.PictureBox();
            this.vGridControl1 = new GUI.MAT.CVGridControl();
            this.rowProfitLoss = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowDrawDown = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowPeriodFrom = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowPeriodTo = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowDaysCount = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowRecoveryTime = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowMaximum = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowMinimum = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowProfitFactor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowRecoveryFactor = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowProfitness = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowProfitLossPercent = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            this.rowDrawDownPercent = new DevExpress.XtraVerticalGrid.Rows.EditorRow();
            ((System.ComponentModel.ISupportInitialize)(this.chartPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vGridControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // chartPictureBox
            // 
            this.chartPictureBox.BackColor = System.Drawing.Color.Black;
            this.chartPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartPictureBox.Location = new System.Drawing.Point(264, 0);
            this.chartPictureBox.Name = "chartPictureBox";
            this.chartPictureBox.Size = new System.Drawing.Size(156, 215);
            this.chartPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.chartPictureBox.TabIndex = 30;
            this.chartPictureBox.TabStop = false;
            this.chartPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.chartPictureBox_Paint);
            this.chartPictureBox.DoubleClick += new System.EventHandler(this.chartPictureBox_DoubleClick);
            // 
            // vGridControl1
            // 
            this.vGridControl1.Appearance.RecordValue.Font = new System.Drawing.Font("Tahoma", 10F);
            this.vGridControl1.Appearance.RecordValue.Options.UseFont = true;
            this.vGridControl1.Appearance.RowHeaderPanel.Font = new System.Drawing.Font("Tahoma", 10F);
            this.vGridControl1.Appearance.RowHeaderPanel.Options.UseFont = true;
            this.vGridControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.vGridControl1.IndentWidth = 0;
            this.vGridControl1.Location = new System.Drawing.Point(0, 0);
            this.vGridControl1.Name = "vGridControl1";
            this.vGridControl1.OptionsBehavior.Editable = false;
            this.vGridControl1.OptionsBehavior.ResizeHeaderPanel = false;
            this.vGridControl1.OptionsBehavior.ResizeRowHeaders = false;
            this.vGridControl1.OptionsBehavior.ResizeRowValues = false;
            this.vGridControl1.OptionsFind.ShowClearButton = false;
            this.vGridControl1.OptionsFind.ShowCloseButton = false;
            this.vGridControl1.OptionsFind.ShowFindButton = false;
            this.vGridControl1.OptionsFind.Visibility = DevExpress.XtraVerticalGrid.FindPanelVisibility.Never;
            this.vGridControl1.OptionsSelectionAndFocus.EnableAppearanceFocusedRow = false;
            this.vGridControl1.OptionsSelectionAndFocus.MultiSelectMode = DevExpress.XtraVerticalGrid.MultiSelectMode.CellSelect;
            this.vGridControl1.OptionsView.AutoScaleBands = true;
            this.vGridControl1.OptionsView.ShowButtons = false;
            this.vGridControl1.OptionsView.ShowFocusedFrame = false;
            this.vGridControl1.OptionsView.ShowVertLines = false;
            this.vGridControl1.RecordWidth = 110;
            this.vGridControl1.RowHeaderWidth = 150;
            this.vGridControl1.Rows.AddRange(new DevExpress.XtraVerticalGrid.Rows.BaseRow[] {
            this.rowProfitLoss,
            this.rowDrawDown,
            this.rowPeriodFrom,
            this.rowPeriodTo,
            this.rowDaysCount,
            this.rowRecoveryTime,
            this.rowMaximum,
            this.rowMinimum,
            this.rowProfitFactor,
            this.rowRecoveryFactor,
            this.rowProfitness,
            this.rowProfitLossPercent,
            this.rowDrawDownPercent});
            this.vGridControl1.ScrollVisibility = DevExpress.XtraVerticalGrid.ScrollVisibility.Never;
            this.vGridControl1.Size = new System.Drawing.Size(264, 215);
            this.vGridControl1.TabIndex = 31;
            this.vGridControl1.CustomDrawRowHeaderCell += new DevExpress.XtraVerticalGrid.Events.CustomDrawRowHeaderCellEventHandler(this.vGridControl1_CustomDrawRowHeaderCell);
            this.vGridControl1.CustomDrawRowValueCell += new DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventHandler(this.vGridControl1_CustomDrawRowValueCell);
            // 
            // rowProfitLoss
            // 
            this.rowProfitLoss.Appearance.Options.UseTextOptions = true;
            this.rowProfitLoss.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowProfitLoss.Name = "rowProfitLoss";
            this.rowProfitLoss.Properties.Caption = "Прибыль";
            this.rowProfitLoss.Properties.FieldName = "ProfitLoss";
            this.rowProfitLoss.Properties.Padding = new System.Windows.Forms.Padding(-80, 0, 0, 0);
            // 
            // rowDrawDown
            // 
            this.rowDrawDown.Appearance.Options.UseTextOptions = true;
            this.rowDrawDown.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowDrawDown.Name = "rowDrawDown";
            this.rowDrawDown.Properties.Caption = "Просадка";
            this.rowDrawDown.Properties.FieldName = "DrawDown";
            this.rowDrawDown.Properties.Padding = new System.Windows.Forms.Padding(-80, 0, 0, 0);
            // 
            // rowPeriodFrom
            // 
            this.rowPeriodFrom.Appearance.Options.UseTextOptions = true;
            this.rowPeriodFrom.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowPeriodFrom.Name = "rowPeriodFrom";
            this.rowPeriodFrom.Properties.Caption = "Период c";
            this.rowPeriodFrom.Properties.FieldName = "PeriodFrom";
            this.rowPeriodFrom.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowPeriodTo
            // 
            this.rowPeriodTo.Appearance.Options.UseTextOptions = true;
            this.rowPeriodTo.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowPeriodTo.Name = "rowPeriodTo";
            this.rowPeriodTo.Properties.Caption = "Период по";
            this.rowPeriodTo.Properties.FieldName = "PeriodTo";
            this.rowPeriodTo.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowDaysCount
            // 
            this.rowDaysCount.Appearance.Options.UseTextOptions = true;
            this.rowDaysCount.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowDaysCount.Name = "rowDaysCount";
            this.rowDaysCount.Properties.Caption = "Число дней";
            this.rowDaysCount.Properties.FieldName = "DaysCount";
            this.rowDaysCount.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowRecoveryTime
            // 
            this.rowRecoveryTime.Appearance.Options.UseTextOptions = true;
            this.rowRecoveryTime.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowRecoveryTime.Name = "rowRecoveryTime";
            this.rowRecoveryTime.Properties.Caption = "Время восстановления";
            this.rowRecoveryTime.Properties.FieldName = "RecoveryTime";
            this.rowRecoveryTime.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowMaximum
            // 
            this.rowMaximum.Appearance.Options.UseTextOptions = true;
            this.rowMaximum.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowMaximum.Name = "rowMaximum";
            this.rowMaximum.Properties.Caption = "Максимум";
            this.rowMaximum.Properties.FieldName = "Maximum";
            this.rowMaximum.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowMinimum
            // 
            this.rowMinimum.Appearance.Options.UseTextOptions = true;
            this.rowMinimum.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowMinimum.Name = "rowMinimum";
            this.rowMinimum.Properties.Caption = "Минимум";
            this.rowMinimum.Properties.FieldName = "Minimum";
            this.rowMinimum.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowProfitFactor
            // 
            this.rowProfitFactor.Appearance.Options.UseTextOptions = true;
            this.rowProfitFactor.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowProfitFactor.Name = "rowProfitFactor";
            this.rowProfitFactor.Properties.Caption = "Профит фактор";
            this.rowProfitFactor.Properties.FieldName = "ProfitFactor";
            this.rowProfitFactor.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowRecoveryFactor
            // 
            this.rowRecoveryFactor.Appearance.Options.UseTextOptions = true;
            this.rowRecoveryFactor.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowRecoveryFactor.Name = "rowRecoveryFactor";
            this.rowRecoveryFactor.Properties.Caption = "Фактор восстановления";
            this.rowRecoveryFactor.Properties.FieldName = "RecoveryFactor";
            this.rowRecoveryFactor.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowProfitness
            // 
            this.rowProfitness.Appearance.Options.UseTextOptions = true;
            this.rowProfitness.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.rowProfitness.Name = "rowProfitness";
            this.rowProfitness.Properties.Caption = "Выигрышность";
            this.rowProfitness.Properties.FieldName = "Profitness";
            this.rowProfitness.Properties.Padding = new System.Windows.Forms.Padding(0);
            // 
            // rowProfitLossPercent
            // 
            this.rowProfitLossPercent.Name = "rowProfitLossPercent";
            this.rowProfitLossPercent.Properties.FieldName = "ProfitLossPercent";
            this.rowProfitLossPercent.Properties.Padding = new System.Windows.Forms.Padding(0);
            this.rowProfitLossPercent.Visible = false;
            // 
            // rowDrawDownPercent
            // 
            this.rowDrawDownPercent.Name = "rowDrawDownPercent";
            this.rowDrawDownPercent.Properties.FieldName = "DrawDownPercent";
            this.rowDrawDownPercent.Properties.Padding = new System.Windows.Forms.Padding(0);
            this.rowDrawDownPercent.Visible = false;
            // 
            // ComplexGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chartPictureBox);
            this.Controls.Add(this.vGridControl1);
            this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
            this.Name = "ComplexGrid";
            this.Size = new System.Drawing.Size(420, 215);
            ((System.ComponentModel.ISupportInitialize)(this.chartPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vGridControl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PictureBox chartPictureBox;
        private CVGridControl vGridControl1;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowDaysCount;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowRecoveryTime;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowMaximum;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowMinimum;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowProfitFactor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowRecoveryFactor;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowProfitness;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowProfitLoss;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowDrawDown;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowPeriodFrom;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowPeriodTo;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowProfitLossPercent;
        private DevExpress.XtraVerticalGrid.Rows.EditorRow rowDrawDownPercent;
    }
}
