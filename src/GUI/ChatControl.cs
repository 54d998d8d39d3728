/*
 * Shows the chats the chat manager holds as tabs, fills a read-only grid with the selected tab's
 * messages, and sends what is typed in the editor. All open instances share one static list and
 * one WinForms timer. The first control starts the timer and the last one disposed stops it. Each
 * tick asks the manager whether anything changed and, if so, rebuilds the tabs and grid of every
 * open control. A cleared chat does the same for one control, and the editor's font and colours
 * are applied as soon as they are set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Managers.ChatManager;

namespace GUI
{
    /// <summary>
    /// Чат: one tab per chat group or private dialog that ChatManager holds, the messages of the tab
    /// shown in the grid and an editor to send a message to it. ChatManager hands its changes to one
    /// reader (TryGetChanges), so one timer reads them for all open chat windows.
    /// </summary>
    public class ChatControl : ADControl
    {
        /// <summary>
        /// This list is guarded by its own lock, which also covers creating and stopping
        /// changesTimer.
        /// </summary>
        private static readonly List<ChatControl> openControls = new List<ChatControl>();
        /// <summary>
        /// This is a System.Windows.Forms timer, so its ticks run on the UI thread and ReadChanges
        /// may touch the controls directly.
        /// </summary>
        private static Timer changesTimer;

        private readonly DataTable dataTable;
        private XtraTabControl tabControl;
        private PanelControl panelEdit;
        private MemoEdit messageEdit;
        private SimpleButton sbSend;
        internal ADGridControl gridControl;
        internal new ADGridView gridView;

        private Font messageEditFont = new Font("Tahoma", 12F);
        private Color messageEditForeColor = Color.White;
        private Color messageEditColor = Color.FromArgb(35, 35, 35);
        private int rowLines = 1;

        public ChatControl(BaseForm parent)
            : base(parent)
        {
            InitializeComponent();
            GridControl = gridControl;
            Type = FormType.Chat;

            dataTable = new DataTable("Chat");
            dataTable.Columns.Add("IdChatMessage", typeof(int));
            dataTable.Columns.Add("DtChatMessage", typeof(DateTime));
            dataTable.Columns.Add("SenderNickname", typeof(string));
            dataTable.Columns.Add("Text", typeof(string));
            // The whole entity rides along in a column with no grid column of its own, so
            // gridView_RowStyle can read it back.
            dataTable.Columns.Add("Message", typeof(ChatMessageEntity));
            // IdChatMessage is the primary key. Constraints are off between BeginLoadData and
            // EndLoadData, so two messages with the same id in one chat make EndLoadData throw a
            // ConstraintException.
            dataTable.PrimaryKey = new[] { dataTable.Columns[0] };
            var time = gridView.Columns.AddVisible("DtChatMessage", "Время");
            time.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            // Shows day and month without the year, then 24-hour time with seconds.
            time.DisplayFormat.FormatString = "dd.MM HH:mm:ss";
            gridView.Columns.AddVisible("SenderNickname", "Отправитель");
            gridView.Columns.AddVisible("Text", "Сообщение");
            gridControl.DataSource = dataTable;
            gridView.RowStyle += gridView_RowStyle;

            tabControl.SelectedPageChanged += (s, e) => ShowMessages();
            ChatManager.Instance.OnChatCleared += Instance_OnChatCleared;
            Disposed += ChatControl_Disposed;
            // This must follow InitializeComponent, which creates messageEdit.
            ApplyMessageEditSettings();

            lock (openControls)
            {
                openControls.Add(this);
                if (changesTimer == null)
                {
                    // Changes are polled every 500 ms, for all windows at once.
                    changesTimer = new Timer { Interval = 500 };
                    changesTimer.Tick += (s, e) => ReadChanges();
                    changesTimer.Start();
                }
            }
            UpdateTabs();
        }

        #region Settings (ChatMessageEditPreferencesModule)

        [SaveInConfig]
        public Font MessageEditFont
        {
            get { return messageEditFont; }
            set { messageEditFont = value; ApplyMessageEditSettings(); }
        }

        [SaveInConfig]
        public Color MessageEditForeColor
        {
            get { return messageEditForeColor; }
            set { messageEditForeColor = value; ApplyMessageEditSettings(); }
        }

        [SaveInConfig]
        public Color MessageEditColor
        {
            get { return messageEditColor; }
            set { messageEditColor = value; ApplyMessageEditSettings(); }
        }

        /// <summary>
        /// Colour of the messages the personal broker sends to this client.
        /// </summary>
        [SaveInConfig]
        public Color PersonalBrokerMessageColor { get; set; } = Color.Gold;

        /// <summary>
        /// Lines of text a grid row shows.
        /// </summary>
        [SaveInConfig]
        public int RowLines
        {
            get { return rowLines; }
            // Values below 1 become 1, and the new row height applies at once.
            set { rowLines = Math.Max(1, value); ApplyGridControlConfig(); }
        }

        /// <summary>
        /// Puts the chat's own row settings back over a grid layout loaded from the config.
        /// </summary>
        public void ApplyGridControlConfig()
        {
            var font = gridView.Appearance.Row.Font ?? new Font(MainFont, (float)MainFontSize);
            // Three lines in a font 16 pixels high give a row height of 3 * 16 + 4 = 52.
            gridView.RowHeight = rowLines * font.Height + 4;
            gridView.LayoutChanged();
        }

        private void ApplyMessageEditSettings()
        {
            messageEdit.Font = messageEditFont;
            messageEdit.ForeColor = messageEditForeColor;
            messageEdit.BackColor = messageEditColor;
        }

        public override IEnumerable<PreferencesItem> GetPreferencesControls()
        {
            return new[] { PreferencesItem.Main(new MainGridLinesModule(), new MainBackgroundModule(true), new MainFontModule(true, true), new ChatMessageEditPreferencesModule()) };
        }

        #endregion

        /// <summary>
        /// Messages from a broker recommendation take the buy or sell colour, messages sent to this
        /// client alone the personal broker colour.
        /// </summary>
        private void gridView_RowStyle(object sender, RowStyleEventArgs e)
        {
            // The null checks leave any row that has no ChatMessageEntity in its default style.
            var message = gridView.GetDataRow(e.RowHandle)?["Message"] as ChatMessageEntity;
            if (message == null)
                return;
            // Only the first recommendation decides the colour, and a recommendation takes
            // precedence over the personal-recipient check below.
            var recommendation = message.BrokerRecommendation?.FirstOrDefault();
            if (recommendation != null)
                e.Appearance.ForeColor = recommendation.BuySell == OrderDirection.Buy ? BuyColor : SellColor;
            else if (message.IdChatGroup == 0 && message.IdRecipient != 0 && message.IdRecipient == ChatManager.Instance.MyInfo.IdChatUser)
                e.Appearance.ForeColor = PersonalBrokerMessageColor;
        }

        #region Chats

        /// <summary>
        /// One tab per chat group, then one per private dialog.
        /// </summary>
        private void UpdateTabs()
        {
            // Private dialogs are kept by chat user, so there are none before the chat has told
            // who the user is.
            var keys = ChatManager.Instance.GetUserGroupKeys().ToList();
            if (ChatManager.Instance.MyInfo.IdChatUser != 0)
                keys.AddRange(ChatManager.Instance.GetChatUserKeys());
            // Pages whose key no longer exists are removed first. The list is copied so the page
            // collection is not changed while it is being enumerated.
            foreach (var page in tabControl.TabPages.Cast<XtraTabPage>().Where(p => !keys.Contains((ChatGroupUserKey)p.Tag)).ToList())
                tabControl.TabPages.Remove(page);
            foreach (var key in keys)
            {
                // Existing pages are kept as they are, so a tab's caption is set only once, when
                // the tab is created.
                if (tabControl.TabPages.Cast<XtraTabPage>().Any(p => ((ChatGroupUserKey)p.Tag).Equals(key)))
                    continue;
                tabControl.TabPages.Add(new XtraTabPage { Text = GetChatCaption(key), Tag = key });
            }
            // The user's selection is kept; the first tab is picked only when nothing is selected.
            if (tabControl.SelectedTabPage == null && tabControl.TabPages.Count > 0)
                tabControl.SelectedTabPage = tabControl.TabPages[0];
            // This runs even when no page changed, so new messages in the selected chat reach the
            // grid on every tick that reports changes.
            ShowMessages();
        }

        private static string GetChatCaption(ChatGroupUserKey key)
        {
            if (key.Group != 0)
                return "Группа " + key.Group;
            // A private tab is named after the other party of its first message; with no messages
            // yet, it shows the user's id.
            var message = ChatManager.Instance[key].FirstOrDefault();
            return message == null ? key.User.ToString() : ChatManager.Instance.GetOtherUserInfo(message).SenderNickname;
        }

        private ChatGroupUserKey? SelectedKey
        {
            get { return tabControl.SelectedTabPage == null ? (ChatGroupUserKey?)null : (ChatGroupUserKey)tabControl.SelectedTabPage.Tag; }
        }

        /// <summary>
        /// Fills the grid with the messages of the selected chat, oldest first.
        /// </summary>
        private void ShowMessages()
        {
            dataTable.BeginLoadData();
            // The grid is refilled from scratch each time rather than patched with only the
            // changed rows.
            dataTable.Rows.Clear();
            var key = SelectedKey;
            if (key.HasValue)
                foreach (var m in ChatManager.Instance[key.Value].OrderBy(m => m.DtChatMessage))
                    dataTable.Rows.Add(m.IdChatMessage, m.DtChatMessage, m.SenderNickname, m.Text, m);
            dataTable.EndLoadData();
            if (ADAutoScroll && gridView.RowCount > 0)
                gridView.MakeRowVisible(gridView.RowCount - 1, false);
        }

        private static void ReadChanges()
        {
            IDictionary<ChatGroupUserKey, IEnumerable<KeyValuePair<int, Operation>>> updates;
            ChatUserInfoEntity myInfo;
            // The change sets are read only to learn whether anything changed; every control then
            // reloads its chats in full.
            if (!ChatManager.Instance.TryGetChanges(out updates, out myInfo))
                return;
            List<ChatControl> controls;
            // The list is copied under the lock and the controls are updated outside it, so the
            // lock is not held while the grids reload.
            lock (openControls)
                controls = openControls.ToList();
            foreach (var control in controls)
                control.UpdateTabs();
        }

        private void sbSend_Click(object sender, EventArgs e)
        {
            var key = SelectedKey;
            string text = messageEdit.Text;
            if (!key.HasValue || string.IsNullOrWhiteSpace(text))
                return;
            var my = ChatManager.Instance.MyInfo;
            var message = new ChatMessageEntity
            {
                Text = text,
                IdSender = my.IdChatUser,
                SenderNickname = my.NickName,
                IdChatGroup = key.Value.Group,
                IdRecipient = key.Value.User
            };
            // For a private dialog, the tab's text is sent as the recipient's nickname. If the tab
            // still shows a numeric id, that id is what is sent.
            if (key.Value.Group == 0)
                message.RecipientNickname = tabControl.SelectedTabPage.Text;
            // The editor is cleared only when SendPacket reports success, so after a failed send
            // the text stays to be sent again.
            if (ConnectionManager.Instance.SendPacket(message, FrontEndType.ChatPlugin))
                messageEdit.Text = "";
        }

        private void messageEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter sends, Ctrl+Enter starts a new line.
            if (e.KeyCode == Keys.Enter && !e.Control)
            {
                // Suppressing the key press keeps Enter from adding a line break to the text that
                // is about to be sent. Shift+Enter also sends, since only Control is checked.
                e.SuppressKeyPress = true;
                sbSend_Click(sender, e);
            }
        }

        private void Instance_OnChatCleared(object sender, EventArgs e)
        {
            // Unlike the timer path, this event is routed through ScreenGrid.OnUi before
            // UpdateTabs touches the controls.
            ScreenGrid.OnUi(this, UpdateTabs);
        }

        private void ChatControl_Disposed(object sender, EventArgs e)
        {
            // The manager is a singleton, so without this unsubscription it would keep a reference
            // to the disposed control and go on calling it.
            ChatManager.Instance.OnChatCleared -= Instance_OnChatCleared;
            lock (openControls)
            {
                openControls.Remove(this);
                // The last control to close stops and releases the shared timer, and the next one
                // opened creates a fresh one.
                if (openControls.Count == 0 && changesTimer != null)
                {
                    changesTimer.Stop();
                    changesTimer.Dispose();
                    changesTimer = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Controls are added fill-first because WinForms docks the last added control first. So
        /// panelEdit takes the bottom, tabControl takes the top, and the grid fills what is left;
        /// the editor and the Send button follow the same rule inside panelEdit.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new XtraTabControl { Dock = DockStyle.Top, Height = 24 };
            gridControl = new ADGridControl { Dock = DockStyle.Fill };
            gridView = new ADGridView();
            gridControl.MainView = gridView;
            gridControl.ViewCollection.AddRange(new BaseView[] { gridView });
            gridView.GridControl = gridControl;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.OptionsView.ColumnAutoWidth = true;
            messageEdit = new MemoEdit { Dock = DockStyle.Fill };
            messageEdit.KeyDown += messageEdit_KeyDown;
            sbSend = new SimpleButton { Text = "Отправить", Dock = DockStyle.Right, Width = 90 };
            sbSend.Click += sbSend_Click;
            panelEdit = new PanelControl { Dock = DockStyle.Bottom, Height = 60 };
            panelEdit.Controls.Add(messageEdit);
            panelEdit.Controls.Add(sbSend);
            Controls.Add(gridControl);
            Controls.Add(tabControl);
            Controls.Add(panelEdit);
            Name = "ChatControl";
            Size = new Size(520, 400);
        }
    }
}
