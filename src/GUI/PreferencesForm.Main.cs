using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core;
using DevExpress.XtraEditors;

namespace GUI
{
    public partial class PreferencesForm
    {
        /// <summary>
        /// The windows' layouts taken when the dialog opened (by window, and an option desk's
        /// quotes part by itself), and the saved templates then.
        /// </summary>
        private readonly Dictionary<object, Templates> _storage = new Dictionary<object, Templates>();
        private Templates _tempTemplate;

        /// <summary>
        /// Set until OK: the dialog closed any other way puts the layouts back.
        /// </summary>
        private bool _needCancel = true;

        /// <summary>
        /// A skin is being applied or layouts restored.
        /// </summary>
        internal static bool ApplyingSkin;

        /// <summary>
        /// The skin list is being filled from the settings, not chosen by the user.
        /// </summary>
        private bool _skinChanging;

        private IEnumerable<GUI.Services.HotkeyGroup> _hotkeyGroups;
        private GUI.Services.Hotkey _selectedHotkey;

        /// <summary>
        /// The section list on the left names the shown pages (their headers are hidden); the
        /// focused section's page is shown.
        /// </summary>
        public PreferencesForm()
        {
            InitializeComponent();
            var sections = xtraTabControl.TabPages.Where(p => p.PageVisible).ToList();
            gridSections.DataSource = sections.Select(p => new { Name = p.Text }).ToList();
            gridViewSections.FocusedRowChanged += (s, e) => { if (e.FocusedRowHandle >= 0) xtraTabControl.SelectedTabPage = sections[e.FocusedRowHandle]; };
            xtraTabControl.SelectedTabPage = sections[0];
        }

        /// <summary>
        /// Writes the dialog's values into the settings (the reverse of LoadSettings) and saves
        /// them.
        /// </summary>
        internal void SaveSettings()
        {
            AppConfig.Connection.PortRemappingInfoServer = checkEditFinInfo.Checked;
            AppConfig.Connection.PortRemappingTradeServer = checkEditTradeServer.Checked;
            AppConfig.Connection.PortRemappingArchServer = checkEditArcServ.Checked;
            AppConfig.Connection.IsRealTime = checkEditIsRealTime.Checked;
            AppConfig.Connection.DataFlowDelay = (int)spinEditDelay.Value;
            AppConfig.Connection.ConnectionTries = (int)spinEditConnectionTries.Value;
            AppConfig.Connection.UseHttp = useHttpConnectionCheckEdit.Checked;

            AppConfig.Common.LoggerEnabled = LogEnabledCheckEdit.Checked;
            AppConfig.Common.TracerEnabled = TraceEnabledCheckEdit.Checked;
            int logFileSize;
            if (int.TryParse(LogFileSizetextEdit.Text, out logFileSize))
                AppConfig.Common.LogFileSize = logFileSize;
            AppConfig.Common.BalanceMathLoggerEnabled = BalanceMathLogEnabledCheckEdit.Checked;
            AppConfig.Common.CollectStatistic = cbCollectStatistic.Checked;
            AppConfig.Common.AutoLoadKey = autoloadKeyCheck.Checked;

            AppConfig.Appearance.PopupMessageEnabled = cbAllowPopupMessages.Checked;
            AppConfig.Appearance.SaveWindowLocationWhenDragged = saveWindowLocationWhenDragged.Checked;
            AppConfig.Appearance.PopupMessageInNewWindow = !cbPopupSameWindow.Checked;
            AppConfig.Appearance.PopupNews = cbPopupNews.Checked;
            AppConfig.Appearance.PopupTopRight = cbPopupTopRight.Checked;
            AppConfig.Appearance.PopupTradingMessages = cbPopupTradingMessages.Checked;
            AppConfig.Appearance.PopupInvestIdesMessages = cbPopupInvestIdeas.Checked;
            AppConfig.Appearance.ShowTabsInLine = cbShowTabsInLine.Checked;
            int value;
            if (int.TryParse(tePopupMessageDuration.Text, out value))
                AppConfig.Appearance.PopupMessageDuration = value * 1000;
            if (int.TryParse(tePopupMessageHeight.Text, out value))
                AppConfig.Appearance.PopupMessageHeight = value;
            if (int.TryParse(tePopupMessageWidth.Text, out value))
                AppConfig.Appearance.PopupMessageWidth = value;
            double transparency;
            if (double.TryParse(tePopupMessageTransparency.Text, out transparency))
                AppConfig.Appearance.PopupMessageOpacity = 1 - Math.Min(100, Math.Max(0, transparency)) / 100;

            AppConfig.Common.DisableOrderConfirmation = checkEditDisableOrderConfirmation.Checked;
            AppConfig.Common.DisableKillConfirmation = checkEditDisableKillConfirmation.Checked;
            AppConfig.Common.HideKillOrdersButtons = checkEditHideKillOrdersButtons.Checked;
            AppConfig.Common.DisableKillAllConfirmation = checkEditDisableKillAllConfirmation.Checked;
            AppConfig.Common.DisablePositionConfirmation = checkEditDisablePositionConfirmation.Checked;
            AppConfig.Common.DisablePositionOrdersConfirmation = checkEditDisablePositionOrdersConfirmation.Checked;

            AppConfig.Common.RobotDisableRunDialog = checkEditRobotDoNotShowRunWarning.Checked;
            AppConfig.Common.RobotDoNotCreateDispatcherOnGraph = checkEditDoNotCreateDispatcherOnGraph.Checked;
            AppConfig.Common.RobotShowTimeManagementInWizard = checkEditRobotShowTimeManagementInWizard.Checked;
            AppConfig.Common.RobotEnableExtendedLog = checkEditExtendedLog.Checked;
            AppConfig.Common.RobotExtendedLogMb = (int)seExtendedLogLimitMb.Value;

            AppConfig.Appearance.CaptionFont = FontOf(fontEdit, HeaderFontSize, HeaderFontBold, HeaderFontItalic, AppConfig.Appearance.CaptionFont);
            AppConfig.Appearance.CaptionForeColor = HeaderFontColor.Color;
            AppConfig.Appearance.TabsFont = FontOf(TabsFontEdit, TabsFontSize, TabsFontBold, TabsFontItalic, AppConfig.Appearance.TabsFont);
            AppConfig.Appearance.TabsForeColor = TabsColor.Color;
            AppConfig.Appearance.BrowseFont = FontOf(BrowseFontName, BrowseFontSize, BrowseFontBold, BrowseFontItalic, AppConfig.Appearance.BrowseFont);
            AppConfig.Appearance.BrowseForeColor = BrowseForeColor.Color;
            AppConfig.Appearance.BrowseBackColor = BrowseBackColor.Color;
            AppConfig.Appearance.NewsDetailPopupOpacity = NewsDetailOpacity.Value;
            AppConfig.Appearance.UseBrowseSettings = BrowseSettingsCheck.Checked;
            AppConfig.Appearance.MessagesPopupFont = FontOf(MessagesFontEdit, MessagesFontSize, MessagesFontBold, MessagesFontItalic, AppConfig.Appearance.MessagesPopupFont);
            AppConfig.Appearance.MessagesPopupForeColor = MessagesFontColor.Color;

            MainForm.Instance.labelTime.Visible = checkEditShowTime.Checked;
            MainForm.Instance.labelLogin.Visible = checkEditShowLogin.Checked;
            MainForm.Instance.labelVersion.Visible = checkEditShowVersion.Checked;

            Core.Managers.MultiMarketAssetsManager.MultiMarketAssetsManager.Instance.SuppressExternalData = !checkEditUseMultiMarketsService.Checked;

            AppConfig.Instance.Save();
        }

