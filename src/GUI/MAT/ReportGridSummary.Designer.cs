namespace GUI.MAT
{
    partial class ReportGridSummary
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
            this.MainGrid = new GUI.ADGridControl();
            this.gridViewInner = new GUI.ADGridView();
            this.gbLeft = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gbSignal = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.EntityName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbQuantity = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.EntityValue = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbRight = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.EntityBackColor = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.EntityForeColor = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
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
            this.gridViewInner.Appearance.BandPanelBackground.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gridViewInner.Appearance.Empty.BackColor = System.Drawing.Color.Transparent;
            this.gridViewInner.Appearance.FixedLine.BackColor = System.Drawing.Color.Black;
            this.gridViewInner.Appearance.FixedLine.ForeColor = System.Drawing.Color.Black;
            this.gridViewInner.Appearance.FixedLine.Options.UseBackColor = true;
            this.gridViewInner.Appearance.FixedLine.Options.UseForeColor = true;
            this.gridViewInner.Appearance.HorzLine.BackColor = System.Drawing.Color.Silver;
            this.gridViewInner.Appearance.HorzLine.Options.UseBackColor = true;
            this.gridViewInner.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridViewInner.Appearance.Row.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gridViewInner.Appearance.Row.BackColor2 = System.Drawing.Color.LightGray;
            this.gridViewInner.Appearance.Row.ForeColor = System.Drawing.Color.Black;
            this.gridViewInner.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridViewInner.Appearance.Row.Options.UseBackColor = true;
            this.gridViewInner.Appearance.Row.Options.UseForeColor = true;
            this.gridViewInner.Appearance.Row.Options.UseTextOptions = true;
            this.gridViewInner.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.gridViewInner.Appearance.RowSeparator.BackColor = System.Drawing.Color.Black;
            this.gridViewInner.Appearance.RowSeparator.Options.UseBackColor = true;
            this.gridViewInner.Appearance.VertLine.ForeColor = System.Drawing.Color.Black;
            this.gridViewInner.Appearance.VertLine.Options.UseForeColor = true;
            this.gridViewInner.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gbLeft,
            this.gbSignal,
            this.gbQuantity,
            this.gbRight});
            this.gridViewInner.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridViewInner.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.EntityName,
            this.EntityValue,
            this.EntityBackColor,
            this.EntityForeColor});
            this.gridViewInner.FixedLineWidth = 1;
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
            this.gridViewInner.OptionsView.ShowBands = false;
            this.gridViewInner.OptionsView.ShowColumnHeaders = false;
            this.gridViewInner.OptionsView.ShowGroupPanel = false;
            this.gridViewInner.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsView.ShowIndicator = false;
            this.gridViewInner.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.RowSeparatorHeight = 4;
            this.gridViewInner.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridViewInner.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewInner_CustomDrawCell);
            this.gridViewInner.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridViewInner_RowCellStyle);
            // 
            // gbLeft
            // 
            this.gbLeft.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.gbLeft.MinWidth = 70;
            this.gbLeft.Name = "gbLeft";
            this.gbLeft.OptionsBand.AllowHotTrack = false;
            this.gbLeft.OptionsBand.AllowMove = false;
            this.gbLeft.OptionsBand.AllowPress = false;
            this.gbLeft.OptionsBand.AllowSize = false;
            this.gbLeft.OptionsBand.ShowCaption = false;
            // 
            // gbSignal
            // 
            this.gbSignal.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSignal.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gbSignal.Caption = "Сигнал";
            this.gbSignal.Columns.Add(this.EntityName);
            this.gbSignal.Name = "gbSignal";
            this.gbSignal.OptionsBand.ShowCaption = false;
            this.gbSignal.Width = 264;
            // 
            // EntityName
            // 
            this.EntityName.Caption = "EntityName";
            this.EntityName.Name = "EntityName";
            this.EntityName.Visible = true;
            this.EntityName.Width = 264;
            // 
            // gbQuantity
            // 
            this.gbQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.gbQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbQuantity.Caption = "Кол-во";
            this.gbQuantity.Columns.Add(this.EntityValue);
            this.gbQuantity.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Right;
            this.gbQuantity.Name = "gbQuantity";
            this.gbQuantity.OptionsBand.FixedWidth = true;
            this.gbQuantity.OptionsBand.ShowCaption = false;
            this.gbQuantity.Width = 180;
            // 
            // EntityValue
            // 
            this.EntityValue.AppearanceCell.Options.UseTextOptions = true;
            this.EntityValue.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.EntityValue.Caption = "EntityValue";
            this.EntityValue.Name = "EntityValue";
            this.EntityValue.Visible = true;
            this.EntityValue.Width = 180;
            // 
            // gbRight
            // 
            this.gbRight.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Right;
            this.gbRight.Name = "gbRight";
            this.gbRight.OptionsBand.AllowHotTrack = false;
            this.gbRight.OptionsBand.AllowMove = false;
            this.gbRight.OptionsBand.AllowPress = false;
            this.gbRight.OptionsBand.AllowSize = false;
            this.gbRight.OptionsBand.FixedWidth = true;
            this.gbRight.OptionsBand.ShowCaption = false;
            // 
            // EntityBackColor
            // 
            this.EntityBackColor.Caption = "EntityBackColor";
            this.EntityBackColor.Name = "EntityBackColor";
            // 
            // EntityForeColor
            // 
            this.EntityForeColor.Caption = "EntityForeColor";
            this.EntityForeColor.Name = "EntityForeColor";
            // 
            // gridBand1
            // 
            this.gridBand1.Caption = "gridBand1";
            this.gridBand1.Name = "gridBand1";
            // 
            // ReportGridSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainGrid);
            this.Name = "ReportGridSummary";
            this.Size = new System.Drawing.Size(674, 254);
            this.Controls.SetChildIndex(this.MainGrid, 0);
            ((System.ComponentModel.ISupportInitialize)(this.MainGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInner)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal GUI.ADGridControl MainGrid;
        internal ADGridView gridViewInner;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EntityName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EntityValue;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EntityBackColor;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn EntityForeColor;

        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbLeft;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbSignal;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbQuantity;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gbRight;
    }
}
