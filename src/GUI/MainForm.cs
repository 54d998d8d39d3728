namespace GUI {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Net.Http;
	using System.Runtime.Versioning;
	using System.Security.Principal;
	using System.Windows.Forms;
	using System.Windows.Interop;
	using LordaRex;
	using LordaRex.Infrastructure;
	using DevExpress.Utils;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraBars;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Repository;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Columns;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Views.Grid.ViewInfo;
	using DevExpress.XtraTreeList;
	using DevExpress.XtraTreeList.Columns;
	using DevExpress.XtraWizard;
	using Microsoft.Win32;
	using Microsoft.Web.WebView2.Core;
	using Microsoft.Web.WebView2.WinForms;
	using Newtonsoft.Json;
	using Core;
	using Core.Managers;
	using Core.Model.ClientMessages;
	using GUI.Charting;
	using GUI.Services;
	using GUI.Views.Forms;
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;
	using Unity;
	using Timer = System.Windows.Forms.Timer;
	using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
	using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

	public partial class MainForm : ADForm,
        LordaRex.Infrastructure.IOpenFileDialogHost {


        #region Constans

        /// <summary>
        /// Public static and not readonly, so any assignment changes the height every later reader
        /// sees.
        /// </summary>
        public static int MainHeight = 34;

        /// <summary>
        /// Zero or more digits with no anchors, so the empty string matches, and Regex.IsMatch
        /// finds a match inside any input unless the caller anchors the pattern.
        /// </summary>
        public static readonly string AccountOnly = @"\d*";
        /// <summary>
        /// The doubled braces escape String.Format, so the pattern becomes \d*(\-\d{3})?: an
        /// account number optionally followed by a dash and exactly three sub-account digits, e.g.
        /// "12345-001" or "12345".
        /// </summary>
        public static readonly string AccountSubAccountRegExp = String.Format(@"{0}(\-\d{{3}})?", AccountOnly);

        #endregion // Constants

        #region Nested Type: DesktopAttachType

        /// <summary>
        /// None is 2 rather than 0, so default(DesktopAttachType) and uninitialised fields mean
        /// Top, not undocked.
        /// </summary>
        public enum DesktopAttachType {
            Top = 0,

            Bottom = 1,

            None = 2
        }

        #endregion

        #region Fields

        /// <summary>
        /// The one main window; set by the constructor.
        /// </summary>
        public static MainForm Instance { get; private set; }

        private readonly IUnityContainer _container;

        /// <summary>
        /// The control whose window is focused in the main form's own area, if any; focus there is
        /// not recorded as a page's last focused window.
        /// </summary>
        public ADControl activeControl;

        /// <summary>
        /// The colour that marks windows linked by instrument; kept in the layout.
        /// </summary>
        public Color SymbolLinkingGroupColor = Color.Orange;

        /// <summary>
        /// How far the bar may stand above the top of the working area when a layout is restored.
        /// </summary>
        public int SnapYOffsetTop;

        /// <summary>
        /// The page a loaded layout selects once the main window is shown.
        /// </summary>
        public int PageIndexToShow;

        /// <summary>
        /// The sub-accounts offered in the order forms, one per code, and their index by code.
        /// </summary>
        public readonly List<SubAccountRazdelEntity> SubAccountRazdelsList = new List<SubAccountRazdelEntity>();
        public IndexedListManager<string, SubAccountRazdelEntity> SubAccountRazdelsIdx { get; private set; }

        /// <summary>
        /// True from the moment the main window starts closing; background work stops touching
        /// the windows then.
        /// </summary>
        public new bool Closing { get; private set; }

        /// <summary>
        /// Left at its default, Top: the bar starts pinned to the top of its screen (or Bottom, or
        /// None: not pinned).
        /// </summary>
        private DesktopAttachType _attachType;
        private readonly Timer _clockTimer = new Timer { Interval = 1000 };
        private readonly Timer _chatCheckTimer = new Timer();

        #endregion

        #region Construction and start

        /// <summary>
        /// Built by the Unity container (Program), which hands itself in for the support chat.
        /// </summary>
        public MainForm(IUnityContainer container)
        {
            Instance = this;
            _container = container;
            InitializeComponent();
            labelVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Height = MainHeight;
            anchorButton.Pressed = _attachType == DesktopAttachType.Top;
            LayoutBar();
        }

        /// <summary>
        /// The bar is one row MainHeight high: the start button, the server lamps, the key, bell and
        /// chat icons and the login, time and version labels from the left; the anchor, minimize
        /// and close buttons at the right edge.
        /// </summary>
        private void LayoutBar()
        {
            int x = StartButton.Right + 4;
            InvestIdeasNotificationButton.Location = new Point(x, (MainHeight - InvestIdeasNotificationButton.Height) / 2);
            x = Math.Max(x + InvestIdeasNotificationButton.Width + 8, pictureBoxFE1.Left);
            foreach (Control c in new Control[] { pictureBoxFE1, pictureBoxFE2, pictureBoxFE3, pictureBoxFE4, ButtonKey, pictureBoxBell, pictureBoxChat, labelLogin, labelTime, labelVersion })
            {
                c.Location = new Point(x, (MainHeight - c.Height) / 2);
                x += c.Width + (c is Label ? 12 : 4);
            }
            x = panelControl1.ClientSize.Width;
            foreach (Control c in new Control[] { ButtonClose, ButtonMinimize, anchorButton })
            {
                x -= c.Width + 2;
                c.Location = new Point(x, (MainHeight - c.Height) / 2);
            }
        }

        /// <summary>
        /// Called by Program before the message loop: the application info, the connection and
        /// hotkey events and the user's last layout.
        /// </summary>
        public void PreLoad()
        {
            ApplicationInfo.Load(ApplicationPaths.ApplicationInfoFilePath);

            ADConnection.Instance.ConnectionChanging += OnConnectionChanging;
            ADConnection.Instance.OnFrontEndConnectionStatusChanged += OnFrontEndConnectionStatusChanged;
            ADCore.Instance.OnTableLoadedDelayed += OnTableLoaded;
            InvestIdeaManager.Instance.IdeasAdded += OnIdeasAdded;
            Notifications.Instance.NewMessage += OnNewMessage;
            NewsManager.Instance.NewsReceived += OnNewsReceived;
            HotkeyService.Instance.Action += OnHotkeyAction;
            // the GUI's data pump: positions and balances are computed from the start
            _ = Engine.Instance;

            Config.Instance.LoadConfig(AppConfig.Common.LastConfig);
            labelLogin.Text = AppConfig.Connection.UserName;
            LayoutBar();
        }

        private void MainControl_Load(object sender, EventArgs e)
        {
            _clockTimer.Tick += (s, a) => labelTime.Text = ConnectionManager.Instance.GetServerTime().ToString("HH:mm:ss") + " МСК";
            _clockTimer.Start();

            // The support chat's unread count is asked for while connected.
            _chatCheckTimer.Interval = Math.Max(1000, AppConfig.Chat.CheckInterval * 1000);
            _chatCheckTimer.Tick += ChatCheckTimerTick;
            _chatCheckTimer.Start();

            // A newer installation found by the version check (also one found before this window) is offered.
            AutomaticUpdater.Instance.StateChanged += OnUpdateStateChanged;
            if (AutomaticUpdater.Instance.State == AutomaticUpdater.UpdateState.Found)
                InvokeAction(UpdateForm.ShowUpdate);
        }

        private void OnUpdateStateChanged(AutomaticUpdater.UpdateState updateState, int downloadingPercent, double totalSize, Version newVersion)
        {
            if (updateState == AutomaticUpdater.UpdateState.Found)
                InvokeAction(UpdateForm.ShowUpdate);
        }

        private void MainControl_Shown(object sender, EventArgs e)
        {
            AttachToDesktop();
            PageControl.Instance.SelectedPageIndex = PageIndexToShow;
            PageControl.Instance.ShowAllForms(null);
        }

        #endregion

        #region Invoking on the UI thread

        /// <summary>
        /// Runs the action on the main window's thread and waits for it; runs it at once where no
        /// window handle exists yet (or any more).
        /// </summary>
        public static void ExecWithInvoke(Action action)
        {
            var form = Instance;
            if (form != null && form.IsHandleCreated && !form.IsDisposed && form.InvokeRequired)
                form.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Queues the action on the main window's thread and returns at once.
        /// </summary>
        public static void InvokeAction(Action action)
        {
            var form = Instance;
            if (form != null && form.IsHandleCreated && !form.IsDisposed)
                form.BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Runs action(state) on the thread of the given control (the main window's when null).
        /// </summary>
        public static void ExecuteAction(Action<object> action, object state, Control control)
        {
            var target = control ?? Instance;
            if (target != null && target.IsHandleCreated && !target.IsDisposed && target.InvokeRequired)
                target.Invoke(action, state);
            else
                action(state);
        }

        /// <summary>
        /// Raises the tool windows of the current page (the given one excepted) and then the main
        /// window above them.
        /// </summary>
        public static void BringAllToFront(BaseForm except)
        {
            PageControl.Instance.ShowAllForms(except);
            if (Instance != null)
                Instance.BringToFrontEx();
        }

        /// <summary>
        /// A message box that also works before the main window exists.
        /// </summary>
        public static DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(Instance, text, caption, buttons);
        }

        #endregion

        #region IOpenFileDialogHost

        public string GetFilePath(string filter)
        {
            using (var dialog = new OpenFileDialog { Filter = filter })
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
        }

        public long GetFileLength(string path)
        {
            return new FileInfo(path).Length;
        }

        public void ShowError(string message)
        {
            ShowMessage(message, "Ошибка", MessageBoxButtons.OK);
        }

        #endregion

        #region Start menu

        private void ButtonLogo_Click(object sender, EventArgs e)
        {
            popupMenuBase.ShowPopup(StartButton.PointToScreen(new Point(0, StartButton.Height)));
        }

        /// <summary>
        /// The menu shows what the connection and the user's rights allow.
        /// </summary>
        private void popupMenuBase_BeforePopup(object sender, CancelEventArgs e)
        {
            bool loggedOff = ADConnection.Instance.Status == LogicConnectionStatus.LoggedOff;
            bbiConnect.Enabled = loggedOff;
            bbiConnect.Visibility = loggedOff ? BarItemVisibility.Always : BarItemVisibility.Never;
            bbiDisconnect.Enabled = !loggedOff;
            bbiDisconnect.Visibility = loggedOff ? BarItemVisibility.Never : BarItemVisibility.Always;

            barSubItemAdmin.Visibility = ApplicationInfo.IsAdmin ? BarItemVisibility.Always : BarItemVisibility.Never;
            bbiPhoneSession.Visibility = ApplicationInfo.IsPhoneSessioner ? BarItemVisibility.Always : BarItemVisibility.Never;
            bbiMarginCall.Visibility = ApplicationInfo.IsAdminForMargincalls ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// The secondary menu (information and sub-account windows) drops down under the pointer.
        /// </summary>
        private void popupControl_Popup(object sender, EventArgs e)
        {
            popupMenu1.ShowPopup(Cursor.Position);
        }

        /// <summary>
        /// Lists the windows of the current page; clicking one brings it up.
        /// </summary>
        private void openWindowsMenu_Popup(object sender, EventArgs e)
        {
            openWindowsMenu.ClearLinks();
            foreach (var form in PageControl.Instance.SelectedPage.Forms.ToList())
            {
                var item = new BarButtonItem(barManager1, form.Text) { Tag = form };
                item.ItemClick += (s, a) =>
                {
                    var f = (BaseForm)a.Item.Tag;
                    if (f.IsDisposed)
                        return;
                    f.Show();
                    f.Activate();
                };
                openWindowsMenu.AddItem(item);
            }
            if (openWindowsMenu.ItemLinks.Count == 0)
                openWindowsMenu.AddItem(dummyItem);
        }

        private static void Open(FormType type)
        {
            BaseForm.BuildForm(type).Show();
        }

        private void bbiFinInfo_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.FinInfo); }
        private void bbiFinInfoEx_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.FinInfoEx); }
        private void bbiQueueControlSimple_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.QueueSimple); }
        private void bbiQueue_ItemClick_1(object sender, ItemClickEventArgs e) { Open(FormType.Queue); }
        private void bbiChart_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Chart); }
        private void bbiAllTrades_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.MarketTrades); }
        private void bbiTimeAndSales_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.TimeAndSales); }
        private void bbiNews_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.News); }
        private void bbiOptionDesk_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.OptionDesk); }
        private void barButtonItemIndexEx_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.IndexEx); }
        private void bbiOperations_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Operations); }
        private void bbiPositions_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Positions); }
        private void bbiOrders_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Orders); }
        private void bbiDetailedQuote_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.DetailedQuote); }
        private void bbiBalances_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Balance); }
        private void bbiInvestIdeaList_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.InvestIdeaForm); }
        private void barButtonItemChat_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Chat); }
        private void PictureBoxChatMouseDoubleClick(object sender, MouseEventArgs e) { Open(FormType.Chat); }
        private void barButtonItemMessages_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Messages); }
        private void bbiSymbolList_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Instruments); }
        private void bbi_anotherInstruments_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Instruments); }
        private void bbiNewOrder_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.NewOrder); }
        private void bbiNewOrderControl_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.NewOrder); }
        private void bbiStrategies_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Strategies); }
        private void bbiStrategiesLibrary_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.StrategiesLibrary); }
        private void bbiReadyRobotsLibrary_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.ReadyRobotsLibrary); }
        private void bbiCertificates_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.Certificates); }
        private void ButtonKey_Click(object sender, EventArgs e) { Open(FormType.Certificates); }
        private void bbiPhoneSession_ItemClick(object sender, ItemClickEventArgs e) { Open(FormType.PhoneSession); }

        /// <summary>
        /// The bell opens the messages window and goes quiet again.
        /// </summary>
        private void pictureBoxBell_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            pictureBoxBell.BackgroundImage = ProjectResources.Bell_Silent;
            Open(FormType.Messages);
        }

        private void bbiStrategiesNew_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartManager.Instance.StrategyEditor.Run(this, null, true);
        }

        private void bbiScriptEditor_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChartManager.Instance.StrategyEditor.Run(this, null, false);
        }

        private void bbiPreferences_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var form = new PreferencesForm())
            {
                form.LoadSettings();
                form.ShowDialog(this);
            }
        }

        private void barButtonItem10_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var helpForm = HelpFormFactory.CreateHelpForm(this))
                helpForm.ShowDialog(this);
        }

        private void MainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            using (var helpForm = HelpFormFactory.CreateHelpForm(this))
                helpForm.ShowDialog(this);
        }

        private void bbiTransfer_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var form = new MoneyTransferForm(new MoneyTransferAddressProvider()))
                form.ShowDialog(this);
        }

        private void bbiAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowMessage(Text + "\nВерсия " + labelVersion.Text, bbiAbout.Caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Статистика: the pings of each connection, a line per minute, in a plain text window
        /// (opened again to read the newer minutes).
        /// </summary>
        private void bbiStatistic_ItemClick(object sender, ItemClickEventArgs e)
        {
            var form = new XtraForm { Text = bbiStatistic.Caption, ClientSize = new Size(560, 320), StartPosition = FormStartPosition.CenterScreen };
            form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Text = PingStatisticsText() });
            form.Show(this);
        }

        public static string PingStatisticsText()
        {
            var lines = new List<string>();
            if (!AppConfig.Common.CollectStatistic)
                lines.Add("Сбор статистики выключен (Настройки, «Сбор статистики»).");
            foreach (var connection in ConnectionManager.Instance.FrontEnds.Values.OrderBy(c => c.FrontEndType))
            {
                lines.Add(connection.FrontEndType + " (" + connection.Status + "):");
                lock (connection.PingStatistic.Locker)
                    lines.AddRange(connection.PingStatistic.Select(stat => "    " + stat));
            }
            return string.Join(Environment.NewLine, lines);
        }
        private void bbiOneAccount_ItemClick(object sender, ItemClickEventArgs e) { ShowNotAvailable(bbiOneAccount.Caption); }
        private void barButtonItem11_ItemClick(object sender, ItemClickEventArgs e) { OpenAddress(ApplicationInfo.AboutVersion.Url); }

        private static void ShowNotAvailable(string caption)
        {
            ShowMessage("Функция недоступна в этой версии терминала.", caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Starts the margin-call session (forced closing) through the administration service; the
        /// order forms then send in that mode.
        /// </summary>
        private void bbiMarginCall_ItemClick(object sender, ItemClickEventArgs e)
        {
            var command = ApplicationInfo.StartMarginCallSessionCommand;
            if (command != null)
                ApplicationInfo.ExecuteCommandsForMarginCalls(command);
        }

        #endregion

        #region Web pages

        private static void OpenAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
                return;
            try
            {
                Process.Start(address);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("OpenAddress " + address, ex);
            }
        }

        private void BarButtonItemHomeItemClick(object sender, ItemClickEventArgs e)
        {
            OpenAddress(ConnectionInfo.Instance.LkAddresses);
        }

        private void bbiDividendCalendar_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenAddress(ConnectionInfo.Instance.LkDividendCalendarAddress);
        }

        private void BarSubItemLimitServiceItemClick(object sender, ItemClickEventArgs e)
        {
            OpenAddress(ConnectionInfo.Instance.LkTestingAddress);
        }

        /// <summary>
        /// Each test item's Tag holds the number of its test on the testing page.
        /// </summary>
        private void BarButtonItemLimitServiceItemClick(object sender, ItemClickEventArgs e)
        {
            var address = ConnectionInfo.Instance.LkTestingAddress;
            if (!string.IsNullOrEmpty(address))
                OpenAddress(address.TrimEnd('/') + "/" + e.Item.Tag);
        }

        #endregion

        #region Configuration

        private void bbiNewConfig_ItemClick(object sender, ItemClickEventArgs e)
        {
            Config.Instance.NewConfig();
        }

        private void bbiOpenConfig_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (var dialog = new OpenFileDialog { InitialDirectory = ApplicationPaths.UserConfig, Filter = "Конфигурация (*.cfg)|*.cfg" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                Config.Instance.LoadConfig(Path.GetFileNameWithoutExtension(dialog.FileName), dialog.FileName);
                PageControl.Instance.SelectedPageIndex = PageIndexToShow;
            }
        }

        private void bbiSaveConfig_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (string.IsNullOrEmpty(AppConfig.Common.LastConfig))
                bbiSaveConfigAs_ItemClick(sender, e);
            else
                Config.Instance.Save();
        }

        private void bbiSaveConfigAs_ItemClick(object sender, ItemClickEventArgs e)
        {
            Directory.CreateDirectory(ApplicationPaths.UserConfig);
            using (var dialog = new SaveFileDialog { InitialDirectory = ApplicationPaths.UserConfig, Filter = "Конфигурация (*.cfg)|*.cfg" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Config.Instance.SaveAs(Path.GetFileNameWithoutExtension(dialog.FileName), dialog.FileName);
            }
        }

        #endregion

        #region Connection

        private void bbiConnect_ItemClick(object sender, ItemClickEventArgs e)
        {
            Connect();
        }

        private void bbiDisconnect_ItemClick(object sender, ItemClickEventArgs e)
        {
            ADConnection.Instance.Disconnect();
        }

        /// <summary>
        /// The server lamps: a double click connects when signed out and disconnects otherwise.
        /// </summary>
        private void pictureBoxFE1_MouseDoubleClick(object sender, MouseEventArgs e) { ToggleConnection(); }
        private void pictureBoxFE2_MouseDoubleClick(object sender, MouseEventArgs e) { ToggleConnection(); }
        private void pictureBoxFE3_MouseDoubleClick(object sender, MouseEventArgs e) { ToggleConnection(); }
        private void pictureBoxFE4_MouseDoubleClick(object sender, MouseEventArgs e) { ToggleConnection(); }

        private void ToggleConnection()
        {
            if (ADConnection.Instance.Status == LogicConnectionStatus.LoggedOff)
                Connect();
            else
                ADConnection.Instance.Disconnect();
        }

        /// <summary>
        /// Asks for the login (the last one filled in) and password and signs in.
        /// </summary>
        private void Connect()
        {
            using (var dlg = new XtraForm())
            {
                dlg.Text = bbiConnect.Caption;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.StartPosition = FormStartPosition.CenterScreen;
                dlg.MinimizeBox = dlg.MaximizeBox = false;
                dlg.ClientSize = new Size(260, 130);

                var labelName = new LabelControl { Text = "Логин", Location = new Point(12, 15) };
                var editName = new TextEdit { Location = new Point(80, 12), Size = new Size(168, 20), Text = AppConfig.Connection.UserName };
                var labelPassword = new LabelControl { Text = "Пароль", Location = new Point(12, 49) };
                var editPassword = new TextEdit { Location = new Point(80, 46), Size = new Size(168, 20) };
                editPassword.Properties.PasswordChar = '*';
                var buttonOk = new SimpleButton { Text = "OK", Location = new Point(168, 90), Size = new Size(80, 22), DialogResult = DialogResult.OK };

                dlg.Controls.AddRange(new Control[] { labelName, editName, labelPassword, editPassword, buttonOk });
                dlg.AcceptButton = buttonOk;

                if (dlg.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(editName.Text))
                    ADConnection.Instance.Login(editName.Text, editPassword.Text);
            }
        }

        /// <summary>
        /// The menu follows the connection; once connected, the investment ideas are fetched (and
        /// then polled) for the ideas button.
        /// </summary>
        private void OnConnectionChanging(LogicConnectionStatus status)
        {
            if (status == LogicConnectionStatus.Connected)
                InvestIdeaManager.Instance.Initialize();
            InvokeAction(() =>
            {
                labelLogin.Text = AppConfig.Connection.UserName;
                LayoutBar();
                bool loggedOff = status == LogicConnectionStatus.LoggedOff;
                bbiConnect.Enabled = loggedOff;
                bbiDisconnect.Enabled = !loggedOff;
            });
        }

        /// <summary>
        /// Each lamp shows its server's state by its colour and names both in its tool tip.
        /// </summary>
        private void OnFrontEndConnectionStatusChanged(FrontEndType type, ConnectionStatus status)
        {
            PictureBox lamp;
            switch (type)
            {
                case FrontEndType.AuthAndOperInitServer: lamp = pictureBoxFE1; break;
                case FrontEndType.OperServer: lamp = pictureBoxFE2; break;
                case FrontEndType.RealTimeBirzInfoServer: lamp = pictureBoxFE3; break;
                case FrontEndType.BirzArchAndMediaServer: lamp = pictureBoxFE4; break;
                default: return;
            }
            var image = status == ConnectionStatus.Identified ? ProjectResources.GreenButton
                : status == ConnectionStatus.Online || status == ConnectionStatus.Connecting ? ProjectResources.YellowButton : ProjectResources.RedButton;
            InvokeAction(() =>
            {
                toolTip.SetToolTip(lamp, type + ": " + status);
                lamp.BackgroundImage = image;
            });
        }

        /// <summary>
        /// Once the sections of the sub-accounts are loaded, the order forms get one entry per
        /// sub-account code.
        /// </summary>
        private void OnTableLoaded(EntityType type)
        {
            if (type != EntityType.SARZ)
                return;

            List<SubAccountRazdelEntity> razdels;
            lock (DataStorageShared.SubAccountRazdels.Locker)
                razdels = DataStorageShared.SubAccountRazdels.Values
                    .Where(r => !string.IsNullOrEmpty(r.CodeSubAccount))
                    .GroupBy(r => r.CodeSubAccount)
                    .Select(g => g.First())
                    .ToList();

            InvokeAction(() =>
            {
                SubAccountRazdelsList.Clear();
                SubAccountRazdelsList.AddRange(razdels);
                SubAccountRazdelsIdx = new IndexedListManager<string, SubAccountRazdelEntity>(razdels,
                    new List<IIndex<SubAccountRazdelEntity>> { new UniqueIndexedList<string, SubAccountRazdelEntity>("Code", r => r.CodeSubAccount) });
            });
        }

        #endregion

        #region Notifications

        /// <summary>
        /// New ideas light the ideas button with their number; it opens the ideas window.
        /// </summary>
        private void OnIdeasAdded(int count)
        {
            if (count <= 0)
                return;
            InvokeAction(() =>
            {
                InvestIdeasNotificationButton.Text = count.ToString();
                InvestIdeasNotificationButton.Visible = true;
                // it lies on the form under the bar's panel, which covers it
                InvestIdeasNotificationButton.BringToFront();
                if (AppConfig.Appearance.PopupInvestIdesMessages)
                    ShowPopup(new NewPopupMessage { DisplayName = "Идеи и аналитика", Name = "Ideas" }, "Новых идей: " + count,
                        new ClientMessageOptions { NotificationClickAction = () => InvestIdeasNotificationButton_Click(null, null) });
            });
        }

        /// <summary>
        /// The pop-up messages on screen; they stand by their Order.
        /// </summary>
        private readonly List<PopupMessage> _popups = new List<PopupMessage>();
        private int _popupOrder;

        /// <summary>
        /// Pop-up, error and warning messages pop up, and the trading ones (the trade server's) too where
        /// PopupTradingMessages is set; never one marked DisablePopup.
        /// </summary>
        private void OnNewMessage(ClientMessageEntity message, ClientMessageOptions messageOptions)
        {
            var flags = message.ClientMessageFlags;
            if ((flags & ClientMessageFlags.DisablePopup) != 0 || (flags & (ClientMessageFlags.PopUp | ClientMessageFlags.Error | ClientMessageFlags.Warning)) == 0
                && !(message.MessageId == Messages.TradeMessage && AppConfig.Appearance.PopupTradingMessages))
                return;
            var caption = (flags & ClientMessageFlags.Error) != 0 ? "Ошибка" : (flags & ClientMessageFlags.Warning) != 0 ? "Предупреждение" : "Системное сообщение";
            var text = ADMessages.Instance.GetMessage(message).Text;
            InvokeAction(() => ShowPopup(new NewPopupMessage { DisplayName = caption, Name = caption }, text, messageOptions));
        }

        /// <summary>
        /// A news item that arrives after the first load pops up with its headline where PopupNews is set;
        /// a click on it opens the news.
        /// </summary>
        private void OnNewsReceived(NewsEntity news)
        {
            if (AppConfig.Appearance.PopupNews)
                InvokeAction(() => ShowPopup(new NewPopupMessage { DisplayName = "Новости", Name = "News" + news.IdNews, IdNews = news.IdNews }, news.SubjectNews, null));
        }

        /// <summary>
        /// With Всплывающие сообщения on: the text goes to the open pop-up of its kind where messages share
        /// a window (PopupMessageInNewWindow off), else to a new pop-up after the others.
        /// </summary>
        private void ShowPopup(NewPopupMessage kind, string text, ClientMessageOptions messageOptions)
        {
            if (!AppConfig.Appearance.PopupMessageEnabled)
                return;
            var popup = AppConfig.Appearance.PopupMessageInNewWindow ? null : _popups.FirstOrDefault(p => p.FormName == kind.Name);
            if (popup == null)
            {
                popup = new PopupMessage(messageOptions?.NotificationClickAction) { Order = ++_popupOrder };
                popup.InitWindow(kind, (m, o) => o?.CaptionImage, (s, e) => { _popups.Remove(popup); StackPopups(); }, (s, e) => StackPopups(), messageOptions);
                _popups.Add(popup);
            }
            popup.AddMessage(text);
            popup.RefreshMessage();
            popup.ShowInactive();
        }

        /// <summary>
        /// The pop-ups stand one above the other by Order at the right of the screen's working area, from its
        /// top (PopupTopRight) or from its bottom up; again whenever one grows or closes.
        /// </summary>
        private void StackPopups()
        {
            var area = Screen.FromControl(this).WorkingArea;
            bool top = AppConfig.Appearance.PopupTopRight;
            int y = top ? area.Top : area.Bottom;
            foreach (var popup in _popups.OrderBy(p => p.Order))
            {
                popup.Location = new Point(area.Right - popup.Width, top ? y : y - popup.Height);
                y += top ? popup.Height : -popup.Height;
            }
        }

        private void InvestIdeasNotificationButton_Click(object sender, EventArgs e)
        {
            InvestIdeasNotificationButton.Visible = false;
            Open(FormType.InvestIdeaForm);
        }

        /// <summary>
        /// The support chat's unread messages are counted in the menu item's caption.
        /// </summary>
        private async void ChatCheckTimerTick(object sender, EventArgs e)
        {
            if (ADConnection.Instance.Status != LogicConnectionStatus.Connected)
                return;
            try
            {
                int count = await _container.Resolve<IMessageCheckService>().CheckUnreadMessages();
                barButtonItemChatSupport.Caption = count > 0 ? "Онлайн-поддержка (" + count + ")" : "Онлайн-поддержка";
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("CheckUnreadMessages", ex);
            }
        }

        #endregion

        #region WPF windows

        private void BarButtonItemChatSupportClick(object sender, ItemClickEventArgs e)
        {
            var credentials = ConnectionManager.Instance.UserCredentials;
            if (credentials == null)
            {
                ShowMessage("Онлайн-поддержка доступна после подключения к серверам.", barButtonItemChatSupport.Caption, MessageBoxButtons.OK);
                return;
            }
            ShowWpf(() => WpfWindows.ShowChatSupport(_container, Handle, credentials.Pin));
        }

        private void barButtonItem9_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowWpf(() => WpfWindows.ShowFeedback(Handle));
        }

        private void barButtonItem13_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowWpf(() => WpfWindows.ShowFirstSteps(Handle, OpenFeedback, OpenChatSupport));
        }

        private void barButtonItem12_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowWpf(() => WpfWindows.ShowIdeas(Handle, () => Open(FormType.InvestIdeaForm), OpenFeedback, OpenChatSupport));
        }

        private void OpenFeedback()
        {
            barButtonItem9_ItemClick(this, null);
        }

        private void OpenChatSupport()
        {
            BarButtonItemChatSupportClick(this, null);
        }

        /// <summary>
        /// The WPF windows live in WpfWindows, so this class loads where WPF is missing (Mono);
        /// there the call fails and the user is told.
        /// </summary>
        private static void ShowWpf(Action show)
        {
            try
            {
                show();
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("WPF window", ex);
                ShowMessage("Окно не может быть открыто: " + ex.Message, "Ошибка", MessageBoxButtons.OK);
            }
        }

        #endregion

        #region Window

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ButtonMinimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// The chain button (it toggles itself) pins the bar across its screen, to the top or the
        /// bottom edge, whichever is nearer; released, the bar stays where it is.
        /// </summary>
        private void AnchorButtonClick(object sender, EventArgs e)
        {
            var area = Screen.FromControl(this).WorkingArea;
            if (!anchorButton.Pressed)
                _attachType = DesktopAttachType.None;
            else
                _attachType = Top + Height / 2 < area.Top + area.Height / 2 ? DesktopAttachType.Top : DesktopAttachType.Bottom;
            AttachToDesktop();
        }

        private void AttachToDesktop()
        {
            var area = Screen.FromControl(this).WorkingArea;
            if (_attachType == DesktopAttachType.Top)
                Bounds = new Rectangle(area.X, area.Y, area.Width, Height);
            else if (_attachType == DesktopAttachType.Bottom)
                Bounds = new Rectangle(area.X, area.Bottom - Height, area.Width, Height);
        }

        /// <summary>
        /// A pinned bar goes back to its edge when something moves it.
        /// </summary>
        private void MainFormMove(object sender, EventArgs e)
        {
            var area = Screen.FromControl(this).WorkingArea;
            if ((_attachType == DesktopAttachType.Top && Top != area.Top) ||
                (_attachType == DesktopAttachType.Bottom && Bottom != area.Bottom))
                AttachToDesktop();
        }

        /// <summary>
        /// The bar is laid out again; minimizing it hides the windows of the current page, restoring
        /// shows them.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            LayoutBar();
            if (WindowState == FormWindowState.Minimized)
            {
                foreach (var form in PageControl.Instance.SelectedPage.Forms.ToList())
                    form.HideEx();
            }
            else if (Visible)
            {
                foreach (var form in PageControl.Instance.SelectedPage.Forms.ToList())
                    form.ShowEx();
            }
        }

        /// <summary>
        /// Hotkeys are typed in Latin letters: a non-Latin layout is pointed out.
        /// </summary>
        private void MainControl_InputLanguageChanged(object sender, InputLanguageChangedEventArgs e)
        {
            if (e.InputLanguage.Culture.TwoLetterISOLanguageName != "en")
                toolTip.Show(e.InputLanguage.LayoutName, this, 0, Height, 3000);
            else
                toolTip.Hide(this);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            HotkeyService.Instance.KeyPress(keyData);
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The terminal's own hotkeys; those of the windows go to the active window (BaseForm).
        /// </summary>
        private void OnHotkeyAction(HotkeyAction action)
        {
            switch (action)
            {
                case HotkeyAction.OrderForm: Open(FormType.NewOrder); break;
                case HotkeyAction.ConnectFrontEnds: if (ADConnection.Instance.Status == LogicConnectionStatus.LoggedOff) Connect(); break;
                case HotkeyAction.DisconnectFrontEnds: ADConnection.Instance.Disconnect(); break;
                case HotkeyAction.Settings: bbiPreferences_ItemClick(this, null); break;
                case HotkeyAction.LoadConfig: bbiOpenConfig_ItemClick(this, null); break;
                case HotkeyAction.SaveConfig: bbiSaveConfig_ItemClick(this, null); break;
                case HotkeyAction.MainFormCenter: CenterToScreen(); break;
            }
        }

        /// <summary>
        /// The layout and the settings are kept for the next start.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Closing = true;
            _clockTimer.Stop();
            _chatCheckTimer.Stop();
            try
            {
                if (string.IsNullOrEmpty(AppConfig.Common.LastConfig))
                    Config.Instance.AutoSave();
                else
                    Config.Instance.Save();
                AppConfig.Instance.Save();
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("MainForm_FormClosing", ex);
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            HotkeyService.Instance.Action -= OnHotkeyAction;
            trayIcon.Visible = false;
            ADConnection.Instance.Disconnect();
        }

        #endregion
    }
}
