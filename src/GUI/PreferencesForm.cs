/*
 * Manages the preferences dialog: it copies application settings into the editors, keeps a
 * snapshot of the layout templates of the selected page's forms, and rolls those layouts back when
 * the dialog closes without OK. LoadSettings must run first, because it fills the controls and
 * then calls StoreFormSettings to take the snapshot. OK clears _needCancel before the apply step;
 * FormClosed restores the snapshot only while _needCancel is still set. ApplyingSkin is raised
 * around the template restore and the live skin change, and _skinChanging stops the skin handler
 * from firing while LoadSettings sets the initial value. The dialog also clears dictionaries after
 * a disconnect, switches the working circuit and edits the allowed-account list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;

using Core.Managers.MultiMarketAssetsManager;


using Core;

using SELRABEX.Common.Helpers;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    public partial class PreferencesForm : BaseDialogForm
    {
        /// <summary>
        /// Limits the transparency percent to 100, so 150 becomes 100. Text that doesn't parse as
        /// an int throws inside the try and is ignored, which leaves the text as typed; values
        /// below 0 are not changed.
        /// </summary>
        private void tePopupMessageTransparency_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (int.Parse(tePopupMessageTransparency.Text) > 100)
                {
                    tePopupMessageTransparency.Text = 100.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// If _needCancel is still set, undoes the template changes: the global template config is
        /// copied back from _tempTemplate, and each form on the selected page gets its own snapshot
        /// reapplied.
        /// </summary>
        private void PreferencesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ApplyingSkin = true;
            if (_needCancel)
            {
                // Overwrites the live template config with the copy taken when the settings were
                // loaded.
                _tempTemplate.CopyTo(Config.Instance.Templates.Config);

                foreach (var form in PageControl.Instance.SelectedPage.Forms)
                {
                    // Snapshots are keyed by the form object itself, as StoreFormSettings stored
                    // them. A null entry skips the reapply but the form is still refreshed.
                    var templates = _storage[form];
                    if (templates != null)
                    {
                        templates.ApplyTemplate(form, false);

                    }
                    // An option desk's quotes control has its own snapshot under its own key. It
                    // is reapplied as FormType.FinInfo and refreshed separately from the desk.
                    if (form.control is OptionDeskControl)
                    {
                        templates = _storage[(form.control as OptionDeskControl).quotesControl];
                        if (templates != null)
                        {
                            templates.ApplyTemplate((form.control as OptionDeskControl).quotesControl, FormType.FinInfo, false, true);
                            (form.control as OptionDeskControl).quotesControl.RefreshControl();
                        }
                    }
                    // Every form on the selected page is refreshed, whether or not a snapshot was
                    // found for it.
                    form.control.RefreshControl();
                }
            }
            ApplyingSkin = false;
        }

        private void simpleButtonOk_Click(object sender, EventArgs e)
        {
            // Clearing the flag here is what keeps FormClosed from rolling layouts back. Closing
            // any other way leaves the flag as it was. OK saves and applies as Применить does.
            _needCancel = false;
            simpleButtonApply_Click(sender, e);
        }

        /// <summary>
        /// Applies the chosen skin at once instead of waiting for OK, then refreshes the forms on
        /// the selected page. The skin name comes from the lookup row, read from the column that
        /// Skins.Instance.SkinNameDataColumn names. The handler does nothing while _skinChanging is
        /// set.
        /// </summary>
        private void gridLookUpEdit2_EditValueChanged(object sender, EventArgs e)
        {
            if (_skinChanging)
                return;
            ApplyingSkin = true;
            System.Data.DataRowView row = (System.Data.DataRowView)gridLookUpEdit2.Properties.GetRowByKeyValue(gridLookUpEdit2.EditValue);
            if (row != null && row.Row != null)
            {
                string skinName = (string)row.Row[Skins.Instance.SkinNameDataColumn.ColumnName];
                Skins.Instance.ApplySkin(skinName);
                foreach (var form in PageControl.Instance.SelectedPage.Forms)
                {
                    form.control.RefreshControl();
                }
            }
            ApplyingSkin = false;
        }

        /// <summary>
        /// Rebuilds the rollback snapshot from scratch. Each form on the selected page is saved
        /// into a fresh XmlConfig-backed Templates, an option desk's quotes control gets a second
        /// entry of its own, and then the whole global template config is copied into
        /// _tempTemplate.
        /// </summary>
        private void StoreFormSettings()
        {
            _storage.Clear();
            foreach (var form in PageControl.Instance.SelectedPage.Forms)
            {
                XmlConfig tmplConfig = new XmlConfig();
                var templates = new Templates(tmplConfig);
                templates.SaveTemplate(form);
                _storage[form] = templates;
                if (form.control is OptionDeskControl)
                {
                    tmplConfig = new XmlConfig();
                    templates = new Templates(tmplConfig);
                    templates.SaveTemplate((form.control as OptionDeskControl).quotesControl);
                    _storage[(form.control as OptionDeskControl).quotesControl] = templates;
                }
            }
            _tempTemplate = new Templates(new XmlConfig());
            Config.Instance.Templates.CopyTo(_tempTemplate.Config);
        }

        /// <summary>
        /// Copies the stored configuration into the editors. It ends by taking the layout snapshot,
        /// so the snapshot shows the state at the moment the dialog opened.
        /// </summary>
        internal void LoadSettings()
        {
            checkEditFinInfo.Checked = AppConfig.Connection.PortRemappingInfoServer;
            checkEditTradeServer.Checked = AppConfig.Connection.PortRemappingTradeServer;
            checkEditArcServ.Checked = AppConfig.Connection.PortRemappingArchServer;

            checkEditIsRealTime.Checked = AppConfig.Connection.IsRealTime;
            // Both boxes come from one flag, so exactly one of them starts checked.
            checkEditIsDelayed.Checked = !AppConfig.Connection.IsRealTime;
            spinEditDelay.Value = AppConfig.Connection.DataFlowDelay;
            spinEditConnectionTries.Value = AppConfig.Connection.ConnectionTries;

            // Internal builds restore the saved circuit; every other build is set to Production.
            if (ApplicationInfo.IsInternal)
                ApplicationInfo.SetActiveCircuit(AppConfig.Connection.ActiveCircuit, false);
            else
                ApplicationInfo.SetActiveCircuit(Core.WorkingCircuit.Production, true);

            // Called directly because setting Checked to the value it already has raises no change
            // event. This call makes sure the real-time and delay editors are enabled or disabled
            // to match. The same reason holds for the HTTP handler call below.
            checkEditFinInfo_CheckedChanged(this, null);

            LogEnabledCheckEdit.Checked = AppConfig.Common.LoggerEnabled;
            TraceEnabledCheckEdit.Checked = AppConfig.Common.TracerEnabled;
            LogFileSizetextEdit.Text = AppConfig.Common.LogFileSize.ToString();
            BalanceMathLogEnabledCheckEdit.Checked = AppConfig.Common.BalanceMathLoggerEnabled;
            useHttpConnectionCheckEdit.Checked = AppConfig.Connection.UseHttp;
            useHttpConnectionCheckEdit_CheckedChanged(this, new EventArgs());

            cbCollectStatistic.Checked = AppConfig.Common.CollectStatistic;
            autoloadKeyCheck.Checked = AppConfig.Common.AutoLoadKey;

            cbAllowPopupMessages.Checked = AppConfig.Appearance.PopupMessageEnabled;

            saveWindowLocationWhenDragged.Checked = AppConfig.Appearance.SaveWindowLocationWhenDragged;

            // The box is inverted: checked means PopupMessageInNewWindow is false.
            cbPopupSameWindow.Checked = AppConfig.Appearance.PopupMessageInNewWindow == false;
            cbPopupNews.Checked = AppConfig.Appearance.PopupNews;
            cbPopupTopRight.Checked = AppConfig.Appearance.PopupTopRight;
            cbPopupTradingMessages.Checked = AppConfig.Appearance.PopupTradingMessages;

            cbPopupInvestIdeas.Checked = AppConfig.Appearance.PopupInvestIdesMessages;

            cbShowTabsInLine.Checked = AppConfig.Appearance.ShowTabsInLine;
            // The stored duration is divided by 1000 for display, so 5000 shows as 5.
            tePopupMessageDuration.Text = (AppConfig.Appearance.PopupMessageDuration / 1000).ToString();
            tePopupMessageHeight.Text = AppConfig.Appearance.PopupMessageHeight.ToString();
            tePopupMessageWidth.Text = AppConfig.Appearance.PopupMessageWidth.ToString();
            // Stored opacity is turned into a transparency percent, so 0.75 shows as 25.
            tePopupMessageTransparency.Text = ((1 - AppConfig.Appearance.PopupMessageOpacity) * 100).ToString();

            checkEditDisableOrderConfirmation.Checked = AppConfig.Common.DisableOrderConfirmation;
            checkEditDisableKillConfirmation.Checked = AppConfig.Common.DisableKillConfirmation;
            checkEditHideKillOrdersButtons.Checked = AppConfig.Common.HideKillOrdersButtons;
            checkEditDisableKillAllConfirmation.Checked = AppConfig.Common.DisableKillAllConfirmation;
            checkEditDisablePositionConfirmation.Checked = AppConfig.Common.DisablePositionConfirmation;
            checkEditDisablePositionOrdersConfirmation.Checked = AppConfig.Common.DisablePositionOrdersConfirmation;

            checkEditRobotDoNotShowRunWarning.Checked = AppConfig.Common.RobotDisableRunDialog;
            checkEditDoNotCreateDispatcherOnGraph.Checked = AppConfig.Common.RobotDoNotCreateDispatcherOnGraph;
            checkEditRobotShowTimeManagementInWizard.Checked = AppConfig.Common.RobotShowTimeManagementInWizard;
            checkEditExtendedLog.Checked = AppConfig.Common.RobotEnableExtendedLog;
            seExtendedLogLimitMb.Value = AppConfig.Common.RobotExtendedLogMb;

            fontEdit.SelectedItem = AppConfig.Appearance.CaptionFont.FontFamily.Name;
            HeaderFontColor.Color = AppConfig.Appearance.CaptionForeColor;
            // Font sizes are cast to int, which drops the fraction, so 9.75 shows as 9.
            HeaderFontSize.Text = ((int)AppConfig.Appearance.CaptionFont.Size).ToString();
            HeaderFontBold.Checked = AppConfig.Appearance.CaptionFont.Bold;
            HeaderFontItalic.Checked = AppConfig.Appearance.CaptionFont.Italic;

            TabsFontEdit.SelectedItem = AppConfig.Appearance.TabsFont.FontFamily.Name;
            TabsColor.Color = AppConfig.Appearance.TabsForeColor;
            TabsFontSize.Text = ((int)AppConfig.Appearance.TabsFont.Size).ToString();
            TabsFontBold.Checked = AppConfig.Appearance.TabsFont.Bold;
            TabsFontItalic.Checked = AppConfig.Appearance.TabsFont.Italic;

            BrowseFontName.SelectedItem = AppConfig.Appearance.BrowseFont.FontFamily.Name;
            BrowseForeColor.Color = AppConfig.Appearance.BrowseForeColor;
            BrowseFontSize.Text = ((int)AppConfig.Appearance.BrowseFont.Size).ToString();
            BrowseFontBold.Checked = AppConfig.Appearance.BrowseFont.Bold;
            BrowseFontItalic.Checked = AppConfig.Appearance.BrowseFont.Italic;
            BrowseBackColor.Color = AppConfig.Appearance.BrowseBackColor;
            NewsDetailOpacity.Value = AppConfig.Appearance.NewsDetailPopupOpacity;
            // A single config flag sets the checkbox and also the panel's visibility and enabled
            // state.
            BrowseSettingsCheck.Checked = BrowseSettingsPanel.Visible = BrowseSettingsPanel.Enabled = AppConfig.Appearance.UseBrowseSettings;

            MessagesFontEdit.SelectedItem = AppConfig.Appearance.MessagesPopupFont.FontFamily.Name;
            MessagesFontColor.Color = AppConfig.Appearance.MessagesPopupForeColor;
            MessagesFontSize.Text = ((int)AppConfig.Appearance.MessagesPopupFont.Size).ToString();
            MessagesFontBold.Checked = AppConfig.Appearance.MessagesPopupFont.Bold;
            MessagesFontItalic.Checked = AppConfig.Appearance.MessagesPopupFont.Italic;

            // Guards the skin handler so that setting the initial value doesn't apply the skin
            // again or refresh forms.
            _skinChanging = true;
            gridLookUpEdit2.EditValue = DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
            gridLookUpEdit1.EditValue = Config.Instance.SkinName;
            _skinChanging = false;

            // These three boxes read the main form's current label visibility rather than any
            // config value.
            checkEditShowTime.Checked = MainForm.Instance.labelTime.Visible;
            checkEditShowLogin.Checked = MainForm.Instance.labelLogin.Visible;
            checkEditShowVersion.Checked = MainForm.Instance.labelVersion.Visible;

            circuitSelection.Visible = ApplicationInfo.IsInternal;

            // Each radio's Tag holds a circuit's integer value as text. The radio whose Tag equals
            // the active circuit is checked; if none match, the radios stay as they are. A Tag
            // that isn't numeric makes int.Parse throw.
            var selectedRadio = GetSelectedCircuit(radio => int.Parse(radio.Tag.ToString()) == (int)ApplicationInfo.ActiveCircuit);
            if (selectedRadio != null)
                selectedRadio.Checked = true;

            // The box is the inverse of SuppressExternalData.
            checkEditUseMultiMarketsService.Checked = !Core.Managers.MultiMarketAssetsManager.MultiMarketAssetsManager.Instance.SuppressExternalData;

            // Must come after the editors are filled so that the snapshot reflects the state when
            // the dialog opened.
            StoreFormSettings();
            InitHotkeysList();
        }

        /// <summary>
        /// Returns the first RadioButton among circuitSelection's direct child controls that passes
        /// the filter, or null if none does. Nested controls are not searched.
        /// </summary>
        private RadioButton GetSelectedCircuit(Predicate<RadioButton> filter)
        {
            var result = circuitSelection.Controls
                .OfType<RadioButton>()
                .Where(radio => filter(radio))
                .FirstOrDefault();

            return result;
        }

        /// <summary>
        /// The real-time, delayed and delay editors are enabled only while checkEditFinInfo is
        /// checked.
        /// </summary>
        private void checkEditFinInfo_CheckedChanged(object sender, EventArgs e)
        {
            checkEditIsRealTime.Enabled = checkEditFinInfo.Checked;
            checkEditIsDelayed.Enabled = checkEditFinInfo.Checked;
            spinEditDelay.Enabled = checkEditFinInfo.Checked;
        }

        private void simpleButtonClearDictionaries_Click(object sender, EventArgs e)
        {
            DoClearDictionaries(true);
        }

        /// <summary>
        /// With the default false, no question is asked; the button passes true, so the user must
        /// answer Yes. The server connection is dropped first, then the clearing runs through
        /// MainForm.ExecWithInvoke.
        /// </summary>
        private void DoClearDictionaries(bool confirmation = false)
        {
            if (!confirmation || XtraMessageBox.Show(this, "Терминал будет принудительно отключен от серверов Telmero-Инвестиции и\n будет произведена очистка всех справочников, продолжить?", "Подтверждение очистки справочников", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                ADConnection.Instance.Disconnect();

                MainForm.ExecWithInvoke(() =>
                {
                    MainForm.Instance.SubAccountRazdelsList.Clear();
                    ADCore.Instance.ClearDictionaries();

                    // Collects NewOrder forms from every page, not just the selected one.
                    var formList = PageControl.Instance
                        .Pages.Select(p => p.Forms)
                        .SelectMany(f => f)
                        .Where(f => f.Type == FormType.NewOrder)
                        .ToList();

                    foreach (var form in formList.Where(form => form != null))
                    {
                        // Each form is cleared in its own try, so one failure is logged and the
                        // rest are still cleared.
                        try
                        {
                            var orderControl = form.control as NewOrderControl;
                            orderControl?.ClearDictionaries();
                        }
                        catch (Exception e)
                        {
                            LogFileManager.AddError("DoClearDictionaries", e, "error");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// The help form is shown modally and disposed when it closes.
        /// </summary>
        private void PreferencesForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            using (var helpForm = HelpFormFactory.CreateHelpForm(this))
            {
                helpForm.ShowDialog();
            }
        }

        /// <summary>
        /// CheckedChanged fires both for the radio being unchecked and for the one being checked,
        /// and this line ignores the unchecking. The checked radio is then found again. Nothing
        /// happens if its circuit is already active.
        /// </summary>
        private void radioProduction_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender as RadioButton).Checked) return;

            var selectedRadio = GetSelectedCircuit(x => x.Checked);
            if (selectedRadio == null)
                return;

            var selectedCircuit = (WorkingCircuit)int.Parse(selectedRadio.Tag.ToString());
            if (ApplicationInfo.ActiveCircuit == selectedCircuit)
                return;

            // The circuit changes at once, not on OK, and the group is disabled, so no further
            // switch can be made from it while it stays disabled.
            circuitSelection.Enabled = false;
            ApplicationInfo.ActiveCircuit = selectedCircuit;
        }

        /// <summary>
        /// Builds a dialog on the fly with a checked list of accounts and an OK button. Accounts
        /// are shown in IdAccount order, and an account starts checked when it is in
        /// AllowedAccount, or when AllowedAccount is empty, in which case every account starts
        /// checked.
        /// </summary>
        private void SelectAccount_Click(object sender, EventArgs e)
        {
            using (var dlg = new BaseDialogForm())
            {
                var btn = new SimpleButton
                {
                    Dock = DockStyle.Bottom,
                    Text = "OK"
                };

                var list = new CheckedListBoxControl
                {
                    Dock = DockStyle.Fill,
                    HorizontalScrollbar = true,
                };

                dlg.SuspendLayout();
                dlg.Controls.Add(list);
                dlg.Controls.Add(btn);
                dlg.ResumeLayout(false);
                dlg.PerformLayout();

                list.Items.BeginUpdate();
                foreach (var account in DataStorageShared.SubAccountRazdels.Values.Select(sar => new AccountValue(sar.IdAccount, sar.NameClient)).Distinct().OrderBy(a => a.IdAccount))
                {
                    var itemIndex = list.Items.Add(account);
                    if (AppConfig.Common.AllowedAccount.IsEmpty() ||
                        AppConfig.Common.AllowedAccount.Contains(account.IdAccount))
                    {
                        list.Items[itemIndex].CheckState = CheckState.Checked;
                    }
                }
                list.Items.EndUpdate();

                // Stores the checked ids joined with "|", so accounts 12 and 40 give "12|40", and
                // none checked gives an empty string. It then sets DialogResult to close the
                // dialog. Closing the dialog any other way leaves the setting unchanged.
                EventHandler handler = (object a, EventArgs b) =>
                {
                    AppConfig.Common.AllowedAccounts = string.Join("|", list.Items.OfType<DevExpress.XtraEditors.Controls.CheckedListBoxItem>().Where(i => i.CheckState == CheckState.Checked).Select(i => ((AccountValue)i.Value).IdAccount.ToString()));

                    dlg.DialogResult = DialogResult.OK;
                };

                btn.Click += handler;
                dlg.ShowDialog();
                // The handler is removed once the modal dialog returns, before the dialog is
                // disposed.
                btn.Click -= handler;
            }
        }
    }
}
