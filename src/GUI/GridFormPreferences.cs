using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// A window's own settings (its caption's preferences button, its menu item "Настройки", the
    /// WindowSetting hotkey): one section for each page its control offers (GetPreferencesControls:
    /// the modules on one page, the columns page), the queue's grid and queue pages and the quotes'
    /// sound alert. Edits apply to the window at once; OK keeps them, the dialog closed any other
    /// way puts the window's settings back.
    /// </summary>
    public class GridFormPreferences : FormPreferences
    {
        private readonly List<PreferencesBase> _pages = new List<PreferencesBase>();

        public GridFormPreferences(ADControl control)
        {
            ActiveControl = control;
            PanelBase.Dock = DockStyle.Fill;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Настройки: " + control.BaseForm?.Text;
            foreach (var item in control.GetPreferencesControls())
                AddPage(item.IsColumns ? "Колонки" : "Основные",
                    item.IsColumns ? (PreferencesBase)new PreferencesColumns() : new ModularPreferencesTab(item.Modules.ToArray()));
            if (control is QueueControl)
            {
                AddPage("Таблица", new PreferencesGridCommon());
                AddPage("Стакан", new PreferencesQueue());
            }
            if (control is IQuoteControl)
                AddPage("Звуковой сигнал", new PreferencesSoundAlertSetup());
            StoreFormSettings();
            if (_pages.Count > 0)
                treeListObjects.FocusedNode = treeListObjects.Nodes[0];
        }

        /// <summary>
        /// The window offers at least one section.
        /// </summary>
        public bool HasPages
        {
            get { return _pages.Count > 0; }
        }

        /// <summary>
        /// The page is filled from the window and then follows its editors (once: some pages
        /// subscribe themselves while filled).
        /// </summary>
        private void AddPage(string caption, PreferencesBase page)
        {
            page.FillParams(parentForm);
            page.UnSubscribeEvents();
            page.SubscribeEvents();
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            PanelMain.Controls.Add(page);
            _pages.Add(page);
            treeListObjects.AppendNode(new object[] { caption }, null);
        }

        protected override void treeListObjects_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            int index = e.Node == null ? -1 : treeListObjects.Nodes.IndexOf(e.Node);
            for (int i = 0; i < _pages.Count; i++)
                _pages[i].Visible = i == index;
        }

        protected override void Apply()
        {
            foreach (var page in _pages)
                page.FinalApply();
            ActiveControl.RefreshControl();
        }
    }
}
