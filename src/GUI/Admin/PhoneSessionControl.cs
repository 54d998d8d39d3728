/*
 * Drives a client phone session through admin commands from one shared control. The static
 * constructor builds the only instance inside a BaseForm, and ShowForm asks for the current
 * session before showing it. The next command to send lives in StartStop.Tag through
 * ActualCommand. Picking a client stores AskForPassword, toggling StartStop sends it, the reply
 * opens the password panel, and a matching password sends BeginClientSession. An active session
 * then swaps in EndClientSession. Every reply goes through OnCommandProcessed, and each control
 * update runs through Invoker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.DataStructures.Interfaces;
using SELRABEX.Common.Helpers;
using Core;
using Core.Admin;

namespace GUI.Admin
{
    public partial class PhoneSessionControl : ADControl, IAdminControl
    {
        /// <summary>
        /// Put into AlertMessage after a session begins and cleared after it ends.
        /// </summary>
        public static readonly string WarningBeforeClosingSession = "Перед завершением телефонной сессии, не забудьте проверить наличие всех выставленных поручений в Омега-Офисе!";
        /// <summary>
        /// Same text as the designer's labelSubmissionText; CheckPassword fills {0} with the row
        /// number from the password record.
        /// </summary>
        private static readonly string TextTemplateForPassword = "Введите пароль для строки {0}, который вам сообщил клиент:";

        private readonly IMessagesManager Messanger;
        private readonly IConnectionManager Connector;
        public static BaseForm Form { get; private set; }
        /// <summary>
        /// Combo text at the last item refresh; ClientName_QueryPopUp compares the current text
        /// with it to decide whether a new name lookup is needed.
        /// </summary>
        private string Key;
        private ManagerDto Client;
        

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// Runs once, on first use of the type, and places the form at the cursor position. If
        /// construction throws, the error is logged and Form stays null.
        /// </summary>
        static PhoneSessionControl()
        {
            try
            {
                var control = new PhoneSessionControl(Core.Notifications.Instance, Core.ConnectionManager.Instance,
                    MainForm.InvokeAction) { Dock = System.Windows.Forms.DockStyle.Fill };
                Form = new BaseForm(FormType.PhoneSession, System.Windows.Forms.Cursor.Position, control);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("PhoneSessionControl", e, "error");
            }
        }

        /// <summary>
        /// Every control update made from a command callback goes through this; the static
        /// constructor supplies MainForm.InvokeAction.
        /// </summary>
        public Action<Action> Invoker { get; set; }
        private PhoneSessionControl(IMessagesManager messanger, IConnectionManager connectionManager, Action<Action> invoker)
        {
            InitializeComponent();
            Messanger = messanger;
            Connector = connectionManager;
            Invoker = invoker;
        }
        public override bool NeedToSaveToConfig()
        {
            return false;
        }

        /// <summary>
        /// Yields false for a user close and true for any other close reason.
        /// </summary>
        public override bool FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            return e.CloseReason != System.Windows.Forms.CloseReason.UserClosing;
        }

        /// <summary>
        /// Requests the session first, so the combo and button match the session the reply reports.
        /// </summary>
        public static void ShowForm()
        {
            var form = Form.control as PhoneSessionControl;
            if (form != null)
                form.CheckSession();
            PageControl.AddFormToActivePage(Form);
            Form.Show();
        }

        private void CheckSession()
        {
            Core.ApplicationInfo.ProcessPhoneSessionCommand(Core.ApplicationInfo.GetPhoneSessionCommand, OnCommandProcessed, OnCommandFailed);
        }

        /// <summary>
        /// Sends whatever ActualCommand holds; with no client picked nothing is sent. The button
        /// stays disabled until a reply arrives. SetupSession, ClearSession or OnCommandFailed then
        /// enables it again.
        /// </summary>
        private void StartStop_CheckedChanged(object sender, EventArgs e)
        {
            if (ActualCommand != null)
            {
                StartStop.Enabled = false;
                Core.ApplicationInfo.ProcessPhoneSessionCommand(ActualCommand, OnCommandProcessed, OnCommandFailed);
            }
        }

        private void OnCommandFailed(IAdminRequestBind bind)
        {
            var request = bind.Request;
            Invoker(() => { StartStop.Enabled = true; });
        }

        /// <summary>
        /// Checks run in order: the error code, then the password request, then success. Example: a
        /// BeginClientSession reply with Code 0 shows a success message and sets the session. It
        /// also shows the warning and, after 100 ms, requests accounts and positions and reconnects
        /// front ends. A GetSession reply only updates the session, with no message.
        /// </summary>
        private void OnCommandProcessed(IAdminApiResultData data)
        {
            if (data == null || data.Data == null) return;
            IAdminResult result = data.Data.GetSession();
            if (result.Code != 0) //произошла ошибка при выполнении команды
            {
                SetSession(result);
                Messanger.ShowMessage(DateTime.Now, result.Message, true, ClientMessageFlags.Error);
                return;
            }
            if (data.Is(AdminCommands.AskForPassword))
            {
                CheckPassword(data);
                return;
            }
            if (!data.Is(AdminCommands.GetSession))
            {
                Messanger.ShowMessage(DateTime.Now, result.Message, true, ClientMessageFlags.Success);
            }
            SetSession(result);
            if (data.In(AdminCommands.BeginClientSession, AdminCommands.EndClientSession))
            {
                SetupMessage(data.Is(AdminCommands.BeginClientSession) ? WarningBeforeClosingSession : "");
                // The continuation touches no controls, so it runs without Invoker.
                Core.Classes.CoreHelper.Delay(100).ContinueWith(_ =>
                {
                    Connector.RequestAccountsAndPositions();
                    Core.ADConnection.Instance.ReconnectAllFrontEnds();
                });
            }
        }

        private void SetupMessage(string text)
        {
            Invoker(() => { AlertMessage.Text = text; });
        }

        /// <summary>
        /// IsEmpty picks clearing or filling the controls; DoEvents lets queued window messages run
        /// before returning.
        /// </summary>
        private void SetSession(IAdminResult session)
        {
            var phoneSession = session as PhoneSessionResultDto;
            if (phoneSession.IsEmpty) //нет активной сессии
            {
                ClearSession();
            }
            else //есть активная сессия
            {
                SetupSession(phoneSession);
            }
            System.Windows.Forms.Application.DoEvents();
        }

        private void SetupSession(IAdminResult session)
        {
            // Selecting index 0 raises SelectedIndexChanged, which stores an AskForPassword
            // command. ActualCommand is therefore assigned afterwards, so EndClientSession is what
            // remains.
            Invoker(() =>
            {
                var phoneSession = session as PhoneSessionResultDto;
                InitManagers(new List<ManagerDto>() { phoneSession.ClientInfo });
                ClientName.SelectedIndex = 0;
                ActualCommand = Core.ApplicationInfo.CreatePhoneSessionCommand(AdminCommands.EndClientSession, new UriParameter() { Name = "manager", Value = phoneSession.Client });
                StartStop.Text = "Завершить сессию";
                StartStop.Enabled = true;
            });
        }

        private void ClearSession()
        {
            // Text is emptied before InitManagers, so Key becomes empty and the next popup starts
            // a fresh lookup.
            Invoker(() =>
            {
                ClientName.Text = String.Empty;
                InitManagers(null);
                ActualCommand = null;
                StartStop.Text = "Начать сессию";
                StartStop.Enabled = true;
            });
        }

        private void ClientName_TextChanged(object sender, EventArgs e)
        {
            
        }

        private void ClientName_BeforePopup(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When the text differs from Key, the popup is cancelled and a lookup starts. Example:
        /// typing "Iva" with Key "" starts a lookup. A reply of three names refills the items and
        /// sets Key to "Iva", and ShowPopup is then allowed through. An empty reply opens no popup.
        /// </summary>
        private void ClientName_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string key = ClientName.Text;
            if (Key != key)
            {
                Core.ApplicationInfo.GetNamesAsync(key, OnNamesReceived, OnFailure);
                e.Cancel = true;
            }
        }

        private static void OnFailure(IAdminRequestBind bind)
        {
            
        }

        private void OnNamesReceived(IAdminApiResultData data)
        {
            // Managers is read dynamically; if it is not a list of ManagerDto the combo is left
            // unchanged.
            var clients = ((dynamic) data.Data).Managers as List<ManagerDto>;
            if (clients != null)
                Invoker(() =>
                {
                    InitManagers(clients);
                    if (clients.Count > 0)
                        ClientName.ShowPopup();
                });
        }

        /// <summary>
        /// Key is recorded and the items cleared even when clients is null.
        /// </summary>
        private void InitManagers(IList<ManagerDto> clients)
        {
            Key = ClientName.Text;                                                     // запоминаем последний введенный ключ
            ClientName.Properties.Items.Clear();
            if (clients == null)
                return;
            foreach (var client in clients)
            {
                ClientName.Properties.Items.Add(client);
            }
        }

        /// <summary>
        /// A selection only prepares AskForPassword for the client's SystemName; nothing is sent
        /// until StartStop toggles.
        /// </summary>
        private void ClientName_SelectedIndexChanged(object sender, EventArgs e)
        {
            Client = null;
            if (ClientName.SelectedIndex > -1)
            {
                Client = ClientName.SelectedItem as ManagerDto;
                ActualCommand = Client != null ? Core.ApplicationInfo.CreatePhoneSessionCommand(AdminCommands.AskForPassword,
                    new UriParameter() { Name = "manager", Value = Client.SystemName }) : null;
            }
        }

        /// <summary>
        /// The record is kept in buttonGo.Tag so that buttonGo_Click can compare the typed password
        /// with it.
        /// </summary>
        public void CheckPassword(object data)
        {
            var passwordRecord = ((dynamic) data).Data as PhonePasswordDto;
            Invoker(() =>
            {
                labelSubmissionText.Text = String.Format(TextTemplateForPassword, passwordRecord.RowNumber);
                buttonGo.Tag = passwordRecord;
                panelPasswordSubmission.Visible = true;
            });
        }

        private void buttonGo_Click(object sender, EventArgs e)
        {
            var passwordRecord = buttonGo.Tag as PhonePasswordDto;
            if (passwordRecord == null)
            {
                Messanger.ShowMessage(DateTime.Now, $"Нет данных о пароле и строке!", true, ClientMessageFlags.Error);
                return;
            }
            // Whitespace is stripped from both sides first, so "12 34" typed matches "1234"
            // stored.
            if (System.Text.RegularExpressions.Regex.Replace(passwordRecord.Password, @"\s+", "") !=
                System.Text.RegularExpressions.Regex.Replace(textPassword.Text, @"\s+", ""))
            {
                Messanger.ShowMessage(DateTime.Now, $"Введенный пароль не совпал с паролем в таблице!", true, ClientMessageFlags.Error);
                return;
            }
            // Hides the panel and drops the record before sending. With no selected client,
            // ActualCommand keeps its previous command.
            CancelSessionStarting();
            var manager = this.ClientName.SelectedItem as ManagerDto;
            if (manager != null)
                ActualCommand = Core.ApplicationInfo.CreatePhoneSessionCommand(AdminCommands.BeginClientSession, new UriParameter() { Name = "manager", Value = manager.SystemName });
            Core.ApplicationInfo.ProcessPhoneSessionCommand(ActualCommand, OnCommandProcessed, OnCommandFailed);
        }

        /// <summary>
        /// команда для управления телефонной сессией
        /// </summary>
        /// <value>The actual command.</value>
        public ICommand ActualCommand
        {
            // Kept in StartStop.Tag, so the button carries the command its next toggle sends.
            get { return StartStop.Tag as ICommand; }
            set { SetActualCommand(value); }
        }

        private void SetActualCommand(ICommand value)
        {
            StartStop.Tag = value;
        }

        /// <summary>
        /// Resets the combo and command, then hides and empties the password panel.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            ClearSession();
            CancelSessionStarting();
        }

        private void CancelSessionStarting()
        {
            Invoker(() =>
            {
                textPassword.Text = "";
                labelSubmissionText.Text = "";
                buttonGo.Tag = null;
                panelPasswordSubmission.Visible = false;
            });
        }
    }
}