        /// <summary>
        /// The font the family box, size box and bold/italic buttons describe; the old font where
        /// the size is not a number.
        /// </summary>
        private static Font FontOf(ComboBoxEdit family, ComboBoxEdit size, CheckButton bold, CheckButton italic, Font old)
        {
            float emSize;
            if (!float.TryParse(size.Text, out emSize) || emSize <= 0)
                return old;
            var style = FontStyle.Regular;
            if (bold.Checked) style |= FontStyle.Bold;
            if (italic.Checked) style |= FontStyle.Italic;
            return new Font(Convert.ToString(family.SelectedItem ?? family.Text), emSize, style);
        }

        private void simpleButtonApply_Click(object sender, EventArgs e)
        {
            SaveSettings();
            foreach (var form in PageControl.Instance.SelectedPage.Forms)
                form.control.RefreshControl();
        }

        /// <summary>
        /// Extended logging writes into the log file, so it is offered only with the log on.
        /// </summary>
        private void LogEnabledCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            TraceEnabledCheckEdit.Enabled = LogEnabledCheckEdit.Checked;
            LogFileSizetextEdit.Enabled = LogEnabledCheckEdit.Checked;
        }

        private void TraceEnabledCheckEdit_CheckStateChanged(object sender, EventArgs e)
        {
            if (TraceEnabledCheckEdit.Checked)
                LogEnabledCheckEdit.Checked = true;
        }

        /// <summary>
        /// The pop-up message options apply only while pop-up messages are allowed.
        /// </summary>
        private void cbAllowPopupMessages_CheckedChanged(object sender, EventArgs e)
        {
            panelControl2.Enabled = cbAllowPopupMessages.Checked;
        }

        /// <summary>
        /// Proxy settings are used by the HTTP connection only.
        /// </summary>
        private void useHttpConnectionCheckEdit_CheckedChanged(object sender, EventArgs e)
        {
            simpleButtonProxySettings.Enabled = useHttpConnectionCheckEdit.Checked;
        }
    }
}
