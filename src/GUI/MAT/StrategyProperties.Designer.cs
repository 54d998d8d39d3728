using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraWizard;

namespace GUI.MAT
{
    public partial class StrategyProperties : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Designer-generated layout; controls are wired between BeginInit/SuspendLayout and
        /// EndInit/ResumeLayout, so new controls must follow that bracketing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
            DevExpress.XtraEditors.LabelControl labelControl2;
            DevExpress.XtraEditors.LabelControl labelControl4;
            DevExpress.XtraEditors.LabelControl labelControl5;
            DevExpress.XtraEditors.LabelControl labelControl6;
            DevExpress.XtraEditors.LabelControl labelControl7;
            DevExpress.XtraEditors.LabelControl labelControl8;
            DevExpress.XtraEditors.LabelControl labelControl9;
            DevExpress.XtraGrid.Columns.GridColumn _parameterOptimizationNameGridColumn;
            DevExpress.XtraGrid.Columns.GridColumn _parameterOptimizationValueGridColumn;
            DevExpress.XtraGrid.Columns.GridColumn _parameterOptimizationDescriptionGridColumn;
            DevExpress.XtraGrid.Columns.GridColumn _parameterOptimizationValueMinGridColumn;
            DevExpress.XtraGrid.Columns.GridColumn _parameterOptimizationValueMaxGridColumn;
            DevExpress.XtraGrid.Columns.GridColumn _parameterOptimizationValueStepGridColumn;
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
            DevExpress.XtraEditors.LabelControl _parameterOptimizationHintLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StrategyProperties));
            this._sourceGridControl = new DevExpress.XtraGrid.GridControl();
            this._sourcesGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this._sourceNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._sourceInstrumentGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._sourceInstrumentButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this._sourceTimeframeGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._sourceTimeframePopupContainerEdit = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this._sourceDescriptionGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._sourceDataFileNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._sourceDatafileButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.strategyParameters1 = new GUI.MAT.StrategyParameters();
            this.ddbGetFromReadyRobots = new DevExpress.XtraEditors.DropDownButton();
            this.popupControlContainer1 = new DevExpress.XtraBars.PopupControlContainer(this.components);
            this.sbHidePopup = new DevExpress.XtraEditors.SimpleButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lbResultDates = new DevExpress.XtraEditors.LabelControl();
            this.gridControlReadyRobots = new DevExpress.XtraGrid.GridControl();
            this.gridViewReadyRobots = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.TradingInput = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Profit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.MaxDrawDown = new DevExpress.XtraGrid.Columns.GridColumn();
            this.TorlafenSigma = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Select = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemHyperLinkEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit();
            this.lbGetReadyRobotsParams = new DevExpress.XtraEditors.LabelControl();
            this.lbPseudonym = new DevExpress.XtraEditors.LabelControl();
            this.tbPseudonym = new DevExpress.XtraEditors.TextEdit();
            this.lbFromReport = new DevExpress.XtraEditors.LabelControl();
            this.sbSelectReport = new DevExpress.XtraEditors.SimpleButton();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            labelControl6 = new DevExpress.XtraEditors.LabelControl();
            labelControl7 = new DevExpress.XtraEditors.LabelControl();
            labelControl8 = new DevExpress.XtraEditors.LabelControl();
            labelControl9 = new DevExpress.XtraEditors.LabelControl();
            _parameterOptimizationNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            _parameterOptimizationValueGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            _parameterOptimizationDescriptionGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            _parameterOptimizationValueMinGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            _parameterOptimizationValueMaxGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            _parameterOptimizationValueStepGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            _parameterOptimizationHintLabel = new DevExpress.XtraEditors.LabelControl();
            this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this._parameterOptimizationGridControl = new DevExpress.XtraGrid.GridControl();
            this._parameterOptimizationGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this._parameterOptimizationEqualSignGridColunm = new DevExpress.XtraGrid.Columns.GridColumn();
            this._parameterOptimizationSelectedGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._parameterOptimizationSelectedCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._positionMaxSizeUnitLabel = new DevExpress.XtraEditors.LabelControl();
            this._positionMinSizeUnitLabel = new DevExpress.XtraEditors.LabelControl();
            this.launchTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.optimizationTabPage = new DevExpress.XtraTab.XtraTabPage();
            this._launchParametersGroup = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl17 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this._strategyRepoCommission = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
            this._strategyCommissionTypeCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this._strategyCommissionSpin = new DevExpress.XtraEditors.SpinEdit();
            this._strategyCommissionLabel = new DevExpress.XtraEditors.LabelControl();
            this._positionPortfolio = new DevExpress.XtraEditors.ComboBoxEdit();
            this._strategyActionModeCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._strategyMaxOrderSlippage = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
            this.lb_ChatMessage = new DevExpress.XtraEditors.LabelControl();
            this.ce_ChatMessage = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
            this._strategyLueReportType = new DevExpress.XtraEditors.LookUpEdit();
            this._testingGroup = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl18 = new DevExpress.XtraEditors.LabelControl();
            this.lbClosePosition = new DevExpress.XtraEditors.LabelControl();
            this._testingStartDateLabel = new DevExpress.XtraEditors.LabelControl();
            this._testingCapitalAmountLabel = new DevExpress.XtraEditors.LabelControl();
            this._testingCommissionSpin = new DevExpress.XtraEditors.SpinEdit();
            this._testingCommissionTypeCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this._testingEndDateLayout = new System.Windows.Forms.TableLayoutPanel();
            this._testingStartDateEdit = new DevExpress.XtraEditors.DateEdit();
            this._testingEndDateEdit = new DevExpress.XtraEditors.DateEdit();
            this._testingHistoryLenghtTypeCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this._testingBarCountLabel = new DevExpress.XtraEditors.LabelControl();
            this._testingBarCountSpin = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
            this._testingCommissionLabel = new DevExpress.XtraEditors.LabelControl();
            this._testingCapitalAmountSpin = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
            this._testingSlippageLabel = new DevExpress.XtraEditors.LabelControl();
            this._testingExecuteSignalTypeCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this._testingSlippageSpin = new DevExpress.XtraEditors.SpinEdit();
            this.ceClosePosition = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this._testingRepoCommission = new DevExpress.XtraEditors.SpinEdit();
            this._testingLueReportType = new DevExpress.XtraEditors.LookUpEdit();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.lbDbAvp = new DevExpress.XtraEditors.LabelControl();
            this._positionAveragePriceSpin = new DevExpress.XtraEditors.SpinEdit();
            this._setCurrentStateCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.labelCurrentPosition = new DevExpress.XtraEditors.LabelControl();
            this._positionCurrentSizeSpin = new DevExpress.XtraEditors.SpinEdit();
            this.labelAveragePrice = new DevExpress.XtraEditors.LabelControl();
            this.lbDbPos = new DevExpress.XtraEditors.LabelControl();
            this._positionGroup = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControlPosition = new DevExpress.XtraTab.XtraTabControl();
            this.tabPageSetStart = new DevExpress.XtraTab.XtraTabPage();
            this.panelSkinTab1 = new DevExpress.XtraEditors.PanelControl();
            this.tabPageSetFromSum = new DevExpress.XtraTab.XtraTabPage();
            this.panelSkinTab2 = new DevExpress.XtraEditors.PanelControl();
            this.labelSetPositionsFromCapital = new System.Windows.Forms.Label();
            this.btnSetPositionFromCapital = new DevExpress.XtraEditors.SimpleButton();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this._positionSizeModeCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this._positionMinSizeSpin = new DevExpress.XtraEditors.SpinEdit();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this._positionMaxSizeSpin = new DevExpress.XtraEditors.SpinEdit();
            this.ceSignalsFromReport = new DevExpress.XtraEditors.CheckEdit();
            this._wizardControl = new DevExpress.XtraWizard.WizardControl();
            this._welcomeWizardPage = new DevExpress.XtraWizard.WelcomeWizardPage();
            this._strategyParamsPage = new DevExpress.XtraWizard.WizardPage();
            this._completionWizardPage = new DevExpress.XtraWizard.CompletionWizardPage();
            this._launchParamsWizardPage = new DevExpress.XtraWizard.WizardPage();
            this._optimizationParametersWizardPage = new DevExpress.XtraWizard.WizardPage();
            this._stopRulesWizardPage = new DevExpress.XtraWizard.WizardPage();
            this._timeIntervalsWizardPage = new DevExpress.XtraWizard.WizardPage();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sourceGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourcesGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourceInstrumentButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourceTimeframePopupContainerEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourceDatafileButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer1)).BeginInit();
            this.popupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlReadyRobots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewReadyRobots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemHyperLinkEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPseudonym.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
            tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._parameterOptimizationGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._parameterOptimizationGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._parameterOptimizationSelectedCheck)).BeginInit();
            this.optimizationTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._launchParametersGroup)).BeginInit();
            this._launchParametersGroup.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._strategyRepoCommission.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._strategyCommissionTypeCombo.Properties)).BeginInit();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._strategyCommissionSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._positionPortfolio.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._strategyActionModeCombo.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._strategyMaxOrderSlippage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ce_ChatMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._strategyLueReportType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingGroup)).BeginInit();
            this._testingGroup.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._testingCommissionSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingCommissionTypeCombo.Properties)).BeginInit();
            this._testingEndDateLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._testingStartDateEdit.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingStartDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingEndDateEdit.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingEndDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingHistoryLenghtTypeCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingBarCountSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingCapitalAmountSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingExecuteSignalTypeCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingSlippageSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceClosePosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingRepoCommission.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingLueReportType.Properties)).BeginInit();
            this.tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._positionAveragePriceSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._setCurrentStateCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._positionCurrentSizeSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._positionGroup)).BeginInit();
            this._positionGroup.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControlPosition)).BeginInit();
            this.tabControlPosition.SuspendLayout();
            this.tabPageSetStart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSkinTab1)).BeginInit();
            this.panelSkinTab1.SuspendLayout();
            this.tabPageSetFromSum.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSkinTab2)).BeginInit();
            this.panelSkinTab2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._positionSizeModeCombo.Properties)).BeginInit();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._positionMinSizeSpin.Properties)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._positionMaxSizeSpin.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSignalsFromReport.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._wizardControl)).BeginInit();
            this._wizardControl.SuspendLayout();
            this._strategyParamsPage.SuspendLayout();
            this._launchParamsWizardPage.SuspendLayout();
            this._optimizationParametersWizardPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 395F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            tableLayoutPanel1.Controls.Add(labelControl2, 0, 1);
            tableLayoutPanel1.Controls.Add(this._sourceGridControl, 0, 3);
            tableLayoutPanel1.Controls.Add(this.strategyParameters1, 0, 4);
            tableLayoutPanel1.Controls.Add(this.ddbGetFromReadyRobots, 2, 1);
            tableLayoutPanel1.Controls.Add(this.lbGetReadyRobotsParams, 1, 1);
            tableLayoutPanel1.Controls.Add(this.lbPseudonym, 0, 0);
            tableLayoutPanel1.Controls.Add(this.tbPseudonym, 1, 0);
            tableLayoutPanel1.Controls.Add(this.lbFromReport, 1, 2);
            tableLayoutPanel1.Controls.Add(this.sbSelectReport, 2, 2);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.Size = new System.Drawing.Size(712, 615);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // labelControl2
            // 
            labelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl2.Location = new System.Drawing.Point(3, 37);
            labelControl2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(201, 25);
            labelControl2.TabIndex = 2;
            labelControl2.Text = "Источники";
            // 
            // _sourceGridControl
            // 
            tableLayoutPanel1.SetColumnSpan(this._sourceGridControl, 3);
            this._sourceGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sourceGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._sourceGridControl.Location = new System.Drawing.Point(3, 103);
            this._sourceGridControl.MainView = this._sourcesGridView;
            this._sourceGridControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._sourceGridControl.MenuManager = this.barManager;
            this._sourceGridControl.Name = "_sourceGridControl";
            this._sourceGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._sourceInstrumentButtonEdit,
            this._sourceTimeframePopupContainerEdit,
            this._sourceDatafileButtonEdit});
            this._sourceGridControl.Size = new System.Drawing.Size(706, 250);
            this._sourceGridControl.TabIndex = 3;
            this._sourceGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._sourcesGridView});
            // 
            // _sourcesGridView
            // 
            this._sourcesGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._sourceNameGridColumn,
            this._sourceInstrumentGridColumn,
            this._sourceTimeframeGridColumn,
            this._sourceDescriptionGridColumn,
            this._sourceDataFileNameGridColumn});
            this._sourcesGridView.GridControl = this._sourceGridControl;
            this._sourcesGridView.Name = "_sourcesGridView";
            this._sourcesGridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
            this._sourcesGridView.OptionsView.ShowGroupPanel = false;
            this._sourcesGridView.OptionsView.ShowIndicator = false;
            this._sourcesGridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this._sourcesGridView_ShowingEditor);
            this._sourcesGridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this._sourcesGridView_CustomColumnDisplayText);
            // 
            // _sourceNameGridColumn
            // 
            this._sourceNameGridColumn.Caption = "Имя";
            this._sourceNameGridColumn.FieldName = "Name";
            this._sourceNameGridColumn.Name = "_sourceNameGridColumn";
            this._sourceNameGridColumn.OptionsColumn.AllowEdit = false;
            this._sourceNameGridColumn.OptionsColumn.AllowFocus = false;
            this._sourceNameGridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._sourceNameGridColumn.OptionsColumn.AllowIncrementalSearch = false;
            this._sourceNameGridColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this._sourceNameGridColumn.OptionsColumn.AllowShowHide = false;
            this._sourceNameGridColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this._sourceNameGridColumn.OptionsFilter.AllowAutoFilter = false;
            this._sourceNameGridColumn.OptionsFilter.AllowFilter = false;
            this._sourceNameGridColumn.Visible = true;
            this._sourceNameGridColumn.VisibleIndex = 0;
            this._sourceNameGridColumn.Width = 105;
            // 
            // _sourceInstrumentGridColumn
            // 
            this._sourceInstrumentGridColumn.Caption = "Инструмент";
            this._sourceInstrumentGridColumn.ColumnEdit = this._sourceInstrumentButtonEdit;
            this._sourceInstrumentGridColumn.FieldName = "Instrument";
            this._sourceInstrumentGridColumn.Name = "_sourceInstrumentGridColumn";
            this._sourceInstrumentGridColumn.OptionsColumn.AllowShowHide = false;
            this._sourceInstrumentGridColumn.Visible = true;
            this._sourceInstrumentGridColumn.VisibleIndex = 1;
            this._sourceInstrumentGridColumn.Width = 121;
            // 
            // _sourceInstrumentButtonEdit
            // 
            this._sourceInstrumentButtonEdit.AllowFocused = false;
            this._sourceInstrumentButtonEdit.AutoHeight = false;
            this._sourceInstrumentButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._sourceInstrumentButtonEdit.Name = "_sourceInstrumentButtonEdit";
            this._sourceInstrumentButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._sourceInstrumentButtonEdit.Click += new System.EventHandler(this._sourceInstrumentButtonEdit_Click);
            // 
            // _sourceTimeframeGridColumn
            // 
            this._sourceTimeframeGridColumn.Caption = "Таймфрейм";
            this._sourceTimeframeGridColumn.ColumnEdit = this._sourceTimeframePopupContainerEdit;
            this._sourceTimeframeGridColumn.FieldName = "TimeFrame";
            this._sourceTimeframeGridColumn.Name = "_sourceTimeframeGridColumn";
            this._sourceTimeframeGridColumn.OptionsColumn.AllowShowHide = false;
            this._sourceTimeframeGridColumn.Visible = true;
            this._sourceTimeframeGridColumn.VisibleIndex = 2;
            this._sourceTimeframeGridColumn.Width = 127;
            // 
            // _sourceTimeframePopupContainerEdit
            // 
            this._sourceTimeframePopupContainerEdit.AutoHeight = false;
            this._sourceTimeframePopupContainerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._sourceTimeframePopupContainerEdit.Name = "_sourceTimeframePopupContainerEdit";
            this._sourceTimeframePopupContainerEdit.QueryPopUp += new System.ComponentModel.CancelEventHandler(this._sourceTimeframePopupContainerEdit_QueryPopUp);
            // 
            // _sourceDescriptionGridColumn
            // 
            this._sourceDescriptionGridColumn.Caption = "Описание";
            this._sourceDescriptionGridColumn.FieldName = "Description";
            this._sourceDescriptionGridColumn.Name = "_sourceDescriptionGridColumn";
            this._sourceDescriptionGridColumn.OptionsColumn.AllowEdit = false;
            this._sourceDescriptionGridColumn.OptionsColumn.AllowFocus = false;
            this._sourceDescriptionGridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._sourceDescriptionGridColumn.OptionsColumn.AllowIncrementalSearch = false;
            this._sourceDescriptionGridColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this._sourceDescriptionGridColumn.OptionsColumn.AllowShowHide = false;
            this._sourceDescriptionGridColumn.OptionsColumn.ReadOnly = true;
            this._sourceDescriptionGridColumn.OptionsFilter.AllowAutoFilter = false;
            this._sourceDescriptionGridColumn.OptionsFilter.AllowFilter = false;
            this._sourceDescriptionGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this._sourceDescriptionGridColumn.OptionsFilter.FilterBySortField = DevExpress.Utils.DefaultBoolean.False;
            this._sourceDescriptionGridColumn.OptionsFilter.ImmediateUpdateAutoFilter = false;
            this._sourceDescriptionGridColumn.Width = 315;
            // 
            // _sourceDataFileNameGridColumn
            // 
            this._sourceDataFileNameGridColumn.Caption = "Файл данных";
            this._sourceDataFileNameGridColumn.ColumnEdit = this._sourceDatafileButtonEdit;
            this._sourceDataFileNameGridColumn.FieldName = "FileName";
            this._sourceDataFileNameGridColumn.Name = "_sourceDataFileNameGridColumn";
            this._sourceDataFileNameGridColumn.OptionsColumn.AllowShowHide = false;
            this._sourceDataFileNameGridColumn.Visible = true;
            this._sourceDataFileNameGridColumn.VisibleIndex = 3;
            this._sourceDataFileNameGridColumn.Width = 245;
            // 
            // _sourceDatafileButtonEdit
            // 
            this._sourceDatafileButtonEdit.AllowFocused = false;
            this._sourceDatafileButtonEdit.AutoHeight = false;
            this._sourceDatafileButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.OpenFile)});
            this._sourceDatafileButtonEdit.Name = "_sourceDatafileButtonEdit";
            this._sourceDatafileButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._sourceDatafileButtonEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this._sourceDatafileButtonEdit_ButtonClick);
            this._sourceDatafileButtonEdit.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this._sourceDatafileButtonEdit_CustomDisplayText);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockWindowTabFont = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.barManager.Form = this;
            this.barManager.MaxItemId = 0;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlTop.Size = new System.Drawing.Size(744, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 789);
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlBottom.Size = new System.Drawing.Size(744, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 789);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(744, 0);
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 789);
            // 
            // strategyParameters1
            // 
            this.strategyParameters1.ADAutoScroll = true;
            this.strategyParameters1.AllowDrop = true;
            this.strategyParameters1.BuyColor = System.Drawing.Color.Lime;
            this.strategyParameters1.ColumnHeadersFontSize = 0D;
            tableLayoutPanel1.SetColumnSpan(this.strategyParameters1, 3);
            this.strategyParameters1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.strategyParameters1.Filter = null;
            this.strategyParameters1.FocusedRowColor = System.Drawing.Color.CornflowerBlue;
            this.strategyParameters1.GridControl = null;
            this.strategyParameters1.gridView = null;
            this.strategyParameters1.HorizontalIndent = 0;
            this.strategyParameters1.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("strategyParameters1.InfoPopus")));
            this.strategyParameters1.InformerBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
            this.strategyParameters1.InformerColumnColor = System.Drawing.Color.Gray;
            this.strategyParameters1.InformerColumnFont = new System.Drawing.Font("Tahoma", 8.25F);
            this.strategyParameters1.InformerRowInterval = 0;
            this.strategyParameters1.InformerValueColor = System.Drawing.Color.Gray;
            this.strategyParameters1.InformerValueFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.strategyParameters1.Location = new System.Drawing.Point(3, 362);
            this.strategyParameters1.MainBuyColor = System.Drawing.Color.LimeGreen;
            this.strategyParameters1.MainFont = "Tahoma";
            this.strategyParameters1.MainFontColor = System.Drawing.Color.White;
            this.strategyParameters1.MainFontSize = 8.25D;
            this.strategyParameters1.MainLossColor = System.Drawing.Color.Crimson;
            this.strategyParameters1.MainProfitColor = System.Drawing.Color.Lime;
            this.strategyParameters1.MainSellColor = System.Drawing.Color.Crimson;
            this.strategyParameters1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.strategyParameters1.MinRowHeightCorrection = 0;
            this.strategyParameters1.Name = "strategyParameters1";
            this.strategyParameters1.OddRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.strategyParameters1.RowColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.strategyParameters1.SellColor = System.Drawing.Color.Red;
            this.strategyParameters1.ShowHorizontalLine = false;
            this.strategyParameters1.Size = new System.Drawing.Size(706, 248);
            this.strategyParameters1.TabIndex = 4;
            this.strategyParameters1.TradingArea = 0;
            this.strategyParameters1.TradingAreaLeft = 0;
            this.strategyParameters1.Type = GUI.FormType.None;
            this.strategyParameters1.UseGradient = false;
            this.strategyParameters1.UseRowColor = true;
            this.strategyParameters1.UseZevra = false;
            // 
            // ddbGetFromReadyRobots
            // 
            this.ddbGetFromReadyRobots.Dock = System.Windows.Forms.DockStyle.Right;
            this.ddbGetFromReadyRobots.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Show;
            this.ddbGetFromReadyRobots.DropDownControl = this.popupControlContainer1;
            this.ddbGetFromReadyRobots.Location = new System.Drawing.Point(623, 37);
            this.ddbGetFromReadyRobots.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ddbGetFromReadyRobots.MenuManager = this.barManager;
            this.ddbGetFromReadyRobots.Name = "ddbGetFromReadyRobots";
            this.ddbGetFromReadyRobots.Size = new System.Drawing.Size(86, 25);
            this.ddbGetFromReadyRobots.TabIndex = 5;
            this.ddbGetFromReadyRobots.Text = "Выбрать";
            // 
            // popupControlContainer1
            // 
            this.popupControlContainer1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.popupControlContainer1.Controls.Add(this.sbHidePopup);
            this.popupControlContainer1.Controls.Add(this.pictureBox1);
            this.popupControlContainer1.Controls.Add(this.lbResultDates);
            this.popupControlContainer1.Controls.Add(this.gridControlReadyRobots);
            this.popupControlContainer1.Location = new System.Drawing.Point(196, 16);
            this.popupControlContainer1.Manager = this.barManager;
            this.popupControlContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.popupControlContainer1.Name = "popupControlContainer1";
            this.popupControlContainer1.Size = new System.Drawing.Size(469, 197);
            this.popupControlContainer1.TabIndex = 11;
            this.popupControlContainer1.Visible = false;
            // 
            // sbHidePopup
            // 
            this.sbHidePopup.Location = new System.Drawing.Point(376, 164);
            this.sbHidePopup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sbHidePopup.Name = "sbHidePopup";
            this.sbHidePopup.Size = new System.Drawing.Size(87, 28);
            this.sbHidePopup.TabIndex = 3;
            this.sbHidePopup.Text = "Отмена";
            this.sbHidePopup.Click += new System.EventHandler(this.sbHidePopup_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::GUI.ProjectResources.info_icon;
            this.pictureBox1.Location = new System.Drawing.Point(8, 167);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 25);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // lbResultDates
            // 
            this.lbResultDates.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lbResultDates.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lbResultDates.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lbResultDates.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbResultDates.Location = new System.Drawing.Point(34, 160);
            this.lbResultDates.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbResultDates.Name = "lbResultDates";
            this.lbResultDates.Size = new System.Drawing.Size(335, 37);
            this.lbResultDates.TabIndex = 2;
            this.lbResultDates.Text = "Результаты тестирования (прибыль и др.) отображены за период с 05.2016 по 05.2017" +
    "";
            // 
            // gridControlReadyRobots
            // 
            this.gridControlReadyRobots.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridControlReadyRobots.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControlReadyRobots.Location = new System.Drawing.Point(0, 0);
            this.gridControlReadyRobots.MainView = this.gridViewReadyRobots;
            this.gridControlReadyRobots.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControlReadyRobots.MenuManager = this.barManager;
            this.gridControlReadyRobots.Name = "gridControlReadyRobots";
            this.gridControlReadyRobots.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemHyperLinkEdit1});
            this.gridControlReadyRobots.Size = new System.Drawing.Size(469, 160);
            this.gridControlReadyRobots.TabIndex = 0;
            this.gridControlReadyRobots.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewReadyRobots});
            // 
            // gridViewReadyRobots
            // 
            this.gridViewReadyRobots.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.TradingInput,
            this.Profit,
            this.MaxDrawDown,
            this.TorlafenSigma,
            this.Select});
            this.gridViewReadyRobots.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.gridViewReadyRobots.GridControl = this.gridControlReadyRobots;
            this.gridViewReadyRobots.Name = "gridViewReadyRobots";
            this.gridViewReadyRobots.OptionsView.ShowGroupPanel = false;
            this.gridViewReadyRobots.OptionsView.ShowIndicator = false;
            this.gridViewReadyRobots.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.gridViewReadyRobots.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridViewReadyRobots_RowCellClick);
            this.gridViewReadyRobots.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.gridViewReadyRobots_CustomColumnDisplayText);
            // 
            // TradingInput
            // 
            this.TradingInput.Caption = "Тикер";
            this.TradingInput.FieldName = "TradingInputStr";
            this.TradingInput.Name = "TradingInput";
            this.TradingInput.OptionsColumn.AllowEdit = false;
            this.TradingInput.OptionsColumn.AllowFocus = false;
            this.TradingInput.OptionsColumn.ReadOnly = true;
            this.TradingInput.Visible = true;
            this.TradingInput.VisibleIndex = 0;
            // 
            // Profit
            // 
            this.Profit.Caption = "Прибыль";
            this.Profit.DisplayFormat.FormatString = "f1";
            this.Profit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.Profit.FieldName = "Profit";
            this.Profit.Name = "Profit";
            this.Profit.OptionsColumn.AllowEdit = false;
            this.Profit.OptionsColumn.AllowFocus = false;
            this.Profit.OptionsColumn.ReadOnly = true;
            this.Profit.Visible = true;
            this.Profit.VisibleIndex = 1;
            this.Profit.Width = 83;
            // 
            // MaxDrawDown
            // 
            this.MaxDrawDown.Caption = "Просадка";
            this.MaxDrawDown.DisplayFormat.FormatString = "f1";
            this.MaxDrawDown.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.MaxDrawDown.FieldName = "MaxDrawDown";
            this.MaxDrawDown.Name = "MaxDrawDown";
            this.MaxDrawDown.OptionsColumn.AllowEdit = false;
            this.MaxDrawDown.OptionsColumn.AllowFocus = false;
            this.MaxDrawDown.OptionsColumn.ReadOnly = true;
            this.MaxDrawDown.Visible = true;
            this.MaxDrawDown.VisibleIndex = 3;
            this.MaxDrawDown.Width = 84;
            // 
            // TorlafenSigma
            // 
            this.TorlafenSigma.Caption = "Прибыль/риск";
            this.TorlafenSigma.DisplayFormat.FormatString = "f1";
            this.TorlafenSigma.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.TorlafenSigma.FieldName = "TorlafenSigma";
            this.TorlafenSigma.Name = "TorlafenSigma";
            this.TorlafenSigma.OptionsColumn.AllowEdit = false;
            this.TorlafenSigma.OptionsColumn.AllowFocus = false;
            this.TorlafenSigma.OptionsColumn.ReadOnly = true;
            this.TorlafenSigma.Visible = true;
            this.TorlafenSigma.VisibleIndex = 2;
            this.TorlafenSigma.Width = 108;
            // 
            // Select
            // 
            this.Select.AppearanceCell.Options.UseTextOptions = true;
            this.Select.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.Select.Name = "Select";
            this.Select.OptionsColumn.AllowEdit = false;
            this.Select.OptionsColumn.AllowFocus = false;
            this.Select.OptionsColumn.ReadOnly = true;
            this.Select.Visible = true;
            this.Select.VisibleIndex = 4;
            this.Select.Width = 33;
            // 
            // repositoryItemHyperLinkEdit1
            // 
            this.repositoryItemHyperLinkEdit1.Appearance.Options.UseTextOptions = true;
            this.repositoryItemHyperLinkEdit1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.repositoryItemHyperLinkEdit1.AutoHeight = false;
            this.repositoryItemHyperLinkEdit1.Name = "repositoryItemHyperLinkEdit1";
            this.repositoryItemHyperLinkEdit1.NullText = ">";
            this.repositoryItemHyperLinkEdit1.SingleClick = true;
            // 
            // lbGetReadyRobotsParams
            // 
            this.lbGetReadyRobotsParams.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.lbGetReadyRobotsParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbGetReadyRobotsParams.Location = new System.Drawing.Point(210, 37);
            this.lbGetReadyRobotsParams.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbGetReadyRobotsParams.Name = "lbGetReadyRobotsParams";
            this.lbGetReadyRobotsParams.Size = new System.Drawing.Size(389, 25);
            this.lbGetReadyRobotsParams.TabIndex = 6;
            this.lbGetReadyRobotsParams.Text = "Лучшие параметры из Рейтинга Роботов";
            // 
            // lbPseudonym
            // 
            this.lbPseudonym.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbPseudonym.Location = new System.Drawing.Point(3, 4);
            this.lbPseudonym.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbPseudonym.Name = "lbPseudonym";
            this.lbPseudonym.Size = new System.Drawing.Size(201, 25);
            this.lbPseudonym.TabIndex = 7;
            this.lbPseudonym.Text = "Название робота";
            this.lbPseudonym.Visible = false;
            // 
            // tbPseudonym
            // 
            this.tbPseudonym.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbPseudonym.Enabled = false;
            this.tbPseudonym.Location = new System.Drawing.Point(210, 4);
            this.tbPseudonym.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbPseudonym.MenuManager = this.barManager;
            this.tbPseudonym.Name = "tbPseudonym";
            this.tbPseudonym.Size = new System.Drawing.Size(389, 22);
            this.tbPseudonym.TabIndex = 8;
            this.tbPseudonym.Visible = false;
            // 
            // lbFromReport
            // 
            this.lbFromReport.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.lbFromReport.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lbFromReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbFromReport.Location = new System.Drawing.Point(210, 70);
            this.lbFromReport.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbFromReport.Name = "lbFromReport";
            this.lbFromReport.Size = new System.Drawing.Size(389, 25);
            this.lbFromReport.TabIndex = 9;
            this.lbFromReport.Text = "Из файла отчета";
            // 
            // sbSelectReport
            // 
            this.sbSelectReport.Dock = System.Windows.Forms.DockStyle.Right;
            this.sbSelectReport.Location = new System.Drawing.Point(623, 70);
            this.sbSelectReport.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.sbSelectReport.Name = "sbSelectReport";
            this.sbSelectReport.Size = new System.Drawing.Size(86, 25);
            this.sbSelectReport.TabIndex = 10;
            this.sbSelectReport.Text = "Выбрать";
            this.sbSelectReport.Click += new System.EventHandler(this.sbSelectReport_Click);
            // 
            // labelControl4
            // 
            labelControl4.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl4.Location = new System.Drawing.Point(3, 4);
            labelControl4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(157, 24);
            labelControl4.TabIndex = 1;
            labelControl4.Text = "Размер позиции";
            // 
            // labelControl5
            // 
            labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl5.Location = new System.Drawing.Point(3, 36);
            labelControl5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new System.Drawing.Size(157, 24);
            labelControl5.TabIndex = 3;
            labelControl5.Text = "Предельная позиция лонг";
            // 
            // labelControl6
            // 
            labelControl6.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            labelControl6.Dock = System.Windows.Forms.DockStyle.Fill;
            labelControl6.Location = new System.Drawing.Point(3, 68);
            labelControl6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new System.Drawing.Size(157, 24);
            labelControl6.TabIndex = 4;
            labelControl6.Text = "Предельная позиция шорт";
            // 
            // labelControl7
            // 
            labelControl7.Location = new System.Drawing.Point(3, 4);
            labelControl7.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl7.Name = "labelControl7";
            labelControl7.Size = new System.Drawing.Size(47, 16);
            labelControl7.TabIndex = 1;
            labelControl7.Text = "Субсчёт";
            // 
            // labelControl8
            // 
            labelControl8.Location = new System.Drawing.Point(3, 34);
            labelControl8.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl8.Name = "labelControl8";
            labelControl8.Size = new System.Drawing.Size(86, 16);
            labelControl8.TabIndex = 3;
            labelControl8.Text = "Режим работы";
            // 
            // labelControl9
            // 
            labelControl9.Location = new System.Drawing.Point(3, 95);
            labelControl9.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            labelControl9.Name = "labelControl9";
            labelControl9.Size = new System.Drawing.Size(169, 16);
            labelControl9.TabIndex = 11;
            labelControl9.Text = "Проскальзывание в ордерах";
            // 
            // _parameterOptimizationNameGridColumn
            // 
            _parameterOptimizationNameGridColumn.Caption = "Имя";
            _parameterOptimizationNameGridColumn.FieldName = "Name";
            _parameterOptimizationNameGridColumn.Name = "_parameterOptimizationNameGridColumn";
            _parameterOptimizationNameGridColumn.OptionsColumn.AllowEdit = false;
            _parameterOptimizationNameGridColumn.OptionsColumn.AllowFocus = false;
            _parameterOptimizationNameGridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationNameGridColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationNameGridColumn.OptionsColumn.AllowShowHide = false;
            _parameterOptimizationNameGridColumn.OptionsColumn.ReadOnly = true;
            _parameterOptimizationNameGridColumn.OptionsColumn.TabStop = false;
            _parameterOptimizationNameGridColumn.OptionsFilter.AllowAutoFilter = false;
            _parameterOptimizationNameGridColumn.OptionsFilter.AllowFilter = false;
            _parameterOptimizationNameGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationNameGridColumn.Visible = true;
            _parameterOptimizationNameGridColumn.VisibleIndex = 1;
            _parameterOptimizationNameGridColumn.Width = 60;
            // 
            // _parameterOptimizationValueGridColumn
            // 
            _parameterOptimizationValueGridColumn.Caption = "Значение";
            _parameterOptimizationValueGridColumn.ColumnEdit = this.repositoryItemSpinEdit1;
            _parameterOptimizationValueGridColumn.FieldName = "Value";
            _parameterOptimizationValueGridColumn.Name = "_parameterOptimizationValueGridColumn";
            _parameterOptimizationValueGridColumn.OptionsColumn.AllowShowHide = false;
            _parameterOptimizationValueGridColumn.OptionsColumn.TabStop = false;
            _parameterOptimizationValueGridColumn.OptionsFilter.AllowAutoFilter = false;
            _parameterOptimizationValueGridColumn.OptionsFilter.AllowFilter = false;
            _parameterOptimizationValueGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationValueGridColumn.Visible = true;
            _parameterOptimizationValueGridColumn.VisibleIndex = 3;
            _parameterOptimizationValueGridColumn.Width = 90;
            // 
            // repositoryItemSpinEdit1
            // 
            this.repositoryItemSpinEdit1.AutoHeight = false;
            this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemSpinEdit1.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            this.repositoryItemSpinEdit1.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemSpinEdit1_EditValueChanging);
            // 
            // _parameterOptimizationDescriptionGridColumn
            // 
            _parameterOptimizationDescriptionGridColumn.Caption = "Описание";
            _parameterOptimizationDescriptionGridColumn.FieldName = "Description";
            _parameterOptimizationDescriptionGridColumn.Name = "_parameterOptimizationDescriptionGridColumn";
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowEdit = false;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowFocus = false;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowIncrementalSearch = false;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowMove = false;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.AllowShowHide = false;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.ReadOnly = true;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.ShowInExpressionEditor = false;
            _parameterOptimizationDescriptionGridColumn.OptionsColumn.TabStop = false;
            _parameterOptimizationDescriptionGridColumn.OptionsFilter.AllowAutoFilter = false;
            _parameterOptimizationDescriptionGridColumn.OptionsFilter.AllowFilter = false;
            _parameterOptimizationDescriptionGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationDescriptionGridColumn.Visible = true;
            _parameterOptimizationDescriptionGridColumn.VisibleIndex = 7;
            _parameterOptimizationDescriptionGridColumn.Width = 228;
            // 
            // _parameterOptimizationValueMinGridColumn
            // 
            _parameterOptimizationValueMinGridColumn.Caption = "Мин.";
            _parameterOptimizationValueMinGridColumn.ColumnEdit = this.repositoryItemSpinEdit1;
            _parameterOptimizationValueMinGridColumn.FieldName = "Minimum";
            _parameterOptimizationValueMinGridColumn.Name = "_parameterOptimizationValueMinGridColumn";
            _parameterOptimizationValueMinGridColumn.OptionsColumn.AllowShowHide = false;
            _parameterOptimizationValueMinGridColumn.OptionsColumn.TabStop = false;
            _parameterOptimizationValueMinGridColumn.OptionsFilter.AllowAutoFilter = false;
            _parameterOptimizationValueMinGridColumn.OptionsFilter.AllowFilter = false;
            _parameterOptimizationValueMinGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationValueMinGridColumn.Visible = true;
            _parameterOptimizationValueMinGridColumn.VisibleIndex = 4;
            // 
            // _parameterOptimizationValueMaxGridColumn
            // 
            _parameterOptimizationValueMaxGridColumn.Caption = "Макс.";
            _parameterOptimizationValueMaxGridColumn.ColumnEdit = this.repositoryItemSpinEdit1;
            _parameterOptimizationValueMaxGridColumn.FieldName = "Maximum";
            _parameterOptimizationValueMaxGridColumn.Name = "_parameterOptimizationValueMaxGridColumn";
            _parameterOptimizationValueMaxGridColumn.OptionsColumn.AllowShowHide = false;
            _parameterOptimizationValueMaxGridColumn.OptionsColumn.TabStop = false;
            _parameterOptimizationValueMaxGridColumn.OptionsFilter.AllowAutoFilter = false;
            _parameterOptimizationValueMaxGridColumn.OptionsFilter.AllowFilter = false;
            _parameterOptimizationValueMaxGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationValueMaxGridColumn.Visible = true;
            _parameterOptimizationValueMaxGridColumn.VisibleIndex = 5;
            // 
            // _parameterOptimizationValueStepGridColumn
            // 
            _parameterOptimizationValueStepGridColumn.Caption = "Шаг";
            _parameterOptimizationValueStepGridColumn.ColumnEdit = this.repositoryItemSpinEdit1;
            _parameterOptimizationValueStepGridColumn.FieldName = "Step";
            _parameterOptimizationValueStepGridColumn.Name = "_parameterOptimizationValueStepGridColumn";
            _parameterOptimizationValueStepGridColumn.OptionsColumn.AllowShowHide = false;
            _parameterOptimizationValueStepGridColumn.OptionsColumn.TabStop = false;
            _parameterOptimizationValueStepGridColumn.OptionsFilter.AllowAutoFilter = false;
            _parameterOptimizationValueStepGridColumn.OptionsFilter.AllowFilter = false;
            _parameterOptimizationValueStepGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            _parameterOptimizationValueStepGridColumn.Visible = true;
            _parameterOptimizationValueStepGridColumn.VisibleIndex = 6;
            // 
            // tableLayoutPanel8
            // 
            tableLayoutPanel8.ColumnCount = 1;
            tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel8.Controls.Add(_parameterOptimizationHintLabel, 0, 0);
            tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel8.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel8.Name = "tableLayoutPanel8";
            tableLayoutPanel8.RowCount = 2;
            tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel8.Size = new System.Drawing.Size(472, 340);
            tableLayoutPanel8.TabIndex = 2;
            // 
            // _parameterOptimizationHintLabel
            // 
            _parameterOptimizationHintLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            _parameterOptimizationHintLabel.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            _parameterOptimizationHintLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            _parameterOptimizationHintLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            _parameterOptimizationHintLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            _parameterOptimizationHintLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _parameterOptimizationHintLabel.Location = new System.Drawing.Point(3, 3);
            _parameterOptimizationHintLabel.Name = "_parameterOptimizationHintLabel";
            _parameterOptimizationHintLabel.Size = new System.Drawing.Size(466, 0);
            _parameterOptimizationHintLabel.TabIndex = 2;
            // 
            // _parameterOptimizationGridControl
            // 
            this._parameterOptimizationGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._parameterOptimizationGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._parameterOptimizationGridControl.Location = new System.Drawing.Point(0, 0);
            this._parameterOptimizationGridControl.MainView = this._parameterOptimizationGridView;
            this._parameterOptimizationGridControl.Margin = new System.Windows.Forms.Padding(0);
            this._parameterOptimizationGridControl.MenuManager = this.barManager;
            this._parameterOptimizationGridControl.Name = "_parameterOptimizationGridControl";
            this._parameterOptimizationGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._parameterOptimizationSelectedCheck,
            this.repositoryItemSpinEdit1,
            this.repositoryItemCheckEdit1});
            this._parameterOptimizationGridControl.Size = new System.Drawing.Size(712, 615);
            this._parameterOptimizationGridControl.TabIndex = 1;
            this._parameterOptimizationGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._parameterOptimizationGridView});
            // 
            // _parameterOptimizationGridView
            // 
            this._parameterOptimizationGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            _parameterOptimizationNameGridColumn,
            this._parameterOptimizationEqualSignGridColunm,
            _parameterOptimizationValueGridColumn,
            _parameterOptimizationDescriptionGridColumn,
            _parameterOptimizationValueMinGridColumn,
            _parameterOptimizationValueMaxGridColumn,
            _parameterOptimizationValueStepGridColumn,
            this._parameterOptimizationSelectedGridColumn});
            this._parameterOptimizationGridView.GridControl = this._parameterOptimizationGridControl;
            this._parameterOptimizationGridView.Name = "_parameterOptimizationGridView";
            this._parameterOptimizationGridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
            this._parameterOptimizationGridView.OptionsCustomization.AllowSort = false;
            this._parameterOptimizationGridView.OptionsMenu.EnableColumnMenu = false;
            this._parameterOptimizationGridView.OptionsView.ShowDetailButtons = false;
            this._parameterOptimizationGridView.OptionsView.ShowGroupPanel = false;
            this._parameterOptimizationGridView.OptionsView.ShowIndicator = false;
            this._parameterOptimizationGridView.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationGridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this._parameterOptimizationGridView_RowCellClick);
            this._parameterOptimizationGridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this._parameterOptimizationGridView_CustomDrawCell);
            this._parameterOptimizationGridView.ShownEditor += new System.EventHandler(this._parameterOptimizationGridView_ShownEditor);
            this._parameterOptimizationGridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this._parameterOptimizationGridView_CustomColumnDisplayText);
            // 
            // _parameterOptimizationEqualSignGridColunm
            // 
            this._parameterOptimizationEqualSignGridColunm.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this._parameterOptimizationEqualSignGridColunm.MaxWidth = 20;
            this._parameterOptimizationEqualSignGridColunm.Name = "_parameterOptimizationEqualSignGridColunm";
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowEdit = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowFocus = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowIncrementalSearch = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowMove = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowShowHide = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowSize = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.FixedWidth = true;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.ReadOnly = true;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.ShowCaption = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.ShowInCustomizationForm = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.ShowInExpressionEditor = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsColumn.TabStop = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.AllowAutoFilter = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.AllowFilter = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.FilterBySortField = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.ImmediateUpdateAutoFilter = false;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.ImmediateUpdatePopupDateFilterOnCheck = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.OptionsFilter.ImmediateUpdatePopupDateFilterOnDateChange = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationEqualSignGridColunm.Visible = true;
            this._parameterOptimizationEqualSignGridColunm.VisibleIndex = 2;
            this._parameterOptimizationEqualSignGridColunm.Width = 20;
            // 
            // _parameterOptimizationSelectedGridColumn
            // 
            this._parameterOptimizationSelectedGridColumn.ColumnEdit = this.repositoryItemCheckEdit1;
            this._parameterOptimizationSelectedGridColumn.FieldName = "Selected";
            this._parameterOptimizationSelectedGridColumn.MaxWidth = 20;
            this._parameterOptimizationSelectedGridColumn.Name = "_parameterOptimizationSelectedGridColumn";
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.AllowIncrementalSearch = false;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.AllowMerge = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.AllowMove = false;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.AllowShowHide = false;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.FixedWidth = true;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.ShowCaption = false;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.ShowInCustomizationForm = false;
            this._parameterOptimizationSelectedGridColumn.OptionsColumn.ShowInExpressionEditor = false;
            this._parameterOptimizationSelectedGridColumn.OptionsFilter.AllowAutoFilter = false;
            this._parameterOptimizationSelectedGridColumn.OptionsFilter.AllowFilter = false;
            this._parameterOptimizationSelectedGridColumn.OptionsFilter.AllowFilterModeChanging = DevExpress.Utils.DefaultBoolean.False;
            this._parameterOptimizationSelectedGridColumn.Visible = true;
            this._parameterOptimizationSelectedGridColumn.VisibleIndex = 0;
            this._parameterOptimizationSelectedGridColumn.Width = 20;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.EditValueChanged += new System.EventHandler(this.repositoryItemCheckEdit1_EditValueChanged);
            // 
            // _parameterOptimizationSelectedCheck
            // 
            this._parameterOptimizationSelectedCheck.AutoHeight = false;
            this._parameterOptimizationSelectedCheck.Name = "_parameterOptimizationSelectedCheck";
            // 
            // _positionMaxSizeUnitLabel
            // 
            this._positionMaxSizeUnitLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this._positionMaxSizeUnitLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionMaxSizeUnitLabel.Location = new System.Drawing.Point(114, 4);
            this._positionMaxSizeUnitLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionMaxSizeUnitLabel.Name = "_positionMaxSizeUnitLabel";
            this._positionMaxSizeUnitLabel.Size = new System.Drawing.Size(28, 24);
            this._positionMaxSizeUnitLabel.TabIndex = 1;
            this._positionMaxSizeUnitLabel.Text = "-";
            // 
            // _positionMinSizeUnitLabel
            // 
            this._positionMinSizeUnitLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this._positionMinSizeUnitLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionMinSizeUnitLabel.Location = new System.Drawing.Point(113, 4);
            this._positionMinSizeUnitLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionMinSizeUnitLabel.Name = "_positionMinSizeUnitLabel";
            this._positionMinSizeUnitLabel.Size = new System.Drawing.Size(29, 24);
            this._positionMinSizeUnitLabel.TabIndex = 1;
            this._positionMinSizeUnitLabel.Text = "-";
            // 
            // launchTabPage
            // 
            this.launchTabPage.Name = "launchTabPage";
            this.launchTabPage.Size = new System.Drawing.Size(472, 340);
            // 
            // optimizationTabPage
            // 
            this.optimizationTabPage.Controls.Add(tableLayoutPanel8);
            this.optimizationTabPage.Name = "optimizationTabPage";
            this.optimizationTabPage.Size = new System.Drawing.Size(472, 340);
            // 
            // _launchParametersGroup
            // 
            this._launchParametersGroup.Controls.Add(this.tableLayoutPanel2);
            this._launchParametersGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this._launchParametersGroup.Location = new System.Drawing.Point(0, 536);
            this._launchParametersGroup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._launchParametersGroup.Name = "_launchParametersGroup";
            this._launchParametersGroup.Size = new System.Drawing.Size(712, 303);
            this._launchParametersGroup.TabIndex = 2;
            this._launchParametersGroup.Text = "Параметры запуска";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.labelControl17, 0, 7);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel11, 1, 6);
            this.tableLayoutPanel2.Controls.Add(this._strategyCommissionTypeCombo, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel9, 1, 5);
            this.tableLayoutPanel2.Controls.Add(labelControl7, 0, 0);
            this.tableLayoutPanel2.Controls.Add(labelControl8, 0, 1);
            this.tableLayoutPanel2.Controls.Add(labelControl9, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this._positionPortfolio, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._strategyActionModeCombo, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.labelControl10, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.labelControl15, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.lb_ChatMessage, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.ce_ChatMessage, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.labelControl11, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this._strategyLueReportType, 1, 7);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(2, 25);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 8;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(708, 276);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // labelControl17
            // 
            this.labelControl17.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelControl17.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl17.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl17.Location = new System.Drawing.Point(3, 229);
            this.labelControl17.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl17.Name = "labelControl17";
            this.labelControl17.Size = new System.Drawing.Size(210, 31);
            this.labelControl17.TabIndex = 24;
            this.labelControl17.Text = "Метод формирования отчета и учетной цены";
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 2;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel11.Controls.Add(this._strategyRepoCommission, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.labelControl16, 1, 0);
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel11.Location = new System.Drawing.Point(216, 189);
            this.tableLayoutPanel11.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 1;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(492, 36);
            this.tableLayoutPanel11.TabIndex = 23;
            // 
            // _strategyRepoCommission
            // 
            this._strategyRepoCommission.Dock = System.Windows.Forms.DockStyle.Fill;
            this._strategyRepoCommission.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._strategyRepoCommission.Location = new System.Drawing.Point(3, 4);
            this._strategyRepoCommission.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyRepoCommission.MenuManager = this.barManager;
            this._strategyRepoCommission.Name = "_strategyRepoCommission";
            this._strategyRepoCommission.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._strategyRepoCommission.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._strategyRepoCommission.Properties.MaxValue = new decimal(new int[] {
            1316134912,
            2328,
            0,
            0});
            this._strategyRepoCommission.Size = new System.Drawing.Size(240, 22);
            this._strategyRepoCommission.TabIndex = 12;
            // 
            // labelControl16
            // 
            this.labelControl16.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl16.Location = new System.Drawing.Point(249, 4);
            this.labelControl16.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(12, 16);
            this.labelControl16.TabIndex = 0;
            this.labelControl16.Text = "%";
            // 
            // _strategyCommissionTypeCombo
            // 
            this._strategyCommissionTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._strategyCommissionTypeCombo.Location = new System.Drawing.Point(219, 129);
            this._strategyCommissionTypeCombo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyCommissionTypeCombo.MenuManager = this.barManager;
            this._strategyCommissionTypeCombo.Name = "_strategyCommissionTypeCombo";
            this._strategyCommissionTypeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._strategyCommissionTypeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._strategyCommissionTypeCombo.Size = new System.Drawing.Size(486, 22);
            this._strategyCommissionTypeCombo.TabIndex = 19;
            this._strategyCommissionTypeCombo.SelectedIndexChanged += new System.EventHandler(this._testingCommissionTypeCombo_SelectedIndexChanged);
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 2;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel9.Controls.Add(this._strategyCommissionSpin, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this._strategyCommissionLabel, 1, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Location = new System.Drawing.Point(216, 155);
            this.tableLayoutPanel9.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Size = new System.Drawing.Size(492, 34);
            this.tableLayoutPanel9.TabIndex = 17;
            // 
            // _strategyCommissionSpin
            // 
            this._strategyCommissionSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._strategyCommissionSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._strategyCommissionSpin.Location = new System.Drawing.Point(3, 4);
            this._strategyCommissionSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyCommissionSpin.MenuManager = this.barManager;
            this._strategyCommissionSpin.Name = "_strategyCommissionSpin";
            this._strategyCommissionSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._strategyCommissionSpin.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._strategyCommissionSpin.Properties.MaxValue = new decimal(new int[] {
            1316134912,
            2328,
            0,
            0});
            this._strategyCommissionSpin.Size = new System.Drawing.Size(240, 22);
            this._strategyCommissionSpin.TabIndex = 12;
            // 
            // _strategyCommissionLabel
            // 
            this._strategyCommissionLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._strategyCommissionLabel.Location = new System.Drawing.Point(249, 4);
            this._strategyCommissionLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyCommissionLabel.Name = "_strategyCommissionLabel";
            this._strategyCommissionLabel.Size = new System.Drawing.Size(12, 16);
            this._strategyCommissionLabel.TabIndex = 0;
            this._strategyCommissionLabel.Text = "%";
            // 
            // _positionPortfolio
            // 
            this._positionPortfolio.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionPortfolio.Location = new System.Drawing.Point(219, 4);
            this._positionPortfolio.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionPortfolio.MenuManager = this.barManager;
            this._positionPortfolio.Name = "_positionPortfolio";
            this._positionPortfolio.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._positionPortfolio.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._positionPortfolio.Size = new System.Drawing.Size(486, 22);
            this._positionPortfolio.TabIndex = 2;
            this._positionPortfolio.SelectedIndexChanged += new System.EventHandler(this._positionPortfolio_SelectedIndexChanged);
            // 
            // _strategyActionModeCombo
            // 
            this._strategyActionModeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._strategyActionModeCombo.Location = new System.Drawing.Point(219, 34);
            this._strategyActionModeCombo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyActionModeCombo.MenuManager = this.barManager;
            this._strategyActionModeCombo.Name = "_strategyActionModeCombo";
            this._strategyActionModeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._strategyActionModeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._strategyActionModeCombo.Size = new System.Drawing.Size(486, 22);
            this._strategyActionModeCombo.TabIndex = 4;
            this._strategyActionModeCombo.SelectedIndexChanged += new System.EventHandler(this._strategyActionModeCombo_SelectedIndexChanged);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this._strategyMaxOrderSlippage, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelControl12, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(216, 91);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(492, 34);
            this.tableLayoutPanel3.TabIndex = 15;
            // 
            // _strategyMaxOrderSlippage
            // 
            this._strategyMaxOrderSlippage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._strategyMaxOrderSlippage.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._strategyMaxOrderSlippage.Location = new System.Drawing.Point(3, 4);
            this._strategyMaxOrderSlippage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyMaxOrderSlippage.MenuManager = this.barManager;
            this._strategyMaxOrderSlippage.Name = "_strategyMaxOrderSlippage";
            this._strategyMaxOrderSlippage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._strategyMaxOrderSlippage.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._strategyMaxOrderSlippage.Size = new System.Drawing.Size(240, 22);
            this._strategyMaxOrderSlippage.TabIndex = 14;
            this._strategyMaxOrderSlippage.ValueChanged += new System.EventHandler(this._strategyMaxOrderSlippage_ValueChanged);
            // 
            // labelControl12
            // 
            this.labelControl12.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelControl12.Location = new System.Drawing.Point(249, 4);
            this.labelControl12.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(12, 16);
            this.labelControl12.TabIndex = 0;
            this.labelControl12.Text = "%";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(3, 159);
            this.labelControl10.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(55, 16);
            this.labelControl10.TabIndex = 16;
            this.labelControl10.Text = "Комиссия";
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(3, 129);
            this.labelControl15.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(80, 16);
            this.labelControl15.TabIndex = 18;
            this.labelControl15.Text = "Тип комиссии";
            // 
            // lb_ChatMessage
            // 
            this.lb_ChatMessage.Location = new System.Drawing.Point(3, 64);
            this.lb_ChatMessage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lb_ChatMessage.Name = "lb_ChatMessage";
            this.lb_ChatMessage.Size = new System.Drawing.Size(106, 16);
            this.lb_ChatMessage.TabIndex = 20;
            this.lb_ChatMessage.Text = "Отправка сигнала";
            // 
            // ce_ChatMessage
            // 
            this.ce_ChatMessage.Location = new System.Drawing.Point(219, 64);
            this.ce_ChatMessage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ce_ChatMessage.MenuManager = this.barManager;
            this.ce_ChatMessage.Name = "ce_ChatMessage";
            this.ce_ChatMessage.Properties.Caption = "Отправлять сигнал в чат (доступно при ТФ ≥ 1 мин.)";
            this.ce_ChatMessage.Size = new System.Drawing.Size(381, 20);
            this.ce_ChatMessage.TabIndex = 21;
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(3, 193);
            this.labelControl11.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(90, 16);
            this.labelControl11.TabIndex = 22;
            this.labelControl11.Text = "Комиссия РЕПО";
            // 
            // _strategyLueReportType
            // 
            this._strategyLueReportType.Location = new System.Drawing.Point(219, 229);
            this._strategyLueReportType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._strategyLueReportType.Name = "_strategyLueReportType";
            this._strategyLueReportType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._strategyLueReportType.Size = new System.Drawing.Size(174, 22);
            this._strategyLueReportType.TabIndex = 25;
            // 
            // _testingGroup
            // 
            this._testingGroup.Controls.Add(this.popupControlContainer1);
            this._testingGroup.Controls.Add(this.tableLayoutPanel7);
            this._testingGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this._testingGroup.Location = new System.Drawing.Point(0, 0);
            this._testingGroup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingGroup.Name = "_testingGroup";
            this._testingGroup.Size = new System.Drawing.Size(712, 384);
            this._testingGroup.TabIndex = 0;
            this._testingGroup.Text = "Параметры тестирования";
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.Controls.Add(this.labelControl18, 0, 10);
            this.tableLayoutPanel7.Controls.Add(this.lbClosePosition, 0, 9);
            this.tableLayoutPanel7.Controls.Add(this._testingStartDateLabel, 0, 2);
            this.tableLayoutPanel7.Controls.Add(this._testingCapitalAmountLabel, 0, 8);
            this.tableLayoutPanel7.Controls.Add(this._testingCommissionSpin, 1, 4);
            this.tableLayoutPanel7.Controls.Add(this._testingCommissionTypeCombo, 1, 3);
            this.tableLayoutPanel7.Controls.Add(this._testingEndDateLayout, 1, 2);
            this.tableLayoutPanel7.Controls.Add(this._testingHistoryLenghtTypeCombo, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.labelControl3, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this._testingBarCountLabel, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this._testingBarCountSpin, 1, 1);
            this.tableLayoutPanel7.Controls.Add(this.labelControl13, 0, 3);
            this.tableLayoutPanel7.Controls.Add(this._testingCommissionLabel, 0, 4);
            this.tableLayoutPanel7.Controls.Add(this._testingCapitalAmountSpin, 1, 8);
            this.tableLayoutPanel7.Controls.Add(this.labelControl14, 0, 7);
            this.tableLayoutPanel7.Controls.Add(this._testingSlippageLabel, 0, 6);
            this.tableLayoutPanel7.Controls.Add(this._testingExecuteSignalTypeCombo, 1, 7);
            this.tableLayoutPanel7.Controls.Add(this._testingSlippageSpin, 1, 6);
            this.tableLayoutPanel7.Controls.Add(this.ceClosePosition, 1, 9);
            this.tableLayoutPanel7.Controls.Add(this.labelControl1, 0, 5);
            this.tableLayoutPanel7.Controls.Add(this._testingRepoCommission, 1, 5);
            this.tableLayoutPanel7.Controls.Add(this._testingLueReportType, 1, 10);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(2, 25);
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 11;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(702, 359);
            this.tableLayoutPanel7.TabIndex = 0;
            // 
            // labelControl18
            // 
            this.labelControl18.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelControl18.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelControl18.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl18.Location = new System.Drawing.Point(3, 303);
            this.labelControl18.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(210, 33);
            this.labelControl18.TabIndex = 25;
            this.labelControl18.Text = "Метод формирования отчета и учетной цены";
            // 
            // lbClosePosition
            // 
            this.lbClosePosition.Location = new System.Drawing.Point(3, 276);
            this.lbClosePosition.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbClosePosition.Name = "lbClosePosition";
            this.lbClosePosition.Size = new System.Drawing.Size(260, 16);
            this.lbClosePosition.TabIndex = 15;
            this.lbClosePosition.Text = "Выполнять ClosePosition на последнем баре";
            // 
            // _testingStartDateLabel
            // 
            this._testingStartDateLabel.Location = new System.Drawing.Point(3, 64);
            this._testingStartDateLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingStartDateLabel.Name = "_testingStartDateLabel";
            this._testingStartDateLabel.Size = new System.Drawing.Size(56, 16);
            this._testingStartDateLabel.TabIndex = 5;
            this._testingStartDateLabel.Text = "Интервал";
            // 
            // _testingCapitalAmountLabel
            // 
            this._testingCapitalAmountLabel.Location = new System.Drawing.Point(3, 246);
            this._testingCapitalAmountLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingCapitalAmountLabel.Name = "_testingCapitalAmountLabel";
            this._testingCapitalAmountLabel.Size = new System.Drawing.Size(207, 16);
            this._testingCapitalAmountLabel.TabIndex = 14;
            this._testingCapitalAmountLabel.Text = "Начальный капитал, руб./$/пункты";
            // 
            // _testingCommissionSpin
            // 
            this._testingCommissionSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingCommissionSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._testingCommissionSpin.Location = new System.Drawing.Point(354, 126);
            this._testingCommissionSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingCommissionSpin.MenuManager = this.barManager;
            this._testingCommissionSpin.Name = "_testingCommissionSpin";
            this._testingCommissionSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._testingCommissionSpin.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._testingCommissionSpin.Properties.MaxValue = new decimal(new int[] {
            1316134912,
            2328,
            0,
            0});
            this._testingCommissionSpin.Size = new System.Drawing.Size(345, 22);
            this._testingCommissionSpin.TabIndex = 9;
            // 
            // _testingCommissionTypeCombo
            // 
            this._testingCommissionTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingCommissionTypeCombo.Location = new System.Drawing.Point(354, 96);
            this._testingCommissionTypeCombo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingCommissionTypeCombo.MenuManager = this.barManager;
            this._testingCommissionTypeCombo.Name = "_testingCommissionTypeCombo";
            this._testingCommissionTypeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingCommissionTypeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._testingCommissionTypeCombo.Size = new System.Drawing.Size(345, 22);
            this._testingCommissionTypeCombo.TabIndex = 7;
            this._testingCommissionTypeCombo.SelectedIndexChanged += new System.EventHandler(this._testingCommissionTypeCombo_SelectedIndexChanged);
            // 
            // _testingEndDateLayout
            // 
            this._testingEndDateLayout.ColumnCount = 2;
            this._testingEndDateLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._testingEndDateLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._testingEndDateLayout.Controls.Add(this._testingStartDateEdit, 0, 0);
            this._testingEndDateLayout.Controls.Add(this._testingEndDateEdit, 1, 0);
            this._testingEndDateLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingEndDateLayout.Location = new System.Drawing.Point(351, 60);
            this._testingEndDateLayout.Margin = new System.Windows.Forms.Padding(0);
            this._testingEndDateLayout.Name = "_testingEndDateLayout";
            this._testingEndDateLayout.RowCount = 1;
            this._testingEndDateLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._testingEndDateLayout.Size = new System.Drawing.Size(351, 32);
            this._testingEndDateLayout.TabIndex = 7;
            // 
            // _testingStartDateEdit
            // 
            this._testingStartDateEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingStartDateEdit.EditValue = null;
            this._testingStartDateEdit.Location = new System.Drawing.Point(3, 4);
            this._testingStartDateEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingStartDateEdit.MenuManager = this.barManager;
            this._testingStartDateEdit.Name = "_testingStartDateEdit";
            this._testingStartDateEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingStartDateEdit.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._testingStartDateEdit.Size = new System.Drawing.Size(169, 22);
            this._testingStartDateEdit.TabIndex = 1;
            // 
            // _testingEndDateEdit
            // 
            this._testingEndDateEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingEndDateEdit.EditValue = null;
            this._testingEndDateEdit.Location = new System.Drawing.Point(178, 4);
            this._testingEndDateEdit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingEndDateEdit.MenuManager = this.barManager;
            this._testingEndDateEdit.Name = "_testingEndDateEdit";
            this._testingEndDateEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingEndDateEdit.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._testingEndDateEdit.Size = new System.Drawing.Size(170, 22);
            this._testingEndDateEdit.TabIndex = 1;
            // 
            // _testingHistoryLenghtTypeCombo
            // 
            this._testingHistoryLenghtTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingHistoryLenghtTypeCombo.Location = new System.Drawing.Point(354, 4);
            this._testingHistoryLenghtTypeCombo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingHistoryLenghtTypeCombo.MenuManager = this.barManager;
            this._testingHistoryLenghtTypeCombo.Name = "_testingHistoryLenghtTypeCombo";
            this._testingHistoryLenghtTypeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingHistoryLenghtTypeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._testingHistoryLenghtTypeCombo.Size = new System.Drawing.Size(345, 22);
            this._testingHistoryLenghtTypeCombo.TabIndex = 2;
            this._testingHistoryLenghtTypeCombo.SelectedIndexChanged += new System.EventHandler(this._testingHistoryLenghtTypeCombo_SelectedIndexChanged);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(3, 4);
            this.labelControl3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(88, 16);
            this.labelControl3.TabIndex = 1;
            this.labelControl3.Text = "Длина истории";
            // 
            // _testingBarCountLabel
            // 
            this._testingBarCountLabel.Location = new System.Drawing.Point(3, 34);
            this._testingBarCountLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingBarCountLabel.Name = "_testingBarCountLabel";
            this._testingBarCountLabel.Size = new System.Drawing.Size(68, 16);
            this._testingBarCountLabel.TabIndex = 3;
            this._testingBarCountLabel.Text = "Количество";
            // 
            // _testingBarCountSpin
            // 
            this._testingBarCountSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingBarCountSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._testingBarCountSpin.Location = new System.Drawing.Point(354, 34);
            this._testingBarCountSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingBarCountSpin.MenuManager = this.barManager;
            this._testingBarCountSpin.Name = "_testingBarCountSpin";
            this._testingBarCountSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._testingBarCountSpin.Properties.IsFloatValue = false;
            this._testingBarCountSpin.Properties.Mask.EditMask = "N00";
            this._testingBarCountSpin.Size = new System.Drawing.Size(345, 22);
            this._testingBarCountSpin.TabIndex = 4;
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(3, 96);
            this.labelControl13.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(80, 16);
            this.labelControl13.TabIndex = 6;
            this.labelControl13.Text = "Тип комиссии";
            // 
            // _testingCommissionLabel
            // 
            this._testingCommissionLabel.Location = new System.Drawing.Point(3, 126);
            this._testingCommissionLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingCommissionLabel.Name = "_testingCommissionLabel";
            this._testingCommissionLabel.Size = new System.Drawing.Size(55, 16);
            this._testingCommissionLabel.TabIndex = 8;
            this._testingCommissionLabel.Text = "Комиссия";
            // 
            // _testingCapitalAmountSpin
            // 
            this._testingCapitalAmountSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingCapitalAmountSpin.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._testingCapitalAmountSpin.Location = new System.Drawing.Point(354, 246);
            this._testingCapitalAmountSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingCapitalAmountSpin.MenuManager = this.barManager;
            this._testingCapitalAmountSpin.Name = "_testingCapitalAmountSpin";
            this._testingCapitalAmountSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._testingCapitalAmountSpin.Properties.IsFloatValue = false;
            this._testingCapitalAmountSpin.Properties.Mask.EditMask = "N00";
            this._testingCapitalAmountSpin.Properties.MaxValue = new decimal(new int[] {
            1410065408,
            2,
            0,
            0});
            this._testingCapitalAmountSpin.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._testingCapitalAmountSpin.Size = new System.Drawing.Size(345, 22);
            this._testingCapitalAmountSpin.TabIndex = 14;
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(3, 216);
            this.labelControl14.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(105, 16);
            this.labelControl14.TabIndex = 12;
            this.labelControl14.Text = "Исполнять сигнал";
            // 
            // _testingSlippageLabel
            // 
            this._testingSlippageLabel.Location = new System.Drawing.Point(3, 186);
            this._testingSlippageLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingSlippageLabel.Name = "_testingSlippageLabel";
            this._testingSlippageLabel.Size = new System.Drawing.Size(105, 16);
            this._testingSlippageLabel.TabIndex = 10;
            this._testingSlippageLabel.Text = "Проскальзывание";
            // 
            // _testingExecuteSignalTypeCombo
            // 
            this._testingExecuteSignalTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingExecuteSignalTypeCombo.Location = new System.Drawing.Point(354, 216);
            this._testingExecuteSignalTypeCombo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingExecuteSignalTypeCombo.MenuManager = this.barManager;
            this._testingExecuteSignalTypeCombo.Name = "_testingExecuteSignalTypeCombo";
            this._testingExecuteSignalTypeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingExecuteSignalTypeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._testingExecuteSignalTypeCombo.Size = new System.Drawing.Size(345, 22);
            this._testingExecuteSignalTypeCombo.TabIndex = 13;
            // 
            // _testingSlippageSpin
            // 
            this._testingSlippageSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingSlippageSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._testingSlippageSpin.Location = new System.Drawing.Point(354, 186);
            this._testingSlippageSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingSlippageSpin.MenuManager = this.barManager;
            this._testingSlippageSpin.Name = "_testingSlippageSpin";
            this._testingSlippageSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._testingSlippageSpin.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._testingSlippageSpin.Size = new System.Drawing.Size(345, 22);
            this._testingSlippageSpin.TabIndex = 11;
            this._testingSlippageSpin.ValueChanged += new System.EventHandler(this._testingSlippageSpin_ValueChanged);
            // 
            // ceClosePosition
            // 
            this.ceClosePosition.Location = new System.Drawing.Point(354, 276);
            this.ceClosePosition.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ceClosePosition.MenuManager = this.barManager;
            this.ceClosePosition.Name = "ceClosePosition";
            this.ceClosePosition.Properties.Caption = "";
            this.ceClosePosition.Size = new System.Drawing.Size(21, 19);
            this.ceClosePosition.TabIndex = 16;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(3, 156);
            this.labelControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(116, 16);
            this.labelControl1.TabIndex = 17;
            this.labelControl1.Text = "Комиссия РЕПО (%)";
            // 
            // _testingRepoCommission
            // 
            this._testingRepoCommission.Dock = System.Windows.Forms.DockStyle.Fill;
            this._testingRepoCommission.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._testingRepoCommission.Location = new System.Drawing.Point(354, 156);
            this._testingRepoCommission.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingRepoCommission.MenuManager = this.barManager;
            this._testingRepoCommission.Name = "_testingRepoCommission";
            this._testingRepoCommission.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingRepoCommission.Size = new System.Drawing.Size(345, 22);
            this._testingRepoCommission.TabIndex = 18;
            // 
            // _testingLueReportType
            // 
            this._testingLueReportType.Location = new System.Drawing.Point(354, 303);
            this._testingLueReportType.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._testingLueReportType.Name = "_testingLueReportType";
            this._testingLueReportType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._testingLueReportType.Size = new System.Drawing.Size(168, 22);
            this._testingLueReportType.TabIndex = 26;
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel10.ColumnCount = 4;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel10.Controls.Add(this.lbDbAvp, 3, 1);
            this.tableLayoutPanel10.Controls.Add(this._positionAveragePriceSpin, 2, 1);
            this.tableLayoutPanel10.Controls.Add(this._setCurrentStateCheckBox, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.labelCurrentPosition, 1, 0);
            this.tableLayoutPanel10.Controls.Add(this._positionCurrentSizeSpin, 2, 0);
            this.tableLayoutPanel10.Controls.Add(this.labelAveragePrice, 1, 1);
            this.tableLayoutPanel10.Controls.Add(this.lbDbPos, 3, 0);
            this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel10.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel10.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 2;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.Size = new System.Drawing.Size(390, 52);
            this.tableLayoutPanel10.TabIndex = 0;
            // 
            // lbDbAvp
            // 
            this.lbDbAvp.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.lbDbAvp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDbAvp.Location = new System.Drawing.Point(273, 30);
            this.lbDbAvp.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbDbAvp.Name = "lbDbAvp";
            this.lbDbAvp.Size = new System.Drawing.Size(114, 18);
            this.lbDbAvp.TabIndex = 13;
            this.lbDbAvp.Text = "___";
            // 
            // _positionAveragePriceSpin
            // 
            this._positionAveragePriceSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionAveragePriceSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._positionAveragePriceSpin.Enabled = false;
            this._positionAveragePriceSpin.Location = new System.Drawing.Point(179, 27);
            this._positionAveragePriceSpin.Margin = new System.Windows.Forms.Padding(1);
            this._positionAveragePriceSpin.MenuManager = this.barManager;
            this._positionAveragePriceSpin.Name = "_positionAveragePriceSpin";
            this._positionAveragePriceSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._positionAveragePriceSpin.Properties.DisplayFormat.FormatString = "G8";
            this._positionAveragePriceSpin.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this._positionAveragePriceSpin.Properties.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._positionAveragePriceSpin.Properties.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this._positionAveragePriceSpin.Size = new System.Drawing.Size(90, 22);
            this._positionAveragePriceSpin.TabIndex = 11;
            // 
            // _setCurrentStateCheckBox
            // 
            this._setCurrentStateCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._setCurrentStateCheckBox.Location = new System.Drawing.Point(3, 4);
            this._setCurrentStateCheckBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._setCurrentStateCheckBox.MenuManager = this.barManager;
            this._setCurrentStateCheckBox.Name = "_setCurrentStateCheckBox";
            this._setCurrentStateCheckBox.Properties.AllowFocused = false;
            this._setCurrentStateCheckBox.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 7.5F);
            this._setCurrentStateCheckBox.Properties.Appearance.Options.UseFont = true;
            this._setCurrentStateCheckBox.Properties.Appearance.Options.UseTextOptions = true;
            this._setCurrentStateCheckBox.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._setCurrentStateCheckBox.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this._setCurrentStateCheckBox.Properties.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._setCurrentStateCheckBox.Properties.AutoHeight = false;
            this._setCurrentStateCheckBox.Properties.Caption = "Задать нач. значения";
            this._setCurrentStateCheckBox.Properties.FullFocusRect = true;
            this.tableLayoutPanel10.SetRowSpan(this._setCurrentStateCheckBox, 2);
            this._setCurrentStateCheckBox.Size = new System.Drawing.Size(83, 44);
            this._setCurrentStateCheckBox.TabIndex = 7;
            // 
            // labelCurrentPosition
            // 
            this.labelCurrentPosition.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelCurrentPosition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCurrentPosition.Enabled = false;
            this.labelCurrentPosition.Location = new System.Drawing.Point(92, 4);
            this.labelCurrentPosition.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelCurrentPosition.Name = "labelCurrentPosition";
            this.labelCurrentPosition.Size = new System.Drawing.Size(83, 18);
            this.labelCurrentPosition.TabIndex = 8;
            this.labelCurrentPosition.Text = "Тек. позиция";
            // 
            // _positionCurrentSizeSpin
            // 
            this._positionCurrentSizeSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionCurrentSizeSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._positionCurrentSizeSpin.Enabled = false;
            this._positionCurrentSizeSpin.Location = new System.Drawing.Point(179, 1);
            this._positionCurrentSizeSpin.Margin = new System.Windows.Forms.Padding(1);
            this._positionCurrentSizeSpin.MenuManager = this.barManager;
            this._positionCurrentSizeSpin.Name = "_positionCurrentSizeSpin";
            this._positionCurrentSizeSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._positionCurrentSizeSpin.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this._positionCurrentSizeSpin.Properties.IsFloatValue = false;
            this._positionCurrentSizeSpin.Properties.Mask.EditMask = "-?\\d+";
            this._positionCurrentSizeSpin.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this._positionCurrentSizeSpin.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._positionCurrentSizeSpin.Size = new System.Drawing.Size(90, 22);
            this._positionCurrentSizeSpin.TabIndex = 10;
            this._positionCurrentSizeSpin.EditValueChanged += new System.EventHandler(this._positionLotSizeSpin_EditValueChanged);
            // 
            // labelAveragePrice
            // 
            this.labelAveragePrice.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelAveragePrice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelAveragePrice.Enabled = false;
            this.labelAveragePrice.Location = new System.Drawing.Point(92, 30);
            this.labelAveragePrice.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelAveragePrice.Name = "labelAveragePrice";
            this.labelAveragePrice.Size = new System.Drawing.Size(83, 18);
            this.labelAveragePrice.TabIndex = 9;
            this.labelAveragePrice.Text = "Учетная цена";
            // 
            // lbDbPos
            // 
            this.lbDbPos.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.lbDbPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbDbPos.Location = new System.Drawing.Point(273, 4);
            this.lbDbPos.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.lbDbPos.Name = "lbDbPos";
            this.lbDbPos.Size = new System.Drawing.Size(114, 18);
            this.lbDbPos.TabIndex = 12;
            this.lbDbPos.Text = "___";
            // 
            // _positionGroup
            // 
            this._positionGroup.Controls.Add(this.tableLayoutPanel4);
            this._positionGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this._positionGroup.Location = new System.Drawing.Point(0, 384);
            this._positionGroup.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionGroup.Name = "_positionGroup";
            this._positionGroup.Size = new System.Drawing.Size(712, 152);
            this._positionGroup.TabIndex = 1;
            this._positionGroup.Text = "Позиция";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 400F));
            this.tableLayoutPanel4.Controls.Add(this.tabControlPosition, 2, 1);
            this.tableLayoutPanel4.Controls.Add(labelControl4, 0, 0);
            this.tableLayoutPanel4.Controls.Add(labelControl5, 0, 1);
            this.tableLayoutPanel4.Controls.Add(labelControl6, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this._positionSizeModeCombo, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel6, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel5, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.ceSignalsFromReport, 2, 3);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(2, 25);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 4;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(708, 125);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // tabControlPosition
            // 
            this.tabControlPosition.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tabControlPosition.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControlPosition.Location = new System.Drawing.Point(311, 36);
            this.tabControlPosition.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.tabControlPosition.LookAndFeel.UseDefaultLookAndFeel = false;
            this.tabControlPosition.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControlPosition.Name = "tabControlPosition";
            this.tableLayoutPanel4.SetRowSpan(this.tabControlPosition, 2);
            this.tabControlPosition.SelectedTabPage = this.tabPageSetStart;
            this.tabControlPosition.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.tabControlPosition.Size = new System.Drawing.Size(394, 56);
            this.tabControlPosition.TabIndex = 7;
            this.tabControlPosition.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabPageSetFromSum,
            this.tabPageSetStart});
            // 
            // tabPageSetStart
            // 
            this.tabPageSetStart.Appearance.PageClient.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSetStart.Appearance.PageClient.Options.UseBackColor = true;
            this.tabPageSetStart.Controls.Add(this.panelSkinTab1);
            this.tabPageSetStart.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageSetStart.Name = "tabPageSetStart";
            this.tabPageSetStart.Size = new System.Drawing.Size(394, 56);
            this.tabPageSetStart.Text = "xtraTabPage2";
            // 
            // panelSkinTab1
            // 
            this.panelSkinTab1.Controls.Add(this.tableLayoutPanel10);
            this.panelSkinTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSkinTab1.Location = new System.Drawing.Point(0, 0);
            this.panelSkinTab1.Margin = new System.Windows.Forms.Padding(0);
            this.panelSkinTab1.Name = "panelSkinTab1";
            this.panelSkinTab1.Size = new System.Drawing.Size(394, 56);
            this.panelSkinTab1.TabIndex = 0;
            // 
            // tabPageSetFromSum
            // 
            this.tabPageSetFromSum.Controls.Add(this.panelSkinTab2);
            this.tabPageSetFromSum.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageSetFromSum.Name = "tabPageSetFromSum";
            this.tabPageSetFromSum.Size = new System.Drawing.Size(394, 56);
            this.tabPageSetFromSum.Text = "xtraTabPage1";
            // 
            // panelSkinTab2
            // 
            this.panelSkinTab2.Controls.Add(this.labelSetPositionsFromCapital);
            this.panelSkinTab2.Controls.Add(this.btnSetPositionFromCapital);
            this.panelSkinTab2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSkinTab2.Location = new System.Drawing.Point(0, 0);
            this.panelSkinTab2.Margin = new System.Windows.Forms.Padding(0);
            this.panelSkinTab2.Name = "panelSkinTab2";
            this.panelSkinTab2.Size = new System.Drawing.Size(394, 56);
            this.panelSkinTab2.TabIndex = 0;
            // 
            // labelSetPositionsFromCapital
            // 
            this.labelSetPositionsFromCapital.Location = new System.Drawing.Point(20, 1);
            this.labelSetPositionsFromCapital.Name = "labelSetPositionsFromCapital";
            this.labelSetPositionsFromCapital.Size = new System.Drawing.Size(232, 54);
            this.labelSetPositionsFromCapital.TabIndex = 1;
            this.labelSetPositionsFromCapital.Text = "Установить максимальную текущую позицию для указанного капитала и текущей цены";
            this.labelSetPositionsFromCapital.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnSetPositionFromCapital
            // 
            this.btnSetPositionFromCapital.AllowFocus = false;
            this.btnSetPositionFromCapital.Location = new System.Drawing.Point(269, 17);
            this.btnSetPositionFromCapital.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSetPositionFromCapital.Name = "btnSetPositionFromCapital";
            this.btnSetPositionFromCapital.Size = new System.Drawing.Size(87, 28);
            this.btnSetPositionFromCapital.TabIndex = 0;
            this.btnSetPositionFromCapital.Text = "Установить";
            this.btnSetPositionFromCapital.Click += new System.EventHandler(this.btnSetPositionFromCapital_Click);
            // 
            // _positionSizeModeCombo
            // 
            this.tableLayoutPanel4.SetColumnSpan(this._positionSizeModeCombo, 2);
            this._positionSizeModeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionSizeModeCombo.Location = new System.Drawing.Point(166, 4);
            this._positionSizeModeCombo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionSizeModeCombo.MenuManager = this.barManager;
            this._positionSizeModeCombo.Name = "_positionSizeModeCombo";
            this._positionSizeModeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._positionSizeModeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._positionSizeModeCombo.Size = new System.Drawing.Size(539, 22);
            this._positionSizeModeCombo.TabIndex = 2;
            this._positionSizeModeCombo.SelectedIndexChanged += new System.EventHandler(this._positionSizeModeCombo_SelectedIndexChanged);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 76.08696F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.91304F));
            this.tableLayoutPanel6.Controls.Add(this._positionMinSizeSpin, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this._positionMinSizeUnitLabel, 1, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(163, 64);
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(145, 32);
            this.tableLayoutPanel6.TabIndex = 6;
            // 
            // _positionMinSizeSpin
            // 
            this._positionMinSizeSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionMinSizeSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._positionMinSizeSpin.Location = new System.Drawing.Point(3, 4);
            this._positionMinSizeSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionMinSizeSpin.MenuManager = this.barManager;
            this._positionMinSizeSpin.Name = "_positionMinSizeSpin";
            this._positionMinSizeSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._positionMinSizeSpin.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this._positionMinSizeSpin.Properties.IsFloatValue = false;
            this._positionMinSizeSpin.Properties.Mask.EditMask = "\\d+";
            this._positionMinSizeSpin.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this._positionMinSizeSpin.Size = new System.Drawing.Size(104, 22);
            this._positionMinSizeSpin.TabIndex = 0;
            this._positionMinSizeSpin.EditValueChanged += new System.EventHandler(this._positionLotSizeSpin_EditValueChanged);
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 76.81159F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.18841F));
            this.tableLayoutPanel5.Controls.Add(this._positionMaxSizeSpin, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this._positionMaxSizeUnitLabel, 1, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(163, 32);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(145, 32);
            this.tableLayoutPanel5.TabIndex = 5;
            // 
            // _positionMaxSizeSpin
            // 
            this._positionMaxSizeSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this._positionMaxSizeSpin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._positionMaxSizeSpin.Location = new System.Drawing.Point(3, 4);
            this._positionMaxSizeSpin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._positionMaxSizeSpin.MenuManager = this.barManager;
            this._positionMaxSizeSpin.Name = "_positionMaxSizeSpin";
            this._positionMaxSizeSpin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this._positionMaxSizeSpin.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this._positionMaxSizeSpin.Properties.IsFloatValue = false;
            this._positionMaxSizeSpin.Properties.Mask.EditMask = "\\d+";
            this._positionMaxSizeSpin.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this._positionMaxSizeSpin.Size = new System.Drawing.Size(105, 22);
            this._positionMaxSizeSpin.TabIndex = 0;
            this._positionMaxSizeSpin.EditValueChanged += new System.EventHandler(this._positionLotSizeSpin_EditValueChanged);
            // 
            // ceSignalsFromReport
            // 
            this.ceSignalsFromReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ceSignalsFromReport.Location = new System.Drawing.Point(311, 99);
            this.ceSignalsFromReport.MenuManager = this.barManager;
            this.ceSignalsFromReport.Name = "ceSignalsFromReport";
            this.ceSignalsFromReport.Properties.AllowFocused = false;
            this.ceSignalsFromReport.Properties.Caption = "  Сигналы из отчёта";
            this.ceSignalsFromReport.Size = new System.Drawing.Size(394, 26);
            this.ceSignalsFromReport.TabIndex = 8;
            // 
            // _wizardControl
            // 
            this._wizardControl.Controls.Add(this._welcomeWizardPage);
            this._wizardControl.Controls.Add(this._strategyParamsPage);
            this._wizardControl.Controls.Add(this._completionWizardPage);
            this._wizardControl.Controls.Add(this._launchParamsWizardPage);
            this._wizardControl.Controls.Add(this._optimizationParametersWizardPage);
            this._wizardControl.Controls.Add(this._stopRulesWizardPage);
            this._wizardControl.Controls.Add(this._timeIntervalsWizardPage);
            this._wizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wizardControl.Location = new System.Drawing.Point(0, 0);
            this._wizardControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._wizardControl.MinimumSize = new System.Drawing.Size(117, 123);
            this._wizardControl.Name = "_wizardControl";
            this._wizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this._welcomeWizardPage,
            this._strategyParamsPage,
            this._launchParamsWizardPage,
            this._optimizationParametersWizardPage,
            this._stopRulesWizardPage,
            this._timeIntervalsWizardPage,
            this._completionWizardPage});
            this._wizardControl.Size = new System.Drawing.Size(744, 789);
            this._wizardControl.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this._wizardControl_SelectedPageChanged);
            this._wizardControl.SelectedPageChanging += new DevExpress.XtraWizard.WizardPageChangingEventHandler(this._wizardControl_SelectedPageChanging);
            this._wizardControl.FinishClick += new System.ComponentModel.CancelEventHandler(this._wizardControl_FinishClick);
            // 
            // _welcomeWizardPage
            // 
            this._welcomeWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._welcomeWizardPage.Name = "_welcomeWizardPage";
            this._welcomeWizardPage.ProceedText = "Чтобы продолжить, нажмите Далее.";
            this._welcomeWizardPage.Size = new System.Drawing.Size(527, 611);
            this._welcomeWizardPage.Text = "Мастер запуска стратегии приветствует Вас!";
            // 
            // _strategyParamsPage
            // 
            this._strategyParamsPage.Controls.Add(tableLayoutPanel1);
            this._strategyParamsPage.DescriptionText = "Выберите временные ряды и задайте значения параметров для стратегии.";
            this._strategyParamsPage.Margin = new System.Windows.Forms.Padding(0);
            this._strategyParamsPage.Name = "_strategyParamsPage";
            this._strategyParamsPage.Size = new System.Drawing.Size(712, 615);
            this._strategyParamsPage.Text = "Источники данных и параметры";
            // 
            // _completionWizardPage
            // 
            this._completionWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._completionWizardPage.Name = "_completionWizardPage";
            this._completionWizardPage.ProceedText = "";
            this._completionWizardPage.Size = new System.Drawing.Size(527, 639);
            // 
            // _launchParamsWizardPage
            // 
            this._launchParamsWizardPage.Controls.Add(this._launchParametersGroup);
            this._launchParamsWizardPage.Controls.Add(this._positionGroup);
            this._launchParamsWizardPage.Controls.Add(this._testingGroup);
            this._launchParamsWizardPage.DescriptionText = "Задайте параметры.";
            this._launchParamsWizardPage.Margin = new System.Windows.Forms.Padding(0);
            this._launchParamsWizardPage.Name = "_launchParamsWizardPage";
            this._launchParamsWizardPage.Size = new System.Drawing.Size(712, 615);
            this._launchParamsWizardPage.Text = "Параметры торговли";
            // 
            // _optimizationParametersWizardPage
            // 
            this._optimizationParametersWizardPage.Controls.Add(this._parameterOptimizationGridControl);
            this._optimizationParametersWizardPage.DescriptionText = "Выберите не более двух оптимизируемых параметров. Задайте минимальное, максимальн" +
    "ое значение и шаг перебора.";
            this._optimizationParametersWizardPage.Margin = new System.Windows.Forms.Padding(0);
            this._optimizationParametersWizardPage.Name = "_optimizationParametersWizardPage";
            this._optimizationParametersWizardPage.Size = new System.Drawing.Size(712, 615);
            this._optimizationParametersWizardPage.Text = "Оптимизация";
            // 
            // _stopRulesWizardPage
            // 
            this._stopRulesWizardPage.DescriptionText = "Задайте правила, по которым робот должен будет остановиться";
            this._stopRulesWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._stopRulesWizardPage.Name = "_stopRulesWizardPage";
            this._stopRulesWizardPage.Size = new System.Drawing.Size(712, 615);
            this._stopRulesWizardPage.Text = "Правила остановки робота";
            // 
            // _timeIntervalsWizardPage
            // 
            this._timeIntervalsWizardPage.DescriptionText = "Выберите временные интервалы, внутри которых будет работать робот. Если нет выбра" +
    "нных интервалов, то робот будет работать без ограничений по времени";
            this._timeIntervalsWizardPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._timeIntervalsWizardPage.Name = "_timeIntervalsWizardPage";
            this._timeIntervalsWizardPage.Size = new System.Drawing.Size(712, 615);
            this._timeIntervalsWizardPage.Text = "Временные интервалы работы";
            // 
            // StrategyProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 789);
            this.Controls.Add(this._wizardControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "StrategyProperties";
            this.ShowIcon = false;
            this.Text = "Параметры запуска";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sourceGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourcesGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourceInstrumentButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourceTimeframePopupContainerEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sourceDatafileButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupControlContainer1)).EndInit();
            this.popupControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlReadyRobots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewReadyRobots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemHyperLinkEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPseudonym.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
            tableLayoutPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._parameterOptimizationGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._parameterOptimizationGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._parameterOptimizationSelectedCheck)).EndInit();
            this.optimizationTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._launchParametersGroup)).EndInit();
            this._launchParametersGroup.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._strategyRepoCommission.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._strategyCommissionTypeCombo.Properties)).EndInit();
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._strategyCommissionSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._positionPortfolio.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._strategyActionModeCombo.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._strategyMaxOrderSlippage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ce_ChatMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._strategyLueReportType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingGroup)).EndInit();
            this._testingGroup.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._testingCommissionSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingCommissionTypeCombo.Properties)).EndInit();
            this._testingEndDateLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._testingStartDateEdit.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingStartDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingEndDateEdit.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingEndDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingHistoryLenghtTypeCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingBarCountSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingCapitalAmountSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingExecuteSignalTypeCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingSlippageSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceClosePosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingRepoCommission.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._testingLueReportType.Properties)).EndInit();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._positionAveragePriceSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._setCurrentStateCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._positionCurrentSizeSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._positionGroup)).EndInit();
            this._positionGroup.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControlPosition)).EndInit();
            this.tabControlPosition.ResumeLayout(false);
            this.tabPageSetStart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelSkinTab1)).EndInit();
            this.panelSkinTab1.ResumeLayout(false);
            this.tabPageSetFromSum.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelSkinTab2)).EndInit();
            this.panelSkinTab2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._positionSizeModeCombo.Properties)).EndInit();
            this.tableLayoutPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._positionMinSizeSpin.Properties)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._positionMaxSizeSpin.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ceSignalsFromReport.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._wizardControl)).EndInit();
            this._wizardControl.ResumeLayout(false);
            this._strategyParamsPage.ResumeLayout(false);
            this._launchParamsWizardPage.ResumeLayout(false);
            this._optimizationParametersWizardPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
