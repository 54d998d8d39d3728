using System;
using DevExpress.XtraEditors;

namespace GUI
{
    partial class NewsControl
    {
        /// <summary>
        /// Variable needed by designer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewsControl));
			this.panelControlNewsDetail = new DevExpress.XtraEditors.PanelControl();
			this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.gridControl = new ADGridControl();
			this.gridView = new ADGridView();
			this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this.DescNewsFlow = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.IdNews = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.IdNewsFlow = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.DtNews = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this.SubjectNews = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			((System.ComponentModel.ISupportInitialize)(this.panelControlNewsDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControlNewsDetail
			// 
			this.panelControlNewsDetail.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControlNewsDetail.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelControlNewsDetail.Location = new System.Drawing.Point(0, 233);
			this.panelControlNewsDetail.Name = "panelControlNewsDetail";
			this.panelControlNewsDetail.Size = new System.Drawing.Size(651, 145);
			this.panelControlNewsDetail.TabIndex = 1;
			// 
			// splitterControl1
			// 
			this.splitterControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterControl1.Location = new System.Drawing.Point(0, 228);
			this.splitterControl1.MinExtra = 100;
			this.splitterControl1.MinSize = 0;
			this.splitterControl1.Name = "splitterControl1";
			this.splitterControl1.Size = new System.Drawing.Size(651, 5);
			this.splitterControl1.TabIndex = 3;
			this.splitterControl1.TabStop = false;
			this.splitterControl1.SplitterMoving += new System.Windows.Forms.SplitterEventHandler(this.splitterControl1_SplitterMoving);
			this.splitterControl1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterControl1_SplitterMoved);
			this.splitterControl1.DoubleClick += new System.EventHandler(this.splitterControl1_DoubleClick);
			// 
			// panelControl1
			// 
			this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControl1.Controls.Add(this.gridControl);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(0, 0);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(651, 228);
			this.panelControl1.TabIndex = 4;
			// 
			// gridControl
			// 
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.Location = new System.Drawing.Point(0, 0);
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.Size = new System.Drawing.Size(651, 228);
			this.gridControl.TabIndex = 1;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
			// 
			// gridView
			// 
			this.gridView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gridView.Appearance.Row.BackColor = System.Drawing.Color.WhiteSmoke;
			this.gridView.Appearance.Row.BackColor2 = System.Drawing.Color.Gainsboro;
			this.gridView.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gridView.Appearance.Row.Options.UseBackColor = true;
			this.gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand1});
			this.gridView.ColumnHeadersActive = false;
			this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.DescNewsFlow,
            this.IdNews,
            this.IdNewsFlow,
            this.DtNews,
            this.SubjectNews});
			this.gridView.GridControl = this.gridControl;
			this.gridView.MinRowHeightCorrection = 0;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
			this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
			this.gridView.OptionsBehavior.Editable = false;
			this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
			this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
			this.gridView.OptionsView.ColumnAutoWidth = true;
			this.gridView.OptionsView.ShowBands = false;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
			this.gridView.OptionsView.ShowIndicator = false;
			this.gridView.ShowHorizontalLine = true;
			this.gridView.StretchBandRows = false;
			this.gridView.RowClick += new DevExpress.XtraGrid.Views.Grid.RowClickEventHandler(this.gridView_RowClick);
			this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
			// 
			// gridBand1
			// 
			this.gridBand1.Caption = "gridBand1";
			this.gridBand1.Columns.Add(this.DescNewsFlow);
			this.gridBand1.Columns.Add(this.IdNews);
			this.gridBand1.Columns.Add(this.IdNewsFlow);
			this.gridBand1.Columns.Add(this.DtNews);
			this.gridBand1.Columns.Add(this.SubjectNews);
			this.gridBand1.Name = "gridBand1";
			this.gridBand1.VisibleIndex = 0;
			this.gridBand1.Width = 729;
			// 
			// DescNewsFlow
			// 
			this.DescNewsFlow.AppearanceCell.Options.UseTextOptions = true;
			this.DescNewsFlow.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.DescNewsFlow.AppearanceHeader.Options.UseTextOptions = true;
			this.DescNewsFlow.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.DescNewsFlow.Caption = "Источник";
			this.DescNewsFlow.FieldName = "DescNewsFlow";
			this.DescNewsFlow.Name = "DescNewsFlow";
			this.DescNewsFlow.Visible = true;
			this.DescNewsFlow.Width = 79;
			// 
			// IdNews
			// 
			this.IdNews.AppearanceCell.Options.UseTextOptions = true;
			this.IdNews.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.IdNews.AppearanceHeader.Options.UseTextOptions = true;
			this.IdNews.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.IdNews.Caption = "IdNews";
			this.IdNews.FieldName = "IdNews";
			this.IdNews.Name = "IdNews";
			this.IdNews.OptionsColumn.ShowInCustomizationForm = false;
			this.IdNews.OptionsColumn.ShowInExpressionEditor = false;
			this.IdNews.OptionsFilter.AllowFilter = false;
			// 
			// IdNewsFlow
			// 
			this.IdNewsFlow.AppearanceCell.Options.UseTextOptions = true;
			this.IdNewsFlow.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.IdNewsFlow.AppearanceHeader.Options.UseTextOptions = true;
			this.IdNewsFlow.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.IdNewsFlow.Caption = "IdNewsFlow";
			this.IdNewsFlow.FieldName = "IdNewsFlow";
			this.IdNewsFlow.Name = "IdNewsFlow";
			this.IdNewsFlow.OptionsColumn.ShowInCustomizationForm = false;
			this.IdNewsFlow.OptionsColumn.ShowInExpressionEditor = false;
			this.IdNewsFlow.OptionsFilter.AllowFilter = false;
			// 
			// DtNews
			// 
			this.DtNews.AppearanceCell.Options.UseTextOptions = true;
			this.DtNews.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.DtNews.AppearanceHeader.Options.UseTextOptions = true;
			this.DtNews.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.DtNews.Caption = "Время";
			this.DtNews.DisplayFormat.FormatString = "HH:mm:ss dd.MM.yy";
			this.DtNews.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			this.DtNews.FieldName = "DtNews";
			this.DtNews.Name = "DtNews";
			this.DtNews.Visible = true;
			this.DtNews.Width = 76;
			// 
			// SubjectNews
			// 
			this.SubjectNews.AppearanceCell.Options.UseTextOptions = true;
			this.SubjectNews.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.SubjectNews.AppearanceHeader.Options.UseTextOptions = true;
			this.SubjectNews.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.SubjectNews.Caption = "Заголовок";
			this.SubjectNews.FieldName = "SubjectNews";
			this.SubjectNews.Name = "SubjectNews";
			this.SubjectNews.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.SubjectNews.Visible = true;
			this.SubjectNews.Width = 574;
			// 
			// NewsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.splitterControl1);
            this.Controls.Add(this.panelControlNewsDetail);
			this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
			this.Name = "NewsControl";
			this.Size = new System.Drawing.Size(651, 378);
			this.Load += new System.EventHandler(this.NewsControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.panelControlNewsDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

    	private SplitterControl splitterControl1;
    	private PanelControl panelControl1;
    	internal ADGridControl gridControl;
    	internal DevExpress.XtraEditors.PanelControl panelControlNewsDetail;
    	internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DescNewsFlow;
    	internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdNews;
    	internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn IdNewsFlow;
    	internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn DtNews;
    	internal DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn SubjectNews;
		internal ADGridView gridView;
		private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
    }
}
