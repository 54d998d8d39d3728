namespace GUI.MAT
{
    partial class MTSParameters
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.tlParameters = new DevExpress.XtraTreeList.TreeList();
            this.tlcolLeft = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcolValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.tlParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlParameters
            // 
            this.tlParameters.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.tlcolLeft,
            this.tlcolValue});
            this.tlParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlParameters.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tlParameters.Location = new System.Drawing.Point(0, 0);
            this.tlParameters.Name = "tlParameters";
            this.tlParameters.BeginUnboundLoad();
            this.tlParameters.AppendNode(new object[] {
            "Входные ряды",
            null}, -1, 6, 6, -1);
            this.tlParameters.AppendNode(new object[] {
            "Параметры",
            null}, -1, 4, 4, -1);
            this.tlParameters.AppendNode(new object[] {
            "Параметры запуска",
            null}, -1, 2, 2, -1);
            this.tlParameters.AppendNode(new object[] {
            null,
            null}, 2);
            this.tlParameters.AppendNode(new object[] {
            null,
            null}, 2);
            this.tlParameters.AppendNode(new object[] {
            null,
            null}, 2);
            this.tlParameters.AppendNode(new object[] {
            "Исполнение сигнала",
            null}, -1);
            this.tlParameters.AppendNode(new object[] {
            "Правила остановки",
            null}, -1);
            this.tlParameters.AppendNode(new object[] {
            "Интервалы работы",
            null}, -1);
            this.tlParameters.AppendNode(new object[] {
            "Метод расчета",
            null}, -1);
            this.tlParameters.EndUnboundLoad();
            this.tlParameters.OptionsBehavior.AllowExpandOnDblClick = false;
            this.tlParameters.OptionsBehavior.Editable = false;
            this.tlParameters.OptionsDragAndDrop.ExpandNodeOnDrag = false;
            this.tlParameters.OptionsFilter.AllowColumnMRUFilterList = false;
            this.tlParameters.OptionsFilter.AllowFilterEditor = false;
            this.tlParameters.OptionsFilter.AllowMRUFilterList = false;
            this.tlParameters.OptionsMenu.EnableColumnMenu = false;
            this.tlParameters.OptionsMenu.EnableFooterMenu = false;
            this.tlParameters.OptionsMenu.ShowAutoFilterRowItem = false;
            this.tlParameters.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.tlParameters.OptionsView.ShowColumns = false;
            this.tlParameters.OptionsView.ShowIndentAsRowStyle = true;
            this.tlParameters.OptionsView.ShowIndicator = false;
            this.tlParameters.Size = new System.Drawing.Size(521, 477);
            this.tlParameters.TabIndex = 2;
            this.tlParameters.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.tlParameters_CustomDrawNodeCell);
            this.tlParameters.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tlParameters_MouseClick);
            this.tlParameters.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tlParameters_MouseMove);
            // 
            // tlcolLeft
            // 
            this.tlcolLeft.MinWidth = 75;
            this.tlcolLeft.Name = "tlcolLeft";
            this.tlcolLeft.OptionsColumn.AllowMove = false;
            this.tlcolLeft.OptionsColumn.AllowSort = false;
            this.tlcolLeft.Visible = true;
            this.tlcolLeft.VisibleIndex = 0;
            // 
            // tlcolValue
            // 
            this.tlcolValue.Caption = "treeListColumn1";
            this.tlcolValue.FieldName = "tlcolValue";
            this.tlcolValue.MinWidth = 75;
            this.tlcolValue.Name = "tlcolValue";
            this.tlcolValue.OptionsColumn.AllowMove = false;
            this.tlcolValue.OptionsColumn.AllowSort = false;
            this.tlcolValue.Visible = true;
            this.tlcolValue.VisibleIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(35, 8);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(366, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Редактирование параметров доступно только когда робот остановлен";
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.EditValue = ProjectResources.info_icon;
            this.pictureEdit1.Location = new System.Drawing.Point(8, 5);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pictureEdit1.Properties.Appearance.Options.UseBackColor = true;
            this.pictureEdit1.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEdit1.Properties.ZoomAccelerationFactor = 1D;
            this.pictureEdit1.Size = new System.Drawing.Size(20, 20);
            this.pictureEdit1.TabIndex = 4;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.labelControl1);
            this.panelControl1.Controls.Add(this.pictureEdit1);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 477);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(521, 30);
            this.panelControl1.TabIndex = 5;
            // 
            // MTSParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlParameters);
            this.Controls.Add(this.panelControl1);
            this.Name = "MTSParameters";
            this.Size = new System.Drawing.Size(521, 507);
            ((System.ComponentModel.ISupportInitialize)(this.tlParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraTreeList.TreeList tlParameters;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcolLeft;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcolValue;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
    }
}
