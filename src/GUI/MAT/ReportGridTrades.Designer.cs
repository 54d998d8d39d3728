namespace GUI.MAT
{
    partial class ReportGridTrades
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
            this.MainGrid = new ADGridControl();
            this.gridViewInner = new ADGridView();
            this.gbSignal = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ActionName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbQuantity = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.OperationSize = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbEnterPrice = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.EnterPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbEnterDate = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.EnterTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbExitPrice = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbExitDate = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbProfitLoss = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ProfitLoss = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbProfitLossP = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ProfitLossPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Signal = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SignalID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            ((System.ComponentModel.ISupportInitialize)(this.MainGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInner)).BeginInit();
            this.SuspendLayout();
            // 
            // MainGrid
            // 
            this.MainGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainGrid.Location = new System.Drawing.Point(0, 0);
            this.MainGrid.MainView = this.gridViewInner;
            this.MainGrid.Name = "MainGrid";
            this.MainGrid.Size = new System.Drawing.Size(674, 254);
            this.MainGrid.TabIndex = 38;
            this.MainGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewInner});
            // 
            // gridViewInner
            // 
            this.gridViewInner.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridViewInner.Appearance.Row.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gridViewInner.Appearance.Row.BackColor2 = System.Drawing.Color.LightGray;
            this.gridViewInner.Appearance.Row.ForeColor = System.Drawing.Color.Black;
            this.gridViewInner.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridViewInner.Appearance.Row.Options.UseBackColor = true;
            this.gridViewInner.Appearance.Row.Options.UseForeColor = true;
            this.gridViewInner.Appearance.Row.Options.UseTextOptions = true;
            this.gridViewInner.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.gridViewInner.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gbSignal,
            this.gbQuantity,
            this.gbEnterPrice,
            this.gbEnterDate,
            this.gbExitPrice,
            this.gbExitDate,
            this.gbProfitLoss,
            this.gbProfitLossP});
            this.gridViewInner.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridViewInner.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.Signal,
            this.ActionName,
            this.EnterPrice,
            this.OperationSize,
            this.EnterTime,
            this.ExitPrice,
            this.ExitTime,
            this.ProfitLoss,
            this.ProfitLossPercent,
            this.SignalID});
            this.gridViewInner.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridViewInner.GridControl = this.MainGrid;
            this.gridViewInner.GroupFormat = "{1}";
            this.gridViewInner.MinRowHeightCorrection = 0;
            this.gridViewInner.Name = "gridViewInner";
            this.gridViewInner.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsBehavior.Editable = false;
            this.gridViewInner.OptionsBehavior.ReadOnly = true;
            this.gridViewInner.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewInner.OptionsNavigation.AutoMoveRowFocus = false;
            this.gridViewInner.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewInner.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewInner.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridViewInner.OptionsSelection.MultiSelect = true;
            this.gridViewInner.OptionsView.ColumnAutoWidth = true;
            this.gridViewInner.OptionsView.ShowColumnHeaders = false;
            this.gridViewInner.OptionsView.ShowGroupPanel = false;
            this.gridViewInner.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsView.ShowIndicator = false;
            this.gridViewInner.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            // 
            // gbSignal
            // 
            this.gbSignal.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSignal.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbSignal.Caption = "Сигнал";
            this.gbSignal.Columns.Add(this.ActionName);
            this.gbSignal.Name = "gbSignal";
            this.gbSignal.Width = 75;
            // 
            // ActionName
            // 
            this.ActionName.AppearanceCell.Options.UseTextOptions = true;
            this.ActionName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ActionName.Caption = "ActionName";
            this.ActionName.Name = "ActionName";
            this.ActionName.Visible = true;
            // 
            // gbQuantity
            // 
            this.gbQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.gbQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbQuantity.Caption = "Кол-во";
            this.gbQuantity.Columns.Add(this.OperationSize);
            this.gbQuantity.Name = "gbQuantity";
            this.gbQuantity.Width = 75;
            // 
            // OperationSize
            // 
            this.OperationSize.AppearanceCell.Options.UseTextOptions = true;
            this.OperationSize.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationSize.Caption = "OperationSize";
            this.OperationSize.Name = "OperationSize";
            this.OperationSize.Visible = true;
            // 
            // gbEnterPrice
            // 
            this.gbEnterPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.gbEnterPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbEnterPrice.Caption = "Цена входа";
            this.gbEnterPrice.Columns.Add(this.EnterPrice);
            this.gbEnterPrice.Name = "gbEnterPrice";
            this.gbEnterPrice.Width = 86;
            // 
            // EnterPrice
            // 
            this.EnterPrice.AppearanceCell.Options.UseTextOptions = true;
            this.EnterPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.EnterPrice.Caption = "EnterPrice";
            this.EnterPrice.Name = "EnterPrice";
            this.EnterPrice.Visible = true;
            this.EnterPrice.Width = 86;
            // 
            // gbEnterDate
            // 
            this.gbEnterDate.AppearanceHeader.Options.UseTextOptions = true;
            this.gbEnterDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbEnterDate.Caption = "Дата входа";
            this.gbEnterDate.Columns.Add(this.EnterTime);
            this.gbEnterDate.Name = "gbEnterDate";
            this.gbEnterDate.Width = 75;
            // 
            // EnterTime
            // 
            this.EnterTime.AppearanceCell.Options.UseTextOptions = true;
            this.EnterTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.EnterTime.Caption = "EnterTime";
            this.EnterTime.Name = "EnterTime";
            this.EnterTime.Visible = true;
            // 
            // gbExitPrice
            // 
            this.gbExitPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.gbExitPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbExitPrice.Caption = "Цена выхода";
            this.gbExitPrice.Columns.Add(this.ExitPrice);
            this.gbExitPrice.Name = "gbExitPrice";
            this.gbExitPrice.Width = 75;
            // 
            // ExitPrice
            // 
            this.ExitPrice.AppearanceCell.Options.UseTextOptions = true;
            this.ExitPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ExitPrice.Caption = "ExitPrice";
            this.ExitPrice.Name = "ExitPrice";
            this.ExitPrice.Visible = true;
            // 
            // gbExitDate
            // 
            this.gbExitDate.AppearanceHeader.Options.UseTextOptions = true;
            this.gbExitDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbExitDate.Caption = "Дата выхода";
            this.gbExitDate.Columns.Add(this.ExitTime);
            this.gbExitDate.Name = "gbExitDate";
            this.gbExitDate.Width = 75;
            // 
            // ExitTime
            // 
            this.ExitTime.AppearanceCell.Options.UseTextOptions = true;
            this.ExitTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ExitTime.Caption = "ExitTime";
            this.ExitTime.Name = "ExitTime";
            this.ExitTime.Visible = true;
            // 
            // gbProfitLoss
            // 
            this.gbProfitLoss.AppearanceHeader.Options.UseTextOptions = true;
            this.gbProfitLoss.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbProfitLoss.Caption = "П/У";
            this.gbProfitLoss.Columns.Add(this.ProfitLoss);
            this.gbProfitLoss.Name = "gbProfitLoss";
            this.gbProfitLoss.Width = 75;
            // 
            // ProfitLoss
            // 
            this.ProfitLoss.AppearanceCell.Options.UseTextOptions = true;
            this.ProfitLoss.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ProfitLoss.Caption = "ProfitLoss";
            this.ProfitLoss.Name = "ProfitLoss";
            this.ProfitLoss.Visible = true;
            // 
            // gbProfitLossP
            // 
            this.gbProfitLossP.AppearanceHeader.Options.UseTextOptions = true;
            this.gbProfitLossP.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbProfitLossP.Caption = "П/У, %";
            this.gbProfitLossP.Columns.Add(this.ProfitLossPercent);
            this.gbProfitLossP.Name = "gbProfitLossP";
            this.gbProfitLossP.Width = 75;
            // 
            // ProfitLossPercent
            // 
            this.ProfitLossPercent.AppearanceCell.Options.UseTextOptions = true;
            this.ProfitLossPercent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ProfitLossPercent.Caption = "ProfitLossPercent";
            this.ProfitLossPercent.Name = "ProfitLossPercent";
            this.ProfitLossPercent.Visible = true;
            // 
            // Signal
            // 
            this.Signal.Caption = "Signal";
            this.Signal.Name = "Signal";
            // 
            // SignalID
            // 
            this.SignalID.Caption = "SignalID";
            this.SignalID.Name = "SignalID";
            // 
            // gridBand1
            // 
            this.gridBand1.Caption = "gridBand1";
            this.gridBand1.Name = "gridBand1";
            // 
            // ReportGridTrades
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainGrid);
            this.Name = "ReportGridTrades";
            this.Size = new System.Drawing.Size(674, 254);
            this.Controls.SetChildIndex(this.MainGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.MainGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInner)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal ADGridControl MainGrid;
        internal ADGridView gridViewInner;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn Signal;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ActionName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn OperationSize;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EnterTime;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ExitTime;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ProfitLoss;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn ProfitLossPercent;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SignalID;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbSignal;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbEnterPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbEnterDate;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbExitPrice;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbExitDate;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbProfitLoss;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbProfitLossP;
    }
}
