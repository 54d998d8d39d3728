namespace GUI.MAT.CheckControls
{
    partial class PositionCheckerForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSubAccountName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcTicker = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcInfo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRobotsPosition = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSubAccountPosition = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcResult = new DevExpress.XtraGrid.Columns.GridColumn();
            this.sbClose = new DevExpress.XtraEditors.SimpleButton();
            this.popupContainerControl1 = new DevExpress.XtraEditors.PopupContainerControl();
            this.gridControlRobots = new DevExpress.XtraGrid.GridControl();
            this.gridViewRobots = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcRobotName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRobotPosition = new DevExpress.XtraGrid.Columns.GridColumn();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerControl1)).BeginInit();
            this.popupContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlRobots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewRobots)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(534, 424);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            this.gridControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridControl1_MouseMove);
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSubAccountName,
            this.gcTicker,
            this.gcInfo,
            this.gcRobotsPosition,
            this.gcSubAccountPosition,
            this.gcResult});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.GroupCount = 1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.AutoExpandAllGroups = true;
            this.gridView1.OptionsDetail.EnableMasterViewMode = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            this.gridView1.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcSubAccountName, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gridView1.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView1_CustomDrawCell);
            // 
            // gcSubAccountName
            // 
            this.gcSubAccountName.Caption = "Субсчёт";
            this.gcSubAccountName.FieldName = "SubAccount.Name";
            this.gcSubAccountName.Name = "gcSubAccountName";
            this.gcSubAccountName.OptionsColumn.AllowEdit = false;
            this.gcSubAccountName.OptionsColumn.AllowFocus = false;
            this.gcSubAccountName.OptionsColumn.AllowMove = false;
            this.gcSubAccountName.OptionsColumn.AllowShowHide = false;
            this.gcSubAccountName.OptionsColumn.ReadOnly = true;
            this.gcSubAccountName.Visible = true;
            this.gcSubAccountName.VisibleIndex = 0;
            // 
            // gcTicker
            // 
            this.gcTicker.AppearanceCell.Options.UseTextOptions = true;
            this.gcTicker.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gcTicker.AppearanceHeader.Options.UseTextOptions = true;
            this.gcTicker.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gcTicker.Caption = "Тикер";
            this.gcTicker.FieldName = "Ticker.Name";
            this.gcTicker.Name = "gcTicker";
            this.gcTicker.OptionsColumn.AllowEdit = false;
            this.gcTicker.OptionsColumn.AllowFocus = false;
            this.gcTicker.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcTicker.OptionsColumn.AllowMove = false;
            this.gcTicker.OptionsColumn.AllowShowHide = false;
            this.gcTicker.OptionsColumn.ReadOnly = true;
            this.gcTicker.Visible = true;
            this.gcTicker.VisibleIndex = 0;
            this.gcTicker.Width = 96;
            // 
            // gcInfo
            // 
            this.gcInfo.Name = "gcInfo";
            this.gcInfo.OptionsColumn.AllowEdit = false;
            this.gcInfo.OptionsColumn.AllowFocus = false;
            this.gcInfo.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcInfo.OptionsColumn.AllowIncrementalSearch = false;
            this.gcInfo.OptionsColumn.AllowMove = false;
            this.gcInfo.OptionsColumn.AllowShowHide = false;
            this.gcInfo.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcInfo.OptionsColumn.ReadOnly = true;
            this.gcInfo.OptionsFilter.AllowAutoFilter = false;
            this.gcInfo.OptionsFilter.AllowFilter = false;
            this.gcInfo.Visible = true;
            this.gcInfo.VisibleIndex = 1;
            this.gcInfo.Width = 20;
            // 
            // gcRobotsPosition
            // 
            this.gcRobotsPosition.AppearanceCell.Options.UseTextOptions = true;
            this.gcRobotsPosition.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcRobotsPosition.AppearanceHeader.Options.UseTextOptions = true;
            this.gcRobotsPosition.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcRobotsPosition.Caption = "Позиция по роботам";
            this.gcRobotsPosition.FieldName = "RobotSumPosition";
            this.gcRobotsPosition.Name = "gcRobotsPosition";
            this.gcRobotsPosition.OptionsColumn.AllowEdit = false;
            this.gcRobotsPosition.OptionsColumn.AllowFocus = false;
            this.gcRobotsPosition.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcRobotsPosition.OptionsColumn.AllowIncrementalSearch = false;
            this.gcRobotsPosition.OptionsColumn.AllowMove = false;
            this.gcRobotsPosition.OptionsColumn.AllowShowHide = false;
            this.gcRobotsPosition.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcRobotsPosition.OptionsColumn.ReadOnly = true;
            this.gcRobotsPosition.OptionsFilter.AllowAutoFilter = false;
            this.gcRobotsPosition.OptionsFilter.AllowFilter = false;
            this.gcRobotsPosition.Visible = true;
            this.gcRobotsPosition.VisibleIndex = 2;
            this.gcRobotsPosition.Width = 137;
            // 
            // gcSubAccountPosition
            // 
            this.gcSubAccountPosition.AppearanceCell.Options.UseTextOptions = true;
            this.gcSubAccountPosition.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcSubAccountPosition.AppearanceHeader.Options.UseTextOptions = true;
            this.gcSubAccountPosition.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcSubAccountPosition.Caption = "Позиция по субсчёту";
            this.gcSubAccountPosition.FieldName = "AccountPosition";
            this.gcSubAccountPosition.Name = "gcSubAccountPosition";
            this.gcSubAccountPosition.OptionsColumn.AllowEdit = false;
            this.gcSubAccountPosition.OptionsColumn.AllowFocus = false;
            this.gcSubAccountPosition.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcSubAccountPosition.OptionsColumn.AllowIncrementalSearch = false;
            this.gcSubAccountPosition.OptionsColumn.AllowMove = false;
            this.gcSubAccountPosition.OptionsColumn.AllowShowHide = false;
            this.gcSubAccountPosition.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcSubAccountPosition.OptionsColumn.ReadOnly = true;
            this.gcSubAccountPosition.OptionsFilter.AllowAutoFilter = false;
            this.gcSubAccountPosition.OptionsFilter.AllowFilter = false;
            this.gcSubAccountPosition.Visible = true;
            this.gcSubAccountPosition.VisibleIndex = 3;
            this.gcSubAccountPosition.Width = 137;
            // 
            // gcResult
            // 
            this.gcResult.AppearanceCell.Options.UseTextOptions = true;
            this.gcResult.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcResult.AppearanceHeader.Options.UseTextOptions = true;
            this.gcResult.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gcResult.Caption = "Соответствие";
            this.gcResult.FieldName = "CorrectText";
            this.gcResult.Name = "gcResult";
            this.gcResult.OptionsColumn.AllowEdit = false;
            this.gcResult.OptionsColumn.AllowFocus = false;
            this.gcResult.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcResult.OptionsColumn.AllowMove = false;
            this.gcResult.OptionsColumn.AllowShowHide = false;
            this.gcResult.OptionsColumn.ReadOnly = true;
            this.gcResult.Visible = true;
            this.gcResult.VisibleIndex = 4;
            this.gcResult.Width = 142;
            // 
            // sbClose
            // 
            this.sbClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbClose.Location = new System.Drawing.Point(453, 9);
            this.sbClose.Name = "sbClose";
            this.sbClose.Size = new System.Drawing.Size(75, 23);
            this.sbClose.TabIndex = 1;
            this.sbClose.Text = "Закрыть";
            this.sbClose.Click += new System.EventHandler(this.sbClose_Click);
            // 
            // popupContainerControl1
            // 
            this.popupContainerControl1.Controls.Add(this.gridControlRobots);
            this.popupContainerControl1.Location = new System.Drawing.Point(34, 278);
            this.popupContainerControl1.Name = "popupContainerControl1";
            this.popupContainerControl1.Size = new System.Drawing.Size(290, 128);
            this.popupContainerControl1.TabIndex = 2;
            // 
            // gridControlRobots
            // 
            this.gridControlRobots.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlRobots.Location = new System.Drawing.Point(0, 0);
            this.gridControlRobots.MainView = this.gridViewRobots;
            this.gridControlRobots.Name = "gridControlRobots";
            this.gridControlRobots.Size = new System.Drawing.Size(290, 128);
            this.gridControlRobots.TabIndex = 0;
            this.gridControlRobots.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewRobots});
            // 
            // gridViewRobots
            // 
            this.gridViewRobots.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcRobotName,
            this.gcRobotPosition});
            this.gridViewRobots.GridControl = this.gridControlRobots;
            this.gridViewRobots.Name = "gridViewRobots";
            this.gridViewRobots.OptionsCustomization.AllowGroup = false;
            this.gridViewRobots.OptionsView.ShowGroupPanel = false;
            this.gridViewRobots.OptionsView.ShowIndicator = false;
            // 
            // gcRobotName
            // 
            this.gcRobotName.Caption = "Робот";
            this.gcRobotName.FieldName = "RobotName";
            this.gcRobotName.Name = "gcRobotName";
            this.gcRobotName.OptionsColumn.AllowEdit = false;
            this.gcRobotName.OptionsColumn.AllowFocus = false;
            this.gcRobotName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcRobotName.OptionsColumn.AllowIncrementalSearch = false;
            this.gcRobotName.OptionsColumn.AllowSize = false;
            this.gcRobotName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcRobotName.OptionsFilter.AllowAutoFilter = false;
            this.gcRobotName.OptionsFilter.AllowFilter = false;
            this.gcRobotName.Visible = true;
            this.gcRobotName.VisibleIndex = 0;
            this.gcRobotName.Width = 757;
            // 
            // gcRobotPosition
            // 
            this.gcRobotPosition.AppearanceCell.Options.UseTextOptions = true;
            this.gcRobotPosition.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gcRobotPosition.Caption = "Позиция";
            this.gcRobotPosition.FieldName = "Position";
            this.gcRobotPosition.Name = "gcRobotPosition";
            this.gcRobotPosition.OptionsColumn.AllowEdit = false;
            this.gcRobotPosition.OptionsColumn.AllowFocus = false;
            this.gcRobotPosition.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcRobotPosition.OptionsColumn.AllowIncrementalSearch = false;
            this.gcRobotPosition.OptionsColumn.AllowSize = false;
            this.gcRobotPosition.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcRobotPosition.OptionsFilter.AllowAutoFilter = false;
            this.gcRobotPosition.OptionsFilter.AllowFilter = false;
            this.gcRobotPosition.Visible = true;
            this.gcRobotPosition.VisibleIndex = 1;
            this.gcRobotPosition.Width = 284;
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl1.Location = new System.Drawing.Point(6, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(283, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Внимание! Позиции архивных роботов не учитываются";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.sbClose);
            this.panel1.Controls.Add(this.labelControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 424);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(534, 40);
            this.panel1.TabIndex = 4;
            // 
            // PositionCheckerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.sbClose;
            this.ClientSize = new System.Drawing.Size(534, 464);
            this.Controls.Add(this.popupContainerControl1);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 380);
            this.Name = "PositionCheckerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Соответствие позиции роботов и субсчетов";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerControl1)).EndInit();
            this.popupContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlRobots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewRobots)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gcSubAccountName;
        private DevExpress.XtraGrid.Columns.GridColumn gcTicker;
        private DevExpress.XtraGrid.Columns.GridColumn gcRobotsPosition;
        private DevExpress.XtraGrid.Columns.GridColumn gcSubAccountPosition;
        private DevExpress.XtraEditors.SimpleButton sbClose;
        private DevExpress.XtraGrid.Columns.GridColumn gcInfo;
        private DevExpress.XtraGrid.Columns.GridColumn gcResult;
        private DevExpress.XtraEditors.PopupContainerControl popupContainerControl1;
        private DevExpress.XtraGrid.GridControl gridControlRobots;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewRobots;
        private DevExpress.XtraGrid.Columns.GridColumn gcRobotName;
        private DevExpress.XtraGrid.Columns.GridColumn gcRobotPosition;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private System.Windows.Forms.Panel panel1;
    }
}
