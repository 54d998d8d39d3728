namespace GUI
{
public partial class PreferencesForm : BaseDialogForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
        this.simpleButtonApply = new DevExpress.XtraEditors.SimpleButton();
        this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
        this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
        this.xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
        this.xtraTabPageSystem = new DevExpress.XtraTab.XtraTabPage();
        this.simpleButtonClearHistory = new DevExpress.XtraEditors.SimpleButton();
        this.confirmExitCheck = new DevExpress.XtraEditors.CheckEdit();
        this.autoloadKeyCheck = new DevExpress.XtraEditors.CheckEdit();
        this.simpleButtonSelectAccount = new DevExpress.XtraEditors.SimpleButton();
        this.circuitSelection = new System.Windows.Forms.GroupBox();
        this.radioPreproduction = new System.Windows.Forms.RadioButton();
        this.radioProduction = new System.Windows.Forms.RadioButton();
        this.radioDevelopment = new System.Windows.Forms.RadioButton();
        this.simpleButtonClearDictionaries = new DevExpress.XtraEditors.SimpleButton();
        this.updateAutomaticInstallCheck = new DevExpress.XtraEditors.CheckEdit();
        this.updateNotifyCheck = new DevExpress.XtraEditors.CheckEdit();
        this.automaticUpdateCheckLabel = new DevExpress.XtraEditors.LabelControl();
        this.automaticUpdateTimespan = new DevExpress.XtraEditors.SpinEdit();
        this.authorizationUpdateCheck = new DevExpress.XtraEditors.CheckEdit();
        this.automaticUpdateCheck = new DevExpress.XtraEditors.CheckEdit();
        this.cbCollectStatistic = new DevExpress.XtraEditors.CheckEdit();
        this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
        this.simpleButtonClearLog = new DevExpress.XtraEditors.SimpleButton();
        this.labelControlMegabytes = new DevExpress.XtraEditors.LabelControl();
        this.LogFileSizetextEdit = new DevExpress.XtraEditors.TextEdit();
        this.labelControlMaximumFileSize = new DevExpress.XtraEditors.LabelControl();
        this.LogEnabledCheckEdit = new DevExpress.XtraEditors.CheckEdit();
        this.TraceEnabledCheckEdit = new DevExpress.XtraEditors.CheckEdit();
        this.BalanceMathLogEnabledCheckEdit = new DevExpress.XtraEditors.CheckEdit();
        this.xtraTabPageAppearance = new DevExpress.XtraTab.XtraTabPage();
        this.TabsFontEdit = new DevExpress.XtraEditors.FontEdit();
        this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
        this.TabsFontItalic = new DevExpress.XtraEditors.CheckButton();
        this.TabsFontBold = new DevExpress.XtraEditors.CheckButton();
        this.TabsFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
        this.TabsColor = new ExtendedColorEdit();
        this.linkGroupColorLabel = new DevExpress.XtraEditors.LabelControl();
        this.linkGroupColorEdit = new ExtendedColorEdit();
        this.fontEdit = new DevExpress.XtraEditors.FontEdit();
        this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
        this.HeaderFontItalic = new DevExpress.XtraEditors.CheckButton();
        this.HeaderFontBold = new DevExpress.XtraEditors.CheckButton();
        this.HeaderFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
        this.HeaderFontColor = new ExtendedColorEdit();
        this.checkEditShowTime = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditShowLogin = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditShowVersion = new DevExpress.XtraEditors.CheckEdit();
        this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
        this.MessagesFontEdit = new DevExpress.XtraEditors.FontEdit();
        this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
        this.saveWindowLocationWhenDragged = new DevExpress.XtraEditors.CheckEdit();
        this.MessagesFontItalic = new DevExpress.XtraEditors.CheckButton();
        this.MessagesFontBold = new DevExpress.XtraEditors.CheckButton();
        this.MessagesFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
        this.MessagesFontColor = new ExtendedColorEdit();
        this.cbPopupTradingMessages = new DevExpress.XtraEditors.CheckEdit();
        this.cbPopupInvestIdeas = new DevExpress.XtraEditors.CheckEdit();
        this.cbPopupTopRight = new DevExpress.XtraEditors.CheckEdit();
        this.cbPopupSameWindow = new DevExpress.XtraEditors.CheckEdit();
        this.lPopupMessageWidth = new DevExpress.XtraEditors.LabelControl();
        this.tePopupMessageDuration = new DevExpress.XtraEditors.TextEdit();
        this.labelControl16 = new DevExpress.XtraEditors.LabelControl();
        this.lPopupMessageDuration = new DevExpress.XtraEditors.LabelControl();
        this.tePopupMessageHeight = new DevExpress.XtraEditors.TextEdit();
        this.tePopupMessageWidth = new DevExpress.XtraEditors.TextEdit();
        this.cbPopupNews = new DevExpress.XtraEditors.CheckEdit();
        this.tePopupMessageTransparency = new DevExpress.XtraEditors.TextEdit();
        this.lPopupMessageTransparency = new DevExpress.XtraEditors.LabelControl();
        this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
        this.LanguageComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
        this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
        this.gridLookUpEdit2 = new DevExpress.XtraEditors.GridLookUpEdit();
        this.gridLookUpEdit2View = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.labelControlLanguage = new DevExpress.XtraEditors.LabelControl();
        this.cbAllowPopupMessages = new DevExpress.XtraEditors.CheckEdit();
        this.cbShowTabsInLine = new DevExpress.XtraEditors.CheckEdit();
        this.xtraTabPageConnection = new DevExpress.XtraTab.XtraTabPage();
        this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
        this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
        this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
        this.checkEditTradeServer = new DevExpress.XtraEditors.CheckEdit();
        this.spinEditDelay = new DevExpress.XtraEditors.SpinEdit();
        this.spinEditConnectionTries = new DevExpress.XtraEditors.SpinEdit();
        this.checkEditFinInfo = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditIsDelayed = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditArcServ = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditIsRealTime = new DevExpress.XtraEditors.CheckEdit();
        this.groupControlConnectionParams = new DevExpress.XtraEditors.GroupControl();
        this.useHttpConnectionCheckEdit = new DevExpress.XtraEditors.CheckEdit();
        this.simpleButtonProxySettings = new DevExpress.XtraEditors.SimpleButton();
        this.xtraTabPageOrders = new DevExpress.XtraTab.XtraTabPage();
        this.checkEditDisableOrderConfirmation = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditDisableKillConfirmation = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditDisableKillAllConfirmation = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditHideKillOrdersButtons = new DevExpress.XtraEditors.CheckEdit();
        this.xtraTabPagePositions = new DevExpress.XtraTab.XtraTabPage();
        this.checkEditDisablePositionConfirmation = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditDisablePositionOrdersConfirmation = new DevExpress.XtraEditors.CheckEdit();
        this.xtraTabColors = new DevExpress.XtraTab.XtraTabPage();
        this.labelControl11 = new DevExpress.XtraEditors.LabelControl();
        this.gridLookUpEdit1 = new DevExpress.XtraEditors.GridLookUpEdit();
        this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.xtraTabPageNews = new DevExpress.XtraTab.XtraTabPage();
        this.BrowseSettingsPanel = new DevExpress.XtraEditors.PanelControl();
        this.groupControlOpacity = new DevExpress.XtraEditors.GroupControl();
        this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
        this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
        this.labelControl13 = new DevExpress.XtraEditors.LabelControl();
        this.NewsDetailOpacity = new DevExpress.XtraEditors.TrackBarControl();
        this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
        this.labelConnectionTries = new DevExpress.XtraEditors.LabelControl();
        this.checkEditUseMultiMarketsService = new DevExpress.XtraEditors.CheckEdit();
        this.BrowseBackColor = new ExtendedColorEdit();
        this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
        this.BrowseForeColor = new ExtendedColorEdit();
        this.BrowseSettingsCheck = new DevExpress.XtraEditors.CheckEdit();
        this.BrowseFontName = new DevExpress.XtraEditors.FontEdit();
        this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
        this.BrowseFontItalic = new DevExpress.XtraEditors.CheckButton();
        this.BrowseFontBold = new DevExpress.XtraEditors.CheckButton();
        this.BrowseFontSize = new DevExpress.XtraEditors.ComboBoxEdit();
        this.xtraTabPageRobots = new DevExpress.XtraTab.XtraTabPage();
        this.sbClearRobotExtLog = new DevExpress.XtraEditors.SimpleButton();
        this.seExtendedLogLimitMb = new DevExpress.XtraEditors.SpinEdit();
        this.lbMb = new DevExpress.XtraEditors.LabelControl();
        this.checkEditExtendedLog = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditRobotDoNotShowRunWarning = new DevExpress.XtraEditors.CheckEdit();
        this.xtraTabPageHotkeys = new DevExpress.XtraTab.XtraTabPage();
        this.panelExistingHotkey = new DevExpress.XtraEditors.PanelControl();
        this.labelUsedAction = new DevExpress.XtraEditors.LabelControl();
        this.labelControl15 = new DevExpress.XtraEditors.LabelControl();
        this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
        this.btnClearHotkey = new DevExpress.XtraEditors.SimpleButton();
        this.btnAssign = new DevExpress.XtraEditors.SimpleButton();
        this.editHotkey = new DevExpress.XtraEditors.TextEdit();
        this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
        this.gridHotkeyGroups = new DevExpress.XtraGrid.GridControl();
        this.gridViewHotkeyGroups = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
        this.gridHotkeyActionsList = new DevExpress.XtraGrid.GridControl();
        this.gridViewHotkeyActionsList = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.labelControl14 = new DevExpress.XtraEditors.LabelControl();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.gridSections = new DevExpress.XtraGrid.GridControl();
        this.gridViewSections = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
        this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
        this.checkEditDoNotCreateDispatcherOnGraph = new DevExpress.XtraEditors.CheckEdit();
        this.checkEditRobotShowTimeManagementInWizard = new DevExpress.XtraEditors.CheckEdit();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
        this.panelControl1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).BeginInit();
        this.xtraTabControl.SuspendLayout();
        this.xtraTabPageSystem.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.confirmExitCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.autoloadKeyCheck.Properties)).BeginInit();
        this.circuitSelection.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.updateAutomaticInstallCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.updateNotifyCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.automaticUpdateTimespan.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.authorizationUpdateCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.automaticUpdateCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbCollectStatistic.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
        this.groupControl1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.LogFileSizetextEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.LogEnabledCheckEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.TraceEnabledCheckEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BalanceMathLogEnabledCheckEdit.Properties)).BeginInit();
        this.xtraTabPageAppearance.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.TabsFontEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.TabsFontSize.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.TabsColor.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.linkGroupColorEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.fontEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditShowTime.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditShowLogin.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditShowVersion.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
        this.panelControl2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.MessagesFontEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.MessagesFontSize.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.MessagesFontColor.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupTradingMessages.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupInvestIdeas.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupTopRight.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupSameWindow.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageDuration.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageHeight.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageWidth.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupNews.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageTransparency.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.LanguageComboBoxEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit2.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit2View)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbAllowPopupMessages.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbShowTabsInLine.Properties)).BeginInit();
        this.xtraTabPageConnection.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
        this.groupControl2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditTradeServer.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.spinEditDelay.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.spinEditConnectionTries.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditFinInfo.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditIsDelayed.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditArcServ.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditIsRealTime.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.groupControlConnectionParams)).BeginInit();
        this.groupControlConnectionParams.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.useHttpConnectionCheckEdit.Properties)).BeginInit();
        this.xtraTabPageOrders.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisableOrderConfirmation.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisableKillConfirmation.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisableKillAllConfirmation.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditHideKillOrdersButtons.Properties)).BeginInit();
        this.xtraTabPagePositions.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisablePositionConfirmation.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisablePositionOrdersConfirmation.Properties)).BeginInit();
        this.xtraTabColors.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
        this.xtraTabPageNews.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseSettingsPanel)).BeginInit();
        this.BrowseSettingsPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.groupControlOpacity)).BeginInit();
        this.groupControlOpacity.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.NewsDetailOpacity)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.NewsDetailOpacity.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseBackColor.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseForeColor.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseSettingsCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseFontName.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseFontSize.Properties)).BeginInit();
        this.xtraTabPageRobots.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.seExtendedLogLimitMb.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditExtendedLog.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditRobotDoNotShowRunWarning.Properties)).BeginInit();
        this.xtraTabPageHotkeys.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.panelExistingHotkey)).BeginInit();
        this.panelExistingHotkey.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
        this.panelControl3.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.editHotkey.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
        this.panelControl4.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.gridHotkeyGroups)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewHotkeyGroups)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridHotkeyActionsList)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewHotkeyActionsList)).BeginInit();
        this.tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.gridSections)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewSections)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDoNotCreateDispatcherOnGraph.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditRobotShowTimeManagementInWizard.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditUseMultiMarketsService.Properties)).BeginInit();
        this.SuspendLayout();
        // 
        // panelControl1
        // 
        this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.panelControl1.Controls.Add(this.simpleButtonApply);
        this.panelControl1.Controls.Add(this.simpleButtonCancel);
        this.panelControl1.Controls.Add(this.simpleButtonOk);
        this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.panelControl1.Location = new System.Drawing.Point(0, 472);
        this.panelControl1.Name = "panelControl1";
        this.panelControl1.Size = new System.Drawing.Size(566, 47);
        this.panelControl1.TabIndex = 4;
        // 
        // simpleButtonApply
        // 
        this.simpleButtonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.simpleButtonApply.Location = new System.Drawing.Point(316, 14);
        this.simpleButtonApply.Name = "simpleButtonApply";
        this.simpleButtonApply.Size = new System.Drawing.Size(75, 23);
        this.simpleButtonApply.TabIndex = 0;
        this.simpleButtonApply.Text = "Применить";
        this.simpleButtonApply.Click += new System.EventHandler(this.simpleButtonApply_Click);
        // 
        // simpleButtonCancel
        // 
        this.simpleButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.simpleButtonCancel.Location = new System.Drawing.Point(478, 14);
        this.simpleButtonCancel.Name = "simpleButtonCancel";
        this.simpleButtonCancel.Size = new System.Drawing.Size(75, 23);
        this.simpleButtonCancel.TabIndex = 2;
        this.simpleButtonCancel.Text = "Отмена";
        // 
        // simpleButtonOk
        // 
        this.simpleButtonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.simpleButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.simpleButtonOk.Location = new System.Drawing.Point(397, 14);
        this.simpleButtonOk.Name = "simpleButtonOk";
        this.simpleButtonOk.Size = new System.Drawing.Size(75, 23);
        this.simpleButtonOk.TabIndex = 1;
        this.simpleButtonOk.Text = "OK";
        this.simpleButtonOk.Click += new System.EventHandler(this.simpleButtonOk_Click);
        // 
        // xtraTabControl
        // 
        this.xtraTabControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.xtraTabControl.HeaderLocation = DevExpress.XtraTab.TabHeaderLocation.Top;
        this.xtraTabControl.HeaderOrientation = DevExpress.XtraTab.TabOrientation.Horizontal;
        this.xtraTabControl.Location = new System.Drawing.Point(161, 0);
        this.xtraTabControl.Margin = new System.Windows.Forms.Padding(0);
        this.xtraTabControl.Name = "xtraTabControl";
        this.xtraTabControl.SelectedTabPage = this.xtraTabPageSystem;
        this.xtraTabControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
        this.xtraTabControl.Size = new System.Drawing.Size(405, 472);
        this.xtraTabControl.TabIndex = 5;
        this.xtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageAppearance,
            this.xtraTabPageConnection,
            this.xtraTabPageSystem,
            this.xtraTabPageOrders,
            this.xtraTabPagePositions,
            this.xtraTabColors,
            this.xtraTabPageNews,
            this.xtraTabPageRobots,
            this.xtraTabPageHotkeys});
        // 
        // xtraTabPageSystem
        // 
        this.xtraTabPageSystem.Controls.Add(this.simpleButtonClearHistory);
        this.xtraTabPageSystem.Controls.Add(this.confirmExitCheck);
        this.xtraTabPageSystem.Controls.Add(this.autoloadKeyCheck);
        this.xtraTabPageSystem.Controls.Add(this.simpleButtonSelectAccount);
        this.xtraTabPageSystem.Controls.Add(this.circuitSelection);
        this.xtraTabPageSystem.Controls.Add(this.simpleButtonClearDictionaries);
        this.xtraTabPageSystem.Controls.Add(this.updateAutomaticInstallCheck);
        this.xtraTabPageSystem.Controls.Add(this.updateNotifyCheck);
        this.xtraTabPageSystem.Controls.Add(this.automaticUpdateCheckLabel);
        this.xtraTabPageSystem.Controls.Add(this.automaticUpdateTimespan);
        this.xtraTabPageSystem.Controls.Add(this.authorizationUpdateCheck);
        this.xtraTabPageSystem.Controls.Add(this.automaticUpdateCheck);
        this.xtraTabPageSystem.Controls.Add(this.cbCollectStatistic);
        this.xtraTabPageSystem.Controls.Add(this.groupControl1);
        this.xtraTabPageSystem.Name = "xtraTabPageSystem";
        this.xtraTabPageSystem.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageSystem.Text = "Система";
        // 
        // simpleButtonClearHistory
        // 
        this.simpleButtonClearHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.simpleButtonClearHistory.Enabled = false;
        this.simpleButtonClearHistory.Location = new System.Drawing.Point(235, 398);
        this.simpleButtonClearHistory.Name = "simpleButtonClearHistory";
        this.simpleButtonClearHistory.Size = new System.Drawing.Size(155, 23);
        this.simpleButtonClearHistory.TabIndex = 18;
        this.simpleButtonClearHistory.Text = "Очистить историю";
        this.simpleButtonClearHistory.Visible = false;
        this.simpleButtonClearHistory.Click += new System.EventHandler(this.simpleButtonClearHistory_Click);
        // 
        // confirmExitCheck
        // 
        this.confirmExitCheck.Location = new System.Drawing.Point(11, 210);
        this.confirmExitCheck.Name = "confirmExitCheck";
        this.confirmExitCheck.Properties.Caption = "Запрашивать подтверждение при выходе из программы";
        this.confirmExitCheck.Size = new System.Drawing.Size(316, 19);
        this.confirmExitCheck.TabIndex = 16;
        // 
        // autoloadKeyCheck
        // 
        this.autoloadKeyCheck.Location = new System.Drawing.Point(11, 235);
        this.autoloadKeyCheck.Name = "autoloadKeyCheck";
        this.autoloadKeyCheck.Properties.Caption = "Загружать сертификат при соединении";
        this.autoloadKeyCheck.Size = new System.Drawing.Size(229, 19);
        this.autoloadKeyCheck.TabIndex = 17;
        // 
        // simpleButtonSelectAccount
        // 
        this.simpleButtonSelectAccount.Location = new System.Drawing.Point(246, 361);
        this.simpleButtonSelectAccount.Name = "simpleButtonSelectAccount";
        this.simpleButtonSelectAccount.Size = new System.Drawing.Size(155, 23);
        this.simpleButtonSelectAccount.TabIndex = 15;
        this.simpleButtonSelectAccount.Text = "Выбор счетов";
        this.simpleButtonSelectAccount.Click += new System.EventHandler(this.SelectAccount_Click);
        // 
        // circuitSelection
        // 
        this.circuitSelection.Controls.Add(this.radioPreproduction);
        this.circuitSelection.Controls.Add(this.radioProduction);
        this.circuitSelection.Controls.Add(this.radioDevelopment);
        this.circuitSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.circuitSelection.Location = new System.Drawing.Point(13, 367);
        this.circuitSelection.Name = "circuitSelection";
        this.circuitSelection.Size = new System.Drawing.Size(108, 86);
        this.circuitSelection.TabIndex = 14;
        this.circuitSelection.TabStop = false;
        this.circuitSelection.Visible = false;
        // 
        // radioPreproduction
        // 
        this.radioPreproduction.AutoSize = true;
        this.radioPreproduction.Location = new System.Drawing.Point(6, 62);
        this.radioPreproduction.Name = "radioPreproduction";
        this.radioPreproduction.Size = new System.Drawing.Size(92, 17);
        this.radioPreproduction.TabIndex = 19;
        this.radioPreproduction.TabStop = true;
        this.radioPreproduction.Tag = "3";
        this.radioPreproduction.Text = "Preproduction";
        this.radioPreproduction.UseVisualStyleBackColor = true;
        this.radioPreproduction.CheckedChanged += new System.EventHandler(this.radioProduction_CheckedChanged);
        // 
        // radioProduction
        // 
        this.radioProduction.AutoSize = true;
        this.radioProduction.Location = new System.Drawing.Point(6, 16);
        this.radioProduction.Name = "radioProduction";
        this.radioProduction.Size = new System.Drawing.Size(76, 17);
        this.radioProduction.TabIndex = 18;
        this.radioProduction.TabStop = true;
        this.radioProduction.Tag = "1";
        this.radioProduction.Text = "Production";
        this.radioProduction.UseVisualStyleBackColor = true;
        this.radioProduction.CheckedChanged += new System.EventHandler(this.radioProduction_CheckedChanged);
        // 
        // radioDevelopment
        // 
        this.radioDevelopment.AutoSize = true;
        this.radioDevelopment.Location = new System.Drawing.Point(6, 39);
        this.radioDevelopment.Name = "radioDevelopment";
        this.radioDevelopment.Size = new System.Drawing.Size(88, 17);
        this.radioDevelopment.TabIndex = 17;
        this.radioDevelopment.TabStop = true;
        this.radioDevelopment.Tag = "2";
        this.radioDevelopment.Text = "Development";
        this.radioDevelopment.UseVisualStyleBackColor = true;
        this.radioDevelopment.CheckedChanged += new System.EventHandler(this.radioProduction_CheckedChanged);
        // 
        // simpleButtonClearDictionaries
        // 
        this.simpleButtonClearDictionaries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.simpleButtonClearDictionaries.Location = new System.Drawing.Point(235, 430);
        this.simpleButtonClearDictionaries.Name = "simpleButtonClearDictionaries";
        this.simpleButtonClearDictionaries.Size = new System.Drawing.Size(155, 23);
        this.simpleButtonClearDictionaries.TabIndex = 13;
        this.simpleButtonClearDictionaries.Text = "Очистить справочники";
        this.simpleButtonClearDictionaries.Click += new System.EventHandler(this.simpleButtonClearDictionaries_Click);
        // 
        // updateAutomaticInstallCheck
        // 
        this.updateAutomaticInstallCheck.Location = new System.Drawing.Point(11, 185);
        this.updateAutomaticInstallCheck.Name = "updateAutomaticInstallCheck";
        this.updateAutomaticInstallCheck.Properties.Caption = "Автоматически устанавливать критические обновления";
        this.updateAutomaticInstallCheck.Size = new System.Drawing.Size(310, 19);
        this.updateAutomaticInstallCheck.TabIndex = 12;
        // 
        // updateNotifyCheck
        // 
        this.updateNotifyCheck.Location = new System.Drawing.Point(11, 160);
        this.updateNotifyCheck.Name = "updateNotifyCheck";
        this.updateNotifyCheck.Properties.Caption = "Уведомлять о наличии обновлений";
        this.updateNotifyCheck.Size = new System.Drawing.Size(206, 19);
        this.updateNotifyCheck.TabIndex = 11;
        // 
        // automaticUpdateCheckLabel
        // 
        this.automaticUpdateCheckLabel.Location = new System.Drawing.Point(334, 112);
        this.automaticUpdateCheckLabel.Name = "automaticUpdateCheckLabel";
        this.automaticUpdateCheckLabel.Size = new System.Drawing.Size(46, 13);
        this.automaticUpdateCheckLabel.TabIndex = 10;
        this.automaticUpdateCheckLabel.Text = "минут(ы)";
        // 
        // automaticUpdateTimespan
        // 
        this.automaticUpdateTimespan.EditValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
        this.automaticUpdateTimespan.Location = new System.Drawing.Point(280, 109);
        this.automaticUpdateTimespan.Name = "automaticUpdateTimespan";
        this.automaticUpdateTimespan.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
        this.automaticUpdateTimespan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton()});
        this.automaticUpdateTimespan.Properties.IsFloatValue = false;
        this.automaticUpdateTimespan.Properties.Mask.EditMask = "N00";
        this.automaticUpdateTimespan.Properties.MaxValue = new decimal(new int[] {
            600,
            0,
            0,
            0});
        this.automaticUpdateTimespan.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.automaticUpdateTimespan.Size = new System.Drawing.Size(47, 20);
        this.automaticUpdateTimespan.TabIndex = 9;
        // 
        // authorizationUpdateCheck
        // 
        this.authorizationUpdateCheck.Location = new System.Drawing.Point(11, 135);
        this.authorizationUpdateCheck.Name = "authorizationUpdateCheck";
        this.authorizationUpdateCheck.Properties.Caption = "Проверка обновления при авторизации";
        this.authorizationUpdateCheck.Size = new System.Drawing.Size(229, 19);
        this.authorizationUpdateCheck.TabIndex = 8;
        // 
        // automaticUpdateCheck
        // 
        this.automaticUpdateCheck.Location = new System.Drawing.Point(11, 109);
        this.automaticUpdateCheck.Name = "automaticUpdateCheck";
        this.automaticUpdateCheck.Properties.Caption = "Автоматическая проверка обновления каждые";
        this.automaticUpdateCheck.Size = new System.Drawing.Size(266, 19);
        this.automaticUpdateCheck.TabIndex = 7;
        // 
        // cbCollectStatistic
        // 
        this.cbCollectStatistic.Location = new System.Drawing.Point(11, 84);
        this.cbCollectStatistic.Name = "cbCollectStatistic";
        this.cbCollectStatistic.Properties.Caption = "Сбор статистики";
        this.cbCollectStatistic.Size = new System.Drawing.Size(266, 19);
        this.cbCollectStatistic.TabIndex = 6;
        // 
        // groupControl1
        // 
        this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupControl1.Controls.Add(this.simpleButtonClearLog);
        this.groupControl1.Controls.Add(this.labelControlMegabytes);
        this.groupControl1.Controls.Add(this.LogFileSizetextEdit);
        this.groupControl1.Controls.Add(this.labelControlMaximumFileSize);
        this.groupControl1.Controls.Add(this.LogEnabledCheckEdit);
        this.groupControl1.Controls.Add(this.TraceEnabledCheckEdit);
        this.groupControl1.Controls.Add(this.BalanceMathLogEnabledCheckEdit);
        this.groupControl1.Location = new System.Drawing.Point(3, 3);
        this.groupControl1.Name = "groupControl1";
        this.groupControl1.Size = new System.Drawing.Size(393, 74);
        this.groupControl1.TabIndex = 5;
        // 
        // simpleButtonClearLog
        // 
        this.simpleButtonClearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.simpleButtonClearLog.Enabled = false;
        this.simpleButtonClearLog.Location = new System.Drawing.Point(312, 25);
        this.simpleButtonClearLog.Name = "simpleButtonClearLog";
        this.simpleButtonClearLog.Size = new System.Drawing.Size(75, 23);
        this.simpleButtonClearLog.TabIndex = 8;
        this.simpleButtonClearLog.Text = "Очистить";
        // 
        // labelControlMegabytes
        // 
        this.labelControlMegabytes.Location = new System.Drawing.Point(292, 28);
        this.labelControlMegabytes.Name = "labelControlMegabytes";
        this.labelControlMegabytes.Size = new System.Drawing.Size(14, 13);
        this.labelControlMegabytes.TabIndex = 7;
        this.labelControlMegabytes.Text = "Мб";
        // 
        // LogFileSizetextEdit
        // 
        this.LogFileSizetextEdit.EditValue = "";
        this.LogFileSizetextEdit.Location = new System.Drawing.Point(186, 25);
        this.LogFileSizetextEdit.Name = "LogFileSizetextEdit";
        this.LogFileSizetextEdit.Properties.AppearanceDisabled.Options.UseTextOptions = true;
        this.LogFileSizetextEdit.Properties.AppearanceDisabled.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
        this.LogFileSizetextEdit.Properties.Mask.EditMask = "#######;";
        this.LogFileSizetextEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
        this.LogFileSizetextEdit.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.LogFileSizetextEdit.Size = new System.Drawing.Size(100, 20);
        this.LogFileSizetextEdit.TabIndex = 6;
        // 
        // labelControlMaximumFileSize
        // 
        this.labelControlMaximumFileSize.Location = new System.Drawing.Point(7, 28);
        this.labelControlMaximumFileSize.Name = "labelControlMaximumFileSize";
        this.labelControlMaximumFileSize.Size = new System.Drawing.Size(160, 13);
        this.labelControlMaximumFileSize.TabIndex = 5;
        this.labelControlMaximumFileSize.Text = "Максимальный размер журнала";
        // 
        // LogEnabledCheckEdit
        // 
        this.LogEnabledCheckEdit.EditValue = true;
        this.LogEnabledCheckEdit.Location = new System.Drawing.Point(5, 2);
        this.LogEnabledCheckEdit.Name = "LogEnabledCheckEdit";
        this.LogEnabledCheckEdit.Properties.Caption = "Журнальный файл";
        this.LogEnabledCheckEdit.Size = new System.Drawing.Size(156, 19);
        this.LogEnabledCheckEdit.TabIndex = 1;
        this.LogEnabledCheckEdit.CheckedChanged += new System.EventHandler(this.LogEnabledCheckEdit_CheckedChanged);
        // 
        // TraceEnabledCheckEdit
        // 
        this.TraceEnabledCheckEdit.EditValue = true;
        this.TraceEnabledCheckEdit.Location = new System.Drawing.Point(184, 2);
        this.TraceEnabledCheckEdit.Name = "TraceEnabledCheckEdit";
        this.TraceEnabledCheckEdit.Properties.Caption = "Расширенное логирование";
        this.TraceEnabledCheckEdit.Size = new System.Drawing.Size(156, 19);
        this.TraceEnabledCheckEdit.TabIndex = 1;
        this.TraceEnabledCheckEdit.CheckStateChanged += new System.EventHandler(this.TraceEnabledCheckEdit_CheckStateChanged);
        // 
        // BalanceMathLogEnabledCheckEdit
        // 
        this.BalanceMathLogEnabledCheckEdit.EditValue = true;
        this.BalanceMathLogEnabledCheckEdit.Location = new System.Drawing.Point(5, 47);
        this.BalanceMathLogEnabledCheckEdit.Name = "BalanceMathLogEnabledCheckEdit";
        this.BalanceMathLogEnabledCheckEdit.Properties.Caption = "Диагностический журнал расчёта баланса";
        this.BalanceMathLogEnabledCheckEdit.Size = new System.Drawing.Size(256, 19);
        this.BalanceMathLogEnabledCheckEdit.TabIndex = 1;
        // 
        // xtraTabPageAppearance
        // 
        this.xtraTabPageAppearance.Controls.Add(this.TabsFontEdit);
        this.xtraTabPageAppearance.Controls.Add(this.labelControl1);
        this.xtraTabPageAppearance.Controls.Add(this.TabsFontItalic);
        this.xtraTabPageAppearance.Controls.Add(this.TabsFontBold);
        this.xtraTabPageAppearance.Controls.Add(this.TabsFontSize);
        this.xtraTabPageAppearance.Controls.Add(this.TabsColor);
        this.xtraTabPageAppearance.Controls.Add(this.linkGroupColorLabel);
        this.xtraTabPageAppearance.Controls.Add(this.linkGroupColorEdit);
        this.xtraTabPageAppearance.Controls.Add(this.fontEdit);
        this.xtraTabPageAppearance.Controls.Add(this.labelControl5);
        this.xtraTabPageAppearance.Controls.Add(this.HeaderFontItalic);
        this.xtraTabPageAppearance.Controls.Add(this.HeaderFontBold);
        this.xtraTabPageAppearance.Controls.Add(this.HeaderFontSize);
        this.xtraTabPageAppearance.Controls.Add(this.HeaderFontColor);
        this.xtraTabPageAppearance.Controls.Add(this.checkEditShowTime);
        this.xtraTabPageAppearance.Controls.Add(this.checkEditShowLogin);
        this.xtraTabPageAppearance.Controls.Add(this.checkEditShowVersion);
        this.xtraTabPageAppearance.Controls.Add(this.panelControl2);
        this.xtraTabPageAppearance.Controls.Add(this.labelControl2);
        this.xtraTabPageAppearance.Controls.Add(this.LanguageComboBoxEdit);
        this.xtraTabPageAppearance.Controls.Add(this.labelControl3);
        this.xtraTabPageAppearance.Controls.Add(this.gridLookUpEdit2);
        this.xtraTabPageAppearance.Controls.Add(this.labelControlLanguage);
        this.xtraTabPageAppearance.Controls.Add(this.cbAllowPopupMessages);
        this.xtraTabPageAppearance.Controls.Add(this.saveWindowLocationWhenDragged);
        this.xtraTabPageAppearance.Controls.Add(this.cbShowTabsInLine);
        this.xtraTabPageAppearance.Name = "xtraTabPageAppearance";
        this.xtraTabPageAppearance.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageAppearance.Text = "Вид";
        // 
        // TabsFontEdit
        // 
        this.TabsFontEdit.Location = new System.Drawing.Point(93, 95);
        this.TabsFontEdit.Name = "TabsFontEdit";
        this.TabsFontEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.TabsFontEdit.Size = new System.Drawing.Size(133, 20);
        this.TabsFontEdit.TabIndex = 84;
        // 
        // labelControl1
        // 
        this.labelControl1.Location = new System.Drawing.Point(11, 98);
        this.labelControl1.Name = "labelControl1";
        this.labelControl1.Size = new System.Drawing.Size(49, 13);
        this.labelControl1.TabIndex = 83;
        this.labelControl1.Text = "Закладки";
        // 
        // TabsFontItalic
        // 
        this.TabsFontItalic.AllowFocus = false;
        this.TabsFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
        this.TabsFontItalic.Appearance.Options.UseFont = true;
        this.TabsFontItalic.Location = new System.Drawing.Point(368, 95);
        this.TabsFontItalic.Name = "TabsFontItalic";
        this.TabsFontItalic.Size = new System.Drawing.Size(28, 20);
        this.TabsFontItalic.TabIndex = 87;
        this.TabsFontItalic.Text = "I";
        // 
        // TabsFontBold
        // 
        this.TabsFontBold.AllowFocus = false;
        this.TabsFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
        this.TabsFontBold.Appearance.Options.UseFont = true;
        this.TabsFontBold.Location = new System.Drawing.Point(334, 95);
        this.TabsFontBold.Name = "TabsFontBold";
        this.TabsFontBold.Size = new System.Drawing.Size(28, 20);
        this.TabsFontBold.TabIndex = 88;
        this.TabsFontBold.Text = "B";
        // 
        // TabsFontSize
        // 
        this.TabsFontSize.EditValue = "12";
        this.TabsFontSize.Location = new System.Drawing.Point(283, 95);
        this.TabsFontSize.Name = "TabsFontSize";
        this.TabsFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.TabsFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
        this.TabsFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.TabsFontSize.Size = new System.Drawing.Size(45, 20);
        this.TabsFontSize.TabIndex = 85;
        this.TabsFontSize.ToolTip = "Размер шрифта";
        // 
        // TabsColor
        // 
        this.TabsColor.ControlValue = System.Drawing.Color.Empty;
        this.TabsColor.EditValue = System.Drawing.Color.Empty;
        this.TabsColor.Location = new System.Drawing.Point(232, 95);
        this.TabsColor.Name = "TabsColor";
        this.TabsColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.TabsColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
        this.TabsColor.Properties.ShowWebColors = false;
        this.TabsColor.Size = new System.Drawing.Size(45, 20);
        this.TabsColor.TabIndex = 86;
        // 
        // linkGroupColorLabel
        // 
        this.linkGroupColorLabel.Location = new System.Drawing.Point(11, 150);
        this.linkGroupColorLabel.Name = "linkGroupColorLabel";
        this.linkGroupColorLabel.Size = new System.Drawing.Size(76, 13);
        this.linkGroupColorLabel.TabIndex = 82;
        this.linkGroupColorLabel.Text = "Значки группы";
        // 
        // linkGroupColorEdit
        // 
        this.linkGroupColorEdit.ControlValue = System.Drawing.Color.Empty;
        this.linkGroupColorEdit.EditValue = System.Drawing.Color.Empty;
        this.linkGroupColorEdit.Location = new System.Drawing.Point(93, 147);
        this.linkGroupColorEdit.Name = "linkGroupColorEdit";
        this.linkGroupColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.linkGroupColorEdit.Size = new System.Drawing.Size(133, 20);
        this.linkGroupColorEdit.TabIndex = 81;
        // 
        // fontEdit
        // 
        this.fontEdit.Location = new System.Drawing.Point(93, 69);
        this.fontEdit.Name = "fontEdit";
        this.fontEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.fontEdit.Size = new System.Drawing.Size(133, 20);
        this.fontEdit.TabIndex = 76;
        // 
        // labelControl5
        // 
        this.labelControl5.Location = new System.Drawing.Point(11, 72);
        this.labelControl5.Name = "labelControl5";
        this.labelControl5.Size = new System.Drawing.Size(53, 13);
        this.labelControl5.TabIndex = 75;
        this.labelControl5.Text = "Заголовки";
        // 
        // HeaderFontItalic
        // 
        this.HeaderFontItalic.AllowFocus = false;
        this.HeaderFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
        this.HeaderFontItalic.Appearance.Options.UseFont = true;
        this.HeaderFontItalic.Location = new System.Drawing.Point(368, 69);
        this.HeaderFontItalic.Name = "HeaderFontItalic";
        this.HeaderFontItalic.Size = new System.Drawing.Size(28, 20);
        this.HeaderFontItalic.TabIndex = 79;
        this.HeaderFontItalic.Text = "I";
        // 
        // HeaderFontBold
        // 
        this.HeaderFontBold.AllowFocus = false;
        this.HeaderFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
        this.HeaderFontBold.Appearance.Options.UseFont = true;
        this.HeaderFontBold.Location = new System.Drawing.Point(334, 69);
        this.HeaderFontBold.Name = "HeaderFontBold";
        this.HeaderFontBold.Size = new System.Drawing.Size(28, 20);
        this.HeaderFontBold.TabIndex = 80;
        this.HeaderFontBold.Text = "B";
        // 
        // HeaderFontSize
        // 
        this.HeaderFontSize.EditValue = "12";
        this.HeaderFontSize.Location = new System.Drawing.Point(283, 69);
        this.HeaderFontSize.Name = "HeaderFontSize";
        this.HeaderFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.HeaderFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
        this.HeaderFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.HeaderFontSize.Size = new System.Drawing.Size(45, 20);
        this.HeaderFontSize.TabIndex = 77;
        this.HeaderFontSize.ToolTip = "Размер шрифта";
        // 
        // HeaderFontColor
        // 
        this.HeaderFontColor.ControlValue = System.Drawing.Color.Empty;
        this.HeaderFontColor.EditValue = System.Drawing.Color.Empty;
        this.HeaderFontColor.Location = new System.Drawing.Point(232, 69);
        this.HeaderFontColor.Name = "HeaderFontColor";
        this.HeaderFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.HeaderFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
        this.HeaderFontColor.Properties.ShowWebColors = false;
        this.HeaderFontColor.Size = new System.Drawing.Size(45, 20);
        this.HeaderFontColor.TabIndex = 78;
        // 
        // checkEditShowTime
        // 
        this.checkEditShowTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.checkEditShowTime.Location = new System.Drawing.Point(27, 388);
        this.checkEditShowTime.Name = "checkEditShowTime";
        this.checkEditShowTime.Properties.Caption = "Показывать время";
        this.checkEditShowTime.Size = new System.Drawing.Size(117, 19);
        this.checkEditShowTime.TabIndex = 42;
        this.checkEditShowTime.Visible = false;
        // 
        // checkEditShowLogin
        // 
        this.checkEditShowLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.checkEditShowLogin.Location = new System.Drawing.Point(27, 413);
        this.checkEditShowLogin.Name = "checkEditShowLogin";
        this.checkEditShowLogin.Properties.Caption = "Показывать логин";
        this.checkEditShowLogin.Size = new System.Drawing.Size(284, 19);
        this.checkEditShowLogin.TabIndex = 43;
        this.checkEditShowLogin.Visible = false;
        // 
        // checkEditShowVersion
        // 
        this.checkEditShowVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.checkEditShowVersion.Location = new System.Drawing.Point(27, 438);
        this.checkEditShowVersion.Name = "checkEditShowVersion";
        this.checkEditShowVersion.Properties.Caption = "Показывать версию";
        this.checkEditShowVersion.Size = new System.Drawing.Size(284, 19);
        this.checkEditShowVersion.TabIndex = 44;
        this.checkEditShowVersion.Visible = false;
        // 
        // panelControl2
        // 
        this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.panelControl2.Controls.Add(this.MessagesFontEdit);
        this.panelControl2.Controls.Add(this.labelControl7);
        this.panelControl2.Controls.Add(this.MessagesFontItalic);
        this.panelControl2.Controls.Add(this.MessagesFontBold);
        this.panelControl2.Controls.Add(this.MessagesFontSize);
        this.panelControl2.Controls.Add(this.MessagesFontColor);
        this.panelControl2.Controls.Add(this.cbPopupTradingMessages);
        this.panelControl2.Controls.Add(this.cbPopupInvestIdeas);
        this.panelControl2.Controls.Add(this.cbPopupTopRight);
        this.panelControl2.Controls.Add(this.cbPopupSameWindow);
        this.panelControl2.Controls.Add(this.lPopupMessageWidth);
        this.panelControl2.Controls.Add(this.tePopupMessageDuration);
        this.panelControl2.Controls.Add(this.labelControl16);
        this.panelControl2.Controls.Add(this.lPopupMessageDuration);
        this.panelControl2.Controls.Add(this.tePopupMessageHeight);
        this.panelControl2.Controls.Add(this.tePopupMessageWidth);
        this.panelControl2.Controls.Add(this.cbPopupNews);
        this.panelControl2.Controls.Add(this.tePopupMessageTransparency);
        this.panelControl2.Controls.Add(this.lPopupMessageTransparency);
        this.panelControl2.Location = new System.Drawing.Point(10, 201);
        this.panelControl2.Name = "panelControl2";
        this.panelControl2.Size = new System.Drawing.Size(392, 192);
        this.panelControl2.TabIndex = 40;
        // 
        // MessagesFontEdit
        // 
        this.MessagesFontEdit.Location = new System.Drawing.Point(83, 155);
        this.MessagesFontEdit.Name = "MessagesFontEdit";
        this.MessagesFontEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.MessagesFontEdit.Size = new System.Drawing.Size(133, 20);
        this.MessagesFontEdit.TabIndex = 90;
        // 
        // labelControl7
        // 
        this.labelControl7.Location = new System.Drawing.Point(18, 156);
        this.labelControl7.Name = "labelControl7";
        this.labelControl7.Size = new System.Drawing.Size(58, 13);
        this.labelControl7.TabIndex = 89;
        this.labelControl7.Text = "Сообщения";
        // 
        // saveWindowLocationWhenDragged
        // 
        this.saveWindowLocationWhenDragged.Location = new System.Drawing.Point(8, 390);
        this.saveWindowLocationWhenDragged.AutoSizeInLayoutControl = true;
        this.saveWindowLocationWhenDragged.Size = new System.Drawing.Size(320, 13);
        this.saveWindowLocationWhenDragged.Text = "Сохранять положение окон при перетаскивании";
        this.saveWindowLocationWhenDragged.Checked = false;
        // 
        // MessagesFontItalic
        // 
        this.MessagesFontItalic.AllowFocus = false;
        this.MessagesFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
        this.MessagesFontItalic.Appearance.Options.UseFont = true;
        this.MessagesFontItalic.Location = new System.Drawing.Point(358, 155);
        this.MessagesFontItalic.Name = "MessagesFontItalic";
        this.MessagesFontItalic.Size = new System.Drawing.Size(28, 20);
        this.MessagesFontItalic.TabIndex = 93;
        this.MessagesFontItalic.Text = "I";
        // 
        // MessagesFontBold
        // 
        this.MessagesFontBold.AllowFocus = false;
        this.MessagesFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
        this.MessagesFontBold.Appearance.Options.UseFont = true;
        this.MessagesFontBold.Location = new System.Drawing.Point(324, 155);
        this.MessagesFontBold.Name = "MessagesFontBold";
        this.MessagesFontBold.Size = new System.Drawing.Size(28, 20);
        this.MessagesFontBold.TabIndex = 94;
        this.MessagesFontBold.Text = "B";
        // 
        // MessagesFontSize
        // 
        this.MessagesFontSize.EditValue = "12";
        this.MessagesFontSize.Location = new System.Drawing.Point(273, 155);
        this.MessagesFontSize.Name = "MessagesFontSize";
        this.MessagesFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.MessagesFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
        this.MessagesFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.MessagesFontSize.Size = new System.Drawing.Size(45, 20);
        this.MessagesFontSize.TabIndex = 91;
        this.MessagesFontSize.ToolTip = "Размер шрифта";
        // 
        // MessagesFontColor
        // 
        this.MessagesFontColor.ControlValue = System.Drawing.Color.Empty;
        this.MessagesFontColor.EditValue = System.Drawing.Color.Empty;
        this.MessagesFontColor.Location = new System.Drawing.Point(222, 155);
        this.MessagesFontColor.Name = "MessagesFontColor";
        this.MessagesFontColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.MessagesFontColor.Properties.ColorDialogOptions.ShowMakeWebSafeButton = false;
        this.MessagesFontColor.Properties.ShowWebColors = false;
        this.MessagesFontColor.Size = new System.Drawing.Size(45, 20);
        this.MessagesFontColor.TabIndex = 92;
        // 
        // cbPopupTradingMessages
        // 
        this.cbPopupTradingMessages.Location = new System.Drawing.Point(17, 28);
        this.cbPopupTradingMessages.Name = "cbPopupTradingMessages";
        this.cbPopupTradingMessages.Properties.Caption = "Показывать торговые сообщения";
        this.cbPopupTradingMessages.Size = new System.Drawing.Size(199, 19);
        this.cbPopupTradingMessages.TabIndex = 37;
        // 
        // cbPopupInvestIdeas
        // 
        this.cbPopupInvestIdeas.Location = new System.Drawing.Point(17, 130);
        this.cbPopupInvestIdeas.Name = "cbPopupInvestIdeas";
        this.cbPopupInvestIdeas.Properties.Caption = "Показывать уведомления о новых идеях";
        this.cbPopupInvestIdeas.Size = new System.Drawing.Size(290, 19);
        this.cbPopupInvestIdeas.TabIndex = 38;
        // 
        // cbPopupTopRight
        // 
        this.cbPopupTopRight.Location = new System.Drawing.Point(17, 104);
        this.cbPopupTopRight.Name = "cbPopupTopRight";
        this.cbPopupTopRight.Properties.Caption = "Отображать справа вверху";
        this.cbPopupTopRight.Size = new System.Drawing.Size(169, 19);
        this.cbPopupTopRight.TabIndex = 36;
        // 
        // cbPopupSameWindow
        // 
        this.cbPopupSameWindow.Location = new System.Drawing.Point(17, 3);
        this.cbPopupSameWindow.Name = "cbPopupSameWindow";
        this.cbPopupSameWindow.Properties.Caption = "Сообщения от одного пользователя в том же окне";
        this.cbPopupSameWindow.Size = new System.Drawing.Size(279, 19);
        this.cbPopupSameWindow.TabIndex = 23;
        // 
        // lPopupMessageWidth
        // 
        this.lPopupMessageWidth.Location = new System.Drawing.Point(23, 81);
        this.lPopupMessageWidth.Name = "lPopupMessageWidth";
        this.lPopupMessageWidth.Size = new System.Drawing.Size(35, 13);
        this.lPopupMessageWidth.TabIndex = 24;
        this.lPopupMessageWidth.Text = "Размер";
        // 
        // tePopupMessageDuration
        // 
        this.tePopupMessageDuration.Location = new System.Drawing.Point(310, 53);
        this.tePopupMessageDuration.Name = "tePopupMessageDuration";
        this.tePopupMessageDuration.Properties.Mask.EditMask = "d";
        this.tePopupMessageDuration.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
        this.tePopupMessageDuration.Size = new System.Drawing.Size(65, 20);
        this.tePopupMessageDuration.TabIndex = 25;
        // 
        // labelControl16
        // 
        this.labelControl16.Location = new System.Drawing.Point(129, 81);
        this.labelControl16.Name = "labelControl16";
        this.labelControl16.Size = new System.Drawing.Size(6, 13);
        this.labelControl16.TabIndex = 35;
        this.labelControl16.Text = "Х";
        // 
        // lPopupMessageDuration
        // 
        this.lPopupMessageDuration.Location = new System.Drawing.Point(203, 56);
        this.lPopupMessageDuration.Name = "lPopupMessageDuration";
        this.lPopupMessageDuration.Size = new System.Drawing.Size(76, 13);
        this.lPopupMessageDuration.TabIndex = 28;
        this.lPopupMessageDuration.Text = "Секунд показа";
        // 
        // tePopupMessageHeight
        // 
        this.tePopupMessageHeight.Location = new System.Drawing.Point(143, 78);
        this.tePopupMessageHeight.Name = "tePopupMessageHeight";
        this.tePopupMessageHeight.Properties.Mask.EditMask = "d";
        this.tePopupMessageHeight.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
        this.tePopupMessageHeight.Size = new System.Drawing.Size(43, 20);
        this.tePopupMessageHeight.TabIndex = 29;
        // 
        // tePopupMessageWidth
        // 
        this.tePopupMessageWidth.Location = new System.Drawing.Point(80, 78);
        this.tePopupMessageWidth.Name = "tePopupMessageWidth";
        this.tePopupMessageWidth.Properties.Mask.EditMask = "d";
        this.tePopupMessageWidth.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
        this.tePopupMessageWidth.Size = new System.Drawing.Size(43, 20);
        this.tePopupMessageWidth.TabIndex = 30;
        // 
        // cbPopupNews
        // 
        this.cbPopupNews.Location = new System.Drawing.Point(17, 53);
        this.cbPopupNews.Name = "cbPopupNews";
        this.cbPopupNews.Properties.Caption = "Показывать новости";
        this.cbPopupNews.Size = new System.Drawing.Size(141, 19);
        this.cbPopupNews.TabIndex = 34;
        // 
        // tePopupMessageTransparency
        // 
        this.tePopupMessageTransparency.Location = new System.Drawing.Point(310, 78);
        this.tePopupMessageTransparency.Name = "tePopupMessageTransparency";
        this.tePopupMessageTransparency.Properties.Mask.EditMask = "###;";
        this.tePopupMessageTransparency.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
        this.tePopupMessageTransparency.Size = new System.Drawing.Size(65, 20);
        this.tePopupMessageTransparency.TabIndex = 32;
        this.tePopupMessageTransparency.EditValueChanged += new System.EventHandler(this.tePopupMessageTransparency_EditValueChanged);
        // 
        // lPopupMessageTransparency
        // 
        this.lPopupMessageTransparency.Location = new System.Drawing.Point(203, 81);
        this.lPopupMessageTransparency.Name = "lPopupMessageTransparency";
        this.lPopupMessageTransparency.Size = new System.Drawing.Size(93, 13);
        this.lPopupMessageTransparency.TabIndex = 33;
        this.lPopupMessageTransparency.Text = "Прозрачность (%)";
        // 
        // labelControl2
        // 
        this.labelControl2.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
        this.labelControl2.Location = new System.Drawing.Point(10, 363);
        this.labelControl2.Name = "labelControl2";
        this.labelControl2.Size = new System.Drawing.Size(95, 16);
        this.labelControl2.TabIndex = 39;
        this.labelControl2.Text = "Главная панель";
        this.labelControl2.Visible = false;
        // 
        // LanguageComboBoxEdit
        // 
        this.LanguageComboBoxEdit.Location = new System.Drawing.Point(93, 14);
        this.LanguageComboBoxEdit.Name = "LanguageComboBoxEdit";
        this.LanguageComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.LanguageComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.LanguageComboBoxEdit.Size = new System.Drawing.Size(133, 20);
        this.LanguageComboBoxEdit.TabIndex = 1;
        // 
        // labelControl3
        // 
        this.labelControl3.Location = new System.Drawing.Point(10, 45);
        this.labelControl3.Name = "labelControl3";
        this.labelControl3.Size = new System.Drawing.Size(24, 13);
        this.labelControl3.TabIndex = 7;
        this.labelControl3.Text = "Тема";
        // 
        // gridLookUpEdit2
        // 
        this.gridLookUpEdit2.Location = new System.Drawing.Point(93, 42);
        this.gridLookUpEdit2.Name = "gridLookUpEdit2";
        this.gridLookUpEdit2.Properties.AutoHeight = false;
        this.gridLookUpEdit2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.gridLookUpEdit2.Properties.PopupFormMinSize = new System.Drawing.Size(100, 150);
        this.gridLookUpEdit2.Properties.PopupFormSize = new System.Drawing.Size(100, 150);
        this.gridLookUpEdit2.Properties.ShowFooter = false;
        this.gridLookUpEdit2.Properties.View = this.gridLookUpEdit2View;
        this.gridLookUpEdit2.Size = new System.Drawing.Size(133, 20);
        this.gridLookUpEdit2.TabIndex = 12;
        this.gridLookUpEdit2.EditValueChanged += new System.EventHandler(this.gridLookUpEdit2_EditValueChanged);
        // 
        // gridLookUpEdit2View
        // 
        this.gridLookUpEdit2View.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1});
        this.gridLookUpEdit2View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
        this.gridLookUpEdit2View.Name = "gridLookUpEdit2View";
        this.gridLookUpEdit2View.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridLookUpEdit2View.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridLookUpEdit2View.OptionsBehavior.Editable = false;
        this.gridLookUpEdit2View.OptionsCustomization.AllowColumnMoving = false;
        this.gridLookUpEdit2View.OptionsCustomization.AllowColumnResizing = false;
        this.gridLookUpEdit2View.OptionsCustomization.AllowFilter = false;
        this.gridLookUpEdit2View.OptionsCustomization.AllowGroup = false;
        this.gridLookUpEdit2View.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridLookUpEdit2View.OptionsMenu.EnableColumnMenu = false;
        this.gridLookUpEdit2View.OptionsMenu.EnableFooterMenu = false;
        this.gridLookUpEdit2View.OptionsMenu.EnableGroupPanelMenu = false;
        this.gridLookUpEdit2View.OptionsMenu.ShowAutoFilterRowItem = false;
        this.gridLookUpEdit2View.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
        this.gridLookUpEdit2View.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridLookUpEdit2View.OptionsView.ShowColumnHeaders = false;
        this.gridLookUpEdit2View.OptionsView.ShowDetailButtons = false;
        this.gridLookUpEdit2View.OptionsView.ShowGroupPanel = false;
        this.gridLookUpEdit2View.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridLookUpEdit2View.OptionsView.ShowIndicator = false;
        this.gridLookUpEdit2View.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridLookUpEdit2View.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
        // 
        // gridColumn1
        // 
        this.gridColumn1.Caption = "gridColumn1";
        this.gridColumn1.FieldName = "SkinName";
        this.gridColumn1.Name = "gridColumn1";
        this.gridColumn1.Visible = true;
        this.gridColumn1.VisibleIndex = 0;
        // 
        // labelControlLanguage
        // 
        this.labelControlLanguage.Location = new System.Drawing.Point(10, 17);
        this.labelControlLanguage.Name = "labelControlLanguage";
        this.labelControlLanguage.Size = new System.Drawing.Size(26, 13);
        this.labelControlLanguage.TabIndex = 0;
        this.labelControlLanguage.Text = "Язык";
        // 
        // cbShowTabsInLine
        // 
        this.cbShowTabsInLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.cbShowTabsInLine.EditValue = true;
        this.cbShowTabsInLine.Location = new System.Drawing.Point(8, 120);
        this.cbShowTabsInLine.Name = "cbShowTabsInLine";
        this.cbShowTabsInLine.Properties.Caption = "Показывать закладки в одну строку";
        this.cbShowTabsInLine.Size = new System.Drawing.Size(217, 20);
        this.cbShowTabsInLine.TabIndex = 1;
        // 
        // cbAllowPopupMessages
        // 
        this.cbAllowPopupMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.cbAllowPopupMessages.EditValue = true;
        this.cbAllowPopupMessages.Location = new System.Drawing.Point(8, 180);
        this.cbAllowPopupMessages.Name = "cbAllowPopupMessages";
        this.cbAllowPopupMessages.Properties.Caption = "Всплывающие сообщения";
        this.cbAllowPopupMessages.Size = new System.Drawing.Size(177, 20);
        this.cbAllowPopupMessages.TabIndex = 1;
        this.cbAllowPopupMessages.CheckedChanged += new System.EventHandler(this.cbAllowPopupMessages_CheckedChanged);
        // 
        // xtraTabPageConnection
        // 
        this.xtraTabPageConnection.Controls.Add(this.groupControl2);
        this.xtraTabPageConnection.Controls.Add(this.groupControlConnectionParams);
        this.xtraTabPageConnection.Name = "xtraTabPageConnection";
        this.xtraTabPageConnection.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageConnection.Text = "Соединение";
        // 
        // groupControl2
        // 
        this.groupControl2.Controls.Add(this.checkEdit1);
        this.groupControl2.Controls.Add(this.labelControl4);
        this.groupControl2.Controls.Add(this.checkEditTradeServer);
        this.groupControl2.Controls.Add(this.spinEditDelay);
        this.groupControl2.Controls.Add(this.checkEditFinInfo);
        this.groupControl2.Controls.Add(this.checkEditIsDelayed);
        this.groupControl2.Controls.Add(this.checkEditArcServ);
        this.groupControl2.Controls.Add(this.checkEditIsRealTime);
        this.groupControl2.Controls.Add(this.spinEditConnectionTries);
        this.groupControl2.Controls.Add(this.labelConnectionTries);
        this.groupControl2.Controls.Add(this.checkEditUseMultiMarketsService);
        this.groupControl2.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupControl2.Location = new System.Drawing.Point(0, 100);
        this.groupControl2.Name = "groupControl2";
        this.groupControl2.Size = new System.Drawing.Size(399, 232);
        this.groupControl2.TabIndex = 35;
        this.groupControl2.Text = "Серверы";
        // 
        // checkEdit1
        // 
        this.checkEdit1.EditValue = true;
        this.checkEdit1.Enabled = false;
        this.checkEdit1.Location = new System.Drawing.Point(14, 24);
        this.checkEdit1.Name = "checkEdit1";
        this.checkEdit1.Properties.Caption = "Бэк-офис сервер";
        this.checkEdit1.Size = new System.Drawing.Size(118, 19);
        this.checkEdit1.TabIndex = 34;
        // 
        // labelControl4
        // 
        this.labelControl4.Location = new System.Drawing.Point(272, 125);
        this.labelControl4.Name = "labelControl4";
        this.labelControl4.Size = new System.Drawing.Size(27, 13);
        this.labelControl4.TabIndex = 33;
        this.labelControl4.Text = "мсек.";
        // 
        // checkEditTradeServer
        // 
        this.checkEditTradeServer.Location = new System.Drawing.Point(14, 50);
        this.checkEditTradeServer.Name = "checkEditTradeServer";
        this.checkEditTradeServer.Properties.Caption = "Торговый сервер";
        this.checkEditTradeServer.Size = new System.Drawing.Size(118, 19);
        this.checkEditTradeServer.TabIndex = 18;
        // 
        // spinEditDelay
        // 
        this.spinEditDelay.EditValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
        this.spinEditDelay.Location = new System.Drawing.Point(192, 122);
        this.spinEditDelay.Name = "spinEditDelay";
        this.spinEditDelay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton()});
        this.spinEditDelay.Properties.EditFormat.FormatString = "n0";
        this.spinEditDelay.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
        this.spinEditDelay.Properties.Mask.EditMask = "n0";
        this.spinEditDelay.Properties.MaxValue = new decimal(new int[] {
            120000,
            0,
            0,
            0});
        this.spinEditDelay.Properties.MinValue = new decimal(new int[] {
            200,
            0,
            0,
            0});
        this.spinEditDelay.Size = new System.Drawing.Size(70, 20);
        this.spinEditDelay.TabIndex = 32;
        // 
        // labelConnectionTries
        // 
        this.labelConnectionTries.Location = new System.Drawing.Point(20, 176);
        this.labelConnectionTries.Name = "labelConnectionTries";
        this.labelConnectionTries.Size = new System.Drawing.Size(60, 13);
        this.labelConnectionTries.TabIndex = 86;
        this.labelConnectionTries.Text = "Кол-во попыток подключения";
        // 
        // checkEditUseMultiMarketsService
        // 
        this.checkEditUseMultiMarketsService.Location = new System.Drawing.Point(14, 200);
        this.checkEditUseMultiMarketsService.Name = "checkEditUseMultiMarketsService";
        this.checkEditUseMultiMarketsService.Size = new System.Drawing.Size(200, 19);
        this.checkEditUseMultiMarketsService.TabIndex = 86;
        this.checkEditUseMultiMarketsService.Properties.Caption = "Сервис ликвидных рынков";
        // 
        // spinEditConnectionTries
        // 
        this.spinEditConnectionTries.EditValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
        this.spinEditConnectionTries.Location = new System.Drawing.Point(192, 172);
        this.spinEditConnectionTries.Name = "spinEditConnectionTries";
        this.spinEditConnectionTries.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton()});
        this.spinEditConnectionTries.Properties.EditFormat.FormatString = "n0";
        this.spinEditConnectionTries.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
        this.spinEditConnectionTries.Properties.Mask.EditMask = "n0";
        this.spinEditConnectionTries.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
        this.spinEditConnectionTries.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.spinEditConnectionTries.Size = new System.Drawing.Size(70, 20);
        this.spinEditConnectionTries.TabIndex = 32;
        // 
        // checkEditFinInfo
        // 
        this.checkEditFinInfo.Location = new System.Drawing.Point(14, 75);
        this.checkEditFinInfo.Name = "checkEditFinInfo";
        this.checkEditFinInfo.Properties.Caption = "Информационный сервер";
        this.checkEditFinInfo.Size = new System.Drawing.Size(157, 19);
        this.checkEditFinInfo.TabIndex = 23;
        this.checkEditFinInfo.CheckedChanged += new System.EventHandler(this.checkEditFinInfo_CheckedChanged);
        // 
        // checkEditIsDelayed
        // 
        this.checkEditIsDelayed.Location = new System.Drawing.Point(39, 122);
        this.checkEditIsDelayed.Name = "checkEditIsDelayed";
        this.checkEditIsDelayed.Properties.Caption = "Интервальные данные";
        this.checkEditIsDelayed.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
        this.checkEditIsDelayed.Properties.RadioGroupIndex = 0;
        this.checkEditIsDelayed.Size = new System.Drawing.Size(147, 19);
        this.checkEditIsDelayed.TabIndex = 31;
        this.checkEditIsDelayed.TabStop = false;
        // 
        // checkEditArcServ
        // 
        this.checkEditArcServ.Location = new System.Drawing.Point(14, 148);
        this.checkEditArcServ.Name = "checkEditArcServ";
        this.checkEditArcServ.Properties.Caption = "Архивный сервер";
        this.checkEditArcServ.Size = new System.Drawing.Size(118, 19);
        this.checkEditArcServ.TabIndex = 26;
        // 
        // checkEditIsRealTime
        // 
        this.checkEditIsRealTime.Location = new System.Drawing.Point(39, 97);
        this.checkEditIsRealTime.Name = "checkEditIsRealTime";
        this.checkEditIsRealTime.Properties.Caption = "Данные в реальном времени";
        this.checkEditIsRealTime.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
        this.checkEditIsRealTime.Properties.RadioGroupIndex = 0;
        this.checkEditIsRealTime.Size = new System.Drawing.Size(174, 19);
        this.checkEditIsRealTime.TabIndex = 30;
        this.checkEditIsRealTime.TabStop = false;
        // 
        // groupControlConnectionParams
        // 
        this.groupControlConnectionParams.Controls.Add(this.useHttpConnectionCheckEdit);
        this.groupControlConnectionParams.Controls.Add(this.simpleButtonProxySettings);
        this.groupControlConnectionParams.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupControlConnectionParams.Location = new System.Drawing.Point(0, 0);
        this.groupControlConnectionParams.Name = "groupControlConnectionParams";
        this.groupControlConnectionParams.Size = new System.Drawing.Size(399, 100);
        this.groupControlConnectionParams.TabIndex = 11;
        this.groupControlConnectionParams.Text = "Параметры соединения";
        // 
        // useHttpConnectionCheckEdit
        // 
        this.useHttpConnectionCheckEdit.Location = new System.Drawing.Point(14, 30);
        this.useHttpConnectionCheckEdit.Name = "useHttpConnectionCheckEdit";
        this.useHttpConnectionCheckEdit.Properties.Caption = "Использовать протокол HTTP для подключения к серверам";
        this.useHttpConnectionCheckEdit.Size = new System.Drawing.Size(331, 19);
        this.useHttpConnectionCheckEdit.TabIndex = 22;
        // 
        // simpleButtonProxySettings
        // 
        this.simpleButtonProxySettings.Location = new System.Drawing.Point(14, 60);
        this.simpleButtonProxySettings.Name = "simpleButtonProxySettings";
        this.simpleButtonProxySettings.Size = new System.Drawing.Size(200, 20);
        this.simpleButtonProxySettings.TabIndex = 23;
        this.simpleButtonProxySettings.Text = "Настройки прокси-соединения";
        // 
        // xtraTabPageOrders
        // 
        this.xtraTabPageOrders.Controls.Add(this.checkEditDisableOrderConfirmation);
        this.xtraTabPageOrders.Controls.Add(this.checkEditDisableKillConfirmation);
        this.xtraTabPageOrders.Controls.Add(this.checkEditDisableKillAllConfirmation);
        this.xtraTabPageOrders.Controls.Add(this.checkEditHideKillOrdersButtons);
        this.xtraTabPageOrders.Name = "xtraTabPageOrders";
        this.xtraTabPageOrders.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageOrders.Text = "Заявки";
        // 
        // checkEditDisableOrderConfirmation
        // 
        this.checkEditDisableOrderConfirmation.Location = new System.Drawing.Point(11, 13);
        this.checkEditDisableOrderConfirmation.Name = "checkEditDisableOrderConfirmation";
        this.checkEditDisableOrderConfirmation.Properties.Caption = "Отключить подтверждения при подаче поручений";
        this.checkEditDisableOrderConfirmation.Size = new System.Drawing.Size(282, 19);
        this.checkEditDisableOrderConfirmation.TabIndex = 0;
        // 
        // checkEditDisableKillConfirmation
        // 
        this.checkEditDisableKillConfirmation.Location = new System.Drawing.Point(11, 30);
        this.checkEditDisableKillConfirmation.Name = "checkEditDisableKillConfirmation";
        this.checkEditDisableKillConfirmation.Properties.Caption = "Отключить подтверждения при отмене поручений";
        this.checkEditDisableKillConfirmation.Size = new System.Drawing.Size(282, 19);
        this.checkEditDisableKillConfirmation.TabIndex = 1;
        // 
        // checkEditDisableKillAllConfirmation
        // 
        this.checkEditDisableKillAllConfirmation.Location = new System.Drawing.Point(11, 47);
        this.checkEditDisableKillAllConfirmation.Name = "checkEditDisableKillAllConfirmation";
        this.checkEditDisableKillAllConfirmation.Properties.Caption = "Отключить подтверждение для отмены всех поручений";
        this.checkEditDisableKillAllConfirmation.Size = new System.Drawing.Size(310, 19);
        this.checkEditDisableKillAllConfirmation.TabIndex = 2;
        // 
        // checkEditHideKillOrdersButtons
        // 
        this.checkEditHideKillOrdersButtons.Location = new System.Drawing.Point(11, 64);
        this.checkEditHideKillOrdersButtons.Name = "checkEditHideKillOrdersButtons";
        this.checkEditHideKillOrdersButtons.Properties.Caption = "Скрыть кнопки группового снятия поручений";
        this.checkEditHideKillOrdersButtons.Size = new System.Drawing.Size(256, 19);
        this.checkEditHideKillOrdersButtons.TabIndex = 3;
        // 
        // xtraTabPagePositions
        // 
        this.xtraTabPagePositions.Controls.Add(this.checkEditDisablePositionConfirmation);
        this.xtraTabPagePositions.Controls.Add(this.checkEditDisablePositionOrdersConfirmation);
        this.xtraTabPagePositions.Name = "xtraTabPagePositions";
        this.xtraTabPagePositions.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPagePositions.Text = "Позиции";
        // 
        // checkEditDisablePositionConfirmation
        // 
        this.checkEditDisablePositionConfirmation.Location = new System.Drawing.Point(11, 13);
        this.checkEditDisablePositionConfirmation.Name = "checkEditDisablePositionConfirmation";
        this.checkEditDisablePositionConfirmation.Properties.Caption = "Отменить подтверждения при закрытии/перевороте позиций";
        this.checkEditDisablePositionConfirmation.Size = new System.Drawing.Size(343, 19);
        this.checkEditDisablePositionConfirmation.TabIndex = 0;
        // 
        // checkEditDisablePositionOrdersConfirmation
        // 
        this.checkEditDisablePositionOrdersConfirmation.Location = new System.Drawing.Point(11, 30);
        this.checkEditDisablePositionOrdersConfirmation.Name = "checkEditDisablePositionOrdersConfirmation";
        this.checkEditDisablePositionOrdersConfirmation.Properties.Caption = "Отменить подтверждение для отмены всех поручений по позиции";
        this.checkEditDisablePositionOrdersConfirmation.Size = new System.Drawing.Size(363, 19);
        this.checkEditDisablePositionOrdersConfirmation.TabIndex = 1;
        // 
        // xtraTabColors
        // 
        this.xtraTabColors.Controls.Add(this.labelControl11);
        this.xtraTabColors.Controls.Add(this.gridLookUpEdit1);
        this.xtraTabColors.Margin = new System.Windows.Forms.Padding(0);
        this.xtraTabColors.Name = "xtraTabColors";
        this.xtraTabColors.PageVisible = false;
        this.xtraTabColors.Size = new System.Drawing.Size(399, 466);
        this.xtraTabColors.Text = "Цветовая схема";
        // 
        // labelControl11
        // 
        this.labelControl11.Location = new System.Drawing.Point(13, 14);
        this.labelControl11.Name = "labelControl11";
        this.labelControl11.Size = new System.Drawing.Size(95, 13);
        this.labelControl11.TabIndex = 14;
        this.labelControl11.Text = "Базовые элементы";
        this.labelControl11.Visible = false;
        // 
        // gridLookUpEdit1
        // 
        this.gridLookUpEdit1.Location = new System.Drawing.Point(113, 11);
        this.gridLookUpEdit1.Name = "gridLookUpEdit1";
        this.gridLookUpEdit1.Properties.AutoHeight = false;
        this.gridLookUpEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.gridLookUpEdit1.Properties.PopupFormMinSize = new System.Drawing.Size(150, 200);
        this.gridLookUpEdit1.Properties.PopupFormSize = new System.Drawing.Size(150, 200);
        this.gridLookUpEdit1.Properties.ShowFooter = false;
        this.gridLookUpEdit1.Properties.View = this.gridView1;
        this.gridLookUpEdit1.Size = new System.Drawing.Size(139, 20);
        this.gridLookUpEdit1.TabIndex = 13;
        this.gridLookUpEdit1.Visible = false;
        // 
        // gridView1
        // 
        this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn2});
        this.gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
        this.gridView1.Name = "gridView1";
        this.gridView1.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridView1.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridView1.OptionsBehavior.Editable = false;
        this.gridView1.OptionsCustomization.AllowColumnMoving = false;
        this.gridView1.OptionsCustomization.AllowColumnResizing = false;
        this.gridView1.OptionsCustomization.AllowFilter = false;
        this.gridView1.OptionsCustomization.AllowGroup = false;
        this.gridView1.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridView1.OptionsMenu.EnableColumnMenu = false;
        this.gridView1.OptionsMenu.EnableFooterMenu = false;
        this.gridView1.OptionsMenu.EnableGroupPanelMenu = false;
        this.gridView1.OptionsMenu.ShowAutoFilterRowItem = false;
        this.gridView1.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
        this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridView1.OptionsView.ShowColumnHeaders = false;
        this.gridView1.OptionsView.ShowDetailButtons = false;
        this.gridView1.OptionsView.ShowGroupPanel = false;
        this.gridView1.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridView1.OptionsView.ShowIndicator = false;
        this.gridView1.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridView1.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
        // 
        // gridColumn2
        // 
        this.gridColumn2.Caption = "gridColumn1";
        this.gridColumn2.FieldName = "SkinName";
        this.gridColumn2.Name = "gridColumn2";
        this.gridColumn2.Visible = true;
        this.gridColumn2.VisibleIndex = 0;
        // 
        // xtraTabPageNews
        // 
        this.xtraTabPageNews.Controls.Add(this.BrowseSettingsPanel);
        this.xtraTabPageNews.Controls.Add(this.BrowseSettingsCheck);
        this.xtraTabPageNews.Controls.Add(this.BrowseFontName);
        this.xtraTabPageNews.Controls.Add(this.labelControl6);
        this.xtraTabPageNews.Controls.Add(this.BrowseFontItalic);
        this.xtraTabPageNews.Controls.Add(this.BrowseFontBold);
        this.xtraTabPageNews.Controls.Add(this.BrowseFontSize);
        this.xtraTabPageNews.Name = "xtraTabPageNews";
        this.xtraTabPageNews.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageNews.Text = "Заявки";
        // 
        // BrowseSettingsPanel
        // 
        this.BrowseSettingsPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.BrowseSettingsPanel.Controls.Add(this.groupControlOpacity);
        this.BrowseSettingsPanel.Controls.Add(this.labelControl9);
        this.BrowseSettingsPanel.Controls.Add(this.BrowseBackColor);
        this.BrowseSettingsPanel.Controls.Add(this.labelControl8);
        this.BrowseSettingsPanel.Controls.Add(this.BrowseForeColor);
        this.BrowseSettingsPanel.Location = new System.Drawing.Point(17, 86);
        this.BrowseSettingsPanel.Name = "BrowseSettingsPanel";
        this.BrowseSettingsPanel.Size = new System.Drawing.Size(375, 156);
        this.BrowseSettingsPanel.TabIndex = 102;
        // 
        // groupControlOpacity
        // 
        this.groupControlOpacity.Controls.Add(this.labelControl10);
        this.groupControlOpacity.Controls.Add(this.labelControl12);
        this.groupControlOpacity.Controls.Add(this.labelControl13);
        this.groupControlOpacity.Controls.Add(this.NewsDetailOpacity);
        this.groupControlOpacity.Location = new System.Drawing.Point(8, 68);
        this.groupControlOpacity.Name = "groupControlOpacity";
        this.groupControlOpacity.Size = new System.Drawing.Size(362, 73);
        this.groupControlOpacity.TabIndex = 87;
        this.groupControlOpacity.Text = "Прозрачность";
        // 
        // labelControl10
        // 
        this.labelControl10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.labelControl10.Location = new System.Drawing.Point(176, 60);
        this.labelControl10.Name = "labelControl10";
        this.labelControl10.Size = new System.Drawing.Size(12, 13);
        this.labelControl10.TabIndex = 3;
        this.labelControl10.Text = "50";
        // 
        // labelControl12
        // 
        this.labelControl12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.labelControl12.Location = new System.Drawing.Point(339, 55);
        this.labelControl12.Name = "labelControl12";
        this.labelControl12.Size = new System.Drawing.Size(18, 13);
        this.labelControl12.TabIndex = 2;
        this.labelControl12.Text = "100";
        // 
        // labelControl13
        // 
        this.labelControl13.Location = new System.Drawing.Point(11, 55);
        this.labelControl13.Name = "labelControl13";
        this.labelControl13.Size = new System.Drawing.Size(6, 13);
        this.labelControl13.TabIndex = 1;
        this.labelControl13.Text = "0";
        // 
        // NewsDetailOpacity
        // 
        this.NewsDetailOpacity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.NewsDetailOpacity.EditValue = null;
        this.NewsDetailOpacity.Location = new System.Drawing.Point(5, 26);
        this.NewsDetailOpacity.Name = "NewsDetailOpacity";
        this.NewsDetailOpacity.Properties.Maximum = 100;
        this.NewsDetailOpacity.Properties.ShowValueToolTip = true;
        this.NewsDetailOpacity.Properties.TickFrequency = 10;
        this.NewsDetailOpacity.Size = new System.Drawing.Size(352, 45);
        this.NewsDetailOpacity.TabIndex = 0;
        // 
        // labelControl9
        // 
        this.labelControl9.Location = new System.Drawing.Point(8, 45);
        this.labelControl9.Name = "labelControl9";
        this.labelControl9.Size = new System.Drawing.Size(20, 13);
        this.labelControl9.TabIndex = 86;
        this.labelControl9.Text = "Фон";
        // 
        // BrowseBackColor
        // 
        this.BrowseBackColor.ControlValue = System.Drawing.Color.Empty;
        this.BrowseBackColor.EditValue = System.Drawing.Color.Empty;
        this.BrowseBackColor.Location = new System.Drawing.Point(46, 42);
        this.BrowseBackColor.Name = "BrowseBackColor";
        this.BrowseBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.BrowseBackColor.Size = new System.Drawing.Size(133, 20);
        this.BrowseBackColor.TabIndex = 85;
        // 
        // labelControl8
        // 
        this.labelControl8.Location = new System.Drawing.Point(8, 19);
        this.labelControl8.Name = "labelControl8";
        this.labelControl8.Size = new System.Drawing.Size(29, 13);
        this.labelControl8.TabIndex = 84;
        this.labelControl8.Text = "Текст";
        // 
        // BrowseForeColor
        // 
        this.BrowseForeColor.ControlValue = System.Drawing.Color.Empty;
        this.BrowseForeColor.EditValue = System.Drawing.Color.Empty;
        this.BrowseForeColor.Location = new System.Drawing.Point(46, 16);
        this.BrowseForeColor.Name = "BrowseForeColor";
        this.BrowseForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.BrowseForeColor.Size = new System.Drawing.Size(133, 20);
        this.BrowseForeColor.TabIndex = 83;
        // 
        // BrowseSettingsCheck
        // 
        this.BrowseSettingsCheck.Location = new System.Drawing.Point(17, 61);
        this.BrowseSettingsCheck.Name = "BrowseSettingsCheck";
        this.BrowseSettingsCheck.Properties.Caption = "Настройка цветов";
        this.BrowseSettingsCheck.Size = new System.Drawing.Size(146, 19);
        this.BrowseSettingsCheck.TabIndex = 101;
        this.BrowseSettingsCheck.CheckedChanged += new System.EventHandler(this.BrowseSettingsCheck_CheckedChanged);
        // 
        // BrowseFontName
        // 
        this.BrowseFontName.Location = new System.Drawing.Point(52, 21);
        this.BrowseFontName.Name = "BrowseFontName";
        this.BrowseFontName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.BrowseFontName.Size = new System.Drawing.Size(133, 20);
        this.BrowseFontName.TabIndex = 96;
        // 
        // labelControl6
        // 
        this.labelControl6.Location = new System.Drawing.Point(17, 23);
        this.labelControl6.Name = "labelControl6";
        this.labelControl6.Size = new System.Drawing.Size(29, 13);
        this.labelControl6.TabIndex = 95;
        this.labelControl6.Text = "Текст";
        // 
        // BrowseFontItalic
        // 
        this.BrowseFontItalic.AllowFocus = false;
        this.BrowseFontItalic.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Italic);
        this.BrowseFontItalic.Appearance.Options.UseFont = true;
        this.BrowseFontItalic.Location = new System.Drawing.Point(277, 21);
        this.BrowseFontItalic.Name = "BrowseFontItalic";
        this.BrowseFontItalic.Size = new System.Drawing.Size(28, 20);
        this.BrowseFontItalic.TabIndex = 99;
        this.BrowseFontItalic.Text = "I";
        // 
        // BrowseFontBold
        // 
        this.BrowseFontBold.AllowFocus = false;
        this.BrowseFontBold.Appearance.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
        this.BrowseFontBold.Appearance.Options.UseFont = true;
        this.BrowseFontBold.Location = new System.Drawing.Point(243, 21);
        this.BrowseFontBold.Name = "BrowseFontBold";
        this.BrowseFontBold.Size = new System.Drawing.Size(28, 20);
        this.BrowseFontBold.TabIndex = 100;
        this.BrowseFontBold.Text = "B";
        // 
        // BrowseFontSize
        // 
        this.BrowseFontSize.EditValue = "12";
        this.BrowseFontSize.Location = new System.Drawing.Point(192, 21);
        this.BrowseFontSize.Name = "BrowseFontSize";
        this.BrowseFontSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.BrowseFontSize.Properties.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24"});
        this.BrowseFontSize.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        this.BrowseFontSize.Size = new System.Drawing.Size(45, 20);
        this.BrowseFontSize.TabIndex = 97;
        this.BrowseFontSize.ToolTip = "Размер шрифта";
        // 
        // xtraTabPageRobots
        // 
        this.xtraTabPageRobots.Controls.Add(this.sbClearRobotExtLog);
        this.xtraTabPageRobots.Controls.Add(this.seExtendedLogLimitMb);
        this.xtraTabPageRobots.Controls.Add(this.lbMb);
        this.xtraTabPageRobots.Controls.Add(this.checkEditExtendedLog);
        this.xtraTabPageRobots.Controls.Add(this.checkEditDoNotCreateDispatcherOnGraph);
        this.xtraTabPageRobots.Controls.Add(this.checkEditRobotDoNotShowRunWarning);
        this.xtraTabPageRobots.Controls.Add(this.checkEditRobotShowTimeManagementInWizard);
        this.xtraTabPageRobots.Name = "xtraTabPageRobots";
        this.xtraTabPageRobots.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageRobots.Text = "Роботы";
        // 
        // sbClearRobotExtLog
        // 
        this.sbClearRobotExtLog.Location = new System.Drawing.Point(323, 88);
        this.sbClearRobotExtLog.Name = "sbClearRobotExtLog";
        this.sbClearRobotExtLog.Size = new System.Drawing.Size(65, 23);
        this.sbClearRobotExtLog.TabIndex = 16;
        this.sbClearRobotExtLog.Text = "Очистить";
        this.sbClearRobotExtLog.Click += new System.EventHandler(this.sbClearRobotExtLog_Click);
        // 
        // seExtendedLogLimitMb
        // 
        this.seExtendedLogLimitMb.EditValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
        this.seExtendedLogLimitMb.Location = new System.Drawing.Point(210, 91);
        this.seExtendedLogLimitMb.Name = "seExtendedLogLimitMb";
        this.seExtendedLogLimitMb.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
        this.seExtendedLogLimitMb.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton()});
        this.seExtendedLogLimitMb.Properties.IsFloatValue = false;
        this.seExtendedLogLimitMb.Properties.Mask.EditMask = "N00";
        this.seExtendedLogLimitMb.Properties.MaxValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
        this.seExtendedLogLimitMb.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this.seExtendedLogLimitMb.Size = new System.Drawing.Size(47, 20);
        this.seExtendedLogLimitMb.TabIndex = 13;
        // 
        // lbMb
        // 
        this.lbMb.Location = new System.Drawing.Point(264, 94);
        this.lbMb.Name = "lbMb";
        this.lbMb.Size = new System.Drawing.Size(48, 13);
        this.lbMb.TabIndex = 15;
        this.lbMb.Text = "Мб/робот";
        // 
        // checkEditExtendedLog
        // 
        this.checkEditExtendedLog.Location = new System.Drawing.Point(5, 91);
        this.checkEditExtendedLog.Name = "checkEditExtendedLog";
        this.checkEditExtendedLog.Properties.Caption = "Расширенное логирование роботов";
        this.checkEditExtendedLog.Size = new System.Drawing.Size(274, 19);
        this.checkEditExtendedLog.TabIndex = 14;
        // 
        // checkEditRobotDoNotShowRunWarning
        // 
        this.checkEditRobotDoNotShowRunWarning.Location = new System.Drawing.Point(5, 9);
        this.checkEditRobotDoNotShowRunWarning.Name = "checkEditRobotDoNotShowRunWarning";
        this.checkEditRobotDoNotShowRunWarning.Properties.Caption = "Не отображать диалог \"Особенности работы роботов\"";
        this.checkEditRobotDoNotShowRunWarning.Size = new System.Drawing.Size(312, 19);
        this.checkEditRobotDoNotShowRunWarning.TabIndex = 0;
        // 
        // xtraTabPageHotkeys
        // 
        this.xtraTabPageHotkeys.Controls.Add(this.panelExistingHotkey);
        this.xtraTabPageHotkeys.Controls.Add(this.panelControl3);
        this.xtraTabPageHotkeys.Controls.Add(this.panelControl4);
        this.xtraTabPageHotkeys.Controls.Add(this.labelControl14);
        this.xtraTabPageHotkeys.Name = "xtraTabPageHotkeys";
        this.xtraTabPageHotkeys.Size = new System.Drawing.Size(399, 466);
        this.xtraTabPageHotkeys.Text = "Горячие клавиши";
        // 
        // panelExistingHotkey
        // 
        this.panelExistingHotkey.Controls.Add(this.labelUsedAction);
        this.panelExistingHotkey.Controls.Add(this.labelControl15);
        this.panelExistingHotkey.Dock = System.Windows.Forms.DockStyle.Top;
        this.panelExistingHotkey.Location = new System.Drawing.Point(0, 393);
        this.panelExistingHotkey.Name = "panelExistingHotkey";
        this.panelExistingHotkey.Size = new System.Drawing.Size(399, 66);
        this.panelExistingHotkey.TabIndex = 4;
        this.panelExistingHotkey.Visible = false;
        // 
        // labelUsedAction
        // 
        this.labelUsedAction.Location = new System.Drawing.Point(11, 41);
        this.labelUsedAction.Name = "labelUsedAction";
        this.labelUsedAction.Size = new System.Drawing.Size(0, 13);
        this.labelUsedAction.TabIndex = 1;
        // 
        // labelControl15
        // 
        this.labelControl15.Location = new System.Drawing.Point(11, 7);
        this.labelControl15.Name = "labelControl15";
        this.labelControl15.Size = new System.Drawing.Size(258, 13);
        this.labelControl15.TabIndex = 0;
        this.labelControl15.Text = "Это сочетание клавиш используется для команды";
        // 
        // panelControl3
        // 
        this.panelControl3.Controls.Add(this.btnClearHotkey);
        this.panelControl3.Controls.Add(this.btnAssign);
        this.panelControl3.Controls.Add(this.editHotkey);
        this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
        this.panelControl3.Location = new System.Drawing.Point(0, 342);
        this.panelControl3.Name = "panelControl3";
        this.panelControl3.Size = new System.Drawing.Size(399, 51);
        this.panelControl3.TabIndex = 3;
        // 
        // btnClearHotkey
        // 
        this.btnClearHotkey.Enabled = false;
        this.btnClearHotkey.Location = new System.Drawing.Point(316, 13);
        this.btnClearHotkey.Name = "btnClearHotkey";
        this.btnClearHotkey.Size = new System.Drawing.Size(75, 23);
        this.btnClearHotkey.TabIndex = 2;
        this.btnClearHotkey.Text = "Очистить";
        this.btnClearHotkey.Click += new System.EventHandler(this.btnClearHotkey_Click);
        // 
        // btnAssign
        // 
        this.btnAssign.Enabled = false;
        this.btnAssign.Location = new System.Drawing.Point(235, 13);
        this.btnAssign.Name = "btnAssign";
        this.btnAssign.Size = new System.Drawing.Size(75, 23);
        this.btnAssign.TabIndex = 1;
        this.btnAssign.Text = "Назначить";
        this.btnAssign.Click += new System.EventHandler(this.btnAssign_Click);
        // 
        // editHotkey
        // 
        this.editHotkey.Location = new System.Drawing.Point(11, 16);
        this.editHotkey.Name = "editHotkey";
        this.editHotkey.Properties.ReadOnly = true;
        this.editHotkey.Size = new System.Drawing.Size(218, 20);
        this.editHotkey.TabIndex = 0;
        this.editHotkey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridHotkeyActionsList_KeyDown);
        // 
        // panelControl4
        // 
        this.panelControl4.Controls.Add(this.gridHotkeyGroups);
        this.panelControl4.Controls.Add(this.gridHotkeyActionsList);
        this.panelControl4.Dock = System.Windows.Forms.DockStyle.Top;
        this.panelControl4.Location = new System.Drawing.Point(0, 33);
        this.panelControl4.Name = "panelControl4";
        this.panelControl4.Size = new System.Drawing.Size(399, 309);
        this.panelControl4.TabIndex = 5;
        // 
        // gridHotkeyGroups
        // 
        this.gridHotkeyGroups.Dock = System.Windows.Forms.DockStyle.Top;
        this.gridHotkeyGroups.Location = new System.Drawing.Point(2, 2);
        this.gridHotkeyGroups.MainView = this.gridViewHotkeyGroups;
        this.gridHotkeyGroups.Name = "gridHotkeyGroups";
        this.gridHotkeyGroups.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
        this.gridHotkeyGroups.Size = new System.Drawing.Size(395, 137);
        this.gridHotkeyGroups.TabIndex = 1;
        this.gridHotkeyGroups.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewHotkeyGroups});
        // 
        // gridViewHotkeyGroups
        // 
        this.gridViewHotkeyGroups.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn7,
            this.gridColumn6});
        this.gridViewHotkeyGroups.GridControl = this.gridHotkeyGroups;
        this.gridViewHotkeyGroups.Name = "gridViewHotkeyGroups";
        this.gridViewHotkeyGroups.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewHotkeyGroups.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewHotkeyGroups.OptionsBehavior.AllowFixedGroups = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewHotkeyGroups.OptionsCustomization.AllowColumnMoving = false;
        this.gridViewHotkeyGroups.OptionsCustomization.AllowColumnResizing = false;
        this.gridViewHotkeyGroups.OptionsDetail.EnableMasterViewMode = false;
        this.gridViewHotkeyGroups.OptionsDetail.ShowDetailTabs = false;
        this.gridViewHotkeyGroups.OptionsMenu.EnableColumnMenu = false;
        this.gridViewHotkeyGroups.OptionsView.ShowDetailButtons = false;
        this.gridViewHotkeyGroups.OptionsView.ShowGroupExpandCollapseButtons = false;
        this.gridViewHotkeyGroups.OptionsView.ShowGroupPanel = false;
        this.gridViewHotkeyGroups.OptionsView.ShowIndicator = false;
        // 
        // gridColumn6
        // 
        this.gridColumn6.Caption = "Активна";
        this.gridColumn6.ColumnEdit = this.repositoryItemCheckEdit1;
        this.gridColumn6.FieldName = "IsEnabled";
        this.gridColumn6.Name = "gridColumn6";
        this.gridColumn6.Visible = true;
        this.gridColumn6.VisibleIndex = 1;
        this.gridColumn6.Width = 64;
        // 
        // repositoryItemCheckEdit1
        // 
        this.repositoryItemCheckEdit1.AutoHeight = false;
        this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
        // 
        // gridColumn7
        // 
        this.gridColumn7.Caption = "Группа";
        this.gridColumn7.FieldName = "Name";
        this.gridColumn7.Name = "gridColumn7";
        this.gridColumn7.OptionsColumn.AllowEdit = false;
        this.gridColumn7.Visible = true;
        this.gridColumn7.VisibleIndex = 0;
        this.gridColumn7.Width = 329;
        // 
        // gridHotkeyActionsList
        // 
        this.gridHotkeyActionsList.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.gridHotkeyActionsList.Location = new System.Drawing.Point(2, 135);
        this.gridHotkeyActionsList.MainView = this.gridViewHotkeyActionsList;
        this.gridHotkeyActionsList.Name = "gridHotkeyActionsList";
        this.gridHotkeyActionsList.Size = new System.Drawing.Size(395, 162);
        this.gridHotkeyActionsList.TabIndex = 0;
        this.gridHotkeyActionsList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewHotkeyActionsList});
        this.gridHotkeyActionsList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridHotkeyActionsList_KeyDown);
        // 
        // gridViewHotkeyActionsList
        // 
        this.gridViewHotkeyActionsList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn5});
        this.gridViewHotkeyActionsList.GridControl = this.gridHotkeyActionsList;
        this.gridViewHotkeyActionsList.Name = "gridViewHotkeyActionsList";
        this.gridViewHotkeyActionsList.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewHotkeyActionsList.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewHotkeyActionsList.OptionsBehavior.AllowFixedGroups = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewHotkeyActionsList.OptionsBehavior.Editable = false;
        this.gridViewHotkeyActionsList.OptionsBehavior.ReadOnly = true;
        this.gridViewHotkeyActionsList.OptionsCustomization.AllowColumnMoving = false;
        this.gridViewHotkeyActionsList.OptionsCustomization.AllowColumnResizing = false;
        this.gridViewHotkeyActionsList.OptionsMenu.EnableColumnMenu = false;
        this.gridViewHotkeyActionsList.OptionsView.ShowColumnHeaders = false;
        this.gridViewHotkeyActionsList.OptionsView.ShowGroupExpandCollapseButtons = false;
        this.gridViewHotkeyActionsList.OptionsView.ShowGroupPanel = false;
        this.gridViewHotkeyActionsList.OptionsView.ShowIndicator = false;
        // 
        // gridColumn5
        // 
        this.gridColumn5.Caption = "gridColumn5";
        this.gridColumn5.FieldName = "Description";
        this.gridColumn5.Name = "gridColumn5";
        this.gridColumn5.Visible = true;
        this.gridColumn5.VisibleIndex = 0;
        // 
        // labelControl14
        // 
        this.labelControl14.Dock = System.Windows.Forms.DockStyle.Top;
        this.labelControl14.Location = new System.Drawing.Point(0, 0);
        this.labelControl14.Name = "labelControl14";
        this.labelControl14.Padding = new System.Windows.Forms.Padding(10);
        this.labelControl14.Size = new System.Drawing.Size(145, 33);
        this.labelControl14.TabIndex = 1;
        this.labelControl14.Text = "Список горячих клавиш:";
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 161F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(xtraTabControl, 1, 0);
        this.tableLayoutPanel1.Controls.Add(gridSections, 0, 0);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 1;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(566, 472);
        this.tableLayoutPanel1.TabIndex = 6;
        //
        // gridSections
        //
        this.gridSections.Dock = System.Windows.Forms.DockStyle.Fill;
        this.gridSections.Location = new System.Drawing.Point(3, 3);
        this.gridSections.MainView = this.gridViewSections;
        this.gridSections.Name = "gridSections";
        this.gridSections.Size = new System.Drawing.Size(155, 466);
        this.gridSections.TabIndex = 6;
        this.gridSections.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewSections,
            this.gridView2});
        // 
        // gridViewSections
        // 
        this.gridViewSections.Appearance.FocusedCell.BackColor = System.Drawing.Color.DimGray;
        this.gridViewSections.Appearance.FocusedCell.ForeColor = System.Drawing.Color.White;
        this.gridViewSections.Appearance.FocusedCell.Options.UseBackColor = true;
        this.gridViewSections.Appearance.FocusedCell.Options.UseForeColor = true;
        this.gridViewSections.Appearance.FocusedRow.BackColor = System.Drawing.Color.DimGray;
        this.gridViewSections.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.gridViewSections.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
        this.gridViewSections.Appearance.FocusedRow.Options.UseBackColor = true;
        this.gridViewSections.Appearance.FocusedRow.Options.UseFont = true;
        this.gridViewSections.Appearance.FocusedRow.Options.UseForeColor = true;
        this.gridViewSections.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.gridViewSections.Appearance.Row.ForeColor = System.Drawing.Color.DarkGray;
        this.gridViewSections.Appearance.Row.Options.UseFont = true;
        this.gridViewSections.Appearance.Row.Options.UseForeColor = true;
        this.gridViewSections.Appearance.SelectedRow.BackColor = System.Drawing.Color.DimGray;
        this.gridViewSections.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.gridViewSections.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
        this.gridViewSections.Appearance.SelectedRow.Options.UseBackColor = true;
        this.gridViewSections.Appearance.SelectedRow.Options.UseFont = true;
        this.gridViewSections.Appearance.SelectedRow.Options.UseForeColor = true;
        this.gridViewSections.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn3});
        this.gridViewSections.GridControl = this.gridSections;
        this.gridViewSections.Name = "gridViewSections";
        this.gridViewSections.OptionsBehavior.AlignGroupSummaryInGroupRow = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsBehavior.AllowFixedGroups = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsBehavior.AllowGroupExpandAnimation = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsBehavior.ReadOnly = true;
        this.gridViewSections.OptionsSelection.MultiSelect = true;
        this.gridViewSections.OptionsView.ShowColumnHeaders = false;
        this.gridViewSections.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
        this.gridViewSections.OptionsView.ShowGroupExpandCollapseButtons = false;
        this.gridViewSections.OptionsView.ShowGroupPanel = false;
        this.gridViewSections.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsView.ShowIndicator = false;
        this.gridViewSections.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridViewSections.RowHeight = 30;
        // 
        // gridColumn3
        // 
        this.gridColumn3.Caption = "gridColumn3";
        this.gridColumn3.FieldName = "Name";
        this.gridColumn3.Name = "gridColumn3";
        this.gridColumn3.OptionsColumn.AllowEdit = false;
        this.gridColumn3.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
        this.gridColumn3.OptionsColumn.AllowMove = false;
        this.gridColumn3.OptionsColumn.AllowShowHide = false;
        this.gridColumn3.OptionsColumn.AllowSize = false;
        this.gridColumn3.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
        this.gridColumn3.OptionsColumn.ReadOnly = true;
        this.gridColumn3.OptionsColumn.ShowCaption = false;
        this.gridColumn3.Visible = true;
        this.gridColumn3.VisibleIndex = 0;
        // 
        // gridView2
        // 
        this.gridView2.Appearance.FocusedCell.BackColor = System.Drawing.Color.DimGray;
        this.gridView2.Appearance.FocusedCell.ForeColor = System.Drawing.Color.White;
        this.gridView2.Appearance.FocusedCell.Options.UseBackColor = true;
        this.gridView2.Appearance.FocusedCell.Options.UseForeColor = true;
        this.gridView2.Appearance.FocusedRow.BackColor = System.Drawing.Color.DimGray;
        this.gridView2.Appearance.FocusedRow.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.gridView2.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
        this.gridView2.Appearance.FocusedRow.Options.UseBackColor = true;
        this.gridView2.Appearance.FocusedRow.Options.UseFont = true;
        this.gridView2.Appearance.FocusedRow.Options.UseForeColor = true;
        this.gridView2.Appearance.Row.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.gridView2.Appearance.Row.ForeColor = System.Drawing.Color.DarkGray;
        this.gridView2.Appearance.Row.Options.UseFont = true;
        this.gridView2.Appearance.Row.Options.UseForeColor = true;
        this.gridView2.Appearance.SelectedRow.BackColor = System.Drawing.Color.DimGray;
        this.gridView2.Appearance.SelectedRow.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.gridView2.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
        this.gridView2.Appearance.SelectedRow.Options.UseBackColor = true;
        this.gridView2.Appearance.SelectedRow.Options.UseFont = true;
        this.gridView2.Appearance.SelectedRow.Options.UseForeColor = true;
        this.gridView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn4});
        this.gridView2.GridControl = this.gridSections;
        this.gridView2.Name = "gridView2";
        this.gridView2.OptionsBehavior.AlignGroupSummaryInGroupRow = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsBehavior.AllowFixedGroups = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsBehavior.AllowGroupExpandAnimation = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsBehavior.ReadOnly = true;
        this.gridView2.OptionsSelection.MultiSelect = true;
        this.gridView2.OptionsView.ShowColumnHeaders = false;
        this.gridView2.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
        this.gridView2.OptionsView.ShowGroupExpandCollapseButtons = false;
        this.gridView2.OptionsView.ShowGroupPanel = false;
        this.gridView2.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsView.ShowIndicator = false;
        this.gridView2.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
        this.gridView2.RowHeight = 30;
        // 
        // gridColumn4
        // 
        this.gridColumn4.Caption = "gridColumn3";
        this.gridColumn4.FieldName = "Name";
        this.gridColumn4.Name = "gridColumn4";
        this.gridColumn4.OptionsColumn.AllowEdit = false;
        this.gridColumn4.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
        this.gridColumn4.OptionsColumn.AllowMove = false;
        this.gridColumn4.OptionsColumn.AllowShowHide = false;
        this.gridColumn4.OptionsColumn.AllowSize = false;
        this.gridColumn4.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
        this.gridColumn4.OptionsColumn.ReadOnly = true;
        this.gridColumn4.OptionsColumn.ShowCaption = false;
        this.gridColumn4.Visible = true;
        this.gridColumn4.VisibleIndex = 0;
        // 
        // checkEditDoNotCreateDispatcherOnGraph
        // 
        this.checkEditDoNotCreateDispatcherOnGraph.Location = new System.Drawing.Point(5, 36);
        this.checkEditDoNotCreateDispatcherOnGraph.Name = "checkEditDoNotCreateDispatcherOnGraph";
        this.checkEditDoNotCreateDispatcherOnGraph.Properties.Caption = "Не создавать окно \"Диспетчер роботов\" при создании робота с графика";
        this.checkEditDoNotCreateDispatcherOnGraph.Size = new System.Drawing.Size(395, 19);
        this.checkEditDoNotCreateDispatcherOnGraph.TabIndex = 1;
        // 
        // checkEditRobotShowTimeManagementInWizard
        // 
        this.checkEditRobotShowTimeManagementInWizard.Location = new System.Drawing.Point(5, 63);
        this.checkEditRobotShowTimeManagementInWizard.Name = "checkEditRobotShowTimeManagementInWizard";
        this.checkEditRobotShowTimeManagementInWizard.Properties.Caption = "Показывать вкладку добавления временных интервалов в мастере";
        this.checkEditRobotShowTimeManagementInWizard.Size = new System.Drawing.Size(395, 19);
        this.checkEditRobotShowTimeManagementInWizard.TabIndex = 1;
        //
        // PreferencesForm
        //
        this.AcceptButton = this.simpleButtonOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.simpleButtonCancel;
        this.ClientSize = new System.Drawing.Size(566, 519);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Controls.Add(this.panelControl1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Name = "PreferencesForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Настройки Терминала";
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PreferencesForm_FormClosed);
        this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PreferencesForm_HelpRequested);
        ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
        this.panelControl1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl)).EndInit();
        this.xtraTabControl.ResumeLayout(false);
        this.xtraTabPageSystem.ResumeLayout(false);
        this.xtraTabPageSystem.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.confirmExitCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.autoloadKeyCheck.Properties)).EndInit();
        this.circuitSelection.ResumeLayout(false);
        this.circuitSelection.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.updateAutomaticInstallCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.updateNotifyCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.automaticUpdateTimespan.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.authorizationUpdateCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.automaticUpdateCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbCollectStatistic.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
        this.groupControl1.ResumeLayout(false);
        this.groupControl1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.LogFileSizetextEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.LogEnabledCheckEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.TraceEnabledCheckEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BalanceMathLogEnabledCheckEdit.Properties)).EndInit();
        this.xtraTabPageAppearance.ResumeLayout(false);
        this.xtraTabPageAppearance.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.TabsFontEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.TabsFontSize.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.TabsColor.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.linkGroupColorEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.fontEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.HeaderFontSize.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.HeaderFontColor.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditShowTime.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditShowLogin.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditShowVersion.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
        this.panelControl2.ResumeLayout(false);
        this.panelControl2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.MessagesFontEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.MessagesFontSize.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.MessagesFontColor.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupTradingMessages.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupInvestIdeas.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupTopRight.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupSameWindow.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageDuration.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageHeight.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageWidth.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbPopupNews.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tePopupMessageTransparency.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.LanguageComboBoxEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit2.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit2View)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbAllowPopupMessages.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cbShowTabsInLine.Properties)).EndInit();
        this.xtraTabPageConnection.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
        this.groupControl2.ResumeLayout(false);
        this.groupControl2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditTradeServer.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.spinEditDelay.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.spinEditConnectionTries.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditFinInfo.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditIsDelayed.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditArcServ.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditIsRealTime.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.groupControlConnectionParams)).EndInit();
        this.groupControlConnectionParams.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.useHttpConnectionCheckEdit.Properties)).EndInit();
        this.xtraTabPageOrders.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisableOrderConfirmation.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisableKillConfirmation.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisableKillAllConfirmation.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditHideKillOrdersButtons.Properties)).EndInit();
        this.xtraTabPagePositions.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisablePositionConfirmation.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDisablePositionOrdersConfirmation.Properties)).EndInit();
        this.xtraTabColors.ResumeLayout(false);
        this.xtraTabColors.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
        this.xtraTabPageNews.ResumeLayout(false);
        this.xtraTabPageNews.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseSettingsPanel)).EndInit();
        this.BrowseSettingsPanel.ResumeLayout(false);
        this.BrowseSettingsPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.groupControlOpacity)).EndInit();
        this.groupControlOpacity.ResumeLayout(false);
        this.groupControlOpacity.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.NewsDetailOpacity.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.NewsDetailOpacity)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseBackColor.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseForeColor.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseSettingsCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseFontName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.BrowseFontSize.Properties)).EndInit();
        this.xtraTabPageRobots.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.seExtendedLogLimitMb.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditExtendedLog.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditRobotDoNotShowRunWarning.Properties)).EndInit();
        this.xtraTabPageHotkeys.ResumeLayout(false);
        this.xtraTabPageHotkeys.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.panelExistingHotkey)).EndInit();
        this.panelExistingHotkey.ResumeLayout(false);
        this.panelExistingHotkey.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
        this.panelControl3.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.editHotkey.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
        this.panelControl4.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.gridHotkeyGroups)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewHotkeyGroups)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridHotkeyActionsList)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewHotkeyActionsList)).EndInit();
        this.tableLayoutPanel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.gridSections)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridViewSections)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditDoNotCreateDispatcherOnGraph.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditRobotShowTimeManagementInWizard.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.checkEditUseMultiMarketsService.Properties)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion

    private DevExpress.XtraEditors.PanelControl panelControl1;
    private DevExpress.XtraEditors.SimpleButton simpleButtonApply;
    private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
    private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
    private DevExpress.XtraTab.XtraTabControl xtraTabControl;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageSystem;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageOrders;
    private DevExpress.XtraEditors.CheckEdit checkEditDisableOrderConfirmation;
    private DevExpress.XtraEditors.CheckEdit checkEditDisableKillConfirmation;
    private DevExpress.XtraEditors.CheckEdit checkEditDisableKillAllConfirmation;
    private DevExpress.XtraEditors.CheckEdit checkEditHideKillOrdersButtons;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageConnection;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageAppearance;
    private DevExpress.XtraEditors.CheckEdit cbShowTabsInLine;
    private DevExpress.XtraEditors.CheckEdit checkEditDisablePositionOrdersConfirmation;
    private DevExpress.XtraEditors.CheckEdit checkEditDisablePositionConfirmation;
    private DevExpress.XtraEditors.GroupControl groupControlConnectionParams;
    private DevExpress.XtraEditors.SpinEdit spinEditDelay;
    private DevExpress.XtraEditors.CheckEdit checkEditIsDelayed;
    private DevExpress.XtraEditors.CheckEdit checkEditIsRealTime;
    private DevExpress.XtraEditors.CheckEdit checkEditTradeServer;
    private DevExpress.XtraEditors.CheckEdit checkEditFinInfo;
    private DevExpress.XtraEditors.CheckEdit checkEditArcServ;
    private DevExpress.XtraEditors.GroupControl groupControl1;
    private DevExpress.XtraEditors.CheckEdit LogEnabledCheckEdit;
    private DevExpress.XtraEditors.CheckEdit TraceEnabledCheckEdit;
    private DevExpress.XtraEditors.CheckEdit useHttpConnectionCheckEdit;
    private DevExpress.XtraEditors.CheckEdit BalanceMathLogEnabledCheckEdit;
    private DevExpress.XtraEditors.SimpleButton simpleButtonClearDictionaries;
    private DevExpress.XtraEditors.LabelControl labelControlMegabytes;
    private DevExpress.XtraEditors.TextEdit LogFileSizetextEdit;
    private DevExpress.XtraEditors.LabelControl labelControlMaximumFileSize;
    private DevExpress.XtraEditors.SimpleButton simpleButtonClearLog;
    private DevExpress.XtraEditors.CheckEdit cbCollectStatistic;
    private DevExpress.XtraEditors.CheckEdit updateAutomaticInstallCheck;
    private DevExpress.XtraEditors.CheckEdit updateNotifyCheck;
    private DevExpress.XtraEditors.LabelControl automaticUpdateCheckLabel;
    private DevExpress.XtraEditors.SpinEdit automaticUpdateTimespan;
    private DevExpress.XtraEditors.CheckEdit authorizationUpdateCheck;
    private DevExpress.XtraEditors.CheckEdit automaticUpdateCheck;
    private DevExpress.XtraEditors.CheckEdit confirmExitCheck;
    private DevExpress.XtraEditors.CheckEdit autoloadKeyCheck;
    private DevExpress.XtraEditors.SimpleButton simpleButtonSelectAccount;
    private DevExpress.XtraEditors.GroupControl groupControl2;
    private DevExpress.XtraEditors.CheckEdit checkEdit1;
    private DevExpress.XtraEditors.SimpleButton simpleButtonProxySettings;
    private DevExpress.XtraEditors.LabelControl labelControl4;
    private System.Windows.Forms.GroupBox circuitSelection;
    private System.Windows.Forms.RadioButton radioDevelopment;
    private System.Windows.Forms.RadioButton radioPreproduction;
    private System.Windows.Forms.RadioButton radioProduction;
    private DevExpress.XtraTab.XtraTabPage xtraTabPagePositions;
    private DevExpress.XtraEditors.CheckEdit checkEditDoNotCreateDispatcherOnGraph;
    private DevExpress.XtraEditors.CheckEdit checkEditShowLogin;
    private DevExpress.XtraEditors.CheckEdit checkEditShowVersion;
    private DevExpress.XtraEditors.CheckEdit checkEditShowTime;
    private DevExpress.XtraEditors.PanelControl panelControl2;
    private DevExpress.XtraEditors.CheckEdit cbPopupTradingMessages;
    private DevExpress.XtraEditors.CheckEdit cbPopupInvestIdeas;
    private DevExpress.XtraEditors.CheckEdit cbPopupTopRight;
    private DevExpress.XtraEditors.CheckEdit cbPopupSameWindow;
    private DevExpress.XtraEditors.LabelControl lPopupMessageWidth;
    private DevExpress.XtraEditors.TextEdit tePopupMessageDuration;
    private DevExpress.XtraEditors.LabelControl labelControl16;
    private DevExpress.XtraEditors.LabelControl lPopupMessageDuration;
    private DevExpress.XtraEditors.TextEdit tePopupMessageHeight;
    private DevExpress.XtraEditors.TextEdit tePopupMessageWidth;
    private DevExpress.XtraEditors.CheckEdit cbPopupNews;
    private DevExpress.XtraEditors.TextEdit tePopupMessageTransparency;
    private DevExpress.XtraEditors.LabelControl lPopupMessageTransparency;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private DevExpress.XtraEditors.ComboBoxEdit LanguageComboBoxEdit;
    private DevExpress.XtraEditors.LabelControl labelControl3;
    private DevExpress.XtraEditors.GridLookUpEdit gridLookUpEdit2;
    private DevExpress.XtraGrid.Views.Grid.GridView gridLookUpEdit2View;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
    private DevExpress.XtraEditors.LabelControl labelControlLanguage;
    private DevExpress.XtraEditors.CheckEdit cbAllowPopupMessages;
    private DevExpress.XtraTab.XtraTabPage xtraTabColors;
    private DevExpress.XtraEditors.LabelControl labelControl11;
    private DevExpress.XtraEditors.GridLookUpEdit gridLookUpEdit1;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
    private DevExpress.XtraEditors.LabelControl labelControl10;
    private DevExpress.XtraEditors.LabelControl labelControl13;
    private DevExpress.XtraEditors.LabelControl labelControl12;
    private DevExpress.XtraEditors.LabelControl labelControl9;
    private DevExpress.XtraEditors.TrackBarControl NewsDetailOpacity;
    private DevExpress.XtraEditors.FontEdit BrowseFontName;
    private DevExpress.XtraEditors.LabelControl labelControl6;
    private DevExpress.XtraEditors.CheckButton BrowseFontItalic;
    private DevExpress.XtraEditors.CheckButton BrowseFontBold;
    private DevExpress.XtraEditors.ComboBoxEdit BrowseFontSize;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageNews;
    private DevExpress.XtraEditors.FontEdit fontEdit;
    private DevExpress.XtraEditors.LabelControl labelControl5;
    private DevExpress.XtraEditors.CheckButton HeaderFontItalic;
    private DevExpress.XtraEditors.CheckButton HeaderFontBold;
    private DevExpress.XtraEditors.ComboBoxEdit HeaderFontSize;
    private ExtendedColorEdit HeaderFontColor;
    private DevExpress.XtraEditors.LabelControl linkGroupColorLabel;
    private ExtendedColorEdit linkGroupColorEdit;
    private DevExpress.XtraEditors.FontEdit TabsFontEdit;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private DevExpress.XtraEditors.CheckButton TabsFontItalic;
    private DevExpress.XtraEditors.CheckButton TabsFontBold;
    private DevExpress.XtraEditors.ComboBoxEdit TabsFontSize;
    private ExtendedColorEdit TabsColor;
    private DevExpress.XtraEditors.FontEdit MessagesFontEdit;
    private DevExpress.XtraEditors.LabelControl labelControl7;
    private DevExpress.XtraEditors.CheckButton MessagesFontItalic;
    private DevExpress.XtraEditors.CheckButton MessagesFontBold;
    private DevExpress.XtraEditors.ComboBoxEdit MessagesFontSize;
    private ExtendedColorEdit MessagesFontColor;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageRobots;
    private DevExpress.XtraEditors.CheckEdit checkEditExtendedLog;
    private DevExpress.XtraEditors.LabelControl lbMb;
    private DevExpress.XtraEditors.SpinEdit seExtendedLogLimitMb;
    private DevExpress.XtraEditors.SimpleButton sbClearRobotExtLog;
    private DevExpress.XtraEditors.LabelControl labelConnectionTries;
    private DevExpress.XtraEditors.SpinEdit spinEditConnectionTries;
    private DevExpress.XtraEditors.CheckEdit checkEditRobotDoNotShowRunWarning;
    private DevExpress.XtraEditors.PanelControl BrowseSettingsPanel;
    private DevExpress.XtraEditors.CheckEdit BrowseSettingsCheck;
    private DevExpress.XtraEditors.LabelControl labelControl8;
    private ExtendedColorEdit BrowseForeColor;
    private DevExpress.XtraEditors.GroupControl groupControlOpacity;
    private ExtendedColorEdit BrowseBackColor;
    private DevExpress.XtraEditors.SimpleButton simpleButtonClearHistory;
    private DevExpress.XtraEditors.CheckEdit saveWindowLocationWhenDragged;
    private DevExpress.XtraEditors.CheckEdit checkEditRobotShowTimeManagementInWizard;
    private DevExpress.XtraEditors.TextEdit editHotkey;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageHotkeys;
    private DevExpress.XtraEditors.LabelControl labelControl14;
    private DevExpress.XtraGrid.GridControl gridHotkeyActionsList;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewHotkeyActionsList;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
    private DevExpress.XtraEditors.PanelControl panelControl3;
    private DevExpress.XtraEditors.PanelControl panelControl4;
    private DevExpress.XtraEditors.SimpleButton btnClearHotkey;
    private DevExpress.XtraEditors.SimpleButton btnAssign;
    private DevExpress.XtraEditors.PanelControl panelExistingHotkey;
    private DevExpress.XtraEditors.LabelControl labelUsedAction;
    private DevExpress.XtraEditors.LabelControl labelControl15;
    private DevExpress.XtraGrid.GridControl gridHotkeyGroups;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewHotkeyGroups;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private DevExpress.XtraGrid.GridControl gridSections;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewSections;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;

    private DevExpress.XtraEditors.CheckEdit checkEditUseMultiMarketsService;
}
}
