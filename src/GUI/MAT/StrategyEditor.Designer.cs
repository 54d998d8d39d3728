namespace GUI.MAT
{
    partial class StrategyEditor
    {
        private void InitializeComponent()
        {
            DevExpress.XtraEditors.SplitContainerControl _editorSourceCodeSplit;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUI.MAT.StrategyEditor));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.tecScript = new LordaRex.AdScriptEditor();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.bbiRenameCondition = new DevExpress.XtraBars.BarButtonItem();
            this.bbiKillCondition = new DevExpress.XtraBars.BarButtonItem();
            this.bbiCopy = new DevExpress.XtraBars.BarButtonItem();
            this.bbiInsert = new DevExpress.XtraBars.BarButtonItem();
            this.bbiSaveTemplate = new DevExpress.XtraBars.BarButtonItem();
            this.bbiLoadFromTemplate = new DevExpress.XtraBars.BarButtonItem();
            this.lbxMessages = new DevExpress.XtraEditors.ListBoxControl();
            this.ilTreeNodes = new System.Windows.Forms.ImageList();
            this.ilGrids = new System.Windows.Forms.ImageList();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.pmConditions = new DevExpress.XtraBars.PopupMenu();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.sccRight = new DevExpress.XtraEditors.SplitContainerControl();
            this.sbAddSeries = new DevExpress.XtraEditors.SimpleButton();
            this.sbAddParameter = new DevExpress.XtraEditors.SimpleButton();
            this.cbxGroup = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.chkOnCloseBar = new DevExpress.XtraEditors.CheckEdit();
            this.teMTSName = new DevExpress.XtraEditors.TextEdit();
            this.memDescription = new DevExpress.XtraEditors.MemoEdit();
            this.lcDefinition = new DevExpress.XtraEditors.LabelControl();
            this.tcConditions = new DevExpress.XtraTab.XtraTabControl();
            this.tpEnterLong = new DevExpress.XtraTab.XtraTabPage();
            this.pcConditions = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel13 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.gridLookFor = new DevExpress.XtraGrid.GridControl();
            this.gvLookFor = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colCondition = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colConditionEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beChangeCondition = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beRemove = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.sbAddCondition = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.gridWhatToDo = new DevExpress.XtraGrid.GridControl();
            this.gvWhatToDo = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colAction = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colActionEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beChangeAction = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colRemoveAction = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beRemoveAction = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.sbAddAction = new DevExpress.XtraEditors.SimpleButton();
            this.tpNew = new DevExpress.XtraTab.XtraTabPage();
            this.gridParameters = new DevExpress.XtraGrid.GridControl();
            this.gvParameters = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colParamName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colParamType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.icmbxParamType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colParamEqual = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colParamValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.paramValueItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.colParamDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colParamRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beParamRemove = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gridSeries = new DevExpress.XtraGrid.GridControl();
            this.gvSeries = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colSeriesName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSeriesType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.icmbxInputType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.colSeriesTimeframe = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beTimeframe = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colSeriesValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beSeries = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colSeriesRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.beSeriesRemove = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colForTrading = new DevExpress.XtraGrid.Columns.GridColumn();
            this.TimeFramePopup = new GUI.Charting.AdTimeFramePopup();
            this.sbSave = new DevExpress.XtraEditors.SimpleButton();
            this.sbBuild = new DevExpress.XtraEditors.SimpleButton();
            this.ppmTemplates = new DevExpress.XtraBars.PopupMenu();
            this.strategyWizardControl = new DevExpress.XtraWizard.WizardControl();
            this._strategyWelcomeWizardPage = new DevExpress.XtraWizard.WelcomeWizardPage();
            this._existingStrategyPath = new DevExpress.XtraEditors.ComboBoxEdit();
            this._useExistingStrategyCheck = new DevExpress.XtraEditors.CheckEdit();
            this._strategyDescriptionWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lcName = new DevExpress.XtraEditors.LabelControl();
            this._strategyCompletionWizardPage = new DevExpress.XtraWizard.CompletionWizardPage();
            this._strategyAlgorithmWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.tableLayoutPanel15 = new System.Windows.Forms.TableLayoutPanel();
            this._editorTabControl = new DevExpress.XtraTab.XtraTabControl();
            this._editorSourceCodeTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel17 = new System.Windows.Forms.TableLayoutPanel();
            this._editorConstructorTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel14 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel16 = new System.Windows.Forms.TableLayoutPanel();
            this._editingModeChangeButton2 = new DevExpress.XtraEditors.SimpleButton();
            this._unblockCodeButton = new DevExpress.XtraEditors.SimpleButton();
            this._strategyAddChartWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.sbAddIndicator = new DevExpress.XtraEditors.SimpleButton();
            this.gcCommands = new DevExpress.XtraGrid.GridControl();
            this.gvCommands = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcCommandName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDelete = new DevExpress.XtraGrid.Columns.GridColumn();
            _editorSourceCodeSplit = new DevExpress.XtraEditors.SplitContainerControl();
            ((System.ComponentModel.ISupportInitialize)(_editorSourceCodeSplit)).BeginInit();
            _editorSourceCodeSplit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmConditions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccRight)).BeginInit();
            this.sccRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbxGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOnCloseBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teMTSName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memDescription.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tcConditions)).BeginInit();
            this.tcConditions.SuspendLayout();
            this.tpEnterLong.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcConditions)).BeginInit();
            this.pcConditions.SuspendLayout();
            this.tableLayoutPanel13.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvLookFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beChangeCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beRemove)).BeginInit();
            this.tableLayoutPanel10.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridWhatToDo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvWhatToDo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beChangeAction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beRemoveAction)).BeginInit();
            this.tableLayoutPanel12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icmbxParamType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paramValueItemTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beParamRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSeries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSeries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icmbxInputType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beTimeframe)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beSeries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.beSeriesRemove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TimeFramePopup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.strategyWizardControl)).BeginInit();
            this.strategyWizardControl.SuspendLayout();
            this._strategyWelcomeWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._existingStrategyPath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._useExistingStrategyCheck.Properties)).BeginInit();
            this._strategyDescriptionWizardPage.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._strategyAlgorithmWizardPage.SuspendLayout();
            this.tableLayoutPanel15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._editorTabControl)).BeginInit();
            this._editorTabControl.SuspendLayout();
            this._editorSourceCodeTabPage.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel17.SuspendLayout();
            this._editorConstructorTabPage.SuspendLayout();
            this.tableLayoutPanel14.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.tableLayoutPanel16.SuspendLayout();
            this._strategyAddChartWizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcCommands)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCommands)).BeginInit();
            this.SuspendLayout();
            // 
            // _editorSourceCodeSplit
            // 
            _editorSourceCodeSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            _editorSourceCodeSplit.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            _editorSourceCodeSplit.Horizontal = false;
            _editorSourceCodeSplit.Location = new System.Drawing.Point(3, 3);
            _editorSourceCodeSplit.Name = "_editorSourceCodeSplit";
            // 
            // _editorSourceCodeSplit.Panel1
            // 
            _editorSourceCodeSplit.Panel1.Controls.Add(this.tecScript);
            _editorSourceCodeSplit.Panel1.Text = "Panel1";
            // 
            // _editorSourceCodeSplit.Panel2
            // 
            _editorSourceCodeSplit.Panel2.Controls.Add(this.lbxMessages);
            _editorSourceCodeSplit.Panel2.Text = "Panel2";
            _editorSourceCodeSplit.Size = new System.Drawing.Size(777, 394);
            _editorSourceCodeSplit.SplitterPosition = 60;
            _editorSourceCodeSplit.TabIndex = 31;
            _editorSourceCodeSplit.Text = "splitContainerControl2";
            // 
            // tecScript
            // 
            this.tecScript.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;
            this.tecScript.Appearance.Text.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tecScript.Appearance.Text.Options.UseFont = true;
            this.tecScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tecScript.Location = new System.Drawing.Point(0, 0);
            this.tecScript.MenuManager = this.barManager;
            this.tecScript.Name = "tecScript";
            this.tecScript.Options.HorizontalRuler.ShowLeftIndent = false;
            this.tecScript.Options.HorizontalRuler.ShowRightIndent = false;
            this.tecScript.Options.HorizontalRuler.ShowTabs = false;
            this.tecScript.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this.tecScript.Options.VerticalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this.tecScript.Size = new System.Drawing.Size(777, 329);
            this.tecScript.TabIndex = 30;
            this.tecScript.Views.DraftView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.tecScript.Views.PrintLayoutView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.tecScript.Views.SimpleView.AllowDisplayLineNumbers = true;
            this.tecScript.Views.SimpleView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.tecScript.Views.SimpleView.Padding = new System.Windows.Forms.Padding(70, 0, 0, 0);
            this.tecScript.PopupMenuShowing += new DevExpress.XtraRichEdit.PopupMenuShowingEventHandler(this.tecScript_PopupMenuShowing);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControl1);
            this.barManager.DockControls.Add(this.barDockControl2);
            this.barManager.DockControls.Add(this.barDockControl3);
            this.barManager.DockControls.Add(this.barDockControl4);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bbiRenameCondition,
            this.bbiKillCondition,
            this.bbiCopy,
            this.bbiInsert,
            this.bbiSaveTemplate,
            this.bbiLoadFromTemplate});
            this.barManager.MaxItemId = 6;
            // 
            // barDockControl1
            // 
            this.barDockControl1.CausesValidation = false;
            this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControl1.Location = new System.Drawing.Point(0, 0);
            this.barDockControl1.Size = new System.Drawing.Size(789, 0);
            // 
            // barDockControl2
            // 
            this.barDockControl2.CausesValidation = false;
            this.barDockControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControl2.Location = new System.Drawing.Point(0, 574);
            this.barDockControl2.Size = new System.Drawing.Size(789, 0);
            // 
            // barDockControl3
            // 
            this.barDockControl3.CausesValidation = false;
            this.barDockControl3.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControl3.Location = new System.Drawing.Point(0, 0);
            this.barDockControl3.Size = new System.Drawing.Size(0, 574);
            // 
            // barDockControl4
            // 
            this.barDockControl4.CausesValidation = false;
            this.barDockControl4.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControl4.Location = new System.Drawing.Point(789, 0);
            this.barDockControl4.Size = new System.Drawing.Size(0, 574);
            // 
            // bbiRenameCondition
            // 
            this.bbiRenameCondition.Caption = "Переименовать";
            this.bbiRenameCondition.Id = 0;
            this.bbiRenameCondition.Name = "bbiRenameCondition";
            // 
            // bbiKillCondition
            // 
            this.bbiKillCondition.Caption = "Удалить";
            this.bbiKillCondition.Id = 1;
            this.bbiKillCondition.Name = "bbiKillCondition";
            // 
            // bbiCopy
            // 
            this.bbiCopy.Caption = "Копировать";
            this.bbiCopy.Id = 2;
            this.bbiCopy.Name = "bbiCopy";
            this.bbiCopy.ShortcutKeyDisplayString = "Ctrl+C";
            this.bbiCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiCopy_ItemClick);
            // 
            // bbiInsert
            // 
            this.bbiInsert.Caption = "Вставить";
            this.bbiInsert.Id = 3;
            this.bbiInsert.Name = "bbiInsert";
            this.bbiInsert.ShortcutKeyDisplayString = "Ctrl+V";
            this.bbiInsert.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiInsert_ItemClick);
            // 
            // bbiSaveTemplate
            // 
            this.bbiSaveTemplate.Caption = "Сохранить";
            this.bbiSaveTemplate.Id = 4;
            this.bbiSaveTemplate.Name = "bbiSaveTemplate";
            this.bbiSaveTemplate.ShortcutKeyDisplayString = "Ctrl+Shift+S";
            this.bbiSaveTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSaveTemplate_ItemClick);
            // 
            // bbiLoadFromTemplate
            // 
            this.bbiLoadFromTemplate.Caption = "Загрузить";
            this.bbiLoadFromTemplate.Id = 5;
            this.bbiLoadFromTemplate.Name = "bbiLoadFromTemplate";
            this.bbiLoadFromTemplate.ShortcutKeyDisplayString = "Ctrl+Shift+L";
            this.bbiLoadFromTemplate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiLoadFromTemplate_ItemClick);
            // 
            // lbxMessages
            // 
            this.lbxMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbxMessages.Location = new System.Drawing.Point(0, 0);
            this.lbxMessages.Name = "lbxMessages";
            this.lbxMessages.Size = new System.Drawing.Size(777, 60);
            this.lbxMessages.TabIndex = 1;
            // 
            // ilTreeNodes
            // 
            this.ilTreeNodes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeNodes.ImageStream")));
            this.ilTreeNodes.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTreeNodes.Images.SetKeyName(0, "node_root.png");
            this.ilTreeNodes.Images.SetKeyName(1, "node_ads.png");
            this.ilTreeNodes.Images.SetKeyName(2, "node_adl.png");
            this.ilTreeNodes.Images.SetKeyName(3, "node_adl_ok.png");
            this.ilTreeNodes.Images.SetKeyName(4, "node_strategy.png");
            this.ilTreeNodes.Images.SetKeyName(5, "BtnAdd.png");
            this.ilTreeNodes.Images.SetKeyName(6, "Remove.png");
            // 
            // ilGrids
            // 
            this.ilGrids.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilGrids.ImageStream")));
            this.ilGrids.TransparentColor = System.Drawing.Color.Transparent;
            this.ilGrids.Images.SetKeyName(0, "BtnAdd.png");
            this.ilGrids.Images.SetKeyName(1, "Remove.png");
            // 
            // gridView2
            // 
            this.gridView2.Name = "gridView2";
            // 
            // pmConditions
            // 
            this.pmConditions.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiRenameCondition),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiKillCondition)});
            this.pmConditions.Manager = this.barManager;
            this.pmConditions.Name = "pmConditions";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(533, 223);
            this.splitContainerControl1.SplitterPosition = 475;
            this.splitContainerControl1.TabIndex = 2;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // sccRight
            // 
            this.sccRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccRight.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.sccRight.Horizontal = false;
            this.sccRight.Location = new System.Drawing.Point(0, 0);
            this.sccRight.Name = "sccRight";
            this.sccRight.Panel1.Text = "Panel1";
            this.sccRight.Panel2.Text = "Panel2";
            this.sccRight.Size = new System.Drawing.Size(533, 223);
            this.sccRight.SplitterPosition = 118;
            this.sccRight.TabIndex = 5;
            this.sccRight.Text = "splitContainerControl1";
            // 
            // sbAddSeries
            // 
            this.sbAddSeries.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbAddSeries.Enabled = true;
            this.sbAddSeries.Image = ProjectResources.PlusList;
            this.sbAddSeries.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbAddSeries.Location = new System.Drawing.Point(368, 0);
            this.sbAddSeries.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.sbAddSeries.Name = "sbAddSeries";
            this.sbAddSeries.Size = new System.Drawing.Size(20, 18);
            this.sbAddSeries.TabIndex = 24;
            this.sbAddSeries.TabStop = false;
            this.sbAddSeries.Visible = true;
            this.sbAddSeries.Click += new System.EventHandler(this.sbAddSeries_Click);
            // 
            // sbAddParameter
            // 
            this.sbAddParameter.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbAddParameter.Image = ProjectResources.PlusList;
            this.sbAddParameter.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbAddParameter.Location = new System.Drawing.Point(369, 0);
            this.sbAddParameter.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.sbAddParameter.Name = "sbAddParameter";
            this.sbAddParameter.Size = new System.Drawing.Size(20, 18);
            this.sbAddParameter.TabIndex = 21;
            this.sbAddParameter.TabStop = false;
            this.sbAddParameter.Click += new System.EventHandler(this.sbAddParameter_Click);
            // 
            // cbxGroup
            // 
            this.cbxGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbxGroup.Location = new System.Drawing.Point(103, 134);
            this.cbxGroup.MenuManager = this.barManager;
            this.cbxGroup.Name = "cbxGroup";
            this.cbxGroup.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxGroup.Size = new System.Drawing.Size(683, 20);
            this.cbxGroup.TabIndex = 8;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(3, 134);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(74, 13);
            this.labelControl1.TabIndex = 7;
            this.labelControl1.Text = "Тип алгоритма";
            // 
            // chkOnCloseBar
            // 
            this.chkOnCloseBar.Location = new System.Drawing.Point(103, 160);
            this.chkOnCloseBar.MenuManager = this.barManager;
            this.chkOnCloseBar.Name = "chkOnCloseBar";
            this.chkOnCloseBar.Properties.Caption = "Расчет по закрытию бара";
            this.chkOnCloseBar.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.chkOnCloseBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.chkOnCloseBar.Size = new System.Drawing.Size(163, 19);
            this.chkOnCloseBar.TabIndex = 0;
            this.chkOnCloseBar.Visible = false;
            // 
            // teMTSName
            // 
            this.teMTSName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teMTSName.Location = new System.Drawing.Point(103, 3);
            this.teMTSName.Name = "teMTSName";
            this.teMTSName.Properties.Mask.EditMask = ".+";
            this.teMTSName.Properties.Mask.IgnoreMaskBlank = false;
            this.teMTSName.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.teMTSName.Properties.MaxLength = 50;
            this.teMTSName.Size = new System.Drawing.Size(683, 20);
            this.teMTSName.TabIndex = 2;
            // 
            // memDescription
            // 
            this.memDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memDescription.Location = new System.Drawing.Point(103, 29);
            this.memDescription.Name = "memDescription";
            this.memDescription.Size = new System.Drawing.Size(683, 99);
            this.memDescription.TabIndex = 4;
            // 
            // lcDefinition
            // 
            this.lcDefinition.Location = new System.Drawing.Point(3, 29);
            this.lcDefinition.Name = "lcDefinition";
            this.lcDefinition.Size = new System.Drawing.Size(49, 13);
            this.lcDefinition.TabIndex = 3;
            this.lcDefinition.Text = "Описание";
            // 
            // tcConditions
            // 
            this.tcConditions.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InActiveTabPageHeader;
            this.tcConditions.CustomHeaderButtons.AddRange(new DevExpress.XtraTab.Buttons.CustomHeaderButton[] {
            new DevExpress.XtraTab.Buttons.CustomHeaderButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, false, DevExpress.XtraEditors.ImageLocation.MiddleLeft, ((System.Drawing.Image)(resources.GetObject("tcConditions.CustomHeaderButtons"))), serializableAppearanceObject4, "", null, null, true)});
            this.tcConditions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcConditions.HeaderAutoFill = DevExpress.Utils.DefaultBoolean.False;
            this.tcConditions.HeaderButtonsShowMode = DevExpress.XtraTab.TabButtonShowMode.Always;
            this.tcConditions.HeaderOrientation = DevExpress.XtraTab.TabOrientation.Horizontal;
            this.tcConditions.Location = new System.Drawing.Point(0, 0);
            this.tcConditions.Margin = new System.Windows.Forms.Padding(0);
            this.tcConditions.Name = "tcConditions";
            this.tcConditions.SelectedTabPage = this.tpEnterLong;
            this.tcConditions.Size = new System.Drawing.Size(783, 301);
            this.tcConditions.TabIndex = 4;
            this.tcConditions.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpEnterLong,
            this.tpNew});
            this.tcConditions.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.tcConditions_SelectedPageChanged);
            this.tcConditions.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.tcConditions_SelectedPageChanging);
            this.tcConditions.CloseButtonClick += new System.EventHandler(this.tcConditions_CloseButtonClick);
            this.tcConditions.CustomHeaderButtonClick += new DevExpress.XtraTab.ViewInfo.CustomHeaderButtonEventHandler(this.tcConditions_CustomHeaderButtonClick);
            this.tcConditions.DoubleClick += new System.EventHandler(this.tcConditions_DoubleClick);
            // 
            // tpEnterLong
            // 
            this.tpEnterLong.Controls.Add(this.pcConditions);
            this.tpEnterLong.Name = "tpEnterLong";
            this.tpEnterLong.Size = new System.Drawing.Size(777, 270);
            this.tpEnterLong.Text = "ПРАВИЛО 1";
            // 
            // pcConditions
            // 
            this.pcConditions.Controls.Add(this.tableLayoutPanel13);
            this.pcConditions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcConditions.Location = new System.Drawing.Point(0, 0);
            this.pcConditions.Margin = new System.Windows.Forms.Padding(0);
            this.pcConditions.Name = "pcConditions";
            this.pcConditions.Size = new System.Drawing.Size(777, 270);
            this.pcConditions.TabIndex = 1;
            // 
            // tableLayoutPanel13
            // 
            this.tableLayoutPanel13.ColumnCount = 1;
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel13.Controls.Add(this.tableLayoutPanel9, 0, 0);
            this.tableLayoutPanel13.Controls.Add(this.tableLayoutPanel11, 0, 1);
            this.tableLayoutPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel13.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel13.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel13.Name = "tableLayoutPanel13";
            this.tableLayoutPanel13.RowCount = 2;
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel13.Size = new System.Drawing.Size(773, 266);
            this.tableLayoutPanel13.TabIndex = 18;
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 1;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Controls.Add(this.gridLookFor, 0, 1);
            this.tableLayoutPanel9.Controls.Add(this.tableLayoutPanel10, 0, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel9.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 2;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Size = new System.Drawing.Size(773, 159);
            this.tableLayoutPanel9.TabIndex = 16;
            // 
            // gridLookFor
            // 
            this.gridLookFor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLookFor.EmbeddedNavigator.Appearance.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gridLookFor.EmbeddedNavigator.Appearance.Options.UseFont = true;
            this.gridLookFor.EmbeddedNavigator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gridLookFor.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.First.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.First.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.ImageList = this.ilGrids;
            this.gridLookFor.EmbeddedNavigator.Buttons.Last.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Last.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Next.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Next.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.NextPage.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.NextPage.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Prev.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Prev.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.PrevPage.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this.gridLookFor.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridLookFor.EmbeddedNavigator.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(0, 0, true, true, "", 100)});
            this.gridLookFor.EmbeddedNavigator.ShowToolTips = false;
            this.gridLookFor.EmbeddedNavigator.TextStringFormat = "";
            this.gridLookFor.Location = new System.Drawing.Point(0, 21);
            this.gridLookFor.MainView = this.gvLookFor;
            this.gridLookFor.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.gridLookFor.Name = "gridLookFor";
            this.gridLookFor.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.beChangeCondition,
            this.beRemove});
            this.gridLookFor.Size = new System.Drawing.Size(773, 135);
            this.gridLookFor.TabIndex = 10;
            this.gridLookFor.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvLookFor});
            // 
            // gvLookFor
            // 
            this.gvLookFor.ActiveFilterEnabled = false;
            this.gvLookFor.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colCondition,
            this.colConditionEdit,
            this.colRemove});
            this.gvLookFor.GridControl = this.gridLookFor;
            this.gvLookFor.Name = "gvLookFor";
            this.gvLookFor.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvLookFor.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvLookFor.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.gvLookFor.OptionsCustomization.AllowGroup = false;
            this.gvLookFor.OptionsLayout.Columns.AddNewColumns = false;
            this.gvLookFor.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvLookFor.OptionsView.AllowHtmlDrawGroups = false;
            this.gvLookFor.OptionsView.ShowColumnHeaders = false;
            this.gvLookFor.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvLookFor.OptionsView.ShowGroupPanel = false;
            this.gvLookFor.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvLookFor.OptionsView.ShowIndicator = false;
            this.gvLookFor.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvLookFor.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvLookFor.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gvLookFor_PopupMenuShowing);
            // 
            // colCondition
            // 
            this.colCondition.FieldName = "Condition";
            this.colCondition.Name = "colCondition";
            this.colCondition.OptionsColumn.AllowEdit = false;
            this.colCondition.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colCondition.Visible = true;
            this.colCondition.VisibleIndex = 0;
            this.colCondition.Width = 280;
            // 
            // colConditionEdit
            // 
            this.colConditionEdit.ColumnEdit = this.beChangeCondition;
            this.colConditionEdit.MaxWidth = 30;
            this.colConditionEdit.MinWidth = 30;
            this.colConditionEdit.Name = "colConditionEdit";
            this.colConditionEdit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colConditionEdit.Visible = true;
            this.colConditionEdit.VisibleIndex = 1;
            this.colConditionEdit.Width = 30;
            // 
            // beChangeCondition
            // 
            this.beChangeCondition.AutoHeight = false;
            this.beChangeCondition.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beChangeCondition.Name = "beChangeCondition";
            this.beChangeCondition.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beChangeCondition.Click += new System.EventHandler(this.beChangeCondition_Click);
            // 
            // colRemove
            // 
            this.colRemove.ColumnEdit = this.beRemove;
            this.colRemove.MaxWidth = 30;
            this.colRemove.MinWidth = 30;
            this.colRemove.Name = "colRemove";
            this.colRemove.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colRemove.Visible = true;
            this.colRemove.VisibleIndex = 2;
            this.colRemove.Width = 30;
            // 
            // beRemove
            // 
            this.beRemove.AutoHeight = false;
            this.beRemove.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.beRemove.Name = "beRemove";
            this.beRemove.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beRemove.Click += new System.EventHandler(this.beRemove_Click);
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.ColumnCount = 3;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel10.Controls.Add(this.labelControl9, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.sbAddCondition, 2, 0);
            this.tableLayoutPanel10.Controls.Add(this.labelControl4, 0, 0);
            this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel10.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel10.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 1;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel10.Size = new System.Drawing.Size(773, 18);
            this.tableLayoutPanel10.TabIndex = 0;
            // 
            // labelControl9
            // 
            this.labelControl9.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.labelControl9.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelControl9.Location = new System.Drawing.Point(610, 3);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(137, 11);
            this.labelControl9.TabIndex = 31;
            this.labelControl9.Text = "Добавить \"условие\" в Правило";
            // 
            // sbAddCondition
            // 
            this.sbAddCondition.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbAddCondition.Image = ProjectResources.PlusList;
            this.sbAddCondition.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbAddCondition.Location = new System.Drawing.Point(750, 0);
            this.sbAddCondition.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.sbAddCondition.Name = "sbAddCondition";
            this.sbAddCondition.Size = new System.Drawing.Size(20, 18);
            this.sbAddCondition.TabIndex = 11;
            this.sbAddCondition.TabStop = false;
            this.sbAddCondition.Text = "Добавить";
            this.sbAddCondition.Click += new System.EventHandler(this.sbAddCondition_Click);
            // 
            // labelControl4
            // 
            this.labelControl4.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl4.Location = new System.Drawing.Point(3, 3);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(27, 13);
            this.labelControl4.TabIndex = 13;
            this.labelControl4.Text = "ЕСЛИ";
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 1;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Controls.Add(this.gridWhatToDo, 0, 1);
            this.tableLayoutPanel11.Controls.Add(this.tableLayoutPanel12, 0, 0);
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel11.Location = new System.Drawing.Point(0, 159);
            this.tableLayoutPanel11.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 2;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(773, 107);
            this.tableLayoutPanel11.TabIndex = 17;
            // 
            // gridWhatToDo
            // 
            this.gridWhatToDo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridWhatToDo.EmbeddedNavigator.Appearance.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gridWhatToDo.EmbeddedNavigator.Appearance.Options.UseFont = true;
            this.gridWhatToDo.EmbeddedNavigator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.First.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.First.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.ImageList = this.ilGrids;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Last.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Last.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Next.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Next.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.NextPage.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.NextPage.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Prev.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Prev.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.PrevPage.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this.gridWhatToDo.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridWhatToDo.EmbeddedNavigator.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(0, 0, true, true, "", 100)});
            this.gridWhatToDo.EmbeddedNavigator.ShowToolTips = false;
            this.gridWhatToDo.EmbeddedNavigator.TextStringFormat = "";
            this.gridWhatToDo.Location = new System.Drawing.Point(0, 21);
            this.gridWhatToDo.MainView = this.gvWhatToDo;
            this.gridWhatToDo.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.gridWhatToDo.Name = "gridWhatToDo";
            this.gridWhatToDo.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.beChangeAction,
            this.beRemoveAction});
            this.gridWhatToDo.Size = new System.Drawing.Size(773, 83);
            this.gridWhatToDo.TabIndex = 13;
            this.gridWhatToDo.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvWhatToDo});
            // 
            // gvWhatToDo
            // 
            this.gvWhatToDo.ActiveFilterEnabled = false;
            this.gvWhatToDo.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colAction,
            this.colActionEdit,
            this.colRemoveAction});
            this.gvWhatToDo.GridControl = this.gridWhatToDo;
            this.gvWhatToDo.Name = "gvWhatToDo";
            this.gvWhatToDo.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvWhatToDo.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvWhatToDo.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.gvWhatToDo.OptionsCustomization.AllowGroup = false;
            this.gvWhatToDo.OptionsLayout.Columns.AddNewColumns = false;
            this.gvWhatToDo.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvWhatToDo.OptionsView.AllowHtmlDrawGroups = false;
            this.gvWhatToDo.OptionsView.ShowColumnHeaders = false;
            this.gvWhatToDo.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvWhatToDo.OptionsView.ShowGroupPanel = false;
            this.gvWhatToDo.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvWhatToDo.OptionsView.ShowIndicator = false;
            this.gvWhatToDo.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvWhatToDo.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvWhatToDo.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gvWhatToDo_PopupMenuShowing);
            // 
            // colAction
            // 
            this.colAction.FieldName = "Action";
            this.colAction.Name = "colAction";
            this.colAction.OptionsColumn.AllowEdit = false;
            this.colAction.OptionsColumn.AllowFocus = false;
            this.colAction.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colAction.Visible = true;
            this.colAction.VisibleIndex = 0;
            // 
            // colActionEdit
            // 
            this.colActionEdit.ColumnEdit = this.beChangeAction;
            this.colActionEdit.MaxWidth = 30;
            this.colActionEdit.MinWidth = 30;
            this.colActionEdit.Name = "colActionEdit";
            this.colActionEdit.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colActionEdit.Visible = true;
            this.colActionEdit.VisibleIndex = 1;
            this.colActionEdit.Width = 30;
            // 
            // beChangeAction
            // 
            this.beChangeAction.AutoHeight = false;
            this.beChangeAction.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beChangeAction.Name = "beChangeAction";
            this.beChangeAction.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beChangeAction.Click += new System.EventHandler(this.beChangeAction_Click);
            // 
            // colRemoveAction
            // 
            this.colRemoveAction.ColumnEdit = this.beRemoveAction;
            this.colRemoveAction.MaxWidth = 30;
            this.colRemoveAction.MinWidth = 30;
            this.colRemoveAction.Name = "colRemoveAction";
            this.colRemoveAction.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colRemoveAction.Visible = true;
            this.colRemoveAction.VisibleIndex = 2;
            this.colRemoveAction.Width = 30;
            // 
            // beRemoveAction
            // 
            this.beRemoveAction.AutoHeight = false;
            this.beRemoveAction.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.beRemoveAction.Name = "beRemoveAction";
            this.beRemoveAction.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beRemoveAction.Click += new System.EventHandler(this.beRemoveAction_Click);
            // 
            // tableLayoutPanel12
            // 
            this.tableLayoutPanel12.ColumnCount = 3;
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel12.Controls.Add(this.labelControl8, 0, 0);
            this.tableLayoutPanel12.Controls.Add(this.labelControl5, 0, 0);
            this.tableLayoutPanel12.Controls.Add(this.sbAddAction, 2, 0);
            this.tableLayoutPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel12.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel12.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel12.Name = "tableLayoutPanel12";
            this.tableLayoutPanel12.RowCount = 1;
            this.tableLayoutPanel12.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel12.Size = new System.Drawing.Size(773, 18);
            this.tableLayoutPanel12.TabIndex = 0;
            // 
            // labelControl8
            // 
            this.labelControl8.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.labelControl8.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelControl8.Location = new System.Drawing.Point(605, 3);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(142, 11);
            this.labelControl8.TabIndex = 30;
            this.labelControl8.Text = "Добавить \"действие\" в Правило";
            // 
            // labelControl5
            // 
            this.labelControl5.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl5.Location = new System.Drawing.Point(3, 3);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(14, 13);
            this.labelControl5.TabIndex = 16;
            this.labelControl5.Text = "TO";
            // 
            // sbAddAction
            // 
            this.sbAddAction.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbAddAction.Image = ProjectResources.PlusList;
            this.sbAddAction.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.sbAddAction.Location = new System.Drawing.Point(750, 0);
            this.sbAddAction.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.sbAddAction.Name = "sbAddAction";
            this.sbAddAction.Size = new System.Drawing.Size(20, 18);
            this.sbAddAction.TabIndex = 14;
            this.sbAddAction.TabStop = false;
            this.sbAddAction.Click += new System.EventHandler(this.sbAddAction_Click);
            // 
            // tpNew
            // 
            this.tpNew.Image = ProjectResources.PlusList;
            this.tpNew.Name = "tpNew";
            this.tpNew.ShowCloseButton = DevExpress.Utils.DefaultBoolean.False;
            this.tpNew.Size = new System.Drawing.Size(777, 270);
            // 
            // gridParameters
            // 
            this.gridParameters.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridParameters.EmbeddedNavigator.Appearance.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gridParameters.EmbeddedNavigator.Appearance.Options.UseFont = true;
            this.gridParameters.EmbeddedNavigator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gridParameters.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.First.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.First.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.ImageList = this.ilGrids;
            this.gridParameters.EmbeddedNavigator.Buttons.Last.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Last.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Next.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Next.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.NextPage.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.NextPage.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Prev.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Prev.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.PrevPage.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this.gridParameters.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridParameters.EmbeddedNavigator.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(0, 0, true, true, "", 100)});
            this.gridParameters.EmbeddedNavigator.ShowToolTips = false;
            this.gridParameters.EmbeddedNavigator.TextStringFormat = "";
            this.gridParameters.Location = new System.Drawing.Point(3, 23);
            this.gridParameters.MainView = this.gvParameters;
            this.gridParameters.Name = "gridParameters";
            this.gridParameters.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.icmbxParamType,
            this.beParamRemove,
            this.paramValueItemTextEdit});
            this.gridParameters.Size = new System.Drawing.Size(386, 103);
            this.gridParameters.TabIndex = 20;
            this.gridParameters.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvParameters});
            // 
            // gvParameters
            // 
            this.gvParameters.ActiveFilterEnabled = false;
            this.gvParameters.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colParamName,
            this.colParamType,
            this.colParamEqual,
            this.colParamValue,
            this.colParamDescription,
            this.colParamRemove});
            this.gvParameters.GridControl = this.gridParameters;
            this.gvParameters.Name = "gvParameters";
            this.gvParameters.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvParameters.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvParameters.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.gvParameters.OptionsCustomization.AllowGroup = false;
            this.gvParameters.OptionsLayout.Columns.AddNewColumns = false;
            this.gvParameters.OptionsMenu.EnableColumnMenu = false;
            this.gvParameters.OptionsMenu.EnableFooterMenu = false;
            this.gvParameters.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvParameters.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
            this.gvParameters.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gvParameters.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gvParameters.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gvParameters.OptionsMenu.ShowSplitItem = false;
            this.gvParameters.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvParameters.OptionsView.AllowHtmlDrawGroups = false;
            this.gvParameters.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvParameters.OptionsView.ShowGroupPanel = false;
            this.gvParameters.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvParameters.OptionsView.ShowIndicator = false;
            this.gvParameters.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvParameters.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvParameters.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridParameters_CustomDrawCell);
            this.gvParameters.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.inputsOrParameters_CellValueChanging);
            this.gvParameters.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gvParameters_CustomColumnDisplayText);
            // 
            // colParamName
            // 
            this.colParamName.Caption = "Имя";
            this.colParamName.FieldName = "Name";
            this.colParamName.Name = "colParamName";
            this.colParamName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colParamName.OptionsColumn.AllowShowHide = false;
            this.colParamName.OptionsColumn.AllowMove = false;
            this.colParamName.OptionsFilter.AllowAutoFilter = false;
            this.colParamName.OptionsFilter.AllowFilter = false;
            this.colParamName.Visible = true;
            this.colParamName.VisibleIndex = 0;
            this.colParamName.Width = 67;
            // 
            // colParamType
            // 
            this.colParamType.Caption = "Тип";
            this.colParamType.ColumnEdit = this.icmbxParamType;
            this.colParamType.FieldName = "Type";
            this.colParamType.Name = "colParamType";
            this.colParamType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colParamType.OptionsFilter.AllowAutoFilter = false;
            this.colParamType.OptionsFilter.AllowFilter = false;
            this.colParamType.Width = 67;
            // 
            // icmbxParamType
            // 
            this.icmbxParamType.AutoHeight = false;
            this.icmbxParamType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.icmbxParamType.Name = "icmbxParamType";
            // 
            // colParamEqual
            // 
            this.colParamEqual.MaxWidth = 20;
            this.colParamEqual.Name = "colParamEqual";
            this.colParamEqual.OptionsColumn.AllowEdit = false;
            this.colParamEqual.OptionsColumn.AllowFocus = false;
            this.colParamEqual.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.colParamEqual.OptionsColumn.AllowIncrementalSearch = false;
            this.colParamEqual.OptionsColumn.AllowMove = false;
            this.colParamEqual.OptionsColumn.AllowShowHide = false;
            this.colParamEqual.OptionsColumn.AllowSize = false;
            this.colParamEqual.OptionsColumn.FixedWidth = true;
            this.colParamEqual.OptionsColumn.ReadOnly = true;
            this.colParamEqual.OptionsFilter.AllowAutoFilter = false;
            this.colParamEqual.OptionsFilter.AllowFilter = false;
            this.colParamEqual.OptionsFilter.ImmediateUpdateAutoFilter = false;
            this.colParamEqual.Visible = true;
            this.colParamEqual.VisibleIndex = 1;
            this.colParamEqual.Width = 20;
            // 
            // colParamValue
            // 
            this.colParamValue.Caption = "Значение";
            this.colParamValue.ColumnEdit = this.paramValueItemTextEdit;
            this.colParamValue.FieldName = "Value";
            this.colParamValue.Name = "colParamValue";
            this.colParamValue.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colParamValue.OptionsColumn.AllowShowHide = false;
            this.colParamValue.OptionsColumn.AllowMove = false;
            this.colParamValue.OptionsFilter.AllowAutoFilter = false;
            this.colParamValue.OptionsFilter.AllowFilter = false;
            this.colParamValue.Visible = true;
            this.colParamValue.VisibleIndex = 2;
            this.colParamValue.Width = 93;
            // 
            // paramValueItemTextEdit
            // 
            this.paramValueItemTextEdit.AutoHeight = false;
            this.paramValueItemTextEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            this.paramValueItemTextEdit.Name = "paramValueItemTextEdit";
            // 
            // colParamDescription
            // 
            this.colParamDescription.Caption = "Описание";
            this.colParamDescription.FieldName = "Description";
            this.colParamDescription.Name = "colParamDescription";
            this.colParamDescription.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colParamDescription.OptionsColumn.AllowShowHide = false;
            this.colParamDescription.OptionsColumn.AllowMove = false;
            this.colParamDescription.OptionsFilter.AllowAutoFilter = false;
            this.colParamDescription.OptionsFilter.AllowFilter = false;
            this.colParamDescription.Visible = true;
            this.colParamDescription.VisibleIndex = 3;
            this.colParamDescription.Width = 96;
            // 
            // colParamRemove
            // 
            this.colParamRemove.ColumnEdit = this.beParamRemove;
            this.colParamRemove.MaxWidth = 30;
            this.colParamRemove.MinWidth = 30;
            this.colParamRemove.Name = "colParamRemove";
            this.colParamRemove.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.colParamRemove.OptionsColumn.AllowIncrementalSearch = false;
            this.colParamRemove.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.colParamRemove.OptionsColumn.AllowMove = false;
            this.colParamRemove.OptionsColumn.AllowShowHide = false;
            this.colParamRemove.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colParamRemove.OptionsColumn.FixedWidth = true;
            this.colParamRemove.OptionsColumn.ShowInCustomizationForm = false;
            this.colParamRemove.OptionsColumn.ShowInExpressionEditor = false;
            this.colParamRemove.OptionsColumn.TabStop = false;
            this.colParamRemove.OptionsFilter.AllowAutoFilter = false;
            this.colParamRemove.OptionsFilter.AllowFilter = false;
            this.colParamRemove.Visible = true;
            this.colParamRemove.VisibleIndex = 4;
            this.colParamRemove.Width = 30;
            // 
            // beParamRemove
            // 
            this.beParamRemove.AutoHeight = false;
            this.beParamRemove.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.beParamRemove.Name = "beParamRemove";
            this.beParamRemove.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beParamRemove.Click += new System.EventHandler(this.beParamRemove_Click);
            // 
            // gridSeries
            // 
            this.gridSeries.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridSeries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSeries.EmbeddedNavigator.Appearance.Font = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gridSeries.EmbeddedNavigator.Appearance.Options.UseFont = true;
            this.gridSeries.EmbeddedNavigator.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gridSeries.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.First.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.First.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.ImageList = this.ilGrids;
            this.gridSeries.EmbeddedNavigator.Buttons.Last.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Last.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Next.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Next.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.NextPage.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.NextPage.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Prev.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Prev.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.PrevPage.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this.gridSeries.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridSeries.EmbeddedNavigator.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(0, 0, true, true, "", 100)});
            this.gridSeries.EmbeddedNavigator.ShowToolTips = false;
            this.gridSeries.EmbeddedNavigator.TextStringFormat = "";
            this.gridSeries.Location = new System.Drawing.Point(3, 23);
            this.gridSeries.MainView = this.gvSeries;
            this.gridSeries.Name = "gridSeries";
            this.gridSeries.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.icmbxInputType,
            this.beTimeframe,
            this.beSeries,
            this.beSeriesRemove});
            this.gridSeries.Size = new System.Drawing.Size(385, 103);
            this.gridSeries.TabIndex = 23;
            this.gridSeries.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSeries});
            // 
            // gvSeries
            // 
            this.gvSeries.ActiveFilterEnabled = false;
            this.gvSeries.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSeriesName,
            this.colSeriesType,
            this.colSeriesTimeframe,
            this.colSeriesValue,
            this.colSeriesRemove,
            this.colForTrading});
            this.gvSeries.GridControl = this.gridSeries;
            this.gvSeries.Name = "gvSeries";
            this.gvSeries.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvSeries.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.gvSeries.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.gvSeries.OptionsCustomization.AllowColumnMoving = false;
            this.gvSeries.OptionsCustomization.AllowColumnResizing = false;
            this.gvSeries.OptionsCustomization.AllowFilter = false;
            this.gvSeries.OptionsCustomization.AllowGroup = false;
            this.gvSeries.OptionsCustomization.AllowQuickHideColumns = false;
            this.gvSeries.OptionsLayout.Columns.AddNewColumns = false;
            this.gvSeries.OptionsMenu.EnableColumnMenu = false;
            this.gvSeries.OptionsMenu.EnableFooterMenu = false;
            this.gvSeries.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvSeries.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
            this.gvSeries.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gvSeries.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gvSeries.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gvSeries.OptionsMenu.ShowGroupSummaryEditorItem = true;
            this.gvSeries.OptionsMenu.ShowSplitItem = false;
            this.gvSeries.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvSeries.OptionsView.AllowHtmlDrawGroups = false;
            this.gvSeries.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvSeries.OptionsView.ShowGroupPanel = false;
            this.gvSeries.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvSeries.OptionsView.ShowIndicator = false;
            this.gvSeries.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvSeries.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gvSeries.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridSeries_CustomDrawCell);
            this.gvSeries.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.inputsOrParameters_CellValueChanging);
            this.gvSeries.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gvSeries_CustomColumnDisplayText);
            // 
            // colSeriesName
            // 
            this.colSeriesName.Caption = "Имя";
            this.colSeriesName.FieldName = "Name";
            this.colSeriesName.Name = "colSeriesName";
            this.colSeriesName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colSeriesName.OptionsFilter.AllowAutoFilter = false;
            this.colSeriesName.OptionsFilter.AllowFilter = false;
            this.colSeriesName.Visible = true;
            this.colSeriesName.VisibleIndex = 0;
            // 
            // colSeriesType
            // 
            this.colSeriesType.Caption = "Тип";
            this.colSeriesType.ColumnEdit = this.icmbxInputType;
            this.colSeriesType.FieldName = "Type";
            this.colSeriesType.Name = "colSeriesType";
            this.colSeriesType.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colSeriesType.OptionsFilter.AllowAutoFilter = false;
            this.colSeriesType.OptionsFilter.AllowFilter = false;
            // 
            // icmbxInputType
            // 
            this.icmbxInputType.AutoHeight = false;
            this.icmbxInputType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.icmbxInputType.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("OHLC", 11, -1)});
            this.icmbxInputType.Name = "icmbxInputType";
            // 
            // colSeriesTimeframe
            // 
            this.colSeriesTimeframe.Caption = "Таймфрейм";
            this.colSeriesTimeframe.ColumnEdit = this.beTimeframe;
            this.colSeriesTimeframe.FieldName = "Timeframe";
            this.colSeriesTimeframe.Name = "colSeriesTimeframe";
            this.colSeriesTimeframe.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colSeriesTimeframe.OptionsFilter.AllowAutoFilter = false;
            this.colSeriesTimeframe.OptionsFilter.AllowFilter = false;
            this.colSeriesTimeframe.Visible = true;
            this.colSeriesTimeframe.VisibleIndex = 2;
            // 
            // beTimeframe
            // 
            this.beTimeframe.AutoHeight = false;
            this.beTimeframe.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beTimeframe.Name = "beTimeframe";
            this.beTimeframe.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.beTimeframe.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.beTimeframe_ButtonClick);
            // 
            // colSeriesValue
            // 
            this.colSeriesValue.Caption = "Инструмент";
            this.colSeriesValue.ColumnEdit = this.beSeries;
            this.colSeriesValue.FieldName = "Value";
            this.colSeriesValue.Name = "colSeriesValue";
            this.colSeriesValue.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colSeriesValue.OptionsFilter.AllowAutoFilter = false;
            this.colSeriesValue.OptionsFilter.AllowFilter = false;
            this.colSeriesValue.Visible = true;
            this.colSeriesValue.VisibleIndex = 1;
            // 
            // beSeries
            // 
            this.beSeries.AutoHeight = false;
            this.beSeries.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.beSeries.Name = "beSeries";
            this.beSeries.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.beSeries.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.beSeries_ButtonClick);
            // 
            // colSeriesRemove
            // 
            this.colSeriesRemove.ColumnEdit = this.beSeriesRemove;
            this.colSeriesRemove.MaxWidth = 30;
            this.colSeriesRemove.MinWidth = 30;
            this.colSeriesRemove.Name = "colSeriesRemove";
            this.colSeriesRemove.OptionsColumn.TabStop = false;
            this.colSeriesRemove.OptionsFilter.AllowFilter = false;
            this.colSeriesRemove.Visible = true;
            this.colSeriesRemove.VisibleIndex = 4;
            this.colSeriesRemove.Width = 30;
            // 
            // beSeriesRemove
            // 
            this.beSeriesRemove.AutoHeight = false;
            this.beSeriesRemove.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.beSeriesRemove.Name = "beSeriesRemove";
            this.beSeriesRemove.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.beSeriesRemove.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.beSeriesRemove_ButtonClick);
            // 
            // colForTrading
            // 
            this.colForTrading.Caption = "Торговый";
            this.colForTrading.FieldName = "IsForTrading";
            this.colForTrading.Name = "colForTrading";
            this.colForTrading.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.colForTrading.OptionsColumn.AllowIncrementalSearch = false;
            this.colForTrading.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this.colForTrading.OptionsColumn.AllowMove = false;
            this.colForTrading.OptionsColumn.AllowShowHide = false;
            this.colForTrading.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.colForTrading.OptionsColumn.ShowInCustomizationForm = false;
            this.colForTrading.OptionsColumn.ShowInExpressionEditor = false;
            this.colForTrading.OptionsFilter.AllowAutoFilter = false;
            this.colForTrading.OptionsFilter.AllowFilter = false;
            this.colForTrading.Visible = true;
            this.colForTrading.VisibleIndex = 3;
            // 
            // TimeFramePopup
            // 
            this.TimeFramePopup.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.TimeFramePopup.Appearance.Options.UseFont = true;
            this.TimeFramePopup.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.TimeFramePopup.Location = new System.Drawing.Point(390, 204);
            this.TimeFramePopup.Manager = this.barManager;
            this.TimeFramePopup.MultiSelection = false;
            this.TimeFramePopup.Name = "TimeFramePopup";
            this.TimeFramePopup.Size = new System.Drawing.Size(181, 250);
            this.TimeFramePopup.TabIndex = 0;
            this.TimeFramePopup.TimeFrame = int.MinValue;
            this.TimeFramePopup.Visible = false;
            // 
            // sbSave
            // 
            this.sbSave.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbSave.Location = new System.Drawing.Point(394, 3);
            this.sbSave.Name = "sbSave";
            this.sbSave.Size = new System.Drawing.Size(386, 23);
            this.sbSave.TabIndex = 51;
            this.sbSave.Text = "Сохранить";
            this.sbSave.Click += new System.EventHandler(this.sbSave_Click);
            // 
            // sbBuild
            // 
            this.sbBuild.Dock = System.Windows.Forms.DockStyle.Top;
            this.sbBuild.Location = new System.Drawing.Point(3, 3);
            this.sbBuild.Name = "sbBuild";
            this.sbBuild.Size = new System.Drawing.Size(385, 23);
            this.sbBuild.TabIndex = 50;
            this.sbBuild.Text = "Компилировать";
            this.sbBuild.Click += new System.EventHandler(this.sbBuild_Click);
            // 
            // ppmTemplates
            // 
            this.ppmTemplates.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiInsert),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiSaveTemplate),
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiLoadFromTemplate)});
            this.ppmTemplates.Manager = this.barManager;
            this.ppmTemplates.Name = "ppmTemplates";
            // 
            // strategyWizardControl
            // 
            this.strategyWizardControl.AllowPagePadding = false;
            this.strategyWizardControl.Controls.Add(this._strategyWelcomeWizardPage);
            this.strategyWizardControl.Controls.Add(this._strategyDescriptionWizardPage);
            this.strategyWizardControl.Controls.Add(this._strategyCompletionWizardPage);
            this.strategyWizardControl.Controls.Add(this._strategyAlgorithmWizardPage);
            this.strategyWizardControl.Controls.Add(this._strategyAddChartWizardPage);
            this.strategyWizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.strategyWizardControl.FinishText = "Завершить";
            this.strategyWizardControl.Location = new System.Drawing.Point(0, 0);
            this.strategyWizardControl.Margin = new System.Windows.Forms.Padding(0);
            this.strategyWizardControl.Name = "strategyWizardControl";
            this.strategyWizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this._strategyWelcomeWizardPage,
            this._strategyDescriptionWizardPage,
            this._strategyAlgorithmWizardPage,
            this._strategyAddChartWizardPage,
            this._strategyCompletionWizardPage});
            this.strategyWizardControl.Size = new System.Drawing.Size(789, 574);
            this.strategyWizardControl.SelectedPageChanging += new DevExpress.XtraWizard.WizardPageChangingEventHandler(this.strategyWizardControl_SelectedPageChanging);
            this.strategyWizardControl.CancelClick += new System.ComponentModel.CancelEventHandler(this.strategyWizardControl_CancelClick);
            this.strategyWizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this.strategyWizardControl_FinishClick);
            // 
            // _strategyWelcomeWizardPage
            // 
            this._strategyWelcomeWizardPage.Controls.Add(this._existingStrategyPath);
            this._strategyWelcomeWizardPage.Controls.Add(this._useExistingStrategyCheck);
            this._strategyWelcomeWizardPage.Controls.Add(this.TimeFramePopup);
            this._strategyWelcomeWizardPage.IntroductionText = "Мастер поможет Вам создать новую торговую стратегию. Для создания новой стратегии " +
    "можно использовать правила из уже существующей стратегии.";
            this._strategyWelcomeWizardPage.Name = "_strategyWelcomeWizardPage";
            this._strategyWelcomeWizardPage.ProceedText = "Чтобы продолжить, нажмите Далее.";
            this._strategyWelcomeWizardPage.Size = new System.Drawing.Size(604, 457);
            this._strategyWelcomeWizardPage.Text = "Мастер стратегии приветствует Вас!";
            // 
            // _existingStrategyPath
            // 
            this._existingStrategyPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._existingStrategyPath.Enabled = false;
            this._existingStrategyPath.Location = new System.Drawing.Point(16, 119);
            this._existingStrategyPath.MenuManager = this.barManager;
            this._existingStrategyPath.Name = "_existingStrategyPath";
            this._existingStrategyPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._existingStrategyPath.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._existingStrategyPath.Size = new System.Drawing.Size(580, 20);
            this._existingStrategyPath.TabIndex = 1;
            this._existingStrategyPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this._existingStrategyPath_ButtonClick);
            // 
            // _useExistingStrategyCheck
            // 
            this._useExistingStrategyCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._useExistingStrategyCheck.Location = new System.Drawing.Point(14, 94);
            this._useExistingStrategyCheck.MenuManager = this.barManager;
            this._useExistingStrategyCheck.Name = "_useExistingStrategyCheck";
            this._useExistingStrategyCheck.Properties.Caption = "Использовать существующую стратегию";
            this._useExistingStrategyCheck.Size = new System.Drawing.Size(578, 19);
            this._useExistingStrategyCheck.TabIndex = 0;
            this._useExistingStrategyCheck.CheckedChanged += new System.EventHandler(this._useExistingStrategyCheck_CheckedChanged);
            // 
            // _strategyDescriptionWizardPage
            // 
            this._strategyDescriptionWizardPage.Controls.Add(this.tableLayoutPanel1);
            this._strategyDescriptionWizardPage.DescriptionText = "Задайте имя и основные сведения о стратегии, которые помогут в дальнейшем легко о" +
    "тыскать её. ";
            this._strategyDescriptionWizardPage.Name = "_strategyDescriptionWizardPage";
            this._strategyDescriptionWizardPage.Size = new System.Drawing.Size(789, 461);
            this._strategyDescriptionWizardPage.Text = "Описание";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.chkOnCloseBar, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.cbxGroup, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelControl1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lcName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.teMTSName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lcDefinition, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.memDescription, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(789, 461);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lcName
            // 
            this.lcName.Location = new System.Drawing.Point(3, 3);
            this.lcName.Name = "lcName";
            this.lcName.Size = new System.Drawing.Size(74, 13);
            this.lcName.TabIndex = 1;
            this.lcName.Text = "Имя стратегии";
            // 
            // _strategyCompletionWizardPage
            // 
            this._strategyCompletionWizardPage.FinishText = "Новая торговая стратегия успешно скомпилирована и готова к запуску. Рекомендуется " +
    "предварительно ее протестировать.";
            this._strategyCompletionWizardPage.Name = "_strategyCompletionWizardPage";
            this._strategyCompletionWizardPage.ProceedText = "Чтобы закрыть мастер, нажмите Завершить.";
            this._strategyCompletionWizardPage.Size = new System.Drawing.Size(604, 457);
            this._strategyCompletionWizardPage.Text = "Поздравляем!";
            // 
            // _strategyAlgorithmWizardPage
            // 
            this._strategyAlgorithmWizardPage.Controls.Add(this.tableLayoutPanel15);
            this._strategyAlgorithmWizardPage.DescriptionText = "Для каждого \"Правила\" задайте \"Условия\", в которых будут выполняться \"Действия\".";
            this._strategyAlgorithmWizardPage.Name = "_strategyAlgorithmWizardPage";
            this._strategyAlgorithmWizardPage.Size = new System.Drawing.Size(789, 461);
            this._strategyAlgorithmWizardPage.Text = "Алгоритм";
            // 
            // tableLayoutPanel15
            // 
            this.tableLayoutPanel15.ColumnCount = 1;
            this.tableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel15.Controls.Add(this._editorTabControl, 0, 1);
            this.tableLayoutPanel15.Controls.Add(this.tableLayoutPanel16, 0, 0);
            this.tableLayoutPanel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel15.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel15.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel15.Name = "tableLayoutPanel15";
            this.tableLayoutPanel15.RowCount = 2;
            this.tableLayoutPanel15.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel15.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel15.Size = new System.Drawing.Size(789, 461);
            this.tableLayoutPanel15.TabIndex = 29;
            // 
            // _editorTabControl
            // 
            this._editorTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._editorTabControl.Location = new System.Drawing.Point(0, 25);
            this._editorTabControl.Margin = new System.Windows.Forms.Padding(0);
            this._editorTabControl.Name = "_editorTabControl";
            this._editorTabControl.SelectedTabPage = this._editorSourceCodeTabPage;
            this._editorTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this._editorTabControl.Size = new System.Drawing.Size(789, 436);
            this._editorTabControl.TabIndex = 28;
            this._editorTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this._editorConstructorTabPage,
            this._editorSourceCodeTabPage});
            // 
            // _editorSourceCodeTabPage
            // 
            this._editorSourceCodeTabPage.Controls.Add(this.tableLayoutPanel3);
            this._editorSourceCodeTabPage.Name = "_editorSourceCodeTabPage";
            this._editorSourceCodeTabPage.Size = new System.Drawing.Size(783, 430);
            this._editorSourceCodeTabPage.Text = "Исходный код";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(_editorSourceCodeSplit, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel17, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(783, 430);
            this.tableLayoutPanel3.TabIndex = 32;
            // 
            // tableLayoutPanel17
            // 
            this.tableLayoutPanel17.ColumnCount = 2;
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel17.Controls.Add(this.sbSave, 1, 0);
            this.tableLayoutPanel17.Controls.Add(this.sbBuild, 0, 0);
            this.tableLayoutPanel17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel17.Location = new System.Drawing.Point(0, 400);
            this.tableLayoutPanel17.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel17.Name = "tableLayoutPanel17";
            this.tableLayoutPanel17.RowCount = 1;
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel17.Size = new System.Drawing.Size(783, 30);
            this.tableLayoutPanel17.TabIndex = 32;
            // 
            // _editorConstructorTabPage
            // 
            this._editorConstructorTabPage.Controls.Add(this.tableLayoutPanel14);
            this._editorConstructorTabPage.Name = "_editorConstructorTabPage";
            this._editorConstructorTabPage.Size = new System.Drawing.Size(783, 430);
            this._editorConstructorTabPage.Text = "Конструктор";
            // 
            // tableLayoutPanel14
            // 
            this.tableLayoutPanel14.ColumnCount = 1;
            this.tableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel14.Controls.Add(this.tableLayoutPanel4, 0, 1);
            this.tableLayoutPanel14.Controls.Add(this.tcConditions, 0, 0);
            this.tableLayoutPanel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel14.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel14.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel14.Name = "tableLayoutPanel14";
            this.tableLayoutPanel14.RowCount = 2;
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tableLayoutPanel14.Size = new System.Drawing.Size(783, 430);
            this.tableLayoutPanel14.TabIndex = 27;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 301);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(783, 129);
            this.tableLayoutPanel4.TabIndex = 26;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Controls.Add(this.gridSeries, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel7, 0, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 2;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(391, 129);
            this.tableLayoutPanel6.TabIndex = 18;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 3;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.Controls.Add(this.labelControl6, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.labelControl2, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.sbAddSeries, 2, 0);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(391, 20);
            this.tableLayoutPanel7.TabIndex = 24;
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.labelControl6.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelControl6.Location = new System.Drawing.Point(279, 3);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(86, 11);
            this.labelControl6.TabIndex = 29;
            this.labelControl6.Text = "Добавить источник";
            this.labelControl6.Visible = true;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(3, 3);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(100, 13);
            this.labelControl2.TabIndex = 28;
            this.labelControl2.Text = "Источники данных:";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Controls.Add(this.gridParameters, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel8, 0, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(391, 0);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(392, 129);
            this.tableLayoutPanel5.TabIndex = 19;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 3;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.Controls.Add(this.labelControl7, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.labelControl3, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.sbAddParameter, 2, 0);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(392, 20);
            this.tableLayoutPanel8.TabIndex = 0;
            // 
            // labelControl7
            // 
            this.labelControl7.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.labelControl7.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelControl7.Location = new System.Drawing.Point(278, 3);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(88, 11);
            this.labelControl7.TabIndex = 30;
            this.labelControl7.Text = "Добавить параметр";
            // 
            // labelControl3
            // 
            this.labelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl3.Location = new System.Drawing.Point(3, 3);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(61, 13);
            this.labelControl3.TabIndex = 27;
            this.labelControl3.Text = "Параметры:";
            // 
            // tableLayoutPanel16
            // 
            this.tableLayoutPanel16.ColumnCount = 2;
            this.tableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel16.Controls.Add(this._editingModeChangeButton2, 1, 0);
            this.tableLayoutPanel16.Controls.Add(this._unblockCodeButton, 0, 0);
            this.tableLayoutPanel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel16.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel16.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel16.Name = "tableLayoutPanel16";
            this.tableLayoutPanel16.RowCount = 1;
            this.tableLayoutPanel16.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel16.Size = new System.Drawing.Size(789, 25);
            this.tableLayoutPanel16.TabIndex = 30;
            // 
            // _editingModeChangeButton2
            // 
            this._editingModeChangeButton2.AllowFocus = false;
            this._editingModeChangeButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this._editingModeChangeButton2.Location = new System.Drawing.Point(659, 0);
            this._editingModeChangeButton2.Margin = new System.Windows.Forms.Padding(0);
            this._editingModeChangeButton2.Name = "_editingModeChangeButton2";
            this._editingModeChangeButton2.Size = new System.Drawing.Size(130, 25);
            this._editingModeChangeButton2.TabIndex = 31;
            this._editingModeChangeButton2.TabStop = false;
            this._editingModeChangeButton2.Text = "Исходный код";
            this._editingModeChangeButton2.Click += new System.EventHandler(this._editingModeChangeButton_Click);
            // 
            // _unblockCodeButton
            // 
            this._unblockCodeButton.Dock = System.Windows.Forms.DockStyle.Left;
            this._unblockCodeButton.Location = new System.Drawing.Point(0, 0);
            this._unblockCodeButton.Margin = new System.Windows.Forms.Padding(0);
            this._unblockCodeButton.Name = "_unblockCodeButton";
            this._unblockCodeButton.Size = new System.Drawing.Size(141, 25);
            this._unblockCodeButton.TabIndex = 32;
            this._unblockCodeButton.Text = "Разблокировать код";
            this._unblockCodeButton.Visible = false;
            this._unblockCodeButton.Click += new System.EventHandler(this._unblockCodeButton_Click);
            // 
            // _strategyAddChartWizardPage
            // 
            this._strategyAddChartWizardPage.Controls.Add(this.sbAddIndicator);
            this._strategyAddChartWizardPage.Controls.Add(this.gcCommands);
            this._strategyAddChartWizardPage.DescriptionText = "Добавьте индикаторы, которые хотите отобразить на окне графика, ассоциированном c " +
    "диспетчером роботов.";
            this._strategyAddChartWizardPage.Name = "_strategyAddChartWizardPage";
            this._strategyAddChartWizardPage.Size = new System.Drawing.Size(789, 461);
            this._strategyAddChartWizardPage.Text = "Добавление индикаторов для отображения";
            // 
            // sbAddIndicator
            // 
            this.sbAddIndicator.Location = new System.Drawing.Point(7, 325);
            this.sbAddIndicator.Name = "sbAddIndicator";
            this.sbAddIndicator.Size = new System.Drawing.Size(119, 23);
            this.sbAddIndicator.TabIndex = 1;
            this.sbAddIndicator.Text = "Добавить";
            this.sbAddIndicator.Click += new System.EventHandler(this.sbAddIndicator_Click);
            // 
            // gcCommands
            // 
            this.gcCommands.Dock = System.Windows.Forms.DockStyle.Top;
            this.gcCommands.Location = new System.Drawing.Point(0, 0);
            this.gcCommands.MainView = this.gvCommands;
            this.gcCommands.MenuManager = this.barManager;
            this.gcCommands.Name = "gcCommands";
            this.gcCommands.Size = new System.Drawing.Size(789, 319);
            this.gcCommands.TabIndex = 0;
            this.gcCommands.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvCommands});
            // 
            // gvCommands
            // 
            this.gvCommands.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcCommandName,
            this.gcDelete});
            this.gvCommands.GridControl = this.gcCommands;
            this.gvCommands.Name = "gvCommands";
            this.gvCommands.OptionsView.ShowGroupPanel = false;
            this.gvCommands.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gvCommands_RowCellClick);
            this.gvCommands.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gvCommands_CustomColumnDisplayText);
            // 
            // gcCommandName
            // 
            this.gcCommandName.Caption = "Команда отрисовки индикатора";
            this.gcCommandName.FieldName = "Value";
            this.gcCommandName.Name = "gcCommandName";
            this.gcCommandName.OptionsColumn.AllowEdit = false;
            this.gcCommandName.OptionsColumn.ReadOnly = true;
            this.gcCommandName.OptionsFilter.AllowAutoFilter = false;
            this.gcCommandName.OptionsFilter.AllowFilter = false;
            this.gcCommandName.Visible = true;
            this.gcCommandName.VisibleIndex = 0;
            // 
            // gcDelete
            // 
            this.gcDelete.Caption = "gridColumn2";
            this.gcDelete.FieldName = "gcDelete";
            this.gcDelete.Name = "gcDelete";
            this.gcDelete.OptionsColumn.AllowEdit = false;
            this.gcDelete.OptionsColumn.AllowFocus = false;
            this.gcDelete.OptionsColumn.FixedWidth = true;
            this.gcDelete.OptionsColumn.ReadOnly = true;
            this.gcDelete.OptionsColumn.ShowCaption = false;
            this.gcDelete.OptionsFilter.AllowAutoFilter = false;
            this.gcDelete.OptionsFilter.AllowFilter = false;
            this.gcDelete.Visible = true;
            this.gcDelete.VisibleIndex = 1;
            // 
            // StrategyEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Мастер редактирования стратегий";
            this.ClientSize = new System.Drawing.Size(789, 574);
            this.Controls.Add(this.strategyWizardControl);
            this.Controls.Add(this.barDockControl3);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl2);
            this.Controls.Add(this.barDockControl1);
            this.Name = "StrategyEditor";
            this.ShowIcon = false;
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(_editorSourceCodeSplit)).EndInit();
            _editorSourceCodeSplit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pmConditions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccRight)).EndInit();
            this.sccRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbxGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkOnCloseBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teMTSName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memDescription.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tcConditions)).EndInit();
            this.tcConditions.ResumeLayout(false);
            this.tpEnterLong.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcConditions)).EndInit();
            this.pcConditions.ResumeLayout(false);
            this.tableLayoutPanel13.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridLookFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvLookFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beChangeCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beRemove)).EndInit();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            this.tableLayoutPanel11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridWhatToDo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvWhatToDo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beChangeAction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beRemoveAction)).EndInit();
            this.tableLayoutPanel12.ResumeLayout(false);
            this.tableLayoutPanel12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icmbxParamType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paramValueItemTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beParamRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSeries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSeries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icmbxInputType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beTimeframe)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beSeries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.beSeriesRemove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TimeFramePopup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ppmTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.strategyWizardControl)).EndInit();
            this.strategyWizardControl.ResumeLayout(false);
            this._strategyWelcomeWizardPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._existingStrategyPath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._useExistingStrategyCheck.Properties)).EndInit();
            this._strategyDescriptionWizardPage.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._strategyAlgorithmWizardPage.ResumeLayout(false);
            this.tableLayoutPanel15.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._editorTabControl)).EndInit();
            this._editorTabControl.ResumeLayout(false);
            this._editorSourceCodeTabPage.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel17.ResumeLayout(false);
            this._editorConstructorTabPage.ResumeLayout(false);
            this.tableLayoutPanel14.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.tableLayoutPanel16.ResumeLayout(false);
            this._strategyAddChartWizardPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcCommands)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCommands)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
