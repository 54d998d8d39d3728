/*
 * Event handlers for a preferences dialog. The proxy dialog is built in code and writes into
 * AppConfig.Connection only when OK is pressed. Other handlers switch a browse-settings panel, ask
 * before disconnecting ADConnection, and clear strategy logs. The hotkey editor loads groups from
 * HotkeyService once and shows the focused group's hotkeys in a second grid. The focused hotkey is
 * kept in _selectedHotkey, and a captured key waits in editHotkey.Tag until Assign moves it onto
 * that hotkey. Edits change the hotkey objects themselves, and nothing here persists them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Core;
using System.Linq;

namespace GUI
{
	public partial class PreferencesForm : BaseDialogForm
	{
		#region Обработчики

		/// <summary>
		/// Builds a modal proxy dialog with fixed pixel positions. The address, port and login
		/// check box start enabled only when the stored type is program-defined, and the login
		/// fields also need UseProxyLogin. The handlers below keep these rules as the user edits.
		/// </summary>
		private void simpleButtonProxySettings_Click(object sender, EventArgs e)
		{
			using (BaseDialogForm dlg = new BaseDialogForm())
			{
				dlg.Text = "Настройки прокси-сервера";
				dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.Width = 340;
				dlg.Height = 300;
				RadioGroup radio = new RadioGroup();
				radio.Dock = DockStyle.Top;
				radio.Height = 70;
				radio.Properties.Items.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem { Description = "Не использовать прокси-сервер", Value = ConnectionConfig.ProxyUsingType.NoProxy });
				radio.Properties.Items.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem { Description = "Использовать настройки Internet Explorer", Value = ConnectionConfig.ProxyUsingType.IEProxySettingsUsing });
				radio.Properties.Items.Add(new DevExpress.XtraEditors.Controls.RadioGroupItem { Description = "Использовать заданные настройки", Value = ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing });
				// Preselects the radio item whose value equals the stored proxy type.
				for (int i = 0; i < radio.Properties.Items.Count; i++)
				{
					if ((ConnectionConfig.ProxyUsingType)radio.Properties.Items[i].Value == AppConfig.Connection.ProxyType)
						radio.SelectedIndex = i;
				}

				LabelControl labelHttp = new LabelControl();
				labelHttp.Text = "HTTP прокси";
				// The radio docks at the top with height 70, so its Bottom is 70 and this row
				// starts at y 80. Every later control is placed relative to the control above it.
				labelHttp.Location = new System.Drawing.Point(10, radio.Bottom + 10);
				labelHttp.Enabled = AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				LabelControl labelPort = new LabelControl();
				labelPort.Text = "порт";
				labelPort.Location = new System.Drawing.Point(240, radio.Bottom + 10);
				labelPort.Enabled = AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				TextEdit editHttp = new TextEdit();
				editHttp.Text = AppConfig.Connection.ProxyAddress;
				editHttp.Location = new System.Drawing.Point(labelHttp.Left, labelHttp.Bottom + 5);
				editHttp.Size = new System.Drawing.Size(220, 20);
				// A MaxLength of 0 leaves the address length unlimited.
				editHttp.Properties.MaxLength = 0;
				editHttp.Enabled = AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				TextEdit editPort = new TextEdit();
				editPort.Text = AppConfig.Connection.ProxyPort.ToString();
				editPort.Location = new System.Drawing.Point(labelPort.Left, labelPort.Bottom + 5);
				editPort.Size = new System.Drawing.Size(70, 20);
				editPort.Properties.MaxLength = 10;
				editPort.Enabled = AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				CheckEdit checkUseLogin = new CheckEdit();
				checkUseLogin.Text = "Требуется имя пользователя и пароль";
				checkUseLogin.Checked = AppConfig.Connection.UseProxyLogin;
				checkUseLogin.Location = new System.Drawing.Point(editHttp.Left, editHttp.Bottom + 10);
				checkUseLogin.Size = new System.Drawing.Size(250, 20);
				checkUseLogin.Enabled = AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				LabelControl labelLogin = new LabelControl();
				labelLogin.Text = "Имя пользователя";
				labelLogin.Location = new System.Drawing.Point(10, checkUseLogin.Bottom + 10);
				labelLogin.Enabled = AppConfig.Connection.UseProxyLogin && AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				LabelControl labelPass = new LabelControl();
				labelPass.Text = "Пароль";
				labelPass.Location = new System.Drawing.Point(170, checkUseLogin.Bottom + 10);
				labelPass.Enabled = AppConfig.Connection.UseProxyLogin && AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				TextEdit editLogin = new TextEdit();
				editLogin.Text = AppConfig.Connection.ProxyLogin;
				editLogin.Location = new System.Drawing.Point(labelLogin.Left, labelLogin.Bottom + 5);
				editLogin.Size = new System.Drawing.Size(150, 20);
				editLogin.Properties.MaxLength = 20;
				editLogin.Enabled = AppConfig.Connection.UseProxyLogin && AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				TextEdit editPass = new TextEdit();
				editPass.Text = AppConfig.Connection.ProxyPasswordText;
				editPass.Location = new System.Drawing.Point(labelPass.Left, labelPass.Bottom + 5);
				editPass.Size = new System.Drawing.Size(150, 20);
				editPass.Properties.MaxLength = 20;
				editPass.Properties.PasswordChar = '*';
				editPass.Enabled = AppConfig.Connection.UseProxyLogin && AppConfig.Connection.ProxyType == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;

				// Login enabling needs both the check box and the program-defined radio choice, so
				// the current radio value is read back here.
				checkUseLogin.CheckedChanged += delegate
				{
					ConnectionConfig.ProxyUsingType type = (ConnectionConfig.ProxyUsingType)radio.Properties.Items[radio.SelectedIndex].Value;
					editLogin.Enabled = editPass.Enabled = labelLogin.Enabled = labelPass.Enabled = checkUseLogin.Checked && type == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;
				};

				// Choosing another proxy type disables every manual field. Returning to
				// program-defined re-enables the address, port and check box, and the login fields
				// follow the check box.
				radio.SelectedIndexChanged += new EventHandler(delegate
				{
					ConnectionConfig.ProxyUsingType type = (ConnectionConfig.ProxyUsingType)radio.Properties.Items[radio.SelectedIndex].Value;
					labelHttp.Enabled = editHttp.Enabled = labelPort.Enabled = editPort.Enabled = checkUseLogin.Enabled = type == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;
					labelLogin.Enabled = editLogin.Enabled = labelPass.Enabled = editPass.Enabled = checkUseLogin.Checked && type == ConnectionConfig.ProxyUsingType.ProgramProxySettingsUsing;
				});

				SimpleButton btn = new SimpleButton();
				btn.Text = "OK";
				// Right-aligns the OK button with the password box: its left edge is
				// editPass.Right minus its own width of 80.
				btn.Location = new System.Drawing.Point(editPass.Right - 80, editPass.Bottom + 35);
				btn.Size = new System.Drawing.Size(80, 22);
				btn.Click += new EventHandler(delegate
				{
					// Settings are written only in this handler, so closing the dialog any other
					// way leaves AppConfig unchanged.
					ConnectionConfig.ProxyUsingType type = (ConnectionConfig.ProxyUsingType)radio.Properties.Items[radio.SelectedIndex].Value;
					AppConfig.Connection.ProxyType = type;

					AppConfig.Connection.ProxyAddress = editHttp.Text;
					int port = 0;
					// Unparsable port text such as "abc" keeps the previous port, while "8080"
					// stores 8080.
					if (Int32.TryParse(editPort.Text, out port))
						AppConfig.Connection.ProxyPort = port;

					// The assignment saves the check state and branches on it at once. When
					// unchecked, the stored login and password are blanked, not kept.
					if ((AppConfig.Connection.UseProxyLogin = checkUseLogin.Checked))
					{
						AppConfig.Connection.ProxyLogin = editLogin.Text;
						AppConfig.Connection.ProxyPasswordText = (editPass.Text);
					}
					else
					{
						AppConfig.Connection.ProxyLogin = "";
						AppConfig.Connection.ProxyPasswordText = "";
					}
					// Setting DialogResult on a dialog shown with ShowDialog closes it.
					dlg.DialogResult = DialogResult.OK;
				});

				// Layout is suspended while the controls are added in one batch, then applied
				// once.
				dlg.SuspendLayout();
				dlg.Controls.AddRange(new Control[] { radio, labelHttp, labelPort, editHttp, editPort, checkUseLogin, labelLogin, labelPass, editLogin, editPass, btn });
				dlg.ResumeLayout(false);
				dlg.PerformLayout();

				dlg.ShowDialog();
			}
		}

		private void BrowseSettingsCheck_CheckedChanged(object sender, EventArgs e)
		{
			// Unchecking both hides and disables the panel, and checking shows and enables it.
			BrowseSettingsPanel.Visible = BrowseSettingsPanel.Enabled = BrowseSettingsCheck.Checked;
		}

		private void simpleButtonClearHistory_Click(object sender, EventArgs e)
		{
			// Only the Yes answer acts, and its one call is ADConnection.Instance.Disconnect(). No
			// leaves everything as it was.
			if (XtraMessageBox.Show(this, string.Format("Терминал будет принудительно отключен от серверов Северный Мост и\n будет произведена очистка истории инструментов, продолжить?"),
				"Подтверждение очистки истории инструментов", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				ADConnection.Instance.Disconnect();
			}
		}

		#endregion

		#region Работа с горячими клавишами

		/// <summary>
		/// The grids are filled and the first group is shown before the focus handlers are
		/// attached. From then on, each focus change refreshes the dependent grid and the editor.
		/// </summary>
		private void InitHotkeysList()
		{
			_hotkeyGroups = GUI.Services.HotkeyService.Instance.GetGroups();
			gridHotkeyGroups.DataSource = _hotkeyGroups;
			OnSelectHotkeyGroupListRow();

			gridViewHotkeyGroups.FocusedRowChanged += (s, e) => OnSelectHotkeyGroupListRow();
			gridViewHotkeyActionsList.FocusedRowChanged += (s, e) => OnSelectHotkeyListRow();
		}

		private void OnSelectHotkeyGroupListRow()
		{
			// Binds the focused group's Hotkeys to the action grid, then re-reads the focused
			// hotkey from it.
			GUI.Services.HotkeyGroup group = (GUI.Services.HotkeyGroup)gridViewHotkeyGroups.GetFocusedRow();
			gridHotkeyActionsList.DataSource = group.Hotkeys;
			OnSelectHotkeyListRow();
		}

		private void OnSelectHotkeyListRow()
		{
			// With no focused row the method returns early, and the editor keeps its previous text
			// and button states.
			_selectedHotkey = (GUI.Services.Hotkey)gridViewHotkeyActionsList.GetFocusedRow();
			if (_selectedHotkey == null)
				return;

			// Keys.None is shown as empty text, and Clear is enabled only when a key is assigned.
			editHotkey.Text = _selectedHotkey.Key != Keys.None ? _selectedHotkey.Key.ToString() : "";
			btnClearHotkey.Enabled = _selectedHotkey.Key != Keys.None;
			panelExistingHotkey.Visible = false;
			// Assign stays disabled until a key is captured that differs from the current one.
			btnAssign.Enabled = false;
		}

		private void btnAssign_Click(object sender, EventArgs e)
		{
			Keys key = Keys.None;
			// With no captured key in Tag, Assign sets Keys.None.
			if (editHotkey.Tag != null)
				key = (Keys)editHotkey.Tag;

			// Searches every group and strips the key from the first hotkey already using it, so a
			// key normally belongs to one action. If that hotkey is the selected one, the next
			// line gives the key back.
			GUI.Services.Hotkey otherHotkey = _hotkeyGroups.SelectMany(x => x.Hotkeys).FirstOrDefault(x => x.Key == key);
			if (otherHotkey != null)
				otherHotkey.Key = Keys.None;

			_selectedHotkey.Key = key;
			// The selected hotkey now equals the key, so this call disables Assign.
			UpdateHotkeyButtonAssignEnabled(key);
			panelExistingHotkey.Visible = false;
		}

		private void UpdateHotkeyButtonAssignEnabled(Keys keyData)
		{
			if (_selectedHotkey == null)
			{
				btnAssign.Enabled = false;
				return;
			}

			// Assign is enabled only when the captured key differs from the hotkey's current key.
			btnAssign.Enabled = _selectedHotkey.Key != keyData;
		}

		private void gridHotkeyActionsList_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData includes modifiers: Ctrl+S is shown as "S, Control" and kept whole in Tag
			// for Assign.
			editHotkey.Text = e.KeyData.ToString();
			editHotkey.Tag = e.KeyData;
			UpdateHotkeyButtonAssignEnabled(e.KeyData);

			GUI.Services.Hotkey otherHotkey = _hotkeyGroups.SelectMany(x => x.Hotkeys).FirstOrDefault(x => x.Key == e.KeyData);
			// The conflict panel appears only when a different action holds the key. Pressing the
			// key already bound to the selected action shows no warning.
			if (otherHotkey != null && otherHotkey.Action != _selectedHotkey.Action)
			{
				panelExistingHotkey.Visible = true;
				labelUsedAction.Text = otherHotkey.Description;
			}
			else
				panelExistingHotkey.Visible = false;
		}

		private void btnClearHotkey_Click(object sender, EventArgs e)
		{
			if (_selectedHotkey != null)
			{
				editHotkey.Text = "";
				// After clearing, the Clear button is disabled, because Key is now Keys.None.
				_selectedHotkey.Key = Keys.None;
				btnClearHotkey.Enabled = _selectedHotkey.Key != Keys.None;
			}
		}

		#endregion

		private void sbClearRobotExtLog_Click(object sender, EventArgs e)
		{
			// Calls the static ClearFullLogs on MTS.StrategyLogger, with no confirmation prompt.
			MTS.StrategyLogger.ClearFullLogs();
		}
	}
}
