using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI
{
    /// <summary>
    /// Выбор инструмента: the instrument picker, one tab per group of instruments (indexes, ...),
    /// and the user's current symbol list (SymbolLists) that its tabs fill. As a window, a chosen
    /// instrument goes to the linked windows; as a dialog (SelectSingleSymbol) it is the result.
    /// </summary>
    public class InstrumentsControl : ADControl
    {
        private readonly XtraTabControl _tabs = new XtraTabControl { Dock = DockStyle.Fill };
        private Form _dialog;
        private string _currentListName;
        private ComboBoxEdit _listCombo;

        public InstrumentsControl(BaseForm parent)
            : base(parent)
        {
            Type = FormType.Instruments;
            Size = new Size(760, 520);
            // a tab for the instruments of each object group the dictionaries hold (indexes in their own)
            foreach (var group in DataStorageShared.ObjectGroups.Values.Where(g => g.IdObjectGroup != ObjectGroup.Indexes).OrderBy(g => g.IdObjectGroup))
            {
                var groupPage = new XtraTabPage { Text = group.NameObjectGroup };
                groupPage.Controls.Add(new ObjectGroupSymbolListControl(this, group.IdObjectGroup) { Dock = DockStyle.Fill });
                _tabs.TabPages.Add(groupPage);
            }
            var page = new XtraTabPage { Text = "Индексы" };
            page.Controls.Add(new IndexSymbolListControl(this, SymbolLists) { Dock = DockStyle.Fill });
            _tabs.TabPages.Add(page);
            Controls.Add(_tabs);
            if (parent != null)
                AddListStrip();
        }

        /// <summary>
        /// Группы инструментов: the user's lists (ToolBarAction.ComboBoxSymbolLists) - the one the
        /// tabs fill is chosen in the combo; a new one is made, the current one takes the name typed
        /// in the combo or is deleted.
        /// </summary>
        private void AddListStrip()
        {
            var strip = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
            _listCombo = new ComboBoxEdit { Width = 180 };
            _listCombo.SelectedIndexChanged += (s, e) => { if (_listCombo.SelectedIndex >= 0 && (string)_listCombo.SelectedItem != _currentListName) SetCurrentList((string)_listCombo.SelectedItem); };
            strip.Controls.Add(new LabelControl { Text = "Список инструментов:", AutoSize = true, Padding = new Padding(0, 5, 0, 0) });
            strip.Controls.Add(_listCombo);
            foreach (var button in new[]
                     {
                         Tuple.Create("Создать", (Action)(() => { string name = SymbolLists.GetNewlyAddingListName(); SymbolLists.AddList(name); SetCurrentList(name); })),
                         Tuple.Create("Переименовать", (Action)(() => { string name = (_listCombo.Text ?? "").Trim(); SymbolLists.RenameList(CurrentListName, name); SetCurrentList(name); })),
                         Tuple.Create("Удалить", (Action)(() => { SymbolLists.RemoveList(CurrentListName); SetCurrentList(null); })),
                     })
            {
                var action = button.Item2;
                var simpleButton = new SimpleButton { Text = button.Item1, Width = 100 };
                simpleButton.Click += (s, e) =>
                {
                    try
                    {
                        action();
                    }
                    catch (InvalidOperationException ex)
                    {
                        MessageBox.Show(this, ex.Message, "Список инструментов", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        SetCurrentList(CurrentListName);
                    }
                };
                strip.Controls.Add(simpleButton);
            }
            Controls.Add(strip);
            SetCurrentList(CurrentListName);
        }

        /// <summary>
        /// Makes the list the one the tabs fill (the first list for null) and shows the lists.
        /// </summary>
        internal void SetCurrentList(string name)
        {
            _currentListName = name;
            name = CurrentListName;
            if (_listCombo != null)
            {
                _listCombo.Properties.Items.Clear();
                foreach (var list in SymbolLists.GetListNames())
                    _listCombo.Properties.Items.Add(list);
                _listCombo.SelectedIndex = _listCombo.Properties.Items.IndexOf(name);
            }
            foreach (var tab in _tabs.TabPages.Cast<XtraTabPage>().SelectMany(p => p.Controls.OfType<InstrumentsTabControl>()))
                tab.UpdateInSymbolListColumn();
        }

        public SymbolLists SymbolLists
        {
            get { return SubscriptionManager.Instance.SymbolLists; }
        }

        /// <summary>
        /// The list the tabs put instruments into: the first of the user's lists, made when there
        /// is none.
        /// </summary>
        public string CurrentListName
        {
            get
            {
                if (_currentListName == null || !SymbolLists.Contains(_currentListName))
                {
                    _currentListName = SymbolLists.GetListNames().FirstOrDefault();
                    if (_currentListName == null)
                    {
                        _currentListName = SymbolLists.GetNewlyAddingListName();
                        SymbolLists.AddList(_currentListName);
                    }
                }
                return _currentListName;
            }
        }

        /// <summary>
        /// The instruments chosen (null until a choice).
        /// </summary>
        public Filter Selected { get; private set; }

        internal void Choose(IEnumerable<int> ids)
        {
            var filter = new Filter();
            foreach (int id in ids)
                filter.Subscribe(id);
            if (filter.PapersList.Count == 0)
                return;
            Selected = filter;
            SubscriptionManager.Instance.MostRecentUsedSymbols.Add(filter.SecurityID);
            if (_dialog != null)
            {
                _dialog.DialogResult = DialogResult.OK;
                _dialog.Close();
            }
            else if (BaseForm != null)
                BaseForm.InstrumentSelected(filter.SecurityID);
        }

        /// <summary>
        /// Shows the picker as a dialog; the instruments chosen, or null when it was closed
        /// without a choice.
        /// </summary>
        public static Filter SelectSingleSymbol(IWin32Window owner, Filter current = null)
        {
            using (var form = new XtraForm { Text = "Выбор инструмента", StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false })
            {
                var control = new InstrumentsControl(null) { Dock = DockStyle.Fill };
                control._dialog = form;
                form.ClientSize = control.Size;
                form.Controls.Add(control);
                return form.ShowDialog(owner) == DialogResult.OK ? control.Selected : null;
            }
        }
    }
}
