namespace GUI.Charting
{
    partial class ObjectPropertiesPopup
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
            this.components = new System.ComponentModel.Container();
            this.pccObjectsList = new DevExpress.XtraBars.PopupControlContainer(this.components);
            this.pnlMiddle = new DevExpress.XtraEditors.PanelControl();
            this.tlObjectsList = new DevExpress.XtraTreeList.TreeList();
            this.IsSelected = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.ObjectType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.AreaIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.pnlControls = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.sbApply = new DevExpress.XtraEditors.SimpleButton();
            this.pnlObjectProperties = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.sbCloseList = new DevExpress.XtraEditors.SimpleButton();
            this.chbObjects = new DevExpress.XtraEditors.CheckEdit();
            this.chbIndicators = new DevExpress.XtraEditors.CheckEdit();
            this.chbSecurities = new DevExpress.XtraEditors.CheckEdit();
            this.pnlPropertiesEx = new DevExpress.XtraEditors.PanelControl();
            this.sbProperties = new DevExpress.XtraEditors.SimpleButton();
            this.sbClose = new DevExpress.XtraEditors.SimpleButton();
            this.sbDelete = new DevExpress.XtraEditors.SimpleButton();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.bar3 = new DevExpress.XtraBars.Bar();
            ((System.ComponentModel.ISupportInitialize)(this.pccObjectsList)).BeginInit();
            this.pccObjectsList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMiddle)).BeginInit();
            this.pnlMiddle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tlObjectsList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlControls)).BeginInit();
            this.pnlControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlObjectProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbObjects.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbIndicators.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbSecurities.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPropertiesEx)).BeginInit();
            this.pnlPropertiesEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // pccObjectsList
            // 
            this.pccObjectsList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pccObjectsList.CloseOnLostFocus = false;
            this.pccObjectsList.CloseOnOuterMouseClick = false;
            this.pccObjectsList.Controls.Add(this.pnlMiddle);
            this.pccObjectsList.Controls.Add(this.panelControl1);
            this.pccObjectsList.Controls.Add(this.pnlPropertiesEx);
            this.pccObjectsList.Location = new System.Drawing.Point(5, 5);
            this.pccObjectsList.Manager = this.barManager;
            this.pccObjectsList.Name = "pccObjectsList";
            this.pccObjectsList.Size = new System.Drawing.Size(275, 459);
            this.pccObjectsList.TabIndex = 18;
            this.pccObjectsList.Visible = false;
            this.pccObjectsList.Popup += new System.EventHandler(this.pccObjectsList_Popup);
            // 
            // pnlMiddle
            // 
            this.pnlMiddle.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlMiddle.Controls.Add(this.tlObjectsList);
            this.pnlMiddle.Controls.Add(this.pnlControls);
            this.pnlMiddle.Location = new System.Drawing.Point(0, 25);
            this.pnlMiddle.Name = "pnlMiddle";
            this.pnlMiddle.Size = new System.Drawing.Size(275, 397);
            this.pnlMiddle.TabIndex = 4;
            // 
            // tlObjectsList
            // 
            this.tlObjectsList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.IsSelected,
            this.ObjectType,
            this.AreaIndex});
            this.tlObjectsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlObjectsList.Location = new System.Drawing.Point(0, 0);
            this.tlObjectsList.Name = "tlObjectsList";
            this.tlObjectsList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.tlObjectsList.OptionsView.AutoWidth = false;
            this.tlObjectsList.OptionsView.ShowButtons = false;
            this.tlObjectsList.OptionsView.ShowFocusedFrame = false;
            this.tlObjectsList.OptionsView.ShowIndicator = false;
            this.tlObjectsList.OptionsView.ShowRoot = false;
            this.tlObjectsList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemCheckEdit2});
            this.tlObjectsList.Size = new System.Drawing.Size(195, 397);
            this.tlObjectsList.TabIndex = 3;
            this.tlObjectsList.VertScrollVisibility = DevExpress.XtraTreeList.ScrollVisibility.Always;
            this.tlObjectsList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.tlObjectsList_FocusedNodeChanged);
            this.tlObjectsList.DoubleClick += new System.EventHandler(this.tlObjectsList_DoubleClick);
            // 
            // IsSelected
            // 
            this.IsSelected.ColumnEdit = this.repositoryItemCheckEdit2;
            this.IsSelected.Name = "IsSelected";
            this.IsSelected.OptionsColumn.AllowSize = false;
            this.IsSelected.OptionsColumn.AllowSort = false;
            this.IsSelected.OptionsColumn.FixedWidth = true;
            this.IsSelected.Visible = true;
            this.IsSelected.VisibleIndex = 0;
            this.IsSelected.Width = 22;
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            // 
            // ObjectType
            // 
            this.ObjectType.Caption = "Объект";
            this.ObjectType.FieldName = "ObjectType";
            this.ObjectType.Name = "ObjectType";
            this.ObjectType.OptionsColumn.AllowEdit = false;
            this.ObjectType.OptionsColumn.AllowSize = false;
            this.ObjectType.OptionsColumn.ReadOnly = true;
            this.ObjectType.Visible = true;
            this.ObjectType.VisibleIndex = 1;
            this.ObjectType.Width = 160;
            // 
            // AreaIndex
            // 
            this.AreaIndex.Caption = "Область №";
            this.AreaIndex.FieldName = "AreaIndex";
            this.AreaIndex.Name = "AreaIndex";
            this.AreaIndex.OptionsColumn.AllowEdit = false;
            this.AreaIndex.OptionsColumn.ReadOnly = true;
            this.AreaIndex.Visible = true;
            this.AreaIndex.VisibleIndex = 2;
            this.AreaIndex.Width = 69;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // pnlControls
            // 
            this.pnlControls.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlControls.Controls.Add(this.panelControl2);
            this.pnlControls.Controls.Add(this.pnlObjectProperties);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlControls.Location = new System.Drawing.Point(195, 0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(80, 397);
            this.pnlControls.TabIndex = 5;
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.sbApply);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 362);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(80, 35);
            this.panelControl2.TabIndex = 0;
            // 
            // sbApply
            // 
            this.sbApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sbApply.Enabled = false;
            this.sbApply.Location = new System.Drawing.Point(3, 6);
            this.sbApply.Name = "sbApply";
            this.sbApply.Size = new System.Drawing.Size(70, 23);
            this.sbApply.TabIndex = 3;
            this.sbApply.Text = "Применить";
            this.sbApply.Click += new System.EventHandler(this.sbApply_Click);
            // 
            // pnlObjectProperties
            // 
            this.pnlObjectProperties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlObjectProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlObjectProperties.Location = new System.Drawing.Point(0, 0);
            this.pnlObjectProperties.Name = "pnlObjectProperties";
            this.pnlObjectProperties.Size = new System.Drawing.Size(80, 397);
            this.pnlObjectProperties.TabIndex = 1;
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.sbCloseList);
            this.panelControl1.Controls.Add(this.chbObjects);
            this.panelControl1.Controls.Add(this.chbIndicators);
            this.panelControl1.Controls.Add(this.chbSecurities);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(275, 25);
            this.panelControl1.TabIndex = 1;
            // 
            // sbCloseList
            // 
            this.sbCloseList.Image = global::GUI.ProjectResources.Close;
            this.sbCloseList.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.sbCloseList.Location = new System.Drawing.Point(343, 2);
            this.sbCloseList.Name = "sbCloseList";
            this.sbCloseList.Size = new System.Drawing.Size(20, 20);
            this.sbCloseList.TabIndex = 4;
            this.sbCloseList.Visible = false;
            // 
            // chbObjects
            // 
            this.chbObjects.EditValue = true;
            this.chbObjects.Location = new System.Drawing.Point(191, 3);
            this.chbObjects.Name = "chbObjects";
            this.chbObjects.Properties.Caption = "Объекты";
            this.chbObjects.Size = new System.Drawing.Size(95, 19);
            this.chbObjects.TabIndex = 2;
            this.chbObjects.Tag = "2";
            this.chbObjects.CheckedChanged += new System.EventHandler(this.chbSecurities_CheckedChanged);
            // 
            // chbIndicators
            // 
            this.chbIndicators.EditValue = true;
            this.chbIndicators.Location = new System.Drawing.Point(99, 3);
            this.chbIndicators.Name = "chbIndicators";
            this.chbIndicators.Properties.Caption = "Индикаторы";
            this.chbIndicators.Size = new System.Drawing.Size(95, 19);
            this.chbIndicators.TabIndex = 1;
            this.chbIndicators.Tag = "1";
            this.chbIndicators.CheckedChanged += new System.EventHandler(this.chbSecurities_CheckedChanged);
            // 
            // chbSecurities
            // 
            this.chbSecurities.EditValue = true;
            this.chbSecurities.Location = new System.Drawing.Point(4, 3);
            this.chbSecurities.Name = "chbSecurities";
            this.chbSecurities.Properties.Caption = "Инструменты";
            this.chbSecurities.Size = new System.Drawing.Size(95, 19);
            this.chbSecurities.TabIndex = 0;
            this.chbSecurities.Tag = "0";
            this.chbSecurities.CheckedChanged += new System.EventHandler(this.chbSecurities_CheckedChanged);
            // 
            // pnlPropertiesEx
            // 
            this.pnlPropertiesEx.Controls.Add(this.sbProperties);
            this.pnlPropertiesEx.Controls.Add(this.sbClose);
            this.pnlPropertiesEx.Controls.Add(this.sbDelete);
            this.pnlPropertiesEx.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPropertiesEx.Location = new System.Drawing.Point(0, 422);
            this.pnlPropertiesEx.Name = "pnlPropertiesEx";
            this.pnlPropertiesEx.Size = new System.Drawing.Size(275, 37);
            this.pnlPropertiesEx.TabIndex = 3;
            // 
            // sbProperties
            // 
            this.sbProperties.Location = new System.Drawing.Point(6, 6);
            this.sbProperties.Name = "sbProperties";
            this.sbProperties.Size = new System.Drawing.Size(69, 23);
            this.sbProperties.TabIndex = 0;
            this.sbProperties.Text = "Свойства";
            this.sbProperties.Click += new System.EventHandler(this.sbProperties_Click);
            // 
            // sbClose
            // 
            this.sbClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sbClose.Location = new System.Drawing.Point(198, 6);
            this.sbClose.Name = "sbClose";
            this.sbClose.Size = new System.Drawing.Size(69, 23);
            this.sbClose.TabIndex = 2;
            this.sbClose.Text = "Закрыть";
            this.sbClose.Click += new System.EventHandler(this.sbCloseList_Click);
            // 
            // sbDelete
            // 
            this.sbDelete.Location = new System.Drawing.Point(101, 6);
            this.sbDelete.Name = "sbDelete";
            this.sbDelete.Size = new System.Drawing.Size(69, 23);
            this.sbDelete.TabIndex = 1;
            this.sbDelete.Text = "Удалить";
            this.sbDelete.Click += new System.EventHandler(this.sbDelete_Click);
            // 
            // barManager
            // 
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.barManager.Form = this;
            this.barManager.MainMenu = this.bar2;
            this.barManager.MaxItemId = 0;
            this.barManager.StatusBar = this.bar3;
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Tools";
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            this.bar3.Text = "Status bar";
            // 
            // ObjectPropertiesPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pccObjectsList);
            this.Name = "ObjectPropertiesPopup";
            this.Size = new System.Drawing.Size(385, 469);
            ((System.ComponentModel.ISupportInitialize)(this.pccObjectsList)).EndInit();
            this.pccObjectsList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlMiddle)).EndInit();
            this.pnlMiddle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tlObjectsList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlControls)).EndInit();
            this.pnlControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlObjectProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chbObjects.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbIndicators.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbSecurities.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPropertiesEx)).EndInit();
            this.pnlPropertiesEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.PopupControlContainer pccObjectsList;
        private DevExpress.XtraEditors.PanelControl pnlMiddle;
        private DevExpress.XtraTreeList.TreeList tlObjectsList;
        private DevExpress.XtraEditors.PanelControl pnlControls;
        private DevExpress.XtraEditors.SimpleButton sbClose;
        private DevExpress.XtraEditors.SimpleButton sbDelete;
        private DevExpress.XtraEditors.SimpleButton sbProperties;
        private DevExpress.XtraTreeList.Columns.TreeListColumn IsSelected;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn ObjectType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn AreaIndex;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton sbCloseList;
        private DevExpress.XtraEditors.CheckEdit chbObjects;
        private DevExpress.XtraEditors.CheckEdit chbIndicators;
        private DevExpress.XtraEditors.CheckEdit chbSecurities;
        private DevExpress.XtraEditors.PanelControl pnlPropertiesEx;
        private DevExpress.XtraEditors.SimpleButton sbApply;
        private GUIObjectPropertiesControl ObjectProperties;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl pnlObjectProperties;
    }
}
