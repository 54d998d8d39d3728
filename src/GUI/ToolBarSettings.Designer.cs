namespace GUI
{
    partial class ToolBarSettings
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
            this.adGridControl1 = new ADGridControl();
            this.adGridView1 = new ADGridView();
            this.gridBand1 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.cChecked = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.cName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.cValue = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.cGroupName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.adGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // adGridControl1
            // 
            this.adGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.adGridControl1.Location = new System.Drawing.Point(0, 0);
            this.adGridControl1.MainView = this.adGridView1;
            this.adGridControl1.Name = "adGridControl1";
            this.adGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.adGridControl1.Size = new System.Drawing.Size(237, 246);
            this.adGridControl1.TabIndex = 0;
            this.adGridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.adGridView1});
            // 
            // adGridView1
            // 
            this.adGridView1.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.adGridView1.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.adGridView1.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gridBand1});
            this.adGridView1.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.cChecked,
            this.cGroupName,
            this.cName,
            this.cValue});
            this.adGridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.adGridView1.GridControl = this.adGridControl1;
            this.adGridView1.GroupFormat = "{1}";
            this.adGridView1.MinRowHeightCorrection = 0;
            this.adGridView1.Name = "adGridView1";
            this.adGridView1.OptionsBehavior.Editable = false;
            this.adGridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.adGridView1.OptionsView.ColumnAutoWidth = true;
            this.adGridView1.OptionsView.ShowBands = false;
            this.adGridView1.OptionsView.ShowColumnHeaders = false;
            this.adGridView1.OptionsView.ShowGroupPanel = false;
            this.adGridView1.OptionsView.ShowIndicator = false;
            this.adGridView1.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.adGridView1_RowCellClick);
            // 
            // gridBand1
            // 
            this.gridBand1.Caption = "gridBand1";
            this.gridBand1.Columns.Add(this.cChecked);
            this.gridBand1.Columns.Add(this.cName);
            this.gridBand1.Columns.Add(this.cValue);
            this.gridBand1.Name = "gridBand1";
            this.gridBand1.Width = 794;
            // 
            // cChecked
            // 
            this.cChecked.Caption = "checked";
            this.cChecked.ColumnEdit = this.repositoryItemCheckEdit1;
            this.cChecked.FieldName = "IsChecked";
            this.cChecked.Name = "cChecked";
            this.cChecked.Visible = true;
            this.cChecked.Width = 121;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // cName
            // 
            this.cName.Caption = "name";
            this.cName.FieldName = "Name";
            this.cName.Name = "cName";
            this.cName.Visible = true;
            this.cName.Width = 673;
            // 
            // cValue
            // 
            this.cValue.Caption = "bandedGridColumn3";
            this.cValue.FieldName = "Value";
            this.cValue.Name = "cValue";
            this.cValue.Width = 681;
            // 
            // cGroupName
            // 
            this.cGroupName.Caption = "bandedGridColumn4";
            this.cGroupName.FieldName = "GroupName";
            this.cGroupName.Name = "cGroupName";
            this.cGroupName.Visible = true;
            // 
            // ToolBarSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.adGridControl1);
            this.Name = "ToolBarSettings";
            this.Size = new System.Drawing.Size(237, 246);
            ((System.ComponentModel.ISupportInitialize)(this.adGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ADGridControl adGridControl1;
        private ADGridView adGridView1;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand gridBand1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn cChecked;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn cName;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn cValue;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn cGroupName;
    }
}
