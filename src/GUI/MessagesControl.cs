/*
 * Shows four message stores in four grids, with one DataTable per grid keyed by Id. The
 * constructor must run InitializeComponent first, because NewTable adds its columns to the grid at
 * the same index. A one-second timer then calls UpdateData, which passes each store to Merge so
 * that rows are added, removed or rewritten in place instead of being rebuilt. GridControl follows
 * the selected page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTab;

using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Сообщения: four pages (MessagesTabPage) - the broker's personal messages, the terminal's
    /// system messages (Notifications), the robots' messages (RobotsNotifications) and the order
    /// state messages (OrderNotifications), newest first. The stores are read again every second.
    /// </summary>
    public class MessagesControl : ADControl
    {
        private readonly Timer refreshTimer;
        private XtraTabControl tabControl;
        /// <summary>
        /// Index i of pages, tables and grids is the same page. The four public fields point at the
        /// grids in this order.
        /// </summary>
        private readonly XtraTabPage[] pages = new XtraTabPage[4];
        private readonly DataTable[] tables = new DataTable[4];
        private readonly ADGridControl[] grids = new ADGridControl[4];
        public ADGridControl gridControlPersonalMessages;
        public ADGridControl gridControlSystemMessages;
        public ADGridControl gridControlRobotMessages;
        public ADGridControl gridControlOrderStateMessages;

        public MessagesControl(BaseForm parent)
            : base(parent)
        {
            InitializeComponent();
            Type = FormType.Messages;

            tables[0] = NewTable(0, "Time", "Message", "State");
            tables[1] = NewTable(1, "Time", "Message", "Kind");
            tables[2] = NewTable(2, "Time", "Robot", "Category", "Message");
            tables[3] = NewTable(3, "Time", "Message");
            // Keeps GridControl on the grid of the page shown, so the base control's grid features
            // act on that page.
            tabControl.SelectedPageChanged += (s, e) => GridControl = grids[tabControl.SelectedTabPageIndex];
            GridControl = gridControlPersonalMessages;

            refreshTimer = new Timer { Interval = 1000 };
            refreshTimer.Tick += (s, e) => UpdateData();
            refreshTimer.Start();
            // The timer is stopped and freed with the control, so it cannot call UpdateData after
            // disposal.
            Disposed += (s, e) => { refreshTimer.Stop(); refreshTimer.Dispose(); };
            // Fills the tables at once rather than waiting for the first tick.
            UpdateData();
        }

        /// <summary>
        /// The page shown; Undefined when none is.
        /// </summary>
        [SaveInConfig]
        public MessagesTabPage IdMessagesTabPage
        {
            // Page index and MessagesTabPage value are converted by a plain cast, so page i stands
            // for value i.
            get { return tabControl.SelectedTabPageIndex < 0 ? MessagesTabPage.Undefined : (MessagesTabPage)tabControl.SelectedTabPageIndex; }
            set
            {
                if (value != MessagesTabPage.Undefined)
                    tabControl.SelectedTabPage = pages[(int)value];
            }
        }

        /// <summary>
        /// Reads the four message stores into their pages.
        /// </summary>
        public void UpdateData()
        {
            // Personal and robot messages are sorted oldest first because Merge puts each new row
            // on top, which leaves the newest first.
            Merge(tables[0], DataStorageShared.PersonalMessages.Values.OrderBy(m => m.DtPersonalMessage), m => m.IdPersonalMessage,
                  m => new object[] { m.DtPersonalMessage, m.Text, m.WasRead == PersonalMessageState.New ? "Новое" : "Прочитано" });
            Merge(tables[1], Notifications.Instance.GetAllMessages(), m => m.IdMessage,
                  m => new object[] { m.Time, m.TextDisplayMessage, m.Message == null ? "" : m.Message.ClientMessageFlags.ToString() });
            Merge(tables[2], RobotsNotifications.Instance.GetAllMessages().OrderBy(m => m.DtPersonalMessage), m => m.IdPersonalMessage,
                  m => new object[] { m.DtPersonalMessage, m.RobotName, m.Category.ToString(), m.Text });
            Merge(tables[3], OrderNotifications.Instance.GetAllMessages(), m => m.IdMessage,
                  m => new object[] { m.Time, m.TextDisplayMessage });
            if (ADAutoScroll)
                AutoScroll(ADAutoScrollDirection.Descending);
        }

        /// <summary>
        /// Rows of items gone are removed, new items put on top, changed values written.
        /// </summary>
        internal static void Merge<T>(DataTable table, IEnumerable<T> items, Func<T, int> id, Func<T, object[]> values)
        {
            // Example: with table ids {1, 2} and items [2, 3], row 1 is removed, row 2 is
            // rewritten only if a value differs, and row 3 is inserted at the top. An item whose
            // id repeats overwrites the row of the earlier one.
            var list = items.ToList();
            var ids = new HashSet<int>(list.Select(id));
            foreach (var row in table.Rows.Cast<DataRow>().Where(r => !ids.Contains((int)r[0])).ToList())
                table.Rows.Remove(row);
            foreach (var item in list)
            {
                // The values delegate must list the columns in table order after Id.
                var rowValues = new object[] { id(item) }.Concat(values(item)).ToArray();
                // Rows.Find needs the primary key that NewTable sets on column 0, the Id.
                DataRow row = table.Rows.Find(rowValues[0]);
                if (row == null)
                {
                    row = table.NewRow();
                    row.ItemArray = rowValues;
                    table.Rows.InsertAt(row, 0);
                }
                else if (!row.ItemArray.SequenceEqual(rowValues))
                    row.ItemArray = rowValues;
            }
        }

        private DataTable NewTable(int page, params string[] columns)
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.PrimaryKey = new[] { table.Columns[0] };
            var view = (ADGridView)grids[page].MainView;
            foreach (var name in columns)
            {
                table.Columns.Add(name, name == "Time" ? typeof(DateTime) : typeof(string));
                // A name missing from Captions would throw here; every name used has an entry.
                var column = view.Columns.AddVisible(name, Captions[name]);
                if (name == "Time")
                {
                    column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                    column.DisplayFormat.FormatString = "dd.MM.yyyy HH:mm:ss";
                }
            }
            grids[page].DataSource = table;
            return table;
        }

        private static readonly Dictionary<string, string> Captions = new Dictionary<string, string>
        {
            { "Time", "Время" }, { "Message", "Сообщение" }, { "State", "Состояние" }, { "Kind", "Тип" },
            { "Robot", "Робот" }, { "Category", "Категория" }
        };

        /// <summary>
        /// Builds four read-only grids with their pages; NewTable adds the columns later.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new XtraTabControl { Dock = DockStyle.Fill };
            string[] captions = { "Личные", "Системные", "Роботы", "Заявки" };
            for (int i = 0; i < 4; i++)
            {
                var grid = new ADGridControl { Dock = DockStyle.Fill };
                var view = new ADGridView();
                grid.MainView = view;
                grid.ViewCollection.AddRange(new BaseView[] { view });
                view.GridControl = grid;
                view.OptionsBehavior.Editable = false;
                view.OptionsView.ShowGroupPanel = false;
                view.OptionsView.ShowIndicator = false;
                view.OptionsView.ColumnAutoWidth = true;
                grids[i] = grid;
                pages[i] = new XtraTabPage { Text = captions[i] };
                pages[i].Controls.Add(grid);
            }
            gridControlPersonalMessages = grids[0];
            gridControlSystemMessages = grids[1];
            gridControlRobotMessages = grids[2];
            gridControlOrderStateMessages = grids[3];
            tabControl.TabPages.AddRange(pages);
            Controls.Add(tabControl);
            Name = "MessagesControl";
            Size = new System.Drawing.Size(640, 320);
        }
    }
}
