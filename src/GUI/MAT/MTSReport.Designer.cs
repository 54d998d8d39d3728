namespace GUI.MAT
{
    partial class MTSReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MTSReport));
            this.bbiStrategiesLibrary = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRobotEdit = new DevExpress.XtraBars.BarButtonItem();
            this.bbiRobotRemove = new DevExpress.XtraBars.BarButtonItem();
            this.bbiNewOrder = new DevExpress.XtraBars.BarButtonItem();
            this.bbiKillStrategy = new DevExpress.XtraBars.BarButtonItem();
            this.bbiTest = new DevExpress.XtraBars.BarButtonItem();
            this.bbiOptimize = new DevExpress.XtraBars.BarButtonItem();
            this.layoutOfProgessPage = new System.Windows.Forms.TableLayoutPanel();
            this.labelWaitForTesting = new DevExpress.XtraEditors.LabelControl();
            this.layoutOfProgress = new System.Windows.Forms.TableLayoutPanel();
            this._progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this._cancelProgressButton = new DevExpress.XtraEditors.SimpleButton();
            this.labelTesting = new DevExpress.XtraEditors.LabelControl();
            this.tpTrades = new DevExpress.XtraTab.XtraTabPage();
            this.tpResults = new DevExpress.XtraTab.XtraTabPage();
            this.MainTabs = new DevExpress.XtraTab.XtraTabControl();
            this.PageSummary = new DevExpress.XtraTab.XtraTabPage();
            this.panelSummary = new DevExpress.XtraEditors.PanelControl();
            this.GridTradesSummary = new GUI.ADGridControl();
            this.gridViewTradesSummary = new GUI.ADGridView();
            this.BandTrades = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.labelSPL = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelQty = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelAverage = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelAveragePercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelMaximum = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelMaximumPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelMaxSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.labelAverageSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.BandAllTrades = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.allSPL = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allQty = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allAverage = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allAveragePercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allMaximum = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allMaximumPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allMaxSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.allAverageSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.BandWithProfit = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.profitSPL = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitQty = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitAverage = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitAveragePercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitMaximum = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitMaximumPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitMaxSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.profitAverageSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.BandWithLoss = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.lossSPL = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossQty = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossAverage = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossAveragePercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossMaximum = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossMaximumPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossMaxSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.lossAverageSequence = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.repositoryItemRichTextEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemRichTextEdit();
            this.complexGrid = new GUI.MAT.ComplexGrid();
            this.PageTrades = new DevExpress.XtraTab.XtraTabPage();
            this.TradesGrid = new GUI.ADGridControl();
            this.gridViewInner = new GUI.ADGridView();
            this.bandTradeID = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitTradeID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.EnterTradeID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbSignal = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitAction = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.EnterAction = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbPrice = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.EnterPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbQuantity = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.OperationSize = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbEnterPrice = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gbProfitLoss = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ProfitLoss = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ProfitLossPercent = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbProfitLossP = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gbDate = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.EnterTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbExitDate = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.gbComission = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.ExitComission = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.EnterComission = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gridBand2 = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.SignalID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbRepo = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.RepoCommission = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Signal = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PageSignals = new DevExpress.XtraTab.XtraTabPage();
            this.SignalsGrid = new GUI.ADGridControl();
            this.gridView = new GUI.ADGridView();
            this.gbSignalID = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.SID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.bandedGridColumn3 = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbAction = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.OrderTypeName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.signalsActionName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbSize = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.signalsOperationSize = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.OperationExecuted = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbResult = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.OperationPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.OperationResult = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbParameters = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.SignalPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SignalTime = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.gbOrder = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.OrderPrice = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.CurrentPosition = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.StrategyName = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.Portfolio = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.SymbolObject = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.NameMarketBoard = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.MTS = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.StrategyID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.ActionID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this.PSID = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
            this._progressTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.PageParameters = new DevExpress.XtraTab.XtraTabPage();
            this.ParametersWindow = new GUI.MAT.MTSParameters();
            this.pageCode = new DevExpress.XtraTab.XtraTabPage();
            this.meSource = new DevExpress.XtraEditors.MemoEdit();
            this.pageGlobalVars = new DevExpress.XtraTab.XtraTabPage();
            this.gridControlGlobalVars = new DevExpress.XtraGrid.GridControl();
            this.gridViewGlobalVars = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcGlobalVarName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcGlobalVarVal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExport = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.popupMenuExport = new DevExpress.XtraBars.PopupMenu(this.components);
            this.layoutOfProgessPage.SuspendLayout();
            this.layoutOfProgress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._progressBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainTabs)).BeginInit();
            this.MainTabs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSummary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridTradesSummary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTradesSummary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichTextEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TradesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignalsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meSource.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlGlobalVars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewGlobalVars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).BeginInit();
            this.SuspendLayout();
            // 
            // bbiStrategiesLibrary
            // 
            this.bbiStrategiesLibrary.Caption = "Добавить стратегию";
            this.bbiStrategiesLibrary.Id = 67;
            this.bbiStrategiesLibrary.Name = "bbiStrategiesLibrary";
            this.bbiStrategiesLibrary.ShortcutKeyDisplayString = "Ins";
            this.bbiStrategiesLibrary.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiRobotEdit
            // 
            this.bbiRobotEdit.Caption = "Редактировать...";
            this.bbiRobotEdit.Id = 68;
            this.bbiRobotEdit.Name = "bbiRobotEdit";
            this.bbiRobotEdit.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiRobotRemove
            // 
            this.bbiRobotRemove.Caption = "Удалить робот";
            this.bbiRobotRemove.Id = 69;
            this.bbiRobotRemove.Name = "bbiRobotRemove";
            this.bbiRobotRemove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiNewOrder
            // 
            this.bbiNewOrder.Caption = "Купить/Продать";
            this.bbiNewOrder.Id = 66;
            this.bbiNewOrder.Name = "bbiNewOrder";
            this.bbiNewOrder.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiKillStrategy
            // 
            this.bbiKillStrategy.Caption = "Удалить";
            this.bbiKillStrategy.Id = 71;
            this.bbiKillStrategy.Name = "bbiKillStrategy";
            this.bbiKillStrategy.ShortcutKeyDisplayString = "Del";
            this.bbiKillStrategy.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiTest
            // 
            this.bbiTest.Caption = "Тестировать";
            this.bbiTest.Id = 72;
            this.bbiTest.Name = "bbiTest";
            this.bbiTest.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // bbiOptimize
            // 
            this.bbiOptimize.Caption = "Оптимизировать";
            this.bbiOptimize.Id = 73;
            this.bbiOptimize.Name = "bbiOptimize";
            this.bbiOptimize.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // layoutOfProgessPage
            // 
            this.layoutOfProgessPage.ColumnCount = 1;
            this.layoutOfProgessPage.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutOfProgessPage.Controls.Add(this.labelWaitForTesting, 0, 2);
            this.layoutOfProgessPage.Controls.Add(this.layoutOfProgress, 0, 1);
            this.layoutOfProgessPage.Controls.Add(this.labelTesting, 0, 0);
            this.layoutOfProgessPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutOfProgessPage.Location = new System.Drawing.Point(0, 0);
            this.layoutOfProgessPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.layoutOfProgessPage.Name = "layoutOfProgessPage";
            this.layoutOfProgessPage.RowCount = 3;
            this.layoutOfProgessPage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.layoutOfProgessPage.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutOfProgessPage.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.layoutOfProgessPage.Size = new System.Drawing.Size(611, 544);
            this.layoutOfProgessPage.TabIndex = 1;
            // 
            // labelWaitForTesting
            // 
            this.labelWaitForTesting.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelWaitForTesting.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelWaitForTesting.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelWaitForTesting.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelWaitForTesting.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelWaitForTesting.Location = new System.Drawing.Point(3, 294);
            this.labelWaitForTesting.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelWaitForTesting.Name = "labelWaitForTesting";
            this.labelWaitForTesting.Size = new System.Drawing.Size(605, 48);
            this.labelWaitForTesting.TabIndex = 2;
            this.labelWaitForTesting.Text = "Подождите, пока закончится тестирование, или прервите процесс";
            // 
            // layoutOfProgress
            // 
            this.layoutOfProgress.ColumnCount = 2;
            this.layoutOfProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.layoutOfProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.layoutOfProgress.Controls.Add(this._progressBar, 0, 0);
            this.layoutOfProgress.Controls.Add(this._cancelProgressButton, 1, 0);
            this.layoutOfProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutOfProgress.Location = new System.Drawing.Point(0, 253);
            this.layoutOfProgress.Margin = new System.Windows.Forms.Padding(0);
            this.layoutOfProgress.Name = "layoutOfProgress";
            this.layoutOfProgress.RowCount = 1;
            this.layoutOfProgress.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layoutOfProgress.Size = new System.Drawing.Size(611, 37);
            this.layoutOfProgress.TabIndex = 0;
            // 
            // _progressBar
            // 
            this._progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._progressBar.Location = new System.Drawing.Point(3, 0);
            this._progressBar.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._progressBar.Name = "_progressBar";
            this._progressBar.Properties.PercentView = false;
            this._progressBar.Properties.ShowTitle = true;
            this._progressBar.Size = new System.Drawing.Size(482, 37);
            this._progressBar.TabIndex = 0;
            this._progressBar.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this._progressBar_CustomDisplayText);
            // 
            // _cancelProgressButton
            // 
            this._cancelProgressButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cancelProgressButton.Location = new System.Drawing.Point(491, 0);
            this._cancelProgressButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._cancelProgressButton.Name = "_cancelProgressButton";
            this._cancelProgressButton.Size = new System.Drawing.Size(117, 37);
            this._cancelProgressButton.TabIndex = 1;
            this._cancelProgressButton.Text = "Прервать";
            this._cancelProgressButton.Click += new System.EventHandler(this._cancelProgressButton_Click);
            // 
            // labelTesting
            // 
            this.labelTesting.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelTesting.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.labelTesting.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.labelTesting.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelTesting.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelTesting.Location = new System.Drawing.Point(3, 201);
            this.labelTesting.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.labelTesting.Name = "labelTesting";
            this.labelTesting.Size = new System.Drawing.Size(605, 48);
            this.labelTesting.TabIndex = 1;
            this.labelTesting.Text = "ИДЕТ ТЕСТИРОВАНИЕ...";
            // 
            // tpTrades
            // 
            this.tpTrades.Enabled = true;
            this.tpTrades.Name = "tpTrades";
            this.tpTrades.Size = new System.Drawing.Size(841, 540);
            // 
            // tpResults
            // 
            this.tpResults.Enabled = true;
            this.tpResults.Name = "tpResults";
            this.tpResults.Size = new System.Drawing.Size(841, 540);
            // 
            // MainTabs
            // 
            this.MainTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabs.Location = new System.Drawing.Point(0, 0);
            this.MainTabs.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MainTabs.Name = "MainTabs";
            this.MainTabs.SelectedTabPage = this.PageSummary;
            this.MainTabs.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            this.MainTabs.Size = new System.Drawing.Size(618, 578);
            this.MainTabs.TabIndex = 4;
            this.MainTabs.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.PageSummary,
            this.PageTrades,
            this.PageSignals,
            this._progressTabPage,
            this.PageParameters,
            this.pageCode,
            this.pageGlobalVars});
            // 
            // PageSummary
            // 
            this.PageSummary.Controls.Add(this.panelSummary);
            this.PageSummary.Enabled = true;
            this.PageSummary.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PageSummary.Name = "PageSummary";
            this.PageSummary.Size = new System.Drawing.Size(611, 544);
            this.PageSummary.Text = "Сводный";
            // 
            // panelSummary
            // 
            this.panelSummary.Controls.Add(this.GridTradesSummary);
            this.panelSummary.Controls.Add(this.complexGrid);
            this.panelSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSummary.Location = new System.Drawing.Point(0, 0);
            this.panelSummary.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelSummary.Name = "panelSummary";
            this.panelSummary.Size = new System.Drawing.Size(611, 544);
            this.panelSummary.TabIndex = 33;
            // 
            // GridTradesSummary
            // 
            this.GridTradesSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridTradesSummary.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GridTradesSummary.Location = new System.Drawing.Point(2, 273);
            this.GridTradesSummary.MainView = this.gridViewTradesSummary;
            this.GridTradesSummary.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.GridTradesSummary.Name = "GridTradesSummary";
            this.GridTradesSummary.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemRichTextEdit3});
            this.GridTradesSummary.Size = new System.Drawing.Size(607, 269);
            this.GridTradesSummary.TabIndex = 33;
            this.GridTradesSummary.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTradesSummary});
            // 
            // gridViewTradesSummary
            // 
            this.gridViewTradesSummary.Appearance.BandPanel.BackColor = System.Drawing.Color.DarkTurquoise;
            this.gridViewTradesSummary.Appearance.BandPanel.Options.UseBackColor = true;
            this.gridViewTradesSummary.Appearance.BandPanelBackground.BackColor = System.Drawing.Color.DarkTurquoise;
            this.gridViewTradesSummary.Appearance.BandPanelBackground.Options.UseBackColor = true;
            this.gridViewTradesSummary.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.gridViewTradesSummary.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridViewTradesSummary.Appearance.OddRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.gridViewTradesSummary.Appearance.OddRow.Options.UseBackColor = true;
            this.gridViewTradesSummary.Appearance.ViewCaption.BackColor = System.Drawing.Color.DarkTurquoise;
            this.gridViewTradesSummary.Appearance.ViewCaption.Options.UseBackColor = true;
            this.gridViewTradesSummary.AutoScrollDirection = GUI.ADAutoScrollDirection.Ascending;
            this.gridViewTradesSummary.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.BandTrades,
            this.BandAllTrades,
            this.BandWithProfit,
            this.BandWithLoss});
            this.gridViewTradesSummary.CellPaddingLeft = 0;
            this.gridViewTradesSummary.CellPaddingRight = 0;
            this.gridViewTradesSummary.ColumnHeadersActive = false;
            this.gridViewTradesSummary.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.labelSPL,
            this.labelQty,
            this.labelPercent,
            this.labelAverage,
            this.labelAveragePercent,
            this.labelMaximum,
            this.labelMaximumPercent,
            this.labelMaxSequence,
            this.labelAverageSequence,
            this.allSPL,
            this.profitSPL,
            this.lossSPL,
            this.allQty,
            this.profitQty,
            this.lossQty,
            this.allPercent,
            this.profitPercent,
            this.lossPercent,
            this.allAverage,
            this.profitAverage,
            this.lossAverage,
            this.allAveragePercent,
            this.profitAveragePercent,
            this.lossAveragePercent,
            this.allMaximum,
            this.profitMaximum,
            this.lossMaximum,
            this.allMaximumPercent,
            this.profitMaximumPercent,
            this.lossMaximumPercent,
            this.allMaxSequence,
            this.profitMaxSequence,
            this.lossMaxSequence,
            this.allAverageSequence,
            this.profitAverageSequence,
            this.lossAverageSequence});
            this.gridViewTradesSummary.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridViewTradesSummary.GridControl = this.GridTradesSummary;
            this.gridViewTradesSummary.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.gridViewTradesSummary.MinRowHeightCorrection = 0;
            this.gridViewTradesSummary.Name = "gridViewTradesSummary";
            this.gridViewTradesSummary.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewTradesSummary.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewTradesSummary.OptionsBehavior.Editable = false;
            this.gridViewTradesSummary.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewTradesSummary.OptionsCustomization.AllowColumnResizing = false;
            this.gridViewTradesSummary.OptionsCustomization.AllowFilter = false;
            this.gridViewTradesSummary.OptionsCustomization.AllowGroup = false;
            this.gridViewTradesSummary.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridViewTradesSummary.OptionsCustomization.AllowSort = false;
            this.gridViewTradesSummary.OptionsMenu.EnableColumnMenu = false;
            this.gridViewTradesSummary.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewTradesSummary.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewTradesSummary.OptionsSelection.MultiSelect = true;
            this.gridViewTradesSummary.OptionsView.ColumnAutoWidth = true;
            this.gridViewTradesSummary.OptionsView.ShowColumnHeaders = false;
            this.gridViewTradesSummary.OptionsView.ShowDetailButtons = false;
            this.gridViewTradesSummary.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gridViewTradesSummary.OptionsView.ShowGroupPanel = false;
            this.gridViewTradesSummary.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
            this.gridViewTradesSummary.OptionsView.ShowIndicator = false;
            this.gridViewTradesSummary.ShowHorizontalLine = true;
            this.gridViewTradesSummary.StretchBandRows = false;
            this.gridViewTradesSummary.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            // 
            // BandTrades
            // 
            this.BandTrades.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.BandTrades.AppearanceHeader.Options.UseFont = true;
            this.BandTrades.Caption = "Операции";
            this.BandTrades.Columns.Add(this.labelSPL);
            this.BandTrades.Columns.Add(this.labelQty);
            this.BandTrades.Columns.Add(this.labelPercent);
            this.BandTrades.Columns.Add(this.labelAverage);
            this.BandTrades.Columns.Add(this.labelAveragePercent);
            this.BandTrades.Columns.Add(this.labelMaximum);
            this.BandTrades.Columns.Add(this.labelMaximumPercent);
            this.BandTrades.Columns.Add(this.labelMaxSequence);
            this.BandTrades.Columns.Add(this.labelAverageSequence);
            this.BandTrades.MinWidth = 220;
            this.BandTrades.Name = "BandTrades";
            this.BandTrades.OptionsBand.AllowSize = false;
            this.BandTrades.VisibleIndex = 0;
            this.BandTrades.Width = 220;
            // 
            // labelSPL
            // 
            this.labelSPL.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelSPL.AppearanceCell.Options.UseFont = true;
            this.labelSPL.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelSPL.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelSPL.AppearanceHeader.Options.UseBackColor = true;
            this.labelSPL.AppearanceHeader.Options.UseFont = true;
            this.labelSPL.Caption = "Суммарная Прибыль/Убыток";
            this.labelSPL.FieldName = "LabelSPL";
            this.labelSPL.Name = "labelSPL";
            this.labelSPL.OptionsColumn.AllowEdit = false;
            this.labelSPL.OptionsColumn.AllowFocus = false;
            this.labelSPL.OptionsColumn.AllowMove = false;
            this.labelSPL.OptionsColumn.AllowSize = false;
            this.labelSPL.OptionsColumn.ReadOnly = true;
            this.labelSPL.OptionsColumn.ShowCaption = false;
            this.labelSPL.Visible = true;
            this.labelSPL.Width = 220;
            // 
            // labelQty
            // 
            this.labelQty.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelQty.AppearanceCell.Options.UseFont = true;
            this.labelQty.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelQty.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelQty.AppearanceHeader.Options.UseBackColor = true;
            this.labelQty.AppearanceHeader.Options.UseFont = true;
            this.labelQty.Caption = "Количество";
            this.labelQty.FieldName = "LabelQty";
            this.labelQty.Name = "labelQty";
            this.labelQty.OptionsColumn.AllowEdit = false;
            this.labelQty.OptionsColumn.AllowFocus = false;
            this.labelQty.OptionsColumn.AllowMove = false;
            this.labelQty.OptionsColumn.AllowSize = false;
            this.labelQty.OptionsColumn.ReadOnly = true;
            this.labelQty.OptionsColumn.ShowCaption = false;
            this.labelQty.RowIndex = 1;
            this.labelQty.Visible = true;
            this.labelQty.Width = 220;
            // 
            // labelPercent
            // 
            this.labelPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelPercent.AppearanceCell.Options.UseFont = true;
            this.labelPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelPercent.AppearanceHeader.Options.UseBackColor = true;
            this.labelPercent.AppearanceHeader.Options.UseFont = true;
            this.labelPercent.Caption = "Процент, %";
            this.labelPercent.FieldName = "LabelPercent";
            this.labelPercent.Name = "labelPercent";
            this.labelPercent.OptionsColumn.AllowEdit = false;
            this.labelPercent.OptionsColumn.AllowFocus = false;
            this.labelPercent.OptionsColumn.AllowMove = false;
            this.labelPercent.OptionsColumn.AllowSize = false;
            this.labelPercent.OptionsColumn.ReadOnly = true;
            this.labelPercent.OptionsColumn.ShowCaption = false;
            this.labelPercent.RowIndex = 2;
            this.labelPercent.Visible = true;
            this.labelPercent.Width = 220;
            // 
            // labelAverage
            // 
            this.labelAverage.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelAverage.AppearanceCell.Options.UseFont = true;
            this.labelAverage.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelAverage.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelAverage.AppearanceHeader.Options.UseBackColor = true;
            this.labelAverage.AppearanceHeader.Options.UseFont = true;
            this.labelAverage.Caption = "Средняя";
            this.labelAverage.FieldName = "LabelAverage";
            this.labelAverage.Name = "labelAverage";
            this.labelAverage.OptionsColumn.AllowEdit = false;
            this.labelAverage.OptionsColumn.AllowFocus = false;
            this.labelAverage.OptionsColumn.AllowMove = false;
            this.labelAverage.OptionsColumn.AllowSize = false;
            this.labelAverage.OptionsColumn.ReadOnly = true;
            this.labelAverage.OptionsColumn.ShowCaption = false;
            this.labelAverage.RowIndex = 3;
            this.labelAverage.Visible = true;
            this.labelAverage.Width = 220;
            // 
            // labelAveragePercent
            // 
            this.labelAveragePercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelAveragePercent.AppearanceCell.Options.UseFont = true;
            this.labelAveragePercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelAveragePercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelAveragePercent.AppearanceHeader.Options.UseBackColor = true;
            this.labelAveragePercent.AppearanceHeader.Options.UseFont = true;
            this.labelAveragePercent.Caption = "Средняя, %";
            this.labelAveragePercent.FieldName = "LabelAveragePercent";
            this.labelAveragePercent.Name = "labelAveragePercent";
            this.labelAveragePercent.OptionsColumn.AllowEdit = false;
            this.labelAveragePercent.OptionsColumn.AllowFocus = false;
            this.labelAveragePercent.OptionsColumn.AllowMove = false;
            this.labelAveragePercent.OptionsColumn.AllowSize = false;
            this.labelAveragePercent.OptionsColumn.ReadOnly = true;
            this.labelAveragePercent.OptionsColumn.ShowCaption = false;
            this.labelAveragePercent.RowIndex = 4;
            this.labelAveragePercent.Visible = true;
            this.labelAveragePercent.Width = 220;
            // 
            // labelMaximum
            // 
            this.labelMaximum.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelMaximum.AppearanceCell.Options.UseFont = true;
            this.labelMaximum.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelMaximum.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelMaximum.AppearanceHeader.Options.UseBackColor = true;
            this.labelMaximum.AppearanceHeader.Options.UseFont = true;
            this.labelMaximum.Caption = "Наибольшая";
            this.labelMaximum.FieldName = "LabelMaximum";
            this.labelMaximum.Name = "labelMaximum";
            this.labelMaximum.OptionsColumn.AllowEdit = false;
            this.labelMaximum.OptionsColumn.AllowFocus = false;
            this.labelMaximum.OptionsColumn.AllowMove = false;
            this.labelMaximum.OptionsColumn.AllowSize = false;
            this.labelMaximum.OptionsColumn.ReadOnly = true;
            this.labelMaximum.OptionsColumn.ShowCaption = false;
            this.labelMaximum.RowIndex = 5;
            this.labelMaximum.Visible = true;
            this.labelMaximum.Width = 220;
            // 
            // labelMaximumPercent
            // 
            this.labelMaximumPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelMaximumPercent.AppearanceCell.Options.UseFont = true;
            this.labelMaximumPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelMaximumPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelMaximumPercent.AppearanceHeader.Options.UseBackColor = true;
            this.labelMaximumPercent.AppearanceHeader.Options.UseFont = true;
            this.labelMaximumPercent.Caption = "Наибольшая, %";
            this.labelMaximumPercent.FieldName = "LabelMaximumPercent";
            this.labelMaximumPercent.Name = "labelMaximumPercent";
            this.labelMaximumPercent.OptionsColumn.AllowEdit = false;
            this.labelMaximumPercent.OptionsColumn.AllowFocus = false;
            this.labelMaximumPercent.OptionsColumn.AllowMove = false;
            this.labelMaximumPercent.OptionsColumn.AllowSize = false;
            this.labelMaximumPercent.OptionsColumn.ReadOnly = true;
            this.labelMaximumPercent.OptionsColumn.ShowCaption = false;
            this.labelMaximumPercent.RowIndex = 6;
            this.labelMaximumPercent.Visible = true;
            this.labelMaximumPercent.Width = 220;
            // 
            // labelMaxSequence
            // 
            this.labelMaxSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelMaxSequence.AppearanceCell.Options.UseFont = true;
            this.labelMaxSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelMaxSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelMaxSequence.AppearanceHeader.Options.UseBackColor = true;
            this.labelMaxSequence.AppearanceHeader.Options.UseFont = true;
            this.labelMaxSequence.Caption = "Максимальная последовательность";
            this.labelMaxSequence.FieldName = "LabelMaxSequence";
            this.labelMaxSequence.Name = "labelMaxSequence";
            this.labelMaxSequence.OptionsColumn.AllowEdit = false;
            this.labelMaxSequence.OptionsColumn.AllowFocus = false;
            this.labelMaxSequence.OptionsColumn.AllowMove = false;
            this.labelMaxSequence.OptionsColumn.AllowSize = false;
            this.labelMaxSequence.OptionsColumn.ReadOnly = true;
            this.labelMaxSequence.OptionsColumn.ShowCaption = false;
            this.labelMaxSequence.RowIndex = 7;
            this.labelMaxSequence.Visible = true;
            this.labelMaxSequence.Width = 220;
            // 
            // labelAverageSequence
            // 
            this.labelAverageSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelAverageSequence.AppearanceCell.Options.UseFont = true;
            this.labelAverageSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.labelAverageSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labelAverageSequence.AppearanceHeader.Options.UseBackColor = true;
            this.labelAverageSequence.AppearanceHeader.Options.UseFont = true;
            this.labelAverageSequence.Caption = "Ср. продолжительность, баров";
            this.labelAverageSequence.FieldName = "LabelAverageSequence";
            this.labelAverageSequence.Name = "labelAverageSequence";
            this.labelAverageSequence.OptionsColumn.AllowEdit = false;
            this.labelAverageSequence.OptionsColumn.AllowFocus = false;
            this.labelAverageSequence.OptionsColumn.AllowMove = false;
            this.labelAverageSequence.OptionsColumn.AllowSize = false;
            this.labelAverageSequence.OptionsColumn.ReadOnly = true;
            this.labelAverageSequence.OptionsColumn.ShowCaption = false;
            this.labelAverageSequence.RowIndex = 8;
            this.labelAverageSequence.Width = 215;
            // 
            // BandAllTrades
            // 
            this.BandAllTrades.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.BandAllTrades.AppearanceHeader.Options.UseFont = true;
            this.BandAllTrades.Caption = "ВСЕ СДЕЛКИ";
            this.BandAllTrades.Columns.Add(this.allSPL);
            this.BandAllTrades.Columns.Add(this.allQty);
            this.BandAllTrades.Columns.Add(this.allPercent);
            this.BandAllTrades.Columns.Add(this.allAverage);
            this.BandAllTrades.Columns.Add(this.allAveragePercent);
            this.BandAllTrades.Columns.Add(this.allMaximum);
            this.BandAllTrades.Columns.Add(this.allMaximumPercent);
            this.BandAllTrades.Columns.Add(this.allMaxSequence);
            this.BandAllTrades.Columns.Add(this.allAverageSequence);
            this.BandAllTrades.Name = "BandAllTrades";
            this.BandAllTrades.VisibleIndex = 1;
            this.BandAllTrades.Width = 100;
            // 
            // allSPL
            // 
            this.allSPL.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allSPL.AppearanceCell.Options.UseFont = true;
            this.allSPL.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allSPL.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allSPL.AppearanceHeader.Options.UseBackColor = true;
            this.allSPL.AppearanceHeader.Options.UseFont = true;
            this.allSPL.FieldName = "AllSPL";
            this.allSPL.Name = "allSPL";
            this.allSPL.OptionsColumn.AllowEdit = false;
            this.allSPL.OptionsColumn.AllowFocus = false;
            this.allSPL.OptionsColumn.AllowMove = false;
            this.allSPL.OptionsColumn.AllowSize = false;
            this.allSPL.OptionsColumn.ReadOnly = true;
            this.allSPL.OptionsColumn.ShowCaption = false;
            this.allSPL.Visible = true;
            this.allSPL.Width = 100;
            // 
            // allQty
            // 
            this.allQty.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allQty.AppearanceCell.Options.UseFont = true;
            this.allQty.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allQty.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allQty.AppearanceHeader.Options.UseBackColor = true;
            this.allQty.AppearanceHeader.Options.UseFont = true;
            this.allQty.FieldName = "AllQty";
            this.allQty.Name = "allQty";
            this.allQty.OptionsColumn.AllowEdit = false;
            this.allQty.OptionsColumn.AllowFocus = false;
            this.allQty.OptionsColumn.AllowMove = false;
            this.allQty.OptionsColumn.AllowSize = false;
            this.allQty.OptionsColumn.ReadOnly = true;
            this.allQty.OptionsColumn.ShowCaption = false;
            this.allQty.RowIndex = 1;
            this.allQty.Visible = true;
            this.allQty.Width = 100;
            // 
            // allPercent
            // 
            this.allPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allPercent.AppearanceCell.Options.UseFont = true;
            this.allPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allPercent.AppearanceHeader.Options.UseBackColor = true;
            this.allPercent.AppearanceHeader.Options.UseFont = true;
            this.allPercent.FieldName = "AllPercent";
            this.allPercent.Name = "allPercent";
            this.allPercent.OptionsColumn.AllowEdit = false;
            this.allPercent.OptionsColumn.AllowFocus = false;
            this.allPercent.OptionsColumn.AllowMove = false;
            this.allPercent.OptionsColumn.AllowSize = false;
            this.allPercent.OptionsColumn.ReadOnly = true;
            this.allPercent.OptionsColumn.ShowCaption = false;
            this.allPercent.RowIndex = 2;
            this.allPercent.Visible = true;
            this.allPercent.Width = 100;
            // 
            // allAverage
            // 
            this.allAverage.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allAverage.AppearanceCell.Options.UseFont = true;
            this.allAverage.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allAverage.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allAverage.AppearanceHeader.Options.UseBackColor = true;
            this.allAverage.AppearanceHeader.Options.UseFont = true;
            this.allAverage.FieldName = "AllAverage";
            this.allAverage.Name = "allAverage";
            this.allAverage.OptionsColumn.AllowEdit = false;
            this.allAverage.OptionsColumn.AllowFocus = false;
            this.allAverage.OptionsColumn.AllowMove = false;
            this.allAverage.OptionsColumn.AllowSize = false;
            this.allAverage.OptionsColumn.ReadOnly = true;
            this.allAverage.OptionsColumn.ShowCaption = false;
            this.allAverage.RowIndex = 3;
            this.allAverage.Visible = true;
            this.allAverage.Width = 100;
            // 
            // allAveragePercent
            // 
            this.allAveragePercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allAveragePercent.AppearanceCell.Options.UseFont = true;
            this.allAveragePercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allAveragePercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allAveragePercent.AppearanceHeader.Options.UseBackColor = true;
            this.allAveragePercent.AppearanceHeader.Options.UseFont = true;
            this.allAveragePercent.FieldName = "AllAveragePercent";
            this.allAveragePercent.Name = "allAveragePercent";
            this.allAveragePercent.OptionsColumn.AllowEdit = false;
            this.allAveragePercent.OptionsColumn.AllowFocus = false;
            this.allAveragePercent.OptionsColumn.AllowMove = false;
            this.allAveragePercent.OptionsColumn.AllowSize = false;
            this.allAveragePercent.OptionsColumn.ReadOnly = true;
            this.allAveragePercent.OptionsColumn.ShowCaption = false;
            this.allAveragePercent.RowIndex = 4;
            this.allAveragePercent.Visible = true;
            this.allAveragePercent.Width = 100;
            // 
            // allMaximum
            // 
            this.allMaximum.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allMaximum.AppearanceCell.Options.UseFont = true;
            this.allMaximum.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allMaximum.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allMaximum.AppearanceHeader.Options.UseBackColor = true;
            this.allMaximum.AppearanceHeader.Options.UseFont = true;
            this.allMaximum.FieldName = "AllMaximum";
            this.allMaximum.Name = "allMaximum";
            this.allMaximum.OptionsColumn.AllowEdit = false;
            this.allMaximum.OptionsColumn.AllowFocus = false;
            this.allMaximum.OptionsColumn.AllowMove = false;
            this.allMaximum.OptionsColumn.AllowSize = false;
            this.allMaximum.OptionsColumn.ReadOnly = true;
            this.allMaximum.OptionsColumn.ShowCaption = false;
            this.allMaximum.RowIndex = 5;
            this.allMaximum.Visible = true;
            this.allMaximum.Width = 100;
            // 
            // allMaximumPercent
            // 
            this.allMaximumPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allMaximumPercent.AppearanceCell.Options.UseFont = true;
            this.allMaximumPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allMaximumPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allMaximumPercent.AppearanceHeader.Options.UseBackColor = true;
            this.allMaximumPercent.AppearanceHeader.Options.UseFont = true;
            this.allMaximumPercent.FieldName = "AllMaximumPercent";
            this.allMaximumPercent.Name = "allMaximumPercent";
            this.allMaximumPercent.OptionsColumn.AllowEdit = false;
            this.allMaximumPercent.OptionsColumn.AllowFocus = false;
            this.allMaximumPercent.OptionsColumn.AllowMove = false;
            this.allMaximumPercent.OptionsColumn.AllowSize = false;
            this.allMaximumPercent.OptionsColumn.ReadOnly = true;
            this.allMaximumPercent.OptionsColumn.ShowCaption = false;
            this.allMaximumPercent.RowIndex = 6;
            this.allMaximumPercent.Visible = true;
            this.allMaximumPercent.Width = 100;
            // 
            // allMaxSequence
            // 
            this.allMaxSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allMaxSequence.AppearanceCell.Options.UseFont = true;
            this.allMaxSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allMaxSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allMaxSequence.AppearanceHeader.Options.UseBackColor = true;
            this.allMaxSequence.AppearanceHeader.Options.UseFont = true;
            this.allMaxSequence.FieldName = "AllMaxSequence";
            this.allMaxSequence.Name = "allMaxSequence";
            this.allMaxSequence.OptionsColumn.AllowEdit = false;
            this.allMaxSequence.OptionsColumn.AllowFocus = false;
            this.allMaxSequence.OptionsColumn.AllowMove = false;
            this.allMaxSequence.OptionsColumn.AllowSize = false;
            this.allMaxSequence.OptionsColumn.ReadOnly = true;
            this.allMaxSequence.OptionsColumn.ShowCaption = false;
            this.allMaxSequence.RowIndex = 7;
            this.allMaxSequence.Visible = true;
            this.allMaxSequence.Width = 100;
            // 
            // allAverageSequence
            // 
            this.allAverageSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allAverageSequence.AppearanceCell.Options.UseFont = true;
            this.allAverageSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.allAverageSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.allAverageSequence.AppearanceHeader.Options.UseBackColor = true;
            this.allAverageSequence.AppearanceHeader.Options.UseFont = true;
            this.allAverageSequence.FieldName = "AllAverageSequence";
            this.allAverageSequence.Name = "allAverageSequence";
            this.allAverageSequence.OptionsColumn.AllowEdit = false;
            this.allAverageSequence.OptionsColumn.AllowFocus = false;
            this.allAverageSequence.OptionsColumn.AllowMove = false;
            this.allAverageSequence.OptionsColumn.AllowSize = false;
            this.allAverageSequence.OptionsColumn.ReadOnly = true;
            this.allAverageSequence.OptionsColumn.ShowCaption = false;
            this.allAverageSequence.RowIndex = 8;
            this.allAverageSequence.Width = 127;
            // 
            // BandWithProfit
            // 
            this.BandWithProfit.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.BandWithProfit.AppearanceHeader.Options.UseFont = true;
            this.BandWithProfit.Caption = "ПРИБЫЛЬНЫЕ";
            this.BandWithProfit.Columns.Add(this.profitSPL);
            this.BandWithProfit.Columns.Add(this.profitQty);
            this.BandWithProfit.Columns.Add(this.profitPercent);
            this.BandWithProfit.Columns.Add(this.profitAverage);
            this.BandWithProfit.Columns.Add(this.profitAveragePercent);
            this.BandWithProfit.Columns.Add(this.profitMaximum);
            this.BandWithProfit.Columns.Add(this.profitMaximumPercent);
            this.BandWithProfit.Columns.Add(this.profitMaxSequence);
            this.BandWithProfit.Columns.Add(this.profitAverageSequence);
            this.BandWithProfit.Name = "BandWithProfit";
            this.BandWithProfit.VisibleIndex = 2;
            this.BandWithProfit.Width = 100;
            // 
            // profitSPL
            // 
            this.profitSPL.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitSPL.AppearanceCell.Options.UseFont = true;
            this.profitSPL.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitSPL.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitSPL.AppearanceHeader.Options.UseBackColor = true;
            this.profitSPL.AppearanceHeader.Options.UseFont = true;
            this.profitSPL.FieldName = "ProfitSPL";
            this.profitSPL.Name = "profitSPL";
            this.profitSPL.OptionsColumn.AllowEdit = false;
            this.profitSPL.OptionsColumn.AllowFocus = false;
            this.profitSPL.OptionsColumn.AllowMove = false;
            this.profitSPL.OptionsColumn.AllowSize = false;
            this.profitSPL.OptionsColumn.ReadOnly = true;
            this.profitSPL.OptionsColumn.ShowCaption = false;
            this.profitSPL.Visible = true;
            this.profitSPL.Width = 100;
            // 
            // profitQty
            // 
            this.profitQty.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitQty.AppearanceCell.Options.UseFont = true;
            this.profitQty.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitQty.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitQty.AppearanceHeader.Options.UseBackColor = true;
            this.profitQty.AppearanceHeader.Options.UseFont = true;
            this.profitQty.FieldName = "ProfitQty";
            this.profitQty.Name = "profitQty";
            this.profitQty.OptionsColumn.AllowEdit = false;
            this.profitQty.OptionsColumn.AllowFocus = false;
            this.profitQty.OptionsColumn.AllowMove = false;
            this.profitQty.OptionsColumn.AllowSize = false;
            this.profitQty.OptionsColumn.ReadOnly = true;
            this.profitQty.OptionsColumn.ShowCaption = false;
            this.profitQty.RowIndex = 1;
            this.profitQty.Visible = true;
            this.profitQty.Width = 100;
            // 
            // profitPercent
            // 
            this.profitPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitPercent.AppearanceCell.Options.UseFont = true;
            this.profitPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitPercent.AppearanceHeader.Options.UseBackColor = true;
            this.profitPercent.AppearanceHeader.Options.UseFont = true;
            this.profitPercent.FieldName = "ProfitPercent";
            this.profitPercent.Name = "profitPercent";
            this.profitPercent.OptionsColumn.AllowEdit = false;
            this.profitPercent.OptionsColumn.AllowFocus = false;
            this.profitPercent.OptionsColumn.AllowMove = false;
            this.profitPercent.OptionsColumn.AllowSize = false;
            this.profitPercent.OptionsColumn.ReadOnly = true;
            this.profitPercent.OptionsColumn.ShowCaption = false;
            this.profitPercent.RowIndex = 2;
            this.profitPercent.Visible = true;
            this.profitPercent.Width = 100;
            // 
            // profitAverage
            // 
            this.profitAverage.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitAverage.AppearanceCell.Options.UseFont = true;
            this.profitAverage.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitAverage.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitAverage.AppearanceHeader.Options.UseBackColor = true;
            this.profitAverage.AppearanceHeader.Options.UseFont = true;
            this.profitAverage.FieldName = "ProfitAverage";
            this.profitAverage.Name = "profitAverage";
            this.profitAverage.OptionsColumn.AllowEdit = false;
            this.profitAverage.OptionsColumn.AllowFocus = false;
            this.profitAverage.OptionsColumn.AllowMove = false;
            this.profitAverage.OptionsColumn.AllowSize = false;
            this.profitAverage.OptionsColumn.ReadOnly = true;
            this.profitAverage.OptionsColumn.ShowCaption = false;
            this.profitAverage.RowIndex = 3;
            this.profitAverage.Visible = true;
            this.profitAverage.Width = 100;
            // 
            // profitAveragePercent
            // 
            this.profitAveragePercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitAveragePercent.AppearanceCell.Options.UseFont = true;
            this.profitAveragePercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitAveragePercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitAveragePercent.AppearanceHeader.Options.UseBackColor = true;
            this.profitAveragePercent.AppearanceHeader.Options.UseFont = true;
            this.profitAveragePercent.FieldName = "ProfitAveragePercent";
            this.profitAveragePercent.Name = "profitAveragePercent";
            this.profitAveragePercent.OptionsColumn.AllowEdit = false;
            this.profitAveragePercent.OptionsColumn.AllowFocus = false;
            this.profitAveragePercent.OptionsColumn.AllowMove = false;
            this.profitAveragePercent.OptionsColumn.AllowSize = false;
            this.profitAveragePercent.OptionsColumn.ReadOnly = true;
            this.profitAveragePercent.OptionsColumn.ShowCaption = false;
            this.profitAveragePercent.RowIndex = 4;
            this.profitAveragePercent.Visible = true;
            this.profitAveragePercent.Width = 100;
            // 
            // profitMaximum
            // 
            this.profitMaximum.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitMaximum.AppearanceCell.Options.UseFont = true;
            this.profitMaximum.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitMaximum.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitMaximum.AppearanceHeader.Options.UseBackColor = true;
            this.profitMaximum.AppearanceHeader.Options.UseFont = true;
            this.profitMaximum.FieldName = "ProfitMaximum";
            this.profitMaximum.Name = "profitMaximum";
            this.profitMaximum.OptionsColumn.AllowEdit = false;
            this.profitMaximum.OptionsColumn.AllowFocus = false;
            this.profitMaximum.OptionsColumn.AllowMove = false;
            this.profitMaximum.OptionsColumn.AllowSize = false;
            this.profitMaximum.OptionsColumn.ReadOnly = true;
            this.profitMaximum.OptionsColumn.ShowCaption = false;
            this.profitMaximum.RowIndex = 5;
            this.profitMaximum.Visible = true;
            this.profitMaximum.Width = 100;
            // 
            // profitMaximumPercent
            // 
            this.profitMaximumPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitMaximumPercent.AppearanceCell.Options.UseFont = true;
            this.profitMaximumPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitMaximumPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitMaximumPercent.AppearanceHeader.Options.UseBackColor = true;
            this.profitMaximumPercent.AppearanceHeader.Options.UseFont = true;
            this.profitMaximumPercent.FieldName = "ProfitMaximumPercent";
            this.profitMaximumPercent.Name = "profitMaximumPercent";
            this.profitMaximumPercent.OptionsColumn.AllowEdit = false;
            this.profitMaximumPercent.OptionsColumn.AllowFocus = false;
            this.profitMaximumPercent.OptionsColumn.AllowMove = false;
            this.profitMaximumPercent.OptionsColumn.AllowSize = false;
            this.profitMaximumPercent.OptionsColumn.ReadOnly = true;
            this.profitMaximumPercent.OptionsColumn.ShowCaption = false;
            this.profitMaximumPercent.RowIndex = 6;
            this.profitMaximumPercent.Visible = true;
            this.profitMaximumPercent.Width = 100;
            // 
            // profitMaxSequence
            // 
            this.profitMaxSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitMaxSequence.AppearanceCell.Options.UseFont = true;
            this.profitMaxSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitMaxSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitMaxSequence.AppearanceHeader.Options.UseBackColor = true;
            this.profitMaxSequence.AppearanceHeader.Options.UseFont = true;
            this.profitMaxSequence.FieldName = "ProfitMaxSequence";
            this.profitMaxSequence.Name = "profitMaxSequence";
            this.profitMaxSequence.OptionsColumn.AllowEdit = false;
            this.profitMaxSequence.OptionsColumn.AllowFocus = false;
            this.profitMaxSequence.OptionsColumn.AllowMove = false;
            this.profitMaxSequence.OptionsColumn.AllowSize = false;
            this.profitMaxSequence.OptionsColumn.ReadOnly = true;
            this.profitMaxSequence.OptionsColumn.ShowCaption = false;
            this.profitMaxSequence.RowIndex = 7;
            this.profitMaxSequence.Visible = true;
            this.profitMaxSequence.Width = 100;
            // 
            // profitAverageSequence
            // 
            this.profitAverageSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitAverageSequence.AppearanceCell.Options.UseFont = true;
            this.profitAverageSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.profitAverageSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.profitAverageSequence.AppearanceHeader.Options.UseBackColor = true;
            this.profitAverageSequence.AppearanceHeader.Options.UseFont = true;
            this.profitAverageSequence.FieldName = "ProfitAverageSequence";
            this.profitAverageSequence.Name = "profitAverageSequence";
            this.profitAverageSequence.OptionsColumn.AllowEdit = false;
            this.profitAverageSequence.OptionsColumn.AllowFocus = false;
            this.profitAverageSequence.OptionsColumn.AllowMove = false;
            this.profitAverageSequence.OptionsColumn.AllowSize = false;
            this.profitAverageSequence.OptionsColumn.ReadOnly = true;
            this.profitAverageSequence.OptionsColumn.ShowCaption = false;
            this.profitAverageSequence.RowIndex = 8;
            this.profitAverageSequence.Width = 125;
            // 
            // BandWithLoss
            // 
            this.BandWithLoss.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.BandWithLoss.AppearanceHeader.Options.UseFont = true;
            this.BandWithLoss.Caption = "УБЫТОЧНЫЕ";
            this.BandWithLoss.Columns.Add(this.lossSPL);
            this.BandWithLoss.Columns.Add(this.lossQty);
            this.BandWithLoss.Columns.Add(this.lossPercent);
            this.BandWithLoss.Columns.Add(this.lossAverage);
            this.BandWithLoss.Columns.Add(this.lossAveragePercent);
            this.BandWithLoss.Columns.Add(this.lossMaximum);
            this.BandWithLoss.Columns.Add(this.lossMaximumPercent);
            this.BandWithLoss.Columns.Add(this.lossMaxSequence);
            this.BandWithLoss.Columns.Add(this.lossAverageSequence);
            this.BandWithLoss.Name = "BandWithLoss";
            this.BandWithLoss.VisibleIndex = 3;
            this.BandWithLoss.Width = 100;
            // 
            // lossSPL
            // 
            this.lossSPL.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossSPL.AppearanceCell.Options.UseFont = true;
            this.lossSPL.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossSPL.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossSPL.AppearanceHeader.Options.UseBackColor = true;
            this.lossSPL.AppearanceHeader.Options.UseFont = true;
            this.lossSPL.FieldName = "LossSPL";
            this.lossSPL.Name = "lossSPL";
            this.lossSPL.OptionsColumn.AllowEdit = false;
            this.lossSPL.OptionsColumn.AllowFocus = false;
            this.lossSPL.OptionsColumn.AllowMove = false;
            this.lossSPL.OptionsColumn.AllowSize = false;
            this.lossSPL.OptionsColumn.ReadOnly = true;
            this.lossSPL.OptionsColumn.ShowCaption = false;
            this.lossSPL.Visible = true;
            this.lossSPL.Width = 100;
            // 
            // lossQty
            // 
            this.lossQty.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossQty.AppearanceCell.Options.UseFont = true;
            this.lossQty.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossQty.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossQty.AppearanceHeader.Options.UseBackColor = true;
            this.lossQty.AppearanceHeader.Options.UseFont = true;
            this.lossQty.FieldName = "LossQty";
            this.lossQty.Name = "lossQty";
            this.lossQty.OptionsColumn.AllowEdit = false;
            this.lossQty.OptionsColumn.AllowFocus = false;
            this.lossQty.OptionsColumn.AllowMove = false;
            this.lossQty.OptionsColumn.AllowSize = false;
            this.lossQty.OptionsColumn.ReadOnly = true;
            this.lossQty.OptionsColumn.ShowCaption = false;
            this.lossQty.RowIndex = 1;
            this.lossQty.Visible = true;
            this.lossQty.Width = 100;
            // 
            // lossPercent
            // 
            this.lossPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossPercent.AppearanceCell.Options.UseFont = true;
            this.lossPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossPercent.AppearanceHeader.Options.UseBackColor = true;
            this.lossPercent.AppearanceHeader.Options.UseFont = true;
            this.lossPercent.FieldName = "LossPercent";
            this.lossPercent.Name = "lossPercent";
            this.lossPercent.OptionsColumn.AllowEdit = false;
            this.lossPercent.OptionsColumn.AllowFocus = false;
            this.lossPercent.OptionsColumn.AllowMove = false;
            this.lossPercent.OptionsColumn.AllowSize = false;
            this.lossPercent.OptionsColumn.ReadOnly = true;
            this.lossPercent.OptionsColumn.ShowCaption = false;
            this.lossPercent.RowIndex = 2;
            this.lossPercent.Visible = true;
            this.lossPercent.Width = 100;
            // 
            // lossAverage
            // 
            this.lossAverage.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossAverage.AppearanceCell.Options.UseFont = true;
            this.lossAverage.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossAverage.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossAverage.AppearanceHeader.Options.UseBackColor = true;
            this.lossAverage.AppearanceHeader.Options.UseFont = true;
            this.lossAverage.FieldName = "LossAverage";
            this.lossAverage.Name = "lossAverage";
            this.lossAverage.OptionsColumn.AllowEdit = false;
            this.lossAverage.OptionsColumn.AllowFocus = false;
            this.lossAverage.OptionsColumn.AllowMove = false;
            this.lossAverage.OptionsColumn.AllowSize = false;
            this.lossAverage.OptionsColumn.ReadOnly = true;
            this.lossAverage.OptionsColumn.ShowCaption = false;
            this.lossAverage.RowIndex = 3;
            this.lossAverage.Visible = true;
            this.lossAverage.Width = 100;
            // 
            // lossAveragePercent
            // 
            this.lossAveragePercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossAveragePercent.AppearanceCell.Options.UseFont = true;
            this.lossAveragePercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossAveragePercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossAveragePercent.AppearanceHeader.Options.UseBackColor = true;
            this.lossAveragePercent.AppearanceHeader.Options.UseFont = true;
            this.lossAveragePercent.FieldName = "LossAveragePercent";
            this.lossAveragePercent.Name = "lossAveragePercent";
            this.lossAveragePercent.OptionsColumn.AllowEdit = false;
            this.lossAveragePercent.OptionsColumn.AllowFocus = false;
            this.lossAveragePercent.OptionsColumn.AllowMove = false;
            this.lossAveragePercent.OptionsColumn.AllowSize = false;
            this.lossAveragePercent.OptionsColumn.ReadOnly = true;
            this.lossAveragePercent.OptionsColumn.ShowCaption = false;
            this.lossAveragePercent.RowIndex = 4;
            this.lossAveragePercent.Visible = true;
            this.lossAveragePercent.Width = 100;
            // 
            // lossMaximum
            // 
            this.lossMaximum.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossMaximum.AppearanceCell.Options.UseFont = true;
            this.lossMaximum.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossMaximum.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossMaximum.AppearanceHeader.Options.UseBackColor = true;
            this.lossMaximum.AppearanceHeader.Options.UseFont = true;
            this.lossMaximum.FieldName = "LossMaximum";
            this.lossMaximum.Name = "lossMaximum";
            this.lossMaximum.OptionsColumn.AllowEdit = false;
            this.lossMaximum.OptionsColumn.AllowFocus = false;
            this.lossMaximum.OptionsColumn.AllowMove = false;
            this.lossMaximum.OptionsColumn.AllowSize = false;
            this.lossMaximum.OptionsColumn.ReadOnly = true;
            this.lossMaximum.OptionsColumn.ShowCaption = false;
            this.lossMaximum.RowIndex = 5;
            this.lossMaximum.Visible = true;
            this.lossMaximum.Width = 100;
            // 
            // lossMaximumPercent
            // 
            this.lossMaximumPercent.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossMaximumPercent.AppearanceCell.Options.UseFont = true;
            this.lossMaximumPercent.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossMaximumPercent.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossMaximumPercent.AppearanceHeader.Options.UseBackColor = true;
            this.lossMaximumPercent.AppearanceHeader.Options.UseFont = true;
            this.lossMaximumPercent.FieldName = "LossMaximumPercent";
            this.lossMaximumPercent.Name = "lossMaximumPercent";
            this.lossMaximumPercent.OptionsColumn.AllowEdit = false;
            this.lossMaximumPercent.OptionsColumn.AllowFocus = false;
            this.lossMaximumPercent.OptionsColumn.AllowMove = false;
            this.lossMaximumPercent.OptionsColumn.AllowSize = false;
            this.lossMaximumPercent.OptionsColumn.ReadOnly = true;
            this.lossMaximumPercent.OptionsColumn.ShowCaption = false;
            this.lossMaximumPercent.RowIndex = 6;
            this.lossMaximumPercent.Visible = true;
            this.lossMaximumPercent.Width = 100;
            // 
            // lossMaxSequence
            // 
            this.lossMaxSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossMaxSequence.AppearanceCell.Options.UseFont = true;
            this.lossMaxSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossMaxSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossMaxSequence.AppearanceHeader.Options.UseBackColor = true;
            this.lossMaxSequence.AppearanceHeader.Options.UseFont = true;
            this.lossMaxSequence.FieldName = "LossMaxSequence";
            this.lossMaxSequence.Name = "lossMaxSequence";
            this.lossMaxSequence.OptionsColumn.AllowEdit = false;
            this.lossMaxSequence.OptionsColumn.AllowFocus = false;
            this.lossMaxSequence.OptionsColumn.AllowMove = false;
            this.lossMaxSequence.OptionsColumn.AllowSize = false;
            this.lossMaxSequence.OptionsColumn.ReadOnly = true;
            this.lossMaxSequence.OptionsColumn.ShowCaption = false;
            this.lossMaxSequence.RowIndex = 7;
            this.lossMaxSequence.Visible = true;
            this.lossMaxSequence.Width = 100;
            // 
            // lossAverageSequence
            // 
            this.lossAverageSequence.AppearanceCell.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossAverageSequence.AppearanceCell.Options.UseFont = true;
            this.lossAverageSequence.AppearanceHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.lossAverageSequence.AppearanceHeader.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lossAverageSequence.AppearanceHeader.Options.UseBackColor = true;
            this.lossAverageSequence.AppearanceHeader.Options.UseFont = true;
            this.lossAverageSequence.FieldName = "LossAverageSequence";
            this.lossAverageSequence.Name = "lossAverageSequence";
            this.lossAverageSequence.OptionsColumn.AllowEdit = false;
            this.lossAverageSequence.OptionsColumn.AllowFocus = false;
            this.lossAverageSequence.OptionsColumn.AllowMove = false;
            this.lossAverageSequence.OptionsColumn.AllowSize = false;
            this.lossAverageSequence.OptionsColumn.ReadOnly = true;
            this.lossAverageSequence.OptionsColumn.ShowCaption = false;
            this.lossAverageSequence.RowIndex = 8;
            this.lossAverageSequence.Width = 130;
            // 
            // repositoryItemRichTextEdit3
            // 
            this.repositoryItemRichTextEdit3.DocumentFormat = DevExpress.XtraRichEdit.DocumentFormat.Html;
            this.repositoryItemRichTextEdit3.Name = "repositoryItemRichTextEdit3";
            this.repositoryItemRichTextEdit3.ShowCaretInReadOnly = false;
            // 
            // complexGrid
            // 
            this.complexGrid.ADAutoScroll = true;
            this.complexGrid.AllowDrop = true;
            this.complexGrid.Appearance.ForeColor = System.Drawing.Color.White;
            this.complexGrid.Appearance.Options.UseForeColor = true;
            this.complexGrid.BuyColor = System.Drawing.Color.Lime;
            this.complexGrid.ColumnHeadersFontSize = 0D;
            this.complexGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.complexGrid.Filter = null;
            this.complexGrid.FocusedRowColor = System.Drawing.Color.White;
            this.complexGrid.GridControl = null;
            this.complexGrid.gridView = null;
            this.complexGrid.HorizontalIndent = 0;
            this.complexGrid.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("complexGrid.InfoPopus")));
            this.complexGrid.InformerBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(65)))), ((int)(((byte)(65)))));
            this.complexGrid.InformerColumnColor = System.Drawing.Color.Gray;
            this.complexGrid.InformerColumnFont = new System.Drawing.Font("Tahoma", 8.25F);
            this.complexGrid.InformerRowInterval = 0;
            this.complexGrid.InformerValueColor = System.Drawing.Color.Gray;
            this.complexGrid.InformerValueFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.complexGrid.Location = new System.Drawing.Point(2, 2);
            this.complexGrid.MainBuyColor = System.Drawing.Color.LimeGreen;
            this.complexGrid.MainFont = "Tahoma";
            this.complexGrid.MainFontColor = System.Drawing.Color.White;
            this.complexGrid.MainFontSize = 8.25D;
            this.complexGrid.MainLossColor = System.Drawing.Color.Crimson;
            this.complexGrid.MainProfitColor = System.Drawing.Color.Lime;
            this.complexGrid.MainSellColor = System.Drawing.Color.Crimson;
            this.complexGrid.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.complexGrid.MinimumSize = new System.Drawing.Size(611, 271);
            this.complexGrid.MinRowHeightCorrection = 0;
            this.complexGrid.Name = "complexGrid";
            this.complexGrid.OddRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.complexGrid.RowColor = System.Drawing.Color.White;
            this.complexGrid.SellColor = System.Drawing.Color.Red;
            this.complexGrid.ShowHorizontalLine = false;
            this.complexGrid.Size = new System.Drawing.Size(611, 271);
            this.complexGrid.TabIndex = 32;
            this.complexGrid.TradingArea = GUI.MAT.ADControlsNamespace.TradingArea.MainTable;
            this.complexGrid.TradingAreaLeft = 0;
            this.complexGrid.Type = GUI.FormType.None;
            this.complexGrid.UseGradient = true;
            this.complexGrid.UseRowColor = true;
            this.complexGrid.UseZevra = false;
            // 
            // PageTrades
            // 
            this.PageTrades.Controls.Add(this.TradesGrid);
            this.PageTrades.Enabled = true;
            this.PageTrades.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PageTrades.Name = "PageTrades";
            this.PageTrades.Size = new System.Drawing.Size(611, 544);
            this.PageTrades.Text = "Операции";
            // 
            // TradesGrid
            // 
            this.TradesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TradesGrid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TradesGrid.Location = new System.Drawing.Point(0, 0);
            this.TradesGrid.LookAndFeel.UseWindowsXPTheme = true;
            this.TradesGrid.MainView = this.gridViewInner;
            this.TradesGrid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TradesGrid.Name = "TradesGrid";
            this.TradesGrid.Size = new System.Drawing.Size(611, 544);
            this.TradesGrid.TabIndex = 39;
            this.TradesGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewInner});
            this.TradesGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TradesGrid_KeyUp);
            // 
            // gridViewInner
            // 
            this.gridViewInner.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.gridViewInner.AutoScrollDirection = GUI.ADAutoScrollDirection.Ascending;
            this.gridViewInner.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.bandTradeID,
            this.gbSignal,
            this.gbPrice,
            this.gbQuantity,
            this.gbEnterPrice,
            this.gbProfitLoss,
            this.gbProfitLossP,
            this.gbDate,
            this.gbExitDate,
            this.gbComission,
            this.gridBand2,
            this.gbRepo});
            this.gridViewInner.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridViewInner.CellPaddingLeft = 0;
            this.gridViewInner.CellPaddingRight = 0;
            this.gridViewInner.ColumnHeadersActive = false;
            this.gridViewInner.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.Signal,
            this.EnterAction,
            this.EnterPrice,
            this.OperationSize,
            this.EnterTime,
            this.ExitPrice,
            this.ExitTime,
            this.ProfitLoss,
            this.ProfitLossPercent,
            this.SignalID,
            this.EnterTradeID,
            this.ExitAction,
            this.EnterComission,
            this.ExitComission,
            this.ExitTradeID,
            this.RepoCommission,
            this.ID});
            this.gridViewInner.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridViewInner.GridControl = this.TradesGrid;
            this.gridViewInner.GroupFormat = "{1}";
            this.gridViewInner.MinRowHeightCorrection = 0;
            this.gridViewInner.Name = "gridViewInner";
            this.gridViewInner.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsBehavior.Editable = false;
            this.gridViewInner.OptionsBehavior.ReadOnly = true;
            this.gridViewInner.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridViewInner.OptionsMenu.EnableColumnMenu = false;
            this.gridViewInner.OptionsMenu.EnableFooterMenu = false;
            this.gridViewInner.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridViewInner.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridViewInner.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridViewInner.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridViewInner.OptionsMenu.ShowSplitItem = false;
            this.gridViewInner.OptionsNavigation.AutoMoveRowFocus = false;
            this.gridViewInner.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewInner.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewInner.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridViewInner.OptionsSelection.MultiSelect = true;
            this.gridViewInner.OptionsView.ColumnAutoWidth = true;
            this.gridViewInner.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridViewInner.OptionsView.ShowColumnHeaders = false;
            this.gridViewInner.OptionsView.ShowGroupPanel = false;
            this.gridViewInner.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.OptionsView.ShowIndicator = false;
            this.gridViewInner.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewInner.ShowHorizontalLine = false;
            this.gridViewInner.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.ID, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridViewInner.StretchBandRows = false;
            this.gridViewInner.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewInner_CustomDrawCell);
            // 
            // bandTradeID
            // 
            this.bandTradeID.AppearanceHeader.Options.UseTextOptions = true;
            this.bandTradeID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.bandTradeID.Caption = "№";
            this.bandTradeID.Columns.Add(this.ExitTradeID);
            this.bandTradeID.Columns.Add(this.EnterTradeID);
            this.bandTradeID.Name = "bandTradeID";
            this.bandTradeID.RowCount = 2;
            this.bandTradeID.VisibleIndex = 0;
            this.bandTradeID.Width = 49;
            // 
            // ExitTradeID
            // 
            this.ExitTradeID.AppearanceCell.Options.UseTextOptions = true;
            this.ExitTradeID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.ExitTradeID.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.ExitTradeID.Caption = "ID вых.";
            this.ExitTradeID.FieldName = "ExitTradeID";
            this.ExitTradeID.Name = "ExitTradeID";
            this.ExitTradeID.Visible = true;
            this.ExitTradeID.Width = 49;
            // 
            // EnterTradeID
            // 
            this.EnterTradeID.AppearanceCell.Options.UseTextOptions = true;
            this.EnterTradeID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.EnterTradeID.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.EnterTradeID.AppearanceHeader.Options.UseTextOptions = true;
            this.EnterTradeID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.EnterTradeID.Caption = "ID вх";
            this.EnterTradeID.FieldName = "EnterTradeID";
            this.EnterTradeID.Name = "EnterTradeID";
            this.EnterTradeID.RowIndex = 1;
            this.EnterTradeID.Visible = true;
            this.EnterTradeID.Width = 49;
            // 
            // gbSignal
            // 
            this.gbSignal.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSignal.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbSignal.Caption = "Сигнал";
            this.gbSignal.Columns.Add(this.ExitAction);
            this.gbSignal.Columns.Add(this.EnterAction);
            this.gbSignal.Name = "gbSignal";
            this.gbSignal.RowCount = 2;
            this.gbSignal.VisibleIndex = 1;
            this.gbSignal.Width = 99;
            // 
            // ExitAction
            // 
            this.ExitAction.AppearanceCell.Options.UseTextOptions = true;
            this.ExitAction.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ExitAction.Caption = "Сигнал на выход";
            this.ExitAction.FieldName = "ExitAction";
            this.ExitAction.Name = "ExitAction";
            this.ExitAction.Visible = true;
            this.ExitAction.Width = 99;
            // 
            // EnterAction
            // 
            this.EnterAction.AppearanceCell.Options.UseTextOptions = true;
            this.EnterAction.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.EnterAction.Caption = "Сигнал на вход";
            this.EnterAction.FieldName = "EnterAction";
            this.EnterAction.Name = "EnterAction";
            this.EnterAction.RowIndex = 1;
            this.EnterAction.Visible = true;
            this.EnterAction.Width = 99;
            // 
            // gbPrice
            // 
            this.gbPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.gbPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbPrice.Caption = "Цена";
            this.gbPrice.Columns.Add(this.ExitPrice);
            this.gbPrice.Columns.Add(this.EnterPrice);
            this.gbPrice.Name = "gbPrice";
            this.gbPrice.RowCount = 2;
            this.gbPrice.VisibleIndex = 2;
            this.gbPrice.Width = 61;
            // 
            // ExitPrice
            // 
            this.ExitPrice.AppearanceCell.Options.UseTextOptions = true;
            this.ExitPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ExitPrice.Caption = "Цена выхода";
            this.ExitPrice.FieldName = "ExitPrice";
            this.ExitPrice.Name = "ExitPrice";
            this.ExitPrice.Visible = true;
            this.ExitPrice.Width = 61;
            // 
            // EnterPrice
            // 
            this.EnterPrice.AppearanceCell.Options.UseTextOptions = true;
            this.EnterPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.EnterPrice.Caption = "Цена входа";
            this.EnterPrice.FieldName = "EnterPrice";
            this.EnterPrice.Name = "EnterPrice";
            this.EnterPrice.RowIndex = 1;
            this.EnterPrice.Visible = true;
            this.EnterPrice.Width = 61;
            // 
            // gbQuantity
            // 
            this.gbQuantity.AppearanceHeader.Options.UseTextOptions = true;
            this.gbQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbQuantity.Caption = "Кол-во";
            this.gbQuantity.Columns.Add(this.OperationSize);
            this.gbQuantity.Name = "gbQuantity";
            this.gbQuantity.RowCount = 2;
            this.gbQuantity.VisibleIndex = 3;
            this.gbQuantity.Width = 58;
            // 
            // OperationSize
            // 
            this.OperationSize.AppearanceCell.Options.UseTextOptions = true;
            this.OperationSize.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.OperationSize.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.OperationSize.Caption = "Кол-во";
            this.OperationSize.DisplayFormat.FormatString = "N0";
            this.OperationSize.FieldName = "OperationSize";
            this.OperationSize.Name = "OperationSize";
            this.OperationSize.RowCount = 2;
            this.OperationSize.Visible = true;
            this.OperationSize.Width = 58;
            // 
            // gbEnterPrice
            // 
            this.gbEnterPrice.AppearanceHeader.Options.UseTextOptions = true;
            this.gbEnterPrice.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbEnterPrice.Caption = "Цена входа";
            this.gbEnterPrice.Name = "gbEnterPrice";
            this.gbEnterPrice.Visible = false;
            this.gbEnterPrice.VisibleIndex = -1;
            this.gbEnterPrice.Width = 86;
            // 
            // gbProfitLoss
            // 
            this.gbProfitLoss.AppearanceHeader.Options.UseTextOptions = true;
            this.gbProfitLoss.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbProfitLoss.Caption = "Прибыль\nПрибыль, %";
            this.gbProfitLoss.Columns.Add(this.ProfitLoss);
            this.gbProfitLoss.Columns.Add(this.ProfitLossPercent);
            this.gbProfitLoss.Name = "gbProfitLoss";
            this.gbProfitLoss.RowCount = 2;
            this.gbProfitLoss.VisibleIndex = 4;
            this.gbProfitLoss.Width = 78;
            // 
            // ProfitLoss
            // 
            this.ProfitLoss.AppearanceCell.Options.UseTextOptions = true;
            this.ProfitLoss.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ProfitLoss.Caption = "Прибыль";
            this.ProfitLoss.DisplayFormat.FormatString = "f2";
            this.ProfitLoss.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.ProfitLoss.FieldName = "ProfitLossAfterCommission";
            this.ProfitLoss.Name = "ProfitLoss";
            this.ProfitLoss.Visible = true;
            this.ProfitLoss.Width = 78;
            // 
            // ProfitLossPercent
            // 
            this.ProfitLossPercent.AppearanceCell.Options.UseTextOptions = true;
            this.ProfitLossPercent.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ProfitLossPercent.Caption = "Прибыль %";
            this.ProfitLossPercent.DisplayFormat.FormatString = "f2";
            this.ProfitLossPercent.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.ProfitLossPercent.FieldName = "ProfitLossPercentAfterCommission";
            this.ProfitLossPercent.Name = "ProfitLossPercent";
            this.ProfitLossPercent.RowIndex = 1;
            this.ProfitLossPercent.Visible = true;
            this.ProfitLossPercent.Width = 78;
            // 
            // gbProfitLossP
            // 
            this.gbProfitLossP.AppearanceHeader.Options.UseTextOptions = true;
            this.gbProfitLossP.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbProfitLossP.Caption = "П/У, %";
            this.gbProfitLossP.Name = "gbProfitLossP";
            this.gbProfitLossP.Visible = false;
            this.gbProfitLossP.VisibleIndex = -1;
            this.gbProfitLossP.Width = 75;
            // 
            // gbDate
            // 
            this.gbDate.AppearanceHeader.Options.UseTextOptions = true;
            this.gbDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbDate.Caption = "Дата выхода\nДата входа";
            this.gbDate.Columns.Add(this.ExitTime);
            this.gbDate.Columns.Add(this.EnterTime);
            this.gbDate.Name = "gbDate";
            this.gbDate.RowCount = 2;
            this.gbDate.VisibleIndex = 5;
            this.gbDate.Width = 103;
            // 
            // ExitTime
            // 
            this.ExitTime.AppearanceCell.Options.UseTextOptions = true;
            this.ExitTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ExitTime.Caption = "Время выхода";
            this.ExitTime.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.ExitTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.ExitTime.FieldName = "ExitTime";
            this.ExitTime.Name = "ExitTime";
            this.ExitTime.Visible = true;
            this.ExitTime.Width = 103;
            // 
            // EnterTime
            // 
            this.EnterTime.AppearanceCell.Options.UseTextOptions = true;
            this.EnterTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.EnterTime.Caption = "Дата входа";
            this.EnterTime.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.EnterTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.EnterTime.FieldName = "EnterTime";
            this.EnterTime.Name = "EnterTime";
            this.EnterTime.RowIndex = 1;
            this.EnterTime.Visible = true;
            this.EnterTime.Width = 103;
            // 
            // gbExitDate
            // 
            this.gbExitDate.AppearanceHeader.Options.UseTextOptions = true;
            this.gbExitDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbExitDate.Caption = "Дата выхода";
            this.gbExitDate.Name = "gbExitDate";
            this.gbExitDate.Visible = false;
            this.gbExitDate.VisibleIndex = -1;
            this.gbExitDate.Width = 75;
            // 
            // gbComission
            // 
            this.gbComission.AppearanceHeader.Options.UseTextOptions = true;
            this.gbComission.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbComission.Caption = "Комис. вых.\nКомис. вх.";
            this.gbComission.Columns.Add(this.ExitComission);
            this.gbComission.Columns.Add(this.EnterComission);
            this.gbComission.Name = "gbComission";
            this.gbComission.RowCount = 2;
            this.gbComission.VisibleIndex = 6;
            this.gbComission.Width = 62;
            // 
            // ExitComission
            // 
            this.ExitComission.AppearanceCell.Options.UseTextOptions = true;
            this.ExitComission.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.ExitComission.Caption = "Комиссия вых.";
            this.ExitComission.DisplayFormat.FormatString = "f2";
            this.ExitComission.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.ExitComission.FieldName = "ExitComm";
            this.ExitComission.Name = "ExitComission";
            this.ExitComission.Visible = true;
            this.ExitComission.Width = 62;
            // 
            // EnterComission
            // 
            this.EnterComission.AppearanceCell.Options.UseTextOptions = true;
            this.EnterComission.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.EnterComission.Caption = "Комиссия вх.";
            this.EnterComission.DisplayFormat.FormatString = "f2";
            this.EnterComission.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.EnterComission.FieldName = "EnterComm";
            this.EnterComission.Name = "EnterComission";
            this.EnterComission.RowIndex = 1;
            this.EnterComission.Visible = true;
            this.EnterComission.Width = 62;
            // 
            // gridBand2
            // 
            this.gridBand2.Caption = "SID";
            this.gridBand2.Columns.Add(this.SignalID);
            this.gridBand2.Name = "gridBand2";
            this.gridBand2.Visible = false;
            this.gridBand2.VisibleIndex = -1;
            this.gridBand2.Width = 75;
            // 
            // SignalID
            // 
            this.SignalID.AppearanceCell.Options.UseTextOptions = true;
            this.SignalID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.SignalID.Caption = "ID сигнала";
            this.SignalID.FieldName = "SignalID";
            this.SignalID.Name = "SignalID";
            this.SignalID.Visible = true;
            // 
            // gbRepo
            // 
            this.gbRepo.AppearanceHeader.Options.UseTextOptions = true;
            this.gbRepo.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gbRepo.Caption = "РЕПО";
            this.gbRepo.Columns.Add(this.RepoCommission);
            this.gbRepo.Name = "gbRepo";
            this.gbRepo.RowCount = 2;
            this.gbRepo.VisibleIndex = 7;
            this.gbRepo.Width = 55;
            // 
            // RepoCommission
            // 
            this.RepoCommission.AppearanceCell.Options.UseTextOptions = true;
            this.RepoCommission.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.RepoCommission.Caption = "РЕПО";
            this.RepoCommission.DisplayFormat.FormatString = "f2";
            this.RepoCommission.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.RepoCommission.FieldName = "RepoCommission";
            this.RepoCommission.Name = "RepoCommission";
            this.RepoCommission.RowCount = 2;
            this.RepoCommission.Visible = true;
            this.RepoCommission.Width = 55;
            // 
            // Signal
            // 
            this.Signal.Caption = "Signal";
            this.Signal.FieldName = "Signal";
            this.Signal.Name = "Signal";
            // 
            // ID
            // 
            this.ID.Caption = "ID";
            this.ID.FieldName = "ID";
            this.ID.Name = "ID";
            // 
            // PageSignals
            // 
            this.PageSignals.Controls.Add(this.SignalsGrid);
            this.PageSignals.Enabled = true;
            this.PageSignals.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PageSignals.Name = "PageSignals";
            this.PageSignals.Size = new System.Drawing.Size(611, 544);
            this.PageSignals.Text = "Сигналы";
            // 
            // SignalsGrid
            // 
            this.SignalsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SignalsGrid.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SignalsGrid.Location = new System.Drawing.Point(0, 0);
            this.SignalsGrid.MainView = this.gridView;
            this.SignalsGrid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SignalsGrid.Name = "SignalsGrid";
            this.SignalsGrid.Size = new System.Drawing.Size(611, 544);
            this.SignalsGrid.TabIndex = 34;
            this.SignalsGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            this.SignalsGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SignalsGrid_KeyUp);
            // 
            // gridView
            // 
            this.gridView.Appearance.OddRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.gridView.Appearance.Row.TextOptions.Trimming = DevExpress.Utils.Trimming.None;
            this.gridView.AutoScrollDirection = GUI.ADAutoScrollDirection.Ascending;
            this.gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.gbSignalID,
            this.gbAction,
            this.gbSize,
            this.gbResult,
            this.gbParameters,
            this.gbOrder});
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView.CellPaddingLeft = 0;
            this.gridView.CellPaddingRight = 0;
            this.gridView.ColumnHeadersActive = false;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.StrategyName,
            this.Portfolio,
            this.SymbolObject,
            this.NameMarketBoard,
            this.OrderTypeName,
            this.signalsActionName,
            this.signalsOperationSize,
            this.OperationExecuted,
            this.OperationPrice,
            this.OperationResult,
            this.SID,
            this.MTS,
            this.bandedGridColumn3,
            this.StrategyID,
            this.ActionID,
            this.SignalPrice,
            this.SignalTime,
            this.CurrentPosition,
            this.OrderPrice,
            this.PSID});
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.gridView.GridControl = this.SignalsGrid;
            this.gridView.GroupFormat = "{1}";
            this.gridView.MinRowHeightCorrection = 0;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsMenu.ShowAutoFilterRowItem = false;
            this.gridView.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gridView.OptionsMenu.ShowSplitItem = false;
            this.gridView.OptionsNavigation.AutoFocusNewRow = true;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ColumnAutoWidth = true;
            this.gridView.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.ShowHorizontalLine = false;
            this.gridView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.SignalTime, DevExpress.Data.ColumnSortOrder.Descending)});
            this.gridView.StretchBandRows = false;
            this.gridView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridView_CustomDrawCell);
            this.gridView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(this.gridView_CustomColumnSort);
            // 
            // gbSignalID
            // 
            this.gbSignalID.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSignalID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbSignalID.Caption = "Номер сигнала";
            this.gbSignalID.Columns.Add(this.SID);
            this.gbSignalID.Columns.Add(this.bandedGridColumn3);
            this.gbSignalID.Name = "gbSignalID";
            this.gbSignalID.RowCount = 2;
            this.gbSignalID.VisibleIndex = 0;
            this.gbSignalID.Width = 66;
            // 
            // SID
            // 
            this.SID.AppearanceCell.Options.UseTextOptions = true;
            this.SID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SID.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.SID.AppearanceHeader.Options.UseTextOptions = true;
            this.SID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SID.Caption = "ID сигнала";
            this.SID.FieldName = "SID";
            this.SID.Name = "SID";
            this.SID.RowCount = 2;
            this.SID.Visible = true;
            this.SID.Width = 66;
            // 
            // bandedGridColumn3
            // 
            this.bandedGridColumn3.Caption = "Signal";
            this.bandedGridColumn3.FieldName = "Signal";
            this.bandedGridColumn3.Name = "bandedGridColumn3";
            // 
            // gbAction
            // 
            this.gbAction.AppearanceHeader.Options.UseTextOptions = true;
            this.gbAction.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.gbAction.Caption = "Операция\nСигнал";
            this.gbAction.Columns.Add(this.OrderTypeName);
            this.gbAction.Columns.Add(this.signalsActionName);
            this.gbAction.Name = "gbAction";
            this.gbAction.RowCount = 2;
            this.gbAction.VisibleIndex = 1;
            this.gbAction.Width = 80;
            // 
            // OrderTypeName
            // 
            this.OrderTypeName.AppearanceCell.ForeColor = System.Drawing.Color.DarkTurquoise;
            this.OrderTypeName.AppearanceCell.Options.UseForeColor = true;
            this.OrderTypeName.AppearanceCell.Options.UseTextOptions = true;
            this.OrderTypeName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.OrderTypeName.Caption = "Операция";
            this.OrderTypeName.FieldName = "OrderTypeName";
            this.OrderTypeName.Name = "OrderTypeName";
            this.OrderTypeName.Visible = true;
            this.OrderTypeName.Width = 80;
            // 
            // signalsActionName
            // 
            this.signalsActionName.AppearanceCell.Options.UseTextOptions = true;
            this.signalsActionName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.signalsActionName.Caption = "Сигнал";
            this.signalsActionName.FieldName = "ActionName";
            this.signalsActionName.Name = "signalsActionName";
            this.signalsActionName.RowIndex = 1;
            this.signalsActionName.Visible = true;
            this.signalsActionName.Width = 80;
            // 
            // gbSize
            // 
            this.gbSize.AppearanceHeader.Options.UseTextOptions = true;
            this.gbSize.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbSize.Caption = "Заявка\nИсполнено";
            this.gbSize.Columns.Add(this.signalsOperationSize);
            this.gbSize.Columns.Add(this.OperationExecuted);
            this.gbSize.Name = "gbSize";
            this.gbSize.RowCount = 2;
            this.gbSize.VisibleIndex = 2;
            this.gbSize.Width = 71;
            // 
            // signalsOperationSize
            // 
            this.signalsOperationSize.AppearanceCell.ForeColor = System.Drawing.Color.DarkTurquoise;
            this.signalsOperationSize.AppearanceCell.Options.UseForeColor = true;
            this.signalsOperationSize.AppearanceCell.Options.UseTextOptions = true;
            this.signalsOperationSize.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.signalsOperationSize.Caption = "Заявка";
            this.signalsOperationSize.FieldName = "OperationSize";
            this.signalsOperationSize.Name = "signalsOperationSize";
            this.signalsOperationSize.Visible = true;
            this.signalsOperationSize.Width = 71;
            // 
            // OperationExecuted
            // 
            this.OperationExecuted.AppearanceCell.Options.UseTextOptions = true;
            this.OperationExecuted.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationExecuted.Caption = "Исполнено";
            this.OperationExecuted.FieldName = "OperationExecuted";
            this.OperationExecuted.Name = "OperationExecuted";
            this.OperationExecuted.RowIndex = 1;
            this.OperationExecuted.Visible = true;
            this.OperationExecuted.Width = 71;
            // 
            // gbResult
            // 
            this.gbResult.AppearanceHeader.Options.UseTextOptions = true;
            this.gbResult.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbResult.Caption = "Цена исполнения\nРезультат";
            this.gbResult.Columns.Add(this.OperationPrice);
            this.gbResult.Columns.Add(this.OperationResult);
            this.gbResult.Name = "gbResult";
            this.gbResult.RowCount = 2;
            this.gbResult.VisibleIndex = 3;
            this.gbResult.Width = 102;
            // 
            // OperationPrice
            // 
            this.OperationPrice.AppearanceCell.ForeColor = System.Drawing.Color.DarkTurquoise;
            this.OperationPrice.AppearanceCell.Options.UseForeColor = true;
            this.OperationPrice.AppearanceCell.Options.UseTextOptions = true;
            this.OperationPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationPrice.Caption = "Цена исполнения";
            this.OperationPrice.FieldName = "OperationPrice";
            this.OperationPrice.Name = "OperationPrice";
            this.OperationPrice.Visible = true;
            this.OperationPrice.Width = 102;
            // 
            // OperationResult
            // 
            this.OperationResult.AppearanceCell.Options.UseTextOptions = true;
            this.OperationResult.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OperationResult.Caption = "Результат";
            this.OperationResult.FieldName = "OperationResult";
            this.OperationResult.Name = "OperationResult";
            this.OperationResult.RowIndex = 1;
            this.OperationResult.Visible = true;
            this.OperationResult.Width = 102;
            // 
            // gbParameters
            // 
            this.gbParameters.AppearanceHeader.Options.UseTextOptions = true;
            this.gbParameters.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbParameters.Caption = "Цена сигнала\nВремя сигнала";
            this.gbParameters.Columns.Add(this.SignalPrice);
            this.gbParameters.Columns.Add(this.SignalTime);
            this.gbParameters.Name = "gbParameters";
            this.gbParameters.RowCount = 2;
            this.gbParameters.VisibleIndex = 4;
            this.gbParameters.Width = 117;
            // 
            // SignalPrice
            // 
            this.SignalPrice.AppearanceCell.ForeColor = System.Drawing.Color.DarkTurquoise;
            this.SignalPrice.AppearanceCell.Options.UseForeColor = true;
            this.SignalPrice.AppearanceCell.Options.UseTextOptions = true;
            this.SignalPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SignalPrice.Caption = "Цена сигнала";
            this.SignalPrice.FieldName = "SignalPrice";
            this.SignalPrice.Name = "SignalPrice";
            this.SignalPrice.Visible = true;
            this.SignalPrice.Width = 117;
            // 
            // SignalTime
            // 
            this.SignalTime.AppearanceCell.Options.UseTextOptions = true;
            this.SignalTime.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.SignalTime.Caption = "Время сигнала";
            this.SignalTime.FieldName = "SignalTime";
            this.SignalTime.Name = "SignalTime";
            this.SignalTime.RowIndex = 1;
            this.SignalTime.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.SignalTime.Visible = true;
            this.SignalTime.Width = 117;
            // 
            // gbOrder
            // 
            this.gbOrder.AppearanceHeader.Options.UseTextOptions = true;
            this.gbOrder.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.gbOrder.Caption = "Цена заявки\nПозиция";
            this.gbOrder.Columns.Add(this.OrderPrice);
            this.gbOrder.Columns.Add(this.CurrentPosition);
            this.gbOrder.Name = "gbOrder";
            this.gbOrder.RowCount = 2;
            this.gbOrder.VisibleIndex = 5;
            this.gbOrder.Width = 88;
            // 
            // OrderPrice
            // 
            this.OrderPrice.AppearanceCell.ForeColor = System.Drawing.Color.DarkTurquoise;
            this.OrderPrice.AppearanceCell.Options.UseForeColor = true;
            this.OrderPrice.AppearanceCell.Options.UseTextOptions = true;
            this.OrderPrice.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.OrderPrice.Caption = "Цена заявки";
            this.OrderPrice.FieldName = "OrderPrice";
            this.OrderPrice.Name = "OrderPrice";
            this.OrderPrice.Visible = true;
            this.OrderPrice.Width = 88;
            // 
            // CurrentPosition
            // 
            this.CurrentPosition.AppearanceCell.Options.UseTextOptions = true;
            this.CurrentPosition.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.CurrentPosition.Caption = "Позиция";
            this.CurrentPosition.FieldName = "CurrentPosition";
            this.CurrentPosition.Name = "CurrentPosition";
            this.CurrentPosition.RowIndex = 1;
            this.CurrentPosition.Visible = true;
            this.CurrentPosition.Width = 88;
            // 
            // StrategyName
            // 
            this.StrategyName.AppearanceCell.Options.UseTextOptions = true;
            this.StrategyName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.StrategyName.Caption = "Название стратегии";
            this.StrategyName.FieldName = "StrategyName";
            this.StrategyName.Name = "StrategyName";
            this.StrategyName.Width = 110;
            // 
            // Portfolio
            // 
            this.Portfolio.AppearanceCell.Options.UseTextOptions = true;
            this.Portfolio.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.Portfolio.Caption = "Portfolio";
            this.Portfolio.Name = "Portfolio";
            this.Portfolio.RowIndex = 1;
            this.Portfolio.Width = 110;
            // 
            // SymbolObject
            // 
            this.SymbolObject.AppearanceCell.Options.UseTextOptions = true;
            this.SymbolObject.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SymbolObject.Caption = "SymbolObject";
            this.SymbolObject.Name = "SymbolObject";
            // 
            // NameMarketBoard
            // 
            this.NameMarketBoard.AppearanceCell.Options.UseTextOptions = true;
            this.NameMarketBoard.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.NameMarketBoard.Caption = "Рынок";
            this.NameMarketBoard.Name = "NameMarketBoard";
            this.NameMarketBoard.RowIndex = 1;
            // 
            // MTS
            // 
            this.MTS.Caption = "Стратегия";
            this.MTS.FieldName = "MTS";
            this.MTS.Name = "MTS";
            // 
            // StrategyID
            // 
            this.StrategyID.Caption = "ID стратегии";
            this.StrategyID.FieldName = "StrategyID";
            this.StrategyID.Name = "StrategyID";
            // 
            // ActionID
            // 
            this.ActionID.Caption = "ActionID";
            this.ActionID.FieldName = "ActionID";
            this.ActionID.Name = "ActionID";
            // 
            // PSID
            // 
            this.PSID.AppearanceCell.Options.UseTextOptions = true;
            this.PSID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PSID.AppearanceHeader.Options.UseTextOptions = true;
            this.PSID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.PSID.Caption = "PSID";
            this.PSID.Name = "PSID";
            this.PSID.RowIndex = 1;
            // 
            // _progressTabPage
            // 
            this._progressTabPage.Controls.Add(this.layoutOfProgessPage);
            this._progressTabPage.Enabled = true;
            this._progressTabPage.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this._progressTabPage.Name = "_progressTabPage";
            this._progressTabPage.PageVisible = false;
            this._progressTabPage.Size = new System.Drawing.Size(611, 544);
            this._progressTabPage.Text = "Progress";
            // 
            // PageParameters
            // 
            this.PageParameters.Controls.Add(this.ParametersWindow);
            this.PageParameters.Enabled = true;
            this.PageParameters.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PageParameters.Name = "PageParameters";
            this.PageParameters.Size = new System.Drawing.Size(611, 544);
            this.PageParameters.Text = "Параметры";
            // 
            // ParametersWindow
            // 
            this.ParametersWindow.BaseForm = null;
            this.ParametersWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ParametersWindow.Location = new System.Drawing.Point(0, 0);
            this.ParametersWindow.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ParametersWindow.Name = "ParametersWindow";
            this.ParametersWindow.ReadOnly = false;
            this.ParametersWindow.Size = new System.Drawing.Size(611, 544);
            this.ParametersWindow.TabIndex = 0;
            // 
            // pageCode
            // 
            this.pageCode.Controls.Add(this.meSource);
            this.pageCode.Enabled = true;
            this.pageCode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pageCode.Name = "pageCode";
            this.pageCode.Size = new System.Drawing.Size(611, 544);
            this.pageCode.Text = "Код";
            // 
            // meSource
            // 
            this.meSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.meSource.Location = new System.Drawing.Point(0, 0);
            this.meSource.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.meSource.Name = "meSource";
            this.meSource.Properties.ReadOnly = true;
            this.meSource.Size = new System.Drawing.Size(611, 544);
            this.meSource.TabIndex = 4;
            // 
            // pageGlobalVars
            // 
            this.pageGlobalVars.Controls.Add(this.gridControlGlobalVars);
            this.pageGlobalVars.Enabled = true;
            this.pageGlobalVars.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pageGlobalVars.Name = "pageGlobalVars";
            this.pageGlobalVars.Size = new System.Drawing.Size(611, 544);
            this.pageGlobalVars.Text = "Переменные";
            // 
            // gridControlGlobalVars
            // 
            this.gridControlGlobalVars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControlGlobalVars.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControlGlobalVars.Location = new System.Drawing.Point(0, 0);
            this.gridControlGlobalVars.MainView = this.gridViewGlobalVars;
            this.gridControlGlobalVars.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControlGlobalVars.MenuManager = this.barManager1;
            this.gridControlGlobalVars.Name = "gridControlGlobalVars";
            this.gridControlGlobalVars.Size = new System.Drawing.Size(611, 544);
            this.gridControlGlobalVars.TabIndex = 5;
            this.gridControlGlobalVars.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewGlobalVars});
            // 
            // gridViewGlobalVars
            // 
            this.gridViewGlobalVars.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcGlobalVarName,
            this.gcGlobalVarVal});
            this.gridViewGlobalVars.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.gridViewGlobalVars.GridControl = this.gridControlGlobalVars;
            this.gridViewGlobalVars.Name = "gridViewGlobalVars";
            this.gridViewGlobalVars.OptionsBehavior.Editable = false;
            this.gridViewGlobalVars.OptionsBehavior.ReadOnly = true;
            this.gridViewGlobalVars.OptionsView.ShowGroupPanel = false;
            this.gridViewGlobalVars.OptionsView.ShowIndicator = false;
            // 
            // gcGlobalVarName
            // 
            this.gcGlobalVarName.Caption = "Глобальные переменные";
            this.gcGlobalVarName.FieldName = "Key";
            this.gcGlobalVarName.MinWidth = 150;
            this.gcGlobalVarName.Name = "gcGlobalVarName";
            this.gcGlobalVarName.OptionsColumn.AllowEdit = false;
            this.gcGlobalVarName.OptionsColumn.AllowFocus = false;
            this.gcGlobalVarName.OptionsColumn.AllowMove = false;
            this.gcGlobalVarName.OptionsColumn.AllowShowHide = false;
            this.gcGlobalVarName.OptionsColumn.ReadOnly = true;
            this.gcGlobalVarName.Visible = true;
            this.gcGlobalVarName.VisibleIndex = 0;
            this.gcGlobalVarName.Width = 150;
            // 
            // gcGlobalVarVal
            // 
            this.gcGlobalVarVal.FieldName = "Value";
            this.gcGlobalVarVal.MinWidth = 150;
            this.gcGlobalVarVal.Name = "gcGlobalVarVal";
            this.gcGlobalVarVal.OptionsColumn.AllowEdit = false;
            this.gcGlobalVarVal.OptionsColumn.AllowFocus = false;
            this.gcGlobalVarVal.OptionsColumn.AllowMove = false;
            this.gcGlobalVarVal.OptionsColumn.AllowShowHide = false;
            this.gcGlobalVarVal.OptionsColumn.ReadOnly = true;
            this.gcGlobalVarVal.OptionsColumn.ShowCaption = false;
            this.gcGlobalVarVal.Visible = true;
            this.gcGlobalVarVal.VisibleIndex = 1;
            this.gcGlobalVarVal.Width = 372;
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExport,
            this.barStaticItem1});
            this.barManager1.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlTop.Size = new System.Drawing.Size(618, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 578);
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlBottom.Size = new System.Drawing.Size(618, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 578);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(618, 0);
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 578);
            // 
            // barButtonItemExport
            // 
            this.barButtonItemExport.Caption = "Экспорт";
            this.barButtonItemExport.Id = 0;
            this.barButtonItemExport.Name = "barButtonItemExport";
            this.barButtonItemExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExport_ItemClick);
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "barStaticItem1";
            this.barStaticItem1.Id = 1;
            this.barStaticItem1.Name = "barStaticItem1";
            this.barStaticItem1.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // popupMenuExport
            // 
            this.popupMenuExport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExport)});
            this.popupMenuExport.Manager = this.barManager1;
            this.popupMenuExport.Name = "popupMenuExport";
            // 
            // MTSReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainTabs);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.InfoPopus = ((System.Collections.Generic.List<string>)(resources.GetObject("$this.InfoPopus")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimumSize = new System.Drawing.Size(618, 308);
            this.Name = "MTSReport";
            this.Size = new System.Drawing.Size(618, 578);
            this.layoutOfProgessPage.ResumeLayout(false);
            this.layoutOfProgress.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._progressBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MainTabs)).EndInit();
            this.MainTabs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelSummary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridTradesSummary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTradesSummary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichTextEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TradesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewInner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SignalsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meSource.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlGlobalVars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewGlobalVars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuExport)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
